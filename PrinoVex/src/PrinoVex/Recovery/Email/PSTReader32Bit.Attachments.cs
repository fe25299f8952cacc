/*
 * Reads a 32-bit personal-folder file to locate its header signature, validate data block headers
 * and build one attachment from its property data. FindSignatureOffset scans the first 256000
 * bytes for the signature and stores pageOffset. The three header checks each read the two leading
 * 16-bit magic values of a block and rewind the stream so later parsing starts at byte 0.
 * GetAttachment finds the attachment's section block, or its first child with a valid header, and
 * fills tSectorPages through ReadEntriesFromReader. It then turns the owned data and block
 * references into DataTable rows and maps the last row into an Attachment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Security.Cryptography;

using TORTEZA.SysMessagingItems;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader32Bit : PSTReaderManager
    {
        /// <summary>
        /// Validates the block header magic values and rewinds the stream
        /// </summary>
        bool CheckHeaderAndRewind(ref BinaryReader binReader, ref MemoryStream memStream, ref PstBlocks.ExtendedRecord tSectorPages)
        {
            bool isValid = false;
            try
            {
                int wMagic32 = 0;
                int wMagicClient32 = 0;
                int dwCRCFull32 = 0;

                // ReadUInt16 widens to an int in 0..65535, so the mask leaves the value unchanged;
                // the two values are compared as plain ints below.
                wMagic32 = (binReader.ReadUInt16() & 0X0000FFFF);
                wMagicClient32 = (binReader.ReadUInt16() & 0X0000FFFF);
                dwCRCFull32 = (binReader.ReadInt32());

                // Two layouts are accepted: 0x0102 with a client value from 1 to 1021, or 0x0002
                // with a client value from 1 to 680; for example 0x0102 with 1022 is rejected.
                if ((wMagic32 == 0x0102) && (wMagicClient32 > 0 && wMagicClient32 < 1022))
                {
                    isValid = true;
                }
                else if ((wMagic32 == 0x0002) && (wMagicClient32 > 0 && wMagicClient32 < 681))
                {
                    isValid = true;
                }
                else
                    isValid = false;

                // Rewinds memStream rather than binReader.BaseStream, so callers must pass the
                // stream the reader wraps for the next read to start at byte 0; the catch rewinds
                // too, so a short buffer also leaves position 0.
                memStream.Position = 0;
                
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);

                memStream.Position = 0;
            }

            return isValid;
        }


        /// <summary>
        /// Same magic check as CheckHeaderAndRewind but rewinds the reader's own base stream, so it
        /// needs only the reader; it reads eight bytes, and a buffer shorter than that throws, is
        /// logged and gives false.
        /// </summary>
        bool IsValidHeader(BinaryReader binReader)
        {
            bool isValid = false;
            try
            {
                int wMagic32 = 0;
                int wMagicClient32 = 0;
                int dwCRCFull32 = 0;

                wMagic32 = (binReader.ReadUInt16() & 0X0000FFFF);
                wMagicClient32 = (binReader.ReadUInt16() & 0X0000FFFF);
                dwCRCFull32 = (binReader.ReadInt32());

                if ((wMagic32 == 0x0102) && (wMagicClient32 > 0 && wMagicClient32 < 1022))
                {
                    isValid = true;
                }
                else if ((wMagic32 == 0x0002) && (wMagicClient32 > 0 && wMagicClient32 < 681))
                {
                    isValid = true;
                }
                else
                    isValid = false;

                binReader.BaseStream.Position = 0;               

            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);

                binReader.BaseStream.Position = 0;
            }

            return isValid;
        }

        /// <summary>
        /// Reads the header magic values, validates them and rewinds the stream
        /// </summary>
        bool ReadHeaderValues(BinaryReader binReader, ref int wMagic32, ref int wMagicClient32)
        {
            bool isValid = false;
            try
            {
                // The ref values are written before validation, so callers see the raw magic
                // values even when false is returned; unlike the other checks this reads only four
                // bytes and skips the CRC field.
                wMagic32 = (binReader.ReadUInt16() & 0X0000FFFF);
                wMagicClient32 = (binReader.ReadUInt16() & 0X0000FFFF);

                if ((wMagic32 == 0x0102) && (wMagicClient32 > 0 && wMagicClient32 < 1022))
                {
                    isValid = true;
                }
                else if ((wMagic32 == 0x0002) && (wMagicClient32 > 0 && wMagicClient32 < 681))
                {
                    isValid = true;
                }
                else
                    isValid = false;

                // Rewinding lets GetAttachment hand the same reader to ReadEntriesFromReader,
                // which then starts from the block header.
                binReader.BaseStream.Position = 0;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);

                binReader.BaseStream.Position = 0;
            }
            return isValid;
        }
      
        /// <summary>
        /// Searches the start of the file for the header signature and stores the page offset
        /// </summary>
        bool FindSignatureOffset()
        {
            // iPlaceHolder is the candidate byte offset, and wPCrypt holds the last 16-bit value
            // read, which also decides the return value after the scan.
            int iPlaceHolder = 0;
            ulong dwSectorSearch = 0;
            uint wPCrypt;
            byte[] dataBytes;
            // 0x45F4 is the position where the signature is expected when no shift is present;
            // pageOffset is measured relative to it.
            long retValue = 0x45F4L;
            bool isEncrypted = false;

            Stream memOpt = null;
            BinaryReader binOpt = null;

            try
            {
                
                // With an open sourceReader the scan reads from its start; otherwise ReadData
                // supplies the same first 256000 bytes. Either may yield fewer bytes for a small
                // file.
                if (sourceReader != null)
                {
                    sourceReader.BaseStream.Position = 0L;
                    dataBytes = sourceReader.ReadBytes(256000);
                }
                else
                {
                    ReadData(0L, 256000, out dataBytes);
                }

                    memOpt = new MemoryStream(dataBytes);
                    binOpt = new BinaryReader(memOpt);

                    // If the buffer is shorter than 0x45F6 bytes this seek and read throw, and the
                    // catch returns false.
                    memOpt.Seek(retValue, SeekOrigin.Begin);
                    wPCrypt = (binOpt.ReadUInt16());

                    // The signature at the expected spot returns true at once, leaving pageOffset
                    // untouched.
                    if (wPCrypt == 0x8484)
                    {
                        isEncrypted = true;
                        return isEncrypted;
                    }

                    // Each byte offset is tried, stopping eight bytes before the end so the 2-byte
                    // signature, 2 skipped bytes and 4-byte value always fit.
                    for (iPlaceHolder = 0; iPlaceHolder < memOpt.Length - 8; iPlaceHolder++)
                    {
                        memOpt.Seek(iPlaceHolder, SeekOrigin.Begin);
                        wPCrypt = (binOpt.ReadUInt16());

                        if (wPCrypt == 0x8484)
                        {
                            // Skips the two bytes after the signature so the next four bytes are
                            // read as the value compared with 0x4400.
                            memOpt.Seek(2, SeekOrigin.Current);

                            dwSectorSearch = binOpt.ReadUInt32();

                            // Both branches give the same result; offset 0x45F4 itself cannot
                            // match here because that case already returned. For example a match
                            // at 0x45F0 stores pageOffset -4, and one at 0x4600 stores 12.
                            if (iPlaceHolder < retValue && dwSectorSearch == 0X0000000000004400)
                            {
                                pageOffset = iPlaceHolder - retValue;
                                break;
                            }

                            if (iPlaceHolder > retValue && dwSectorSearch == 0X0000000000004400)
                            {
                                pageOffset = iPlaceHolder - retValue;
                                break;
                            }
                        }
                    }

                    // After a match breaks the loop, wPCrypt still holds 0x8484, so this is true;
                    // it is also true if the final offset checked held 0x8484 without a matching
                    // value.
                    if (wPCrypt == 0x8484) isEncrypted = true;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                // Any read failure, including a buffer too short for the fixed probe, reports
                // false.
                isEncrypted = false;
                return isEncrypted;
            }

            return isEncrypted;
        }

        /// <summary>
        /// Method to get the attachment data in the sysdatatable format
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal override bool GetAttachment(int p_iAttachmentIndex, Blocks.Extended.ExtendedBlockHeader p_DescLeafNode,
            out TORTEZA.SysMessagingItems.Attachment p_objAttach)
        {
            // p_objAttach stays null unless a table row is mapped at the end, which is the only
            // path that returns true.
            p_objAttach = null;
            byte[] dataBuffer = null;
            Pst.Index.PstFileIndex tSectorPages = new Pst.Index.PstFileIndex();
            MemoryStream memStream = null;
            BinaryReader binReader = null;
            bool retValue = false;

            PstIndex.RecordBase blSection = null;
            PstBlocks.ExtendedRecord sectionLocation = null;
            long lSectionIndex = 0;
            int iIndex = 0;
            int wMagic32 = 0;
            int wMagicClient32 = 0;
            int iTypeCode = 0;

            try
            {

                // Clears the sign bit and the lowest bit of LastId; for example 0x25 becomes 0x24.
                // A result of 0 skips all parsing and returns false.
                lSectionIndex = p_DescLeafNode.LastId & 0x7FFFFFFFFFFFFFFE;
                if (1 == scanMode)
                    SearchRecord(p_DescLeafNode.LastId, attachmentTree);

        #region Read Attachment Data bytes and Populate tSectorPages

                // TryGetPageBlock supplies the section's file offset (Offset2) and length (Kind),
                // used as the ReadData range.
                if (lSectionIndex > 0 && TryGetPageBlock(lSectionIndex, out blSection))
                {
                    // A section reaching past the file end returns false before any read; the
                    // finally block still runs with nothing to close.
                    if (blSection.Offset2 + blSection.Kind > this.fileSize)
                        return false;

                    sectionLocation = new PstBlocks.ExtendedRecord(blSection, lSectionIndex);

                    ReadData(sectionLocation.Offset2, sectionLocation.Kind, out dataBuffer);

                    memStream = new MemoryStream(dataBuffer);
                    binReader = new BinaryReader(memStream);

                    tSectorPages.OwnedBlobIndex = new Dictionary<long, Pst.Index.PstFileIndex.OwnedBlob>();

                    iIndex = 0;

                    // On a failed header the children are tried in order and the first one with a
                    // valid header is kept, leaving iIndex at that child; the loop walks
                    // sectionLocation.Children while the guard checks blSection.Children.
                    if (!ReadHeaderValues(binReader, ref wMagic32, ref wMagicClient32))
                    {
                        if (blSection.Children != null && blSection.Children.Count > 0)
                        {
                            // The reader and stream of the previous block are closed before each
                            // child is loaded so only one buffer is open at a time.
                            while (iIndex < sectionLocation.Children.Count)
                            {
                                if (binReader != null)
                                {
                                    binReader.Close();
                                    binReader = null;
                                }

                                if (memStream != null)
                                {
                                    memStream.Close();
                                    memStream = null;
                                }

                                PstBlocks.ExtendedRecord tSectorPagesTmp = new PstBlocks.ExtendedRecord((PstIndex.RecordBase)sectionLocation.Children[iIndex], lSectionIndex);

                                ReadData(tSectorPagesTmp.Offset2, tSectorPagesTmp.Kind, out dataBuffer);

                                memStream = new MemoryStream(dataBuffer);
                                binReader = new BinaryReader(memStream);

                                // ReadHeaderValues updates wMagic32 and wMagicClient32 for every
                                // child tried, so after the loop they hold the values of the last
                                // child read.
                                if (ReadHeaderValues(binReader, ref wMagic32, ref wMagicClient32))
                                {
                                    break;
                                }

                                iIndex++;
                            }
                        }
                    }

                    // If no child has a valid header, the parent section is read again, so parsing
                    // works on the section's own data and not on the last child that was loaded.
                    if (iIndex > 0 && iIndex == sectionLocation.Children.Count)
                    {
                        ReadData(sectionLocation.Offset2, sectionLocation.Kind, out dataBuffer);

                        memStream = new MemoryStream(dataBuffer);
                        binReader = new BinaryReader(memStream);
                        memStream.Position = 0;
                    }

                    // These narrower bounds (below 511 and below 340) are stricter than the header
                    // checks, so a block that passes the header check can still end here with
                    // false. The magic values come from the block whose data is parsed, the
                    // section's own or the child's that has a valid header.
                    if (wMagic32 == 0x0102 && (wMagicClient32 > 0 && wMagicClient32 < 511))
                        ReadEntriesFromReader(binReader, ref sectionLocation, ref tSectorPages);
                    else if (wMagic32 == 0x0002 && (wMagicClient32 > 0 && wMagicClient32 < 340))
                        ReadEntriesFromReader(binReader, ref tSectorPages);
                    else return false;

                    if (binReader != null)
                    {
                        binReader.Close();
                        binReader = null;
                    }

                    if (memStream != null)
                    {
                        memStream.Close();
                        memStream = null;
                    }

                    dataBuffer = null;
        #endregion Read Attachment Data bytes and Populate tSectorPages

                    // Each entry in Notes carries a type in its five low bits of End; type 4 is a
                    // direct block reference and type 5 leads to nested node entries. Only the
                    // first entry whose End equals p_iAttachmentIndex is used, as both branches
                    // break.
                    iTypeCode = 0;
                    Pst.Index.PstFileIndex tSSPAttachment = null;

                    if (tSectorPages.Notes != null)
                    {
                        foreach (PstProperties.LongQuad enumAttachments in tSectorPages.Notes)
                        {
                            iTypeCode = 0;
                            iTypeCode = (int)enumAttachments.End & 0X1F;
                            if (iTypeCode == 4)
                            {
                                if (p_iAttachmentIndex == enumAttachments.End)
                                {
                                    Blocks.Extended.ExtendedBlockHeader tmpRNode = new Blocks.Extended.ExtendedBlockHeader();
                                    // The new header is keyed by its Checksum (End); Add throws on
                                    // a duplicate key, which the outer catch turns into false.
                                    tmpRNode.Checksum = enumAttachments.End;
                                    tmpRNode.FirstId = enumAttachments.Step;
                                    tmpRNode.LastId = enumAttachments.Limit;
                                    if (tSectorPages.BlockIndex == null)
                                        tSectorPages.BlockIndex = new Dictionary<long, Blocks.Extended.ExtendedBlockHeader>();
                                    tSectorPages.BlockIndex.Add(tmpRNode.Checksum, tmpRNode);
                                    break;
                                }
                            }
                            else if (iTypeCode == 5)
                            {
                                if (p_iAttachmentIndex == enumAttachments.End)
                                {
                                    // iNodeLevel takes Checksum only when it is 0, 1, 2, 8, 9 or
                                    // 10; any other value uses 1. For example Checksum 9 gives 9
                                    // and Checksum 3 gives 1.
                                    int iNodeLevel = 1;
                                    if (!(tSectorPages.Checksum != 0
                                        && tSectorPages.Checksum != 1
                                        && tSectorPages.Checksum != 2
                                        && tSectorPages.Checksum != 8
                                        && tSectorPages.Checksum != 9)
                                        || tSectorPages.Checksum == 10
                                        )
                                        iNodeLevel = tSectorPages.Checksum;

                                    tSSPAttachment = new Pst.Index.PstFileIndex();
                                    tSSPAttachment.FilterOptions = tSectorPages.FilterOptions;
                                    // ReadNodeEntry fills tSSPAttachment from the matching entry
                                    // at the chosen level, sharing the parent's FilterOptions.
                                    ReadNodeEntry(iNodeLevel, 
                                        ref tSectorPages, enumAttachments, 
                                        ref tSSPAttachment);
                                    if (tSSPAttachment != null && tSSPAttachment.BlockIndex != null && tSSPAttachment.BlockIndex.Count > 0)
                                    {
                                        if (tSectorPages.BlockIndex == null)
                                            tSectorPages.BlockIndex = new Dictionary<long, Blocks.Extended.ExtendedBlockHeader>();

                                        // Merging keeps an existing entry when a key is already
                                        // present, so references found directly are not replaced
                                        // by nested ones.
                                        foreach (KeyValuePair<long, Blocks.Extended.ExtendedBlockHeader> enumReferenced
                                            in tSSPAttachment.BlockIndex)
                                        {
                                            Blocks.Extended.ExtendedBlockHeader rMNode = null;
                                            if (!tSectorPages.BlockIndex.TryGetValue(enumReferenced.Key, out rMNode))
                                                tSectorPages.BlockIndex.Add(enumReferenced.Key, enumReferenced.Value);
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }

                    // Columns are added on demand below, so the table may start with no schema.
                    if (tSectorPages.AttachmentTable == null) tSectorPages.AttachmentTable = new DataTable();

                    if (tSectorPages.OwnedBlobIndex != null)
                    {
                        foreach (KeyValuePair<long, Pst.Index.PstFileIndex.OwnedBlob> pair
                            in tSectorPages.OwnedBlobIndex)
                        {
                            Pst.Index.PstFileIndex.OwnedBlob tmpDatum = pair.Value;
                            
                            // Only owned data whose key has low five bits 5 or 9 becomes a row;
                            // for example key 0x25 has low bits 5 and is used, 0x24 is skipped.
                            // Each such entry yields exactly one row.
                            if (((pair.Key & 0x1F) == 5 || (pair.Key & 0x1F) == 0x9))
                            {
                                Pst.Index.PstFileIndex tmpSPN = tmpDatum.Owner;

                                string strColumnName = string.Empty;
                                string strCellValue = string.Empty;
                                object objValue = new object();
                                DataRow row = tSectorPages.AttachmentTable.NewRow();
                                DataColumn msgCoulumn = new DataColumn();

                                Pst.Index.PstFileIndex.RecordLayout recordList;

                                recordList = new Pst.Index.PstFileIndex.RecordLayout();
                                msgCoulumn = new DataColumn();

                                row = tSectorPages.AttachmentTable.NewRow();

                                string strTmp = string.Empty;

                                // Each record of the owner becomes one cell, and its column is
                                // created the first time its name appears.
                                foreach (object colRecord /*Attachment Record collection*/ in tmpSPN.Tasks)
                                {
                                    try
                                    {

                                        // Any exception in one record, including a failed cast or
                                        // cell assignment, is swallowed so the remaining records
                                        // of the row are still read.
                                        strTmp = string.Empty;
                                        strColumnName = string.Empty;
                                        strCellValue = string.Empty;

                                        recordList = (Pst.Index.PstFileIndex.RecordLayout)colRecord;

                                        // The column name joins the formatted Height and Depth
                                        // with a separator, so the same pair maps to the same
                                        // column across rows.
                                        strTmp = recordList.Height.ToString(Cryptography.Loader.StringLookup.DecodeResourceString(13122)) + Cryptography.Loader.StringLookup.DecodeResourceString(13130) + recordList.Depth.ToString(Cryptography.Loader.StringLookup.DecodeResourceString(13122));

                                        // Depth 0x0D and 0x102 columns are typed byte[]; every
                                        // other Depth gets a string column. The branch order makes
                                        // 0x0D match first.
                                        if ((tSectorPages.AttachmentTable.Columns.IndexOf(strTmp) == -1)
                                            && (recordList.Depth == 0X000D))
                                        {
                                            tSectorPages.AttachmentTable.Columns.Add(strTmp, typeof(byte[]));
                                        }
                                        else if ((tSectorPages.AttachmentTable.Columns.IndexOf(strTmp) == -1)
                                            && ((recordList.Depth != 0x102)))
                                        {
                                            tSectorPages.AttachmentTable.Columns.Add(strTmp, typeof(string));
                                        }
                                        else if ((tSectorPages.AttachmentTable.Columns.IndexOf(strTmp) == -1)
                                            && ((recordList.Depth == 0x102)))
                                        {
                                            tSectorPages.AttachmentTable.Columns.Add(strTmp, typeof(byte[]));
                                        }

                                        // A column is created above in every case, so this holds
                                        // for each record that reached it.
                                        if (tSectorPages.AttachmentTable.Columns.IndexOf(strTmp) != -1)
                                        {
                                            if (recordList.Depth == 0x102)
                                            {
                                                // For Depth 0x102 the record's Offset is a reference
                                                // id; data already held in the owner's
                                                // OwnedBlobIndex is used directly and getItemValue
                                                // is skipped.
                                                int iRefId = recordList.Offset;

                                                if (1 == scanMode)
                                                    SearchRecord(iRefId, attachmentTree);

                                                Pst.Index.PstFileIndex.OwnedBlob tmpDatumLocal;
                                                if (tmpSPN.OwnedBlobIndex != null
                                                    && tmpSPN.OwnedBlobIndex.TryGetValue(iRefId, out tmpDatumLocal))
                                                {
                                                    // With null data the cell is left unset, yet the
                                                    // record still skips getItemValue through continue.
                                                    if (tmpDatumLocal.Data != null)
                                                        row[strTmp]= tmpDatumLocal.Data;
                                                    continue;
                                                }

                                                // getItemValue writes the decoded value through
                                                // objValue, which is cast to byte[] for these
                                                // columns.
                                                getItemValue(ref tmpSPN, ref recordList, ref objValue);

                                                byte[] objByteArray = (byte[])objValue;    
                                                row[strTmp] = objByteArray;
                                            }
                                            else
                                            {
                                                // Every other Depth is read as a string; for a Depth
                                                // 0x0D column the string is assigned to a byte[]
                                                // column, and any resulting exception is swallowed
                                                // by the per-record catch.
                                                getItemValue(ref tmpSPN, ref recordList, ref objValue);

                                                strCellValue = (string)objValue;
                                                row[strTmp] = strCellValue;
                                            }
                                        }

                                    }
                                    catch (Exception)
                                    {
                                    }
                                }

                                // The row is added even when all its records failed, so it can
                                // hold only default cells.
                                tSectorPages.AttachmentTable.Rows.Add(row);
                            }
                        }
                    }

                    if (tSectorPages.BlockIndex != null && tSectorPages.BlockIndex.Count > 0)
                    {
                        // Block references gathered from Notes are passed to FillRecoveredRows
                        // only when at least one exists.
                        FillRecoveredRows(ref tSectorPages.AttachmentTable, tSectorPages, null);
                    }

        #region V01 Attachments Filled in System Data Table

                    if (tSectorPages.AttachmentTable != null && tSectorPages.AttachmentTable.Rows.Count > 0)
                    {
                        // Only the last row of the table, whichever step added it, is mapped into
                        // the Attachment; earlier rows are discarded.
                        DataRow rowNewAttach = tSectorPages.AttachmentTable.Rows[tSectorPages.AttachmentTable.Rows.Count - 1];
                        SysMessagingAttachmentMapper syMsgAttchObj = new
                            SysMessagingAttachmentMapper(ref p_objAttach, rowNewAttach);

                        // The table is cleared and dropped after mapping, so no rows carry over
                        // between calls.
                        tSectorPages.AttachmentTable.Rows.Clear();
                        tSectorPages.AttachmentTable = null;
                        retValue = true;
                    }

        #endregion V01 Attachments Filled in System Data Table
                }
            }
            catch (Exception ex)
            {
                // Any failure while parsing or mapping is logged and reported as false;
                // p_objAttach may then be null or partly set by the mapper.
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                retValue = false;
            }
            finally
            {
                // Closes whichever reader and stream are still open, including ones left by an
                // early return or exception.
                if (binReader != null)
                {
                    binReader.Close();
                    binReader = null;
                }

                if (memStream != null)
                {
                    memStream.Close();
                    memStream = null;
                }

                dataBuffer = null;
            }

            return retValue;
        }
    }
}

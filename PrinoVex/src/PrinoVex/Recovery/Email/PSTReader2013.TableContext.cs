/*
 * Reads table data out of a PST, OST or NST storage file as part of a partial reader class,
 * starting from block ids that TryGetPageBlock resolves. LoadTableData follows zero, one or two
 * levels of block lists and joins the decoded blocks into one byte buffer. It stores that buffer
 * in an index as an owned blob. RegisterNodeEntry instead builds a child index from a node block
 * and a sub-node block. BuildDataTable turns one block into a DataTable with hex-named columns and
 * string cell values, and ParseNodeList collects sub-node entries whose blocks resolve. Lookups
 * share scanMode, FilePath and m_StrFileFormat, and each method logs or swallows its exceptions
 * rather than throwing them.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using log4net;
using PrinoVex.Recovery.Email;
using System.Collections;
using Pst.Index;
using PstProperties;
using PstIndex;
using PstBlocks;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader2013 : PSTReaderManager
    {
        /// <summary>
        /// Assembles the data behind block id s.Step into a single buffer and adds it to
        /// o.OwnedBlobIndex under s.End. Returns true only when that blob is added. It returns
        /// false on an unknown block, a DetectFormat failure, an unhandled format or any exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool LoadTableData(ref PstFileIndex o, LongQuad s)
        {
            bool bRet = false;
            RecordBase oTImg;

            ArrayList oList = null;
            ArrayList oTList = null;
            int iTCount = 0;
            int iCount = 0;
            UInt32 uiTSize = 0;
            UInt32 uiSize = 0;
            int iDecodeType = 0;
            byte[] oBuf = null;
            byte[] oRetBuf = null;
            int iLastBlkOfstInBytes = 0;

            try
            {
                // When scanMode is 1, TrySearchRecordPair runs on the step and limit ids before
                // the lookup below, as it does in BuildDataTable and ParseNodeList.
                if (scanMode == 1)
                {
                    TrySearchRecordPair(s.Step, s.Limit);
                }
                // A step of 0, or one that TryGetPageBlock cannot find, leaves bRet false with
                // nothing logged.
                if ((s.Step > 0) && ((TryGetPageBlock(s.Step, out oTImg)) == true))
                {
                    try
                    {
                        // oTImg.Kind is passed as the read length here and is used below as the
                        // block's byte size.
                        ReadData(oTImg.Offset2, oTImg.Kind, out oBuf);
                        ExtendedRecord oTx = new ExtendedRecord(oTImg, s.Step);
                        // DetectFormat may replace oBuf and sets iDecodeType, which picks the
                        // path. 4 means this block lists further blocks that hold descriptors, 3
                        // means this block holds the descriptors itself, and 7 means it is the
                        // data. Any other type builds nothing.
                        if (DetectFormat(ref oBuf, ref iDecodeType, ref oTx, out oRetBuf) == false)
                        {
                            bRet = false;
                            return bRet;
                        }

                        if (4 == iDecodeType)
                        {
                            if (ReadNodeList(oBuf, ref oTList, ref uiTSize) == false)
                            {
                                bRet = false;
                            }
                            else
                            {
                                // The total size that ReadNodeList reports is kept in o.Flags.
                                o.Flags = (int)uiTSize;
                            }

                            // The list block's bytes are no longer needed, because each listed
                            // block is read again in the loop below.
                            oBuf = null;
                        }


                        if (3 == iDecodeType || oTList != null)
                        {
                            if (oTList == null)
                            {
                                // For type 3, the top block itself is the only block that holds
                                // descriptors.
                                oTList = new ArrayList();
                                oTList.Add(oTImg);
                            }

                            oList = new ArrayList();
                            iCount = 0;
                            uiSize = 0;

                            foreach (RecordBase oITImg in oTList)
                            {
                                ReadData(oITImg.Offset2, oITImg.Kind, out oBuf);
                                // ReadDescriptorList appends to oList and reports this block's
                                // count and size through iTCount and uiTSize. It may also set
                                // iLastBlkOfstInBytes, which later sizes the output buffer. The
                                // loop stops at the first block that fails, and descriptors
                                // already appended stay in oList.
                                if (ReadDescriptorList(oBuf, ref oList, ref iTCount, ref uiTSize, ref iLastBlkOfstInBytes) == true)
                                {
                                    iCount += iTCount;
                                    uiSize += uiTSize;
                                }
                                else
                                {
                                    break;
                                }

                                oBuf = null;
                            }

                            // Compares the descriptors gathered with the sum of the counts each
                            // block reported.
                            if (oList != null && oList.Count != iCount)
                            {
                                bRet = false;
                            }
                        }

                        if (iDecodeType == 7 || oList != null)
                        {
                            // Checksum values outside 0, 1, 2 and 8 to 12 fall back to 1. The
                            // result is the decode type that ReadBlockData uses for every
                            // sub-page.
                            if (o.Checksum != 0 &&
                                o.Checksum != 1 &&
                                o.Checksum != 2 &&
                                o.Checksum != 8 &&
                                o.Checksum != 9 &&
                                o.Checksum != 10 &&
                                o.Checksum != 11 &&
                                o.Checksum != 12)
                                iDecodeType = 1;
                            else
                                iDecodeType = o.Checksum;

                            // Running write position in the output buffer.
                            int iCurrBuffOfset = 0;

                            // Type 7 path: the single block is the only sub-page.
                            if (oList == null)
                            {
                                oList = new ArrayList();
                                ExtendedRecord oNewTx = new ExtendedRecord(oTImg, s.Step);
                                oList.Add(oNewTx);
                            }

                            // When no descriptor list gave a total size, it comes from
                            // GetBlockSize for a block flagged by IsEncryptedAt, or from Kind
                            // otherwise. It is then raised to the length of the bytes already
                            // read, or to Kind when there is only one sub-page.
                            if (iLastBlkOfstInBytes == 0)
                            {
                                if (IsEncryptedAt(oTImg.Offset2))
                                    iLastBlkOfstInBytes = (int)GetBlockSize(oTImg.Offset2, oTImg.Kind);
                                else
                                    iLastBlkOfstInBytes = oTImg.Kind;

                                if (iLastBlkOfstInBytes < oBuf.Length)
                                    iLastBlkOfstInBytes = oBuf.Length;
                                else if (oList.Count == 1 && iLastBlkOfstInBytes < oTImg.Kind)
                                    iLastBlkOfstInBytes = oTImg.Kind;
                            }

                            iCurrBuffOfset = 0;
                            oBuf = null;

                            // Example: sub-pages of Kind 8176 and 100 are copied at offsets 0 and
                            // 8176 into a buffer that needs at least 8276 bytes.
                            oBuf = new byte[iLastBlkOfstInBytes];
                            oRetBuf = new byte[0];

                            foreach (ExtendedRecord oSubPage in oList)
                            {
                                oRetBuf = new byte[(int)oSubPage.Kind];
                                // If one sub-page fails, copying stops, but the buffer is still
                                // stored with its unfilled tail left as zeros.
                                if (ReadBlockData(iDecodeType, oSubPage, ref oRetBuf) == false)
                                {
                                    break;
                                }

                                // Copies however many bytes ReadBlockData left in oRetBuf. If that
                                // overruns the buffer, Array.Copy throws, and the catch below logs
                                // it and returns false.
                                System.Array.Copy(oRetBuf, 0, oBuf, iCurrBuffOfset, oRetBuf.Length);
                                iCurrBuffOfset += oRetBuf.Length;
                                oRetBuf = null;
                            }

                            PstFileIndex.OwnedBlob oBlob = new PstFileIndex.OwnedBlob();
                            oBlob.Data = oBuf;
                            // The joined bytes go in Data, while RegisterNodeEntry fills Owner
                            // instead.
                            o.OwnedBlobIndex.Add(s.End, oBlob);
                            bRet = true;

                            oBuf = null;
                        }
                    }
                    catch (Exception exc)
                    {
                        // Block counts are logged ahead of the exception so the failing layout can
                        // be seen.
                        if (oList != null)
                            PSTReaderManager.Logger.Fatal("Blk Count:" + oList.Count.ToString());
                        if (oTList != null)
                            PSTReaderManager.Logger.Fatal("TBlk Count:" + oTList.Count.ToString());
                        PSTReaderManager.Logger.Fatal(exc.Message);
                        PSTReaderManager.Logger.Fatal(exc.StackTrace);
                    }
                }
            }
            catch (Exception exc)
            {
                PSTReaderManager.Logger.Fatal(exc.Message);
                PSTReaderManager.Logger.Fatal(exc.StackTrace);
            }
            finally
            {
                //Free up memory here

                oBuf = null;
                oTImg = null;

                // Runs on every exit, including the early return after DetectFormat fails.
                if (null != oList)
                {
                    oList.Clear();
                    oList = null;
                }

                if (null != oTList)
                {
                    oTList.Clear();
                    oTList = null;
                }
            }
            return bRet;
        }



        /// <summary>
        /// Opens FilePath and reads a 16-bit value 6 bytes before the end of a region that starts
        /// at offset o and spans s aligned by AlignToSectorSize(s, 24). Returns 0 when the path
        /// lacks a pst, ost or nst ending or when the read fails.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private UInt16 ReadSignatureWord(Int64 o, Int32 s)
        {
            UInt16 uiRet = 0;
            Int64 num = 0;
            Int64 fposval = 0;

            FileStream fs = null;
            BinaryReader br = null;

            try
            {
                // The ending test is case-insensitive and does not require a dot.
                if (!String.IsNullOrEmpty(FilePath) && ((FilePath.EndsWith("pst", StringComparison.OrdinalIgnoreCase))
                    || (FilePath.EndsWith("ost", StringComparison.OrdinalIgnoreCase))
                    || (FilePath.EndsWith("nst", StringComparison.OrdinalIgnoreCase))))
                {

                    // A new read-only stream that allows shared reading is opened on each call and
                    // closed in the finally block.
                    fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    br = new BinaryReader(fs);

                    // Example: if the alignment yields 512 and o is 4096, the word is read at 4096
                    // + 512 - 6 = 4602.
                    num = AlignToSectorSize(s, 24);
                    if (!String.IsNullOrEmpty(FilePath) && ((FilePath.ToLower().EndsWith("pst")) || (FilePath.ToLower().EndsWith("nst")) || (FilePath.ToLower().EndsWith("ost"))))
                        fposval = o + num - 6;
                    else
                        fposval = num - 6;

                    br.BaseStream.Seek(fposval, SeekOrigin.Begin);
                    uiRet = br.ReadUInt16();

                }

            }
            catch (Exception exc)
            {
                // Errors are logged, and uiRet stays 0.
                PSTReaderManager.Logger.Error(exc.Message);
                PSTReaderManager.Logger.Error(exc.StackTrace);
            }
            finally
            {
                if (null != br)
                    br.Close();
                if (null != fs)
                    fs.Close();
            }

            return uiRet;
        }

        /// <summary>
        /// Gathers the node block (z.Step) and the sub-node block (z.Limit) into a new index. That
        /// index is registered in s under z.End as its owner. An id of 0 or less, or one that
        /// cannot be found, is skipped; it does not count as a failure.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool RegisterNodeEntry(Int32 o, ref PstFileIndex s, LongQuad z)
        {
            RecordBase oNIBImg;
            RecordBase oSIBImg;
            // Both decoders below fill this same child index, so node and sub-node data end up
            // under one owner.
            PstFileIndex oLIB = new PstFileIndex();
            int icLNBT = 0;

            if (z.Step > 0)
            {
                if (TryGetPageBlock(z.Step, out oNIBImg) == true)
                {
                    ExtendedRecord oNIB = new ExtendedRecord(oNIBImg, z.Step);
                    // o is passed by reference, so DecodeBlockByFormat may change the decode type
                    // that LoadItemTable then receives.
                    if (DecodeBlockByFormat(ref icLNBT, ref o, ref oNIB, ref oLIB) == false)
                    {
                        return false;
                    }
                }
            }

            if (z.Limit > 0)
            {
                if ((TryGetPageBlock(z.Limit, out oSIBImg) == true))
                {
                    ExtendedRecord oSIB = new ExtendedRecord(oSIBImg, z.Limit);
                    // A decode failure here returns false before anything is added to s, so a
                    // half-built child index is never registered.
                    if (LoadItemTable(ref o, ref oSIB, ref oLIB) == false)
                    {
                        return false;
                    }
                }
            }

            PstFileIndex.OwnedBlob qPRec = new PstFileIndex.OwnedBlob();
            qPRec.Owner = oLIB;
            s.OwnedBlobIndex.Add(z.End, qPRec);
            return true;
        }

        /// <summary>
        /// Decodes block s.Step with decode type o into z, with one column per kept column record
        /// and one row per fixed-width row. Returns false only on the explicit checks below. An
        /// unknown block, a header mismatch or a caught exception still returns true with z empty
        /// or partly filled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool BuildDataTable(Int32 o, LongQuad s, out DataTable z)
        {

            int NumEntries, TCINum, itempInt;
            byte[] buf = null;
            Stream ms = null;
            BinaryReader br = null;

            // z is never null on return, even when nothing is decoded.
            z = new DataTable();

            try
            {
                if (1 == scanMode)
                {
                    TrySearchRecordPair(s.Step, s.Limit);
                }

                RecordBase oBTImg;
                if ((s.Step > 0) && ((TryGetPageBlock(s.Step, out oBTImg)) == true))
                {
                    buf = null;
                    ms = null;
                    br = null;
                    ExtendedRecord oB = new ExtendedRecord(oBTImg, s.Step);
                    if (ReadBlockData(o, oB, ref buf) == false)
                        return false;

                    ms = new MemoryStream(buf);
                    br = new BinaryReader(ms);

                    // At least 8 bytes are needed for the two header words and the 32-bit id that
                    // follow.
                    if (buf.Length < 0x8)
                        return false;

                    // The first word is later used as the stream offset of the offset map.
                    NumEntries = (int)br.ReadUInt16() & 0xFFFF;

                    // If the first word exceeds the buffer length or 0x10000, the block is fetched
                    // again through TryGetRecord and that word is read again.
                    if ((NumEntries < 0) || (NumEntries > buf.Length) || (NumEntries > 0x10000))//64KB
                    {
                        oBTImg = null;
                        if (TryGetRecord(ref oBTImg, s.Step) == true)
                        {
                            buf = null;
                            ms = null;
                            br = null;

                            oB = new ExtendedRecord(oBTImg, s.Step);
                            if (ReadBlockData(o, oB, ref buf) == false)
                                return false;

                            ms = new MemoryStream(buf);
                            br = new BinaryReader(ms);

                            if (buf.Length < 0x8)
                                return false;

                            ms.Seek(0, SeekOrigin.Begin);
                            NumEntries = (int)br.ReadUInt16() & 0xFFFF;
                        }
                    }

                    // The second word must equal 0x7CEC for the table to be decoded.
                    TCINum = (int)br.ReadUInt16() & 0xFFFF;

                    // Id of the header record, which SplitItemId resolves through the offset map.
                    int TCOffsetIndex = br.ReadInt32();
                    int iCounter = 0;

                    // The first word must be 1 to 8191, or 1 to 10239 when m_StrFileFormat is
                    // "PST_98". Otherwise the table stays empty and true is returned.
                    if (((NumEntries > 0) && (NumEntries < 8192) && (0x7CEC == TCINum) && !m_StrFileFormat.Equals("PST_98"))
                        || ((NumEntries > 0) && (NumEntries < (1024 * 10)) && (0x7CEC == TCINum) && m_StrFileFormat.Equals("PST_98")))
                    {


                        long RowDataOffsetStart;
                        long RowOffsetStart;
                        int RowOffsetSize;

                        // At that offset sits a 16-bit count, followed by count + 2 16-bit entries
                        // that give each stored item's start and, through the next entry, its end.
                        ms.Seek(NumEntries, SeekOrigin.Begin);
                        int NumberOfBytesInRowRoundedToWorldBoundary = br.ReadInt16();

                        // Example: a map at 7936 with count 100 ends at 7936 + 102 * 2 = 8140 and
                        // passes, while count 200 reaches 8340, which is over 0x2000, and is
                        // rejected.
                        if (NumEntries + (NumberOfBytesInRowRoundedToWorldBoundary + 2) * 2 > 0x2000)
                            return false;

                        int tempdword = 0;
                        ArrayList RowOffsets = new ArrayList();
                        for (iCounter = 0; iCounter < NumberOfBytesInRowRoundedToWorldBoundary + 2; iCounter++)
                        {
                            tempdword = br.ReadInt16();
                            RowOffsets.Add(tempdword);
                        }

                        int TCOffsetBlock = 0;
                        int TCOffsetIndexOffset = 0;

                        // SplitItemId breaks an id into a block number and an index into
                        // RowOffsets. Only block 0 is resolved here, and index i spans
                        // RowOffsets[i] to RowOffsets[i + 1].
                        SplitItemId(TCOffsetIndex, ref TCOffsetBlock, ref TCOffsetIndexOffset);

                        RowDataOffsetStart = 0;
                        RowOffsetStart = 0;
                        RowOffsetSize = 0;

                        if ((TCOffsetBlock == 0) && (TCOffsetIndexOffset >= 0 && TCOffsetIndexOffset < RowOffsets.Count))
                        {
                            RowDataOffsetStart = (int)RowOffsets[TCOffsetIndexOffset];
                            RowOffsetStart = (int)RowOffsets[TCOffsetIndexOffset + 1];
                        }

                        PstFileIndex.HuffmanTable oTCOffset = new PstFileIndex.HuffmanTable();

                        // The header record is 22 bytes: Kind, Mode, four 16-bit Codes and three
                        // 32-bit values. Mode is the column count, Codes[2] is the largest allowed
                        // cell offset, Codes[3] is the row width, and MaxCode is the id of the row
                        // data.
                        ms.Seek(RowDataOffsetStart, SeekOrigin.Begin);

                        oTCOffset.Kind = (byte)br.ReadByte();
                        oTCOffset.Mode = (byte)br.ReadByte();
                        oTCOffset.Codes = new short[4];
                        oTCOffset.Codes[0] = br.ReadInt16();
                        oTCOffset.Codes[1] = br.ReadInt16();
                        oTCOffset.Codes[2] = br.ReadInt16();
                        oTCOffset.Codes[3] = br.ReadInt16();
                        oTCOffset.Bits = br.ReadInt32();
                        oTCOffset.MaxCode = br.ReadInt32();
                        oTCOffset.MinCode = br.ReadInt32();

                        ArrayList TCOffsetArray = new ArrayList();
                        // Each column record takes 8 bytes. OriginX is the type code, OriginY
                        // becomes the column name, Scale is the cell's offset in a row, and
                        // Opacity is the cell's size.
                        for (iCounter = 0; iCounter < oTCOffset.Mode; iCounter++)
                        {
                            PstFileIndex.GeometryRecord tcol = new PstFileIndex.GeometryRecord();

                            tcol.OriginX = br.ReadInt16();
                            tcol.OriginY = br.ReadInt16();
                            tcol.Scale = br.ReadInt16();
                            tcol.Opacity = (byte)br.ReadByte();
                            tcol.Shape = (byte)br.ReadByte();

                            // A column whose offset is past Codes[2] is dropped from every row and
                            // from the DataTable.
                            if (tcol.Scale > oTCOffset.Codes[2])
                            {
                                continue;
                            }

                            TCOffsetArray.Add(tcol);
                        }

                        TCOffsetBlock = 0;
                        TCOffsetIndexOffset = 0;
                        SplitItemId(oTCOffset.MaxCode, ref TCOffsetBlock, ref TCOffsetIndexOffset);
                        RowDataOffsetStart = 0;
                        RowOffsetStart = 0;
                        RowOffsetSize = 0;

                        // Unlike the header lookup, the block number is not checked here. An index
                        // out of range leaves the size at 0, which gives zero rows.
                        if ((TCOffsetIndexOffset >= 0) && (TCOffsetIndexOffset < RowOffsets.Count))
                        {
                            RowDataOffsetStart = (int)RowOffsets[TCOffsetIndexOffset];
                            RowOffsetStart = (int)RowOffsets[TCOffsetIndexOffset + 1];
                            RowOffsetSize = (int)RowOffsetStart - (int)RowDataOffsetStart;
                        }

                        byte[] TCRowIndex = null;


                        ms.Seek(RowDataOffsetStart, SeekOrigin.Begin);
                        TCRowIndex = br.ReadBytes(RowOffsetSize);

                        // A short read means the map points past the end of the buffer.
                        if (TCRowIndex.Length != RowOffsetSize && RowOffsetSize > 0)
                            return false;

                        Stream tms = null;
                        BinaryReader tbr = null;

                        tms = new MemoryStream(TCRowIndex);
                        tbr = new BinaryReader(tms);

                        // Example: 240 bytes of row data with a width of 24 give 10 rows, and
                        // trailing bytes that fill no whole row are ignored. A width of 0 throws,
                        // and the outer catch returns true.
                        int num1 = RowOffsetSize / oTCOffset.Codes[3];

                        int iTmp = 0;
                        ArrayList dList = new ArrayList();
                        for (int i = 0; i < num1; i++)
                        {
                            ArrayList cList = new ArrayList();
                            foreach (PstFileIndex.GeometryRecord cItem in TCOffsetArray)
                            {
                                // Each cell starts at its column offset plus the row number times
                                // the row width.
                                tms.Seek((cItem.Scale + i * oTCOffset.Codes[3]), SeekOrigin.Begin);

                                PstFileIndex.BlockDescriptor oMyObj = new PstFileIndex.BlockDescriptor();
                                oMyObj.Left = cItem.OriginX;
                                oMyObj.Right = cItem.OriginY;
                                oMyObj.Payload = new byte[0];

                                // Zero-size columns get no cell, so that column stays empty in
                                // every row.
                                if (cItem.Opacity <= 0)
                                    continue;

                                // For these type codes, the first 4 bytes of the cell are an id.
                                // When it names block 0 with an index above 0 inside the map, the
                                // payload becomes that stored item, and otherwise the raw cell
                                // bytes stay.
                                if ((13 == oMyObj.Left) || (30 == oMyObj.Left)
                                || (31 == oMyObj.Left) || (72 == oMyObj.Left) || (258 == oMyObj.Left)
                                || (4099 == oMyObj.Left)
                                || (4102 == oMyObj.Left)
                                || (4126 == oMyObj.Left)
                                || (4354 == oMyObj.Left))
                                {
                                    int ITCOffsetBlock = 0;
                                    int ITCOffsetIndex = 0;

                                    oMyObj.Payload = tbr.ReadBytes(cItem.Opacity);
                                    iTmp = BitConverter.ToInt32(oMyObj.Payload, 0);
                                    SplitItemId(iTmp, ref ITCOffsetBlock, ref ITCOffsetIndex);
                                    if ((ITCOffsetBlock == 0) && (ITCOffsetIndex > 0) && (ITCOffsetIndex < RowOffsets.Count))
                                    {
                                        RowDataOffsetStart = (int)RowOffsets[ITCOffsetIndex];
                                        RowOffsetStart = (int)RowOffsets[ITCOffsetIndex + 1];
                                        RowOffsetSize = (int)RowOffsetStart - (int)RowDataOffsetStart;

                                        ms.Seek(RowDataOffsetStart, SeekOrigin.Begin);
                                        oMyObj.Payload = br.ReadBytes(RowOffsetSize);
                                    }
                                }
                                else if ((2 == oMyObj.Left) || (3 == oMyObj.Left) || (4 == oMyObj.Left) || (5 == oMyObj.Left) || (6 == oMyObj.Left)
                                    || (7 == oMyObj.Left)
                                    || (10 == oMyObj.Left)
                                    || (11 == oMyObj.Left)
                                    || (20 == oMyObj.Left)
                                    || (64 == oMyObj.Left))
                                {

                                    oMyObj.Payload = tbr.ReadBytes(cItem.Opacity);
                                    if (cItem.Opacity > 8)
                                    {
                                        int ITCOffsetBlock = 0;
                                        int ITCOffsetIndex = 0;
                                        iTmp = BitConverter.ToInt32(oMyObj.Payload, 0);
                                        SplitItemId(iTmp, ref ITCOffsetBlock, ref ITCOffsetIndex);

                                        if ((ITCOffsetBlock == 0) && (ITCOffsetIndex > 0) && (ITCOffsetIndex < RowOffsets.Count))
                                        {
                                            RowDataOffsetStart = (int)RowOffsets[ITCOffsetIndex];
                                            RowOffsetStart = (int)RowOffsets[ITCOffsetIndex + 1];
                                            RowOffsetSize = (int)RowOffsetStart - (int)RowDataOffsetStart;

                                            ms.Seek(RowDataOffsetStart, SeekOrigin.Begin);
                                            oMyObj.Payload = br.ReadBytes(RowOffsetSize);
                                        }
                                    }
                                }


                                cList.Add(oMyObj);
                            }

                            dList.Add(cList);
                        }

                        try
                        {
                            z = new DataTable();
                            string refValue = String.Empty;
                            //Declaring columns of datatable
                            foreach (PstFileIndex.GeometryRecord a in TCOffsetArray)
                            {
                                // Column names are OriginY in lowercase hex, so 0x3001 becomes
                                // "3001". A repeated id makes Columns.Add throw, which ends table
                                // building through the catch below.
                                z.Columns.Add(a.OriginY.ToString("x"));
                            }

                            //Adding rows to datatable
                            foreach (ArrayList rowitem in dList)
                            {
                                DataRow row = z.NewRow();
                                // Cells are matched to columns by the same hex name and stored as
                                // strings. Type codes with no branch, such as 13 or 4099, leave
                                // the cell empty.
                                foreach (PstFileIndex.BlockDescriptor Nnode in rowitem)
                                {
                                    try
                                    {
                                        refValue = String.Empty;
                                        TCOffsetBlock = 0;
                                        TCOffsetIndex = 0;
                                        string colname = Nnode.Right.ToString("x");
                                        if (2 == Nnode.Left)
                                        {
                                            itempInt = BitConverter.ToInt16(Nnode.Payload, 0);
                                            row[colname] = itempInt.ToString();
                                        }
                                        else if (3 == Nnode.Left)
                                        {
                                            itempInt = BitConverter.ToInt32(Nnode.Payload, 0);
                                            row[colname] = itempInt.ToString();
                                        }
                                        else if (4 == Nnode.Left)
                                        {
                                            row[colname] = BitConverter.ToSingle(Nnode.Payload, 0).ToString();
                                        }
                                        else if (5 == Nnode.Left)
                                        {
                                            row[colname] = BitConverter.ToDouble(Nnode.Payload, 0).ToString();
                                        }
                                        else if (6 == Nnode.Left)
                                        {
                                            row[colname] = BitConverter.ToInt64(Nnode.Payload, 0).ToString();
                                        }
                                        else if (7 == Nnode.Left)
                                        {
                                            // Both type 7 and type 64 are read as a Windows file
                                            // time and shown in local time.
                                            DateTime cTime = DateTime.FromFileTime(BitConverter.ToInt64(Nnode.Payload, 0));
                                            row[colname] = cTime.ToString();
                                        }
                                        else if (10 == Nnode.Left)
                                        {
                                            itempInt = BitConverter.ToInt32(Nnode.Payload, 0);
                                            row[colname] = itempInt.ToString();
                                        }
                                        else if (11 == Nnode.Left)
                                        {
                                            if (BitConverter.ToBoolean(Nnode.Payload, 0))
                                                row[colname] = "TRUE";
                                            else
                                                row[colname] = "FALSE";
                                        }
                                        else if (20 == Nnode.Left)
                                        {
                                            row[colname] = BitConverter.ToUInt64(Nnode.Payload, 0).ToString();
                                        }
                                        else if (64 == Nnode.Left)
                                        {
                                            DateTime cTime = DateTime.FromFileTime(BitConverter.ToInt64(Nnode.Payload, 0));
                                            row[colname] = cTime.ToString();
                                        }
                                        else if (30 == Nnode.Left)
                                        {
                                            // Type 30 bytes are read as Windows-1252 and
                                            // re-encoded through UTF-8, while type 31 below is
                                            // read as UTF-16 little-endian.
                                            refValue = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding("windows-1252"), Encoding.UTF8, Nnode.Payload));
                                            row[colname] = refValue;
                                        }
                                        else if (31 == Nnode.Left)
                                        {
                                            refValue = Encoding.Unicode.GetString(Nnode.Payload);
                                            row[colname] = refValue;
                                        }
                                        else if (72 == Nnode.Left)
                                        {
                                            // A payload that is not exactly 16 bytes cannot form a
                                            // Guid, so the cell is left empty.
                                            if (Nnode.Payload.Length != 16)
                                            {
                                                continue;
                                            }

                                            Guid tempguid = new Guid(Nnode.Payload);
                                            row[colname] = tempguid.ToString();
                                        }
                                        else if (258 == Nnode.Left)
                                        {

                                            StringBuilder sb;
                                            BytesToHex(Nnode.Payload, 0, Nnode.Payload.Length, out sb);
                                            row[colname] = sb;

                                        }



                                    }
                                    catch (Exception exc)
                                    {
                                        // A cell that cannot be converted, for example a payload
                                        // shorter than its type needs, is logged and skipped, and
                                        // its row is still added.
                                        PSTReaderManager.Logger.Error(exc.StackTrace);
                                    }
                                }
                                z.Rows.Add(row);
                            }
                        }
                        catch (Exception exc)
                        {
                            PSTReaderManager.Logger.Fatal(exc.Message);
                            PSTReaderManager.Logger.Fatal(exc.StackTrace);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                PSTReaderManager.Logger.Error(exc.Message);
                PSTReaderManager.Logger.Error(exc.StackTrace);
            }
            // Reached after the early-return checks pass or after an exception is logged, so true
            // does not mean that rows were read.
            return true;
        }

        /// <summary>
        /// Appends the sub-node entries listed in buffer o to s.Notes. Only entries whose blocks
        /// resolve are kept, and the caller's buffer reference is cleared afterwards.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ParseNodeList(ref byte[] o, ref PstFileIndex s)
        {
            if (o == null || o.Length == 0)
                return;

            MemoryStream ms = null;
            BinaryReader br = null;

            try
            {
                ms = new MemoryStream(o);
                br = new BinaryReader(ms);

                // The header is a 16-bit count that goes unused here, a 16-bit sub-node count and
                // 4 reserved bytes. Each entry after it is 24 bytes.
                int count = br.ReadInt16() & 0xFFFF;
                int SubNodesCount = br.ReadInt16() & 0xFFFF;
                int Reserved = br.ReadInt32();

                int ii = 0;
                int tmp1 = 0;
                RecordBase oTImgNID = null;
                RecordBase oTImgSID = null;

                // Entries are appended to any existing list with no check for duplicates.
                if (null == s.Notes)
                    s.Notes = new ArrayList();

                bool ret1 = false;
                bool ret2 = false;
                try
                {
                    for (ii = 0; ii < SubNodesCount; ii++)
                    {
                        // An entry that would run past the buffer is skipped. Since the position
                        // does not move, every later entry is skipped as well.
                        if (ms.Position + 24 > ms.Length)
                            continue;

                        LongQuad SubNode = new LongQuad();
                        SubNode.End = (UInt32)br.ReadInt32() & uint.MaxValue;

                        // Four bytes between the id and the block ids are read and discarded.
                        tmp1 = br.ReadInt32();
                        SubNode.Step = br.ReadInt64();
                        SubNode.Limit = br.ReadInt64();

                        // Clears the top bit and the lowest bit of both block ids. For example,
                        // 0x8000000000000043 becomes 0x42.
                        SubNode.Step = SubNode.Step & 0x7FFFFFFFFFFFFFFEL;
                        SubNode.Limit = SubNode.Limit & 0x7FFFFFFFFFFFFFFEL;


                        if (scanMode == 1)
                            TrySearchRecordPair(SubNode.Step, SubNode.Limit);

                        // An entry is kept only when its Step is above 0 and resolves, and its
                        // Limit is either 0 or resolves.
                        ret1 = SubNode.Step > 0 ? TryGetPageBlock(SubNode.Step, out oTImgNID) : false;
                        ret2 = SubNode.Limit != 0 ? TryGetPageBlock(SubNode.Limit, out oTImgSID) : true;

                        if ((ret1) && (ret2))
                            s.Notes.Add(SubNode);
                    }
                }
                catch (Exception exc)
                {
                    PSTReaderManager.Logger.Fatal(exc.Message);
                    PSTReaderManager.Logger.Fatal(exc.StackTrace);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (null != br)
                {
                    br.Close();
                    br = null;
                }

                if (null != ms)
                {
                    ms.Close();
                    ms = null;
                }

                // Because o is passed by ref, the caller's buffer variable is set to null on every
                // exit.
                o = null;
            }
        }


    }
}

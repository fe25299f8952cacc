/*
 * Reads a mail store's block index and leaf-node tables, decodes block bytes, and saves and
 * restores the reader's working state. LoadIndexEntries reads fixed-size entries from a
 * BinaryReader into a dictionary keyed by checksum and chains entries that share a checksum.
 * InitVars must run before AddLeafRow and AddPendingRow, because it creates indexTable and
 * attachmentTable with their columns. SortAndPartitionRows drains indexTable into per-page tables
 * in dataTables, and the two leaf-node readers drain attachmentTable and then set it to null.
 * SerilizeData and DeSerilizeData write and read the same fields in the same fixed order.
 */
#region Using directives

using System;
using System.IO;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.MailExaminerCommon;

using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;

using Blocks.Extended;
using Caching.Segmented;
using Cryptography.Loader;
using PstIndex;
using Records.FileBlock;
using Records.ItemRecord;
using Records.Timing;

#endregion

namespace PrinoVex.Recovery.Email
{
    public abstract partial class PSTReaderManager : IReader2, IReader
    {
        /// <summary>
        /// Reads up to min(31, CurrentFB.Length) entries of 20 bytes each from reader: four Int32
        /// fields followed by four skipped bytes. It merges each valid entry into dt_Dictionary
        /// under its checksum. For example, a length of 3 moves the reader forward 60 bytes when
        /// all reads succeed. Entries already merged stay in the dictionary even when the method
        /// later returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool LoadIndexEntries(
            Dictionary<long, ExtendedBlockHeader> dt_Dictionary,
            BlockHeader CurrentFB,
            BinaryReader reader,
            FileStream strFileStream
            )
        {
            // o_Temp is declared outside the loop and is replaced only in an iteration where the
            // existing head has the smaller FirstId.
            ExtendedBlockHeader o_Temp = new ExtendedBlockHeader();
            // A length outside 0..31, or any null argument, is logged and rejected before anything
            // is read.
            if (dt_Dictionary == null || reader == null || strFileStream == null || CurrentFB.Length < 0 || CurrentFB.Length > 31)
            {
                Logger.Fatal(CryptoLoader.DecodeResourceString(19482));
                return false;
            }

            try
            {
                int iFreeBlockIndex = 0;
                // Each pass consumes a full 20-byte entry before validating it, so skipped entries
                // still advance the reader.
                while (iFreeBlockIndex < 31 && iFreeBlockIndex < CurrentFB.Length)
                {
                    ExtendedBlockHeader Old_Fb_Entry = new ExtendedBlockHeader();
                    Old_Fb_Entry.Checksum = reader.ReadInt32();
                    Old_Fb_Entry.FirstId = reader.ReadInt32();
                    Old_Fb_Entry.LastId = reader.ReadInt32();
                    Old_Fb_Entry.Version = reader.ReadInt32();

                    // The fifth four-byte field of each entry is not kept.
                    reader.BaseStream.Position += 4;

                    Old_Fb_Entry.Items = null;
                    // A non-positive checksum or FirstId, or a negative LastId or Version, marks
                    // the entry as unusable, so it is dropped.
                    if (Old_Fb_Entry.Checksum <= 0 || Old_Fb_Entry.FirstId <= 0 || Old_Fb_Entry.LastId < 0 || Old_Fb_Entry.Version < 0)
                    {
                        iFreeBlockIndex++;
                        continue;
                    }

                    // The checksum is already known, so the new entry is merged into the existing
                    // head instead of added.
                    if (dt_Dictionary.ContainsKey(Old_Fb_Entry.Checksum))
                    {
                        bool id_exist = false;
                        bool b_existingChnked = false;
                        ExtendedBlockHeader CurrentExisting = dt_Dictionary[Old_Fb_Entry.Checksum];

                        // An exact match of FirstId, LastId and Version with the head means the
                        // entry is a duplicate.
                        if ((CurrentExisting.FirstId == Old_Fb_Entry.FirstId) && (CurrentExisting.LastId == Old_Fb_Entry.LastId) && (CurrentExisting.Version == Old_Fb_Entry.Version))
                            id_exist = true;

                        // The head must keep the largest FirstId. When the new entry's FirstId is
                        // larger, its values are kept in o_Temp for the swap below.
                        if (CurrentExisting.FirstId < Old_Fb_Entry.FirstId)
                        {
                            o_Temp = new ExtendedBlockHeader();
                            o_Temp.FirstId = Old_Fb_Entry.FirstId;
                            o_Temp.LastId = Old_Fb_Entry.LastId;
                            o_Temp.Version = Old_Fb_Entry.Version;

                            b_existingChnked = true;
                        }

                        #region Chenking Children.

                        // Chack Childrens if any.
                        if ((!id_exist) && (CurrentExisting.Items != null))
                        {
                            // Children are checked for the same exact triple, so a duplicate
                            // already stored as a child is not added again.
                            foreach (ExtendedBlockHeader data in CurrentExisting.Items)
                            {
                                if (data.FirstId == Old_Fb_Entry.FirstId && data.LastId == Old_Fb_Entry.LastId && data.Version == Old_Fb_Entry.Version)
                                {
                                    id_exist = true;
                                    break;
                                }
                            }
                        }
                        #endregion

                        #region Cloning
                        if (!id_exist)
                        {
                            // Swap step. For example, with a head FirstId of 5 and a new FirstId
                            // of 9, the head takes 9 and its old values (5, …) go into the child
                            // that is appended below.
                            if (b_existingChnked && o_Temp != null)
                            {
                                Old_Fb_Entry.FirstId = CurrentExisting.FirstId;
                                Old_Fb_Entry.LastId = CurrentExisting.LastId;
                                Old_Fb_Entry.Version = CurrentExisting.Version;

                                CurrentExisting.FirstId = o_Temp.FirstId;
                                CurrentExisting.LastId = o_Temp.LastId;
                                CurrentExisting.Version = o_Temp.Version;
                            }

                            // The child list is created lazily, so a head with no children has
                            // Items set to null.
                            if (CurrentExisting.Items == null)
                                CurrentExisting.Items = new System.Collections.ArrayList();

                            CurrentExisting.Items.Add(Old_Fb_Entry);

                        }
                        #endregion
                    }
                    else
                    {
                        // The first entry seen for a checksum becomes the head, with Items still
                        // null.
                        dt_Dictionary.Add(Old_Fb_Entry.Checksum, Old_Fb_Entry);
                    }
                    iFreeBlockIndex++;
                }


                // Returns true even when every entry was skipped as invalid.
                return true;
            }
            catch (Exception e)
            {
                // A short stream, for example an EndOfStreamException partway through, ends the
                // loop here and returns false.
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                return false;
            }

        }

        /// <summary>
        /// Reports progress to the percentageUpdated handler. m_iPrevPercentage is updated only
        /// when a report is actually raised, and the progress loops below compare against it to
        /// avoid reporting backwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void updateReaderPercentage(int p_iPercentage)
        {
            // Values above 100 are dropped and leave m_iPrevPercentage unchanged.
            if (p_iPercentage > 100)
                return;
            if (IsInitialized && percentageUpdated != null)
            {
                percentageUpdated(p_iPercentage);
                m_iPrevPercentage = (short)p_iPercentage;
            }
        }

        /// <summary>
        /// Raises folder events starting from the folder looked up by resource 28372, and returns
        /// the number of folders that raiseFolderFoundEvent counted through _TotalFolders.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected uint raiseAllFolderEvents(bool p_bReadFolderMails, bool updatePercentage)
        {
            // Temporary files matching resource 34084 are deleted first, but only when
            // leafByRecordId has been built.
            if (leafByRecordId != null)
            {
                DeleteTempFiles(CryptoLoader.DecodeResourceString(34084));
            }

            Folder o_FolderObject = null;
            uint _TotalFolders = 0;

            // If the lookup fails, no events are raised and the result is 0.
            if (GetFolderObject(out o_FolderObject, CryptoLoader.DecodeResourceString(28372)))
            {
                raiseFolderFoundEvent(o_FolderObject, p_bReadFolderMails, ref _TotalFolders, updatePercentage);
            }

            return _TotalFolders;
        }

        /// <summary>
        /// Substitutes every byte through CompressibleTable. The source is read from index 0, and
        /// output is written starting at p_idestIndex. The outer loop steps in 512-byte chunks and
        /// the inner loop fills each chunk. For example, with a destination index of 100 and a size
        /// of 600, the first chunk writes 100..611 and the second writes 612..699. On an index
        /// error it returns false, and the bytes written up to that point stay in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool CompressibleBlkDecryption(byte[] p_byteArrSource, int p_iSrcIndex, byte[] p_byteArrDecrypted, int p_idestIndex, int iBlkSize)
        {
            bool result = false;
            try
            {
                for (int iFileIndex = iBlkSize + p_idestIndex, iFilePos = p_idestIndex; iFilePos < iFileIndex; iFilePos += 512)
                {

                    for (int jSourceIndex = 0; jSourceIndex < 512
                        && (iFilePos + jSourceIndex < iFileIndex) && (iFilePos + jSourceIndex < iFileIndex); jSourceIndex++)
                    {
                        // A byte value of 0..255 modulo 512 is unchanged, so the table index stays
                        // in 0..255.
                        int CalculatedVal = p_byteArrSource[iFilePos + jSourceIndex - p_idestIndex] % 512;
                        p_byteArrDecrypted[iFilePos + jSourceIndex] = CompressibleTable[CalculatedVal];
                    }
                }
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Decodes bytes with three substitution tables, keyed by the low 32 bits of
        /// p_lIndexNodeId. The key changes with every byte, because iNidFactor is incremented after
        /// each one. The source is read from index 0, and output is written starting at
        /// p_idestIndex. It returns false if an index goes out of range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool StrongBlkDecryption(long p_lIndexNodeId, byte[] p_byteArrSource, int p_iSrcIndex, byte[] p_byteArrDecrypted, int p_idestIndex, int iBlkSize)
        {
            bool result = false;
            int iDataSize = iBlkSize;
            int iSourceIndex = 0;

            try
            {
                uint iNidFactor = (uint)p_lIndexNodeId;
                // The key folds its high 16 bits into the low ones. For example, id 0x00010002
                // gives 0x00010002 ^ 0x0001 = 0x00010003.
                iNidFactor ^= iNidFactor >> 16;

                // Runs iBlkSize times, so a size of zero or less writes nothing and still returns
                // true.
                while ((iDataSize = iDataSize - 1) >= 0)
                {
                    byte cByte = p_byteArrSource[iSourceIndex];
                    // Byte arithmetic wraps modulo 256, so the three lookups stay within 0..255,
                    // 256..511 and 512..767 of StrongTable. Each pass is shifted by the key's low
                    // byte or second byte.
                    cByte += (byte)iNidFactor;
                    cByte = StrongTable[cByte];
                    cByte += (byte)(iNidFactor >> 8);
                    cByte = StrongTable[cByte + 256];
                    cByte -= (byte)(iNidFactor >> 8);
                    cByte = StrongTable[cByte + 512];
                    cByte -= (byte)(iNidFactor);

                    p_byteArrDecrypted[iSourceIndex + p_idestIndex] = cByte;
                    iSourceIndex++;
                    iNidFactor++;
                }

                result = true;
            }
            catch (System.Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Creates the two lists and the two tables only when they are missing, so calling it again
        /// keeps existing data. AddLeafRow and AddPendingRow lock on the tables, so this must run
        /// first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitVars()
        {
            if (descriptorOffsets == null)
                descriptorOffsets = new List<long>();

            // attachmentTable gets three columns: resources 34134 and 34090 as long, and 34158 as
            // short.
            EnsureLeafColumns(ref attachmentTable);
            // indexTable gets the same columns plus resource 34174 as long.
            EnsureSortColumns(ref indexTable);

            if (extraIds == null)
                extraIds = new List<long>();
        }

        /// <summary>
        /// Reads one block per pending row in attachmentTable from pFileStream and hands it to
        /// readDescLeafNode. When done, it empties attachmentTable and sets it to null. Because of
        /// that, a second call does nothing until InitVars recreates the table. Errors are logged
        /// and not rethrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CallReadDataBlockLeafNode(
            FileStream pFileStream
            )
        {
            try
            {
                // The read size is 512 bytes, or 4096 when m_StrFileFormat equals resource 13560.
                int iIncreseBlock = 512;

                if (m_StrFileFormat.Equals(CryptoLoader.DecodeResourceString(13560)))
                    iIncreseBlock = 4096;

                // Skipped entirely when there are no rows or the table lacks column 34090.
                if ((attachmentTable != null) && (attachmentTable.Rows.Count > 0) && (attachmentTable.Columns.Contains(CryptoLoader.DecodeResourceString(34090))))
                {
                    int roll_readCount = 0;
                    int roll_incrementer = 15;
                    // Progress for this pass is given 15 points above the value recorded at the
                    // start.
                    int exPercentage = m_iPrevPercentage;

                    // Rows are processed in the order of sort resource 34108.
                    DataRow[] rowslist = attachmentTable.Select("", CryptoLoader.DecodeResourceString(34108));
                    foreach (DataRow ltrow in rowslist)
                    {
                        long ullSourceOffset = (long)ltrow[CryptoLoader.DecodeResourceString(34134)];
                        short iDataSize = (short)ltrow[CryptoLoader.DecodeResourceString(34158)];

                        byte[] _byteArrData = null;
                        // A row whose range cannot be read is skipped, and it does not advance
                        // roll_readCount.
                        if (ReadRange(pFileStream, ullSourceOffset, iIncreseBlock, out _byteArrData))
                        {
                            MemoryStream spMemoryStream = new MemoryStream(_byteArrData);
                            BinaryReader spBinReader = new BinaryReader(spMemoryStream);

                            BlockHeader dataBlockLeafInfo = new BlockHeader();
                            dataBlockLeafInfo.Flags = 0;
                            // The block buffer always holds the full read size, while Length
                            // carries the size stored in the row.
                            dataBlockLeafInfo.Length = iDataSize;
                            dataBlockLeafInfo.Data = _byteArrData;
                            readDescLeafNode(dataBlockLeafInfo, spBinReader);

                            if (spBinReader != null)
                            {
                                spBinReader.Close();
                                spBinReader = null;
                            }
                            if (spMemoryStream != null)
                            {
                                spMemoryStream.Close();
                                spMemoryStream = null;
                            }
                            _byteArrData = null;
                            roll_readCount = roll_readCount + 1;

                            // Integer arithmetic. For example, a start of 40 with 30 rows gives 40
                            // + 10*15/30 = 45 after the tenth row. It is reported only when above
                            // both the start and the last reported value, and no higher than 55.
                            short percentage = (short)(exPercentage + roll_readCount
                                     * roll_incrementer / attachmentTable.Rows.Count);

                            if ((percentage > exPercentage)
                                && (percentage <= (exPercentage + roll_incrementer))
                                && (percentage > m_iPrevPercentage))
                            {
                                updateReaderPercentage(percentage);
                            }
                        }
                    }
                    // Rows are cleared here, after all reads, so a row that failed to read is
                    // discarded with the others.
                    attachmentTable.Rows.Clear();
                    attachmentTable = null;
                }
            }
            catch (System.Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
            }
        }

        /// <summary>
        /// Same steps as CallReadDataBlockLeafNode, except it passes null as the stream to
        /// ReadRange, leaving ReadRange to choose the source. It also drains attachmentTable, sets
        /// it to null, and logs rather than rethrows errors.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ProcessPendingLeafNodes()
        {
            try
            {
                int iIncreseBlock = 512;

                if (m_StrFileFormat.Equals(CryptoLoader.DecodeResourceString(13560)))
                    iIncreseBlock = 4096;

                if ((attachmentTable != null) && (attachmentTable.Rows.Count > 0) && (attachmentTable.Columns.Contains(CryptoLoader.DecodeResourceString(34090))))
                {
                    int roll_readCount = 0;
                    int roll_incrementer = 15;
                    int exPercentage = m_iPrevPercentage;

                    // Rows are sorted by resource 34108 before reading, as in
                    // CallReadDataBlockLeafNode.
                    DataRow[] rowslist = attachmentTable.Select("", CryptoLoader.DecodeResourceString(34108));
                    foreach (DataRow ltrow in rowslist)
                    {
                        long ullSourceOffset = (long)ltrow[CryptoLoader.DecodeResourceString(34134)];
                        short iDataSize = (short)ltrow[CryptoLoader.DecodeResourceString(34158)];

                        byte[] _byteArrData = null;
                        if (ReadRange(null, ullSourceOffset, iIncreseBlock, out _byteArrData))
                        {
                            MemoryStream spMemoryStream = new MemoryStream(_byteArrData);
                            BinaryReader spBinReader = new BinaryReader(spMemoryStream);

                            BlockHeader dataBlockLeafInfo = new BlockHeader();
                            dataBlockLeafInfo.Flags = 0;
                            dataBlockLeafInfo.Length = iDataSize;
                            dataBlockLeafInfo.Data = _byteArrData;
                            readDescLeafNode(dataBlockLeafInfo, spBinReader);

                            if (spBinReader != null)
                            {
                                spBinReader.Close();
                                spBinReader = null;
                            }
                            if (spMemoryStream != null)
                            {
                                spMemoryStream.Close();
                                spMemoryStream = null;
                            }
                            _byteArrData = null;
                            roll_readCount = roll_readCount + 1;

                            // Same 15-point progress band as CallReadDataBlockLeafNode, reported
                            // only when it moves forward.
                            short percentage = (short)(exPercentage + roll_readCount
                                     * roll_incrementer / attachmentTable.Rows.Count);

                            if ((percentage > exPercentage)
                                && (percentage <= (exPercentage + roll_incrementer))
                                && (percentage > m_iPrevPercentage))
                            {
                                updateReaderPercentage(percentage);
                            }
                        }
                        _byteArrData = null;
                    }
                    attachmentTable.Rows.Clear();
                    attachmentTable = null;
                }
            }
            catch (System.Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
            }
        }

        /// <summary>
        /// Sorts indexTable by resource 34108 and refills it row by row. Each run of consecutive
        /// rows that share a page id, computed by GetPageId on column 34090, is cut off into a copy
        /// stored in dataTables under that id. For example, rows on pages A, A, B give a two-row
        /// table under A and a one-row table under B. lastRecordId ends as the last page id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SortAndPartitionRows()
        {
            if ((indexTable == null) || (indexTable.Rows.Count == 0))
                return;

            try
            {
                int totalRows = indexTable.Rows.Count;

                DataView bufferView = indexTable.DefaultView;
                bufferView.Sort = CryptoLoader.DecodeResourceString(34108);

                // The sorted rows are taken into a separate table first, because indexTable is
                // cleared and refilled from them.
                DataTable sortedtable = bufferView.ToTable();

                indexTable.Rows.Clear();

                long exInitOffset = GetPageId((long)sortedtable.Rows[0][CryptoLoader.DecodeResourceString(34090)]);

                int readCount = 0;
                int roll_incrementer = 5;
                int exPercentage = m_iPrevPercentage;

                foreach (DataRow ltrow in sortedtable.Rows)
                {
                    long mRefOffset = (long)ltrow[CryptoLoader.DecodeResourceString(34090)];
                    long mRefSize = (long)ltrow[CryptoLoader.DecodeResourceString(34174)];
                    long mSrcOffset = (long)ltrow[CryptoLoader.DecodeResourceString(34134)];
                    short mSrcSize = (short)ltrow[CryptoLoader.DecodeResourceString(34158)];

                    long mTempInitOffset = GetPageId(mRefOffset);

                    // A page change closes the current run. dataTables.Add throws if the page id
                    // is already a key, and the empty catch below then ends the pass with the
                    // remaining rows unstored.
                    if (exInitOffset != mTempInitOffset)
                    {
                        DataTable tbl = indexTable.Copy();
                        dataTables.Add(exInitOffset, tbl);
                        indexTable.Rows.Clear();
                        exInitOffset = mTempInitOffset;
                    }

                    // readCount is used before it is incremented, so the first row adds 0 within
                    // this pass's 5-point band.
                    short percentage = (short)(exPercentage + readCount
                                     * roll_incrementer / sortedtable.Rows.Count);

                    if ((percentage > exPercentage)
                        && (percentage <= (exPercentage + roll_incrementer))
                        && (percentage > m_iPrevPercentage))
                    {
                        updateReaderPercentage(percentage);
                    }

                    AddLeafRow(mSrcOffset, mRefOffset, mRefSize, mSrcSize);
                    readCount = readCount + 1;
                }

                // The last run is never closed inside the loop, so it is stored here.
                if (indexTable.Rows.Count > 0)
                {
                    DataTable mlocTbl = indexTable.Copy();
                    dataTables.Add(exInitOffset, mlocTbl);
                    indexTable.Rows.Clear();
                }
                lastRecordId = exInitOffset;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Joins the temp folder with the reader id, resource 34190, initPos and resource 34198.
        /// Each reader id and position therefore gets its own file name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string BuildTempFilePath(long initPos)
        {
            string strFilePath = Path.Combine(
                                    m_strTempFolderPath,
                                    m_strReaderID +
                                    CryptoLoader.DecodeResourceString(34190) +
                                    initPos.ToString() +
                                    CryptoLoader.DecodeResourceString(34198)
                                );
            return strFilePath;
        }

        /// <summary>
        /// Writes indexTable with its schema as XML, Deflate-compressed when m_bEncrypt is true.
        /// FileMode.CreateNew throws if the file already exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveTableToFile(String strFilePath, bool m_bEncrypt)
        {
            DeflateStream compStream = null;
            FileStream umapFileStream = new FileStream(strFilePath, FileMode.CreateNew, FileAccess.Write);
            // DataTable.WriteXml needs a table name, so a default is supplied when none is set.
            if (String.IsNullOrEmpty(indexTable.TableName))
                indexTable.TableName = "IndexTable";
            if (m_bEncrypt)
            {
                compStream = new DeflateStream(umapFileStream, CompressionMode.Compress);
                indexTable.WriteXml(compStream, XmlWriteMode.WriteSchema);
                compStream.Close();
            }
            else
            {
                indexTable.WriteXml(umapFileStream, XmlWriteMode.WriteSchema);
            }
            umapFileStream.Close();
        }

        /// <summary>
        /// Writes the same content as SaveTableToFile to strFilePath. initPos plays no part in the
        /// output.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveTableSnapshot(long initPos, string strFilePath, bool m_bEncrypt)
        {
            DeflateStream compStream = null;
            FileStream umapFileStream = new FileStream(strFilePath, FileMode.CreateNew, FileAccess.Write);
            if (String.IsNullOrEmpty(indexTable.TableName))
                indexTable.TableName = "IndexTable";
            if (m_bEncrypt)
            {
                compStream = new DeflateStream(umapFileStream, CompressionMode.Compress);
                indexTable.WriteXml(compStream, XmlWriteMode.WriteSchema);
                compStream.Close();
            }
            else
            {
                indexTable.WriteXml(umapFileStream, XmlWriteMode.WriteSchema);
            }
            umapFileStream.Close();
        }

        /// <summary>
        /// Restores indexTable from the in-memory dataTables entry for initPos. It returns the
        /// stored table, or null when there is no entry, in which case indexTable is left as it
        /// was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable LoadTableSnapshot(long initPos, bool m_bEncrypt)
        {
            DataTable tblresolve = null;
            if (dataTables.TryGetValue(initPos, out tblresolve))
            {
                if (indexTable != null)
                    indexTable.Rows.Clear();
                // A copy is installed, so later edits to indexTable leave the stored page table
                // unchanged.
                indexTable = tblresolve.Copy();
            }
            return tblresolve;
        }

        /// <summary>
        /// Replaces indexTable with a table read from XML. The flag must match the one used when
        /// saving, because it chooses whether the data is inflated. A missing file changes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadTableFromFile(String strFilePath, bool bEncrypt)
        {
            if (File.Exists(strFilePath))
            {
                indexTable.Rows.Clear();
                // indexTable is null from here until the read finishes, so a read error leaves it
                // null.
                indexTable = null;
                DeflateStream compStream = null;
                FileStream umapFileStream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read);
                DataTable loadedTable = new DataTable();
                if (bEncrypt)
                {
                    compStream = new DeflateStream(umapFileStream, CompressionMode.Decompress);
                    loadedTable.ReadXml(compStream);
                    compStream.Close();
                }
                else
                {
                    loadedTable.ReadXml(umapFileStream);
                }
                indexTable = loadedTable;
                umapFileStream.Close();
            }
        }

        /// <summary>
        /// Adds one row to indexTable under a lock on the table instance, so concurrent adds do not
        /// interleave. InitVars must have created the table first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddLeafRow(long srcOffset, long refOffset, long refSize, short srcSize)
        {
            lock (indexTable)
            {
                DataRow dr = indexTable.NewRow();
                dr[CryptoLoader.DecodeResourceString(34134)] = srcOffset;
                dr[CryptoLoader.DecodeResourceString(34090)] = refOffset;
                dr[CryptoLoader.DecodeResourceString(34174)] = refSize;
                dr[CryptoLoader.DecodeResourceString(34158)] = srcSize;
                indexTable.Rows.Add(dr);
            }
        }

        /// <summary>
        /// Adds one pending row to attachmentTable under a lock on the table. Column 34174 is not
        /// set here. The method returns true whenever it returns, and a failure surfaces as an
        /// exception instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool AddPendingRow(long srcOffset, long refOffset, short srcSize)
        {
            bool result = false;
            lock (attachmentTable)
            {
                DataRow dr = attachmentTable.NewRow();
                dr[CryptoLoader.DecodeResourceString(34134)] = srcOffset;
                dr[CryptoLoader.DecodeResourceString(34090)] = refOffset;
                dr[CryptoLoader.DecodeResourceString(34158)] = srcSize;
                attachmentTable.Rows.Add(dr);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Adds only the missing columns, so repeated calls are harmless. The long and short types
        /// must match what AddPendingRow stores and what the readers cast back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnsureLeafColumns(ref DataTable dt)
        {
            if (dt == null)
                dt = new DataTable();

            if (!dt.Columns.Contains(CryptoLoader.DecodeResourceString(34134)))
                dt.Columns.Add(CryptoLoader.DecodeResourceString(34134), typeof(long));

            if (!dt.Columns.Contains(CryptoLoader.DecodeResourceString(34090)))
                dt.Columns.Add(CryptoLoader.DecodeResourceString(34090), typeof(long));

            if (!dt.Columns.Contains(CryptoLoader.DecodeResourceString(34158)))
                dt.Columns.Add(CryptoLoader.DecodeResourceString(34158), typeof(short));

        }

        /// <summary>
        /// Same as EnsureLeafColumns, plus column 34174, which AddLeafRow fills and
        /// SortAndPartitionRows reads as long.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnsureSortColumns(ref DataTable dt)
        {
            if (dt == null)
                dt = new DataTable();

            if (!dt.Columns.Contains(CryptoLoader.DecodeResourceString(34134)))
                dt.Columns.Add(CryptoLoader.DecodeResourceString(34134), typeof(long));

            if (!dt.Columns.Contains(CryptoLoader.DecodeResourceString(34090)))
                dt.Columns.Add(CryptoLoader.DecodeResourceString(34090), typeof(long));

            if (!dt.Columns.Contains(CryptoLoader.DecodeResourceString(34174)))
                dt.Columns.Add(CryptoLoader.DecodeResourceString(34174), typeof(long));

            if (!dt.Columns.Contains(CryptoLoader.DecodeResourceString(34158)))
                dt.Columns.Add(CryptoLoader.DecodeResourceString(34158), typeof(short));
        }

        /// <summary>
        /// attachmentListByOffset and extraIds are set to null, but descriptorOffsets is only
        /// emptied. InitVars recreates a list only when it is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ClearVars()
        {

            if (attachmentListByOffset != null)
            {
                attachmentListByOffset.Clear();
                attachmentListByOffset = null;
            }

            if (descriptorOffsets != null)
                descriptorOffsets.Clear();

            if (extraIds != null)
            {
                extraIds.Clear();
                extraIds = null;
            }

        }

        /// <summary>
        /// Writes the reader state to one file as a sequence of BinaryFormatter objects.
        /// DeSerilizeData must read them in exactly this order and with the same scanMode branch.
        /// FileMode.Create overwrites an existing file. Any exception is logged and returns false,
        /// which can leave a partial file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool SerilizeData(String p_strSerilizeFilePath)
        {
            FileStream stream = null;
            BinaryFormatter formatter = null;
            bool result = false;
            try
            {
                stream = new FileStream(p_strSerilizeFilePath, FileMode.Create, FileAccess.Write);
                formatter = new BinaryFormatter();

                formatter.Serialize(stream, m_objInstanceGuid);
                formatter.Serialize(stream, scanMode);
                formatter.Serialize(stream, scanOptions);
                formatter.Serialize(stream, itemByTypeId);
                formatter.Serialize(stream, leafByRecordId);
                formatter.Serialize(stream, nodeCacheByOffset);

                // RecordIndex buckets are written only when scanMode is 0, matching the branch on
                // the read side.
                if (scanMode == 0)
                {
                    RecordIndex.SaveBuckets(formatter, stream);
                }

                formatter.Serialize(stream, indexTable);
                formatter.Serialize(stream, attachmentTree);
                formatter.Serialize(stream, messageTree);
                formatter.Serialize(stream, BasePath);
                formatter.Serialize(stream, m_strMailBoxID);
                formatter.Serialize(stream, FilePath);
                formatter.Serialize(stream, IsCancelled);
                formatter.Serialize(stream, m_dTblFolders);
                // The folder count comes before the folder array, so the reader can size
                // m_FolderObj before loading it.
                formatter.Serialize(stream, m_FolderObj.Length);
                SerializeFolders(ref stream, ref formatter);
                result = true;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Serializes a parallel Folder array in which null slots become empty Folder objects.
        /// Non-null slots are built from the original with a null PSTReaderManager argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SerializeFolders(ref FileStream stream, ref BinaryFormatter formatter)
        {
            int index = 0;
            Folder[] temp = new Folder[m_FolderObj.Length];
            for (index = 0; index < m_FolderObj.Length; index++)
            {
                temp[index] = new Folder();
                if (m_FolderObj[index] != null)
                    temp[index] = new Folder(m_FolderObj[index], (PSTReaderManager)null);
            }
            formatter.Serialize(stream, temp);
        }

        /// <summary>
        /// Restores state written by SerilizeData, in the same order, then opens the source file
        /// named in that state. Fields assigned before a failure keep their new values. Errors are
        /// logged and give false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool DeSerilizeData(String p_strDeSerilizeFilePath)
        {
            FileStream stream = null;
            BinaryFormatter formatter = null;
            bool result = false;

            try
            {
                stream = new FileStream(p_strDeSerilizeFilePath, FileMode.Open, FileAccess.Read);
                formatter = new BinaryFormatter();
                // The binder limits which types the file may name. Any other type throws during
                // Deserialize, and the read fails.
                formatter.Binder = new StateFileBinder();

                m_objInstanceGuid = (Guid)formatter.Deserialize(stream);
                // The reader id is rebuilt from the saved instance Guid, so temp file names from
                // BuildTempFilePath match the earlier run.
                m_strReaderID = Convert.ToString(m_objInstanceGuid);
                scanMode = (short)formatter.Deserialize(stream);
                scanOptions = (ScanParams)formatter.Deserialize(stream);
                itemByTypeId = (Dictionary<int, ItemInfo>)formatter.Deserialize(stream);
                leafByRecordId = (Dictionary<long, ExtendedBlockHeader>)formatter.Deserialize(stream);
                nodeCacheByOffset = (Dictionary<long, RecordBase>)formatter.Deserialize(stream);

                if (scanMode == 0)
                {
                    // A fresh SegmentedCache is created before loading, since the buckets are read
                    // into it.
                    RecordIndex = new SegmentedCache<long, RecordBase>();
                    RecordIndex.LoadBuckets(formatter, stream);
                }

                indexTable = (DataTable)formatter.Deserialize(stream);
                attachmentTree = (LongTriple)formatter.Deserialize(stream);
                messageTree = (LongTriple)formatter.Deserialize(stream);
                BasePath = (String)formatter.Deserialize(stream);
                m_strMailBoxID = (String)formatter.Deserialize(stream);
                FilePath = (String)formatter.Deserialize(stream);
                IsCancelled = (bool)formatter.Deserialize(stream);
                m_dTblFolders = (DataTable)formatter.Deserialize(stream);
                int _size = (int)formatter.Deserialize(stream);
                // m_FolderObj must be sized from the saved count before LoadFolders fills it.
                m_FolderObj = new Folder[_size];
                LoadFolders(ref stream, ref formatter);

                // The source file is opened last, after FilePath has been restored.
                LoadSourceFile(FilePath);
                result = true;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            return result;
        }

        /// <summary>
        /// Lets a saved state file name only the types SerilizeData writes into it (arrays of
        /// them included); any other type stops the read.
        /// </summary>
        private sealed class StateFileBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// The dictionaries are allowed together with their KeyValuePair entry types and the
            /// default int and long comparer types, because BinaryFormatter stores a dictionary's
            /// entries and its comparer.
            /// </summary>
            private static readonly HashSet<Type> allowedTypes = new HashSet<Type>
            {
                typeof(Guid), typeof(short), typeof(int), typeof(bool), typeof(Version),
                typeof(ArrayList), typeof(DataTable),
                typeof(TORTEZA.MailExaminerCommon.ScanParams), typeof(TORTEZA.MailExaminerCommon.GetParams),
                typeof(TORTEZA.MailExaminerCommon.FilterOption), typeof(TORTEZA.MailExaminerCommon.CheckItemType),
                typeof(TORTEZA.MailExaminerCommon.AttachFilterOptions), typeof(TORTEZA.MailExaminerCommon.Mode),
                typeof(TORTEZA.MailExaminerCommon.ScanType),
                typeof(ItemInfo), typeof(ExtendedBlockHeader), typeof(Blocks.Headers.BlockHeader),
                typeof(RecordBase), typeof(LongTriple), typeof(Folder), typeof(PSTReaderManager),
                typeof(Dictionary<int, ItemInfo>), typeof(Dictionary<long, ExtendedBlockHeader>),
                typeof(Dictionary<long, RecordBase>), typeof(KeyValuePair<int, ItemInfo>),
                typeof(KeyValuePair<long, ExtendedBlockHeader>), typeof(KeyValuePair<long, RecordBase>),
                EqualityComparer<int>.Default.GetType(), EqualityComparer<long>.Default.GetType(),
                typeof(List<Blocks.Headers.BlockHeader>), typeof(List<long>), typeof(List<Folder>)
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Type.GetType with throwOnError false returns null for a name it cannot resolve,
                // and that null is then rejected. An array is judged by its element type, so
                // Folder[] passes, while an array of arrays does not.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                Type checkedType = (type != null && type.IsArray) ? type.GetElementType() : type;

                if (checkedType == null || !allowedTypes.Contains(checkedType))
                    throw new System.Runtime.Serialization.SerializationException(typeName);

                // The resolved type itself is returned, arrays included, not the element type that
                // was checked.
                return type;
            }
        }
    }
}

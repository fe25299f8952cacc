/*
 * Scans a PST file in fixed-size chunks on the thread pool, then turns folder nodes into rows of a
 * DataTable and those rows into a linked array of Folder objects. searchObjectsMarkerThread reads
 * the file front to back with at most two chunk work items in flight, reusing their buffers and
 * reporting progress. LoadFolders walks descriptorOffsets and decodes each folder node into
 * m_dTblFolders through LoadFolderRecords and FillItemRow; UpdateFolderTable then fills the
 * path-related columns by matching rows against each other. Folder objects are built from the
 * finished table, linked to their subfolders, and the name map table is loaded last. The steps
 * share m_dTblFolders, m_FolderObj, m_iPrevPercentage, scanMode and IsCancelled, so their order
 * inside LoadFolders matters.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

using System.Diagnostics;

using Blocks.Extended;
using Blocks.Headers;
using Cryptography.Loader;
using Pst.Index;
using PstBlocks;
using PstIndex;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// This class is use to read PST file.
    /// Inherited from base class PSTReaderManager
    /// </summary>
    public partial class PSTReader2013 : PSTReaderManager
    {
        /// <summary>
        /// This function reads whole data block in pst sequentially and queues each block
        /// to the thread pool to search the nodes
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void searchObjectsMarkerThread()
        {
            // Holds the progress value computed after each chunk; it is passed on only when it
            // exceeds m_iPrevPercentage.
            short iNewPer = 0;
            // 10485760 bytes is 10 MiB per chunk; only the last chunk is trimmed to the bytes that
            // remain.
            int blockSize = 10485760;
            try
            {
                {
                    byte[] cBuffer;

                    ChunkWorkItem tObj = null;
                    // tList and tObjList are parallel lists: index n of each refers to the same
                    // work item, so the index returned by WaitAny also selects the item whose
                    // buffer can be reused.
                    List<ManualResetEvent> tList = new List<ManualResetEvent>();
                    ChunkWorkItem tObj2;
                    List<ChunkWorkItem> tObjList = new List<ChunkWorkItem>();
                    ManualResetEvent tRE = null;

                    // Caps the number of chunk work items at two; once both exist, no new buffers
                    // are allocated and reading waits until one item finishes.
                    int waitFor = 2;

                    // Decided once from the chunk at offset 0 and then handed to every later work
                    // item.
                    int isEncrypt = 0;
                    int decryptSize = 1;

                    ///For Marking objects
                    long k = 0;
                    // The break below ends the loop as soon as k reaches TotalLength. With
                    // TotalLength of 25 MiB, chunks start at 0, 10 and 20 MiB, the last is trimmed
                    // to 5 MiB, and k then equals TotalLength.
                    while (k <= TotalLength)
                    {
                        if (k >= TotalLength)
                            break;

                        if (k + blockSize > TotalLength)
                            blockSize = (int)(TotalLength - k);

                        // Returning here skips the final WaitAll, so work items already queued are
                        // not waited for.
                        if (IsCancelled)
                        {
                            return;
                        }

                        if (tList.Count < waitFor)
                        {

                            // Only the first two chunks get a newly allocated buffer; later chunks
                            // reuse these.
                            ReadRange(null, k, blockSize, out cBuffer);
                            // Only the chunk at offset 0 is checked with NeedsRecovery, and the
                            // outcome fixes isEncrypt and decryptSize for the whole scan.
                            if (k == 0)
                            {
                                if (NeedsRecovery(cBuffer))
                                {
                                    isEncrypt = 0;
                                    decryptSize = 1;
                                    diskCacheDisabled = true;
                                }
                                else
                                {
                                    isEncrypt = 8;
                                    decryptSize = 16;
                                }
                            }

                            // Each new item gets its own unsignaled event; WaitAny below returns
                            // only once one of these events is signaled.
                            tRE = new ManualResetEvent(false);
                            tObj = new ChunkWorkItem(cBuffer, isEncrypt, decryptSize, k, tRE);
                            tList.Add(tRE);
                            tObjList.Add(tObj);
                            ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessScanBufferExtended), tObj);
                        }
                        else
                        {
                            // With two items in flight, block until either finishes, then refill
                            // that item rather than allocate a new one.
                            WaitHandle[] waitHandles = tList.ToArray();
                            int index = WaitHandle.WaitAny(waitHandles);
                            tRE = tList[index];
                            // Reset before the item is queued again, so a later WaitAny does not
                            // see the signal from its previous run.
                            tRE.Reset();
                            tObj2 = tObjList[index];
                            tObj2.DoneEvent = tRE;

                            // Zeroing the reused buffer keeps bytes from the previous chunk out of
                            // any part the new read does not overwrite.
                            Array.Clear(tObj2.Buffer, 0, tObj2.Buffer.Length);

                            ReadRangeInto(null, k, blockSize, ref tObj2.Buffer);
                            cBuffer = tObj2.Buffer;

                            // decryptSize is not reassigned here because it can only change at
                            // offset 0, before any item is reused.
                            tObj2.StartOffset = isEncrypt;
                            tObj2.Timestamp = k;

                            ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessScanBufferExtended), tObj2);
                        }

                        // k advances by the length of the buffer handed to the worker.
                        k = k + cBuffer.Length;
                        if (cBuffer != null)
                            cBuffer = null;
                        // Progress is k scaled by 10/threadCount against fileSize; with
                        // threadCount 2 the factor is 5, so at half of fileSize the value is 2.
                        iNewPer = (short)((k * (10 / threadCount)) / fileSize);
                        // Reported only when it grows past the last percentage, so a chunk that
                        // does not move the value raises nothing.
                        if (iNewPer > m_iPrevPercentage)
                        {
                            if (itemFoundHandler != null)
                                itemFoundHandler(iNewPer, lastOffset);

                            updateReaderPercentage(iNewPer);

                        }
                    }
                    // Waits for every queued chunk to finish before the method returns.
                    WaitHandle[] wh = tList.ToArray();
                    WaitHandle.WaitAll(wh);
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged and swallowed, so the caller gets no sign that the scan
                // stopped early.
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
            }
            finally
            {
            }
        }

        /// <summary>
        /// This function replaces the carriage feed and extra carriage return
        /// </summary>
        /// <param name="strPropertyVal">String, field value</param>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReplaceLineBreaks(ref string strPropertyVal)
        {
            // Each Contains/Replace pair runs in this fixed order, so a later pattern can match
            // text produced by an earlier replacement. A null value throws inside the try and is
            // left unchanged by the empty catch.
            try
            {
                if (strPropertyVal.Contains(Environment.NewLine))
                {
                    strPropertyVal = strPropertyVal.Replace(Environment.NewLine, CryptoLoader.DecodeResourceString(10706));
                }
                if (strPropertyVal.Contains(CryptoLoader.DecodeResourceString(20042)))
                {
                    strPropertyVal = strPropertyVal.Replace(CryptoLoader.DecodeResourceString(20042), CryptoLoader.DecodeResourceString(10706));
                }
                if (strPropertyVal.Contains(CryptoLoader.DecodeResourceString(20048)))
                {
                    strPropertyVal = strPropertyVal.Replace(CryptoLoader.DecodeResourceString(20048), CryptoLoader.DecodeResourceString(20054));
                }
                if (strPropertyVal.Contains(CryptoLoader.DecodeResourceString(20060)))
                {
                    strPropertyVal = strPropertyVal.Replace(CryptoLoader.DecodeResourceString(20060), CryptoLoader.DecodeResourceString(20066));
                }
                if (strPropertyVal.Contains(CryptoLoader.DecodeResourceString(3702)))
                {
                    strPropertyVal = strPropertyVal.Replace(CryptoLoader.DecodeResourceString(3702), CryptoLoader.DecodeResourceString(20066));
                }
                if (strPropertyVal.Contains(CryptoLoader.DecodeResourceString(13130)))
                {
                    strPropertyVal = strPropertyVal.Replace(CryptoLoader.DecodeResourceString(13130), CryptoLoader.DecodeResourceString(10706));
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// This function replaces the invalid file name characters, carriage feed and extra carriage return
        /// </summary>
        /// <param name="strPropertyVal">String, field value</param>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SanitizeFileName(ref string strPropertyVal)
        {
            // Same replacement chain as ReplaceLineBreaks plus invalid file-name characters, one
            // extra pattern and a length cap; exceptions leave the value as far as it got.
            try
            {
                // Null and empty values are returned as they are.
                if (String.IsNullOrEmpty(strPropertyVal))
                    return;

                // On Windows this set includes control characters, so carriage returns and line
                // feeds become '_' here before the line-break replacements below run.
                foreach (char chPathChar in Path.GetInvalidFileNameChars())
                {
                    strPropertyVal = strPropertyVal.Replace(chPathChar, '_');
                }

                if (strPropertyVal.Contains(Environment.NewLine))
                {
                    strPropertyVal = strPropertyVal.Replace(Environment.NewLine, CryptoLoader.DecodeResourceString(10706));
                }
                if (strPropertyVal.Contains(CryptoLoader.DecodeResourceString(20042)))
                {
                    strPropertyVal = strPropertyVal.Replace(CryptoLoader.DecodeResourceString(20042), CryptoLoader.DecodeResourceString(10706));
                }
                if (strPropertyVal.Contains(CryptoLoader.DecodeResourceString(20048)))
                {
                    strPropertyVal = strPropertyVal.Replace(CryptoLoader.DecodeResourceString(20048), CryptoLoader.DecodeResourceString(20054));
                }
                if (strPropertyVal.Contains(CryptoLoader.DecodeResourceString(20060)))
                {
                    strPropertyVal = strPropertyVal.Replace(CryptoLoader.DecodeResourceString(20060), CryptoLoader.DecodeResourceString(20066));
                }
                if (strPropertyVal.Contains(CryptoLoader.DecodeResourceString(3702)))
                {
                    strPropertyVal = strPropertyVal.Replace(CryptoLoader.DecodeResourceString(3702), CryptoLoader.DecodeResourceString(20066));
                }
                if (strPropertyVal.Contains(CryptoLoader.DecodeResourceString(13130)))
                {
                    strPropertyVal = strPropertyVal.Replace(CryptoLoader.DecodeResourceString(13130), CryptoLoader.DecodeResourceString(10706));
                }
                if (strPropertyVal.Contains(CryptoLoader.DecodeResourceString(20072)))
                {
                    strPropertyVal = strPropertyVal.Replace(CryptoLoader.DecodeResourceString(20072), CryptoLoader.DecodeResourceString(20066));
                }
                // The cap is applied last so any replacement that lengthened the string is still
                // cut; a 300-character value keeps its first 250 characters.
                if (strPropertyVal.Length > 250)
                {
                    strPropertyVal = strPropertyVal.Substring(0, 250);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// This function will populate datatable object with the item header information
        /// </summary>
        /// <returns>true if the row was read, false if i/o, memory or any other error occurs</returns>
        /// <param name="objMsg">record of the node to read</param>
        /// <param name="dtTable" >datatable object to bind it with grid on UI</param>


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool FillItemRow(ref ExtendedBlockHeader objMsg, ref DataTable dtTable)
        {
            // Builds one row from a node record and adds it to dtTable; returns false, without
            // adding a row, when no block or child block decodes or a property fails to read.
            PstFileIndex itemIndex;
            PstFileIndex.RecordLayout property;
            int isEncrypt = 0;
            int blockType = 0;
            long nodeId = 0;
            bool result = false;
            object itemValue = new object();

            #region initialize

            // objMsg is passed by ref, so the caller's header keeps the rewritten Version. 290 is
            // also the identifier UpdateFolderTable handles on its own.
            if (scanOptions.m_bSkipSystemFolders)
            {
                if (objMsg.Version == 8514)
                    objMsg.Version = 290;
            }

            //Make LocalNodeId to node Id with even number
            nodeId = objMsg.FirstId & 0xfffffffe;
            // Fresh index that DecodeBlockByFormat fills; a new one is made for each child attempt
            // below.
            itemIndex = new PstFileIndex();
            #endregion
            // In scanMode 1 TrySearchRecordPair runs first; its result is not used here.
            if (scanMode == 1)
                TrySearchRecordPair(objMsg.FirstId, 0);

            RecordBase tBT;
            // An even id of 0 fails at once: FirstId 1 becomes 0, while FirstId 5 becomes 4 and
            // goes on to the block lookup.
            if (nodeId > 0)
            {
                if (TryGetPageBlock(nodeId, out tBT))
                {
                    // Rejects a block whose Offset2 plus Kind reaches past fileSize.
                    if (tBT.Offset2 + tBT.Kind <= fileSize)
                    {
                        ExtendedRecord tParams = new ExtendedRecord(tBT, nodeId);
                        // When the node's own block does not decode or yields no Tasks, its
                        // children are tried from the last to the first, each with isEncrypt and
                        // blockType reset to -1 and a new index; the first child that decodes is
                        // used.
                        if (!DecodeBlockByFormat(ref isEncrypt, ref blockType, ref tParams, ref itemIndex) || itemIndex.Tasks == null)
                        {
                            ExtendedRecord childParams = null;
                            bool isDecoded = false;
                            int childCount = tBT.Children != null ? tBT.Children.Count : 0;
                            while (!isDecoded && childCount > 0)
                            {
                                childParams = new ExtendedRecord((RecordBase)tBT.Children[--childCount], nodeId);
                                isEncrypt = -1;
                                blockType = -1;
                                itemIndex = new PstFileIndex();
                                if (childParams != null && DecodeBlockByFormat(ref isEncrypt, ref blockType, ref childParams, ref itemIndex))
                                    isDecoded = true;
                            }
                            if (!isDecoded)
                                return false;
                        }
                    }
                    else
                        return false;
                }
                else
                    return false;

            }
            else
                return false;

            string strPropertyVal;
            bool isPropertyContained;
            string clmName;
            DataRow drNew = dtTable.NewRow();
            //Add identifier column to table
            clmName = CryptoLoader.DecodeResourceString(3360);
            if (!dtTable.Columns.Contains(clmName))
                dtTable.Columns.Add(clmName, typeof(string));
            if (dtTable.Columns.Contains(clmName))
                drNew[clmName] = objMsg.Checksum.ToString();

            try
            {
                // Only properties whose Depth is one of these four values are read; all others are
                // ignored for this row.
                foreach (PstFileIndex.RecordLayout item in itemIndex.Tasks)
                {
                    property = item;
                    //Saving Mail Headers 
                    strPropertyVal = string.Empty;
                    isPropertyContained = false;
                    if (property.Depth == 0x1e
                        || property.Depth == 0x1f
                        || property.Depth == 0x0003
                        || property.Depth == 0x000b
                       )
                    {
                        getItemValue(ref itemIndex, ref property, ref itemValue);
                        // The cast expects getItemValue to yield a string for these kinds; any
                        // exception goes to the catch below and the row is discarded.
                        strPropertyVal = (string)itemValue;
                        isPropertyContained = true;
                    }

                    if (isPropertyContained)
                    {
                        // Column names come from each property's Height formatted with a resource
                        // format string, so columns are added as new properties are met and the
                        // table's schema grows with the data.
                        clmName = property.Height.ToString(CryptoLoader.DecodeResourceString(12978));
                        if (!dtTable.Columns.Contains(clmName))
                            dtTable.Columns.Add(clmName, typeof(string));

                        // Values for the column named by resource 0, the same column
                        // UpdateFolderTable rewrites, are sanitized as file names.
                        if (!string.IsNullOrEmpty(clmName)
                            && CryptoLoader.DecodeResourceString(0) == clmName)
                        {
                            SanitizeFileName(ref strPropertyVal);
                        }
                        if (dtTable.Columns.Contains(clmName))
                            drNew[clmName] = strPropertyVal;
                    }


                }
            }
            catch (System.Exception)
            {
                // Returning here leaves drNew unadded, so a partly filled row never reaches the
                // table.
                result = false;
                return result;
            }


            // With system-folder skipping, rows whose identifier IsAllowedName accepts are left
            // out; the method still returns true for them.
            if (scanOptions.m_bSkipSystemFolders)
            {
                if (!IsAllowedName(objMsg.Checksum.ToString()))
                    dtTable.Rows.Add(drNew);
            }
            else
                dtTable.Rows.Add(drNew);

            result = true;
            return result;

        }

        ///FETCH DATA

        /// <summary>
        /// This function decrypts the compressible node block and reads the node requested 
        /// </summary>
        /// <param name="cBuffer">compressed encoded data</param>
        /// <param name="pBBT">block entry that shows mapping between block id,
        /// its file offset and size </param>
        /// <returns>true on success false on failure</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadCompressedBlock(ref byte[] cBuffer, ref int isEncrypt, ref ExtendedRecord pBBT, ref PstFileIndex m_bth)
        {
            // A null or empty buffer fails before DataBlocks is touched.
            if (cBuffer == null || cBuffer.Length == 0)
                return false;
            try
            {

                // DataBlocks and BlockMaps are replaced, not appended to, so anything left from an
                // earlier decode into m_bth is dropped.
                m_bth.DataBlocks = new ArrayList();
                {
                    // Decrypts cBuffer in place using the block's Kind; the decrypted buffer
                    // becomes the only data block.
                    if (!DecryptCompressibleBlk(ref cBuffer, pBBT.Kind))
                        return false;

                    m_bth.DataBlocks.Add(cBuffer);

                    m_bth.BlockMaps = new ArrayList();
                    // The heap page at index 0 is parsed from the single data block before any
                    // records.
                    if (!ReadHeapPage(0, ref m_bth))
                        return false;

                    // The record list is parsed only when bytes 2 and 3 are 236 and 188; otherwise
                    // the method succeeds with just the heap page read.
                    if (236 == cBuffer[2] && 188 == cBuffer[3])
                    {
                        if (!ReadRecordList(ref isEncrypt, ref m_bth))
                            return false;
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                // Exceptions are logged and reported as false, like the other failure paths.
                return false;
            }

        }

        /// <summary>
        /// This function reads the single data block of the node and the records stored in it
        /// </summary>
        /// <param name="pBBT">block entry that shows mapping between block id,
        /// its file offset and size </param>
        /// <returns>true on success false on failure</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadBlockType1(ref int isEncrypt, ref ExtendedRecord pBBT, ref PstFileIndex m_bth)
        {

            try
            {

                // Unlike the compressed and strong-encrypted readers, this one and ReadBlockType2
                // read the block data through AddBlockData and always parse the record list.
                m_bth.DataBlocks = new ArrayList();
                {
                    // AddBlockData is called with mode 1 for a single data block. ReadBlockType2
                    // uses mode 2 for several blocks.
                    if (!AddBlockData(1, pBBT, ref m_bth))
                        return false;

                    m_bth.BlockMaps = new ArrayList();
                    if (!ReadHeapPage(0, ref m_bth))
                        return false;

                    if (!ReadRecordList(ref isEncrypt, ref m_bth))
                        return false;

                }

                return true;
            }
            catch (System.Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                return false;
            }

        }

        /// <summary>
        /// This function decrypts the strong encrypted block and reads the block requested
        /// </summary>
        /// <param name="cBuffer">encrypted data read from file</param>
        /// <param name="pBBT">block entry that shows mapping between block id,
        /// its file offset and size </param>
        /// <returns>true on success false on failure</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadStrongEncryptedBlock(ref byte[] cBuffer, ref int isEncrypt, ref ExtendedRecord pBBT, ref PstFileIndex m_bth)
        {
            if (cBuffer == null || cBuffer.Length == 0)
                return false;
            try
            {
                // Same steps as ReadCompressedBlock, except that decryption uses the block's
                // BlockId and Kind.
                m_bth.DataBlocks = new ArrayList();
                {
                    if (!DecryptStrongBlk(pBBT.BlockId, pBBT.Kind, ref cBuffer))
                        return false;

                    m_bth.DataBlocks.Add(cBuffer);

                    m_bth.BlockMaps = new ArrayList();
                    if (!ReadHeapPage(0, ref m_bth))
                        return false;

                    // Record list parsing depends on the same two header bytes as in
                    // ReadCompressedBlock.
                    if (236 == cBuffer[2] && 188 == cBuffer[3])
                    {
                        if (!ReadRecordList(ref isEncrypt, ref m_bth))
                            return false;
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// This function reads the data blocks of the node and the records stored in them
        /// </summary>
        /// <param name="pBBT">block entry that shows mapping between block id,
        /// its file offset and size </param>
        /// <returns>true on success false on failure</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadBlockType2(ref int isEncrypt, ref ExtendedRecord pBBT, ref PstFileIndex m_bth)
        {

            // Same steps as ReadBlockType1 with AddBlockData in mode 2.
            try
            {

                m_bth.DataBlocks = new ArrayList();
                {
                    if (!AddBlockData(2, pBBT, ref m_bth))
                        return false;

                    m_bth.BlockMaps = new ArrayList();
                    if (!ReadHeapPage(0, ref m_bth))
                        return false;

                    if (!ReadRecordList(ref isEncrypt, ref m_bth))
                        return false;

                }

                return true;
            }
            catch (System.Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool UpdateFolderTable()
        {
            // Fills the path-related columns of m_dTblFolders after every folder row exists,
            // because each row is matched against the others by identifier.
            if (m_dTblFolders == null)
                return false;
            try
            {

                // The four columns are ensured first so the assignments below never hit a missing
                // column.
                if (!m_dTblFolders.Columns.Contains(CryptoLoader.DecodeResourceString(3382)))
                    m_dTblFolders.Columns.Add(CryptoLoader.DecodeResourceString(3382), typeof(string));

                if (!m_dTblFolders.Columns.Contains(CryptoLoader.DecodeResourceString(3404)))
                    m_dTblFolders.Columns.Add(CryptoLoader.DecodeResourceString(3404), typeof(string));

                if (!m_dTblFolders.Columns.Contains(CryptoLoader.DecodeResourceString(3434)))
                    m_dTblFolders.Columns.Add(CryptoLoader.DecodeResourceString(3434), typeof(string));

                if (!m_dTblFolders.Columns.Contains(CryptoLoader.DecodeResourceString(0)))
                    m_dTblFolders.Columns.Add(CryptoLoader.DecodeResourceString(0), typeof(string));

                // An empty filter selects every row, sorted by a resource expression; the array is
                // a snapshot, but writing through its rows changes the table.
                DataRow[] drRow = m_dTblFolders.Select("", CryptoLoader.DecodeResourceString(20078));

                long lstRowVal = 0;
                long temp = 0;
                long curVal = 0;

                // Each row has its own try, so a row whose identifier does not parse is skipped
                // and the rest are still processed.
                for (int i = 0; i < drRow.Length; i++)
                {
                    try
                    {
                        string Name = string.Empty;
                        if (!(DBNull.Value == drRow[i][CryptoLoader.DecodeResourceString(0)]))
                            Name = (string)drRow[i][CryptoLoader.DecodeResourceString(0)];

                        // When IsInitialized, three substrings in the name are each replaced with
                        // the same substitute.
                        if (IsInitialized)
                        {
                            string sSubS = CryptoLoader.DecodeResourceString(20112);
                            Name = Name.Replace(CryptoLoader.DecodeResourceString(20118), sSubS).Replace(CryptoLoader.DecodeResourceString(20124), sSubS).Replace(CryptoLoader.DecodeResourceString(20072), sSubS);
                        }
                        drRow[i][CryptoLoader.DecodeResourceString(0)] = Name;



                        lstRowVal = 0;
                        // The record's Version is stored in the column named by resource 3382 and
                        // then used to find the row whose identifier equals it; with no record,
                        // lstRowVal stays 0.
                        curVal = long.Parse((string)drRow[i][CryptoLoader.DecodeResourceString(3360)]);
                        ExtendedBlockHeader pMsgObj;
                        if (TryGetRecord(curVal, out pMsgObj))
                        {
                            lstRowVal = pMsgObj.Version;
                            drRow[i][CryptoLoader.DecodeResourceString(3382)] = lstRowVal.ToString();
                        }
                        drRow[i][CryptoLoader.DecodeResourceString(3434)] = CryptoLoader.DecodeResourceString(3308);

                        // The row with identifier 290 gets fixed name and path values and a
                        // different value in the column named by resource 3434.
                        if (curVal == 290)
                        {
                            drRow[i][CryptoLoader.DecodeResourceString(0)] = CryptoLoader.DecodeResourceString(20130);
                            drRow[i][CryptoLoader.DecodeResourceString(3404)] = CryptoLoader.DecodeResourceString(20130);
                            drRow[i][CryptoLoader.DecodeResourceString(3434)] = CryptoLoader.DecodeResourceString(12984);

                        }
                        else
                        {
                            // The matched row's path plus a separator plus this row's name becomes
                            // this row's path. Rows run in sorted order, so a matched row not yet
                            // handled adds an empty path, as DBNull.ToString gives an empty
                            // string.
                            for (int j = 0; j < drRow.Length; j++)
                            {
                                temp = long.Parse((string)drRow[j][CryptoLoader.DecodeResourceString(3360)]);
                                if (temp == lstRowVal)
                                {
                                    drRow[i][CryptoLoader.DecodeResourceString(3404)] = (drRow[j][CryptoLoader.DecodeResourceString(3404)]?.ToString() + CryptoLoader.DecodeResourceString(20072) + drRow[i][CryptoLoader.DecodeResourceString(0)]?.ToString());
                                    break;
                                }
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }

                }

                // Returns true even when some rows were skipped by the inner catch.
                return true;
            }
            catch (System.Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                return false;
            }

        }

        /// <summary>
        /// This function adds the rows of the node and, on failure, of its child nodes
        /// </summary>
        /// <param name="iVal">iVal  : node id</param>
        /// <returns>true on success false on failure</returns>


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadFolderRecords(long iVal, ref DataTable pDt)
        {
            // Adds a row for node iVal, falling back to its Items from last to first; returns
            // false when the record is not found or no row could be built.
            ExtendedBlockHeader objMsg;
            bool blnRetVal = false;
            try
            {
                // pDt is passed by ref, so a table created here replaces the caller's null field.
                if (pDt == null)
                    pDt = new DataTable();

                if (TryGetRecord(iVal, out objMsg))
                {
                    if (FillItemRow(ref objMsg, ref pDt))
                        blnRetVal = true;
                    else
                    {
                        int j = objMsg.Items != null ? objMsg.Items.Count : 0;
                        ExtendedBlockHeader childMsgObj = null;
                        while (!blnRetVal && j > 0)
                        {
                            // Each child is wrapped in a new ExtendedBlockHeader tied to iVal
                            // before FillItemRow tries it; the first success stops the loop.
                            childMsgObj = new ExtendedBlockHeader((BlockHeader)objMsg.Items[--j], iVal);
                            if (FillItemRow(ref childMsgObj, ref pDt))
                                blnRetVal = true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
            }
            return blnRetVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsReady()
        {
            // Always reports ready; no state is checked.
            return true;
        }

        /// <summary>
        /// This function returns the length for the given size with a 16 byte header,
        /// at least 64 and otherwise moved to the next multiple of 64
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private long GetAlignedSize(short s)
        {

            // Examples: s of 40 gives 56, which is raised to 64; s of 100 gives 116, 116 % 64 is
            // 52, and 116 - 52 + 64 is 128.
            long reqLen = 64;
            long totalLen = 16 + s;
            if (totalLen <= reqLen)
                totalLen = reqLen;
            else
            {
                long m = totalLen % reqLen;
                totalLen = totalLen - m + reqLen;
            }
            return totalLen;

        }



        /// <summary>
        /// This function marks the folder objects found in pst and builds the folder list
        /// </summary>
        /// <returns>true on success false on failure</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadFolders()
        {
            // Both counters start at 1, not 0, for each folder load.
            recoveryCount = 1;
            deletedCount = 1;
            int ndType = 0;
            int i = 0;
            // Without descriptor offsets there is nothing to walk, and the method fails before any
            // table work.
            if (descriptorOffsets == null)
                return false;
            {
                // These preparatory steps, with FlushDuplicates only when extraIds exists, run
                // before any descriptor is read.
                EnsureTypeKeys();
                AddMissingParentIds();
                if (extraIds != null)
                    FlushDuplicates();

                int noOfPers = 10;
                int newPercent = m_iPrevPercentage;
                ExtendedBlockHeader value;

                foreach (long curR in descriptorOffsets)
                {
                    if (IsCancelled)
                        return false;

                    /////Last 5 bits  is to identify the type of the node AND 00011111 means 31 int value
                    ndType = (int)(curR & 0x1F);
                    // Type 2 nodes go to the folder table; if no row can be built, AddMessageRow
                    // is called with the same offset instead.
                    if (2 == ndType)
                    {
                        if (!LoadFolderRecords(curR, ref m_dTblFolders))
                        {
                            AddMessageRow(curR, ref m_dTblFolders);
                        }
                    }


                    i++;
                    // newPercent is fixed at the start, so this pass spans at most 10 points; with
                    // 200 offsets and a start of 40, 100 processed offsets give 45.
                    short tempper = (short)(newPercent + ((i) * noOfPers / descriptorOffsets.Count));
                    if (tempper > newPercent && tempper <= (newPercent + noOfPers) && tempper > m_iPrevPercentage)
                    {
                        updateReaderPercentage(tempper);
                    }

                }
                // Fixed milestones of 75, 80, 85, 90 and 95 are passed to itemFoundHandler with an
                // offset of 0 as the stages finish.
                if (itemFoundHandler != null)
                    itemFoundHandler(75, 0);

                // Runs only after every folder row exists; its return value is ignored.
                UpdateFolderTable();
                // currentPageIndex starts at the folder row count and, in scanMode 0, grows by
                // each folder's TotalRecoverableEmails.
                if (m_dTblFolders != null)
                    currentPageIndex = m_dTblFolders.Rows.Count;

                if (itemFoundHandler != null)
                    itemFoundHandler(80, 0);


                if (m_dTblFolders != null)
                {
                    // Every Folder is created and loaded before any linking begins, because
                    // LinkSubFolders and checkIfSubFolder need the whole array.
                    m_FolderObj = new Folder[m_dTblFolders.Rows.Count];
                    for (int ii = 0; ii < m_dTblFolders.Rows.Count; ii++)
                    {
                        if (IsCancelled)
                            return false;

                        m_FolderObj[ii] = new Folder(m_dTblFolders.Rows[ii], (PSTReaderManager)this);
                        m_FolderObj[ii].LoadChildIds(ref m_dTblFolders);
                        m_FolderObj[ii].LoadEmailsFromReader();

                        if (scanMode == 0)
                            currentPageIndex += m_FolderObj[ii].TotalRecoverableEmails;

                    }


                    if (itemFoundHandler != null)
                        itemFoundHandler(85, 0);


                    // Second pass: link subfolders, then replace a folder's path when it does not
                    // start with the root name from resource 20130 and checkIfSubFolder finds a
                    // full path.
                    for (int ij = 0; ij < m_dTblFolders.Rows.Count; ij++)
                    {
                        m_FolderObj[ij].LinkSubFolders(ref m_FolderObj);
                        string fullPath = null;
                        if (m_FolderObj[ij].AbsolutePath != null && !m_FolderObj[ij].AbsolutePath.StartsWith(CryptoLoader.DecodeResourceString(20130)) && checkIfSubFolder(m_FolderObj[ij], out fullPath, m_FolderObj))
                            m_FolderObj[ij].SetAbsolutePath(fullPath);
                    }
                }

                if (itemFoundHandler != null)
                    itemFoundHandler(90, 0);

                {
                    if (IsCancelled)
                        return false;

                    // hasMatch records whether the name map table loaded from record 97 or from
                    // one of its Items.
                    hasMatch = false;
                    if (TryGetRecord(97L, out value))
                    {
                        if (LoadNameMapTable(ref value))
                            hasMatch = true;
                        else
                        {
                            // Items are tried from last to first, copying four fields into a fresh
                            // header for each; the first one that loads stops the loop.
                            int sCount = value.Items != null ? value.Items.Count : 0;
                            while (!hasMatch && sCount > 0)
                            {
                                ExtendedBlockHeader childObj = new ExtendedBlockHeader();
                                childObj.Checksum = ((ExtendedBlockHeader)value.Items[sCount - 1]).Checksum;
                                childObj.FirstId = ((ExtendedBlockHeader)value.Items[sCount - 1]).FirstId;
                                childObj.LastId = ((ExtendedBlockHeader)value.Items[sCount - 1]).LastId;
                                childObj.Version = ((ExtendedBlockHeader)value.Items[sCount - 1]).Version;
                                sCount--;
                                if (LoadNameMapTable(ref childObj))
                                    hasMatch = true;
                            }
                        }
                    }

                    if (itemFoundHandler != null)
                        itemFoundHandler(95, 0);
                }

                // The attachment map is emptied and set to null here, so code that runs after this
                // point must not rely on it.
                attachmentListByOffset.Clear();
                attachmentListByOffset = null;

                if (IsInitialized)
                {
                    bool blnRaiseOnlyMessage = true;
                    // scanMode 1 raises events for all folder data rather than only messages.
                    if (scanMode == 1)
                        blnRaiseOnlyMessage = false;
                    raiseAllFolderEvents(blnRaiseOnlyMessage, true);
                }
            }
            // Returns true even when UpdateFolderTable failed or no name map table was loaded.
            return true;
        }
    }


}

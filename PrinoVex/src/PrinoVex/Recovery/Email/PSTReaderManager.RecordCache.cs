/*
 * Keeps the reader's record caches. One is an in-memory table of ExtendedBlockHeader records keyed
 * by Checksum, saved to and loaded from deflate-compressed BinaryFormatter files in the temp
 * folder. The other is a table of RecordBase pages keyed by offset. InsertRecord merges records
 * that share a key, keeping one head record and an Items list, and queues alternates in
 * childLeafMap and type-4 keys in extraIds. FlushDuplicates later turns those queues into
 * BlockHeader link lists grouped by Version. Lookups try memory first and then the disk page for
 * id / 0xffff. Loading a page replaces the whole table, and nodeOffset chooses which file
 * GetRecordCachePath names, so it must be set before the path is built.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using PrinoVex.Recovery.Email;
using TORTEZA.Reader.Reader2;
using TORTEZA.Reader;
using System.Data;
using TORTEZA.MailExaminerCommon;
using log4net;
using Blocks.Extended;
using Blocks.Headers;
using PstIndex;
using Caching.Segmented;
using Cryptography.Loader;
using Records.ItemRecord;

namespace PrinoVex.Recovery.Email
{
    public abstract partial class PSTReaderManager : IReader2
    {
        #region Common Methods.
        /// <summary>
        /// The name joins the reader ID, a decoded resource string and recordOffset.
        /// GetRecordCachePath uses nodeOffset instead, so the two paths differ even for equal
        /// offsets.
        /// </summary>
        private string GetTempFilePath()
        {
            string strTmpPath = Path.Combine(m_strTempFolderPath,
                m_strReaderID + CryptoLoader.DecodeResourceString(34768) + recordOffset.ToString());
            return strTmpPath;
        }

        private void SaveRecordCache(string strFilePath, bool bEnableCompression)
        {
            // A file that already exists is left untouched and is never overwritten. A caller that
            // wants a fresh copy deletes the file first, as RemoveRecord does.
            if (!File.Exists(strFilePath))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                FileStream ofs = new FileStream(path: strFilePath, mode: FileMode.CreateNew, access: FileAccess.Write);

                if (bEnableCompression)
                {
                    DeflateStream deflateStream = new DeflateStream(stream: ofs, mode: CompressionMode.Compress);
                    binaryFormatter.Serialize(serializationStream: deflateStream, graph: leafByRecordId);
                    // Closing the deflate stream writes its final compressed block, so it has to
                    // happen before the file stream is closed.
                    deflateStream.Close();
                }
                else
                {
                    binaryFormatter.Serialize(serializationStream: ofs, graph: leafByRecordId);
                }
                ofs.Close();
            }
        }

        private void LoadPageCache(string strFilePath, bool bEnableCompression)
        {
            if (File.Exists(strFilePath))
            {
                // The current dictionary is thrown away and replaced by the file's contents, so
                // entries that exist only in memory are lost.
                nodeCacheByOffset.Clear();
                nodeCacheByOffset = null;
                FileStream ifs = new FileStream(path: strFilePath, mode: FileMode.Open, access: FileAccess.Read);
                BinaryFormatter binaryFormatter = new BinaryFormatter();

                if (bEnableCompression)
                {
                    DeflateStream deflateStream = new DeflateStream(stream: ifs, mode: CompressionMode.Decompress);
                    // The cast succeeds only for a file written by SavePageCache with the same
                    // compression setting.
                    nodeCacheByOffset = (Dictionary<long, RecordBase>)binaryFormatter.Deserialize(serializationStream: deflateStream);
                    deflateStream.Close();
                }
                else
                {
                    nodeCacheByOffset = (Dictionary<long, RecordBase>)binaryFormatter.Deserialize(serializationStream: ifs);
                }
                ifs.Close();
            }
        }


        internal  void MergePageBlock(long p_lID, RecordBase p_rNode)
        {
            // The lock is taken on the dictionary instance itself, so code that assigns a new
            // dictionary to nodeCacheByOffset also changes which object callers lock on.
            lock (nodeCacheByOffset)
            {
                RecordBase reference;

                if (nodeCacheByOffset.TryGetValue(p_lID, out reference))
                {
                    bool bIsDuplicate = false;

                    // Two pages count as the same when both Offset2 and Kind match. The test runs
                    // first against the stored page and then against each of its Children.
                    if (reference.Offset2 == p_rNode.Offset2 && reference.Kind == p_rNode.Kind)
                    {
                        bIsDuplicate = true;
                    }

                    if (!bIsDuplicate && reference.Children != null)
                    {
                        foreach (RecordBase item in reference.Children)
                        {
                            if (item.Offset2 == p_rNode.Offset2 && item.Kind == p_rNode.Kind)
                            {
                                bIsDuplicate = true;
                                break;
                            }
                        }
                    }

                    if (!bIsDuplicate)
                    {
                        // Children is created on the first extra page, so a page with no merged
                        // entries keeps a null list.
                        if (reference.Children == null)
                            reference.Children = new ArrayList();

                        reference.Children.Add(p_rNode);
                    }
                }
                else
                {
                    // A page for a new id is stored only when validatePageTrailer accepts it. A
                    // rejected page is dropped and nothing is reported.
                    if (validatePageTrailer(p_rNode, p_lID))
                        nodeCacheByOffset[p_lID] = p_rNode;
                }
            }
        }

        internal void DeleteTempFiles(string readerOp)
        {
            try
            {
                // The in-memory record table is emptied before the disk copies are removed, so
                // after this call no cached record remains either in memory or on disk.
                leafByRecordId.Clear();

                DirectoryInfo info = new DirectoryInfo(m_strTempFolderPath);
                // The pattern joins the reader ID, the given readerOp and a decoded resource
                // string, so only this reader's files for that operation match.
                string strFileFilter = m_strReaderID + readerOp + CryptoLoader.DecodeResourceString(34774);

                FileInfo[] files = info.GetFiles(strFileFilter);
                // Any exception ends the method silently. If one deletion fails, the files after
                // it in the array are left on disk.
                for (int i = 0; i < files.Length; i++)
                {
                    File.Delete(files[i].FullName);
                }
            }
            catch (Exception)
            {
            }
        }

       internal bool TryGetPageBlock(long p_lngId, out RecordBase nNode)
        {
            bool bStatus = false;
            nNode = null;

            try
            {
                if (scanMode == 0)
                {
                    // A hit in RecordIndex counts only when its value is non-null. A null entry
                    // falls through to nodeCacheByOffset.
                    if (RecordIndex.TryGet(p_lngId, out nNode))
                    {
                        if (nNode != null)
                        {
                            bStatus = true;
                            return bStatus;
                        }
                    }

                    bStatus = nodeCacheByOffset.TryGetValue(p_lngId, out nNode);
                }
                else
                {
                    // In scan mode 1, SearchRecord runs over attachmentTree first, and the cache
                    // is then read under the loadedValue lock. Any scan mode other than 0 or 1
                    // returns false.
                    if (1 == scanMode && !bStatus)
                    {
                        SearchRecord(p_lngId, attachmentTree);

                        lock (loadedValue)
                        {
                            bStatus = nodeCacheByOffset.TryGetValue(p_lngId, out nNode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged at Fatal level and not rethrown, so the caller sees false
                // unless a lookup had already succeeded.
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }

            return bStatus;
        }

        /// <summary>
        /// Returns null when no table is registered under dwTableKey or the stored table is null.
        /// Otherwise the filter is built from two decoded strings with dwKey inserted twice.
        /// </summary>
        private DataRow[] SelectRows(long dwTableKey, long dwKey)
        {
            DataRow[] rows = null;
            DataTable table = null;

            if (dataTables.ContainsKey(dwTableKey) &&
                dataTables.TryGetValue(dwTableKey, out table))
            {

                string strFilter = CryptoLoader.DecodeResourceString(34780) + dwKey.ToString()
                    + CryptoLoader.DecodeResourceString(34806) + dwKey.ToString();
                if (table != null)
                    rows = table.Select(strFilter);
            }


            return rows;
        }

        internal bool TryGetRecord(long lngId, out ExtendedBlockHeader nNode)
        {
            bool bStatus = false;
            nNode = null;

            try
            {
                // The in-memory table is checked first. Disk is read only on a miss and only when
                // diskCacheDisabled is false.
                bStatus = leafByRecordId.TryGetValue(lngId, out nNode);

                if (!bStatus && !diskCacheDisabled)
                {
                    // Setting nodeOffset also changes the path that GetRecordCachePath
                    // returns. This assignment must come before the path is built.
                    long iRecsProcd = GetPageId(dwTableIndex: lngId);
                    nodeOffset = iRecsProcd;
                    String strFilePath = GetRecordCachePath();

                    // If no file exists for the computed page, the method returns false and the
                    // table in memory is left as it was.
                    if (File.Exists(strFilePath))
                    {
                        // Loading replaces the whole leafByRecordId table. Records held only in
                        // memory are gone after this, and any later lookup sees just this page's
                        // records.
                        LoadRecordCache(strFilePath, true);

                        bStatus = leafByRecordId.TryGetValue(lngId, out nNode);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }

            return bStatus;
        }

        internal bool RemoveRecord(long p_lngId)
        {
            bool bStatus = false;
            try
            {
                bStatus = leafByRecordId.Remove(p_lngId);
                if (!bStatus)
                {
                    // The path still uses the current nodeOffset, so it names the file of the page
                    // that is in memory now.
                    String strFilePath = GetRecordCachePath();

                    if (File.Exists(strFilePath))
                        File.Delete(strFilePath);


                    // The in-memory page is written out before the switch, because the
                    // LoadRecordCache call below discards it.
                    SaveRecordCache(strFilePath, true);

                    // Worked example: for id 70000 the page is 70000 / 65535 = 1, so page file 1
                    // is loaded.
                    nodeOffset = GetPageId(dwTableIndex: p_lngId);

                    strFilePath = GetRecordCachePath();

                    if (File.Exists(strFilePath))
                    {
                        LoadRecordCache(strFilePath, true);
                        // The removal changes only the loaded table. The page file keeps the
                        // record until that page is saved again.
                        bStatus = leafByRecordId.Remove(p_lngId);
                    }
                }
            }
            catch(System.Exception)
            {

            }
            return bStatus;
        }

        internal void FlushDuplicates()
        {
            try
            {
                // Sorting makes the links below get added in ascending id order.
                extraIds.Sort();

                if (attachmentListByOffset == null)
                    attachmentListByOffset = new Dictionary<long, List<BlockHeader>>();

                // The link table is emptied on every flush, so only links built in this call
                // remain.
                attachmentListByOffset.Clear();

                ExtendedBlockHeader subNode;
                List<ExtendedBlockHeader> lstSubNodes;

                foreach (long dwId in extraIds)
                {
                    // TryGetRecord may load another page from disk, which replaces leafByRecordId
                    // while the loop runs.
                    if (TryGetRecord(dwId, out subNode))
                    {
                        AppendRecordLink(subNode, dwId);
                        if (subNode.Items != null)
                        {
                            foreach (ExtendedBlockHeader obj in subNode.Items)
                                AppendRecordLink(obj, dwId);
                        }
                    }
                }

                extraIds.Clear();
                lstSubNodes = null;
                // Alternates queued by InsertRecord are linked with bUpdate true, so AddRecordLink
                // never calls RemoveRecord from here.
                foreach (long dw in childLeafMap.Keys)
                {
                    if (childLeafMap.TryGetValue(dw, out lstSubNodes))
                    {
                        foreach (ExtendedBlockHeader sub in lstSubNodes)
                        {
                            AddRecordLink(sub, dw, true);
                        }

                    }
                }

                childLeafMap.Clear();
                // childLeafMap is left null. After that, InsertRecord's ContainsKey call throws
                // inside its inner catch, so later alternates are not queued until the map is
                // assigned again.
                childLeafMap = null;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Removes neighbouring entries that refer to the same record.
        /// </summary>
        /// <param name="lstSubNode">List of records.</param>
        private void RemoveAdjacentDuplicates(ref List<ExtendedBlockHeader> lstSubNode)
        {
            try
            {                
                int iCount=0;
                // Only neighbours that are equal under == collapse. Removing at iCount keeps the
                // index in place, so [a, a, a, b] becomes [a, b]. A null list throws, and the
                // exception is swallowed.
                while(iCount < lstSubNode.Count-1)
                {
                    if (lstSubNode[iCount] == lstSubNode[iCount + 1])
                        lstSubNode.RemoveAt(iCount);
                    else
                        iCount++;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds a link to the record under its parent id.
        /// </summary>
        /// <param name="pSubNode">Record reference.</param>
        /// <param name="lVal">Record id.</param>
        /// <param name="bUpdate">If false, a record without versions is removed from the record table.</param>
        private void AddRecordLink(ExtendedBlockHeader pSubNode, long lVal, bool bUpdate)
        {
            List<BlockHeader> jUpdateOrdSubNode = null;

            // The link is always added, under an existing parent key or a new one. A record with
            // no versions is also removed from the table when bUpdate is false.
            if (attachmentListByOffset.TryGetValue((long)pSubNode.Version, out jUpdateOrdSubNode))
            {
                // Each call wraps a new BlockHeader and adds it without a ContainsLink check, so
                // repeated calls for the same record add repeated links.
                BlockHeader pSN = new BlockHeader(pSubNode);
                jUpdateOrdSubNode.Add(pSN);
                if (pSubNode.Items == null && !bUpdate)
                {
                    // RemoveRecord may save the current page and load another, which replaces
                    // leafByRecordId.
                    RemoveRecord(lVal);
                }
            }
            else
            {
                jUpdateOrdSubNode = new List<BlockHeader>();
                BlockHeader pSN = new BlockHeader(pSubNode);
                jUpdateOrdSubNode.Add(pSN);
                if (pSubNode.Items == null && !bUpdate)
                    RemoveRecord(lVal);

                attachmentListByOffset.Add((long)pSubNode.Version, jUpdateOrdSubNode);
            }
        }

        /// <summary>
        /// Adds a link to the record under its parent id.
        /// </summary>
        /// <param name="pSubNode">Record reference.</param>
        /// <param name="lVal">Record id.</param>
        private void AppendRecordLink(ExtendedBlockHeader pSubNode, long lVal)
        {
            List<BlockHeader> pUpdateOrdSubNode = null;

            // Groups links by the record's Version, as AddRecordLink does, but never removes
            // anything from the record table.
            if (attachmentListByOffset.TryGetValue((long)pSubNode.Version, out pUpdateOrdSubNode))
            {
                BlockHeader pSN = new BlockHeader(pSubNode);
                pUpdateOrdSubNode.Add(pSN);
            }
            else
            {
                pUpdateOrdSubNode = new List<BlockHeader>();
                BlockHeader pSN = new BlockHeader(pSubNode);
                pUpdateOrdSubNode.Add(pSN);
                attachmentListByOffset.Add((long)pSubNode.Version, pUpdateOrdSubNode);
            }
        }

        /// <summary>
        /// Stores a record in the record table.
        /// </summary>
        /// <param name="p_lngId">Record id.</param>
        /// <param name="new_value">Record reference.</param>
        internal void StoreRecord(long p_lngId, ExtendedBlockHeader new_value)
        {
            try
            {
                // InsertRecord catches and logs its own errors at Error level, so this handler
                // logs at Fatal only what escapes it.
                InsertRecord(p_lngId, new_value);
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
        }

        /// <summary>
        /// Page index of a record id.
        /// </summary>
        private long GetPageId(long dwTableIndex)
        {
            // Worked example: the divisor is 65535, not 65536, so ids 0 to 65534 fall on page 0,
            // 65535 on page 1 and 131070 on page 2.
            long lPageId = (dwTableIndex / 0xffff);
            return lPageId;
        }

        private bool ContainsRecord(List<ExtendedBlockHeader> refLst, ExtendedBlockHeader subNode)
        {
            bool status = false;
            // A null or empty list, or a null record, gives false.
            if (refLst == null || refLst.Count == 0 || subNode == null)
                return status;

            foreach (ExtendedBlockHeader item in refLst)
            {
                // Two records match only when Checksum, FirstId, LastId and Version are all equal.
                if (item.Checksum == subNode.Checksum &&
                    item.FirstId == subNode.FirstId &&
                    item.LastId == subNode.LastId &&
                    item.Version == subNode.Version)
                {
                    status = true;
                    break;
                }
            }

            return status;
        }

        private bool ContainsLink(List<BlockHeader> refLst, BlockHeader subNode)
        {
            bool status = false;
            if (refLst == null || refLst.Count == 0 || subNode == null)
                return status;

            foreach (BlockHeader item in refLst)
            {
                // Links are matched on FirstId and LastId only, unlike ContainsRecord, which also
                // compares Checksum and Version.
                if (item.FirstId == subNode.FirstId &&
                    item.LastId == subNode.LastId)
                {
                    status = true;
                    break;
                }
            }

            return status;
        }
        /// <summary>
        /// Adds the record to the record table or merges it with the record of the same id.
        /// </summary>
        /// <param name="p_lngId">Record id.</param>
        /// <param name="p_record">Record reference.</param>
        private void InsertRecord(long p_lngId, ExtendedBlockHeader p_record)
        {
            ExtendedBlockHeader subNode = new ExtendedBlockHeader();
            try
            {
                ExtendedBlockHeader existingNodePointer;

                // Records are keyed by their Checksum, so two records with the same Checksum merge
                // into one entry.
                if (leafByRecordId.TryGetValue(p_record.Checksum, out existingNodePointer))
                {
                    bool bIsDuplicate = false;
                    bool bIsSwap = false;
                    // A record is a duplicate when FirstId, LastId and Version equal those of the
                    // stored head record. It is also a duplicate when they equal those of any item
                    // in Items, which is checked further down.
                    if (existingNodePointer.FirstId == p_record.FirstId &&
                        existingNodePointer.LastId == p_record.LastId &&
                        existingNodePointer.Version == p_record.Version)
                    {
                        bIsDuplicate = true;
                    }


                    if (!bIsDuplicate)
                    {
                        try
                        {
                            // A record that differs from the head is queued under its Checksum for
                            // FlushDuplicates, unless ContainsRecord finds an identical one
                            // already in the list.
                            if (childLeafMap.ContainsKey(p_record.Checksum))
                            {
                                List<ExtendedBlockHeader> lstSubNode = (childLeafMap[(long)p_record.Checksum]);
                                if (!ContainsRecord(lstSubNode, p_record))
                                {
                                    lstSubNode.Add(p_record);
                                    childLeafMap[(long)p_record.Checksum] = lstSubNode;
                                }
                            }
                            else
                            {
                                List<ExtendedBlockHeader> lstSubNode = new List<ExtendedBlockHeader>();
                                lstSubNode.Add(p_record);
                                childLeafMap[(long)p_record.Checksum] = lstSubNode;
                            }
                        }
                        catch
                        {
                        }
                    }

                    // When the new record has a larger FirstId, its three fields are saved in
                    // subNode so the head can take them over below.
                    if (existingNodePointer.FirstId < p_record.FirstId)
                    {
                        subNode = new ExtendedBlockHeader();
                        subNode.FirstId = p_record.FirstId;
                        subNode.LastId = p_record.LastId;
                        subNode.Version = p_record.Version;
                        bIsSwap = true;
                    }
                    if (!bIsDuplicate && existingNodePointer.Items != null)
                    {
                        foreach (ExtendedBlockHeader item in existingNodePointer.Items)
                        {
                            if (item.FirstId == p_record.FirstId &&
                                item.LastId == p_record.LastId &&
                                item.Version == p_record.Version)
                            {
                                bIsDuplicate = true;
                                break;
                            }
                        }
                    }



                    if (!bIsDuplicate)
                    {
                        // Worked example: if the head has FirstId 10 and the new record has
                        // FirstId 20, the head gets 20's FirstId, LastId and Version, and p_record
                        // gets 10's values and goes into Items. The head therefore always keeps
                        // the larger FirstId.
                        if (bIsSwap && subNode != null)
                        {
                            // p_record is changed in place. That same object may already be in
                            // childLeafMap, so the queued entry now holds the swapped values.
                            p_record.FirstId = existingNodePointer.FirstId;
                            p_record.LastId = existingNodePointer.LastId;
                            p_record.Version = existingNodePointer.Version;

                            existingNodePointer.FirstId = subNode.FirstId;
                            existingNodePointer.LastId = subNode.LastId;
                            existingNodePointer.Version = subNode.Version;


                        }

                        if (existingNodePointer.Items == null)
                            existingNodePointer.Items = new ArrayList();
                        // Items is created on the first merged record, and each new alternate is
                        // appended to it.
                        existingNodePointer.Items.Add(p_record);
                    }
                }
                else
                {
                    // The low five bits of Checksum give the type. For example, 66 & 31 = 2.
                    int iType = (int)(p_record.Checksum & 31);
                    // Type-2 keys whose Version is at least 290 and below 2097188 are collected
                    // once each in descriptorOffsets. Type-4 keys go into extraIds, which
                    // FlushDuplicates later links.
                    if (iType == 2 && p_record.Version >= 290 &&
                        p_record.Version < 2097188 && !descriptorOffsets.Contains(p_record.Checksum))
                    {
                        descriptorOffsets.Add(p_record.Checksum);
                    }
                    else if (iType == 4 && !extraIds.Contains(p_record.Checksum))
                    {
                        extraIds.Add(p_record.Checksum);
                    }
                    // Add cannot hit a duplicate key here, because the TryGetValue call above just
                    // missed on this key.
                    leafByRecordId.Add(p_record.Checksum, p_record);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
        }
        private void LoadRecordCache(string strFilePath, bool bEnableCompression)
        {
            if (File.Exists(strFilePath))
            {
                // As in LoadPageCache, the current table is discarded and replaced by the file's
                // contents, and a missing file leaves it unchanged.
                leafByRecordId.Clear();
                leafByRecordId = null;

                FileStream ifs = new FileStream(path: strFilePath, mode: FileMode.Open,access: FileAccess.Read);
                BinaryFormatter binaryFormatter = new BinaryFormatter();

                if (bEnableCompression)
                {
                    DeflateStream deflateStream
                        = new DeflateStream(stream: ifs, mode: CompressionMode.Decompress);
                    // The compression flag must match the one used when the file was saved.
                    // TryGetRecord, RemoveRecord and the save in RemoveRecord all pass true.
                    leafByRecordId = (Dictionary<long, ExtendedBlockHeader>)
                        binaryFormatter.Deserialize(serializationStream: deflateStream);
                    deflateStream.Close();
                    deflateStream = null;
                }
                else
                {
                    leafByRecordId = (Dictionary<long, ExtendedBlockHeader>)
                        binaryFormatter.Deserialize(serializationStream: ifs);
                }

                ifs.Close();
                ifs = null;


            }
        }

        private void SavePageCache(string strFilePath, bool bEnableCompression)
        {
            DeflateStream deflateStream = null;

            BinaryFormatter binaryFormatter = new BinaryFormatter();

            // Unlike SaveRecordCache, there is no existence check. FileMode.CreateNew throws an
            // IOException if the file is already there.
            FileStream ofs = new FileStream(path: strFilePath, mode: FileMode.CreateNew,access: FileAccess.Write);

            if (bEnableCompression)
            {
                deflateStream = new DeflateStream(stream: ofs, mode: CompressionMode.Compress);
                binaryFormatter.Serialize(serializationStream: deflateStream, graph: nodeCacheByOffset);
                deflateStream.Close();
            }
            else
            {
                binaryFormatter.Serialize(serializationStream: ofs, graph: nodeCacheByOffset);
            }

            ofs.Close();
        }
        
        #endregion

        #region Blocks
        /// <summary>
        /// Path for storing temporary blocks.
        /// </summary>
        /// <returns>Temp Path</returns>
        private String GetRecordCachePath()
        {
            // The path depends on the current nodeOffset, so it must be read after nodeOffset is
            // set to the page that is wanted.
            string strTmpPath = Path.Combine(m_strTempFolderPath,
                m_strReaderID + CryptoLoader.DecodeResourceString(34084) + nodeOffset.ToString());
            return strTmpPath;
        }
        #endregion

        /// <summary>
        /// Only some tables are created here: childLeafMap, leafByRecordId, dataTables,
        /// RecordIndex, itemByTypeId, pendingItems and reportLines, plus the three lock objects.
        /// </summary>
        protected PSTReaderManager()
        {
            imageReader = null;
            imageStream = null;
            segmentProvider = null;
            lastRecordId = 0;
            attachmentTable = null;
            lastOffset = 0;
            calendarFoundCount = 0;
            indexTable = null;
            CurrentFolderId = string.Empty;
            DataStreamReader = null;
            SourceStream = null;
            sourceReader = null;
            TotalLength = 0;
            pageCount = 0;
            recordOffset = 0;
            nodeOffset = 0;
            dataOffset = 0;
            loadedValue = new object();
            itemValue = new object();
            pageLock = new object();
            dataTables = new Dictionary<long, DataTable>();
            pendingIds = null;
            isDeserialized = false;
            diskCacheDisabled = false;
            isOpen = false;
            m_iPrevPercentage = 0x00;
            currentPageIndex = 0;
            ProcessedCount = 0;
            scanOptions = null;
            Index32BitNodes = null;
            Descriptor32BitNodes = null;
            Index64BitNodes = null;
            Descriptor64BitNodes = null;
            Index2013Nodes = null;
            Descriptor2013Nodes = null;
            childLeafMap = new Dictionary<long, List<ExtendedBlockHeader>>();
            // attachmentListByOffset starts null, and FlushDuplicates creates it on first use.
            attachmentListByOffset = null;
            pendingItems = new ArrayList();
            errorCount = 0;
            hasContacts = false;
            // nodeCacheByOffset starts null, so it must be assigned before MergePageBlock locks on
            // it or a scan-mode lookup reads it.
            nodeCacheByOffset = null;
            RecordIndex = new SegmentedCache<long, RecordBase>();
            reportLines = new List<string>();
            leafByRecordId = new Dictionary<long, ExtendedBlockHeader>();
            itemByTypeId = new Dictionary<int, ItemInfo>();
            ScanState = null;
        }
    }
}

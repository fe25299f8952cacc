/*
 * Reads a 64-bit PST-style mailbox file and turns its index pages into folder rows, Folder objects
 * and progress events. Open runs a full scan with ScanFile. QuickOpen walks the index B-tree from
 * the header root pointers, using LoadHeaderRoots, ParseIndexNode and ReadBlockPointer. Unless a
 * thorough scan is requested, both then call LoadFoldersAndItems. That method builds
 * m_dTblFolders, then m_FolderObj in the same row order, and GetFolderObject and
 * GetFolderByFolderPath rely on that order. Close resets every shared collection, so each
 * constructor calls it before setting its own fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader64Bit : PSTReaderManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AppendFolderRows(long folderId, long recordId, ref DataTable folders)
        {
            Blocks.Extended.ExtendedBlockHeader record;
            DataTable items = new DataTable();
            try
            {
                // The table is passed by ref, so a null table is replaced here and the caller's
                // variable sees the new instance.
                if (folders == null)
                    folders = new DataTable();
                if (TryGetRecord(recordId, out record))
                {
                    if (!ReadItemTable(record, ref items)) return false;
                    // The four target columns are added only when absent, so repeated calls can
                    // append into one shared table without duplicate-column errors.
                    if (!folders.Columns.Contains(Cryptography.Loader.StringLookup.DecodeResourceString(3360))) folders.Columns.Add(Cryptography.Loader.StringLookup.DecodeResourceString(3360));
                    if (!folders.Columns.Contains(Cryptography.Loader.StringLookup.DecodeResourceString(0))) folders.Columns.Add(Cryptography.Loader.StringLookup.DecodeResourceString(0));
                    if (!folders.Columns.Contains(Cryptography.Loader.StringLookup.DecodeResourceString(24274))) folders.Columns.Add(Cryptography.Loader.StringLookup.DecodeResourceString(24274));
                    if (!folders.Columns.Contains(Cryptography.Loader.StringLookup.DecodeResourceString(24262))) folders.Columns.Add(Cryptography.Loader.StringLookup.DecodeResourceString(24262));
                    for (int rowIndex = 0; rowIndex < items.Rows.Count; rowIndex++)
                    {
                        DataRow row = folders.NewRow();
                        row[Cryptography.Loader.StringLookup.DecodeResourceString(3360)] = folderId.ToString();
                        row[Cryptography.Loader.StringLookup.DecodeResourceString(24274)] = recordId.ToString();
                        // Source columns are checked first because item tables may lack them; a
                        // skipped value leaves that cell DBNull.
                        if (items.Columns.Contains(Cryptography.Loader.StringLookup.DecodeResourceString(24262))) row[Cryptography.Loader.StringLookup.DecodeResourceString(24262)] = items.Rows[rowIndex][Cryptography.Loader.StringLookup.DecodeResourceString(24262)];
                        if (items.Columns.Contains(Cryptography.Loader.StringLookup.DecodeResourceString(0))) row[Cryptography.Loader.StringLookup.DecodeResourceString(0)] = items.Rows[rowIndex][Cryptography.Loader.StringLookup.DecodeResourceString(0)];
                        folders.Rows.Add(row);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ThoroughScanPass()
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private long AlignToBlock(short size)
        {
            long blockSize = 64;
            long headerSize = 16;
            long aligned = size + headerSize;
            if (!(aligned > blockSize))
                aligned = blockSize;
            else
            {
                long remainder = aligned % blockSize;
                aligned = aligned - remainder + blockSize;
            }
            return aligned;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadFoldersAndItems()
        {
            recoveryCount = 1;
            deletedCount = 1;
            short nodeType = 0;
            int processed = 0;
            if (descriptorOffsets == null)
                return false;
            else
            {
                // These three preparation steps run before the loop so that the descriptor offsets
                // and parent ids are complete before any rows are built.
                EnsureTypeKeys();
                AddMissingParentIds();
                if (extraIds != null) FlushDuplicates();
                short percentRange = 10;
                short startPercentage = m_iPrevPercentage;
                Blocks.Extended.ExtendedBlockHeader nameMapRecord;
                foreach (long offset in descriptorOffsets)
                {
                    if (IsCancelled)
                        return false;
                    // The low five bits of each offset select the node type. Only type 2 is tried
                    // as a folder, and a failed folder read falls back to AddMessageRow.
                    nodeType = (short)(offset & 31);
                    if (2 == nodeType && !AddFolderRows(offset, ref m_dTblFolders))
                    {
                        AddMessageRow(offset, ref m_dTblFolders);
                    }
                    processed++;
                    // Worked example: with startPercentage 40, 200 offsets and 100 processed, 40 +
                    // 100 * 10 / 200 = 45. The guard below only reports values inside the band
                    // that are higher than the last reported one.
                    short percentage = (short)(startPercentage + processed * percentRange / descriptorOffsets.Count);
                    if (percentage > startPercentage && percentage <= startPercentage + percentRange && percentage > m_iPrevPercentage)
                    {
                        updateReaderPercentage(percentage);
                    }
                }
                if (ItemFound != null) ItemFound(75, 0);
                BuildFolderPaths();
                // currentPageIndex starts at the folder count; in full-scan mode (scanMode 0) each
                // folder's recoverable email count is added below.
                if (m_dTblFolders != null) currentPageIndex = m_dTblFolders.Rows.Count;
                if (ItemFound != null) ItemFound(80, 0);
                if (m_dTblFolders != null)
                {
                    // The array is sized and filled in row order, so m_FolderObj[i] always matches
                    // m_dTblFolders.Rows[i]; the two lookup methods depend on this.
                    m_FolderObj = new Folder[m_dTblFolders.Rows.Count];
                    for (int folderIndex = 0; folderIndex < m_dTblFolders.Rows.Count; folderIndex++)
                    {
                        if (IsCancelled)
                            return false;
                        m_FolderObj[folderIndex] = new Folder(m_dTblFolders.Rows[folderIndex], (PSTReaderManager)this);
                        m_FolderObj[folderIndex].LoadChildIds(ref m_dTblFolders);
                        m_FolderObj[folderIndex].LoadEmailsFromReader();
                        if (scanMode == 0)
                            currentPageIndex += m_FolderObj[folderIndex].TotalRecoverableEmails;
                    }
                    if (ItemFound != null) ItemFound(85, 0);
                    // Subfolder linking needs a second pass because every Folder object must exist
                    // before any folder can be linked to its children.
                    for (int folderIndex = 0; folderIndex < m_dTblFolders.Rows.Count; folderIndex++)
                    {
                        m_FolderObj[folderIndex].LinkSubFolders(ref m_FolderObj);
                        string folderPath = null;
                        // A folder gets a rebuilt path only when it has a path, that path lacks
                        // the decoded prefix, and checkIfSubFolder finds a parent path for it.
                        if (m_FolderObj[folderIndex].AbsolutePath != null && !m_FolderObj[folderIndex].AbsolutePath.StartsWith(Cryptography.Loader.StringLookup.DecodeResourceString(20130)) && checkIfSubFolder(m_FolderObj[folderIndex], out folderPath, m_FolderObj)) m_FolderObj[folderIndex].SetAbsolutePath(folderPath);
                    }
                }
                if (ItemFound != null) ItemFound(90, 0);
                if (IsCancelled)
                    return false;
                hasFolders = false;
                // If the name-map record's own entry fails to load, its child items are tried from
                // last to first. Each child's Checksum, FirstId, LastId and Version are copied
                // into a new header, and the loop stops at the first one that loads.
                if (TryGetRecord(97, out nameMapRecord))
                {
                    if (LoadNameMapping(ref nameMapRecord))
                        hasFolders = true;
                    else
                    {
                        int remaining = nameMapRecord.Items != null ? nameMapRecord.Items.Count : 0;
                        while (!hasFolders && remaining > 0)
                        {
                            Blocks.Extended.ExtendedBlockHeader candidate = new Blocks.Extended.ExtendedBlockHeader();
                            candidate.Checksum = ((Blocks.Extended.ExtendedBlockHeader)nameMapRecord.Items[remaining - 1]).Checksum;
                            candidate.FirstId = ((Blocks.Extended.ExtendedBlockHeader)nameMapRecord.Items[remaining - 1]).FirstId;
                            candidate.LastId = ((Blocks.Extended.ExtendedBlockHeader)nameMapRecord.Items[remaining - 1]).LastId;
                            candidate.Version = ((Blocks.Extended.ExtendedBlockHeader)nameMapRecord.Items[remaining - 1]).Version;
                            remaining--;
                            if (LoadNameMapping(ref candidate))
                                hasFolders = true;
                        }
                    }
                }
                if (ItemFound != null) ItemFound(95, 0);
                // The attachment lookup is released here; it is set to null, not just emptied.
                attachmentListByOffset.Clear();
                attachmentListByOffset = null;
                if (IsInitialized)
                {
                    // In quick-open mode (scanMode 1) folder events are raised without item
                    // events.
                    bool raiseItems = true;
                    if (1 == scanMode) raiseItems = false;
                    raiseAllFolderEvents(raiseItems, true);
                }
                return true;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PSTReader64Bit()
        {
            log4net.Config.XmlConfigurator.Configure();
            Close();
            fileSize = 0L;
            FilePath = string.Empty;
            SourceStream = null;
            sourceReader = null;
            m_FolderObj = null;
            IsCancelled = false;
            m_StrFileFormat = Formats.BitFormat._64BitFormat.ToString();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PSTReader64Bit(bool p_bIsIReadersInstance, string p_strkey)
        {
            instanceCount = 0;
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            if (!Cryptography.Loader.StringLookup.DecodeResourceString(20148).Equals(p_strkey))
                throw new Exception();
            log4net.Config.XmlConfigurator.Configure();
            Close();
            m_FolderObj = null;
            IsCancelled = false;
            IsInitialized = p_bIsIReadersInstance;
            m_StrFileFormat = Formats.BitFormat._64BitFormat.ToString();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PSTReader64Bit(bool p_bIsIReadersInstance, string p_strTempFolderPath, string p_strkey)
        {
            instanceCount = 0;
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            if (!Cryptography.Loader.StringLookup.DecodeResourceString(20148).Equals(p_strkey))
                throw new Exception();
            log4net.Config.XmlConfigurator.Configure();
            Close();
            m_FolderObj = null;
            IsCancelled = false;
            IsInitialized = p_bIsIReadersInstance;
            m_StrFileFormat = Formats.BitFormat._64BitFormat.ToString();
            m_strTempFolderPath = p_strTempFolderPath;
            if (IsInitialized)
            {
                m_objInstanceGuid = Guid.NewGuid();
                m_strReaderID = Convert.ToString(m_objInstanceGuid);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PSTReader64Bit(bool p_bIsIReadersInstance, string p_strTempFolderPath, string p_strkey, List<long> p_objOffsets, List<long> p_lngSizes)
        {
            instanceCount = 0;
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            if (!Cryptography.Loader.StringLookup.DecodeResourceString(20148).Equals(p_strkey))
                throw new Exception();
            log4net.Config.XmlConfigurator.Configure();
            Close();
            BlockOffsets = p_objOffsets;
            FileSizes = p_lngSizes;
            m_FolderObj = null;
            IsCancelled = false;
            IsInitialized = p_bIsIReadersInstance;
            m_StrFileFormat = Formats.BitFormat._64BitFormat.ToString();
            m_strTempFolderPath = p_strTempFolderPath;
            if (IsInitialized)
            {
                m_objInstanceGuid = Guid.NewGuid();
                m_strReaderID = Convert.ToString(m_objInstanceGuid);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PSTReader64Bit(string strFileName)
        {
            instanceCount = 0;
            log4net.Config.XmlConfigurator.Configure();
            Close();
            m_StrFileFormat = Formats.BitFormat._64BitFormat.ToString();
            Open(strFileName, false, false);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Close()
        {
            try
            {
                if (sourceReader != null) sourceReader.Close();
                if (SourceStream != null) SourceStream.Close();
                sourceReader = null;
                SourceStream = null;
                fileSize = 0L;
                m_FolderObj = null;
                IsCancelled = false;
                DescriptorNodeOffsets = new List<long>();
                IndexNodeOffsets = new List<long>();
                descriptorOffsets = new List<long>();
                extraIds = new List<long>();
                m_dTblFolders = new DataTable();
                hasMessages = false;
                hasAttachments = false;
                nodeCacheByOffset = new Dictionary<long, PstIndex.RecordBase>();
                leafByRecordId = new Dictionary<long, Blocks.Extended.ExtendedBlockHeader>();
                itemByTypeId = new Dictionary<int, Records.ItemRecord.ItemInfo>();
                Logger.Info(Cryptography.Loader.StringLookup.DecodeResourceString(20228) + FilePath + Cryptography.Loader.StringLookup.DecodeResourceString(20256));
                FilePath = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                sourceReader = null;
                SourceStream = null;
                FilePath = string.Empty;
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                return false;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool isItemDeletedPermanently(long p_lOffset, int p_iSize)
        {
            bool isDeleted = false;
            int firstMapOffset = 17408;
            int mapInterval = 253952;
            try
            {
                long mapIndex = (p_lOffset - firstMapOffset) / mapInterval;
                long mapOffset = firstMapOffset + mapIndex * mapInterval;
                byte[] map = null;
                if (ReadData(mapOffset, 512, out map))
                {
                    long relativeOffset = p_lOffset - mapOffset;
                    // One map byte covers 512 file bytes and each of its bits covers 64 bytes. For
                    // example, a relative offset of 1088 gives byteIndex 2 and bitIndex 17 % 8 =
                    // 1.
                    int byteIndex = (int)(relativeOffset / 512);
                    int bitIndex = (int)(relativeOffset / 64 % 8);
                    ushort bits = BitConverter.ToUInt16(map, byteIndex);
                    // Shifting the 16-bit value left by 8 drops its upper byte. On a little-endian
                    // machine, what remains is map[byteIndex] in the high byte, so mask 0x8000 >>
                    // bitIndex tests that byte from its top bit downward.
                    bits <<= 8;
                    ushort mask = 32768;
                    if (bitIndex > 0) mask >>= bitIndex;
                    if ((bits & mask) == 0) isDeleted = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return isDeleted;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Open(string strFileName, bool bThoroughScan, bool bRecoverDeletedItems)
        {
            bool success = true;
            try
            {
                scanMode = 0;
                FilePath = strFileName;
                LoadSourceFile(strFileName);
                if (IsInitialized)
                    RaiseMailBoxFoundEvent();
                InitVars();
                ScanFile(strFileName);
                if (IsCancelled)
                    return false;
                hasMessages = bThoroughScan;
                hasAttachments = bRecoverDeletedItems;
                if (bThoroughScan)
                {
                    if (success && !ThoroughScanPass())
                        success = false;
                }
                else if (!bThoroughScan)
                {
                    if (success && !LoadFoldersAndItems())
                        success = false;
                }
                ClearVars();
                if (success && ItemFound != null)
                {
                    ItemFound(100, 0);
                }
                if (success) updateReaderPercentage(100);
                Logger.Info(Cryptography.Loader.StringLookup.DecodeResourceString(20300) + strFileName + Cryptography.Loader.StringLookup.DecodeResourceString(20328));
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                return false;
            }
            return success;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasLoadedData()
        {
            bool hasData = true;
            if (!(descriptorOffsets != null && descriptorOffsets.Count != 0 && leafByRecordId != null && leafByRecordId.Count != 0) || (nodeCacheByOffset == null || nodeCacheByOffset.Count == 0))
            {
                hasData = false;
            }
            return hasData;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Folder[] GetAllFolders()
        {
            Folder[] folders = null;
            if (m_FolderObj != null)
                folders = m_FolderObj;
            return folders;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetFolderObject(out Folder p_FolderObj, string p_strFolderID)
        {
            p_FolderObj = null;
            try
            {
                if (m_dTblFolders != null && m_dTblFolders.Rows.Count > 0)
                {
                    for (int rowIndex = 0; rowIndex < m_dTblFolders.Rows.Count; rowIndex++)
                    {
                        if (m_dTblFolders.Rows[rowIndex][Cryptography.Loader.StringLookup.DecodeResourceString(3360)] != System.DBNull.Value && (string)m_dTblFolders.Rows[rowIndex][Cryptography.Loader.StringLookup.DecodeResourceString(3360)] == p_strFolderID)
                        {
                            p_FolderObj = m_FolderObj[rowIndex];
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetFolderByFolderPath(out Folder p_FolderObj, string p_strFolderPath)
        {
            p_FolderObj = null;
            try
            {
                if (m_dTblFolders != null && m_dTblFolders.Rows.Count > 0)
                {
                    for (int rowIndex = 0; rowIndex < m_dTblFolders.Rows.Count; rowIndex++)
                    {
                        if (m_dTblFolders.Rows[rowIndex][Cryptography.Loader.StringLookup.DecodeResourceString(3404)] != System.DBNull.Value && (string)m_dTblFolders.Rows[rowIndex][Cryptography.Loader.StringLookup.DecodeResourceString(3404)] == p_strFolderPath)
                        {
                            p_FolderObj = m_FolderObj[rowIndex];
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ParseIndexNode(Records.Timing.LongTriple node)
        {
            bool result = false;
            if (IsCancelled)
                return result;
            else
            {
                int maxEntries = 20;
                int entrySize = 24;
                long trailerOffset = 488;
                int pageType = 0;
                Records.FileBlock.BlockHeader header;
                System.IO.MemoryStream stream = null;
                System.IO.BinaryReader reader = null;
                try
                {
                    header = default(Records.FileBlock.BlockHeader);
                    ReadData(node.ThirdValue, 512, out header.Data);
                    stream = new System.IO.MemoryStream(header.Data);
                    reader = new System.IO.BinaryReader(stream);
                    reader.BaseStream.Seek(trailerOffset, System.IO.SeekOrigin.Begin);
                    header.Length = reader.ReadByte();
                    maxEntries = reader.ReadByte();
                    entrySize = reader.ReadByte();
                    header.Flags = reader.ReadByte();
                    // Only the root of the message tree sets the progress denominator, to
                    // maxEntries raised to the level. For example, 20 entries at level 2 gives 400
                    // possible objects.
                    if (node.SecondValue == messageTree.SecondValue && node.ThirdValue == messageTree.ThirdValue) m_iTotalPossibleObjects = (int)
                        Math.Pow(maxEntries, header.Flags);
                    reader.BaseStream.Position += 4;
                    pageType = reader.ReadUInt16();
                    if (header.Flags == 0)
                    {
                        short percentage;
                        if (33153 == pageType)
                        {
                            long pageOffset = node.ThirdValue + trailerOffset + 8;
                            // Steps back over the page type just read, so VerifyPageTrailer starts
                            // reading at the type field.
                            stream.Position -= 2;
                            result = VerifyPageTrailer(reader, pageOffset, header.Length, entrySize, header.Flags);
                        }
                        else
                        {
                            result = false;
                            Logger.Fatal(Cryptography.Loader.StringLookup.DecodeResourceString(23136));
                        }
                        if (m_iObjectsRead == 0)
                            m_iObjectsRead = header.Length;
                        else m_iObjectsRead += header.Length;
                        // Leaf progress is scaled to 80%. For example, 100 objects read out of 400
                        // possible gives 20, reported only when it is between 1 and 90 and above
                        // the last value.
                        percentage = (short)(m_iObjectsRead * 80 / m_iTotalPossibleObjects);
                        if (percentage > 0 && percentage <= 90 && percentage > m_iPrevPercentage)
                        {
                            updateReaderPercentage(percentage);
                        }
                        if (ItemFound != null && percentage > 0) ItemFound(percentage, 0);
                    }
                    else if (header.Flags > 0)
                    {
                        reader.BaseStream.Position = 0L;
                        for (int entryIndex = 0; entryIndex < maxEntries && entryIndex < header.Length; entryIndex++)
                        {
                            if (IsCancelled)
                            {
                                break;
                            }
                            Records.Timing.LongTriple child;
                            child = default(Records.Timing.LongTriple);
                            child.FirstValue = reader.ReadInt64();
                            child.SecondValue = reader.ReadInt64();
                            child.ThirdValue = reader.ReadInt64();
                            // A child is followed only if its page offset is positive and leaves
                            // room for a full 512-byte page, and the current page has type 33153.
                            // The static instanceCount caps recursion at fewer than 100000 calls
                            // in total across the walk.
                            if (child.ThirdValue > 0L && child.ThirdValue < fileSize - 512L && pageType == 33153)
                            {
                                instanceCount++;
                                if (instanceCount < 100000)
                                    result = ParseIndexNode(
                                    child
                                    );
                            }
                            else
                            {
                                result = false;
                                if (child.ThirdValue > fileSize - 512L)
                                    Logger.Fatal(Cryptography.Loader.StringLookup.DecodeResourceString(23206));
                                if (!(pageType == 33153)) Logger.Fatal(Cryptography.Loader.StringLookup.DecodeResourceString(23136));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Fatal(ex.Message);
                    Logger.Fatal(ex.StackTrace);
                    result = false;
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                        reader = null;
                    }
                    if (stream != null)
                    {
                        stream.Close();
                        stream = null;
                    }
                }
                return result;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadBlockPointer(ref byte[] buffer, long position, out Records.Timing.LongTriple entry)
        {
            System.IO.MemoryStream stream = null;
            System.IO.BinaryReader reader = null;
            bool result = false;
            entry = default(Records.Timing.LongTriple);
            try
            {
                if (IsCancelled)
                    result = false;
                else
                {
                    stream = new System.IO.MemoryStream(buffer);
                    reader = new System.IO.BinaryReader(stream);
                    stream.Position = position;
                    entry.SecondValue = reader.ReadInt64();
                    entry.ThirdValue = reader.ReadInt64();
                    if (!(entry.ThirdValue > fileSize - 512))
                        result = true;
                    else
                    {
                        Logger.Fatal(Cryptography.Loader.StringLookup.DecodeResourceString(23306));
                        result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadHeaderRoots()
        {
            bool result = false;
            long messageTreeOffset = 216;
            long attachmentTreeOffset = 232;
            try
            {
                byte[] header = null;
                if (ReadData(0L, 512, out header) && ReadBlockPointer(ref header, messageTreeOffset, out messageTree) && ReadBlockPointer(ref header, attachmentTreeOffset, out attachmentTree))
                {
                    header = null;
                    result = ParseIndexNode(messageTree);
                }
                else result = false;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool QuickOpen(string p_StrFilePath, bool bThoroughScan, bool bRecoverDeletedItems)
        {
            bool success = true;
            try
            {
                scanMode = 1;
                FilePath = p_StrFilePath;
                LoadSourceFile(p_StrFilePath);
                if (IsInitialized)
                    RaiseMailBoxFoundEvent();
                InitVars();
                if (!LoadHeaderRoots())
                    success = false;
                ProcessSourceStream(SourceStream);
                if (IsCancelled)
                    return false;
                hasMessages = bThoroughScan;
                hasAttachments = bRecoverDeletedItems;
                if (bThoroughScan)
                {
                    if (success && !ThoroughScanPass())
                        success = false;
                }
                else if (!bThoroughScan)
                {
                    if (success && !LoadFoldersAndItems())
                        success = false;
                }
                if (success && ItemFound != null)
                {
                    ItemFound(100, 0);
                }
                ClearVars();
                if (success)
                {
                    updateReaderPercentage(100);
                }
                if (success && FilePath != null) Logger.Info(Cryptography.Loader.StringLookup.DecodeResourceString(23414) + FilePath + Cryptography.Loader.StringLookup.DecodeResourceString(20328));
                return success;
            }
            catch (Exception ex)
            {
                Logger.Fatal(Cryptography.Loader.StringLookup.DecodeResourceString(23446) + FilePath + Cryptography.Loader.StringLookup.DecodeResourceString(23514) + ex.Message);
                return false;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static PSTReader64Bit()
        {
            instanceCount = 0;
        }
    }
}

/*
 * Reads a mailbox file in a 32-bit layout: it walks the file's on-disk index tree, turns folder
 * records into rows of m_dTblFolders, builds a Folder array from those rows and answers lookups
 * against both. Open and QuickOpen follow one sequence: load the source, run InitVars, index the
 * file (ScanFile, or LoadHeaderBlocks followed by ProcessSourceStream), scan folders unless a
 * thorough scan is requested, run ClearVars and report 100 percent. Close replaces every shared
 * collection with a new empty one, and each constructor calls it first, so later code finds
 * non-null state. Row i of m_dTblFolders and element i of m_FolderObj describe the same folder,
 * and the lookup methods depend on that. Progress is reported through ItemFound and
 * updateReaderPercentage.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Data;
using PrinoVex.Recovery.Email;
using Cryptography.Loader;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// 32bit format class to read PST files
    /// </summary>
    public partial class PSTReader32Bit : PSTReaderManager
    {

        #region Private Functions


        /// <summary>
        /// Adds one row per entry of the table found for the given size key
        /// </summary>
        /// <param name="offset">id written to each added row</param>
        /// <param name="size">key of the record to load</param>
        /// <param name="dtbl">Datatable where rows are added</param>
        /// <returns>true or false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AppendSimpleRows(long offset, long size, ref DataTable dtbl)
        {

            // Looks up the record keyed by size, loads its table into a scratch DataTable and
            // copies one row per entry into dtbl, with offset written as a string in each row. It
            // returns false when the key is not found or the table fails to load. An empty loaded
            // table still returns true: the columns are added but no rows are.
            Blocks.Extended.ExtendedBlockHeader nodeHdr;
            DataTable recipientsDataTable = new DataTable();

            // dtbl is passed by ref, so a null argument comes back as a new table even when the
            // lookup below fails and the method returns false.
            if (dtbl == null)
                dtbl = new DataTable();

            if (TryGetRecord(size, out nodeHdr))
            {
                if (LoadTable(nodeHdr, ref recipientsDataTable) == false)
                    return false;

                // Columns are added only when absent, so repeated calls append to one table with a
                // stable schema.
                if (!dtbl.Columns.Contains(CryptoLoader.DecodeResourceString(3360)))
                    dtbl.Columns.Add(CryptoLoader.DecodeResourceString(3360));
                if (!dtbl.Columns.Contains(CryptoLoader.DecodeResourceString(24262)))
                    dtbl.Columns.Add(CryptoLoader.DecodeResourceString(24262));

                // Example: a loaded table with 3 entries and an offset of 120 adds 3 rows, each
                // holding "120" in the offset column.
                for (int recipientcounter = 0; recipientcounter < recipientsDataTable.Rows.Count; recipientcounter++)
                {
                    DataRow recipientDataRow = recipientsDataTable.Rows[recipientcounter];
                    DataRow destinationDataRow = dtbl.NewRow();

                    destinationDataRow[CryptoLoader.DecodeResourceString(3360)] = offset.ToString();

                    // The value is copied only when the loaded table has this column. Otherwise
                    // the cell is left as DBNull.
                    if (recipientsDataTable.Columns.Contains(CryptoLoader.DecodeResourceString(24262)))
                        destinationDataRow[CryptoLoader.DecodeResourceString(24262)] = recipientsDataTable.Rows[recipientcounter][CryptoLoader.DecodeResourceString(24262)];

                    dtbl.Rows.Add(destinationDataRow);
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// PSTReader32Bit's getRecipientDetails.
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        /// <param name="dtbl"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool getRecipientDetails(long offset, long size, ref DataTable dtbl)
        {

            // Follows the same flow as AppendSimpleRows but with four columns. Each added row
            // carries offset and size as strings and copies the two value columns that exist in
            // the loaded table; a column missing there is left as DBNull. It returns false on a
            // missing key or a failed load, and true otherwise, including when no rows are added.
            Blocks.Extended.ExtendedBlockHeader nodeHdr;
            DataTable recipientsDataTable = new DataTable();

            if (dtbl == null)
                dtbl = new DataTable();

            if (TryGetRecord(size, out nodeHdr))
            {
                if (LoadTable(nodeHdr, ref recipientsDataTable) == false)
                    return false;

                if (!dtbl.Columns.Contains(CryptoLoader.DecodeResourceString(3360)))
                    dtbl.Columns.Add(CryptoLoader.DecodeResourceString(3360));
                if (!dtbl.Columns.Contains(CryptoLoader.DecodeResourceString(0)))
                    dtbl.Columns.Add(CryptoLoader.DecodeResourceString(0));
                if (!dtbl.Columns.Contains(CryptoLoader.DecodeResourceString(24274)))
                    dtbl.Columns.Add(CryptoLoader.DecodeResourceString(24274));
                if (!dtbl.Columns.Contains(CryptoLoader.DecodeResourceString(24262)))
                    dtbl.Columns.Add(CryptoLoader.DecodeResourceString(24262));

                for (int recipientcounter = 0; recipientcounter < recipientsDataTable.Rows.Count; recipientcounter++)
                {
                    DataRow destinationDataRow = dtbl.NewRow();

                    destinationDataRow[CryptoLoader.DecodeResourceString(3360)] = offset.ToString();
                    // size is also the lookup key, so every row from one call holds the same size
                    // value, which ties the rows back to the record they came from.
                    destinationDataRow[CryptoLoader.DecodeResourceString(24274)] = size.ToString();

                    if (recipientsDataTable.Columns.Contains(CryptoLoader.DecodeResourceString(24262)))
                        destinationDataRow[CryptoLoader.DecodeResourceString(24262)] = recipientsDataTable.Rows[recipientcounter][CryptoLoader.DecodeResourceString(24262)];
                    if (recipientsDataTable.Columns.Contains(CryptoLoader.DecodeResourceString(0)))
                        destinationDataRow[CryptoLoader.DecodeResourceString(0)] = recipientsDataTable.Rows[recipientcounter][CryptoLoader.DecodeResourceString(0)];

                    dtbl.Rows.Add(destinationDataRow);
                }

            }
            else
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Thorough scan of the file.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RunThoroughScan()
        {
            // Returns true without reading anything. When a thorough scan is requested, Open and
            // QuickOpen therefore report success and ScanFolders does not run.
            return true;
        }

        /// <summary>
        /// Reads the folders of the file and builds the folder objects.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ScanFolders()
        {
            // Builds folder rows from every descriptor offset, derives their paths, creates one
            // Folder per row, links subfolders and then loads the column map, reporting progress
            // at 75, 80, 85, 90 and 95. It returns false when descriptorOffsets is null or when a
            // cancellation checkpoint is hit.
            int iProgressCounter = 0;
            recoveryCount = 1;
            deletedCount = 1;
            if (descriptorOffsets == null) return false;

            // These steps run before the loop so the id lists are complete when rows are built.
            // FlushDuplicates is skipped when extraIds is null.
            EnsureTypeKeys();
            AddMissingParentIds();
            if (extraIds != null)
                FlushDuplicates();

            // This stage may add at most maxPer points on top of the percentage already reached
            // before it.
            int maxPer = 10;
            int iLastPercentage = m_iPrevPercentage;
            Blocks.Extended.ExtendedBlockHeader hNode;

            foreach (long offset in descriptorOffsets)
            {
                if (IsCancelled) return false;
                // A failed folder load does not stop the scan: the offset is handed to
                // AddMessageRow and the loop continues.
                if (!LoadFolderTable(offset, ref m_dTblFolders))
                {
                    AddMessageRow(offset, ref m_dTblFolders);
                }
                iProgressCounter++;
                // Integer math: with a start of 40 and 200 offsets, the 20th offset gives 40 +
                // 20*10/200 = 41. The check below reports a value only if it rose, stays within
                // the 10-point band and exceeds the last reported percentage.
                short iCurrentPercentage = (short)(iLastPercentage + iProgressCounter * maxPer / descriptorOffsets.Count);
                if (iCurrentPercentage > iLastPercentage && iCurrentPercentage <= iLastPercentage + maxPer
                    && iCurrentPercentage > m_iPrevPercentage)
                {
                    updateReaderPercentage(iCurrentPercentage);
                }
            }//End of foreach

            if (ItemFound != null) ItemFound(75, 0);

            // Paths are built after the loop because they need every folder row to be present.
            BuildFolderPaths();

            if (m_dTblFolders != null)
            {
                // currentPageIndex starts as the folder count. In scan mode 0, set by Open, each
                // folder's recoverable email total is added to it below.
                currentPageIndex = m_dTblFolders.Rows.Count;
            }

            if (ItemFound != null) ItemFound(80, 0);

            if (m_dTblFolders != null)
            {
                // Array index i matches table row i. GetFolderObject and GetFolderByFolderPath
                // rely on this alignment.
                m_FolderObj = new Folder[m_dTblFolders.Rows.Count];

                for (int i = 0; i < m_dTblFolders.Rows.Count; i++)
                {
                    if (IsCancelled) return false;
                    m_FolderObj[i] = new Folder(m_dTblFolders.Rows[i], this);
                    m_FolderObj[i].LoadChildIds(ref m_dTblFolders);
                    m_FolderObj[i].LoadEmailsFromReader();
                    if (scanMode == 0)
                        currentPageIndex += m_FolderObj[i].TotalRecoverableEmails;
                }

                if (ItemFound != null) ItemFound(85, 0);

                // Linking needs the whole array filled, so it runs in a second pass after every
                // Folder has been created.
                for (int i = 0; i < m_dTblFolders.Rows.Count; i++)
                {
                    m_FolderObj[i].LinkSubFolders(ref m_FolderObj);
                    string sFolderAbsPath = null;
                    // The path is replaced only when it is set, does not start with the decoded
                    // prefix, and checkIfSubFolder finds a path for it.
                    if ((m_FolderObj[i].AbsolutePath != null) &&
                        (!m_FolderObj[i].AbsolutePath.StartsWith(CryptoLoader.DecodeResourceString(20130))) &&
                        checkIfSubFolder(m_FolderObj[i], out sFolderAbsPath, m_FolderObj))
                        m_FolderObj[i].SetAbsolutePath(sFolderAbsPath);
                }
            }

            if (ItemFound != null) ItemFound(90, 0);

            if (IsCancelled) return false;

            // isLoaded ends true only if one of the column map loads below succeeds.
            isLoaded = false;

            if (TryGetRecord(97, out hNode))
            {
                if (LoadColumnMap(ref hNode) == true)
                    isLoaded = true;
                else
                {
                    // If the record's own column map fails, its child items are tried from last to
                    // first. Each is copied into a fresh header with only its checksum, ids and
                    // version, until one loads or the list runs out. With 3 items, indices 2, 1
                    // and 0 are tried in that order.
                    int localcounter = (hNode.Items != null) ? hNode.Items.Count : 0;
                    while ((isLoaded == false) && (localcounter > 0))
                    {
                        Blocks.Extended.ExtendedBlockHeader bhnode = new Blocks.Extended.ExtendedBlockHeader();
                        bhnode.Checksum = ((Blocks.Extended.ExtendedBlockHeader)hNode.Items[localcounter - 1]).Checksum;
                        bhnode.FirstId = ((Blocks.Extended.ExtendedBlockHeader)hNode.Items[localcounter - 1]).FirstId;
                        bhnode.LastId = ((Blocks.Extended.ExtendedBlockHeader)hNode.Items[localcounter - 1]).LastId;
                        bhnode.Version = ((Blocks.Extended.ExtendedBlockHeader)hNode.Items[localcounter - 1]).Version;
                        localcounter--;

                        if (LoadColumnMap(ref bhnode) == true)
                            isLoaded = true;

                    }//end of while
                }
            }

            if (ItemFound != null) ItemFound(95, 0);
            // After these two lines attachmentListByOffset is null until something assigns it
            // again.
            attachmentListByOffset.Clear();
            attachmentListByOffset = null;
            if (IsInitialized)
            {
                // QuickOpen sets scanMode to 1, which asks for folder events without a full scan.
                // Open's mode 0 asks for a full one.
                bool IsFullScanNeeded = true;
                if (1 == scanMode)
                    IsFullScanNeeded = false;
                raiseAllFolderEvents(IsFullScanNeeded, true);
            }
            return true;
        }
        #endregion Private Functions

        #region Public Functions
        /// <summary>
        /// PSTReader32Bit's default constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PSTReader32Bit()
        {
            // Configures logging, then calls Close to reset the handles and every shared
            // collection before the fields below are set. No file is opened here.
            log4net.Config.XmlConfigurator.Configure();
            Close();
            fileSize = 0;
            FilePath = string.Empty;
            SourceStream = null;
            sourceReader = null;
            m_FolderObj = null;
            IsCancelled = false;
            m_StrFileFormat = Formats.BitFormat._32BitFormat.ToString();
        }

        /// <summary>
        /// PSTReader32Bit's constructor. requires a key to create a reader instance
        /// </summary>
        /// <param name="p_bIsIReadersInstance">is it a reader instance from Ireaders interface</param>
        /// <param name="p_strkey">this key is required to create the instance.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PSTReader32Bit(bool p_bIsIReadersInstance, string p_strkey)
        {
            // Every keyed constructor rejects an empty key, and any key that differs from the
            // decoded resource string, before it touches any state.
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);

            if (!CryptoLoader.DecodeResourceString(20148).Equals(p_strkey))
                throw new System.Exception();

            log4net.Config.XmlConfigurator.Configure();
            Close();
            m_FolderObj = null;
            IsCancelled = false;
            // IsInitialized later decides whether Open and QuickOpen raise the mailbox event and
            // whether ScanFolders raises folder events.
            IsInitialized = p_bIsIReadersInstance;
            m_StrFileFormat = Formats.BitFormat._32BitFormat.ToString();
        }

        /// <summary>
        /// PSTReader32Bit's constructor. requires a key to create a reader instance
        /// </summary>
        /// <param name="p_bIsIReadersInstance">is it a reader instance from Ireaders interface</param>
        /// <param name="p_strTempFolderPath"> this is temporary working folder for recover layer</param>
        /// <param name="p_strkey">this key is required to create the instance.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PSTReader32Bit(bool p_bIsIReadersInstance, string p_strTempFolderPath, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);

            if (!CryptoLoader.DecodeResourceString(20148).Equals(p_strkey))
                throw new System.Exception();

            log4net.Config.XmlConfigurator.Configure();
            Close();
            m_FolderObj = null;
            IsCancelled = false;
            IsInitialized = p_bIsIReadersInstance;
            m_StrFileFormat = Formats.BitFormat._32BitFormat.ToString();
            m_strTempFolderPath = p_strTempFolderPath;

            // Create an instance of the reader.
            if (IsInitialized)
            {
                m_objInstanceGuid = Guid.NewGuid();
                m_strReaderID = Convert.ToString(m_objInstanceGuid);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PSTReader32Bit(bool p_bIsIReadersInstance, string p_strTempFolderPath, string p_strkey,
                                          List<long> p_lngOffsets, List<long> p_lngSizes)
        {
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);

            if (!CryptoLoader.DecodeResourceString(20148).Equals(p_strkey))
                throw new System.Exception();

            log4net.Config.XmlConfigurator.Configure();
            Close();

            // The offset and size lists are stored as passed, so the reader and the caller share
            // the same list objects.
            BlockOffsets = p_lngOffsets;
            FileSizes = p_lngSizes;

            m_FolderObj = null;
            IsCancelled = false;
            IsInitialized = p_bIsIReadersInstance;
            m_StrFileFormat = Formats.BitFormat._32BitFormat.ToString();
            m_strTempFolderPath = p_strTempFolderPath;

            // Create an instance of the reader.
            if (IsInitialized)
            {
                m_objInstanceGuid = Guid.NewGuid();
                m_strReaderID = Convert.ToString(m_objInstanceGuid);
            }

        }


        /// <summary>
        /// PSTReader32Bit's constructor.
        /// </summary>
        /// <param name="strFileName"></param> file to be opened
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PSTReader32Bit(String strFileName)
        {
            // Only resets state and sets the format. Opening happens through Open or QuickOpen.
            log4net.Config.XmlConfigurator.Configure();
            Close();
            m_StrFileFormat = Formats.BitFormat._32BitFormat.ToString();

        }

        /// <summary>
        /// PSTReader32Bit's Close.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Close()
        {
            try
            {
                // The reader is closed before the stream it reads from. Both are then nulled, so a
                // second Close finds nothing to close.
                if (sourceReader != null)
                    sourceReader.Close();
                if (SourceStream != null)
                    SourceStream.Close();

                sourceReader = null;
                SourceStream = null;

                fileSize = 0;
                FilePath = string.Empty;
                m_FolderObj = null;
                IsCancelled = false;
                // Fresh empty collections replace the old ones, so code run after Close sees
                // empty, non-null state instead of data from an earlier file.
                descriptorOffsets = new List<long>();
                extraIds = new List<long>();
                m_dTblFolders = new DataTable();
                hasMessages = false;
                hasAttachments = false;
                nodeCacheByOffset = new Dictionary<long, PstIndex.RecordBase>();
                leafByRecordId = new Dictionary<long, Blocks.Extended.ExtendedBlockHeader>();
                itemByTypeId = new Dictionary<int, Records.ItemRecord.ItemInfo>();

                Logger.Info(CryptoLoader.DecodeResourceString(20228) + FilePath + CryptoLoader.DecodeResourceString(20256));

                FilePath = string.Empty;
                return true;
            }
            catch (System.Exception ex)
            {
                // On failure the handles and the path are still cleared, but the collections may
                // be only partly reset, and false is returned.
                sourceReader = null; SourceStream = null; FilePath = string.Empty;
                Logger.Fatal(CryptoLoader.DecodeResourceString(27788) + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// PSTReader32Bit's is_itemDeletedPermanently.
        /// </summary>
        /// <param name="p_lOffset"></param>
        /// <param name="p_iSize"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool isItemDeletedPermanently(long p_lOffset, int p_iSize)
        {
            // Finds the page that covers p_lOffset, reads its first 512 bytes and tests the bit
            // for the 64-byte unit that holds the offset; a clear bit yields true. A failed read
            // or any exception yields false.
            bool isItemDeletedPermanently = false;
            // File header length
            int IBlockLength = 17408;
            // DList page length
            int iDataLength = 253952;

            try
            {
                // find the nearest proper offset in the file
                long noOfDatas = (p_lOffset - IBlockLength) / iDataLength;

                long IBlockOffset = IBlockLength + noOfDatas * iDataLength;

                // buffer to hold the data
                byte[] buffer = null;

                // read the block from the PST file
                if (ReadData(IBlockOffset, 512, out buffer) == true)
                {
                    // Continuing the example, the difference is 28640, which gives byte 28640 /
                    // 512 = 55 and bit (28640 / 64) % 8 = 447 % 8 = 7. Each byte covers 512 bytes
                    // of the page and each bit covers 64. An offset below 17408 gives a negative
                    // index, BitConverter throws, and the catch returns false.
                    long lOffsetDiff = p_lOffset - IBlockOffset;

                    int lByteLocation = (int)(lOffsetDiff / 512);

                    // to identify the bit number, use this compute
                    int lbitnumber = (int)(lOffsetDiff / 64) % 8;

                    // convert it to UInt16 to do BIT operations
                    ushort xVal = BitConverter.ToUInt16(buffer, lByteLocation);

                    xVal <<= 8;

                    // Bits are taken most significant first: bit 0 tests 0x8000, and bit 7 tests
                    // 0x0100, which is the lowest bit of that byte.
                    ushort val = 0x8000;
                    if (lbitnumber > 0)
                        val >>= lbitnumber;

                    if ((xVal & val) == 0)
                        isItemDeletedPermanently = true;

                }


            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.Message);
            }

            return isItemDeletedPermanently;

        }


        /// <summary>
        /// This is the function used to open a PST file for analysing its internals
        /// </summary>
        /// <param name="strFileName">name of the file with location</param>
        /// <param name="bThoroughScan">Deep scan</param>
        /// <param name="bRecoverDeletedItems">Recover deleted mails</param>
        /// <returns>success/failure acc to the state of the operation</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Open(String strFileName, bool bThoroughScan, bool bRecoverDeletedItems)
        {
            // Full open: it sets scanMode to 0, loads the source, builds the index with ScanFile
            // and then scans folders unless a thorough scan is requested. It returns false on
            // cancellation, before ClearVars runs, or on any exception, and it does not call Close
            // on failure.
            bool bReturnValue = true;

            try
            {
                scanMode = 0;
                FilePath = strFileName;
                LoadSourceFile(strFileName);

                if (IsInitialized) this.RaiseMailBoxFoundEvent();

                InitVars();

                ScanFile(strFileName);

                if (IsCancelled)
                    return false;

                // These flags record the caller's choices for the rest of this open; Close sets
                // both back to false.
                hasMessages = bThoroughScan;
                hasAttachments = bRecoverDeletedItems;

                if (bThoroughScan)
                {
                    if (bReturnValue == true)
                        bReturnValue = RunThoroughScan();
                }
                else if (!bThoroughScan)
                {
                    if (bReturnValue == true)
                        bReturnValue = ScanFolders();
                }


                // ClearVars runs before the final 100 percent event here, whereas QuickOpen raises
                // that event first.
                ClearVars();

                if (bReturnValue && ItemFound != null)
                {
                    ItemFound(100, 0);
                }

                if (bReturnValue)
                    updateReaderPercentage(100);

                if (strFileName != null)
                    Logger.Info(CryptoLoader.DecodeResourceString(20300) + strFileName + CryptoLoader.DecodeResourceString(20328));

                return bReturnValue;
            }
            catch (Exception ex1)
            {
                Logger.Fatal(ex1.Message);
                Logger.Fatal(ex1.StackTrace);

                return false;
            }
        }

        /// <summary>
        /// For checking the data initialized properly or not
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsDataLoaded()
        {
            // Returns true only when the descriptor offsets and both record caches each hold at
            // least one entry; any one that is null or empty gives false.
            bool rBoolean = true;
            if (descriptorOffsets == null || descriptorOffsets.Count == 0 || leafByRecordId == null || leafByRecordId.Count == 0
                || nodeCacheByOffset == null || nodeCacheByOffset.Count == 0)
            {
                rBoolean = false;
            }

            return rBoolean;
        }

        /// <summary>
        /// Gets all folders and all sub folders within folders
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Folder[] GetAllFolders()
        {

            // Returns the reader's own array, not a copy. It is null until ScanFolders builds it
            // and becomes null again after Close.
            Folder[] rfolders = null;

            if (m_FolderObj != null)
                rfolders = m_FolderObj;

            return rfolders;
        }


        /// <summary>
        /// This function returns input folder object required
        /// from it's folder ID
        /// </summary>
        /// <param name="p_FolderObj">Folder object required</param>
        /// <param name="p_strFolderID">Refernce parameter</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetFolderObject(out Folder p_FolderObj, string p_strFolderID)
        {
            // Searches the folder rows one by one, comparing the decoded id column with ordinal
            // string equality and skipping DBNull cells. The first match returns the Folder at the
            // same index, relying on the row and array alignment set up by ScanFolders. This
            // column uses the same resource key as the offset column written by AppendSimpleRows.
            p_FolderObj = null;
            if (m_dTblFolders != null && m_dTblFolders.Rows.Count > 0)
            {
                for (int i = 0; i < m_dTblFolders.Rows.Count; i++)
                {
                    if ((m_dTblFolders.Rows[i][CryptoLoader.DecodeResourceString(3360)] != System.DBNull.Value)
                        && ((string)m_dTblFolders.Rows[i][CryptoLoader.DecodeResourceString(3360)] == p_strFolderID))
                    {
                        p_FolderObj = m_FolderObj[i];
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// This function returns input folder object required from it's folder Path.
        /// </summary>
        /// <param name="p_FolderObj"></param>
        /// <param name="p_strFolderPath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetFolderByFolderPath(out Folder p_FolderObj, string p_strFolderPath)
        {
            // Runs the same search as GetFolderObject against the path column, so a path must
            // match exactly, including case.
            p_FolderObj = null;
            if (m_dTblFolders != null && m_dTblFolders.Rows.Count > 0)
            {
                for (int i = 0; i < m_dTblFolders.Rows.Count; i++)
                {
                    if ((m_dTblFolders.Rows[i][CryptoLoader.DecodeResourceString(3404)] != System.DBNull.Value)
                        && ((string)m_dTblFolders.Rows[i][CryptoLoader.DecodeResourceString(3404)] == p_strFolderPath))
                    {
                        p_FolderObj = m_FolderObj[i];
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads a block of the index tree and walks its children.
        /// </summary>
        /// <param name="rBrench"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool ReadBlockTree(Records.Timing.LongTriple rBrench)
        {
            // Reads the 512-byte block at the triple's third value and takes its header from byte
            // 496. It then either registers a leaf's entries or recurses into each child. For a
            // parent, the result reflects only the last child visited; cancellation stops both the
            // entry check and the child loop.
            bool bRetVal = false;

            if (IsCancelled) return bRetVal;

            int iMaxNoOfRecordsInAPage = 41;
            int iNoOfEntries = 12;

            long Data_Offset = 496;

            int iValToCompare = 0;

            Records.FileBlock.BlockHeader blockHeader;

            MemoryStream ms = null;

            BinaryReader br = null;


            try
            {
                blockHeader = new Records.FileBlock.BlockHeader();
                //read a block of 512 bytes
                ReadData(rBrench.ThirdValue, 512, out blockHeader.Data);

                //do a memory stream on this 512 bytes
                ms = new MemoryStream(blockHeader.Data);
                br = new BinaryReader(ms);

                // Bytes 496 to 499 hold four one-byte fields, read in order, and bytes 500 to 501
                // hold the value checked against 33153.
                br.BaseStream.Seek(Data_Offset, SeekOrigin.Begin);


                blockHeader.Length = br.ReadByte(); //entries present
                iMaxNoOfRecordsInAPage = br.ReadByte(); //maximum possible records
                iNoOfEntries = br.ReadByte();//number of entries in each record
                blockHeader.Flags = br.ReadByte(); //level

                // The total is set only for the tree root taken from the file header. Example: 41
                // entries per page at level 2 gives 41^2 = 1681 possible objects. A level-0 root
                // gives 1, so the progress division below has a non-zero divisor once the root has
                // been read first.
                if (rBrench.SecondValue == messageTree.SecondValue && rBrench.ThirdValue == messageTree.ThirdValue)
                    m_iTotalPossibleObjects = (int)Math.Pow(iMaxNoOfRecordsInAPage, blockHeader.Flags);

                iValToCompare = br.ReadUInt16();

                if (blockHeader.Flags == 0)
                {
                    short iProgress;
                    if (iValToCompare == 33153)
                    {
                        // After bytes 496 to 501 are read the stream is at 502. Stepping back 2
                        // leaves it at 500, and tLoc is the file offset of that same byte, so the
                        // reader and tLoc point at the same place.
                        long tLoc = rBrench.ThirdValue + Data_Offset + 4;

                        //go two positions back to get the total number of records in level 0 block
                        ms.Position -= 2;

                        bRetVal = RegisterBackReference(br, tLoc, blockHeader.Length, iNoOfEntries, blockHeader.Flags);
                    }
                    else
                    {
                        bRetVal = false;
                        Logger.Fatal(CryptoLoader.DecodeResourceString(23136));
                    }

                    // Both branches add the leaf's entry count. Example: 420 objects read of 1681
                    // gives 420 * 80 / 1681 = 19 percent; this stage reports at most 80.
                    if (m_iObjectsRead == 0)
                        m_iObjectsRead = blockHeader.Length;
                    else
                        m_iObjectsRead += blockHeader.Length;
                    iProgress = (short)((m_iObjectsRead * 80) / m_iTotalPossibleObjects);
                    if (iProgress > 0 && iProgress <= 80 && iProgress > m_iPrevPercentage)
                    {
                        updateReaderPercentage(iProgress);
                    }

                    if (ItemFound != null && iProgress > 0)
                        ItemFound(iProgress, 0);
                }
                else if (blockHeader.Flags > 0)
                {
                    //This is a parent node
                    br.BaseStream.Position = 0;
                    // A parent's child entries start at byte 0 and are 12 bytes each (three UInt32
                    // values). With a maximum of 41 they end at byte 492, before the header at
                    // 496.
                    int i = 0;
                    //reading all present children
                    for (i = 0; i < iMaxNoOfRecordsInAPage && i < blockHeader.Length; i++)
                    {
                        if (IsCancelled)
                        {
                            break;
                        }
                        Records.Timing.LongTriple childEntry;
                        childEntry = new Records.Timing.LongTriple();
                        childEntry.FirstValue = br.ReadUInt32();
                        childEntry.SecondValue = br.ReadUInt32();
                        childEntry.ThirdValue = br.ReadUInt32();

                        // A child is followed only if its offset is positive and leaves room for a
                        // 512-byte read, and this page's check value matched. Otherwise the
                        // problem is logged and counted as a failure.
                        if (childEntry.ThirdValue > 0 && childEntry.ThirdValue < fileSize - 512 && iValToCompare == 33153)
                        {
                            bRetVal = ReadBlockTree(childEntry);
                        }
                        else
                        {
                            bRetVal = false;
                            if (childEntry.ThirdValue > fileSize - 512) Logger.Fatal(CryptoLoader.DecodeResourceString(23206));
                            if (!(iValToCompare == 33153)) Logger.Fatal(CryptoLoader.DecodeResourceString(23136));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                bRetVal = false;
            }
            finally
            {
                // The reader is closed before the stream it wraps, on both success and exception.
                if (br != null)
                {
                    br.Close();
                    br = null;
                }
                if (ms != null)
                {
                    ms.Close();
                    ms = null;
                }
            }
            return bRetVal;
        }

        #region Folder Sub Node
        /// <summary>
        /// Reads a tree reference from the file header buffer.
        /// </summary>
        /// <param name="p_buffer"></param>
        /// <param name="p_offset"></param>
        /// <param name="r_header"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadBlockHeader(ref byte[] p_buffer, long p_offset, out Records.Timing.LongTriple r_header)
        {
            // Reads two UInt32 values at p_offset in the buffer into the second and third fields;
            // the first field is not assigned here. It succeeds only when the third value leaves
            // room for a 512-byte read: for example, a file of 1048576 bytes accepts offsets up to
            // 1048064. Cancellation or an exception returns false.
            MemoryStream ms = null;
            BinaryReader handler = null;

            bool bRetVal = false;

            r_header = new Records.Timing.LongTriple();

            try
            {
                if (IsCancelled)
                    bRetVal = false;
                else
                {
                    ms = new MemoryStream(p_buffer);
                    handler = new BinaryReader(ms);

                    ms.Position = p_offset;
                    r_header.SecondValue = handler.ReadUInt32();
                    r_header.ThirdValue = handler.ReadUInt32();
                    if (r_header.ThirdValue <= fileSize - 512)// offsets beyond the file size cannot be read.
                        bRetVal = true;
                    else
                    {
                        Logger.Fatal(CryptoLoader.DecodeResourceString(23306));
                        bRetVal = false;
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
                if (handler != null)
                {
                    handler.Close();
                    handler = null;
                }

                if (ms != null)
                {
                    ms.Close();
                    ms = null;
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Reads the tree references from the file header and walks the first tree.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool LoadHeaderBlocks()
        {
            // The two references sit 8 bytes apart, each a pair of UInt32 values. The attachment
            // reference is read only if the message reference is valid. messageTree must be set
            // before ReadBlockTree runs so that the root comparison there can match. Only the
            // message tree is walked.
            bool bRetVal = false;
            Int64 messageTreeOffset = 0xB8;
            Int64 attachmentTreeOffset = 0xC0;

            try
            {
                // 512 bytes file header.
                byte[] buffer = null;

                if (ReadData(0, 512, out buffer) == true
                    && ReadBlockHeader(ref buffer, messageTreeOffset, out messageTree)
                    && ReadBlockHeader(ref buffer, attachmentTreeOffset, out attachmentTree))
                {
                    buffer = null;
                    bRetVal = ReadBlockTree(messageTree);
                }
                else
                    bRetVal = false;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return bRetVal;
        }
        #endregion

        /// <summary>
        /// Public function for QuickOpen
        /// This function opens a file and reads its index tree from the file header
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool QuickOpen(String p_StrFilePath, bool bThoroughScan, bool bRecoverDeletedItems)
        {
            // Index-driven open: it sets scanMode to 1, walks the tree from the header through
            // LoadHeaderBlocks and then runs ProcessSourceStream even if that walk failed. A
            // failed walk skips the folder scan and the 100 percent reports, and the method
            // returns false.
            bool bReturnValue = true;

            try
            {
                scanMode = 1;
                FilePath = p_StrFilePath;
                LoadSourceFile(p_StrFilePath);

                if (IsInitialized) this.RaiseMailBoxFoundEvent();

                InitVars();
                if (LoadHeaderBlocks() == false)
                    bReturnValue = false;

                ProcessSourceStream(SourceStream);

                if (IsCancelled)
                    return false;

                hasMessages = bThoroughScan;
                hasAttachments = bRecoverDeletedItems;

                if (bThoroughScan)
                {
                    if (bReturnValue == true)
                        bReturnValue = RunThoroughScan();
                }
                else if (!bThoroughScan)
                {
                    if (bReturnValue == true)
                        bReturnValue = ScanFolders();
                }

                if (bReturnValue && ItemFound != null)
                {
                    ItemFound(100, 0);
                }

                ClearVars();

                if (bReturnValue)
                {
                    updateReaderPercentage(100);
                }

                // Success is logged only when the open succeeded, unlike Open, which logs whenever
                // the file name is non-null.
                if (bReturnValue && FilePath != null)
                    Logger.Info(CryptoLoader.DecodeResourceString(23414) + FilePath + CryptoLoader.DecodeResourceString(20328));

                return bReturnValue;
            }
            catch (Exception ex1)
            {
                // Exceptions are logged with the path and end in false without calling Close.
                Logger.Fatal(CryptoLoader.DecodeResourceString(23446) + FilePath + CryptoLoader.DecodeResourceString(23514) + ex1.Message);

                return false;
            }
        }

        #endregion Public Functions

    }//end of class PSTReader32Bit
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using log4net;
using TORTEZA.SysMessagingItems;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysReader2Helper;

namespace PrinoVex.Recovery.Email
{
    using Blocks.Extended;
    using Blocks.Headers;
    using Caching.Segmented;
    using Cryptography.Loader;
    using Pst.Index;
    using PstBlocks;
    using PstIndex;
    using Records.Chunk;
    using Records.FileBlock;
    using Records.FileHandle;
    using Records.ItemRecord;
    using Records.Timing;

    [Serializable]
    public abstract partial class PSTReaderManager : IReader2, IReader
    {
        internal static bool IsDemoMode;
        internal static byte[] CompressibleTable;
        internal static byte[] StrongTable;
        private object imageReader;
        private object imageStream;
        private object segmentProvider;
        private long lastRecordId;
        internal DataTable attachmentTable;
        private long lastOffset;
        private long calendarFoundCount;
        internal DataTable indexTable;
        internal short threadCount;
        private bool IsScanning;
        private string CurrentFolderId;
        internal object DataStreamReader;
        internal FileStream SourceStream;
        internal BinaryReader sourceReader;
        internal long TotalLength;
        internal long pageCount;
        internal long recordOffset;
        internal long nodeOffset;
        internal long pageOffset;
        internal long dataOffset;
        internal object loadedValue;
        internal object itemValue;
        internal object pageLock;
        private Dictionary<long, DataTable> dataTables;
        private List<long> pendingIds;
        private bool isDeserialized;
        internal List<long> descriptorOffsets;
        internal List<long> extraIds;
        protected Folder[] m_FolderObj;
        internal bool diskCacheDisabled;
        internal bool isOpen;
        internal short scanMode;
        protected int m_iTotalPossibleObjects;
        protected int m_iObjectsRead;
        protected short m_iPrevPercentage;
        internal int currentPageIndex;
        internal int ProcessedCount;
        internal BTreeEntry messageTree;
        internal BTreeEntry attachmentTree;
        protected Guid m_objInstanceGuid;
        internal bool IsInitialized;
        protected string m_strReaderID;
        protected string m_strMailBoxID;
        protected string m_strTempFolderPath;
        private string BasePath;
        internal ScanParams scanOptions;
        internal int recoveryCount;
        internal int deletedCount;
        internal List<long> IndexNodeOffsets;
        internal List<long> DescriptorNodeOffsets;
        internal static bool IsCancelled;
        internal string FilePath;
        internal string OriginalFilePath;
        protected string m_StrFileFormat;
        internal List<long> BlockOffsets;
        internal List<long> FileSizes;
        internal Dictionary<long, BlockDescriptor> Index32BitNodes;
        internal Dictionary<long, FolderInfo> Descriptor32BitNodes;
        internal Dictionary<long, BlockLocation> Index64BitNodes;
        internal Dictionary<long, FolderInfo> Descriptor64BitNodes;
        internal Dictionary<long, BlockLocation> Index2013Nodes;
        internal Dictionary<long, FolderInfo> Descriptor2013Nodes;
        private Dictionary<long, List<FolderInfo>> childLeafMap;
        internal Dictionary<long, List<ChildNode>> attachmentListByOffset;
        private ArrayList pendingItems;
        private int errorCount;
        internal static ILog Logger;
        protected DataTable m_dTblFolders;
        internal bool hasMessages;
        internal bool hasAttachments;
        internal bool hasFolders;
        internal bool hasContacts;
        internal Dictionary<long, BlockDescriptor> nodeCacheByOffset;
        internal SegmentedCache<long, BlockDescriptor> RecordIndex;
        internal List<string> reportLines;
        internal Dictionary<long, FolderInfo> leafByRecordId;
        internal Dictionary<int, ItemInfo> itemByTypeId;
        internal scanObject ScanState;

        private event AttachmentFound attachmentFound;

        private event FolderFound folderFound;

        private event MailFound mailFound;

        private event MailboxFound mailboxFound;

        private event UpdatePercentage percentageUpdated;

        private event FolderItemsCompletion folderItemsCompletion;

        private event CalendarFound calendarFound;

        private event ContactFound contactFound;

        private event TaskFound taskFound;

        private event NoteFound noteFound;

        private event JournalFound journalFound;

        private event DistributionListFound distListFound;

        /// <summary>
        /// Backed by a static flag, so setting Stop cancels every reader instance in the process,
        /// not only this one.
        /// </summary>
        public bool Stop
        {
            get { return PSTReaderManager.IsCancelled; }
            set { PSTReaderManager.IsCancelled = value; }
        }

        public long fileSize
        {
            get { return TotalLength; }
            set { TotalLength = value; }
        }

        public string m_strSrcFilePath
        {
            get { return FilePath; }
            set { FilePath = value; }
        }

        public abstract event PSTReaderManager.OnItemFound ItemFound;

        /// <summary>
        /// When the path ends with one of two specific suffixes, a single unpartitioned scan is
        /// run. Otherwise the file is split into threadCount ranges. threadCount is forced to 1
        /// here, so there is one range covering the whole file and each range is scanned
        /// synchronously.
        /// </summary>
        internal void ScanFile(string o)
        {
            this.threadCount = 1;
            AddSystemFolderNames();
            DateTime dateTime = DateTime.Now;
            if (!string.IsNullOrEmpty(
                    o) && (o.EndsWith(StringLookup.DecodeResourceString(20032),
                               StringComparison.OrdinalIgnoreCase) || o.EndsWith(
                               StringLookup.DecodeResourceString(20022))))
            {
                this.searchObjectsMarkerThread();
            }
            else
            {
                SearchRange[] array = new SearchRange[(int) this.threadCount];
                ManualResetEvent[] array2 = new ManualResetEvent[(int) this.threadCount];
                // Any remainder of fileSize / threadCount is left out of the ranges. With
                // threadCount = 1 nothing is lost.
                long num = this.fileSize/(long) this.threadCount;
                long position = 0L;
                long num2 = 0L;
                for (int i = 0; i < (int) this.threadCount; i++, position += num, num2 += num)
                {
                    array[i] = new SearchRange();
                    array2[i] = new ManualResetEvent(false);
                    array[i].DoneSignal = array2[i];
                    // Capacity is the end offset of the range, Position plus the range length. For
                    // example, with a length of 1000, range 0 spans 0..1000.
                    array[i].Capacity = num2 + num;
                    array[i].Attempts = 104857600;
                    array[i].Position = position;
                    searchObjectsMarkerThread(array[i]);
                }
            }
            Logger.Error(StringLookup.DecodeResourceString(27878) + (DateTime.Now - dateTime));
            this.m_iPrevPercentage = 10;
            updateReaderPercentage(this.m_iPrevPercentage);
            dateTime = DateTime.Now;
            Logger.Error(StringLookup.DecodeResourceString(27918) + this.RecordIndex.get_Count());
            // Leaf nodes collected during the marker scan are processed only after the scan
            // finishes and progress has been set to 10.
            ProcessPendingLeafNodes();
            Logger.Error(StringLookup.DecodeResourceString(27938) + (DateTime.Now - dateTime));
        }

        /// <summary>
        /// Fills the names that raiseFolderFoundEvent matches to mark system folders. It must run
        /// before any folder event. A failure is swallowed and leaves a partial list.
        /// </summary>
        private void AddSystemFolderNames()
        {
            try
            {
                this.reportLines.Add(StringLookup.DecodeResourceString(27984));
                this.reportLines.Add(StringLookup.DecodeResourceString(28002));
                this.reportLines.Add(StringLookup.DecodeResourceString(28032));
                this.reportLines.Add(StringLookup.DecodeResourceString(28054));
                this.reportLines.Add(StringLookup.DecodeResourceString(28090));
                this.reportLines.Add(StringLookup.DecodeResourceString(28140));
            }
            catch (Exception)
            {
            }
        }

        internal byte[] HexToBytes(string o)
        {
            // The input must have an even length. An odd length throws when the loop reads o[i +
            // 1] on the last character.
            byte[] result = new byte[o.Length/2];
            // Indexes 10..16 cover ':' through '@', which are not hex digits, and are left at
            // zero.
            int[] array = new int[23];
            array[0] = 0;
            array[1] = 1;
            array[2] = 2;
            array[3] = 3;
            array[4] = 4;
            array[5] = 5;
            array[6] = 6;
            array[7] = 7;
            array[8] = 8;
            array[9] = 9;
            array[17] = 10;
            array[18] = 11;
            array[19] = 12;
            array[20] = 13;
            array[21] = 14;
            array[22] = 15;
            int i = 0;
            int num = 0;
            while (i < o.Length)
            {
                // Each hex digit maps through the table at its uppercase code minus 48: '0'-'9'
                // give 0..9 and 'A'-'F' give 10..15. Example: "3F" gives (3 << 4) | 15 = 63. Any
                // other character, or an index past 22, throws.
                result[num] = (byte) ((array[(int) char.ToUpper(o[i]) - 48] << 4) | array[(int) char.ToUpper(o[i + 1]) - 48]);
                i += 2;
                num++;
            }
            return result;
        }

        /// <summary>
        /// Returns the number of zero bytes in a hex-encoded string. Null or empty input returns 0.
        /// </summary>
        internal short CountZeroBytes(string o)
        {
            short num = 0;
            if (string.IsNullOrEmpty(o))
            {
                return num;
            }
            try
            {
                // A malformed hex string throws inside HexToBytes. The empty catch then returns
                // the count of zeros found so far, which is zero because the throw happens before
                // counting starts.
                byte[] array = this.HexToBytes(o);
                byte[] array2 = array;
                for (int i = 0; i < array2.Length; i++)
                {
                    byte b = array2[i];
                    if (b == 0)
                    {
                        num += 1;
                    }
                }
            }
            catch
            {
            }
            return num;
        }

        /// <summary>
        /// Classifies an item by its string property. o is reset to 0 first and stays 0 when the
        /// value lacks the marker substring, when a read or cast fails, or when the value only
        /// starts with one of the known prefixes without matching it exactly. Values that match no
        /// known prefix at all become 4.
        /// </summary>
        internal void ResolveItemType(ref int o, ref ItemSet s, ref ItemSet.ItemProperty z)
        {
            string text = string.Empty;
            object obj = new object();
            o = 0;
            try
            {
                o = 0;
                this.getItemValue(ref s, ref z, ref obj);
                // A non-string value makes this cast throw. The catch below leaves o at 0.
                text = (string) obj;
                if (!text.Contains(StringLookup.DecodeResourceString(28192)))
                {
                    return;
                }
                if (text == StringLookup.DecodeResourceString(3740) ||
                    text == StringLookup.DecodeResourceString(28204))
                {
                    o = 1;
                }
                else if (text == StringLookup.DecodeResourceString(8520) ||
                         text == StringLookup.DecodeResourceString(28278))
                {
                    o = 2;
                }
                else if (text == StringLookup.DecodeResourceString(11866))
                {
                    o = 13;
                }
                else if (text == StringLookup.DecodeResourceString(12290))
                {
                    o = 3;
                }
                else if (text == StringLookup.DecodeResourceString(10712))
                {
                    o = 5;
                }
                else if (text == StringLookup.DecodeResourceString(10912) ||
                         text == StringLookup.DecodeResourceString(28338))
                {
                    o = 6;
                }
                else if (!text.StartsWith(StringLookup.DecodeResourceString(3740)) &&
                         !text.StartsWith(StringLookup.DecodeResourceString(8520)) &&
                         !text.StartsWith(StringLookup.DecodeResourceString(11866)) &&
                         !text.StartsWith(StringLookup.DecodeResourceString(12290)) &&
                         !text.StartsWith(StringLookup.DecodeResourceString(10712)) &&
                         !text.StartsWith(StringLookup.DecodeResourceString(10912)))
                {
                    o = 4;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes leading control characters only. Trailing and embedded ones are kept. An
        /// all-control string yields an empty string, and null is returned unchanged.
        /// </summary>
        internal string StripControlChars(string o)
        {
            int num = 0;
            char[] array = null;
            string result;
            try
            {
                if (o == null)
                {
                    result = o;
                }
                else
                {
                    array = o.ToCharArray();
                    while (num < array.Length && char.IsControl(array[num]))
                    {
                        num++;
                    }
                    if (num < array.Length)
                    {
                        // The remaining characters are shifted left in place, and the string is
                        // built from that prefix. This avoids allocating a second array.
                        Array.Copy(array, num, array, 0, array.Length - num);
                    }
                    result = new string(array, 0, array.Length - num);
                }
            }
            catch (Exception)
            {
                result = o;
            }
            return result;
        }

        /// <summary>
        /// Reports a folder, and optionally its items, then recurses into subfolders. Nothing is
        /// raised until IsInitialized is set and a folderFound handler is attached.
        /// </summary>
        protected void raiseFolderFoundEvent(Folder p_objFolder, bool p_bReadFolderMails, ref uint p_iTotalObjectsCount,
            bool updatePercentage)
        {
            TORTEZA.SysMessagingItems.Folder folderItem = null;
            try
            {
                if (this.IsInitialized && this.folderFound != null)
                {
                    folderItem = this.CreateFolderObject(p_objFolder);
                    // A folder whose display name matches one of the names in reportLines is
                    // flagged as a system folder.
                    if (folderItem != null && this.reportLines.Exists(
                            delegate(string o) { return folderItem.name == o; }))
                    {
                        folderItem.m_isSystemFolder = true;
                    }
                    // The cancel check sits after the folder object is built but before any event
                    // is raised. A cancelled scan therefore reports neither this folder nor its
                    // subtree.
                    if (PSTReaderManager.IsCancelled)
                    {
                        return;
                    }
                    if (this.folderFound != null)
                    {
                        this.folderFound(folderItem);
                        if (updatePercentage)
                        {
                            this.ProcessedCount++;
                            // The percentage is reported only when it rises, so listeners never
                            // see progress go backwards or repeat.
                            short num2 = (short) this.CalculatePercentage();
                            if (num2 > this.m_iPrevPercentage)
                            {
                                this.m_iPrevPercentage = num2;
                                updateReaderPercentage(num2);
                            }
                        }
                    }
                    int num3 = 0;
                    ClsFolderCompletion folderCompletion = null;
                    if (p_bReadFolderMails)
                    {
                        this.FolderItemsFound(p_objFolder, out num3, updatePercentage,
                            this.scanOptions.m_objGetParams);
                        if (this.folderItemsCompletion != null && p_objFolder != null)
                        {
                            folderCompletion = new ClsFolderCompletion();
                            if (folderItem != null)
                            {
                                folderCompletion.m_objFolderID = folderItem.m_objFolderID;
                            }
                            folderCompletion.m_uiFolderItemsCnt = (uint) p_objFolder.TotalRecoverableEmails;
                            this.folderItemsCompletion(folderCompletion);
                        }
                    }
                    // Recursion walks the subfolder tree depth-first, so every parent is reported
                    // before its children. A null slot in subFolderArray is skipped. Any exception
                    // ends the current branch silently, because of the catch below.
                    for (int i = 0; i < p_objFolder.TotalRecoverableSubfolders; i++)
                    {
                        Folder folder = null;
                        folder = p_objFolder.subFolderArray[i];
                        if (folder != null)
                        {
                            this.raiseFolderFoundEvent(folder, p_bReadFolderMails, ref p_iTotalObjectsCount,
                                updatePercentage);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private int CalculatePercentage()
        {
            int num = 0;
            // A page index of zero would divide by zero, so 0 is returned in that case.
            if (this.currentPageIndex != 0)
            {
                // The percentage runs from 40 upward, with 60 points shared across the pages.
                // Example: 30 processed out of 120 pages gives 40 + 30 * 60 / 120 = 55. The
                // multiplication happens before the integer division so that small ratios are not
                // truncated to zero. If ProcessedCount goes beyond currentPageIndex, the result
                // passes 100.
                num = 40 + this.ProcessedCount * 60 / this.currentPageIndex;
            }
            return num;
        }

        private TORTEZA.SysMessagingItems.Folder CreateFolderObject(Folder o)
        {
            string text = Convert.ToString(o.ParentID);
            string text2 = Convert.ToString(o.FolderID);
            string genericFolderID = this.getGenericFolderID(o.FolderID);
            // When system folders are skipped, the matching folder is dropped by returning null,
            // and any child pointing at it is re-parented to the mailbox ID. When they are not
            // skipped, only a folder matching both the ID and the name is re-parented to the
            // mailbox.
            if (this.scanOptions.m_bSkipSystemFolders)
            {
                if (text == StringLookup.DecodeResourceString(28372))
                {
                    text = this.m_strMailBoxID;
                }
                if (text2 == StringLookup.DecodeResourceString(28372))
                {
                    return null;
                }
            }
            else if (StringLookup.DecodeResourceString(28372) == text2 &&
                     o.Name.CompareTo(StringLookup.DecodeResourceString(20130)) == 0)
            {
                text = this.m_strMailBoxID;
            }
            FolderID folderID = new FolderID(this.m_strReaderID, this.m_strMailBoxID, text2);
            // These replacements rewrite specific substrings of the folder name before the folder
            // object is built.
            string name = o.Name.Replace(StringLookup.DecodeResourceString(28382), StringLookup.DecodeResourceString(20118))
                .Replace(StringLookup.DecodeResourceString(28392), StringLookup.DecodeResourceString(20124))
                .Replace(StringLookup.DecodeResourceString(28402), StringLookup.DecodeResourceString(20072));
            TORTEZA.SysMessagingItems.Folder folder = new TORTEZA.SysMessagingItems.Folder(folderID, this.BasePath, text, name);
            // The system-folder flag is recomputed from the folder ID. This overwrites any
            // name-based flag that the caller sets after this method returns.
            if (folder != null && folder.m_objFolderID != null && folder.m_objFolderID.m_strFolderID != null)
            {
                folder.m_isSystemFolder = this.IsAllowedName(folder.m_objFolderID.m_strFolderID);
            }
            this.SetFolderType(o, folder);
            if (!string.IsNullOrEmpty(o.AbsolutePath))
            {
                folder.m_folderPath = this.BuildFolderPath(o.AbsolutePath);
            }
            // The item count is copied only when it is positive, so an unknown or zero count
            // leaves the folder object's default in place.
            if (o.TotalItems > 0)
            {
                folder.FolderItemCount = o.TotalItems;
            }
            return folder;
        }

        public abstract bool Close();

        public abstract bool Open(string m_StrFilePath, bool bThoroughScan, bool bRecoverDeletedItems);

        public abstract bool QuickOpen(string m_StrFilePath, bool bThoroughScan, bool bRecoverDeletedItems);

        public abstract bool GetFolderObject(out Folder p_FolderObj, string p_strFolderID);

        public abstract bool isItemDeletedPermanently(long p_lOffset, int p_iSize);

        internal abstract void searchObjectsMarkerThread(object param);

        internal abstract void searchObjectsMarkerThread();

        internal abstract bool GetAttachment(int p_iAttachmentIndex, FolderInfo p_DescLeafNode,
            out Attachment p_objAttach);

        internal abstract bool ValidateNode(BlockDescriptor p_objNode, long p_lngId);

        internal abstract BlockDescriptor GetMatchingIndexNodeRec(long p_lId, int itemCnt, byte[] p_bytArrNode);

        internal abstract bool recoverItem(FolderInfo p_contactObj,
            ref DataRow p_dataRowObj, out DataTable p_allAttachments, out DataTable p_allRecipient,
            ref int p_iMailItemType, AttachFilterOptions p_oAttachFilter);

        internal abstract bool recoverItem(FolderInfo p_contactObj,
            ref DataRow p_dataRowObj, out DataTable p_allAttachments, out DataTable p_allRecipient,
            ref int p_iMailItemType, AttachFilterOptions p_oAttachFilter, GetParams p_objParams);

        internal abstract bool getItemNameFrmItemType(int p_iItemID, ref string p_strRet);

        internal abstract bool readDescLeafNode(BlockHeader p_DNode,
            BinaryReader p_binReader);

        internal abstract bool readDescLeafNode(BlockHeader p_DNode, int shRecCnt);

        internal abstract bool readIndexLeafNode(BTreePage p_INode,
            BinaryReader p_binReader);

        internal abstract bool SearchRecord(long p_lngRecordId, BTreeEntry p_brefBTree);

        internal abstract void getItemValue(ref ItemSet p_contItemObj,
            ref ItemSet.ItemProperty p_data, ref object p_Value);

        internal abstract bool validatePageTrailer(BlockDescriptor nodeToValidate, long p_lID);
    }
}

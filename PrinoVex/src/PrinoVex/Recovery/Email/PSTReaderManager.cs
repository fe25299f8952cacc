/*
 * Holds the shared state and helpers for reading and recovering items from a PST mailbox file;
 * subclasses supply the format-specific parsing through the abstract members. ScanFile runs the
 * marker search over the whole file, or over FileState slices of it, then sets progress to 10 and
 * processes the leaf nodes the search queued. raiseFolderFoundEvent walks a recovered Folder tree
 * depth first, converting each node, raising the folder and item events and advancing progress
 * from 40 toward 100. Cancellation is a static flag, so it is shared by every instance in the
 * process.
 */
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
        // [MS-PST] block encoding (mpbbCrypt): the strong encoding runs through all three 256-byte tables in
        // turn; the compressible encoding decodes through the third.
        internal static byte[] StrongTable = {
            0x41, 0x36, 0x13, 0x62, 0xA8, 0x21, 0x6E, 0xBB, 0xF4, 0x16, 0xCC, 0x04, 0x7F, 0x64, 0xE8, 0x5D,
            0x1E, 0xF2, 0xCB, 0x2A, 0x74, 0xC5, 0x5E, 0x35, 0xD2, 0x95, 0x47, 0x9E, 0x96, 0x2D, 0x9A, 0x88,
            0x4C, 0x7D, 0x84, 0x3F, 0xDB, 0xAC, 0x31, 0xB6, 0x48, 0x5F, 0xF6, 0xC4, 0xD8, 0x39, 0x8B, 0xE7,
            0x23, 0x3B, 0x38, 0x8E, 0xC8, 0xC1, 0xDF, 0x25, 0xB1, 0x20, 0xA5, 0x46, 0x60, 0x4E, 0x9C, 0xFB,
            0xAA, 0xD3, 0x56, 0x51, 0x45, 0x7C, 0x55, 0x00, 0x07, 0xC9, 0x2B, 0x9D, 0x85, 0x9B, 0x09, 0xA0,
            0x8F, 0xAD, 0xB3, 0x0F, 0x63, 0xAB, 0x89, 0x4B, 0xD7, 0xA7, 0x15, 0x5A, 0x71, 0x66, 0x42, 0xBF,
            0x26, 0x4A, 0x6B, 0x98, 0xFA, 0xEA, 0x77, 0x53, 0xB2, 0x70, 0x05, 0x2C, 0xFD, 0x59, 0x3A, 0x86,
            0x7E, 0xCE, 0x06, 0xEB, 0x82, 0x78, 0x57, 0xC7, 0x8D, 0x43, 0xAF, 0xB4, 0x1C, 0xD4, 0x5B, 0xCD,
            0xE2, 0xE9, 0x27, 0x4F, 0xC3, 0x08, 0x72, 0x80, 0xCF, 0xB0, 0xEF, 0xF5, 0x28, 0x6D, 0xBE, 0x30,
            0x4D, 0x34, 0x92, 0xD5, 0x0E, 0x3C, 0x22, 0x32, 0xE5, 0xE4, 0xF9, 0x9F, 0xC2, 0xD1, 0x0A, 0x81,
            0x12, 0xE1, 0xEE, 0x91, 0x83, 0x76, 0xE3, 0x97, 0xE6, 0x61, 0x8A, 0x17, 0x79, 0xA4, 0xB7, 0xDC,
            0x90, 0x7A, 0x5C, 0x8C, 0x02, 0xA6, 0xCA, 0x69, 0xDE, 0x50, 0x1A, 0x11, 0x93, 0xB9, 0x52, 0x87,
            0x58, 0xFC, 0xED, 0x1D, 0x37, 0x49, 0x1B, 0x6A, 0xE0, 0x29, 0x33, 0x99, 0xBD, 0x6C, 0xD9, 0x94,
            0xF3, 0x40, 0x54, 0x6F, 0xF0, 0xC6, 0x73, 0xB8, 0xD6, 0x3E, 0x65, 0x18, 0x44, 0x1F, 0xDD, 0x67,
            0x10, 0xF1, 0x0C, 0x19, 0xEC, 0xAE, 0x03, 0xA1, 0x14, 0x7B, 0xA9, 0x0B, 0xFF, 0xF8, 0xA3, 0xC0,
            0xA2, 0x01, 0xF7, 0x2E, 0xBC, 0x24, 0x68, 0x75, 0x0D, 0xFE, 0xBA, 0x2F, 0xB5, 0xD0, 0xDA, 0x3D,
            0x14, 0x53, 0x0F, 0x56, 0xB3, 0xC8, 0x7A, 0x9C, 0xEB, 0x65, 0x48, 0x17, 0x16, 0x15, 0x9F, 0x02,
            0xCC, 0x54, 0x7C, 0x83, 0x00, 0x0D, 0x0C, 0x0B, 0xA2, 0x62, 0xA8, 0x76, 0xDB, 0xD9, 0xED, 0xC7,
            0xC5, 0xA4, 0xDC, 0xAC, 0x85, 0x74, 0xD6, 0xD0, 0xA7, 0x9B, 0xAE, 0x9A, 0x96, 0x71, 0x66, 0xC3,
            0x63, 0x99, 0xB8, 0xDD, 0x73, 0x92, 0x8E, 0x84, 0x7D, 0xA5, 0x5E, 0xD1, 0x5D, 0x93, 0xB1, 0x57,
            0x51, 0x50, 0x80, 0x89, 0x52, 0x94, 0x4F, 0x4E, 0x0A, 0x6B, 0xBC, 0x8D, 0x7F, 0x6E, 0x47, 0x46,
            0x41, 0x40, 0x44, 0x01, 0x11, 0xCB, 0x03, 0x3F, 0xF7, 0xF4, 0xE1, 0xA9, 0x8F, 0x3C, 0x3A, 0xF9,
            0xFB, 0xF0, 0x19, 0x30, 0x82, 0x09, 0x2E, 0xC9, 0x9D, 0xA0, 0x86, 0x49, 0xEE, 0x6F, 0x4D, 0x6D,
            0xC4, 0x2D, 0x81, 0x34, 0x25, 0x87, 0x1B, 0x88, 0xAA, 0xFC, 0x06, 0xA1, 0x12, 0x38, 0xFD, 0x4C,
            0x42, 0x72, 0x64, 0x13, 0x37, 0x24, 0x6A, 0x75, 0x77, 0x43, 0xFF, 0xE6, 0xB4, 0x4B, 0x36, 0x5C,
            0xE4, 0xD8, 0x35, 0x3D, 0x45, 0xB9, 0x2C, 0xEC, 0xB7, 0x31, 0x2B, 0x29, 0x07, 0x68, 0xA3, 0x0E,
            0x69, 0x7B, 0x18, 0x9E, 0x21, 0x39, 0xBE, 0x28, 0x1A, 0x5B, 0x78, 0xF5, 0x23, 0xCA, 0x2A, 0xB0,
            0xAF, 0x3E, 0xFE, 0x04, 0x8C, 0xE7, 0xE5, 0x98, 0x32, 0x95, 0xD3, 0xF6, 0x4A, 0xE8, 0xA6, 0xEA,
            0xE9, 0xF3, 0xD5, 0x2F, 0x70, 0x20, 0xF2, 0x1F, 0x05, 0x67, 0xAD, 0x55, 0x10, 0xCE, 0xCD, 0xE3,
            0x27, 0x3B, 0xDA, 0xBA, 0xD7, 0xC2, 0x26, 0xD4, 0x91, 0x1D, 0xD2, 0x1C, 0x22, 0x33, 0xF8, 0xFA,
            0xF1, 0x5A, 0xEF, 0xCF, 0x90, 0xB6, 0x8B, 0xB5, 0xBD, 0xC0, 0xBF, 0x08, 0x97, 0x1E, 0x6C, 0xE2,
            0x61, 0xE0, 0xC6, 0xC1, 0x59, 0xAB, 0xBB, 0x58, 0xDE, 0x5F, 0xDF, 0x60, 0x79, 0x7E, 0xB2, 0x8A,
            0x47, 0xF1, 0xB4, 0xE6, 0x0B, 0x6A, 0x72, 0x48, 0x85, 0x4E, 0x9E, 0xEB, 0xE2, 0xF8, 0x94, 0x53,
            0xE0, 0xBB, 0xA0, 0x02, 0xE8, 0x5A, 0x09, 0xAB, 0xDB, 0xE3, 0xBA, 0xC6, 0x7C, 0xC3, 0x10, 0xDD,
            0x39, 0x05, 0x96, 0x30, 0xF5, 0x37, 0x60, 0x82, 0x8C, 0xC9, 0x13, 0x4A, 0x6B, 0x1D, 0xF3, 0xFB,
            0x8F, 0x26, 0x97, 0xCA, 0x91, 0x17, 0x01, 0xC4, 0x32, 0x2D, 0x6E, 0x31, 0x95, 0xFF, 0xD9, 0x23,
            0xD1, 0x00, 0x5E, 0x79, 0xDC, 0x44, 0x3B, 0x1A, 0x28, 0xC5, 0x61, 0x57, 0x20, 0x90, 0x3D, 0x83,
            0xB9, 0x43, 0xBE, 0x67, 0xD2, 0x46, 0x42, 0x76, 0xC0, 0x6D, 0x5B, 0x7E, 0xB2, 0x0F, 0x16, 0x29,
            0x3C, 0xA9, 0x03, 0x54, 0x0D, 0xDA, 0x5D, 0xDF, 0xF6, 0xB7, 0xC7, 0x62, 0xCD, 0x8D, 0x06, 0xD3,
            0x69, 0x5C, 0x86, 0xD6, 0x14, 0xF7, 0xA5, 0x66, 0x75, 0xAC, 0xB1, 0xE9, 0x45, 0x21, 0x70, 0x0C,
            0x87, 0x9F, 0x74, 0xA4, 0x22, 0x4C, 0x6F, 0xBF, 0x1F, 0x56, 0xAA, 0x2E, 0xB3, 0x78, 0x33, 0x50,
            0xB0, 0xA3, 0x92, 0xBC, 0xCF, 0x19, 0x1C, 0xA7, 0x63, 0xCB, 0x1E, 0x4D, 0x3E, 0x4B, 0x1B, 0x9B,
            0x4F, 0xE7, 0xF0, 0xEE, 0xAD, 0x3A, 0xB5, 0x59, 0x04, 0xEA, 0x40, 0x55, 0x25, 0x51, 0xE5, 0x7A,
            0x89, 0x38, 0x68, 0x52, 0x7B, 0xFC, 0x27, 0xAE, 0xD7, 0xBD, 0xFA, 0x07, 0xF4, 0xCC, 0x8E, 0x5F,
            0xEF, 0x35, 0x9C, 0x84, 0x2B, 0x15, 0xD5, 0x77, 0x34, 0x49, 0xB6, 0x12, 0x0A, 0x7F, 0x71, 0x88,
            0xFD, 0x9D, 0x18, 0x41, 0x7D, 0x93, 0xD8, 0x58, 0x2C, 0xCE, 0xFE, 0x24, 0xAF, 0xDE, 0xB8, 0x36,
            0xC8, 0xA1, 0x80, 0xA6, 0x99, 0x98, 0xA8, 0x2F, 0x0E, 0x81, 0x65, 0x73, 0xE4, 0xC2, 0xA2, 0x8A,
            0xD4, 0xE1, 0x11, 0xD0, 0x08, 0x8B, 0x2A, 0xF2, 0xED, 0x9A, 0x64, 0x3F, 0xC1, 0x6C, 0xF9, 0xEC
        };
        /// <summary>
        /// Holds the last 256 bytes of StrongTable, starting at offset 512, as a separate array
        /// made by ToArray. Static initializers run in textual order, so this field must stay below
        /// StrongTable; above it, Skip would receive null and type initialization would fail.
        /// </summary>
        internal static byte[] CompressibleTable = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Skip(StrongTable, 512));
        internal static int g_iDictArrSize;
        private object imageReader;
        private object imageStream;
        private object segmentProvider;
        /// <summary>
        /// Most of the fields below are shared between this base and the subclasses. Those that
        /// this part reads or writes are described where they are used.
        /// </summary>
        private long lastRecordId;
        internal DataTable attachmentTable;
        private long lastOffset;
        private long calendarFoundCount;
        internal DataTable indexTable;
        /// <summary>
        /// Sets how many FileState slices ScanFile cuts the file into. ScanFile sets it to 1 before
        /// it reads it, so the whole file becomes one slice.
        /// </summary>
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
        /// <summary>
        /// m_iObjectsRead and m_iPrevPercentage track progress. m_iPrevPercentage is the last value
        /// reported, and raiseFolderFoundEvent only reports a value above it, so reported progress
        /// never goes back.
        /// </summary>
        protected int m_iTotalPossibleObjects;
        protected int m_iObjectsRead;
        protected short m_iPrevPercentage;
        /// <summary>
        /// Serves as the divisor in CalculatePercentage, while ProcessedCount is the count of
        /// folder events raised. When it is zero, CalculatePercentage returns 0 rather than
        /// dividing.
        /// </summary>
        internal int currentPageIndex;
        internal int ProcessedCount;
        internal LongTriple messageTree;
        internal LongTriple attachmentTree;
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
        /// <summary>
        /// Static, so setting Stop on any instance cancels folder reporting in all instances.
        /// raiseFolderFoundEvent checks it before each folder event and returns without visiting
        /// that folder's items or subfolders.
        /// </summary>
        internal static bool IsCancelled;
        internal string FilePath;
        internal string OriginalFilePath;
        protected string m_StrFileFormat;
        internal List<long> BlockOffsets;
        internal List<long> FileSizes;
        /// <summary>
        /// Index and descriptor nodes are held in three pairs of dictionaries keyed by a long, one
        /// pair per file layout: 32-bit, 64-bit and 2013.
        /// </summary>
        internal Dictionary<long, RecordBase> Index32BitNodes;
        internal Dictionary<long, ExtendedBlockHeader> Descriptor32BitNodes;
        internal Dictionary<long, ExtendedRecord> Index64BitNodes;
        internal Dictionary<long, ExtendedBlockHeader> Descriptor64BitNodes;
        internal Dictionary<long, ExtendedRecord> Index2013Nodes;
        internal Dictionary<long, ExtendedBlockHeader> Descriptor2013Nodes;
        private Dictionary<long, List<ExtendedBlockHeader>> childLeafMap;
        internal Dictionary<long, List<Blocks.Headers.BlockHeader>> attachmentListByOffset;
        private ArrayList pendingItems;
        private int errorCount;
        /// <summary>
        /// There is one logger for the type. ScanFile writes its elapsed times and record count
        /// through Logger.Error.
        /// </summary>
        internal static ILog Logger = LogManager.GetLogger(typeof(PSTReaderManager));
        private const string ReadDDStreamReaderError1 = " : image read failed, size ";
        private const string ReadDDStreamReaderError2 = ", image size ";
        protected DataTable m_dTblFolders;
        internal bool hasMessages;
        internal bool hasAttachments;
        internal bool hasFolders;
        internal bool hasContacts;
        internal Dictionary<long, RecordBase> nodeCacheByOffset;
        internal SegmentedCache<long, RecordBase> RecordIndex;
        /// <summary>
        /// Filled by AddSystemFolderNames. raiseFolderFoundEvent flags a converted folder as a
        /// system folder when its name exactly equals any entry.
        /// </summary>
        internal List<string> reportLines;
        internal Dictionary<long, ExtendedBlockHeader> leafByRecordId;
        internal Dictionary<int, ItemInfo> itemByTypeId;
        internal scanObject ScanState;

        /// <summary>
        /// Each of these private events is raised only when it has a subscriber.
        /// raiseFolderFoundEvent checks folderFound and folderItemsCompletion for null before it
        /// invokes them.
        /// </summary>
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
        /// Reads and writes the static IsCancelled flag, not per-instance state.
        /// </summary>
        public bool Stop
        {
            get { return PSTReaderManager.IsCancelled; }
            set { PSTReaderManager.IsCancelled = value; }
        }

        /// <summary>
        /// Aliases TotalLength. ScanFile divides this value by threadCount to size its slices, so
        /// it must be set before a scan.
        /// </summary>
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

        /// <summary>
        /// Signature for progress callbacks: a percentage and the file offset reached.
        /// </summary>
        public delegate void OnItemFound(int p_iPercent, long p_lOffset);

        public abstract event PSTReaderManager.OnItemFound ItemFound;

        /// <summary>
        /// Quick open, after the walk from the header roots: takes the file size from the source
        /// stream and reads the leaf pages the walk queued, as ScanFile does after its marker scan.
        /// </summary>
        internal void ProcessSourceStream(FileStream p_objStream)
        {
            // A null stream leaves the current fileSize unchanged; queued leaf pages are still
            // processed.
            if (p_objStream != null)
                fileSize = p_objStream.Length;
            ProcessPendingLeafNodes();
        }

        /// <summary>
        /// Parameter o is compared by its ending against two resource strings, and that comparison
        /// picks the scan path. Afterwards progress is fixed at 10 and the queued leaf nodes are
        /// read.
        /// </summary>
        internal void ScanFile(string o)
        {
            this.threadCount = 1;
            // The system folder names must be in reportLines before folder events are raised. Each
            // call adds them again, and duplicates do not affect the Exists check.
            AddSystemFolderNames();
            DateTime dateTime = DateTime.Now;
            // The first suffix is compared ignoring case; the second uses the default
            // culture-sensitive, case-sensitive comparison. A null or empty o always takes the
            // sliced path.
            if (!string.IsNullOrEmpty(
                    o) && (o.EndsWith(StringLookup.DecodeResourceString(20032),
                               StringComparison.OrdinalIgnoreCase) || o.EndsWith(
                               StringLookup.DecodeResourceString(20022))))
            {
                // The parameterless overload searches without a FileState slice.
                this.searchObjectsMarkerThread();
            }
            else
            {
                FileState[] array = new FileState[(int) this.threadCount];
                ManualResetEvent[] array2 = new ManualResetEvent[(int) this.threadCount];
                // Slice i starts at i*num and ends at Position+num. position and num2 advance
                // together, so Capacity holds the end offset, not a length. With threadCount 1 and
                // a 1000-byte file, num is 1000 and the single slice runs from 0 to 1000.
                long num = this.fileSize/(long) this.threadCount;
                long position = 0L;
                long num2 = 0L;
                for (int i = 0; i < (int) this.threadCount; i++, position += num, num2 += num)
                {
                    array[i] = new FileState();
                    array2[i] = new ManualResetEvent(false);
                    // Each slice gets its own unsignaled ManualResetEvent as DoneSignal.
                    array[i].DoneSignal = array2[i];
                    array[i].Capacity = num2 + num;
                    array[i].Attempts = 104857600;
                    array[i].Position = position;
                    // The search runs on the calling thread, one slice after another, so the
                    // timing logged next covers every slice.
                    searchObjectsMarkerThread(array[i]);
                }
            }
            Logger.Error(StringLookup.DecodeResourceString(27878) + (DateTime.Now - dateTime));
            // The marker search counts as the first 10 percent. Later folder reporting only raises
            // progress when it computes more than this.
            this.m_iPrevPercentage = 10;
            updateReaderPercentage(this.m_iPrevPercentage);
            dateTime = DateTime.Now;
            Logger.Error(StringLookup.DecodeResourceString(27918) + this.RecordIndex.Count);
            ProcessPendingLeafNodes();
            Logger.Error(StringLookup.DecodeResourceString(27938) + (DateTime.Now - dateTime));
        }

        /// <summary>
        /// Puts six resource-string names into reportLines. Any exception, such as reportLines
        /// being null, is swallowed, and names added before the failure stay.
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

        /// <summary>
        /// Turns a hex string into bytes, two characters per byte. Each character is upper-cased
        /// and offset by '0', then looked up in a 23-entry table: '0' to '9' give 0 to 9 and 'A' to
        /// 'F' (offsets 17 to 22) give 10 to 15. For "1f", 'F' gives 15, so the byte is 1&lt;&lt;4
        /// | 15 = 0x1F.
        /// </summary>
        internal byte[] HexToBytes(string o)
        {
            byte[] result = new byte[o.Length/2];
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
            // An odd-length string, or a character below '0' or above 'F' after upper-casing,
            // throws IndexOutOfRangeException, because the lookup uses an index. Characters
            // between '9' and 'A' find zero entries.
            while (i < o.Length)
            {
                result[num] = (byte) ((array[(int) char.ToUpper(o[i]) - 48] << 4) | array[(int) char.ToUpper(o[i + 1]) - 48]);
                i += 2;
                num++;
            }
            return result;
        }

        /// <summary>
        /// Counts zero bytes in a hex string; for example, "00AB00" gives 2. Null or empty input
        /// returns 0. If HexToBytes throws, the exception is swallowed before any counting, so
        /// malformed input also returns 0.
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
        /// Sets o to an item-type code from the string value that getItemValue writes into obj.
        /// Before any value is read, o is reset to 0, and 0 is the result on every path not matched
        /// below.
        /// </summary>
        internal void ResolveItemType(ref int o, ref PstFileIndex s, ref PstFileIndex.RecordLayout z)
        {
            string text = string.Empty;
            object obj = new object();
            o = 0;
            try
            {
                o = 0;
                this.getItemValue(ref s, ref z, ref obj);
                // The cast throws if the value is not a string, and Contains throws on null. Both
                // are caught below, leaving o at 0.
                text = (string) obj;
                // A value lacking this marker substring keeps code 0.
                if (!text.Contains(StringLookup.DecodeResourceString(28192)))
                {
                    return;
                }
                // Exact matches pick the code: 1, 2, 13, 3, 5 or 6. Two of the codes accept either
                // of two strings.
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
        /// Removes control characters from the start of the string only; inner and trailing ones
        /// stay. For "\t\nAB", num reaches 2, the tail is shifted left, and the first 2 characters
        /// are kept, giving "AB".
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
                    // When every character is a control character, num equals the length, the copy
                    // is skipped, and the result is an empty string.
                    if (num < array.Length)
                    {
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
        /// Converts one recovered folder, raises folderFound, optionally reads its items, and then
        /// recurses into its subfolders. Nothing happens unless IsInitialized is set and
        /// folderFound has a subscriber. p_iTotalObjectsCount is only passed down the recursion
        /// here.
        /// </summary>
        protected void raiseFolderFoundEvent(Folder p_objFolder, bool p_bReadFolderMails, ref uint p_iTotalObjectsCount,
            bool updatePercentage)
        {
            TORTEZA.SysMessagingItems.Folder folderItem = null;
            try
            {
                if (this.IsInitialized && this.folderFound != null)
                {
                    // CreateFolderObject returns null for a skipped folder. The event is then not
                    // raised, but the folder's items and subfolders are still visited below.
                    folderItem = this.CreateFolderObject(p_objFolder);
                    if (folderItem != null && this.reportLines.Exists(
                            delegate(string o) { return folderItem.name == o; }))
                    {
                        folderItem.m_isSystemFolder = true;
                    }
                    // Cancelling here skips this folder's event, its items and its whole subtree.
                    if (PSTReaderManager.IsCancelled)
                    {
                        return;
                    }
                    if (this.folderFound != null && folderItem != null)
                    {
                        this.folderFound(folderItem);
                        if (updatePercentage)
                        {
                            // ProcessedCount counts raised folder events. A new percentage is
                            // reported only when it rises, which keeps progress monotonic across
                            // the recursion.
                            this.ProcessedCount++;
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
                        // The count written to num3 is not used here. The completion event carries
                        // the folder's TotalRecoverableEmails instead.
                        this.FolderItemsFound(p_objFolder, out num3, updatePercentage,
                            this.scanOptions.m_objGetParams);
                        if (this.folderItemsCompletion != null && p_objFolder != null)
                        {
                            folderCompletion = new ClsFolderCompletion();
                            if (folderItem != null)
                            {
                                // A skipped folder has no converted object, so its completion
                                // event is sent without a folder ID.
                                folderCompletion.m_objFolderID = folderItem.m_objFolderID;
                            }
                            folderCompletion.m_uiFolderItemsCnt = (uint) p_objFolder.TotalRecoverableEmails;
                            this.folderItemsCompletion(folderCompletion);
                        }
                    }
                    // Only the first TotalRecoverableSubfolders entries of subFolderArray are
                    // visited; null entries are passed over.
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

        /// <summary>
        /// Maps folder reporting onto 40 to 100: 40 + ProcessedCount*60/currentPageIndex with
        /// integer division. For example, 5 processed of 20 gives 40 + 300/20 = 55. It reaches 100
        /// when ProcessedCount equals currentPageIndex.
        /// </summary>
        private int CalculatePercentage()
        {
            int num = 0;
            if (this.currentPageIndex != 0)
            {
                num = 40 + this.ProcessedCount * 60 / this.currentPageIndex;
            }
            return num;
        }

        /// <summary>
        /// Builds the messaging-layer folder from a recovered Folder. Parent and folder IDs are
        /// turned into strings, and one special ID string decides re-parenting or skipping.
        /// </summary>
        private TORTEZA.SysMessagingItems.Folder CreateFolderObject(Folder o)
        {
            string text = Convert.ToString(o.ParentID);
            string text2 = Convert.ToString(o.FolderID);
            string genericFolderID = this.getGenericFolderID(o.FolderID);
            // When system folders are skipped, a folder whose parent has the special ID is
            // attached to the mailbox ID instead, and the folder with that ID itself is dropped by
            // returning null.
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
            // Three character sequences in the name are replaced, in this order, before the folder
            // is created.
            string name = o.Name.Replace(StringLookup.DecodeResourceString(28382), StringLookup.DecodeResourceString(20118))
                .Replace(StringLookup.DecodeResourceString(28392), StringLookup.DecodeResourceString(20124))
                .Replace(StringLookup.DecodeResourceString(28402), StringLookup.DecodeResourceString(20072));
            TORTEZA.SysMessagingItems.Folder folder = new TORTEZA.SysMessagingItems.Folder(folderID, this.BasePath, text, name);
            if (folder != null && folder.m_objFolderID != null && folder.m_objFolderID.m_strFolderID != null)
            {
                // This sets the system flag from the folder ID. raiseFolderFoundEvent can still
                // set it to true afterwards when the name matches reportLines.
                folder.m_isSystemFolder = this.IsAllowedName(folder.m_objFolderID.m_strFolderID);
            }
            this.SetFolderType(o, folder);
            if (!string.IsNullOrEmpty(o.AbsolutePath))
            {
                folder.m_folderPath = this.BuildFolderPath(o.AbsolutePath);
            }
            // The item count is copied only when positive, so zero or negative totals keep the
            // Folder constructor's default.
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

        /// <summary>
        /// ScanFile calls this overload with a FileState that holds the slice's Position, end
        /// offset in Capacity, Attempts and DoneSignal.
        /// </summary>
        internal abstract void searchObjectsMarkerThread(object param);

        /// <summary>
        /// ScanFile calls this overload when its argument ends with one of the two matched
        /// suffixes.
        /// </summary>
        internal abstract void searchObjectsMarkerThread();

        internal abstract bool ValidateNode(RecordBase p_objNode, long p_lngId);

        internal abstract RecordBase GetMatchingIndexNodeRec(long p_lId, int itemCnt, byte[] p_bytArrNode);

        internal abstract bool recoverItem(ExtendedBlockHeader p_contactObj,
            ref DataRow p_dataRowObj, out DataTable p_allAttachments, out DataTable p_allRecipient,
            ref int p_iMailItemType, AttachFilterOptions p_oAttachFilter);

        internal abstract bool recoverItem(ExtendedBlockHeader p_contactObj,
            ref DataRow p_dataRowObj, out DataTable p_allAttachments, out DataTable p_allRecipient,
            ref int p_iMailItemType, AttachFilterOptions p_oAttachFilter, GetParams p_objParams);

        internal abstract bool getItemNameFrmItemType(int p_iItemID, ref string p_strRet);

        internal abstract bool readDescLeafNode(Records.FileBlock.BlockHeader p_DNode,
            BinaryReader p_binReader);

        internal abstract bool readDescLeafNode(Records.FileBlock.BlockHeader p_DNode, int shRecCnt);

        internal abstract bool readIndexLeafNode(ChunkHeader p_INode,
            BinaryReader p_binReader);

        internal abstract bool SearchRecord(long p_lngRecordId, LongTriple p_brefBTree);

        /// <summary>
        /// ResolveItemType relies on this writing a string into p_Value. Any other type leaves the
        /// item code at 0.
        /// </summary>
        internal abstract void getItemValue(ref PstFileIndex p_contItemObj,
            ref PstFileIndex.RecordLayout p_data, ref object p_Value);

        internal abstract bool validatePageTrailer(RecordBase nodeToValidate, long p_lID);
    }
}

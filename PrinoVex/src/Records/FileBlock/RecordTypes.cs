/*
 * Declares plain data holders and enumerations across several namespaces, most of them marked
 * serializable; none has methods, so nothing here validates, orders or pairs fields, and those
 * rules live with whatever code fills and reads these values.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;

namespace Records.FileBlock
{
    /// <summary>
    /// Being a struct, an assignment copies every field, but Entries and Data are references, so
    /// the copy shares the same list and byte array.
    /// </summary>
    [Serializable]


    internal struct BlockHeader
    {

        internal long Offset;

        internal int Flags;

        internal int Count;

        internal int Length;

        /// <summary>
        /// ArrayList is untyped, so items come back as object and need a cast; the field starts as
        /// null.
        /// </summary>
        internal ArrayList Entries;

        /// <summary>
        /// The attribute matters only for interop marshalling, where the array is laid out inline
        /// as a fixed 512-byte block; managed code and serialization ignore it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]

        internal byte[] Data;
    }
}
namespace Records.ItemRecord
{
    [Serializable]
    internal struct ItemInfo
    {
        internal int Id;

        internal int Kind;

        internal int Size;

        internal int Status;

        internal string Label;
    }
}
namespace Formats
{
    [Serializable]
    internal enum BitFormat
    {
        _32BitFormat = 1,

        /// <summary>
        /// Implicitly numbered from the previous member: this is 2 and Format2013Bit is 3;
        /// Format32_0f likewise follows 14 to become 15.
        /// </summary>
        _64BitFormat,

        Format2013Bit,
        Format32_0e = 14,
        Format32_0f,
        Format64_15 = 21,
        Format64_17 = 23
    }
}
namespace Records.Offsets
{
    /// <summary>
    /// With no access modifier, this struct is internal, though its fields are public.
    /// </summary>
    struct UIntQuad
    {
        public uint ValueA;

        public uint ValueB;

        public uint ValueC;

        public uint ValueD;
    };
}
namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Possible scan types.
    /// </summary>
    [Serializable]
    public enum ScanType
    {

        /// <summary>
        /// As 0, ADVANCED is what an uninitialized ScanType field holds.
        /// </summary>
        ADVANCED = 0,

        QUICK = 1

    }
    /// <summary>
    /// Possible data file formats types.
    /// </summary>

    [Serializable]
    public enum SaveAs
    {
        /// <summary>
        /// Numbering starts at 1, so default(SaveAs), which is 0, matches no named member.
        /// </summary>
        PST = 1,
        CSV = 2,
        VCard = 3,
    }

    /// <summary>
    /// Possible data file header types.
    /// </summary>

    [Serializable]
    public enum HeaderFileType
    {
        /// <summary>
        /// These numbers equal BitFormat's Format32_0e, Format32_0f, Format64_15 and Format64_17,
        /// so a cast between the two enums keeps the value.
        /// </summary>
        ANSI_1 = 14,
        ANSI_2 = 15,
        UNICODE_1 = 21,
        UNICODE_2 = 23,
        UNICODE_3 = 36,
        UNICODE_4 = 35
    }


    /// <summary>
    /// Advanced settings.
    /// </summary>
    
    [Serializable]
    public struct AdvSettings
    {

        public int iPSTFormat;

        public int iInstalledOutlookVersion;

        /// <summary>
        ///  Possible scan types that can be used when creating AdvSettings structure.
        /// </summary>
        public int iScanType;

        public int iEncryptionType;

        public int iBufferSize;

        public int iSplitSize;

        public string strTempDirPath;

    }

    /// <summary>
    /// A user defined property as a name and value pair.
    /// </summary>
    [Serializable]
    public struct UDefProp
    {
        public string name;

        public string value;
    }

    /// <summary>
    /// Possible Outlook bitness formats.
    /// </summary>
    
    public enum OUTLOOK_BITNESS
    {
        x86 = 0,
        x64 = 1
    }
    /// <summary>
    /// Possible mail item types.
    /// </summary>

    [Serializable]
    public enum MailItemType
    {
        /// <summary>
        /// Invalid takes 0 and is the default; the rest count up to Journal at 13.
        /// </summary>
        Invalid,
        Contact,
        Appointment,
        DistList,
        Note,
        StickyNote,
        Task,
        MessageManager,
        MicrosoftMigrationStatus,
        RuleOrganizer,
        RuleMessage,
        ExtendedRuleMessage,
        ConfigurationRssRule,
        Journal,
    }
}
namespace Records.FileHandle
{
    /// <summary>
    /// Holds a FileStream and a ManualResetEvent, both disposable; copies of this struct share
    /// those objects.
    /// </summary>
    internal struct FileState
    {
        internal long Position;

        internal long Capacity;

        internal int Attempts;

        internal FileStream Stream;

        internal ManualResetEvent DoneSignal;
    }
}
namespace Records.Timing
{
    [Serializable]


    internal struct LongTriple
    {

        internal long FirstValue;

        internal long SecondValue;

        internal long ThirdValue;
    }
}
namespace PstProperties
{
    [Serializable]


    internal struct LongQuad
    {
        internal long Start;

        internal long End;

        internal long Step;

        internal long Limit;
    }
}
namespace Records.Counters
{
    [Serializable]


    internal struct LongTriad
    {
        internal long First;

        internal long Second;

        internal long Third;
    }
}
namespace Records.Chunk
{
    /// <summary>
    /// Same field types in the same order as BlockHeader, with the same 512-byte marshalling size
    /// on Buffer.
    /// </summary>
    [Serializable]


    internal struct ChunkHeader
    {
        internal long Timestamp;
        internal int Flags;

        internal int Count;

        internal int EntryCount;

        internal ArrayList Items;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]

        internal byte[] Buffer;
    }
}

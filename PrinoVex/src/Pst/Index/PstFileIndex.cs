/*
 * Serializable container for what is gathered about one PST file: header numbers, a nested Huffman
 * table, ArrayLists of blocks and of each item kind, dictionaries keyed by long, and DataTables
 * for folders, messages and attachments. Nothing is computed here. The parameterless constructor
 * leaves every field at its default, so every list, table, dictionary and the table object stay
 * null until a caller creates them.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Pst.Index
{
    [Serializable]
    class PstFileIndex
    {
        internal int HeaderSize;
        internal int RecordCount;
        internal int PageSize;
        internal long FileOffset;
        internal int Flags;
        internal int Checksum;
        internal int Level;
        internal int Depth;
        internal long TotalBytes;
        internal HuffmanTable Huffman;
        internal ArrayList DataBlocks;
        internal ArrayList BlockMaps;
        internal ArrayList BlockEntries;

        internal ArrayList Attachments;

        internal ArrayList Folders;

        internal ColumnFlags PrimaryFlags;

        internal ArrayList Messages;
        internal ArrayList Contacts;
        internal ArrayList Tasks;
        internal ArrayList Journals;
        internal ArrayList Notes;
        internal ArrayList Appointments;

        /// <summary>
        /// Values are ExtendedBlockHeader, so each entry carries a checksum along with the block
        /// ids and items.
        /// </summary>
        internal Dictionary<long, Blocks.Extended.ExtendedBlockHeader> BlockIndex;
        internal DataTable FolderTable;
        internal DataTable MessageTable;
        internal DataTable AttachmentTable;
        /// <summary>
        /// Each OwnedBlob points back to a PstFileIndex through Owner, so serializing this graph
        /// follows those back references; BinaryFormatter records each object once, so the cycles
        /// are handled.
        /// </summary>
        internal Dictionary<long, OwnedBlob> OwnedBlobIndex;
        internal TORTEZA.MailExaminerCommon.AttachFilterOptions FilterOptions;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PstFileIndex()
        {
        }
        /// <summary>
        /// Plain data holder; Codes stays null until it is assigned.
        /// </summary>
        [Serializable]
        internal class HuffmanTable
        {
            internal byte Kind;
            internal byte Mode;
            internal Int16[] Codes;
            internal int Bits;
            internal int MaxCode;
            internal int MinCode;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public HuffmanTable()
            {
            }
        }

        /// <summary>
        /// Payload is a reference, so copying this struct shares the same byte array between the
        /// copies.
        /// </summary>
        [Serializable]
        internal struct BlockDescriptor
        {
            internal int Left;
            internal Int16 Right;
            internal byte[] Payload;
        }

        internal struct ColumnFlags
        {
            internal byte Type;
            internal byte KeySize;
            internal byte EntrySize;
            internal byte IndexLevels;
            internal int RootId;
        }

        /// <summary>
        /// Tag is typed as object, so serializing a layout requires whatever is stored in Tag to be
        /// serializable as well.
        /// </summary>
        [Serializable]
        internal struct RecordLayout
        {
            internal Int16 Width;
            internal Int16 Height;
            internal Int16 Depth;
            internal int Offset;
            internal Int16 Format;
            internal long Length;
            internal int Alignment;
            internal object Tag;
        }

        /// <summary>
        /// Pairs a byte array with the index that owns it.
        /// </summary>
        [Serializable]
        internal class OwnedBlob
        {
            internal PstFileIndex Owner;
            internal byte[] Data;
        }
        
        [Serializable]
        internal struct GeometryRecord
        {
            internal Int16 OriginX;
            internal Int16 OriginY;
            internal Int16 Scale;
            internal byte Opacity;
            internal byte Shape;
        }
        /// <summary>
        /// Copying this struct copies the four bounds but shares the Children list.
        /// </summary>
        [Serializable]
        internal struct NodeRange
        {
            internal Int16 Left;
            internal Int16 Top;
            internal Int16 Right;
            internal Int16 Bottom;
            internal ArrayList Children;
        }
    }
}

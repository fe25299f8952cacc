/*
 * Turns a property table held in an index's byte blocks into rows of typed cells, and then turns
 * single records into display values. LoadPropertyTable reads a table header, its column
 * definitions and a second header from index.DataBlocks, positioned by the offset lists in
 * index.BlockMaps. It then slices each row's cells out of a row buffer into index.Folders and
 * stores the buffer's block and entry in index.Depth and index.Level. ReadRecordList reads fixed
 * 8-byte records from that same location into index.Tasks, so it relies on LoadPropertyTable
 * having set them first. getItemValue switches on a record's type code, either formatting its
 * inline Offset or calling readers that locate the value through ResolveValueLocation. Exceptions
 * are caught, logged through Logger.Fatal and reported as false or a default value.
 */
using System;
using System.Collections;
using System.Linq;
using System.IO;
using System.Runtime.CompilerServices;
using Pst.Index;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader2013 : PSTReaderManager
    {
        #region buildItemStructure2013

        /// <summary>
        /// Builds index.Folders as a list of rows, each row a list of BlockDescriptor cells, and
        /// returns true on success. Each id passed to SplitItemId yields a block index into
        /// DataBlocks and an entry index into that block's Children list. The Children value is a
        /// byte offset, and the gap to the next Children value is the entry's length. Returns false
        /// on a wrong header tag, when the row buffer cannot be found, or on any exception. Returns
        /// true with Folders untouched when the table has no row buffer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadPropertyTable(ref PstFileIndex index)
        {
            int length = 0;
            int start = 0;
            int end = 0;
            int headerBlock = 0;
            int headerEntry = 0;
            int valueId = 0;
            int blockIndex = 0;
            int entryIndex = 0;
            int rowCount = 0;
            int tableBlock = 0;
            int tableEntry = 0;
            // data, stream and reader are reused in turn for the table header, the second header
            // and finally the row buffer; valueStream and valueReader serve only the per-cell id
            // lookups.
            byte[] data = null;
            System.IO.Stream stream = null;
            System.IO.BinaryReader reader = null;

            System.IO.Stream valueStream = null;
            System.IO.BinaryReader valueReader = null;
            try
            {
                ArrayList rows;

                // Only an index whose RecordCount equals this value is parsed. For any other count
                // data stays null, the MemoryStream constructor below throws ArgumentNullException
                // and the catch returns false.
                if (index.RecordCount == 31980)
                {
                    tableBlock = 0;
                    tableEntry = 0;
                    // PageSize is used as the id of the table header, and the block and entry it
                    // yields are bounded below against DataBlocks, BlockMaps and the block's
                    // Children before any read.
                    SplitItemId(index.PageSize, ref tableBlock, ref tableEntry);

                    start = 0;
                    end = 0;
                    length = 0;
                    if (tableBlock >= 0 && tableBlock < index.DataBlocks.Count && tableBlock < index.BlockMaps.Count)
                    {
                        if (tableEntry >= 0 && tableEntry < ((PstFileIndex.NodeRange)index.BlockMaps[tableBlock]).Children.Count)
                        {
                            data = index.DataBlocks[tableBlock] as byte[];
                            stream = new System.IO.MemoryStream(data);
                            reader = new System.IO.BinaryReader(stream);

                            //table header
                            index.Huffman = new PstFileIndex.HuffmanTable();
                            // The header is 22 bytes read in order from the entry's start offset:
                            // a tag byte, a column count byte, four 16-bit values, then three
                            // 32-bit values.
                            PstFileIndex.HuffmanTable header = index.Huffman;
                            stream.Position = (int)((PstFileIndex.NodeRange)index.BlockMaps[tableBlock]).Children[tableEntry];
                            header.Kind = reader.ReadByte();
                            header.Mode = reader.ReadByte();
                            // Codes[2] is used below as the highest accepted column offset and
                            // Codes[3] as the row width in bytes.
                            header.Codes = new short[4];
                            header.Codes[0] = reader.ReadInt16();
                            header.Codes[1] = reader.ReadInt16();
                            header.Codes[2] = reader.ReadInt16();
                            header.Codes[3] = reader.ReadInt16();
                            // Bits locates the second header read below, and MaxCode locates the
                            // row buffer, with 0 meaning there are no rows.
                            header.Bits = reader.ReadInt32();
                            header.MaxCode = reader.ReadInt32();
                            header.MinCode = reader.ReadInt32();
                            // Any tag other than 124 rejects the table before its columns are
                            // read.
                            if (header.Kind != 124)
                                return false;

                            //column definitions
                            index.Attachments = new ArrayList();
                            // Column definitions follow the header directly, one 8-byte entry
                            // each, with Mode giving their count; Attachments is replaced, so
                            // columns from an earlier call are dropped.
                            ArrayList columns = index.Attachments;
                            for (int i = 0; i < header.Mode; i++)
                            {
                                PstFileIndex.GeometryRecord column;
                                column = new PstFileIndex.GeometryRecord();
                                // OriginX and OriginY are copied into each cell's Left and Right,
                                // OriginX being the type code the row loop switches on; Scale is
                                // the cell's byte offset within a row and Opacity the number of
                                // bytes read for it.
                                column.OriginX = reader.ReadInt16();
                                column.OriginY = reader.ReadInt16();
                                column.Scale = reader.ReadInt16();
                                column.Opacity = reader.ReadByte();
                                column.Shape = reader.ReadByte();
                                // A column whose offset exceeds Codes[2] is dropped, but its 8
                                // bytes were already consumed, so the reader stays aligned on the
                                // next definition.
                                if (column.Scale > header.Codes[2])
                                    continue;
                                columns.Add(column);
                            }

                            // The second header is found the same way from Bits; if its block or
                            // entry is out of range nothing is read, and the Type check below sees
                            // the value PrimaryFlags held before the call.
                            SplitItemId(header.Bits, ref headerBlock, ref headerEntry);
                            if (headerBlock >= 0 && headerBlock < index.DataBlocks.Count)
                            {
                                if (headerEntry >= 0 && headerEntry < ((PstFileIndex.NodeRange)index.BlockMaps[headerBlock]).Children.Count)
                                {
                                    data = index.DataBlocks[headerBlock] as byte[];
                                    stream = new System.IO.MemoryStream(data);
                                    reader = new System.IO.BinaryReader(stream);

                                    stream.Position = (int)((PstFileIndex.NodeRange)index.BlockMaps[headerBlock]).Children[headerEntry];
                                    index.PrimaryFlags.Type = reader.ReadByte();
                                    index.PrimaryFlags.KeySize = reader.ReadByte();
                                    index.PrimaryFlags.EntrySize = reader.ReadByte();
                                    index.PrimaryFlags.IndexLevels = reader.ReadByte();
                                    index.PrimaryFlags.RootId = reader.ReadInt32();
                                }
                            }
                            // A second header tag other than 181 rejects the table.
                            if (index.PrimaryFlags.Type != 181)
                                return false;

                            length = 0;
                            start = 0;
                            end = 0;

                            // data is cleared so that only a successful row-buffer lookup below
                            // sets it; if the entry check fails it stays null, the MemoryStream
                            // constructor throws and the catch returns false.
                            data = null;
                            stream = null;
                            reader = null;

                            // A table without a row buffer id counts as valid but empty; this
                            // returns before Depth, Level and Folders are changed.
                            if (index.Huffman.MaxCode == 0)
                                return true;


                            // Depth and Level keep the block and entry of the row buffer, and
                            // ReadRecordList later reads its records from this same location.
                            SplitItemId(index.Huffman.MaxCode, ref index.Depth, ref index.Level);

                            // When the low five bits of the id are all set, the row buffer is
                            // taken from OwnedBlobIndex, looked up under the whole id, instead of
                            // from a data block; a missing blob fails the table.
                            if ((index.Huffman.MaxCode & 0x1F) == 0x1F)
                            {
                                PstFileIndex.OwnedBlob blob;
                                if (index.OwnedBlobIndex.TryGetValue(index.Huffman.MaxCode, out blob))
                                {
                                    data = blob.Data;
                                }
                                else
                                    return false;
                            }

                            else if ((index.Huffman.MaxCode & 0x1F) != 0x1F && index.Depth >= 0 && index.Depth < index.DataBlocks.Count && index.Depth < index.BlockMaps.Count)
                            {
                                if (index.Level >= 0 && index.Level < ((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children.Count)
                                {
                                    //get id length

                                    length = 0;
                                    start = 0;
                                    end = 0;
                                    // The buffer spans from its entry's offset to the next entry's
                                    // offset; for example Children values 40 and 160 give a
                                    // 120-byte buffer. For the block's last entry end stays 0,
                                    // length is negative and the method returns false.
                                    start = (int)((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children[index.Level];
                                    if (index.Level + 1 < ((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children.Count)
                                        end = (int)((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children[index.Level + 1];
                                    length = end - start;
                                    // Empty slices and slices running past the block are rejected,
                                    // so Array.Copy stays within the block.
                                    if (length <= 0 || start + length > (index.DataBlocks[index.Depth] as byte[]).Length)
                                        return false;

                                    // The slice is copied into its own array so that the row
                                    // stream below starts at the buffer's first byte and cell
                                    // offsets are relative to it.
                                    data = new byte[length];
                                    Array.Copy(index.DataBlocks[index.Depth] as byte[], start, data, 0, length);

                                }
                            }
                            //id not recognized..
                            else
                                return false;
                        }
                    }

                }
                #region
                // An empty blob from OwnedBlobIndex is rejected here.
                if (data != null && data.Length == 0)
                    return false;
                stream = new System.IO.MemoryStream(data);
                reader = new System.IO.BinaryReader(stream);

                // Codes[3] is the row width: a 120-byte buffer with 24-byte rows gives 5 rows, and
                // trailing bytes shorter than a row are ignored. A width of 0 throws
                // DivideByZeroException, which the catch turns into false.
                rowCount = data.Length / index.Huffman.Codes[3];
                index.Folders = new ArrayList();
                rows = index.Folders;
                for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                {
                    ArrayList row = new ArrayList();
                    // Cells follow the order of the accepted column definitions, and each is
                    // positioned by its own seek, so the reader's position after one cell does not
                    // affect the next.
                    foreach (PstFileIndex.GeometryRecord definition in index.Attachments)
                    {
                        // The cell starts at the row's start plus the column offset; for example
                        // offset 8 in row 2 with 24-byte rows seeks to 2 * 24 + 8 = 56.
                        stream.Seek(definition.Scale + rowIndex * index.Huffman.Codes[3], System.IO.SeekOrigin.Begin);

                        PstFileIndex.BlockDescriptor cell;
                        cell = new PstFileIndex.BlockDescriptor();
                        cell.Left = definition.OriginX;
                        cell.Right = definition.OriginY;
                        cell.Payload = new byte[0];


                        // A column of width 0 adds no cell at all, so a row can hold fewer cells
                        // than there are columns.
                        if (definition.Opacity <= 0)
                            continue;
                        // These are the variable-size type codes that getItemValue reads as
                        // binary, strings, GUIDs or multi-values (30 is 0x1E, 258 is 0x102, 4354
                        // is 0x1102). The first four inline bytes are an id, and when its block
                        // and entry are in range the payload is replaced by the slice it refers
                        // to. Otherwise the inline bytes stay as the payload. A width below 4
                        // makes BitConverter.ToInt32 throw, which fails the whole table.
                        if (!(cell.Left != 13 && cell.Left != 30 && cell.Left != 31 && cell.Left != 72 && cell.Left != 258 && cell.Left != 4099 && cell.Left != 4102 && cell.Left != 4126) || cell.Left == 4354)
                        {
                            blockIndex = 0;
                            entryIndex = 0;

                            cell.Payload = reader.ReadBytes(definition.Opacity);
                            valueId = BitConverter.ToInt32(cell.Payload, 0);
                            SplitItemId(valueId, ref blockIndex, ref entryIndex);

                            if (blockIndex >= 0 && blockIndex < index.DataBlocks.Count && blockIndex < index.BlockMaps.Count)
                            {
                                valueStream = new System.IO.MemoryStream(index.DataBlocks[blockIndex] as byte[]);
                                valueReader = new System.IO.BinaryReader(valueStream);
                                if (entryIndex >= 0 && entryIndex < ((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children.Count)
                                {
                                    start = (int)((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children[entryIndex];
                                    // Children holds the end offset after the last entry, so
                                    // Children[entryIndex + 1] exists for every entry of the block;
                                    // only an id past the last entry throws, through the catch.
                                    end = (int)((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children[entryIndex + 1];
                                    length = end - start;
                                    valueStream.Seek(start, System.IO.SeekOrigin.Begin);
                                    cell.Payload = valueReader.ReadBytes(length);
                                }
                            }

                        }
                        else if (!(cell.Left != 2 && cell.Left != 3 && cell.Left != 4 && cell.Left != 5 && cell.Left != 6 && cell.Left != 7 && cell.Left != 10 && cell.Left != 11 && cell.Left != 20) || cell.Left == 64)
                        {
                            // Fixed-size type codes keep their inline bytes as the payload; only a
                            // width above 8 is taken to hold an id, which is then resolved exactly
                            // as in the branch above.
                            cell.Payload = reader.ReadBytes(definition.Opacity);
                            if (definition.Opacity > 8)
                            {
                                blockIndex = 0;
                                entryIndex = 0;
                                valueId = BitConverter.ToInt32(cell.Payload, 0);
                                SplitItemId(valueId, ref blockIndex, ref entryIndex);

                                if (blockIndex >= 0 && blockIndex < index.DataBlocks.Count && blockIndex < index.BlockMaps.Count)
                                {
                                    valueStream = new System.IO.MemoryStream(index.DataBlocks[blockIndex] as byte[]);
                                    valueReader = new System.IO.BinaryReader(valueStream);
                                    if (entryIndex >= 0 && entryIndex < ((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children.Count)
                                    {
                                        start = (int)((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children[entryIndex];
                                        end = (int)((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children[entryIndex + 1];
                                        length = end - start;
                                        valueStream.Seek(start, System.IO.SeekOrigin.Begin);
                                        cell.Payload = valueReader.ReadBytes(length);
                                    }
                                }
                            }
                        }
                        // Cells whose type code is in neither list are still added, with the empty
                        // payload set above.
                        row.Add(cell);
                    }
                    // A row is added even when every one of its cells was skipped.
                    rows.Add(row);
                }

                return true;
                #endregion
            }
            catch (Exception e)
            {
                // Any exception, such as a read past the end of malformed data, is logged with its
                // stack trace and reported as false, leaving the index fields set so far in place.
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Reads the records stored at the location LoadPropertyTable left in index.Depth and
        /// index.Level into a fresh index.Tasks list. Each record whose Height is 26 goes to
        /// ResolveItemType, which may change itemType. Returns false if Depth is out of range or on
        /// an exception. Level must be above 0, so entry 0 counts as out of range; in that case it
        /// returns true without touching Tasks or itemType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadRecordList(ref int itemType, ref PstFileIndex index)
        {
            int recordCount = 0;
            int start = 0;
            int end = 0;
            byte[] data = null;
            System.IO.Stream stream = null;
            System.IO.BinaryReader reader = null;
            try
            {
                if (index.Depth >= 0 && index.Depth < index.DataBlocks.Count && index.Depth < index.BlockMaps.Count)
                {
                    if (index.Level > 0 && index.Level < ((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children.Count)
                    {
                        data = index.DataBlocks[index.Depth] as byte[];
                        stream = new System.IO.MemoryStream(data);
                        reader = new System.IO.BinaryReader(stream);

                        recordCount = 0;
                        start = 0;
                        end = 0;

                        // The reader starts at the entry's offset and reads the records back to
                        // back from there.
                        stream.Position = (int)((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children[index.Level];
                        start = (int)((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children[index.Level];
                        if (index.Level + 1 < ((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children.Count)
                            end = (int)((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children[index.Level + 1];

                        // Each record is 2+2+4 bytes, so a 40-byte entry gives 5 records; for
                        // an id past the last entry, end stays 0 and the count is negative, so no
                        // records are read.
                        recordCount = (end - start) / 8;
                        // Tasks is replaced and itemType reset to 0 on every call that reaches the
                        // records, so ResolveItemType always starts from 0.
                        index.Tasks = new ArrayList();
                        itemType = 0;
                        for (int i = 0; i < recordCount; i++)
                        {
                            PstFileIndex.RecordLayout record;
                            record = new PstFileIndex.RecordLayout();
                            // Width holds the record's position in the list rather than data from
                            // the block; Height, Depth and Offset are then read in that order, and
                            // getItemValue later switches on Depth.
                            record.Width = (short)(i & 0xFFFF);
                            record.Height = (short)(reader.ReadInt16() & 0xFFFF);
                            record.Depth = (short)(reader.ReadInt16() & 0xFFFF);
                            record.Offset = (int)(reader.ReadInt32() & 0xFFFFFFFF);
                            index.Tasks.Add(record);

                            if (record.Height == 26)
                            {
                                ResolveItemType(ref itemType, ref index, ref record);
                            }
                        }


                    }
                }
                else
                    return false;
                return true;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                return false;
            }
        }
        #endregion

        #region Get Item Value

        /// <summary>
        /// Converts one record into a display value, with p_data.Depth selecting the type. For
        /// codes 0x2, 0x3, 0xA and 0xB the value sits in Offset itself; other codes go to readers
        /// that find the value in the index. Most types give a string, and binary types 0x102 and
        /// 0xD give a byte array. An unmatched code leaves p_Value null, and an exception sets it
        /// to an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void getItemValue(ref PstFileIndex p_contItemObj, ref PstFileIndex.RecordLayout p_data, ref object p_Value)
        {
            string data = string.Empty;
            p_Value = null;
            try
            {
                // For these integer types Offset is formatted directly, without any lookup.
                if (p_data.Depth == 0x0002)
                    p_Value = p_data.Offset.ToString();
                else if (p_data.Depth == 0x0003)
                    p_Value = p_data.Offset.ToString();
                else if (p_data.Depth == 0x0004)
                {
                    ReadFloatValue(ref p_contItemObj, ref p_data, ref data);
                    p_Value = data;
                }
                else if (p_data.Depth == 0x0005)
                {
                    ReadDoubleValue(ref p_contItemObj, ref p_data, ref data);
                    p_Value = data;
                }
                else if (p_data.Depth == 0x0006)
                {
                    ReadInt64Value(ref p_contItemObj, ref p_data, ref data);
                    p_Value = data;
                }
                else if (p_data.Depth == 0x0007)
                {
                    ReadDateValue(ref p_contItemObj, ref p_data, ref data);
                    p_Value = data;
                }
                else if (p_data.Depth == 0x000A)
                    p_Value = p_data.Offset.ToString();
                else if (p_data.Depth == 0x000B)
                {
                    // Only the lowest bit decides the boolean; for example Offset 3 gives True and
                    // 2 gives False.
                    if ((p_data.Offset & 0x1) == 1)
                        data = "True";
                    else
                        data = "False";
                    p_Value = data;
                }
                else if (p_data.Depth == 0x0014)
                {
                    ReadUInt64Value(ref p_contItemObj, ref p_data, ref data);
                    p_Value = data;
                }
                else if (p_data.Depth == 0x001E)
                {
                    ReadAnsiString(ref p_contItemObj, ref p_data, ref data);
                    // Trailing NUL characters are trimmed from the decoded text, so terminator
                    // padding does not reach the caller.
                    data = data.TrimEnd(new char[] { '\0' });

                    p_Value = data;
                }
                else if (p_data.Depth == 0x001F)
                {

                    ReadUnicodeString(ref p_contItemObj, ref p_data, ref data);
                    data = data.TrimEnd(new char[] { '\0' });
                    p_Value = data;
                }
                else if (p_data.Depth == 0x0040)
                {
                    ReadFileTime(ref p_contItemObj, ref p_data, ref data);
                    p_Value = data;
                }
                else if (p_data.Depth == 0x0048)
                {
                    ReadGuid(ref p_contItemObj, ref p_data, ref data);
                    p_Value = data;
                }
                else if (p_data.Depth == 0x0102 || p_data.Depth == 0x000D)
                {
                    byte[] str = new byte[0];
                    ReadBytes(ref p_contItemObj, ref p_data, ref str);
                    p_Value = str;
                }
                else if ((p_data.Depth & 0x1000) == 0x1000)
                {
                    ReadMultiValueString(ref p_contItemObj, ref p_data, ref data);
                    data = data.TrimEnd(new char[] { '\0' });
                    p_Value = data;
                }
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                // An empty string, rather than null, marks a failed read, which keeps it apart
                // from an unknown type code.
                p_Value = string.Empty;
            }
        }


        /// <summary>
        /// Records where a record's value lives. For an id whose low four bits are all set, Tag
        /// takes the owned blob's bytes and Alignment their length. For another non-zero id, Format
        /// takes the block index, Length the byte offset in that block and Alignment the byte count
        /// up to the next entry. For an Offset of 0, Tag is cleared. For example, block 2 and entry
        /// 3 with Children values 64 and 72 give Format 2, Length 64 and Alignment 8.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResolveValueLocation(ref PstFileIndex index, ref PstFileIndex.RecordLayout record)
        {

            try
            {

                if ((record.Offset & 0xF) == 0xF)
                {
                    PstFileIndex.OwnedBlob blob;
                    blob = new PstFileIndex.OwnedBlob();

                    // If the blob is missing nothing changes; if it is found without data only
                    // Alignment is reset to 0 and Tag keeps its value.
                    if (index.OwnedBlobIndex != null && index.OwnedBlobIndex.TryGetValue(record.Offset, out blob))
                    {
                        record.Alignment = 0;
                        if (blob.Data != null)
                        {
                            record.Alignment = blob.Data.Length;
                            record.Tag = blob.Data;
                        }
                    }

                }
                else if (record.Offset != 0)
                {
                    int blockIndex = -1;
                    int entryIndex = -1;
                    int start = 0;
                    int end = 0;
                    SplitItemId(record.Offset, ref blockIndex, ref entryIndex);

                    // When the block index is out of range, Format keeps its previous value and
                    // start and end stay 0, so Length and Alignment both become 0; an out-of-range
                    // entry also gives 0 for both.
                    if (blockIndex >= 0 && blockIndex < index.BlockMaps.Count)
                    {
                        if (entryIndex >= 0 && entryIndex < ((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children.Count)
                        {
                            start = (int)((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children[entryIndex];
                            // An id past the last entry of a block has no following offset, so
                            // its length comes out as 0.
                            end = start;
                            if (entryIndex + 1 < ((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children.Count)
                                end = (int)((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children[entryIndex + 1];

                        }

                        record.Format = (short)blockIndex;
                    }

                    record.Length = start;

                    if (end > start)
                        record.Alignment = end - start;
                    else
                        record.Alignment = 0;
                }
                else
                {
                    record.Tag = null;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }

        }

        /// <summary>
        /// Reads a 4-byte float at the location ResolveValueLocation gives and returns it as text
        /// in the current culture; when Tag is set or the location fails the check, the result is 0
        /// formatted. Length + 4 must be strictly below the block length, so in a 100-byte block
        /// offset 95 is read but offset 96 gives 0. On an exception result stays empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadFloatValue(ref PstFileIndex index, ref PstFileIndex.RecordLayout record, ref string result)
        {

            try
            {
                float value = 0;
                result = string.Empty;
                ResolveValueLocation(ref index, ref record);

                if (record.Tag == null && record.Format >= 0 && record.Format < index.DataBlocks.Count && record.Length >= 0 && record.Length + 4 < (index.DataBlocks[record.Format] as byte[]).Length)
                    value = BitConverter.ToSingle(index.DataBlocks[record.Format] as byte[], (int)record.Length);
                result = value.ToString();
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
        }

        /// <summary>
        /// Works like ReadFloatValue with an 8-byte double, so in a 100-byte block offset 91 is
        /// read but offset 92 gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadDoubleValue(ref PstFileIndex index, ref PstFileIndex.RecordLayout record, ref string result)
        {

            try
            {
                double value = 0;
                result = string.Empty;
                ResolveValueLocation(ref index, ref record);

                if (record.Tag == null && record.Format >= 0 && record.Format < index.DataBlocks.Count && record.Length >= 0 && record.Length + 8 < (index.DataBlocks[record.Format] as byte[]).Length)
                    value = BitConverter.ToDouble(index.DataBlocks[record.Format] as byte[], (int)record.Length);
                result = value.ToString();
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads an 8-byte signed value like ReadDoubleValue, but result is not reset first, so on
        /// an exception it keeps whatever the caller passed in.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadInt64Value(ref PstFileIndex index, ref PstFileIndex.RecordLayout record, ref string result)
        {

            try
            {
                long value = 0;
                ResolveValueLocation(ref index, ref record);
                if (record.Tag == null && record.Format >= 0 && record.Format < index.DataBlocks.Count && record.Length >= 0 && record.Length + 8 < (index.DataBlocks[record.Format] as byte[]).Length)
                    value = BitConverter.ToInt64(index.DataBlocks[record.Format] as byte[], (int)record.Length);
                result = value.ToString();
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads an 8-byte Windows file time and formats it as a local date and time in the current
        /// culture; when nothing is read, 0 gives the file-time epoch. A negative or too large
        /// value makes DateTime.FromFileTime throw ArgumentOutOfRangeException, which is logged and
        /// leaves result unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadDateValue(ref PstFileIndex index, ref PstFileIndex.RecordLayout record, ref string result)
        {

            try
            {
                long value = 0;
                ResolveValueLocation(ref index, ref record);
                if (record.Tag == null && record.Format >= 0 && record.Format < index.DataBlocks.Count && record.Length >= 0 && record.Length + 8 < (index.DataBlocks[record.Format] as byte[]).Length)
                {
                    value = BitConverter.ToInt64(index.DataBlocks[record.Format] as byte[], (int)record.Length);
                }
                DateTime dateTime = DateTime.FromFileTime(value);
                result = dateTime.ToString();
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
        }


        /// <summary>
        /// Reads an 8-byte value like ReadInt64Value but unsigned, so a value with the top bit set
        /// prints as a large positive number instead of a negative one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadUInt64Value(ref PstFileIndex index, ref PstFileIndex.RecordLayout record, ref string result)
        {

            try
            {
                ulong value = 0;
                ResolveValueLocation(ref index, ref record);
                if (record.Tag == null && record.Format >= 0 && record.Format < index.DataBlocks.Count && record.Length >= 0 && record.Length + 8 < (index.DataBlocks[record.Format] as byte[]).Length)
                    value = BitConverter.ToUInt64(index.DataBlocks[record.Format] as byte[], (int)record.Length);
                result = value.ToString();
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
        }
        #endregion
    }
}

/*
 * Decodes a table stored in a PST node's heap blocks into rows of typed cells, reads the node's
 * 8-byte property records, and turns single property values into strings or byte arrays. All state
 * lives on the index object: DataBlocks holds raw block bytes and BlockMaps holds each block's
 * item start offsets. SplitItemIndex turns an id into a block index and an item index for those
 * two lists. LoadMessageTable fills Huffman, Attachments (the column list) and Folders (the rows),
 * and also sets Depth and Level, the two fields ReadPropertyRecords reads to find its records.
 * getItemValue dispatches on a type code, and the numeric readers shown here first run
 * ResolveValueLocation to place the value.
 */
using Cryptography.Loader;
using Pst.Index;
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader64Bit : PSTReaderManager
    {
        /// <summary>
        /// Returns true when the table header and row data parse; it returns false on a bad magic
        /// value, a missing or zero-length row slice, or any exception, which is logged. On success
        /// index.Attachments holds the usable columns and index.Folders holds one ArrayList of
        /// BlockDescriptor cells per row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadMessageTable(ref PstFileIndex index)
        {
            Int32 length = 0;
            Int32 startOffset = 0;
            Int32 endOffset = 0;
            Int32 valueId = 0;
            Int32 headerBlock = 0;
            Int32 headerItem = 0;
            Int32 rowCount = 0;
            Int32 blockIndex = 0;
            Int32 itemIndex = 0;
            Byte[] buffer = null;
            Stream stream = null;
            BinaryReader reader = null;
            Stream valueStream = null;
            BinaryReader valueReader = null;
            try
            {
                // Header parsing runs only for this RecordCount value; the header location itself
                // comes from PageSize.
                if (index.RecordCount == 31980)
                {
                    blockIndex = 0; itemIndex = 0;
                    // PageSize is used as an id here: it is split into the block that holds the
                    // table header and the item within that block.
                    SplitItemIndex(index.PageSize, ref blockIndex, ref itemIndex);
                    startOffset = 0; endOffset = 0; length = 0;
                    if (blockIndex >= 0 && blockIndex < index.DataBlocks.Count && blockIndex < index.BlockMaps.Count)
                    {
                        if (itemIndex >= 0 && itemIndex < ((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children.Count)
                        {
                            buffer = (Byte[])index.DataBlocks[blockIndex];
                            stream = new MemoryStream(buffer);
                            reader = new BinaryReader(stream);
                            index.Huffman = new PstFileIndex.HuffmanTable();
                            // Children holds each item's start offset inside its block, so seeking
                            // there puts the reader at the first header byte.
                            stream.Position = (int)((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children[itemIndex];
                            // Header layout read in order: a 1-byte Kind, a 1-byte Mode, four
                            // 2-byte Codes, then three 4-byte ids, 22 bytes in all; the column
                            // entries follow directly after.
                            index.Huffman.Kind = reader.ReadByte();
                            index.Huffman.Mode = reader.ReadByte();
                            index.Huffman.Codes = new Int16[4];
                            index.Huffman.Codes[0] = reader.ReadInt16();
                            index.Huffman.Codes[1] = reader.ReadInt16();
                            index.Huffman.Codes[2] = reader.ReadInt16();
                            index.Huffman.Codes[3] = reader.ReadInt16();
                            index.Huffman.Bits = reader.ReadInt32();
                            index.Huffman.MaxCode = reader.ReadInt32();
                            index.Huffman.MinCode = reader.ReadInt32();
                            // Any Kind other than 124 is not the expected table header, so nothing
                            // more is read.
                            if (index.Huffman.Kind != 124) return false;
                            //Start getting tag details
                            index.Attachments = new ArrayList();
                            ArrayList columns = index.Attachments;
                            PstFileIndex.GeometryRecord column;
                            // Mode is the column count, and each column entry is 8 bytes
                            // (2+2+2+1+1), so with Mode 3 the reader advances 24 bytes whether or
                            // not a column is kept.
                            for (int col = 0; col < index.Huffman.Mode; col++)
                            {
                                column = new PstFileIndex.GeometryRecord();
                                // OriginX is later tested against type codes, Scale is the
                                // column's byte offset within a row, and Opacity is its byte
                                // width.
                                column.OriginX = reader.ReadInt16(); 		//pair 2bytes
                                column.OriginY = reader.ReadInt16();			//pair
                                column.Scale = reader.ReadInt16();			//2 bytes
                                column.Opacity = reader.ReadByte();			//1bytes
                                column.Shape = reader.ReadByte();			//1bytes
                                // Columns whose offset lies past Codes[2] are left out of
                                // Attachments, but their bytes were already consumed, so the next
                                // column still reads from the right place.
                                if (column.Scale > index.Huffman.Codes[2]) continue;
                                columns.Add(column);
                            }
                            // Bits is the id of a second header: a 1-byte Type that must be 181,
                            // three more 1-byte fields and a 4-byte RootId.
                            SplitItemIndex(index.Huffman.Bits, ref headerBlock, ref headerItem);
                            if (headerBlock >= 0 && headerBlock < index.DataBlocks.Count)
                            {
                                if (headerItem >= 0 && headerItem < ((PstFileIndex.NodeRange)index.BlockMaps[headerBlock]).Children.Count)
                                {
                                    buffer = (Byte[])index.DataBlocks[headerBlock];
                                    stream = new MemoryStream(buffer);
                                    reader = new BinaryReader(stream);
                                    stream.Position = (int)((PstFileIndex.NodeRange)index.BlockMaps[headerBlock]).Children[headerItem];
                                    index.PrimaryFlags.Type = reader.ReadByte();
                                    index.PrimaryFlags.KeySize = reader.ReadByte();
                                    index.PrimaryFlags.EntrySize = reader.ReadByte();
                                    index.PrimaryFlags.IndexLevels = reader.ReadByte();
                                    index.PrimaryFlags.RootId = reader.ReadInt32();
                                }
                            }
                            // A Type other than 181 rejects the table before any rows are read.
                            if (index.PrimaryFlags.Type != 181) return false;
                            // Clearing these leaves buffer free to hold only the row data chosen
                            // below.
                            startOffset = 0; endOffset = 0; buffer = null;
                            stream = null; reader = null;
                            //Start reading property details
                            if (index.Huffman.MaxCode == 0) return true;
                            // Depth and Level are written into the index here and stay set after
                            // this call; ReadPropertyRecords reads these same two fields.
                            SplitItemIndex(index.Huffman.MaxCode, ref index.Depth, ref index.Level);
                            // An id whose low five bits are all set names data held outside the
                            // heap blocks, looked up in OwnedBlobIndex. For example 0x5F & 0x1F is
                            // 0x1F, while 0x40 & 0x1F is 0, so that id is read from a block.
                            if ((index.Huffman.MaxCode & 0x1F) == 0x1F)
                            {
                                PstFileIndex.OwnedBlob blob = new PstFileIndex.OwnedBlob();
                                if (index.OwnedBlobIndex.TryGetValue(index.Huffman.MaxCode, out blob)) buffer = blob.Data;
                                else return false;
                            }
                            else if ((index.Huffman.MaxCode & 0x1F) != 0x1F && index.Depth >= 0 && index.Depth < index.DataBlocks.Count && index.Depth < index.BlockMaps.Count)
                            {
                                if (index.Level >= 0 && index.Level < ((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children.Count)
                                {
                                    length = 0; startOffset = 0; endOffset = 0;
                                    startOffset = (int)((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children[index.Level];
                                    // For an id past the last item there is no following offset,
                                    // so endOffset stays 0. The length then goes negative and the
                                    // method returns false.
                                    if (index.Level + 1 < ((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children.Count)
                                        endOffset = (int)((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children[index.Level + 1];
                                    // The row data spans from this item's start offset to the next
                                    // item's start, e.g. starts 0x40 and 0x88 give 72 bytes.
                                    length = endOffset - startOffset;
                                    // The slice must be non-empty and end inside its block before
                                    // it is copied into a fresh buffer.
                                    if (length <= 0 || startOffset + length > ((Byte[])index.DataBlocks[index.Depth]).Length) return false;
                                    buffer = new Byte[length];
                                    Array.Copy((Byte[])index.DataBlocks[index.Depth], startOffset, buffer, 0, length);
                                }
                            }
                            else return false;
                        }
                    }
                }

                // An empty row buffer yields no rows, so it is rejected.
                if (buffer != null && buffer.Length == 0) return false;

                stream = new MemoryStream(buffer);
                reader = new BinaryReader(stream);
                // Codes[3] is the row width in bytes: 240 bytes of row data with a width of 48
                // give 5 rows, and integer division drops any tail shorter than a full row.
                rowCount = (int)(buffer.Length / index.Huffman.Codes[3]);
                index.Folders = new ArrayList();
                ArrayList rows = index.Folders;
                // Each row becomes an ArrayList of cells in column order and is appended to
                // index.Folders.
                for (int row = 0; row < rowCount; row++)
                {
                    ArrayList cells = new ArrayList();
                    foreach (PstFileIndex.GeometryRecord columnInfo in index.Attachments)
                    {
                        // The reader seeks separately for each cell: a cell starts at the column
                        // offset plus row times width, e.g. offset 8 in row 2 with width 48 is
                        // byte 104.
                        stream.Seek(columnInfo.Scale + (row * index.Huffman.Codes[3]), SeekOrigin.Begin);
                        PstFileIndex.BlockDescriptor cell = new PstFileIndex.BlockDescriptor();
                        cell.Left = columnInfo.OriginX;
                        cell.Right = columnInfo.OriginY;
                        cell.Payload = new Byte[0];
                        // A zero-width column produces no cell at all, so a row can hold fewer
                        // cells than Attachments has columns.
                        if (columnInfo.Opacity <= 0) continue;
                        //Get HNID type property values
                        if (cell.Left == 13 || cell.Left == 30 ||
                            cell.Left == 31 || cell.Left == 72 ||
                            cell.Left == 258 ||
                            cell.Left == 4099 || cell.Left == 4102 ||
                            cell.Left == 4126 || cell.Left == 4354)
                        {
                            // For these types the cell's first four bytes are an id. The id is
                            // split like the header ids, and the cell bytes are replaced with the
                            // referenced item's span from its block. If the id falls out of range,
                            // the raw cell bytes stay as Payload.
                            blockIndex = 0; itemIndex = 0;
                            cell.Payload = reader.ReadBytes(columnInfo.Opacity);
                            valueId = BitConverter.ToInt32(cell.Payload, 0);
                            SplitItemIndex(valueId, ref blockIndex, ref itemIndex);
                            if (blockIndex >= 0 && blockIndex < index.DataBlocks.Count)
                            {
                                if (blockIndex < index.BlockMaps.Count)
                                {
                                    valueStream = new MemoryStream((Byte[])index.DataBlocks[blockIndex]);
                                    valueReader = new BinaryReader(valueStream);
                                    if (itemIndex >= 0 && itemIndex < ((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children.Count)
                                    {
                                        startOffset = (int)((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children[itemIndex];
                                        endOffset = (int)((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children[itemIndex + 1];
                                        // The length is the gap to the next item's start offset,
                                        // e.g. 0x20 to 0x38 gives 24 bytes.
                                        length = endOffset - startOffset;
                                        valueStream.Seek(startOffset, SeekOrigin.Begin);
                                        cell.Payload = valueReader.ReadBytes(length);
                                    }
                                }
                            }
                        }
                        else if (cell.Left == 2 || cell.Left == 3 || cell.Left == 4 ||
                                 cell.Left == 5 || cell.Left == 6 || cell.Left == 7 ||
                                 cell.Left == 10 || cell.Left == 11 || cell.Left == 20 ||
                                 cell.Left == 64)
                        {
                            // Fixed-size types keep their raw cell bytes. Only cells wider than 8
                            // bytes are treated as an id and resolved to a block item as above, so
                            // a 4-byte column stays inline.
                            cell.Payload = reader.ReadBytes(columnInfo.Opacity);
                            if (columnInfo.Opacity > 8)
                            {
                                blockIndex = 0; itemIndex = 0;
                                valueId = BitConverter.ToInt32(cell.Payload, 0);
                                SplitItemIndex(valueId, ref blockIndex, ref itemIndex);
                                if (blockIndex >= 0 && blockIndex < index.DataBlocks.Count)
                                {
                                    if (blockIndex < index.BlockMaps.Count)
                                    {
                                        valueStream = new MemoryStream((Byte[])index.DataBlocks[blockIndex]);
                                        valueReader = new BinaryReader(valueStream);
                                        if (itemIndex >= 0 && itemIndex < ((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children.Count)
                                        {
                                            startOffset = (int)((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children[itemIndex];
                                            endOffset = (int)((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children[itemIndex + 1];
                                            length = endOffset - startOffset;
                                            valueStream.Seek(startOffset, SeekOrigin.Begin);
                                            cell.Payload = valueReader.ReadBytes(length);
                                        }
                                    }
                                }
                            }
                        }
                        // Each cell that reaches this point is added, whether or not its Payload
                        // was resolved.
                        cells.Add(cell);
                    }
                    rows.Add(cells);
                }
                return true;
            }
            catch (Exception loadEx) { Logger.Fatal(loadEx.Message); Logger.Fatal(loadEx.StackTrace); return false; }
        }

        /// <summary>
        /// Reads the array of 8-byte property records at item Level of block Depth into index.Tasks
        /// and can also write them to a dump text file. Each record with Height 0x1A goes to
        /// ResolveItemType, which may set itemType. Returns false when Depth is out of range or an
        /// exception is logged; a Level outside its range still returns true with no records read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadPropertyRecords(ref int itemType, ref PstFileIndex index)
        {
            Int32 recordCount = 0;
            Int32 offset = 0;
            Int32 endOffset = 0;
            Byte[] buffer = null;
            Stream stream = null;
            BinaryReader reader = null;
            try
            {
                if (index.Depth >= 0 && index.Depth < index.DataBlocks.Count && index.Depth < index.BlockMaps.Count)
                {
                    // Item 0 is not accepted here; Level must be at least 1.
                    if (index.Level > 0 && index.Level < ((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children.Count)
                    {
                        buffer = (Byte[])index.DataBlocks[index.Depth];
                        stream = new MemoryStream(buffer);
                        reader = new BinaryReader(stream);
                        recordCount = 0; offset = 0; endOffset = 0;
                        stream.Position = (int)((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children[index.Level];
                        offset = (int)((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children[index.Level];
                        // Without a following item endOffset stays 0, the difference is zero or
                        // negative, and the loop below reads nothing.
                        if (index.Level + 1 < ((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children.Count)
                            endOffset = (int)((PstFileIndex.NodeRange)index.BlockMaps[index.Depth]).Children[index.Level + 1];
                        // Each record is 8 bytes, so offsets 0x40 and 0x88 give 72 / 8 = 9
                        // records.
                        recordCount = (endOffset - offset) / 8;
                        index.Tasks = new ArrayList();
                        StreamWriter dumpWriter = null;
                        // The dump file is written only when the decoded directory exists; its
                        // name joins FileOffset, HeaderSize and Flags, each formatted with the
                        // same decoded format string.
                        if (Directory.Exists(CryptoLoader.DecodeResourceString(23604)))
                        {
                            try
                            {
                                string dumpPath = String.Concat(CryptoLoader.DecodeResourceString(23942), index.FileOffset.ToString(CryptoLoader.DecodeResourceString(12978)), index.HeaderSize.ToString(CryptoLoader.DecodeResourceString(12978)), index.Flags.ToString(CryptoLoader.DecodeResourceString(12978)), CryptoLoader.DecodeResourceString(24046));
                                FileInfo dumpFile = new FileInfo(dumpPath);
                                dumpWriter = dumpFile.CreateText();
                            }
                            catch (Exception)
                            {
                            }
                            // If creating the file failed above, the exception was swallowed and
                            // dumpWriter stays null, so records are read without a dump.
                            if (dumpWriter != null)
                                dumpWriter.WriteLine(CryptoLoader.DecodeResourceString(24058));
                        }
                        // itemType is reset before the loop and changes only through
                        // ResolveItemType.
                        itemType = 0;
                        for (int record = 0; record < recordCount; record++)
                        {
                            offset = 0; endOffset = 0;
                            PstFileIndex.RecordLayout property = new PstFileIndex.RecordLayout();
                            /// <summary>
                            /// Width stores the record's position in the array, not a value read
                            /// from the file.
                            /// </summary>
                            property.Width = (short)(record & 0xFFFF);
                            /// <summary>
                            /// Record layout: a 2-byte Height, a 2-byte Depth (the type code
                            /// getItemValue dispatches on), and a 4-byte Offset holding either an
                            /// inline value or an id.
                            /// </summary>
                            property.Height = (short)(reader.ReadInt16() & 0xFFFF);
                            property.Depth = (short)(reader.ReadInt16() & 0xFFFF);
                            /// <summary>
                            /// The mask widens the value to long, and the cast back to int keeps
                            /// the same 32 bits.
                            /// </summary>
                            offset = (int)((reader.ReadInt32() & 4294967295));
                            property.Offset = offset;
                            index.Tasks.Add(property);
                            /// <summary>
                            /// Dump lines number records from 1 and write Height, Depth and Offset
                            /// in the decoded format.
                            /// </summary>
                            if (dumpWriter != null)
                                dumpWriter.WriteLine(CryptoLoader.DecodeResourceString(24128), record + 1, property.Height.ToString(CryptoLoader.DecodeResourceString(12978)), property.Depth.ToString(CryptoLoader.DecodeResourceString(12978)), offset.ToString(CryptoLoader.DecodeResourceString(12978)));
                            /// <summary>
                            /// Only records with Height 0x1A are passed on to ResolveItemType,
                            /// together with the shared itemType.
                            /// </summary>
                            if (property.Height == 0x1A)
                            {
                                ResolveItemType(ref itemType, ref index, ref property);
                            }
                        }
                        if (dumpWriter != null) dumpWriter.Close();
                    }
                }
                else return false;
                return true;
            }
            catch (Exception readEx) { Logger.Fatal(readEx.Message); Logger.Fatal(readEx.StackTrace); return false; }
        }

        /// <summary>
        /// Converts one property record into a value according to its Depth type code. Most types
        /// become a string, and types 13 and 258 become a byte array. A type not listed leaves
        /// p_Value null; an exception is logged and leaves an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void getItemValue(ref PstFileIndex p_contItemObj, ref PstFileIndex.RecordLayout p_data, ref object p_Value)
        {
            String text = String.Empty;
            p_Value = null;
            try
            {
                // Types 2, 3 and 10 are stored inline, so the 32-bit Offset itself is the value,
                // e.g. Offset 42 gives "42".
                if (p_data.Depth == 2) p_Value = p_data.Offset.ToString();
                else if (p_data.Depth == 3) p_Value = p_data.Offset.ToString();
                else if (p_data.Depth == 4) { //4 bytes
                    ReadFloatValue(ref p_contItemObj, ref p_data, ref text);
                    p_Value = text;
                }
                else if (p_data.Depth == 5) { //8 bytes
                    ReadDoubleValue(ref p_contItemObj, ref p_data, ref text);
                    p_Value = text;
                }

                else if (p_data.Depth == 6) { //8 bytes
                    ReadInt64Value(ref p_contItemObj, ref p_data, ref text);
                    p_Value = text;
                }

                else if (p_data.Depth == 7) { //type time
                    ReadFileTimeValue(ref p_contItemObj, ref p_data, ref text);
                    p_Value = text;
                }

                else if (p_data.Depth == 10) p_Value = p_data.Offset.ToString();
                else if (p_data.Depth == 11) {
                    // Only the lowest bit of Offset picks between the two decoded strings, so
                    // Offset 3 and Offset 1 give the same text.
                    if ((p_data.Offset & 1) == 1) text = CryptoLoader.DecodeResourceString(3308);
                    else text = CryptoLoader.DecodeResourceString(12984);
                    p_Value = text;
                }
                else if (p_data.Depth == 20) {
                    ReadUInt64AsString(ref p_contItemObj, ref p_data, ref text);
                    p_Value = text;
                }
                else if (p_data.Depth == 30) {
                    ReadAnsiString(ref p_contItemObj, ref p_data, ref text);
                    // Trailing NUL characters are cut from the text read for types 30 and 31 and
                    // for the multi-value types.
                    text = text.TrimEnd(new char[] { '\0' });
                    p_Value = text;
                }
                else if (p_data.Depth == 31) {
                    ReadUnicodeString(ref p_contItemObj, ref p_data, ref text);
                    text = text.TrimEnd(new char[] { '\0' });
                    p_Value = text;
                }
                else if (p_data.Depth == 64) {
                    ReadFileTimeAsString(ref p_contItemObj, ref p_data, ref text);
                    p_Value = text;
                }
                else if (p_data.Depth == 72) {
                    ReadGuidAsString(ref p_contItemObj, ref p_data, ref text);
                    p_Value = text;
                }
                else if (p_data.Depth == 258 || p_data.Depth == 13) {
                    Byte[] bytes = new Byte[0];
                    ReadByteArray(ref p_contItemObj, ref p_data, ref bytes);
                    p_Value = bytes;
                }
                else if ((p_data.Depth & 4096) == 4096) {
                    ReadMultiValueString(ref p_contItemObj, ref p_data, ref text);
                    text = text.TrimEnd(new char[] { '\0' });
                    p_Value = text;
                }
            }
            catch (Exception getValE) { Logger.Fatal(getValE.Message); Logger.Fatal(getValE.StackTrace); p_Value = String.Empty; }
        }

        /// <summary>
        /// Locates a property's value and records the result on the property itself. Tag receives
        /// owned-blob bytes; otherwise Format receives the block index, Length the start offset and
        /// Alignment the byte count. The numeric readers then read from DataBlocks[Format] at
        /// Length when Tag is null. An exception is logged and leaves the property as far as it was
        /// updated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResolveValueLocation(ref PstFileIndex index, ref PstFileIndex.RecordLayout property)
        {
            try
            {
                // An Offset whose low four bits are all set is looked up in OwnedBlobIndex, e.g.
                // 0x2F & 0x0F is 0x0F.
                if ((property.Offset & 0x0F) == 0x0F)
                {
                    PstFileIndex.OwnedBlob blob = new PstFileIndex.OwnedBlob();
                    if (index.OwnedBlobIndex != null && index.OwnedBlobIndex.TryGetValue(property.Offset, out blob))
                    {
                        // Alignment is cleared first, so a blob with null Data reports a length of
                        // zero.
                        property.Alignment = 0;
                        if (blob.Data != null)
                        {
                            property.Alignment = blob.Data.Length;
                            property.Tag = blob.Data;
                        }
                    }
                }
                else if (property.Offset != 0)
                {
                    Int32 blockIndex = -1;
                    Int32 itemIndex = -1;
                    Int32 startOffset = 0;
                    Int32 endOffset = 0;
                    SplitItemIndex(property.Offset, ref blockIndex, ref itemIndex);
                    if (blockIndex >= 0 && blockIndex < index.BlockMaps.Count)
                    {
                        if (itemIndex >= 0 && itemIndex < ((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children.Count)
                        {
                            startOffset = (int)((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children[itemIndex];
                            // endOffset starts equal to startOffset, so the last item, which has
                            // no successor, gets Alignment 0.
                            endOffset = startOffset;
                            if (itemIndex + 1 < ((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children.Count)
                                endOffset = (int)((PstFileIndex.NodeRange)index.BlockMaps[blockIndex]).Children[itemIndex + 1];
                        }
                        // Format is set whenever the block index is in range, even if the item
                        // index is not, in which case Length becomes 0.
                        property.Format = (Int16)blockIndex;
                    }
                    property.Length = startOffset;
                    // Example: start offsets 0x100 and 0x108 give Alignment 8.
                    if (endOffset > startOffset)
                        property.Alignment = (int)(endOffset - startOffset);
                    else property.Alignment = 0;
                }
                else //0 length
                {
                    // An Offset of 0 only clears Tag; Format, Length and Alignment keep the values
                    // they already had.
                    property.Tag = null;
                }
            }
            catch (Exception resolveEx) { Logger.Fatal(resolveEx.Message); Logger.Fatal(resolveEx.StackTrace); }
        }

        /// <summary>
        /// Reads a 4-byte float at the resolved block position and returns it as text. When Tag was
        /// set from an owned blob, or the position is out of range, the text is "0". On an
        /// exception value stays empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadFloatValue(ref PstFileIndex index, ref PstFileIndex.RecordLayout property, ref String value)
        {
            try
            {
                Single number = 0;
                value = String.Empty;
                ResolveValueLocation(ref index, ref property);
                if (property.Tag == null)
                {
                    if (property.Format >= 0 && property.Format < index.DataBlocks.Count)
                    {
                        if (property.Length >= 0 && property.Length + 4 < ((Byte[])index.DataBlocks[property.Format]).Length)
                            number = BitConverter.ToSingle((Byte[])index.DataBlocks[property.Format], (int)property.Length);
                    }
                }
                value = number.ToString();
            }
            catch (Exception floatEx) { Logger.Fatal(floatEx.Message); Logger.Fatal(floatEx.StackTrace); }
        }

        /// <summary>
        /// Follows the same steps as ReadFloatValue but reads an 8-byte double; a value it cannot
        /// read is returned as "0".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadDoubleValue(ref PstFileIndex index, ref PstFileIndex.RecordLayout property, ref String value)
        {
            try
            {
                Double number = 0;
                value = String.Empty;
                ResolveValueLocation(ref index, ref property);
                if (property.Tag == null)
                {
                    if (property.Format >= 0 && property.Format < index.DataBlocks.Count)
                    {
                        if (property.Length >= 0 && property.Length + 8 < ((Byte[])index.DataBlocks[property.Format]).Length)
                            number = BitConverter.ToDouble((Byte[])index.DataBlocks[property.Format], (int)property.Length);
                    }
                }
                value = number.ToString();
            }
            catch (Exception doubleEx) { Logger.Fatal(doubleEx.Message); Logger.Fatal(doubleEx.StackTrace); }
        }

        /// <summary>
        /// Reads an 8-byte signed integer the same way. value is not cleared first, so an exception
        /// leaves whatever text the caller passed in.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadInt64Value(ref PstFileIndex index, ref PstFileIndex.RecordLayout property, ref String value)
        {
            try
            {
                Int64 number = 0;
                ResolveValueLocation(ref index, ref property);
                if (property.Tag == null)
                {
                    if (property.Format >= 0 && property.Format < index.DataBlocks.Count)
                    {
                        if (property.Length >= 0 && property.Length + 8 < ((Byte[])index.DataBlocks[property.Format]).Length)
                            number = BitConverter.ToInt64((Byte[])index.DataBlocks[property.Format], (int)property.Length);
                    }
                }
                value = number.ToString();
            }
            catch (Exception int64Ex) { Logger.Fatal(int64Ex.Message); Logger.Fatal(int64Ex.StackTrace); }
        }

        /// <summary>
        /// Reads an 8-byte Windows file time and formats it with DateTime.FromFileTime, which
        /// converts to local time. When nothing is read, 0 gives the file-time epoch in local time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadFileTimeValue(ref PstFileIndex index, ref PstFileIndex.RecordLayout property, ref String value)
        {
            try
            {
                Int64 number = 0;
                ResolveValueLocation(ref index, ref property);
                if (property.Tag == null)
                {
                    if (property.Format >= 0 && property.Format < index.DataBlocks.Count)
                    {
                        if (property.Length >= 0 && property.Length + 8 < ((Byte[])index.DataBlocks[property.Format]).Length)
                        {
                            number = BitConverter.ToInt64((Byte[])index.DataBlocks[property.Format], (int)property.Length);
                        }
                    }
                }
                // A negative or too-large number makes FromFileTime throw; the exception is logged
                // and value keeps its previous text.
                value = DateTime.FromFileTime(number).ToString();
            }
            catch (Exception timeEx) { Logger.Fatal(timeEx.Message); Logger.Fatal(timeEx.StackTrace); }
        }
    }
}

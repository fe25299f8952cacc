/*
 * Reads PST node contents for the 64-bit reader. Block ids are resolved with TryGetPageBlock,
 * their bytes are read and decoded, and the results are attached to PstFileIndex items through
 * OwnedBlobIndex dictionaries keyed by the node's End value. ReadNodeContent drives the
 * multi-block path. A type-4 block is expanded by ReadDescriptorList into list blocks, each list
 * block is expanded by AppendBlockList into data blocks, and those are decoded and joined into one
 * buffer. ResolveNodeEntry reads a single sub-node, applies the item's attachment filter and, when
 * the node is kept, builds its attachment table. ReadItemTable reads a header's two blocks into a
 * DataTable.
 */
namespace PrinoVex.Recovery.Email
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Runtime.CompilerServices;
    using Blocks.Extended;
    using Pst.Index;
    using PstBlocks;
    using PstIndex;
    using PstProperties;

    public partial class PSTReader64Bit : PSTReaderManager
    {
        /// <summary>
        /// Fills item from the node's data block (node.Step), decides from item.FilterOptions
        /// whether its attachment table (node.Limit) is read, and records item in
        /// parent.OwnedBlobIndex under node.End. It returns false only when ReadBlockByType or
        /// BuildAttachmentTable fails. Any exception, including a duplicate node.End key in
        /// parent's dictionary, is logged and still yields true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ResolveNodeEntry(int blockType, ref PstFileIndex parent, LongQuad node, ref PstFileIndex item)
        {
            // A caller may pass null. The new item then replaces the caller's reference because
            // the parameter is by ref.
            if (item == null)
                item = new PstFileIndex();
            try
            {
                RecordBase dataRecord = null, subRecord = null;
                int level = 0;
                string fileName;
                DataTable table = null;
                DataRow row;
                bool include = false;
                // A zero Step or an id that is not found skips the data read entirely, so item
                // keeps whatever properties it already had.
                if (node.Step > 0 && TryGetPageBlock(node.Step, out dataRecord))
                {
                    ExtendedRecord dataBlock = new ExtendedRecord(dataRecord, node.Step);
                    dataBlock.BlockId = node.Step;
                    item.TotalBytes = node.End;
                    if (!ReadBlockByType(ref level, ref blockType, ref dataBlock, ref item))
                        return false;
                    // The block type found by ReadBlockByType is kept in Checksum. ReadNodeContent
                    // later reads it back to pick the decoder for this item's data.
                    item.Checksum = blockType;
                }
                fileName = null;
                table = new DataTable();
                row = table.NewRow();
                // The row is built only to test the filter columns below. It is dropped before the
                // attachment table is read.
                FillRowFromProperties(ref item, ref row);
                include = false;
                // With no FilterOptions every node is kept. With options, the node is kept when
                // neither exclusion flag is set, or when one of the later column tests sets
                // include.
                if (item.FilterOptions != null)
                {
                    if (item.FilterOptions.ExcludeAll == false && item.FilterOptions.ExcludeSpecific == false)
                        include = true;
                    if (include == false)
                    {
                        if (item.FilterOptions.ExcludeSpecific && row != null)
                        {
                            string unicodeNameColumn = "ATTACH_LONG_FILENAME_STRING_UNICODE";
                            string ansiNameColumn = "ATTACH_LONG_FILENAME_STRING_8BIT";
                            string shortNameColumn = "ATTACH_FILENAME_STRING_8BIT";
                            // The long Unicode name, the ANSI long name and the short name are
                            // each reduced to their extension before they are matched against
                            // the exclusion list.
                            if (row.Table.Columns.Contains(unicodeNameColumn) && row[unicodeNameColumn] != DBNull.Value && row.Table.Columns[unicodeNameColumn] != null && !string.IsNullOrEmpty(row[row.Table.Columns[unicodeNameColumn]].ToString()))
                                fileName = GetFileExtension(row[row.Table.Columns[unicodeNameColumn]].ToString());
                            else if (row.Table.Columns.Contains(ansiNameColumn) && row[ansiNameColumn] != DBNull.Value && row.Table.Columns[ansiNameColumn] != null && !string.IsNullOrEmpty(row.Table.Columns[ansiNameColumn].ToString()))
                                fileName = GetFileExtension(row[row.Table.Columns[ansiNameColumn]].ToString());
                            else if (row.Table.Columns.Contains(shortNameColumn) && row[shortNameColumn] != DBNull.Value && row.Table.Columns[shortNameColumn] != null && !string.IsNullOrEmpty(row[row.Table.Columns[shortNameColumn]].ToString()))
                                fileName = GetFileExtension(row[row.Table.Columns[shortNameColumn]].ToString());
                            // The extension is matched by a case-insensitive substring search of
                            // ExtToExclude. With a list of "exe;dll" and an extension of "dll",
                            // IndexOf returns 4, so this test leaves include false. An empty
                            // exclusion list never sets include here. A missing name (fileName
                            // null) does.
                            if (!string.IsNullOrEmpty(item.FilterOptions.ExtToExclude) && (fileName == null || -1 == item.FilterOptions.ExtToExclude.IndexOf(fileName, StringComparison.OrdinalIgnoreCase)))
                                include = true;
                        }
                        // A richattach value that is not a string makes the cast throw; the empty
                        // handler swallows this so filtering carries on with the remaining tests.
                        try
                        {
                            string richColumn = "richattach";
                            if (row != null && row.Table.Columns.Contains(richColumn))
                                if (row[richColumn] != DBNull.Value && !string.IsNullOrEmpty((string)row[richColumn]))
                                    include = true;
                        }
                        catch
                        {
                        }

                        string positionColumn = "RENDERINGPOSITION";
                        // Each of the following tests can only turn include on, never off, so any
                        // one match overrides the extension exclusion above.
                        if (row != null && row.Table.Columns.Contains(positionColumn) && row[row.Table.Columns[positionColumn]] != DBNull.Value && !string.IsNullOrEmpty(row[row.Table.Columns[positionColumn]].ToString()))
                        {
                            // The value is compared as text, so only a rendering position that
                            // prints exactly as "-1" matches.
                            if (row[row.Table.Columns[positionColumn]].ToString().Equals("-1"))
                                include = true;
                        }

                        string flagsColumn = "ATTACHMENTFLAGS";
                        if (row != null && row.Table.Columns.Contains(flagsColumn) && row[row.Table.Columns[flagsColumn]] != DBNull.Value && !string.IsNullOrEmpty(row[row.Table.Columns[flagsColumn]].ToString()))
                        {
                            // As with the position, only a flags value whose text is exactly "2"
                            // forces the node to be kept.
                            if (row[row.Table.Columns[flagsColumn]].ToString().Equals("2"))
                                include = true;
                        }
                    }
                }
                else
                {
                    include = true;
                }

                row = null;
                table = null;
                fileName = null;

                // The attachment table is read only for kept nodes that have a non-zero Limit id
                // found by TryGetPageBlock. TotalBytes is set again because the block read above
                // may not have run.
                if (include && node.Limit > 0 && TryGetPageBlock(node.Limit, out subRecord))
                {
                    ExtendedRecord subBlock = new ExtendedRecord(subRecord, node.Limit);
                    item.TotalBytes = node.End;
                    if (!BuildAttachmentTable(ref blockType, ref subBlock, ref item))
                        return false;
                }
                // The entry is added even when the node was filtered out or had no data block. The
                // parent therefore lists every sub-node, each keyed by node.End.
                var entry = new PstFileIndex.OwnedBlob();
                entry.Owner = item;
                parent.OwnedBlobIndex.Add(node.End, entry);
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
            }

            return true;
        }

        /// <summary>
        /// Parses a block-list buffer and appends one ExtendedRecord per resolvable id to blocks.
        /// The buffer layout is a 16-bit signature, a 16-bit count, a 32-bit byte total, then count
        /// 64-bit ids. The header count and total are returned through count and totalBytes, and
        /// each appended record's Kind is added to dataSize, which is never reset here. The result
        /// is true only when exactly count blocks were appended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AppendBlockList(byte[] data, ref ArrayList blocks, ref int count, ref uint totalBytes, ref int dataSize)
        {
            bool result = false;
            int startCount = 0;
            MemoryStream stream = null;
            BinaryReader reader = null;
            // Buffers shorter than the 8-byte header, or a null list, return false without
            // touching count, totalBytes or dataSize.
            if (data != null && data.Length >= 8 && blocks != null)
            {
                startCount = blocks.Count;
                long id = 0;
                int index = 0;
                count = 0;
                int signature = 0;
                stream = new MemoryStream(data);
                reader = new BinaryReader(stream);
                signature = reader.ReadInt16() & 0xFFFF;
                count = reader.ReadInt16() & 0xFFFF;
                totalBytes = reader.ReadUInt32();
                RecordBase record = null;
                for (index = 0; index < count; index++)
                {
                    try
                    {
                        // A truncated buffer ends the loop early. For example, 24 bytes with a
                        // count of 3 hold only two ids, so blocks grows by 2 and the method
                        // returns false.
                        if (stream.Position + 8 > stream.Length)
                            break;
                        id = 0;

                        record = null;
                        id = reader.ReadInt64();
                        // The mask clears the lowest bit and the sign bit. For example, 0x25
                        // becomes 0x24, and a negative raw value becomes non-negative.
                        id = id & 0x7FFFFFFFFFFFFFFE;
                        if (scanMode == 1)
                            SearchRecord(id, attachmentTree);
                        // Ids that are zero or not found are skipped rather than ending the loop,
                        // which leaves the list short and makes the final count check fail.
                        if (id > 0 && TryGetPageBlock(id, out record))
                        {
                            ExtendedRecord block = new ExtendedRecord(record, id);
                            dataSize = dataSize + record.Kind;
                            blocks.Add(block);
                        }
                    }
                    catch (Exception ex)
                    {
                        PSTReaderManager.Logger.Error("AppendBlockList");
                        PSTReaderManager.Logger.Error(ex.Message);
                        PSTReaderManager.Logger.Error(ex.StackTrace);
                    }
                }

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

                // The check compares growth against the header count, so blocks already in the
                // list from earlier calls do not count against this buffer.
                if (startCount + count != blocks.Count)
                    result = false;
                else
                    result = true;
            }

            return result;
        }

        /// <summary>
        /// Parses the same header and id layout as AppendBlockList, but replaces blocks with a new
        /// list and stops at the first zero or unresolvable id. It returns true only when every
        /// listed id was resolved. The byte total is returned through totalBytes. There is no
        /// exception handler here, so read errors reach the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadDescriptorList(byte[] data, ref ArrayList blocks, ref uint totalBytes)
        {
            bool result = false;
            MemoryStream stream = null;
            BinaryReader reader = null;
            if (data != null && data.Length >= 8)
            {
                long id = 0;
                int index = 0;
                int signature = 0;
                int count = 0;
                stream = new MemoryStream(data);
                reader = new BinaryReader(stream);
                signature = reader.ReadInt16() & 0xFFFF;
                count = reader.ReadInt16() & 0xFFFF;
                totalBytes = reader.ReadUInt32();
                // The caller's list is replaced only once the buffer passes the length check, so a
                // partly filled list can be handed back alongside a false result.
                blocks = new ArrayList();
                RecordBase record = null;
                for (index = 0; index < count; index++)
                {
                    if (stream.Position + 8 > stream.Length)
                        break;
                    id = 0;

                    record = new ExtendedRecord();
                    id = reader.ReadInt64();
                    id = id & 0x7FFFFFFFFFFFFFFE;
                    if (scanMode == 1)
                        SearchRecord(id, attachmentTree);
                    if (id > 0 && TryGetPageBlock(id, out record))
                    {
                        ExtendedRecord block = new ExtendedRecord(record, id);
                        blocks.Add(block);
                    }
                    else
                    {
                        break;
                    }
                }

                // Blocks is always non-null at this point, so the result depends only on whether
                // the count matched.
                if (blocks != null && blocks.Count != count)
                    result = false;
                else
                    result = true;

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

        /// <summary>
        /// Reads the node's data (node.Step), follows up to two levels of block lists and stores
        /// the joined, decoded bytes as a blob in item.OwnedBlobIndex under node.End. Blocks of
        /// type 3 or 4 are treated as lists and type 7 as a single data block. It returns true only
        /// when a blob was stored. Other types store nothing and return false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadNodeContent(ref PstFileIndex item, LongQuad node)
        {
            bool result = false;
            RecordBase record = null;
            ArrayList dataBlocks = null;
            ArrayList subBlocks = null;
            int count = 0;
            int totalCount = 0;
            uint totalBytes = 0;
            uint sumBytes = 0;
            int blockType = 0;
            byte[] buffer = null;
            int dataSize = 0;
            try
            {
                if (scanMode == 1)
                    SearchRecordPair(node.Step, node.Limit);
                if (node.Step > 0 && TryGetPageBlock(node.Step, out record))
                {
                    try
                    {
                        // The raw bytes of the first block are read first, because DetectFileType
                        // needs them to classify the node.
                        ReadData(record.Offset2, record.Kind, out buffer);
                        ExtendedRecord location = new ExtendedRecord(record, node.Step);
                        if (!DetectFileType(ref buffer, ref blockType, ref location))
                            result = false;
                        else
                        {
                            // For a type-4 block, the descriptor list's byte total is saved on
                            // item.Flags when the list was complete. A partial list still flows
                            // into the next step.
                            if (4 == blockType)
                            {
                                if (!ReadDescriptorList(buffer, ref subBlocks, ref totalBytes))
                                    result = false;
                                else
                                    item.Flags = (int)totalBytes;
                                buffer = null;
                            }

                            // A type-3 block is itself the only list block. Otherwise the blocks
                            // from the descriptor list are each expanded in turn.
                            if (3 == blockType || subBlocks != null)
                            {
                                if (subBlocks == null)
                                {
                                    subBlocks = new ArrayList();
                                    subBlocks.Add(record);
                                }

                                dataBlocks = new ArrayList();
                                totalCount = 0;
                                sumBytes = 0;
                                // The first list block that fails AppendBlockList ends expansion.
                                // Blocks it already appended stay in dataBlocks.
                                foreach (RecordBase sub in subBlocks)
                                {
                                    ReadData(sub.Offset2, sub.Kind, out buffer);
                                    if (AppendBlockList(buffer, ref dataBlocks, ref count, ref totalBytes, ref dataSize))
                                    {
                                        totalCount += count;
                                        sumBytes += totalBytes;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                buffer = null;

                                // A count mismatch sets result to false, but the assembly below
                                // still runs and sets true, so partial content is stored.
                                if (dataBlocks != null && dataBlocks.Count != totalCount)
                                    result = false;
                            }

                            if (7 == blockType || dataBlocks != null)
                            {
                                // The Checksum saved by ResolveNodeEntry picks the decoder only
                                // when it is 0, 1, 2, 8, 9 or 10. Any other value falls back to
                                // type 1.
                                if (item.Checksum != 0 && item.Checksum != 1 && item.Checksum != 2 && item.Checksum != 8 && item.Checksum != 9 && item.Checksum != 10)
                                    blockType = 1;
                                else
                                    blockType = item.Checksum;
                                // Without list expansion, the node's own block is the single data
                                // block.
                                if (dataBlocks == null)
                                {
                                    dataBlocks = new ArrayList();
                                    ExtendedRecord single = new ExtendedRecord(record, node.Step);
                                    dataBlocks.Add(single);
                                }

                                // DataSize stays 0 when no list block resolved any data blocks. In
                                // that case the buffer is sized from the node's own block.
                                if (dataSize == 0 || 7 == blockType)
                                {
                                    dataSize = (int)record.Kind;
                                }

                                int offset = 0;
                                byte[] content = null;
                                // The buffer size is the sum of the listed blocks' Kind values.
                                // For example, blocks of 8176 and 1000 give 9176 bytes, with the
                                // second chunk copied at offset 8176.
                                content = new byte[dataSize];
                                byte[] chunk = new byte[0];
                                foreach (ExtendedRecord block in dataBlocks)
                                {
                                    chunk = new byte[block.Kind];
                                    // A decode failure stops assembly. The bytes after the last
                                    // copied chunk stay zero, but the blob is still stored.
                                    if (!DecodeBlockData(blockType, block, ref chunk))
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        // Array.Copy uses the decoded chunk's length. If the
                                        // chunks together exceed dataSize, it throws, the inner
                                        // handler logs it and no blob is stored.
                                        Array.Copy(chunk, 0, content, offset, chunk.Length);
                                        offset = offset + chunk.Length;
                                        chunk = null;
                                    }
                                }

                                var entry = new PstFileIndex.OwnedBlob();
                                entry.Owner = item;
                                entry.Data = content;
                                item.OwnedBlobIndex.Add(node.End, entry);
                                result = true;
                                content = null;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The list sizes are logged before the message to show how far expansion
                        // got when the failure happened.
                        if (dataBlocks != null)
                            PSTReaderManager.Logger.Fatal("NameToIDMapRecord=" + dataBlocks.Count.ToString());
                        if (subBlocks != null)
                            PSTReaderManager.Logger.Fatal("subNodesRecord=" + subBlocks.Count.ToString());
                        PSTReaderManager.Logger.Fatal(ex.Message);
                        PSTReaderManager.Logger.Fatal(ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
            }
            finally
            {
                buffer = null;
                record = null;

                if (dataBlocks != null)
                {
                    dataBlocks.Clear();
                    dataBlocks = null;
                }

                if (subBlocks != null)
                {
                    subBlocks.Clear();
                    subBlocks = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds one row set from a block header. The FirstId block is read with ReadNodeByType,
        /// the LastId block is read with BuildAttachmentTableFromStream, then LoadMessageTable runs
        /// and the result is written into table. It returns false when any of these steps fails or
        /// throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadItemTable(ExtendedBlockHeader header, ref DataTable table)
        {
            RecordBase firstRecord = null, lastRecord = null;
            PstFileIndex item = null;
            int blockType = 0;
            int level = 0;
            long firstId = 0;
            long lastId = 0;
            string name = string.Empty;
            // The caller always gets a table back, even when reading fails afterwards.
            if (table == null)
                table = new DataTable();
            try
            {
                level = 0;
                firstId = header.FirstId;
                lastId = header.LastId;
                item = new PstFileIndex();
                if (1 == scanMode)
                    SearchRecordPair(firstId, lastId);

                if (firstId > 0 && TryGetPageBlock(firstId, out firstRecord))
                {
                    // A block whose offset plus length runs past fileSize is skipped rather than
                    // read.
                    if (firstRecord.Offset2 + firstRecord.Kind <= fileSize)
                    {
                        ExtendedRecord firstBlock = new ExtendedRecord(firstRecord, firstId);
                        if (!ReadNodeByType(ref level, ref blockType, ref firstBlock, ref item))
                            return false;
                    }
                }

                if (lastId > 0 && TryGetPageBlock(lastId, out lastRecord))
                {
                    if (lastRecord.Offset2 + lastRecord.Kind <= fileSize)
                    {
                        ExtendedRecord lastBlock = new ExtendedRecord(lastRecord, lastId);
                        // The blob dictionary is created just before the attachment read so the
                        // attachment entries have somewhere to go. It is created only when the
                        // LastId block is present and in bounds.
                        item.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();
                        if (!BuildAttachmentTableFromStream(ref blockType, ref lastBlock, ref item))
                            return false;
                    }
                }

                // LoadMessageTable runs even if neither block was readable, working with whatever
                // item holds.
                if (!LoadMessageTable(ref item))
                    return false;

                // Folders is cleared only after the table has been filled from item.
                PopulateTableFromRecord(ref item, ref table);
                item.Folders = null;
                return true;
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                // Any exception is logged and reported as false. The table may hold rows already
                // written by PopulateTableFromRecord.
                return false;
            }
        }
    }
}

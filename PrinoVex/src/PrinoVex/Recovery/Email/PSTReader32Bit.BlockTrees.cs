/*
 * Builds a PstFileIndex from lists of block ids. Some lists are two levels deep and some one. They
 * come either from a byte array or from the shared SourceStream at a record's Offset2. Each id is
 * masked and resolved through TryGetPageBlock. Resolved records are collected in index.Journals,
 * and their bytes, decrypted according to the type detected from the first record, go into
 * index.DataBlocks. Each page is then parsed with ParseIndexPage, and LoadItemEntries finishes the
 * index. The ReadEntries methods instead walk an entry table and descend into each child found,
 * recording entries in index.BlockEntries. All file-backed methods share SourceStream and
 * sourceReader, so each seeks before it reads.
 */
using System;
using System.Collections;
using System.Linq;
using TORTEZA.MailExaminerCommon;
using System.IO;
using System.Runtime.CompilerServices;
using Pst.Index;
using PstBlocks;
using PstIndex;
using Records.Counters;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader32Bit : PSTReaderManager
    {
        /// <summary>
        /// Parses an entry table held in memory: a 2-byte signature, a 2-byte count, then 8-byte
        /// entries of two 4-byte values. Each entry whose second value, with its low bit cleared,
        /// resolves through TryGetPageBlock is recorded in index.BlockEntries. That block's bytes
        /// are then read and handed to the two-argument ReadEntriesFromBytes, so the walk descends
        /// into every child found. Exceptions are logged and swallowed, so the caller keeps
        /// whatever was added before the failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadEntriesFromBytes(ref byte[] data, ref ExtendedRecord location, ref PstFileIndex index)
        {
            MemoryStream stream = null;
            BinaryReader reader = null;
            try
            {
                stream = new MemoryStream(data);
                reader = new BinaryReader(stream);

                // Masking with 0xFFFF turns the signed 16-bit read into 0 to 65535, so a stored
                // 0xFFFF becomes 65535 rather than -1.
                int signature = reader.ReadInt16() & 0xFFFF;
                int count = reader.ReadInt16() & 0xFFFF;

                int i = 0;
                RecordBase block = null;
                if (index.BlockEntries == null)
                    index.BlockEntries = new ArrayList();
                bool found = false;
                byte[] blockData = null;
                for (i = 0; i < count; i++)
                {
                    // Stops early when fewer than 8 bytes remain. For example, a count of 10 in a
                    // 44-byte array ends after 5 entries instead of throwing EndOfStreamException.
                    if (stream.Position + 8 > stream.Length)
                        break;

                    LongTriad entry = default(LongTriad);
                    entry.First = SourceStream.Position;
                    // 0xFFFFFFFF is a uint, so the int is widened to long and the mask keeps its
                    // unsigned value: bytes FE FF FF FF give 4294967294, not -2.
                    entry.Second = reader.ReadInt32() & 0xFFFFFFFF;
                    entry.Third = reader.ReadInt32() & 0xFFFFFFFF;
                    // Clearing bit 0 makes the lookup key even, so 0x1235 becomes 0x1234. An id of
                    // 0 or 1 becomes 0 and is skipped by the check below.
                    entry.Third = entry.Third & 0xFFFFFFFE;

                    // When scanMode is 1, every id is also passed to SearchRecordPair, whether or
                    // not it resolves below.
                    if (scanMode == 1)
                        SearchRecordPair(entry.Third, 0);

                    // Only a resolved id is stored. An entry that does not resolve is skipped, and
                    // the loop continues with the next one.
                    found = entry.Third > 0 ? TryGetPageBlock(entry.Third, out block) : false;
                    if (found)
                    {
                        index.BlockEntries.Add(entry);
                        ReadData(block.Offset2, block.Kind, out blockData);
                        ReadEntriesFromBytes(ref blockData, ref index);
                        // Dropping the reference after each child lets the buffer be collected
                        // before the next sibling is read.
                        blockData = null;
                    }
                }
                blockData = null;
            }
            catch (Exception ex)
            {
                // The message and the stack trace both go to the Fatal log, and the method then
                // returns normally.
                Logger.Fatal(ex.Message); Logger.Fatal(ex.StackTrace);
            }
            finally
            {
                // The reader is closed before its stream, and both are closed even after a logged
                // exception.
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
        }

        /// <summary>
        /// Does the same walk as ReadEntriesFromBytes, but reads the top table from a
        /// caller-supplied reader positioned at the table header. Children are still expanded
        /// through ReadEntriesFromBytes with their own bytes, so only the top level comes from this
        /// reader. The reader is not closed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadEntriesFromReader(BinaryReader reader, ref ExtendedRecord location, ref PstFileIndex index)
        {
            try
            {
                int signature = reader.ReadInt16() & 0xFFFF;
                int count = reader.ReadInt16() & 0xFFFF;

                int i = 0;
                RecordBase block = null;
                if (index.BlockEntries == null)
                    index.BlockEntries = new ArrayList();
                bool found = false;
                byte[] blockData = null;
                for (i = 0; i < count; i++)
                {
                    // Checks bounds against the reader's own stream, so a short table ends the
                    // loop instead of throwing.
                    if (reader.BaseStream.Position + 8 > reader.BaseStream.Length)
                        break;

                    LongTriad entry = default(LongTriad);
                    entry.First = SourceStream.Position;
                    entry.Second = reader.ReadInt32() & 0xFFFFFFFF;
                    entry.Third = reader.ReadInt32() & 0xFFFFFFFF;
                    entry.Third = entry.Third & 0xFFFFFFFE;

                    if (scanMode == 1)
                        SearchRecordPair(entry.Third, 0);

                    found = entry.Third > 0 ? TryGetPageBlock(entry.Third, out block) : false;
                    if (found)
                    {
                        index.BlockEntries.Add(entry);
                        ReadData(block.Offset2, block.Kind, out blockData);
                        ReadEntriesFromBytes(ref blockData, ref index);
                        blockData = null;
                    }
                }
                blockData = null;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message); Logger.Fatal(ex.StackTrace);
            }
            finally
            {
                // Rewinding in finally leaves the stream at 0 for the caller whether the walk
                // finished, broke early or threw.
                reader.BaseStream.Position = 0;
            }
        }

        /// <summary>
        /// File-backed variant. Reads the table at location.Offset2 through the shared sourceReader
        /// and, for each resolved child, calls ReadIndexEntries with that block as the new
        /// location. Exceptions are not caught here, so they reach the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadEntriesAtOffset(ref ExtendedRecord location, ref PstFileIndex index)
        {
            SourceStream.Seek(location.Offset2, SeekOrigin.Begin);

            int signature = sourceReader.ReadInt16() & 0xFFFF;
            int count = sourceReader.ReadInt16() & 0xFFFF;

            int i = 0;
            RecordBase block = null;
            if (index.BlockEntries == null)
                index.BlockEntries = new ArrayList();
            ArrayList entries = index.BlockEntries;

            bool found = false;
            // The entry position is kept in a local because ReadIndexEntries moves the shared
            // SourceStream. Seeking back to it before each entry keeps the walk in step. Entries
            // start 4 bytes past the header start, so an Offset2 of 0x4400 gives entries at
            // 0x4404, 0x440C and so on.
            long position = location.Offset2 + 4;
            for (i = 0; i < count; i++)
            {
                // Uses >= against fileSize, so an entry ending exactly at the end of the file is
                // not read.
                if (position + 8 >= fileSize)
                    break;
                SourceStream.Seek(position, SeekOrigin.Begin);

                LongTriad entry = default(LongTriad);
                entry.First = SourceStream.Position;
                entry.Second = sourceReader.ReadInt32() & 0xFFFFFFFF;
                entry.Third = sourceReader.ReadInt32() & 0xFFFFFFFF;
                entry.Third = entry.Third & 0xFFFFFFFE;
                position += 8;

                // Unlike the in-memory variants, this searches with SearchRecord against
                // attachmentTree.
                if (scanMode == 1)
                    SearchRecord(entry.Third, attachmentTree);

                found = entry.Third > 0 ? TryGetPageBlock(entry.Third, out block) : false;
                if (found)
                {
                    entries.Add(entry);
                    ExtendedRecord childLocation = (ExtendedRecord)block;
                    ReadIndexEntries(ref childLocation, ref index);
                }
            }
        }

        /// <summary>
        /// Decodes a two-level block list held in data. ReadBlockList yields the first-level
        /// blocks, and each one's bytes go to ReadBlockIndex, which appends second-level records to
        /// index.Journals and reports how many it read. Those records' bytes, decrypted according
        /// to the first record's type, become index.DataBlocks; each page is then parsed and item
        /// entries loaded. Returns true only when the counts match, the type is accepted, every
        /// page parses and LoadItemEntries succeeds. Exceptions are logged and yield false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryDecodeBlockChain(ref byte[] data, ref int size, ref ExtendedRecord location, ref PstFileIndex index)
        {
            bool result = false;
            if (data == null || data.Length == 0)
                return result;

            byte[] blockData = null;
            ExtendedRecord first;
            ArrayList blocks = null;
            int blockCount = 0;
            int totalCount = 0;
            uint totalSize = 0;
            uint sizeSum = 0;
            int blockType = 0;
            try
            {
                blocks = new ArrayList();

                if (ReadBlockList(data, ref blocks, ref totalSize))
                {
                    // Flags takes the total from ReadBlockList before the loop reuses totalSize as
                    // a ref argument and overwrites it.
                    index.Flags = (int)totalSize;
                    // data is a ref parameter, so this also clears the caller's array reference.
                    data = null;

                    index.Journals = new ArrayList();
                    totalCount = 0;
                    sizeSum = 0;
                    int level = 0;
                    foreach (ExtendedRecord block in blocks)
                    {
                        ReadData(block.Offset2, block.Kind, out blockData);
                        // Each call appends to the same Journals list. blockCount and totalSize
                        // report only this block's share, which is summed into totalCount and
                        // sizeSum.
                        if (ReadBlockIndex(blockData, ref index.Journals, ref blockCount, ref totalSize, ref level))
                        {
                            totalCount += blockCount;
                            sizeSum += totalSize;
                        }
                        else
                        {
                            // A first-level block that fails to decode stops the walk, and the
                            // count checks below then judge the partial list.
                            break;
                        }

                        blockData = null;
                    }
                    // Rejects the tree when the records collected differ from the sum
                    // ReadBlockIndex reported. For example, reports of 3 and 4 require exactly 7
                    // records.
                    if (index.Journals != null && index.Journals.Count != totalCount)
                        return false;

                    if (index.Journals == null || index.Journals.Count < 1)
                        return false;

                    blockData = null;
                    first = (ExtendedRecord)index.Journals[0];
                    ReadData(first.Offset2, first.Kind, out blockData);
                    // The type is taken from the first record's bytes only, and every later record
                    // is treated as that same type.
                    DetectFileType(ref blockData, ref blockType, ref first);
                    // Only types 0, 1, 2, 8, 9 and 10 are accepted. Any other value, including 3,
                    // returns false.
                    switch (blockType)
                    {
                        case 1:
                        case 2:
                        case 0:
                        case 9:
                        case 10:
                        case 8:
                            break;
                        default:
                            return false;
                    }

                    if (index.DataBlocks == null)
                        index.DataBlocks = new ArrayList();

                    if (totalCount == index.Journals.Count)
                    {
                        blockData = null;
                        foreach (ExtendedRecord record in index.Journals)
                        {
                            ReadData(record.Offset2, record.Kind, out blockData);
                            // Types 1 and 9 go through DecryptCompressibleBlk, and types 2 and 10
                            // through DecryptStrongBlk, which also takes the record's BlockId.
                            // Types 0 and 8 are stored as read.
                            switch (blockType)
                            {
                                case 1:
                                case 9:
                                    DecryptCompressibleBlk(ref blockData, record.Kind);
                                    break;
                                case 2:
                                case 10:
                                    DecryptStrongBlk(record.BlockId, record.Kind, ref blockData);
                                    break;
                            }
                            // Blocks are appended in Journals order, so each parsed page lines up
                            // with its record.
                            index.DataBlocks.Add(blockData);

                            blockData = null;
                        }
                    }

                    if (index.DataBlocks.Count == totalCount)
                    {
                        // BlockMaps is recreated so it starts empty for this pass before any page
                        // is parsed.
                        index.BlockMaps = new ArrayList();
                        for (int page = 0; page < index.DataBlocks.Count; page++)
                        {
                            if (!ParseIndexPage(page, ref index))
                                return false;
                        }
                        // size is passed by reference, so LoadItemEntries can update the caller's
                        // value.
                        if (!LoadItemEntries(ref size, ref index))
                            result = false;
                        else
                            result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message); Logger.Fatal(ex.StackTrace);
                result = false;
            }
            finally
            {
                blockData = null;
            }
            return result;
        }

        /// <summary>
        /// Performs the same two-level decode as TryDecodeBlockChain, but reads directly from the
        /// file at location.Offset2 through the shared sourceReader. The top header gives a 16-bit
        /// count and a 32-bit total, followed by 4-byte block ids. Each child block has the same
        /// header layout, and its ids become index.Journals. Data is loaded with LoadBlockData
        /// rather than read and decrypted inline.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryReadBlockTree(ref int size, ref ExtendedRecord location, ref PstFileIndex index)
        {
            RecordBase block, first;
            ArrayList records = null;
            ArrayList blocks = null;
            int signature = 0;
            int count = 0;
            int totalCount = 0;
            uint totalSize = 0;
            uint sizeSum = 0;
            long blockId = 0;
            int i = 0;
            int blockType = 0;
            try
            {
                SourceStream.Seek(location.Offset2, SeekOrigin.Begin);
                signature = sourceReader.ReadInt16() & 0xFFFF;
                count = sourceReader.ReadInt16() & 0xFFFF;
                // Header layout: signature at +0, count at +2, total at +4, and ids from +8.
                totalSize = sourceReader.ReadUInt32();
                index.Flags = (int)totalSize;
                blocks = new ArrayList();

                SourceStream.Seek(location.Offset2 + 8, SeekOrigin.Begin);
                i = 0;
                // Ends after count ids, or once no more than 4 bytes of file remain past the
                // current position.
                for (; i < count && SourceStream.Position + 4 < fileSize; i += 1)
                {
                    blockId = (sourceReader.ReadInt32() & 0xFFFFFFFF);
                    blockId &= 0xFFFFFFFE;

                    if (scanMode == 1)
                        SearchRecord(blockId, attachmentTree);
                    // An id that is 0 after masking, or that does not resolve, stops the list, so
                    // the count check that follows rejects the tree.
                    if ((blockId > 0) && TryGetPageBlock(blockId, out block))
                    {
                        blocks.Add(block);
                    }
                    else
                    {
                        break;
                    }
                }
                // count is reused for each child below, so this is the only comparison against the
                // top-level count.
                if (blocks != null && blocks.Count != count)
                    return false;

                index.Journals = new ArrayList();
                records = index.Journals;
                totalCount = 0;
                sizeSum = 0;
                foreach (ExtendedRecord child in blocks)
                {
                    SourceStream.Seek(child.Offset2, SeekOrigin.Begin);
                    signature = sourceReader.ReadInt16() & 0xFFFF;
                    count = sourceReader.ReadInt16() & 0xFFFF;
                    totalSize = sourceReader.ReadUInt32();
                    // Every child's declared count is added, even for children skipped below. A
                    // skipped child with a nonzero count therefore makes the later total check
                    // fail.
                    totalCount += count;
                    sizeSum += totalSize;

                    block = child;
                    ExtendedRecord childLocation = (ExtendedRecord)block;
                    // Only children that DetectBlockType recognises as type 3 have their ids
                    // expanded; all others are passed over.
                    if (!DetectBlockType(ref blockType, ref childLocation))
                    {
                        continue;
                    }

                    if (blockType != 3)
                    {
                        continue;
                    }
                    // Seeks to the child's id array explicitly, so reading starts at +8 wherever
                    // DetectBlockType left the shared stream.
                    SourceStream.Seek(child.Offset2 + 8, SeekOrigin.Begin);
                    i = 0;
                    for (; i < count && SourceStream.Position + 4 < fileSize; i += 1)
                    {
                        blockId = (sourceReader.ReadInt32() & 0xFFFFFFFF);
                        blockId &= 0xFFFFFFFE;

                        if (scanMode == 1)
                            SearchRecord(blockId, attachmentTree);

                        if ((blockId > 0) && TryGetPageBlock(blockId, out block))
                        {
                            records.Add(block);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                // Every declared entry must have resolved. For example, children declaring 2 and 5
                // require 7 records here.
                if (records != null && records.Count != totalCount)
                    return false;

                if (records != null && records.Count >= 1)
                {
                    first = (ExtendedRecord)records[0];
                    ExtendedRecord firstLocation = (ExtendedRecord)first;
                    // The type is detected again, now from the first data record. It replaces the
                    // type 3 of the child level and drives the switch and loads below.
                    DetectBlockType(ref blockType, ref firstLocation);
                }
                else return false;

                switch (blockType)
                {
                    case 1:
                    case 2:
                    case 0:
                    case 9:
                    case 10:
                    case 8:
                        break;
                    default:
                        return false;
                }

                if (index.DataBlocks == null)
                    index.DataBlocks = new ArrayList();
                if (totalCount == records.Count)
                {
                    foreach (ExtendedRecord record in records)
                    {
                        // A failed load stops the loop without returning, and the DataBlocks count
                        // check below decides the outcome.
                        if (!LoadBlockData(blockType, record, ref index))
                        {
                            break;
                        }
                    }
                }
                if (index.DataBlocks.Count == totalCount)
                {
                    index.BlockMaps = new ArrayList();
                    for (int page = 0; page < index.DataBlocks.Count; page++)
                    {
                        if (!ParseIndexPage(page, ref index))
                            return false;
                    }
                    if (!LoadItemEntries(ref size, ref index))
                        return false;

                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message); Logger.Fatal(ex.StackTrace);
                return false;
            }

            // Reached when the DataBlocks count does not match totalCount.
            return false;
        }

        /// <summary>
        /// One-level counterpart of TryDecodeBlockChain. data itself is handed to ReadBlockIndex,
        /// whose records are appended to index.Journals (created only when null). The records are
        /// then read, decrypted according to the first record's type, parsed page by page and
        /// finished with LoadItemEntries. Returns false on null or empty data, an empty list, an
        /// unaccepted type or a logged exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryDecodeBlockList(ref byte[] data, ref int size, ref ExtendedRecord location, ref PstFileIndex index)
        {
            bool result = false;
            if (data == null || data.Length == 0)
                return result;

            byte[] blockData = null;
            ExtendedRecord first;
            int blockCount = 0;
            uint totalSize = 0;
            int blockType = 0;
            int level = 0;
            try
            {
                if (index.Journals == null)
                    index.Journals = new ArrayList();

                if (ReadBlockIndex(data, ref index.Journals, ref blockCount, ref totalSize, ref level))
                {
                    if (index.Journals != null && index.Journals.Count >= 1)
                    {
                        blockData = null;
                        first = (ExtendedRecord)index.Journals[0];
                        ReadData(first.Offset2, first.Kind, out blockData);
                        DetectFileType(ref blockData, ref blockType, ref first);
                        switch (blockType)
                        {
                            case 1:
                            case 2:
                            case 0:
                            case 9:
                            case 10:
                            case 8:
                                break;
                            default:
                                return false;
                        }
                    }
                    else
                        return false;

                    if (index.DataBlocks == null)
                        index.DataBlocks = new ArrayList();

                    // blockCount is what ReadBlockIndex reported, and data is loaded only when the
                    // list length agrees with it.
                    if (blockCount == index.Journals.Count)
                    {
                        blockData = null;
                        foreach (ExtendedRecord record in index.Journals)
                        {
                            ReadData(record.Offset2, record.Kind, out blockData);
                            switch (blockType)
                            {
                                case 1:
                                case 9:
                                    DecryptCompressibleBlk(ref blockData, record.Kind);
                                    break;
                                case 2:
                                case 10:
                                    DecryptStrongBlk(record.BlockId, record.Kind, ref blockData);
                                    break;
                            }
                            index.DataBlocks.Add(blockData);

                            blockData = null;
                        }
                    }

                    if (index.Journals.Count == blockCount)
                    {
                        // BlockMaps is reused here when already present, rather than recreated as
                        // in the two-level methods.
                        if (index.BlockMaps == null)
                            index.BlockMaps = new ArrayList();
                        for (int page = 0; page < index.DataBlocks.Count; page++)
                        {
                            if (!ParseIndexPage(page, ref index))
                                return false;
                        }
                        if (!LoadItemEntries(ref size, ref index))
                            result = false;
                        else
                            result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message); Logger.Fatal(ex.StackTrace);
                result = false;
            }
            finally
            {
                blockData = null;
            }
            return result;
        }

        /// <summary>
        /// One-level file variant. Reads the header at location.Offset2 and wraps each resolved id
        /// in a new ExtendedRecord holding the block and its id. It stores the detected type in
        /// index.Checksum, loads every record with LoadBlockData, then parses pages and item
        /// entries. Unlike TryReadBlockTree, a failed load returns false at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryReadBlockIndex(ref int size, ref ExtendedRecord location, ref PstFileIndex index)
        {
            RecordBase block;
            ExtendedRecord first;
            ArrayList records = null;
            int signature = 0;
            int count = 0;
            int totalSize = 0;
            long blockId = 0;
            int i = 0;
            int blockType = 0;
            try
            {
                SourceStream.Seek(location.Offset2, SeekOrigin.Begin);
                signature = sourceReader.ReadInt16() & 0xFFFF;
                count = sourceReader.ReadInt16() & 0xFFFF;
                // The total is read as a signed 32-bit value and stored in Flags directly. The
                // reader is now at +8, where the ids begin, so no extra seek is needed.
                totalSize = sourceReader.ReadInt32();
                index.Flags = totalSize;
                if (index.Journals == null)
                    index.Journals = new ArrayList();
                records = index.Journals;

                i = 0;
                for (; i < count && SourceStream.Position + 4 < fileSize; i += 1)
                {
                    blockId = (sourceReader.ReadInt32() & 0xFFFFFFFF);
                    blockId &= 0xFFFFFFFE;

                    if (scanMode == 1)
                        SearchRecord(blockId, attachmentTree);
                    if ((blockId > 0) && TryGetPageBlock(blockId, out block))
                    {
                        // Each record keeps the masked id alongside the resolved block.
                        ExtendedRecord record = new ExtendedRecord(block, blockId);
                        records.Add(record);
                    }
                    else
                    {
                        break;
                    }
                }
                if (records != null && records.Count != count)
                    return false;

                if (records != null && records.Count >= 1)
                {
                    first = (ExtendedRecord)records[0];
                    DetectBlockType(ref blockType, ref first);
                    // Checksum receives the detected type before the switch, so it is set even
                    // when the type is then rejected.
                    index.Checksum = blockType;
                }
                else return false;

                switch (blockType)
                {
                    case 1:
                    case 2:
                    case 0:
                    case 9:
                    case 10:
                    case 8:
                        break;
                    default:
                        return false;
                }

                if (index.DataBlocks == null)
                    index.DataBlocks = new ArrayList();
                if (count == records.Count)
                {
                    foreach (ExtendedRecord record in records)
                    {
                        if (!LoadBlockData(blockType, record, ref index))
                            return false;
                    }
                }
                if (records.Count == count)
                {
                    if (index.BlockMaps == null)
                        index.BlockMaps = new ArrayList();
                    for (int page = 0; page < index.DataBlocks.Count; page++)
                    {
                        if (!ParseIndexPage(page, ref index))
                            return false;
                    }
                    if (!LoadItemEntries(ref size, ref index))
                        return false;

                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message); Logger.Fatal(ex.StackTrace);
                return false;
            }

            return false;
        }
    }
}

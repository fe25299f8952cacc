/*
 * Builds the block index of one stored item for the 64-bit reader. Two readers walk a two-level
 * tree, a list whose entries point to further lists of blocks, and two walk a single list; one of
 * each takes an in-memory buffer, the other reads at location. Each fills index.Journals with
 * block records and picks one block type from the first block. It then appends each block's bytes,
 * decoded or as read, to index.DataBlocks in Journals order, calls ReadBlockTable per position and
 * ReadPropertyRecords last. Count mismatches, unaccepted types and exceptions all give false, and
 * exceptions are logged.
 */
using System;
using System.IO;
using System.Collections;
using PrinoVex.Recovery.Email;
namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader64Bit : PSTReaderManager
    {
        /// <summary>
        /// Reads a two-level block tree held in buffer. ReadDescriptorList turns the buffer into
        /// descriptor records, and AppendBlockList adds each descriptor's block records to a fresh
        /// index.Journals. The summed block counts must equal the final Journals count. Returns
        /// true only when the type is accepted, the counts agree, every ReadBlockTable call
        /// succeeds and ReadPropertyRecords succeeds. A null or empty buffer returns false before
        /// anything in index is touched.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReadBufferedBlocks(ref byte[] buffer, ref int itemCount, ref PstBlocks.ExtendedRecord location, ref Pst.Index.PstFileIndex index)
        {
            bool result = false;
            if (buffer == null || buffer.Length == 0)
                return result;
            byte[] data = null;
            PstBlocks.ExtendedRecord firstBlock;
            ArrayList descriptors = null;
            int blockCount = 0; int totalBlocks = 0; uint size = 0; uint totalSize = 0;
            int blockType = 0; int level = 0;
            try
            {
                descriptors = new System.Collections.ArrayList();
                // ReadDescriptorList also reports a size, which becomes index.Flags; when it
                // fails, result stays false and nothing in index changes.
                if (ReadDescriptorList(buffer, ref descriptors, ref size))
                {
                    index.Flags = (int)size;
                    // buffer is passed by ref, so this also drops the caller's reference once its
                    // descriptors are parsed.
                    buffer = null;
                    // A new list replaces any earlier Journals, so the count checks below see only
                    // blocks from this buffer.
                    index.Journals = new System.Collections.ArrayList();

                    totalBlocks = 0;
                    totalSize = 0;
                    foreach (PstBlocks.ExtendedRecord descriptor in descriptors)
                    {
                        // Each descriptor's bytes are fetched by its Offset2 and Kind, the same
                        // pair used for every block read in this file.
                        ReadData(descriptor.Offset2, descriptor.Kind, out data);
                        // Each successful call adds its blockCount and size to the totals, and the
                        // first failure stops the loop so later descriptors are never read.
                        // Example: two descriptors reporting 3 and 5 blocks give totalBlocks 8,
                        // and Journals must then hold exactly 8 records.
                        if (AppendBlockList(data, ref index.Journals, ref blockCount, ref size, ref level))
                        {
                            totalBlocks += blockCount;
                            totalSize += size;
                        }
                        else
                            break;
                        data = null;
                    }
                    if (index.Journals != null)
                    {
                        // Any mismatch between records added and blocks reported rejects the item
                        // before any block data is decoded.
                        if (index.Journals.Count != totalBlocks)
                            return false;
                        if (index.Journals.Count > 0)
                        {
                            data = null;
                            firstBlock = (PstBlocks.ExtendedRecord)index.Journals[0];
                            ReadData(firstBlock.Offset2, firstBlock.Kind, out data);
                            // The type found from the first block's data decides how every block
                            // in Journals is decoded, so all blocks of one item are treated alike.
                            DetectFileType(ref data, ref blockType, ref firstBlock);
                            // Types 1 and 9 are decoded with DecryptCompressibleBlk, 2 and 10 with
                            // DecryptStrongBlk, and 0 and 8 are kept as read; any other type
                            // leaves result false.
                            switch (blockType)
                            {
                                case 1:
                                case 2:
                                case 0:
                                case 9:
                                case 10:
                                case 8:
                                    // An existing DataBlocks list is appended to, not replaced.
                                    if (index.DataBlocks == null)
                                        index.DataBlocks = new System.Collections.ArrayList();

                                    if (totalBlocks == index.Journals.Count)
                                    {
                                        data = null;
                                        foreach (PstBlocks.ExtendedRecord block in index.Journals)
                                        {
                                            ReadData(block.Offset2, block.Kind, out data);
                                            switch (blockType)
                                            {
                                                case 1:
                                                case 9:
                                                    DecryptCompressibleBlk(ref data, block.Kind);
                                                    break;
                                                case 2:
                                                case 10:
                                                    // The strong path also needs the block id, while the
                                                    // compressible path uses only the block kind.
                                                    DecryptStrongBlk(block.BlockId, block.Kind, ref data);
                                                    break;
                                            }
                                            // DataBlocks keeps the same order as Journals, so
                                            // ReadBlockTable can reach each block by its position.
                                            index.DataBlocks.Add(data);
                                            data = null;
                                        }
                                    }
                                    // DataBlocks may already hold entries from an earlier call, in
                                    // which case the count no longer matches and no tables are
                                    // built.
                                    if (index.DataBlocks.Count == totalBlocks)
                                    {
                                        // A new BlockMaps list is built on every pass here, unlike
                                        // the single-list readers, which reuse an existing one.
                                        index.BlockMaps = new ArrayList();
                                        for (int blockIndex = 0; blockIndex < index.DataBlocks.Count; blockIndex++)
                                        {
                                            // A failed table fails the whole index, as the maps
                                            // must stay in step with DataBlocks.
                                            if (!ReadBlockTable(blockIndex, ref index))
                                                return false;
                                        }
                                        // ReadPropertyRecords runs only after every block table is
                                        // read, and its outcome alone decides the result;
                                        // itemCount is passed through to it by ref.
                                        if (!ReadPropertyRecords(ref itemCount, ref index))
                                            result = false;
                                        else
                                            result = true;

                                    }
                                    break;
                                default:
                                    result = false;
                                    break;
                            }
                        }
                        else
                            result = false;
                    }
                    else
                        result = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with its message and stack trace and becomes a false
                // result instead of reaching the caller.
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                result = false;
            }
            finally
            {
                data = null;
            }
            return result;
        }


        /// <summary>
        /// Reads a two-level block tree stored at location. It starts with an 8-byte header (16-bit
        /// signature, 16-bit entry count, 32-bit size), followed by 8-byte ids of intermediate
        /// pages. Each page has the same header followed by ids of data blocks. It reads from the
        /// file when SourceStream is set, otherwise from copies fetched with ReadData. It returns
        /// true only when every id resolves, every block loads and all tables and property records
        /// are read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReadStreamedBlocks(ref int itemCount, ref PstBlocks.ExtendedRecord location, ref Pst.Index.PstFileIndex index)

        {
            PstIndex.RecordBase entry, firstEntry;
            ArrayList blocks = null;
            ArrayList pages = null;
            int signature = 0, entryCount = 0, totalBlocks = 0;
            uint size = 0, totalSize = 0;
            long blockId = 0;
            int i = 0;
            int blockType = 0;
            byte[] data = null;
            MemoryStream stream = null;
            BinaryReader reader = null;

            try
            {
                if (SourceStream != null)
                {
                    SourceStream.Seek(location.Offset2, SeekOrigin.Begin);

                    // Masking with 0xFFFF turns the signed 16-bit value into 0 to 65535, so a
                    // stored 0xFFFF gives 65535 rather than -1.
                    signature = sourceReader.ReadInt16() & 0xFFFF;
                    entryCount = sourceReader.ReadInt16() & 0xFFFF;
                    size = sourceReader.ReadUInt32();
                }
                else
                {
                    // Without an open SourceStream the whole list is fetched with ReadData and
                    // read from memory; the same stream and reader serve the id loop below.
                    ReadData(location.Offset2, location.Kind, out data);
                    stream = new MemoryStream(data);
                    reader = new BinaryReader(stream);
                    signature = reader.ReadInt16() & 0xFFFF;
                    entryCount = reader.ReadInt16() & 0xFFFF;
                    size = reader.ReadUInt32();
                }
                // The size field of the top list is kept as index.Flags; the sizes of the pages
                // below are only summed into totalSize.
                index.Flags = (Int32)size;

                pages = new System.Collections.ArrayList();


                // Ids start right after the 8-byte header, at location.Offset2 + 8 in the file or
                // at offset 8 in the copy.
                if (SourceStream != null)
                    SourceStream.Seek(location.Offset2 + 0x8, SeekOrigin.Begin);
                else
                    stream.Seek(0x8, SeekOrigin.Begin);

                if (SourceStream != null)
                {
                    for (i = 0; i < entryCount; i++)
                    {
                        // The file check is strict: with Length 100 and Position 92 the id in
                        // bytes 92 to 99 is not read, whereas the copy check below reads it
                        // because 100 > 100 is false.
                        if (!(SourceStream.Position + 8 < SourceStream.Length))
                            break;

                        blockId = 0;
                        entry = new PstBlocks.ExtendedRecord();
                        blockId = sourceReader.ReadInt64();

                        // The mask clears the top and lowest bits, so a stored 0x25 becomes 0x24;
                        // an id of 0 or 1 masks to 0 and ends the list.
                        blockId = blockId & 0x7FFFFFFFFFFFFFFE;

                        // In scan mode 1 every raw id is passed to SearchRecord with
                        // attachmentTree, even one that then fails to resolve.
                        if (scanMode == 1)
                            SearchRecord(blockId, attachmentTree);

                        // The first id that is zero or not found by TryGetPageBlock ends the loop,
                        // which leaves pages short of entryCount and fails the check below.
                        if (blockId > 0 && TryGetPageBlock(blockId, out entry))
                            pages.Add(entry);
                        else
                            break;
                    }
                }
                else
                {
                    // The copy path repeats the file loop, but its bound allows the last 8 bytes
                    // of the buffer to be read.
                    for (i = 0; i < entryCount; i++)
                    {
                        if (stream.Position + 8 > stream.Length)
                            break;

                        blockId = 0;
                        entry = new PstBlocks.ExtendedRecord();
                        blockId = reader.ReadInt64();

                        blockId = blockId & 0x7FFFFFFFFFFFFFFE;

                        if (scanMode == 1)
                            SearchRecord(blockId, attachmentTree);

                        if (blockId > 0 && TryGetPageBlock(blockId, out entry))
                            pages.Add(entry);
                        else
                            break;
                    }
                }
                // Every listed page must resolve; a partial list is rejected before any page is
                // opened.
                if (pages != null && pages.Count != entryCount)
                    return false;

                // Journals is always replaced here, and blocks is the same list, so leaf records
                // added below land in index.Journals.
                index.Journals = new ArrayList();
                blocks = index.Journals;
                totalBlocks = 0;
                totalSize = 0;
                foreach (PstBlocks.ExtendedRecord page in pages)
                {
                    // Pages are read from SourceStream when it is open, otherwise from a decoded
                    // copy of each page's data, as the list header above.
                    Stream pageStream = SourceStream;
                    BinaryReader pageReader = sourceReader;
                    long pageStart = page.Offset2;
                    // In the file path pages are read in place, so the file size bounds the id
                    // loop.
                    long pageEnd = fileSize;
                    if (SourceStream == null)
                    {
                        // In the copy path each page gets its own stream over its fetched data, so
                        // offsets inside it start at 0.
                        ReadData(page.Offset2, page.Kind, out data);
                        pageStream = new MemoryStream(data);
                        pageReader = new BinaryReader(pageStream);
                        pageStart = 0;
                        // The buffer may be read up to its last byte.
                        pageEnd = pageStream.Length + 1;
                    }
                    pageStream.Seek(pageStart, SeekOrigin.Begin);

                    signature = pageReader.ReadInt16() & 0xFFFF;
                    entryCount = pageReader.ReadInt16() & 0xFFFF;
                    size = pageReader.ReadUInt32();

                    // Counts are added before the page's type is checked, so a page that is
                    // skipped or not of type 3 still raises totalBlocks. The final count check
                    // then fails unless that page lists no entries. Example: pages listing 4 and 6
                    // entries give totalBlocks 10, and both must be type 3 with all ids resolved
                    // for blocks to reach 10.
                    totalBlocks += entryCount;
                    totalSize += size;
                    entry = page;
                    PstBlocks.ExtendedRecord pageRecord = (PstBlocks.ExtendedRecord)entry;
                    // DetectBlockType decides the page's type from its record; a page it fails on
                    // is skipped.
                    if (!DetectBlockType(ref blockType, ref pageRecord))
                        continue;
                    // Only a type 3 page has its block ids read.
                    if (blockType == 3)
                    {
                        // The page's block ids start after its own 8-byte header.
                        pageStream.Seek(pageStart + 0x8, SeekOrigin.Begin);
                        for (i = 0; i < entryCount; i++)
                        {
                            // For the file this bound uses fileSize, not the stream length used
                            // for the outer list, so both must agree for the two levels to stop
                            // at the same place.
                            if (!(pageStream.Position + 8 < pageEnd))
                                break;

                            blockId = 0;
                            entry = new PstBlocks.ExtendedRecord();
                            blockId = pageReader.ReadInt64();

                            blockId = blockId & 0x7FFFFFFFFFFFFFFE;

                            if (scanMode == 1)
                                SearchRecord(blockId, attachmentTree);

                            // Leaf records go straight into blocks, which is index.Journals, in
                            // page order and then entry order.
                            if (blockId > 0 && TryGetPageBlock(blockId, out entry))
                                blocks.Add(entry);
                            else
                                break;
                        }
                    }
                }


                // The leaf count must equal the sum of all page entry counts, and an empty tree is
                // rejected.
                if (blocks != null && blocks.Count != totalBlocks)
                    return false;
                if (blocks != null && blocks.Count > 0)
                {
                    firstEntry = (PstBlocks.ExtendedRecord)blocks[0];
                    PstBlocks.ExtendedRecord firstRecord = (PstBlocks.ExtendedRecord)firstEntry;
                    // The first leaf block decides the type used to decode all of them.
                    DetectBlockType(ref blockType, ref firstRecord);
                }
                else
                    return false;

                // Any type outside these six rejects the item before DataBlocks is touched.
                switch (blockType)
                {
                    case 1:
                    case 2:
                    case 0:
                    case 9:
                    case 10:
                    case 8:
                        {
                            if (index.DataBlocks == null)
                                index.DataBlocks = new System.Collections.ArrayList();

                            if (totalBlocks == blocks.Count)
                            {
                                foreach (PstBlocks.ExtendedRecord block in blocks)
                                {
                                    // A decode failure stops the loop, leaving DataBlocks short so
                                    // the count check below fails.
                                    if (!LoadDecodedBlock(blockType, block, ref index))
                                        break;
                                }
                            }

                            if (index.DataBlocks.Count == totalBlocks)
                            {
                                // BlockMaps is rebuilt from scratch, as in the buffered two-level
                                // reader.
                                index.BlockMaps = new ArrayList();
                                for (int blockIndex = 0; blockIndex < index.DataBlocks.Count; blockIndex++)
                                {
                                    if (!ReadBlockTable(blockIndex, ref index))
                                        return false;
                                }
                                // A property record failure rejects the item even though
                                // DataBlocks and BlockMaps were already filled.
                                if (!ReadPropertyRecords(ref itemCount, ref index))
                                    return false;
                                return true;
                            }
                        }
                        break;
                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                return false;
            }
            // Reached when the DataBlocks count does not match, such as after a block that failed
            // to load.
            return false;
        }

        /// <summary>
        /// Reads a single-level block list held in buffer. One AppendBlockList call adds its block
        /// records to index.Journals, which is kept if it already exists. The blocks are then
        /// decoded inline as in the two-level buffered reader, and their tables and property
        /// records are read. Returns false for a null or empty buffer, a failed AppendBlockList, an
        /// empty Journals, an unaccepted type or any exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReadBufferedBlockList(ref byte[] buffer, ref int itemCount, ref PstBlocks.ExtendedRecord location, ref Pst.Index.PstFileIndex index)
        {
            bool result = false;
            if (buffer == null || buffer.Length == 0)
                return result;
            byte[] data = null;
            PstBlocks.ExtendedRecord firstBlock;
            int blockCount = 0; uint size = 0;
            int blockType = 0;
            try
            {
                if (index.Journals == null)
                    index.Journals = new System.Collections.ArrayList();

                int level = 0;
                // AppendBlockList reports blockCount and size for this buffer; this reader stores
                // neither size nor flags on the index, unlike the other three.
                if (AppendBlockList(buffer, ref index.Journals, ref blockCount, ref size, ref level))
                {
                    if (index.Journals != null)
                    {
                        if (index.Journals.Count > 0)
                        {
                            data = null;
                            firstBlock = (PstBlocks.ExtendedRecord)index.Journals[0];
                            ReadData(firstBlock.Offset2, firstBlock.Kind, out data);
                            DetectFileType(ref data, ref blockType, ref firstBlock);
                            switch (blockType)
                            {
                                case 1:
                                case 2:
                                case 0:
                                case 9:
                                case 10:
                                case 8:
                                    if (index.DataBlocks == null)
                                        index.DataBlocks = new System.Collections.ArrayList();

                                    // Decoding and the table step run only when Journals holds
                                    // exactly the number of blocks AppendBlockList reported.
                                    if (blockCount == index.Journals.Count)
                                    {
                                        data = null;
                                        foreach (PstBlocks.ExtendedRecord block in index.Journals)
                                        {
                                            ReadData(block.Offset2, block.Kind, out data);
                                            switch (blockType)
                                            {
                                                case 1:
                                                case 9:
                                                    DecryptCompressibleBlk(ref data, block.Kind);
                                                    break;
                                                case 2:
                                                case 10:
                                                    DecryptStrongBlk(block.BlockId, block.Kind, ref data);
                                                    break;
                                            }
                                            index.DataBlocks.Add(data);
                                            data = null;
                                        }
                                    }
                                    if (index.Journals.Count == blockCount)
                                    {
                                        // An existing BlockMaps list is reused rather than
                                        // replaced.
                                        if (index.BlockMaps == null)
                                            index.BlockMaps = new ArrayList();
                                        // The loop covers every entry in DataBlocks, including any
                                        // added before this call.
                                        for (int blockIndex = 0; blockIndex < index.DataBlocks.Count; blockIndex++)
                                        {
                                            // A failed table fails the whole index, as the maps
                                            // must stay in step with DataBlocks.
                                            if (!ReadBlockTable(blockIndex, ref index))
                                                return false;
                                        }
                                        if (!ReadPropertyRecords(ref itemCount, ref index))
                                            result = false;
                                        else
                                            result = true;

                                    }
                                    break;
                                default:
                                    result = false;
                                    break;
                            }
                        }
                        else
                            result = false;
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
                data = null;
            }
            return result;
        }

        /// <summary>
        /// Reads a single-level block list stored at location. It holds an 8-byte header (16-bit
        /// signature, 16-bit entry count, 32-bit flags) followed by entryCount 8-byte block ids.
        /// Each resolved id is wrapped in a new ExtendedRecord with its masked id and appended to
        /// index.Journals. Blocks are then loaded with LoadDecodedBlock before tables and property
        /// records are read. It reads from the file when SourceStream is set, otherwise from a copy
        /// fetched with ReadData.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReadStreamedBlockList(ref int itemCount, ref PstBlocks.ExtendedRecord location, ref Pst.Index.PstFileIndex index)
        {
            PstIndex.RecordBase entry;
            PstBlocks.ExtendedRecord firstEntry;
            ArrayList blocks = null;
            int signature = 0, entryCount = 0, flags = 0; long blockId = 0;
            int i = 0; int blockType = 0;
            byte[] data = null;
            MemoryStream stream = null;
            BinaryReader reader = null;
            try
            {
                if (SourceStream != null)
                {
                    SourceStream.Seek(location.Offset2, SeekOrigin.Begin);
                    signature = sourceReader.ReadInt16() & 0xFFFF;
                    entryCount = sourceReader.ReadInt16() & 0xFFFF;
                    flags = sourceReader.ReadInt32();
                }
                else
                {
                    ReadData(location.Offset2, location.Kind, out data);
                    stream = new MemoryStream(data);
                    reader = new BinaryReader(stream);
                    signature = reader.ReadInt16() & 0xFFFF;
                    entryCount = reader.ReadInt16() & 0xFFFF;
                    flags = reader.ReadInt32();
                }
                index.Flags = flags;

                if (index.Journals == null)
                    index.Journals = new System.Collections.ArrayList();
                // blocks is the same list as index.Journals, which is kept if it already exists.
                blocks = index.Journals;

                if (SourceStream != null)
                {
                    for (i = 0; i < entryCount; i++)
                    {
                        if (!(SourceStream.Position + 8 < SourceStream.Length))
                            break;

                        blockId = 0;
                        entry = new PstIndex.RecordBase();
                        blockId = sourceReader.ReadInt64();

                        blockId = blockId & 0x7FFFFFFFFFFFFFFE;

                        if (scanMode == 1)
                            SearchRecord(blockId, attachmentTree);

                        if (blockId > 0 && TryGetPageBlock(blockId, out entry))
                        {
                            // TryGetPageBlock fills a plain RecordBase here, so it is wrapped with
                            // the masked id into an ExtendedRecord, the type later steps cast each
                            // entry to.
                            PstBlocks.ExtendedRecord record = new PstBlocks.ExtendedRecord(entry, blockId);
                            blocks.Add(record);
                        }
                        else
                            break;
                    }
                }
                else
                {
                    for (i = 0; i < entryCount; i++)
                    {
                        if (stream.Position + 8 > stream.Length)
                            break;

                        blockId = 0;
                        entry = new PstIndex.RecordBase();
                        blockId = reader.ReadInt64();

                        blockId = blockId & 0x7FFFFFFFFFFFFFFE;

                        if (scanMode == 1)
                            SearchRecord(blockId, attachmentTree);

                        if (blockId > 0 && TryGetPageBlock(blockId, out entry))
                        {
                            PstBlocks.ExtendedRecord record = new PstBlocks.ExtendedRecord(entry, blockId);
                            blocks.Add(record);
                        }
                        else
                            break;
                    }
                }

                // The check counts every record in Journals, so it passes only when Journals held
                // nothing before this call and every id resolved. Example: with entryCount 5 and
                // the third id not found, 2 records are added and the item is rejected.
                if (blocks != null && blocks.Count != entryCount)
                    return false;
                if (blocks != null && blocks.Count > 0)
                {
                    firstEntry = (PstBlocks.ExtendedRecord)blocks[0];
                    DetectBlockType(ref blockType, ref firstEntry);
                    // Of the four readers only this one stores the detected type on the index.
                    index.Checksum = blockType;
                }
                else
                    return false;

                // Any type outside these six rejects the item before DataBlocks is touched.
                switch (blockType)
                {
                    case 1:
                    case 2:
                    case 0:
                    case 9:
                    case 10:
                    case 8:
                        {
                            if (index.DataBlocks == null)
                                index.DataBlocks = new System.Collections.ArrayList();

                            if (entryCount == blocks.Count)
                            {
                                foreach (PstBlocks.ExtendedRecord block in blocks)
                                {
                                    // A decode failure rejects the item at once, though blocks
                                    // already added stay in DataBlocks.
                                    if (!LoadDecodedBlock(blockType, block, ref index))
                                        return false;
                                }
                            }
                            if (blocks.Count == entryCount)
                            {
                                // An existing BlockMaps list is reused rather than replaced.
                                if (index.BlockMaps == null)
                                    index.BlockMaps = new ArrayList();

                                for (int blockIndex = 0; blockIndex < index.DataBlocks.Count; blockIndex++)
                                {
                                    if (!ReadBlockTable(blockIndex, ref index))
                                        return false;
                                }
                                // A property record failure rejects the item even though its
                                // blocks and tables were already added to the index.
                                if (!ReadPropertyRecords(ref itemCount, ref index))
                                    return false;
                                return true;
                            }
                        }
                        break;
                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                return false;
            }
            return false;
        }
    }
}

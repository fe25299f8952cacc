/*
 * Reads the block-tree and index pages of a PST-style file and turns what they reference into
 * block lists on a PstFileIndex. ReadIndexEntries and ReadBlockPointers walk fixed-size entry
 * pages and keep only entries whose ids TryGetPageBlock can resolve. The four Try methods build a
 * list of leaf block records (Journals), either from buffers or straight from SourceStream. They
 * choose one format code from the first leaf and read and decode every leaf into DataBlocks in the
 * same order. They then run ReadHeapPage for each index and finish with ReadRecordList. They share
 * fileSize, scanMode and the SourceStream/sourceReader position, and each list must match its
 * declared count before the next stage runs.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Email
{
    using TORTEZA.SysReader2Helper;
    using PstBlocks;
    using PstIndex;
    using Records.Counters;
    using PstProperties;
    using Pst.Index;
    using Cryptography.Loader;
    public partial class PSTReader2013 : PSTReaderManager
    {
        /// <summary>
        /// Collects 24-byte entries from one index page into s.Notes, keeping an entry only when
        /// its Step id resolves through TryGetPageBlock and its Limit id is zero or also resolves.
        /// The page is read straight from FilePath when the path has one of three suffixes, and
        /// otherwise from the block described by o via ReadData. Failures during the entry loop are
        /// logged; failures before it are dropped without logging, leaving s.Notes as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadIndexEntries(ref ExtendedRecord o, ref PstFileIndex s)
        {
            FileStream fileStream = null;
            BinaryReader binaryReader = null;
            byte[] array = null;
            MemoryStream memoryStream = null;
            try
            {
                // The suffix test picks the source. With a matching path, offsets are absolute
                // file positions; otherwise the block is copied into memory and offsets start at 0
                // inside the buffer.
                if (!string.IsNullOrEmpty(this.FilePath) && (this.FilePath.EndsWith(CryptoLoader.DecodeResourceString(13432), StringComparison.OrdinalIgnoreCase) || this.FilePath.EndsWith(CryptoLoader.DecodeResourceString(13444), StringComparison.OrdinalIgnoreCase) || this.FilePath.EndsWith(CryptoLoader.DecodeResourceString(13456), StringComparison.OrdinalIgnoreCase)))
                {
                    fileStream = new FileStream(this.FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    binaryReader = new BinaryReader(fileStream);
                }
                else
                {
                    // ReadData fills array with the block at o.Offset2, so the header in this path
                    // is read from buffer position 0.
                    this.ReadData(o.Offset2, o.Kind, out array);
                    memoryStream = new MemoryStream(array);
                    binaryReader = new BinaryReader(memoryStream);
                }
                // Only the file path needs this seek: the memory stream already starts at the
                // block's first byte.
                if (fileStream != null)
                {
                    fileStream.Seek(o.Offset2, SeekOrigin.Begin);
                }
                // The eight-byte header is two unsigned 16-bit values and a 32-bit value; only the
                // second one, num2, bounds the entry loop. The 65535 mask turns a raw 0xFFFF, read
                // as -1, into 65535.
                int num = (int)(binaryReader.ReadInt16() & 65535);
                int num2 = (int)(binaryReader.ReadInt16() & 65535);
                int num3 = binaryReader.ReadInt32();
                int num4 = 0;
                int num5 = 0;
                RecordBase record = null;
                RecordBase record2 = null;
                if (s.Notes == null)
                    s.Notes = new ArrayList();
                ArrayList entries = s.Notes;
                bool flag = false;
                bool flag2 = false;
                try
                {
                    // Entries start right after the 8-byte header: at o.Offset2 + 8 in the file,
                    // or at 8 in the buffer.
                    long num6 = o.Offset2 + 8L;
                    if (fileStream == null)
                        num6 = 8L;
                    num4 = 0;
                    // The loop stops after num2 entries or when num6 + 24 is no longer below
                    // fileSize. For example, num2 = 3 reads entries at relative offsets 8, 32 and
                    // 56.
                    for ( ; num4<num2 && num6 + 24L < fileSize; num4++)
                    {
                        binaryReader.BaseStream.Seek(num6, SeekOrigin.Begin);
                        LongQuad record3;
                        record3 = default(LongQuad);
                        // Start always holds a file-relative position. In buffer mode the buffer
                        // position is shifted by o.Offset2, so with Offset2 = 4096 the first entry
                        // gets Start = 4104, the same value the file path gives.
                        if (fileStream != null)
                            record3.Start = fileStream.Position;
                        else
                            record3.Start = memoryStream.Position + o.Offset2;
                        // Casting to ulong sign-extends a negative int, and the mask keeps only
                        // the low 32 bits. A raw -1 therefore becomes 4294967295 instead of a
                        // negative long.
                        record3.End = (long)((ulong)binaryReader.ReadInt32() & 4294967295UL);
                        // These four bytes are read only to move past them; num5 is not used
                        // afterwards.
                        num5 = binaryReader.ReadInt32();
                        record3.Step = binaryReader.ReadInt64();
                        record3.Limit = binaryReader.ReadInt64();
                        // The mask 0x7FFFFFFFFFFFFFFE clears the top and lowest bits of both ids
                        // before lookup. A raw Step of 0x25 becomes 0x24.
                        record3.Step = (record3.Step & 9223372036854775806L);
                        record3.Limit = (record3.Limit & 9223372036854775806L);
                        num6 += 24L;
                        // In scan mode the pair is passed to TrySearchRecordPair before the
                        // validity checks, so entries that are dropped below are still searched.
                        if (1 == scanMode)
                            TrySearchRecordPair(record3.Step, record3.Limit);
                        flag = (record3.Step > 0L ? this.TryGetPageBlock(record3.Step, out record) : false);
                        // A zero Limit counts as valid, meaning no second block. Step must be
                        // positive and must resolve, or the entry is skipped.
                        flag2 = (record3.Limit == 0L ? true : this.TryGetPageBlock(record3.Limit, out record2));
                        if (flag && flag2)
                        {
                            entries.Add(record3);
                        }
                    }
                }
                catch (Exception ex)
                {
                    PSTReaderManager.Logger.Fatal(ex.Message);
                    PSTReaderManager.Logger.Fatal(ex.StackTrace);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Closing the BinaryReader also closes the stream it wraps, so this covers the
                // memory stream too.
                if (binaryReader != null)
                    binaryReader.Close();
                binaryReader = null;
                if (fileStream != null)
                    fileStream.Close();
                fileStream = null;
            }
        }
        /// <summary>
        /// Parses the 16-byte entries of the page held in o, adds each entry whose masked Third id
        /// resolves through TryGetPageBlock to s.BlockEntries, and passes that block's data to
        /// ParseNodeList. Entries that do not resolve are skipped rather than ending the loop. The
        /// caller's buffer reference is cleared on every exit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadBlockPointers(ref byte[] o, ref PstFileIndex s)
        {
            MemoryStream memoryStream = null;
            BinaryReader binaryReader = null;
            try
            {
                try
                {
                    memoryStream = new MemoryStream(o);
                    binaryReader = new BinaryReader(memoryStream);
                    // The header is two unsigned 16-bit values and a 32-bit value; num2 is the
                    // entry count.
                    int num = (int)(binaryReader.ReadInt16() & 65535);
                    int num2 = (int)(binaryReader.ReadInt16() & 65535);
                    int num3 = binaryReader.ReadInt32();
                    int num4 = 0;
                    RecordBase record = null;
                    if (s.BlockEntries == null)
                        s.BlockEntries = new ArrayList();
                    bool flag = false;
                    try
                    {
                        byte[] array = null;
                        num4 = 0;
                        // The loop also stops before an entry that would run past the end of the
                        // buffer. A 40-byte buffer yields at most two entries, at 8 and 24,
                        // whatever num2 says.
                        for ( ; num4<num2 && memoryStream.Position + 16L <= memoryStream.Length; num4++)
                        {
                            LongTriad record2;
                            record2 = default(LongTriad);
                            record2.Second = binaryReader.ReadInt64();
                            record2.Third = binaryReader.ReadInt64();
                            // Only Third is masked; it clears the top and lowest bits, just as the
                            // other readers do for block ids.
                            record2.Third = (record2.Third & 9223372036854775806L);
                            if (1 == scanMode)
                                TrySearchRecordPair(record2.Third, 0L);
                            // record holds the resolved block, and its Offset2 and Kind are used
                            // for the read just below.
                            flag = (record2.Third > 0L ? this.TryGetPageBlock(record2.Third, out record) : false);
                            if (flag)
                            {
                                s.BlockEntries.Add(record2);
                                // The block's data is read only after its pointer has been
                                // recorded, so BlockEntries also lists blocks whose node list
                                // fails to parse.
                                this.ReadData(record.Offset2, record.Kind, out array);
                                ExtendedRecord block = (ExtendedRecord)record;
                                this.ParseNodeList(ref array, ref s);
                                array = null;
                            }
                        }
                        array = null;
                    }
                    catch (Exception ex)
                    {
                        PSTReaderManager.Logger.Fatal(ex.Message);
                        PSTReaderManager.Logger.Fatal(ex.StackTrace);
                    }
                }
                catch (Exception ex2)
                {
                    PSTReaderManager.Logger.Fatal(ex2.Message);
                    PSTReaderManager.Logger.Fatal(ex2.StackTrace);
                }
            }
            finally
            {
                if (binaryReader != null)
                {
                    binaryReader.Close();
                    binaryReader = null;
                }
                if (memoryStream != null)
                {
                    memoryStream.Close();
                    memoryStream = null;
                }
                // o is passed by ref, so this drops the caller's reference to the page buffer as
                // well.
                o = null;
            }
        }
        
        
        /// <summary>
        /// Decodes a two-level block tree whose top level is the buffer o. ReadNodeList yields
        /// intermediate nodes, and each node's descriptor list adds leaf records to aa.Journals.
        /// The leaves are read and decoded in order into aa.DataBlocks, then each is parsed with
        /// ReadHeapPage and the whole set with ReadRecordList using s. It returns true only if
        /// every stage succeeds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryDecodeBlockTree(ref byte[] o, ref int s, ref ExtendedRecord z, ref PstFileIndex aa)
        {
            bool result = false;
            // An empty or null top buffer returns false before any field of aa is touched.
            if (o == null || o.Length == 0)
                return result;
            byte[] array = null;
            ArrayList arrayList = null;
            int num = 0;
            int num2 = 0;
            uint num3 = 0U;
            uint num4 = 0U;
            int num5 = 0;
            int num6 = 0;

            try
            {
                arrayList = new ArrayList();
                // ReadNodeList fills arrayList with node records and sets num3. That value becomes
                // aa.Flags before num3 is reused as a per-node counter.
                if (this.ReadNodeList(o, ref arrayList, ref num3))
                {
                    aa.Flags = (int)num3;
                    // The top buffer is not needed after parsing, and clearing it through ref also
                    // releases the caller's copy.
                    o = null;
                    aa.Journals = new ArrayList();
                    num2 = 0;
                    num4 = 0U;
                    foreach (ExtendedRecord node in arrayList)
                    {
                        this.ReadData((long)node.Offset2, node.Kind, out array);
                        // Each call appends that node's leaves to aa.Journals and reports the
                        // count in num. The totals add up in num2, and the first failure stops the
                        // walk. For example, two nodes that declare 3 and 2 leaves give num2 = 5.
                        if (this.ReadDescriptorList(array, ref aa.Journals, ref num, ref num3, ref num6))
                        {
                            num2 += num;
                            num4 += num3;
                        }
                        else
                            break;
                        array = null;
                    }
                    // A mismatch means some node failed or declared more leaves than it gave, so
                    // the tree is rejected.
                    if (aa.Journals != null && aa.Journals.Count != num2)
                    {
                        result = false;
                    }
                    else if (aa.Journals != null && aa.Journals.Count >= 1)
                    {
                        array = null;
                        ExtendedRecord block = (ExtendedRecord)aa.Journals[0];
                        this.ReadData((long)block.Offset2, block.Kind, out array);
                        // The format is detected once from the first leaf and then applied to
                        // every leaf below.
                        this.DetectBlockFormat(ref array, ref num5, ref block);
                        int num7 = num5;

                        // Codes 1 and 9 are decoded as compressible, and 2 and 10 as strong. Codes
                        // 0 and 8 are kept as read. Any other code rejects the tree.
                        if (num7 == 1 || num7 == 2 || num7 == 0 || num7 == 9 || num7 == 10 || num7 == 8)
                        {
                            if (aa.DataBlocks == null)
                                aa.DataBlocks = new ArrayList();
                            if (num2 == aa.Journals.Count)
                            {
                                array = null;
                                foreach (ExtendedRecord current in aa.Journals)
                                {
                                    this.ReadData((long)current.Offset2, current.Kind, out array);
                                    // Strong decoding also needs the block's BlockId; compressible
                                    // decoding needs only the Kind.
                                    switch (num5)
                                    {
                                        case 1:
                                        case 9:
                                            this.DecryptCompressibleBlk(ref array, current.Kind);
                                            break;
                                        case 2:
                                        case 10:
                                            this.DecryptStrongBlk(current.BlockId, current.Kind, ref array);
                                            break;
                                    }
                                    // Buffers are added in Journals order, so DataBlocks[i]
                                    // belongs to Journals[i].
                                    aa.DataBlocks.Add(array);
                                    array = null;
                                }
                            }
                            // Blocks are parsed only when every expected block has been decoded,
                            // so the indices given to ReadHeapPage match the order of Journals.
                            if (aa.DataBlocks.Count == num2)
                            {
                                aa.BlockMaps = new ArrayList();
                                for (int i = 0; i < aa.DataBlocks.Count; i++)
                                {
                                    // Pages are parsed by index into aa. One failure returns false
                                    // at once, leaving BlockMaps partly filled.
                                    if (!this.ReadHeapPage(i, ref aa))
                                    {
                                        return false;
                                    }
                                }
                                // ReadRecordList runs only after all pages are parsed, and its
                                // result becomes the method's result.
                                if (!this.ReadRecordList(ref s, ref aa))
                                {
                                    result = false;
                                }
                                else
                                    result = true;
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
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                result = false;
            }
            finally
            {
                array = null;
            }
            return result;
        }
        /// <summary>
        /// Reads a two-level block tree straight from SourceStream, starting at s.Offset2.
        /// Top-level ids lead to intermediate blocks, and only intermediate blocks of type 3 give
        /// their child ids to z.Journals. After that the leaves are decoded through AddBlockData,
        /// parsed page by page, and finished with ReadRecordList using o.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryReadExtendedBlocks(ref int o, ref ExtendedRecord s, ref PstFileIndex z)
        {
            RecordBase record;
            ArrayList arrayList = null;
            ArrayList arrayList2 = null;
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            uint num4 = 0U;
            uint num5 = 0U;
            long num6 = 0L;
            int num7 = 0;
            int num8 = 0;
            try
            {
                // The top block's header gives the entry count num2, and its 32-bit value is
                // stored in z.Flags.
                this.SourceStream.Seek((long)s.Offset2, SeekOrigin.Begin);
                num = (int)(this.sourceReader.ReadInt16() & 65535);
                num2 = (int)(this.sourceReader.ReadInt16() & 65535);
                num4 = this.sourceReader.ReadUInt32();
                z.Flags = (int)num4;
                arrayList2 = new ArrayList();
                // Ids start after the 8-byte header and are read as consecutive 8-byte values.
                this.SourceStream.Seek((long)(s.Offset2 + 8L), SeekOrigin.Begin);
                num7 = 0;
                // The walk ends after num2 ids, at the end of the file, or at the first id that
                // does not resolve.
                while (num7<num2 && this.SourceStream.Position + 8L < fileSize)
                {
                    num6 = 0L;
                    record = new ExtendedRecord();
                    num6 = this.sourceReader.ReadInt64();
                    // This clears the top and lowest bits of the id before it is looked up.
                    num6 &= 9223372036854775806L;
                    // The position is saved and restored around the lookup, so the next id is read
                    // from where this one ended even if SearchRecord or TryGetPageBlock moves the
                    // shared stream.
                    long position = this.SourceStream.Position;
                    if (1 == this.scanMode)
                        SearchRecord(num6, this.attachmentTree);
                    if (num6 > 0L && this.TryGetPageBlock(num6, out record))
                    {
                        arrayList2.Add(record);
                    }
                    else
                        break;
                    this.SourceStream.Position = position;
                    num7++;
                }
                // Every top-level id must resolve; a single failure rejects the whole tree.
                if (arrayList2 != null && arrayList2.Count != num2)
                {
                    return false;
                }
                z.Journals = new ArrayList();
                arrayList = z.Journals;
                num3 = 0;
                num5 = 0U;
                foreach (ExtendedRecord record3 in arrayList2)
                {
                    this.SourceStream.Seek((long)record3.Offset2, SeekOrigin.Begin);
                    num = (int)(this.sourceReader.ReadInt16() & 65535);
                    num2 = (int)(this.sourceReader.ReadInt16() & 65535);
                    num4 = this.sourceReader.ReadUInt32();
                    // Each intermediate block's declared count goes into num3 before its type is
                    // checked. If a block is skipped here, its count is still expected, so the
                    // count check below fails unless that count was zero.
                    num3 += num2;
                    num5 += num4;
                    record = record3;
                    ExtendedRecord block = (ExtendedRecord)record;
                    if (!this.DetectBlockType(ref num8, ref block))
                    {
                        continue;
                    }
                    // Only type 3 blocks are expanded; their child ids are read with the same
                    // masking and position handling as the top level.
                    if (num8 == 3)
                    {
                        this.SourceStream.Seek((long)(record3.Offset2 + 8L), SeekOrigin.Begin);
                        num7 = 0;
                        while (num7<num2 && this.SourceStream.Position + 8L < fileSize)
                        {
                            num6 = 0L;
                            record = new ExtendedRecord();
                            num6 = this.sourceReader.ReadInt64();
                            num6 &= 9223372036854775806L;
                            long position2 = this.SourceStream.Position;
                            if (1 == this.scanMode)
                                SearchRecord(num6, this.attachmentTree);
                            if (num6 > 0L && this.TryGetPageBlock(num6, out record))
                            {
                                arrayList.Add(record);
                            }
                            else
                                break;
                            this.SourceStream.Position = position2;
                            num7++;
                        }
                    }
                }
                // The leaves must total exactly the sum of the declared counts. For example,
                // counts 4 and 6 need 10 leaves in Journals.
                if (arrayList != null && arrayList.Count != num3)
                {
                    return false;
                }
                if (arrayList != null && arrayList.Count >= 1)
                {
                    record = (ExtendedRecord)arrayList[0];
                    ExtendedRecord record4 = (ExtendedRecord)record;
                    // The first leaf's type is stored in num8 and is used for every leaf when
                    // AddBlockData is called.
                    this.DetectBlockType(ref num8, ref record4);
                }
                else
                {
                    return false;
                }
                // The accepted codes are the same six the buffered decoders accept.
                if (num8 != 1 && num8 != 2 && num8 != 0 && num8 != 9 && num8 != 10 && num8 != 8)
                {
                    return false;
                }
                if (z.DataBlocks == null)
                    z.DataBlocks = new ArrayList();
                // A false result from AddBlockData ends the loop, and the DataBlocks count check
                // that follows then rejects the tree.
                if (num3 == arrayList.Count)
                {
                    foreach (ExtendedRecord current in arrayList)
                    {
                        if (!AddBlockData(num8, current, ref z))
                        {
                            break;
                        }
                    }
                }
                // Unless DataBlocks holds exactly num3 buffers, the method skips parsing and
                // returns false at the end.
                if (z.DataBlocks.Count == num3)
                {
                    z.BlockMaps = new ArrayList();
                    for (int i = 0; i < z.DataBlocks.Count; i++)
                    {
                        if (!this.ReadHeapPage(i, ref z))
                        {
                            return false;
                        }
                    }
                    if (!this.ReadRecordList(ref o, ref z))
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                return false;
            }

            return false;
        }

        
       
        /// <summary>
        /// Decodes a single-level block list whose descriptor buffer is o itself. It appends the
        /// leaf records to aa.Journals, decodes them by the first leaf's format into aa.DataBlocks,
        /// and parses them with ReadHeapPage and then ReadRecordList using s.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryDecodeBufferedBlocks(ref byte[] o, ref int s, ref ExtendedRecord z, ref PstFileIndex aa)
        {
            bool result = false;
            if (o == null || o.Length == 0)
                return result;
            byte[] array = null;
            ExtendedRecord record2;
            int num = 0;
            uint num2 = 0U;
            int num3 = 0;
            try
            {
                // Journals is created only if missing. Because ReadDescriptorList appends, the
                // check against num passes only if the list started empty.
                if (aa.Journals == null)
                    aa.Journals = new ArrayList();
                int record = 0;
                // The last count from ReadDescriptorList goes into record, which is not used; num
                // receives the expected leaf count. If the call fails, result stays false.
                if (this.ReadDescriptorList(o, ref aa.Journals, ref num, ref num2, ref record))
                {
                    if (aa.Journals != null && aa.Journals.Count >= 1)
                    {
                        array = null;
                        record2 = (ExtendedRecord)aa.Journals[0];
                        this.ReadData((long)record2.Offset2, record2.Kind, out array);
                        this.DetectBlockFormat(ref array, ref num3, ref record2);
                        int num4 = num3;

                        if (num4 == 1 || num4 == 2 || num4 == 0 || num4 == 9 || num4 == 10 || num4 == 8)
                        {
                            if (aa.DataBlocks == null)
                                aa.DataBlocks = new ArrayList();
                            // Leaves are decoded only when every descriptor produced a record;
                            // otherwise DataBlocks is left as it was.
                            if (num == aa.Journals.Count)
                            {
                                array = null;
                                foreach (ExtendedRecord current in aa.Journals)
                                {
                                    this.ReadData((long)current.Offset2, current.Kind, out array);
                                    switch (num3)
                                    {
                                        case 1:
                                        case 9:
                                            this.DecryptCompressibleBlk(ref array, current.Kind);
                                            break;
                                        case 2:
                                        case 10:
                                            this.DecryptStrongBlk(current.BlockId, current.Kind, ref array);
                                            break;
                                        default:
                                            break;
                                    }
                                    aa.DataBlocks.Add(array);
                                    array = null;
                                }
                            }
                            // This gate checks Journals against num. The parse loop then runs over
                            // whatever DataBlocks holds at that point.
                            if (aa.Journals.Count == num)
                            {
                                // An existing BlockMaps list is reused and extended, not replaced.
                                if (aa.BlockMaps == null)
                                    aa.BlockMaps = new ArrayList();
                                for (int i = 0; i < aa.DataBlocks.Count; i++)
                                {
                                    if (!this.ReadHeapPage(i, ref aa))
                                    {
                                        return false;
                                    }
                                }
                                if (!this.ReadRecordList(ref s, ref aa))
                                {
                                    result = false;
                                }
                                else
                                    result = true;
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
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                result = false;
            }
            finally
            {
                array = null;
            }
            return result;
        }
        /// <summary>
        /// Reads a single-level block list straight from SourceStream, starting at s.Offset2. Each
        /// resolved id is wrapped with its id into an ExtendedRecord in z.Journals. It then decodes
        /// every leaf through AddBlockData, parses the pages, and finishes with ReadRecordList
        /// using o.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryReadBlockIndex(ref int o, ref ExtendedRecord s, ref PstFileIndex z)
        {
            RecordBase record;
            ExtendedRecord record2;
            ArrayList arrayList = null;
            int num = 0;
            int num2 = 0;
            uint num3 = 0U;
            long num4 = 0L;
            int num5 = 0;
            int num6 = 0;
            try
            {
                // The header's entry count is num2, and its 32-bit value goes to z.Flags.
                this.SourceStream.Seek((long)s.Offset2, SeekOrigin.Begin);
                num = (int)(this.sourceReader.ReadInt16() & 65535);
                num2 = (int)(this.sourceReader.ReadInt16() & 65535);
                num3 = this.sourceReader.ReadUInt32();
                z.Flags = (int)num3;
                if (z.Journals == null)
                    z.Journals = new ArrayList();
                arrayList = z.Journals;
                num5 = 0;
                // The walk ends after num2 ids, at the end of the file, or at the first id that
                // does not resolve. The stream position is restored after each lookup so the ids
                // are read one after another.
                while (num5<num2 && this.SourceStream.Position + 8L < fileSize)
                {
                    num4 = 0L;
                    record = new RecordBase();
                    num4 = this.sourceReader.ReadInt64();
                    num4 &= 9223372036854775806L;
                    long position = this.SourceStream.Position;
                    if (1 == this.scanMode)
                        SearchRecord(num4, this.attachmentTree);
                    if (num4 > 0L && this.TryGetPageBlock(num4, out record))
                    {
                        // The masked id is stored alongside the resolved block record.
                        ExtendedRecord record3 = new ExtendedRecord(record, num4);
                        arrayList.Add(record3);
                    }
                    else
                        break;
                    this.SourceStream.Position = position;
                    num5++;
                }
                // One id that does not resolve makes the count fall short, and the block list is
                // rejected.
                if (arrayList != null && arrayList.Count != num2)
                {
                    return false;
                }
                if (arrayList != null && arrayList.Count >= 1)
                {
                    record2 = (ExtendedRecord)arrayList[0];
                    this.DetectBlockType(ref num6, ref record2);
                    // The detected format code of the first leaf is stored in z.Checksum and is
                    // used for every leaf.
                    z.Checksum = num6;
                }
                else
                {
                    return false;
                }
                if (num6 != 1 && num6 != 2 && num6 != 0 && num6 != 9 && num6 != 10 && num6 != 8)
                {
                    return false;
                }
                if (z.DataBlocks == null)
                    z.DataBlocks = new ArrayList();
                if (num2 == arrayList.Count)
                {
                    foreach (ExtendedRecord current in arrayList)
                    {
                        // Unlike the two-level reader, a failed AddBlockData returns false at
                        // once.
                        if (!AddBlockData(num6, current, ref z))
                        {
                            return false;
                        }
                    }
                }
                // This is reached only once every leaf has been added, so page indices match the
                // Journals order.
                if (arrayList.Count == num2)
                {
                    if (z.BlockMaps == null)
                        z.BlockMaps = new ArrayList();
                    for (int i = 0; i < z.DataBlocks.Count; i++)
                    {
                        if (!this.ReadHeapPage(i, ref z))
                        {
                            return false;
                        }
                    }
                    if (!this.ReadRecordList(ref o, ref z))
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                return false;
            }
            return false;

        }
       
    }
}

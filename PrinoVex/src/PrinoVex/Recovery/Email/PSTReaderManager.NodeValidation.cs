/*
 * Finds index and descriptor node pages in the file at FilePath by probing candidate offsets, then
 * loads their entries into shared dictionaries. Each validate method opens the file read-only and
 * walks its offset list (DescriptorNodeOffsets or IndexNodeOffsets) from the last element
 * backwards. At each offset it compares a few header bytes nearby against fixed values for the
 * 32-bit, 64-bit or 2013 layout. A candidate that passes gets its page start computed and a header
 * object built, and the stream is rewound to that start so a Parse method can read the entries
 * into the matching dictionary. The scan stops at the first candidate that leaves that dictionary
 * non-empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TORTEZA.Reader;
using log4net;
using System.Runtime.CompilerServices;
using TORTEZA.Reader.Reader2;
using Blocks.Extended;
using PstIndex;
using PstBlocks;
using Records.Chunk;
using Records.FileBlock;

namespace PrinoVex.Recovery.Email
{
    public abstract partial class PSTReaderManager : IReader2, IReader
    {
        /// <summary>
        /// Scans DescriptorNodeOffsets for a 512-byte descriptor page in the 64-bit layout and
        /// fills Descriptor64BitNodes from the first one that yields entries. Each offset is
        /// treated as a point 0x1F0 bytes into the page. The eight header bytes just before it must
        /// hold a count of at most 0xF, the value 0xF, the value 0x20 and then five zero bytes.
        /// Returns true once the file was opened and the scan finished, whether or not a node was
        /// found, and false only when the outer block throws, as when the file can't be opened.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool validateDescNode64Bit()
        {

            FileStream fsPstFile = null;
            BinaryReader brDescTraverse = null;
            Boolean blValidationResult = false;

            int intDescType = 0;
            int intDescLevel = 0;
            int intEntryCount = 0;
            int intDescPadding = -1;
            int intDescDwPadding = 0;

            try
            {
                // FileShare.Read lets other readers keep the file open during the scan; the stream
                // and reader are closed in the finally block on every path.
                fsPstFile = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                brDescTraverse = new BinaryReader(fsPstFile as Stream);
                // Walks from the last candidate to the first, so later entries in the list are
                // tried before earlier ones.
                for (int i = DescriptorNodeOffsets.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        // Rejects offsets whose page would start before the file or whose reads
                        // would pass fileSize. The page starts at offset − 0x1F0 and 0x200 bytes
                        // are read, ending at offset + 0x10, which is exactly the +16 limit; for
                        // example, offset 0x1F0 gives a page from 0 to 0x1FF.
                        if (DescriptorNodeOffsets[i] - 0x1F0 < 0 || DescriptorNodeOffsets[i] + 16 > fileSize)
                        {
                            continue;
                        }

                        intDescType = 0;
                        intDescLevel = 0;
                        intEntryCount = 0;
                        intDescPadding = -1;
                        intDescDwPadding = 0;

                        // The header occupies the 8 bytes just before the candidate. Each check
                        // below drops the candidate as soon as one value doesn't match, and any
                        // read exception is swallowed by the inner catch.
                        fsPstFile.Position = DescriptorNodeOffsets[i] - 8;
                        //0x00
                        intDescType = brDescTraverse.ReadByte();
                        //Shouldn't be above 0xF
                        if (intDescType < 0 || intDescType > 0xF)
                        {
                            continue;
                        }

                        //0x01
                        intDescLevel = brDescTraverse.ReadByte();
                        if (intDescLevel != 0xF)
                        {
                            continue;
                        }

                        //0x02
                        intEntryCount = brDescTraverse.ReadByte();
                        if (intEntryCount != 0x20)
                        {
                            continue;
                        }

                        //0x03
                        intDescPadding = brDescTraverse.ReadByte();
                        if (intDescPadding != 0)
                        {
                            continue;
                        }

                        //0x04 - 0x07
                        intDescPadding = brDescTraverse.ReadInt32();
                        if (intDescPadding != 0)
                        {
                            continue;
                        }


                        // Skips offset to offset + 3 and reads the 32-bit value at offset + 4,
                        // which becomes the header's Count.
                        fsPstFile.Position = DescriptorNodeOffsets[i] + 4;
                        intDescDwPadding = brDescTraverse.ReadInt32();

                        BlockHeader desc64Bit;
                        desc64Bit = new BlockHeader();

                        // The page begins 0x1F0 bytes before the candidate, and that start is
                        // stored in Offset so the header keeps its place in the file.
                        fsPstFile.Position = DescriptorNodeOffsets[i] - 0x1F0;
                        desc64Bit.Offset = fsPstFile.Position;
                        // Flags is always 0 here, because every candidate reaching this point
                        // passed the zero check on intDescPadding. Length carries the count byte
                        // that ParseDescEntries64 loops over.
                        desc64Bit.Flags = intDescPadding;
                        desc64Bit.Length = intDescType;
                        desc64Bit.Count = intDescDwPadding;
                        desc64Bit.Entries = new ArrayList();
                        // Reading the 0x200-byte page leaves the stream at offset + 0x10, so the
                        // position has to be put back before parsing.
                        desc64Bit.Data = brDescTraverse.ReadBytes(0x200);


                        // ParseDescEntries64 reads entries straight from the stream, not from
                        // Data, so it must start on the page's first byte; without this reset it
                        // would read beyond the page.
                        fsPstFile.Position = DescriptorNodeOffsets[i] - 0x1F0;
                        {
                            // The return value is ignored; a failed parse shows only as the
                            // dictionary staying empty.
                            ParseDescEntries64(Descriptor64BitNodes, desc64Bit, brDescTraverse, fsPstFile);
                        }

                        //Stop once nodes have been found
                        if (Descriptor64BitNodes.Count > 0)
                        {
                            // Descriptor64BitNodes is shared state. If it already held entries
                            // before the scan, the loop stops after the first candidate that
                            // passes the header checks.
                            break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                blValidationResult = true;
            }
            catch (Exception ex)
            {
                // Both the message and the stack trace are logged at Fatal level, and the method
                // then reports false.
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                blValidationResult = false;
            }
            finally
            {
                // Closing the BinaryReader also closes the FileStream it wraps, so the later
                // fsPstFile.Close on the closed stream does nothing. Each null assignment follows
                // its if statement and runs unconditionally.
                if (brDescTraverse != null) brDescTraverse.Close(); brDescTraverse = null;
                if (fsPstFile != null) fsPstFile.Close(); fsPstFile = null;
            }

            return blValidationResult;
        }


        /// <summary>
        /// Same scan as validateDescNode64Bit for a 4 KB page, filling Descriptor2013Nodes. The
        /// page begins 0xFE8 bytes before each candidate. The eight header bytes at offset − 16
        /// hold a little-endian 16-bit count of at most 0x7E, the 16-bit value 0x7E, the byte 32, a
        /// zero byte and a zero 16-bit value. The return value again means only that the file could
        /// be opened and scanned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool validateDescNode2013()
        {

            FileStream fsPstFile = null;
            BinaryReader brDescTraverse = null;
            Boolean blValidationResult = false;

            int intDescType = 0;
            int intDescLevel = 0;
            int intEntryCount = 0;
            int intDescPadding = -1;
            int intDescDwPadding = 0;

            try
            {
                fsPstFile = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                brDescTraverse = new BinaryReader(fsPstFile as Stream);
                for (int i = DescriptorNodeOffsets.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        // Page start offset − 0xFE8 plus the 0x1000 bytes read ends at offset +
                        // 0x18, matching the +24 limit; offset 0xFE8, for example, gives a page
                        // from 0 to 0xFFF.
                        if (DescriptorNodeOffsets[i] - 0xFE8 < 0 || DescriptorNodeOffsets[i] + 24 > fileSize)
                        {
                            continue;
                        }

                        intDescType = 0;
                        intDescLevel = 0;
                        intEntryCount = 0;
                        intDescPadding = -1;
                        intDescDwPadding = 0;

                        // The header sits 16 bytes before the candidate, not 8 as in the 64-bit
                        // layout; bytes offset − 8 to offset − 1 are not checked.
                        fsPstFile.Position = DescriptorNodeOffsets[i] - 16;
                        //0x00 - 0x01
                        intDescType = brDescTraverse.ReadInt16();
                        //Shouldn't be above 0x7E
                        if (intDescType < 0 || intDescType > 0x7E)
                        {
                            continue;
                        }

                        //0x02 - 0x03
                        intDescLevel = brDescTraverse.ReadInt16();
                        // The count limit of 0x7E equals the bound ParseDescEntries2013 enforces.
                        // 126 entries of 32 bytes take 4032 bytes, which fits in the 0xFE8 (4072)
                        // bytes before the candidate.
                        if (intDescLevel != 0x7E)
                        {
                            continue;
                        }

                        //0x04
                        intEntryCount = brDescTraverse.ReadByte();
                        if (intEntryCount != 32)
                        {
                            continue;
                        }

                        //0x05
                        intDescPadding = brDescTraverse.ReadByte();
                        if (intDescPadding != 0)
                        {
                            continue;
                        }

                        //0x06 - 0x07
                        intDescPadding = brDescTraverse.ReadInt16();
                        if (intDescPadding != 0)
                        {
                            continue;
                        }


                        // Count comes from the 32-bit value at offset + 4, the same relative spot
                        // as in the 64-bit layout.
                        fsPstFile.Position = DescriptorNodeOffsets[i] + 4;
                        intDescDwPadding = brDescTraverse.ReadInt32();

                        BlockHeader desc2013Record;
                        desc2013Record = new BlockHeader();

                        // Offset records the 0x1000-byte page start so the header keeps its
                        // location in the file.
                        fsPstFile.Position = DescriptorNodeOffsets[i] - 0xFE8;
                        desc2013Record.Offset = fsPstFile.Position;
                        desc2013Record.Flags = intDescPadding;
                        desc2013Record.Length = intDescType;
                        desc2013Record.Count = intDescDwPadding;
                        desc2013Record.Entries = new ArrayList();
                        desc2013Record.Data = brDescTraverse.ReadBytes(0x1000);


                        // As in the 64-bit scan, the reader has to be back at the page start
                        // because ParseDescEntries2013 reads entries one after another from the
                        // stream.
                        fsPstFile.Position = DescriptorNodeOffsets[i] - 0xFE8;
                        {
                            ParseDescEntries2013(Descriptor2013Nodes, desc2013Record, brDescTraverse, fsPstFile);
                        }

                        //Stop once nodes have been found
                        if (Descriptor2013Nodes.Count > 0)
                        {
                            break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                blValidationResult = true;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                blValidationResult = false;
            }
            finally
            {
                if (brDescTraverse != null) brDescTraverse.Close(); brDescTraverse = null;
                if (fsPstFile != null) fsPstFile.Close(); fsPstFile = null;
            }

            return blValidationResult;
        }

        /// <summary>
        /// Finds a 4 KB index page in the 2013 layout among IndexNodeOffsets and fills
        /// Index2013Nodes through ParseIndex64Entries. The header at offset − 16 must hold a count
        /// from 1 to 0xA9, the value 0xA9, the byte 0x18 and zeros in the following byte and 16-bit
        /// word. Unlike the descriptor scans, a zero count is rejected. Exceptions for a single
        /// candidate are logged at Error level instead of being dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool validateIndexNode2013()
        {
            FileStream fsPstFile = null;
            BinaryReader brIndexTraverser = null;
            Boolean blValidationResult = false;

            int intIndexType = 0;
            int intIndexLevel = 0;
            int intEntryCount = 0;
            int intIndexPadding = -1;
            int intIndexDwPadding = 0;

            try
            {
                fsPstFile = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                brIndexTraverser = new BinaryReader(fsPstFile as Stream);


                for (int i = IndexNodeOffsets.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        // Same page geometry as validateDescNode2013: the page starts at offset −
                        // 0xFE8 and its 0x1000 bytes end at offset + 24.
                        if (IndexNodeOffsets[i] - 0xFE8 < 0 || IndexNodeOffsets[i] + 24 > fileSize)
                        {
                            continue;
                        }

                        intIndexType = 0;
                        intIndexLevel = 0;
                        intEntryCount = 0;
                        intIndexPadding = -1;
                        intIndexDwPadding = 0;

                        fsPstFile.Position = IndexNodeOffsets[i] - 16;
                        //0x00 - 0x01
                        intIndexType = brIndexTraverser.ReadInt16();
                        // 0xA9 (169) entries of 24 bytes take 4056 bytes, which fits within the
                        // 4072 bytes before the candidate.
                        if (intIndexType <= 0 || intIndexType > 0xA9)
                        {
                            continue;
                        }

                        //0x02 - 0x03
                        intIndexLevel = brIndexTraverser.ReadInt16();
                        if (intIndexLevel != 0xA9)
                        {
                            continue;
                        }

                        //0x04
                        intEntryCount = brIndexTraverser.ReadByte();
                        // The required 0x18 equals the 24 bytes (8 + 8 + 2, plus 6 skipped) that
                        // ParseIndex64Entries consumes per entry.
                        if (intEntryCount != 0x18)
                        {
                            continue;
                        }

                        //0x05
                        intIndexPadding = brIndexTraverser.ReadByte();
                        if (intIndexPadding != 0)
                        {
                            continue;
                        }

                        //0x06 - 0x07
                        intIndexPadding = brIndexTraverser.ReadInt16();
                        if (intIndexPadding != 0)
                        {
                            continue;
                        }


                        // The 32-bit value at offset + 4 becomes the header's Count.
                        fsPstFile.Position = IndexNodeOffsets[i] + 4;
                        intIndexDwPadding = brIndexTraverser.ReadInt32();

                        ChunkHeader index2013Record;
                        index2013Record = new ChunkHeader();

                        // ChunkHeader stores the page start in Timestamp and the entry count in
                        // EntryCount; ParseIndex64Entries reads EntryCount to know how many
                        // entries to consume.
                        fsPstFile.Position = IndexNodeOffsets[i] - 0xFE8;
                        index2013Record.Timestamp = fsPstFile.Position;
                        index2013Record.Flags = intIndexPadding;
                        index2013Record.EntryCount = intIndexType;
                        index2013Record.Count = intIndexDwPadding;
                        index2013Record.Items = new ArrayList();
                        index2013Record.Buffer = brIndexTraverser.ReadBytes(0x1000);


                        // Rewinds past the 0x1000 bytes just read so ParseIndex64Entries starts on
                        // the first entry of the page.
                        fsPstFile.Position = IndexNodeOffsets[i] - 0xFE8;
                        {
                            ParseIndex64Entries(Index2013Nodes, index2013Record, brIndexTraverser, fsPstFile);
                        }

                        //Stop once nodes have been found
                        if (Index2013Nodes.Count > 0)
                        {
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the stack trace is logged, at Error level, and the loop moves on to
                        // the next candidate.
                        Logger.Error(ex.StackTrace);
                    }
                }
                blValidationResult = true;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                blValidationResult = false;
            }
            finally
            {
                if (brIndexTraverser != null) brIndexTraverser.Close(); brIndexTraverser = null;
                if (fsPstFile != null) fsPstFile.Close(); fsPstFile = null;
            }

            return blValidationResult;
        }

        /// <summary>
        /// Reads EntryCount 24-byte entries from br's current position and merges them into
        /// indexrecords2013, keyed by BlockId. The first entry seen for a key becomes the stored
        /// record. Later entries with that key and a different Offset2/Kind pair go into the stored
        /// record's Children, and exact repeats are dropped. Entries whose Offset2 is at or past
        /// fileSize are read but not stored. Returns false on bad arguments or a read error;
        /// entries added before an error stay in the dictionary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool ParseIndex64Entries(Dictionary<long, ExtendedRecord> indexrecords2013, ChunkHeader plIndex2013, BinaryReader br, FileStream fs)
        {
            // Rejects counts outside 0..0xA9, the range validateIndexNode2013 already enforces. fs
            // is only null-checked, since every read goes through br.
            if (indexrecords2013 == null || br == null || fs == null || plIndex2013.EntryCount < 0 || plIndex2013.EntryCount > 0xA9)
            {
                // The message text is fetched by resource number through DecodeResourceString;
                // nothing is read from the stream on this path.
                Logger.Fatal(Cryptography.Loader.CryptoLoader.DecodeResourceString(19584));
                return false;
            }
            try
            {
                for (int i = 0; i < plIndex2013.EntryCount; i++)
                {
                    //Add all Node only with DescIdentif as key
                    ExtendedRecord recordStr = new ExtendedRecord();
                    // Entry layout: 8-byte BlockId, 8-byte Offset2, 2-byte Kind, then 6 skipped
                    // bytes.
                    recordStr.BlockId = br.ReadInt64();
                    recordStr.Offset2 = br.ReadInt64();
                    recordStr.Kind = br.ReadUInt16();
                    // Skipping the trailing bytes keeps the reader aligned on the next entry, even
                    // when this entry is discarded below.
                    br.BaseStream.Position += 6;
                    recordStr.Children = null;

                    // This check comes after all 24 bytes are consumed, so the continue leaves the
                    // stream on the next entry.
                    if (recordStr.Offset2 >= fileSize)
                    {
                        continue;
                    }

                    ExtendedRecord tmpNodeStr;
                    // Example: entries (id 7, Offset2 0x400, Kind 1), (7, 0x800, 1) and (7, 0x400,
                    // 1) give one stored record for 7 with Offset2 0x400 and one child with 0x800;
                    // the third matches the stored record and is dropped.
                    if (indexrecords2013.TryGetValue(recordStr.BlockId, out tmpNodeStr))
                    {
                        bool duplicateEntry = false;

                        if ((tmpNodeStr.Offset2 == recordStr.Offset2)
                            && (tmpNodeStr.Kind == recordStr.Kind))
                        {
                            duplicateEntry = true;
                        }

                        // A match against the stored record skips the child scan; otherwise each
                        // child is compared, which costs one pass over Children per repeated key.
                        if (!duplicateEntry && (tmpNodeStr.Children != null))
                        {
                            foreach (ExtendedRecord indexStr in tmpNodeStr.Children)
                            {
                                if ((indexStr.Offset2 == recordStr.Offset2)
                                    && (indexStr.Kind == recordStr.Kind))
                                {
                                    duplicateEntry = true;
                                    break;
                                }
                            }
                        }

                        if (!duplicateEntry)
                        {
                            if (tmpNodeStr.Children == null)
                            {
                                // Children is created lazily, so a record with no alternates keeps
                                // the null it was given when read.
                                tmpNodeStr.Children = new System.Collections.ArrayList();
                            }
                            tmpNodeStr.Children.Add(recordStr);
                        }

                    }
                    else
                    {
                        // The key is the full 64-bit BlockId; Offset2 and Kind take no part in the
                        // key.
                        indexrecords2013.Add(recordStr.BlockId, recordStr);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Reads up to 20 (in practice Length) 32-byte descriptor entries from br and merges them
        /// into descrecords64bit, keyed by Checksum. When a key is already present, an exact
        /// FirstId/LastId/Version repeat of the stored record or any of its Items is dropped, and
        /// any other entry is added to Items. If the new entry has a larger FirstId, its values are
        /// swapped with the stored record's first, so the stored record carries the largest FirstId
        /// seen. Returns false on bad arguments or a read error; entries added before an error
        /// stay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ParseDescEntries64(Dictionary<long, ExtendedBlockHeader> descrecords64bit, BlockHeader plDesc2013, BinaryReader br, FileStream fs)
        {
            // Scratch copy of an incoming entry's FirstId, LastId and Version, used to move them
            // into the stored record during a swap.
            ExtendedBlockHeader tempNodeStr = new ExtendedBlockHeader();
            // validateDescNode64Bit passes a Length of at most 0xF; this guard and the loop cap
            // both allow up to 20.
            if (descrecords64bit == null || br == null || fs == null || plDesc2013.Length < 0 || plDesc2013.Length > 20)
            {
                Logger.Fatal(Cryptography.Loader.CryptoLoader.DecodeResourceString(19482));
                return false;
            }
            try
            {
                for (int i = 0; i < 20 && (i < plDesc2013.Length); i++)
                {
                    //Add all Node only with DescIdentif as key
                    ExtendedBlockHeader recordStr = new ExtendedBlockHeader();
                    // Entry layout: 8-byte Checksum (the dictionary key), 8-byte FirstId, 8-byte
                    // LastId, 4-byte Version and 4 skipped bytes. These 32 bytes match the 0x20
                    // the header check requires.
                    recordStr.Checksum = br.ReadInt64();
                    recordStr.FirstId = br.ReadInt64();
                    recordStr.LastId = br.ReadInt64();
                    recordStr.Version = br.ReadInt32();
                    br.BaseStream.Position += 4;
                    recordStr.Items = null;
                    ExtendedBlockHeader tmpNodeStr;

                    if (descrecords64bit.TryGetValue(recordStr.Checksum, out tmpNodeStr))//if already there, then if it key2 is smaller then keep else swap it
                    {
                        // Duplicates are judged on FirstId, LastId and Version together, so the
                        // same Checksum with any of them different counts as a new alternate.
                        bool duplicateEntry = false;
                        bool done = false;

                        if ((tmpNodeStr.FirstId == recordStr.FirstId)
                            && (tmpNodeStr.LastId == recordStr.LastId)
                            && (tmpNodeStr.Version == recordStr.Version))
                        {
                            duplicateEntry = true;
                        }

                        // An exact repeat has an equal FirstId and so never sets done; a swap only
                        // happens for an entry that is not a duplicate.
                        if (tmpNodeStr.FirstId < recordStr.FirstId)
                        {
                            tempNodeStr = new ExtendedBlockHeader();
                            tempNodeStr.FirstId = recordStr.FirstId;
                            tempNodeStr.LastId = recordStr.LastId;
                            tempNodeStr.Version = recordStr.Version;
                            done = true;
                        }

                        if (!duplicateEntry && (tmpNodeStr.Items != null))
                        {
                            foreach (ExtendedBlockHeader DescStr in tmpNodeStr.Items)
                            {
                                if ((DescStr.FirstId == recordStr.FirstId)
                                    && (DescStr.LastId == recordStr.LastId)
                                    && (DescStr.Version == recordStr.Version))
                                {
                                    duplicateEntry = true;
                                    break;
                                }
                            }
                        }


                        if (!duplicateEntry)
                        {
                            // Example: stored (FirstId 5, LastId 9, Version 1) and incoming (8,
                            // 12, 2) make the stored record (8, 12, 2), and the entry added to
                            // Items carries (5, 9, 1). An incoming (3, 4, 1) would go into Items
                            // unchanged.
                            if (done)
                            {
                                if (tempNodeStr != null)
                                {
                                    // The old stored values move into the new Items entry, so the
                                    // swap loses no values.
                                    recordStr.FirstId = tmpNodeStr.FirstId;
                                    recordStr.LastId = tmpNodeStr.LastId;
                                    recordStr.Version = tmpNodeStr.Version;


                                    // Only these three fields change; the Checksum is equal on
                                    // both sides, and the stored record keeps its existing Items
                                    // list.
                                    tmpNodeStr.FirstId = tempNodeStr.FirstId;
                                    tmpNodeStr.LastId = tempNodeStr.LastId;
                                    tmpNodeStr.Version = tempNodeStr.Version;
                                }
                            }

                            if (tmpNodeStr.Items == null)
                            {
                                tmpNodeStr.Items = new System.Collections.ArrayList();
                            }
                            tmpNodeStr.Items.Add(recordStr);
                        }

                    }
                    else
                    {
                        // First sighting of a Checksum: the entry itself becomes the stored
                        // record, with Items still null.
                        descrecords64bit.Add(recordStr.Checksum, recordStr);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Same merge as ParseDescEntries64 for the 2013 layout: 32-byte entries keyed by Checksum,
        /// with the stored record keeping the largest FirstId and other variants kept in Items. It
        /// differs only in allowing up to 126 entries and having no loop cap beyond Length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ParseDescEntries2013(Dictionary<long, ExtendedBlockHeader> descrecords64bit, BlockHeader plDesc2013, BinaryReader br, FileStream fs)
        {
            ExtendedBlockHeader tempNodeStr = new ExtendedBlockHeader();
            // 126 (0x7E) is the largest count validateDescNode2013 lets through.
            if (descrecords64bit == null || br == null || fs == null || plDesc2013.Length < 0 || plDesc2013.Length > 126)
            {
                Logger.Fatal(Cryptography.Loader.CryptoLoader.DecodeResourceString(19482));
                return false;
            }
            try
            {
                // The guard above limits Length to 126, so the loop reads at most 4032 bytes.
                for (int i = 0; i < plDesc2013.Length; i++)
                {
                    //Add all Node only with DescIdentif as key
                    ExtendedBlockHeader recordStr = new ExtendedBlockHeader();
                    recordStr.Checksum = br.ReadInt64();
                    recordStr.FirstId = br.ReadInt64();
                    recordStr.LastId = br.ReadInt64();
                    recordStr.Version = br.ReadInt32();
                    br.BaseStream.Position += 4;
                    recordStr.Items = null;
                    ExtendedBlockHeader tmpNodeStr;

                    if (descrecords64bit.TryGetValue(recordStr.Checksum, out tmpNodeStr))//if already there, then if it key2 is smaller then keep else swap it
                    {
                        bool duplicateEntry = false;
                        bool done = false;

                        if ((tmpNodeStr.FirstId == recordStr.FirstId)
                            && (tmpNodeStr.LastId == recordStr.LastId)
                            && (tmpNodeStr.Version == recordStr.Version))
                        {
                            duplicateEntry = true;
                        }

                        if (tmpNodeStr.FirstId < recordStr.FirstId)
                        {
                            tempNodeStr = new ExtendedBlockHeader();
                            tempNodeStr.FirstId = recordStr.FirstId;
                            tempNodeStr.LastId = recordStr.LastId;
                            tempNodeStr.Version = recordStr.Version;
                            done = true;
                        }

                        if (!duplicateEntry && (tmpNodeStr.Items != null))
                        {
                            foreach (ExtendedBlockHeader DescStr in tmpNodeStr.Items)
                            {
                                if ((DescStr.FirstId == recordStr.FirstId)
                                    && (DescStr.LastId == recordStr.LastId)
                                    && (DescStr.Version == recordStr.Version))
                                {
                                    duplicateEntry = true;
                                    break;
                                }
                            }
                        }


                        if (!duplicateEntry)
                        {
                            if (done)
                            {
                                if (tempNodeStr != null)
                                {
                                    recordStr.FirstId = tmpNodeStr.FirstId;
                                    recordStr.LastId = tmpNodeStr.LastId;
                                    recordStr.Version = tmpNodeStr.Version;


                                    tmpNodeStr.FirstId = tempNodeStr.FirstId;
                                    tmpNodeStr.LastId = tempNodeStr.LastId;
                                    tmpNodeStr.Version = tempNodeStr.Version;
                                }
                            }

                            if (tmpNodeStr.Items == null)
                            {
                                tmpNodeStr.Items = new System.Collections.ArrayList();
                            }
                            tmpNodeStr.Items.Add(recordStr);
                        }

                    }
                    else
                    {
                        descrecords64bit.Add(recordStr.Checksum, recordStr);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Scans IndexNodeOffsets for a 512-byte index page in the 32-bit layout and fills
        /// Index32BitNodes through ParseIndex32Entries. The check starts 8 bytes before the
        /// candidate: a zero 32-bit word, then a count from 1 to 41, the value 0x29, the value 12
        /// and a zero byte. The page starts 0x1F4 bytes before the candidate. No value after the
        /// candidate is read, so Count is not set on the header.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool validateIndexNode32Bit()
        {
            FileStream fsPstFile = null;
            BinaryReader brIndexTraverser = null;
            Boolean blValidationResult = false;

            int intIndexType = 0;
            int intIndexLevel = 0;
            int intEntryCount = 0;
            int intIndexPadding = -1;


            try
            {

                fsPstFile = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                brIndexTraverser = new BinaryReader(fsPstFile as Stream);

                // The range check below keeps the page start at offset − 0x1F4 at or after 0 and
                // requires offset + 16 to lie within fileSize. That covers the 512-byte read,
                // which ends at offset + 12.
                for (int i = IndexNodeOffsets.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        //check the range
                        if (IndexNodeOffsets[i] - 0x1F4 < 0 || IndexNodeOffsets[i] + 16 > fileSize)
                        {
                            continue;
                        }
                        intIndexType = 0;
                        intIndexLevel = 0;
                        intEntryCount = 0;
                        intIndexPadding = -1;

                        fsPstFile.Position = IndexNodeOffsets[i] - 8;
                        // This zero word spans offset − 8 to offset − 5; the count and marker
                        // bytes follow at offset − 4 to offset − 1.
                        intIndexPadding = brIndexTraverser.ReadInt32();
                        if (intIndexPadding != 0)
                        {
                            continue;
                        }
                        //0x00
                        intIndexLevel = brIndexTraverser.ReadByte();
                        // The first byte lands in intIndexLevel and becomes EntryCount below. 41
                        // entries of 12 bytes use 492 bytes, within the 500 (0x1F4) before the
                        // candidate.
                        if (intIndexLevel <= 0 || intIndexLevel > 41)
                        {
                            continue;
                        }
                        //0x01
                        intIndexType = brIndexTraverser.ReadByte();

                        if (intIndexType != 0x29/*41*/)
                        {
                            continue;
                        }

                        //0x02
                        intEntryCount = brIndexTraverser.ReadByte();
                        // 12 equals the per-entry size ParseIndex32Entries reads (4 + 4 + 2, plus
                        // 2 skipped).
                        if (intEntryCount != 12)
                        {
                            continue;
                        }
                        //0x03
                        intIndexPadding = brIndexTraverser.ReadByte();
                        if (intIndexPadding != 0)
                        {
                            continue;
                        }





                        ChunkHeader plIndexNode;
                        plIndexNode = new ChunkHeader();


                        // The page start is recorded in Timestamp; Flags is 0 because the last
                        // check required a zero byte.
                        fsPstFile.Position = IndexNodeOffsets[i] - 0x1F4;
                        plIndexNode.Timestamp = fsPstFile.Position;
                        plIndexNode.Flags = intIndexPadding;
                        plIndexNode.EntryCount = intIndexLevel;
                        plIndexNode.Items = new ArrayList();
                        // 512 bytes read from offset − 0x1F4 end at offset + 12.
                        plIndexNode.Buffer = brIndexTraverser.ReadBytes(512);

                        // Rewinds so ParseIndex32Entries reads from the first entry rather than
                        // from after the page.
                        fsPstFile.Position = IndexNodeOffsets[i] - 0x1F4;
                        {

                            // The return value is ignored; only Index32BitNodes.Count decides
                            // whether the scan stops.
                            ParseIndex32Entries(Index32BitNodes, plIndexNode, brIndexTraverser, fsPstFile);
                        }

                        //Stop once nodes have been found
                        if (Index32BitNodes.Count > 0)
                        {
                            break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                blValidationResult = true;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                blValidationResult = false;
            }
            finally
            {
                // Same cleanup as the other scans, spread over several lines; the null assignments
                // run on every path.
                if (brIndexTraverser != null)
                    brIndexTraverser.Close();
                brIndexTraverser = null;

                if (fsPstFile != null)
                    fsPstFile.Close();
                fsPstFile = null;
            }

            return blValidationResult;
        }


        /// <summary>
        /// Reads up to 41 entries of 12 bytes from br and merges those that pass a filter into
        /// indexrecords2013, keyed by each entry's first 32-bit value. The filter requires a
        /// positive key, an Offset2 from 1 to fileSize − 1 and a Kind from 1 to 0x2000; anything
        /// else is consumed and discarded. Grouping follows ParseIndex64Entries: the first entry
        /// per key is stored, differing Offset2/Kind pairs go into Children, and exact repeats are
        /// dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool ParseIndex32Entries(Dictionary<long, RecordBase> indexrecords2013, ChunkHeader plIndex2013, BinaryReader br, FileStream fs)
        {
            if (indexrecords2013 == null || br == null || fs == null || plIndex2013.EntryCount < 0 || plIndex2013.EntryCount > 0x29)
            {
                Logger.Fatal(Cryptography.Loader.CryptoLoader.DecodeResourceString(19584));
                return false;
            }
            try
            {
                // The guard and the 0x29 cap both limit the loop to 41 entries.
                for (int i = 0; i < 0x29 && (i < plIndex2013.EntryCount); i++)
                {
                    //Add all Node only with DescIdentif as key
                    RecordBase recordStr = new RecordBase();
                    int temp = 0;
                    // The key is kept only in this local and in the dictionary; it is widened to
                    // long when used as the key.
                    temp = br.ReadInt32();
                    recordStr.Offset2 = br.ReadInt32();
                    recordStr.Kind = br.ReadUInt16();
                    // Skips the 2 trailing bytes so the reader stays on entry boundaries, even for
                    // entries rejected below.
                    br.BaseStream.Position += 2;
                    recordStr.Children = null;

                    if (recordStr.Offset2 >= fileSize)
                    {
                        continue;
                    }

                    // Example: key 0x21, Offset2 0x4400 and Kind 0x1F4 are kept. The same entry
                    // with Kind 0 or key 0 is skipped, after its 12 bytes have been read.
                    if (temp > 0 && recordStr.Offset2 > 0 && recordStr.Kind > 0 && 0x2000 >= recordStr.Kind)
                    {
                        RecordBase tmpNodeStr;
                        if (indexrecords2013.TryGetValue(temp, out tmpNodeStr))
                        {
                            bool duplicateEntry = false;

                            if ((tmpNodeStr.Offset2 == recordStr.Offset2)
                                && (tmpNodeStr.Kind == recordStr.Kind))
                            {
                                duplicateEntry = true;
                            }



                            if (!duplicateEntry && (tmpNodeStr.Children != null))
                            {
                                foreach (RecordBase indexStr in tmpNodeStr.Children)
                                {
                                    if ((indexStr.Offset2 == recordStr.Offset2)
                                        && (indexStr.Kind == recordStr.Kind))
                                    {
                                        duplicateEntry = true;
                                        break;
                                    }
                                }
                            }

                            if (!duplicateEntry)
                            {
                                if (tmpNodeStr.Children == null)
                                {
                                    tmpNodeStr.Children = new System.Collections.ArrayList();
                                }
                                tmpNodeStr.Children.Add(recordStr);
                            }

                        }
                        else
                        {
                            indexrecords2013.Add(temp, recordStr);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Scans DescriptorNodeOffsets for a 512-byte descriptor page in the 32-bit layout and
        /// hands it to LoadIndexEntries to fill Descriptor32BitNodes. Only the 4 header bytes at
        /// offset − 4 are checked: a count of at most 31, the value 31, the value 16 and a zero
        /// byte. The page starts 500 bytes before the candidate, and the 32-bit value at offset + 8
        /// becomes Count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool validateDescNode32Bit()
        {
            FileStream fsPstFile = null;
            BinaryReader brDescTraverse = null;
            Boolean blValidationResult = false;

            int intDescType = 0;
            int intDescLevel = 0;
            int intEntryCount = 0;
            int intDescPadding = -1;
            int intDescDwPadding = 0;


            try
            {
                fsPstFile = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                brDescTraverse = new BinaryReader(fsPstFile as Stream);

                for (int i = DescriptorNodeOffsets.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        // The page start at offset − 500 plus the 512 bytes read ends at offset +
                        // 12, exactly the limit checked here.
                        if (DescriptorNodeOffsets[i] - 500 < 0 || DescriptorNodeOffsets[i] + 12 > fileSize)
                        {
                            continue;
                        }
                        intDescType = 0;
                        intDescLevel = 0;
                        intEntryCount = 0;
                        intDescPadding = -1;
                        intDescDwPadding = 0;

                        fsPstFile.Position = DescriptorNodeOffsets[i] - 4;

                        //0x00
                        intDescType = brDescTraverse.ReadByte();
                        //Should not be above 0x1F
                        if (intDescType < 0 || intDescType > 31)
                        {
                            continue;
                        }

                        //0x01
                        intDescLevel = brDescTraverse.ReadByte();
                        if (intDescLevel != 31)
                        {
                            continue;
                        }

                        //0x02
                        intEntryCount = brDescTraverse.ReadByte();
                        if (intEntryCount != 16)
                        {
                            continue;
                        }

                        //0x03
                        intDescPadding = brDescTraverse.ReadByte();
                        if (intDescPadding != 0)
                        {
                            continue;
                        }

                        // Unlike the 64-bit and 2013 layouts, Count is read at offset + 8, so
                        // offset to offset + 7 is not checked.
                        fsPstFile.Position = DescriptorNodeOffsets[i] + 8;

                        intDescDwPadding = brDescTraverse.ReadInt32();

                        BlockHeader ppDesc32Bit = new BlockHeader();

                        // Flags is 0 at this point, since the last header check required a zero
                        // byte.
                        fsPstFile.Position = DescriptorNodeOffsets[i] - 500;
                        ppDesc32Bit.Offset = fsPstFile.Position;
                        ppDesc32Bit.Flags = intDescPadding;
                        ppDesc32Bit.Length = intDescType;
                        ppDesc32Bit.Count = intDescDwPadding;
                        ppDesc32Bit.Entries = new ArrayList();
                        ppDesc32Bit.Data = brDescTraverse.ReadBytes(512);

                        // Rewinds to the page start so LoadIndexEntries begins on the first byte,
                        // not after the 512 bytes just read.
                        fsPstFile.Position = DescriptorNodeOffsets[i] - 500;
                        {
                            // Its result is ignored; only the count of Descriptor32BitNodes
                            // decides whether the scan stops.
                            LoadIndexEntries(Descriptor32BitNodes, ppDesc32Bit, brDescTraverse, fsPstFile);
                        }

                        //Stop once nodes have been found
                        if (Descriptor32BitNodes.Count > 0)
                        {
                            break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                blValidationResult = true;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                blValidationResult = false;
            }
            finally
            {
                if (brDescTraverse != null) brDescTraverse.Close(); brDescTraverse = null;
                if (fsPstFile != null) fsPstFile.Close(); fsPstFile = null;
            }

            return blValidationResult;
        }
    }
}

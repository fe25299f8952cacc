/*
 * Reads raw blocks from the source file, undoes their encoding and recovers index pages and
 * descriptor records from them. DetectBlockType sets a numeric code from a block's first bytes.
 * DecodeBlock reads Kind bytes at Offset2 and undoes the encoding that code names, and
 * LoadBlockData appends the result to b_Tree.DataBlocks, whose entries ParseIndexPage checks by
 * position and adds to BlockMaps. ScanLeafNodesWorker runs with a FileState, keeps the candidate
 * offsets whose marker bytes match, parses their records through readDescLeafNode under
 * lock(this), then sorts the collected ids into descriptorOffsets and extraIds. Most methods log
 * exceptions and report failure as false.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TORTEZA.Reader;
using Pst.Index;
using PstBlocks;
using Records.FileBlock;
using Records.FileHandle;
using Blocks.Extended;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader32Bit : PSTReaderManager
    {
        /// <summary>
        /// Validates one page held in b_Tree.DataBlocks and, if every layout check passes, appends
        /// its offset table to b_Tree.BlockMaps. The first eight bytes are an unsigned 16-bit
        /// offset (kept as Right), a 16-bit page type and a 32-bit value. The count stored at Right
        /// and the list of 16-bit offsets after it must agree with each other, and two page types
        /// also copy header values into b_Tree.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ParseIndexPage(int offset, ref PstFileIndex b_Tree)
        {
            int rw_Ref = 0, prev = 0;
            int b_Tree1_Count = 0, curByteCount = 0;
            int pageType = 0, bc = 0, btree_Cnt = 0, bc1 = 0;
            int blkStartIndex = 0, blkEndIndex = 0;
            int wRowCount = 0;
            byte[] _byte = null;
            System.IO.Stream stream = null;
            System.IO.BinaryReader binReader = null;

            try
            {
                // The offset selects an entry in DataBlocks, not a byte position. Out-of-range
                // values fail without an exception.
                if (offset < 0 || offset >= b_Tree.DataBlocks.Count) return false;
                _byte = (byte[])b_Tree.DataBlocks[offset];
                stream = new System.IO.MemoryStream(_byte);
                binReader = new System.IO.BinaryReader(stream);

                // The 8-byte header read below needs at least 8 bytes, so a shorter page is
                // rejected here, including the empty entry that DecodeBlock produces on a length
                // mismatch.
                if (_byte != null && _byte.Length < 8) return false;

                PstFileIndex.NodeRange m_BTreeEntry32 = new PstFileIndex.NodeRange();
                stream.Seek(0, SeekOrigin.Begin);

                b_Tree1_Count = (int)(binReader.ReadByte()) & 0xff;
                b_Tree1_Count = (int)(binReader.ReadByte()) & 0xff;

                stream.Seek(0, SeekOrigin.Begin);
                // Right is cast to short, so a stored value of 0x8000 or more becomes negative and
                // fails the range test below.
                m_BTreeEntry32.Right = (short)((binReader.ReadUInt16()) & 0xffff);

                wRowCount = m_BTreeEntry32.Right;

                pageType = (int)((binReader.ReadUInt16()) & 0xffff);

                // rw_Ref is the 32-bit value at bytes 4 to 7; it is stored as PageSize and split
                // for the two recognised page types.
                rw_Ref = binReader.ReadInt32();

                // Read nr of Row Offfset Batchs
                if (m_BTreeEntry32.Right >= 0 && m_BTreeEntry32.Right < (_byte.Length - 1 - 2))
                {
                    // The count at Right must fit inside the page: with a 512-byte page, Right can
                    // be at most 508.
                    stream.Seek(m_BTreeEntry32.Right, SeekOrigin.Begin);
                    m_BTreeEntry32.Bottom = (short)((binReader.ReadInt16()) & 0xffff);
                }
                else
                    return false;


                // Children starts with a fixed 0, followed by the offsets stored from Right+4 on;
                // the two bytes between the count and the list are skipped.
                m_BTreeEntry32.Children = new ArrayList();
                if (m_BTreeEntry32.Right + 4 < _byte.Length)
                {
                    stream.Seek(m_BTreeEntry32.Right + 4, SeekOrigin.Begin);
                    m_BTreeEntry32.Children.Add(0);
                }
                else return false;

                // Reads Bottom+1 offsets, stopping early if fewer than two bytes remain.
                for (bc = 1; bc < m_BTreeEntry32.Bottom + 2 && (stream.Position + 2) <= stream.Length; bc++)
                {
                    curByteCount = (int)((binReader.ReadInt16()) & 0xffff);
                    if (bc == 1)
                        prev = curByteCount; // set the first one
                    // An offset is kept only if it is positive, no larger than Right and not
                    // smaller than the one before; the first is always kept. Any rejected or
                    // missing value makes the count test below fail, so the whole list must be
                    // ascending. Example: Right 100, Bottom 2 and offsets 20, 60, 100 give
                    // Children 0, 20, 60, 100.
                    if ((curByteCount > 0 && curByteCount <= m_BTreeEntry32.Right && prev <= curByteCount) || bc == 1)
                    {
                        prev = curByteCount;
                        m_BTreeEntry32.Children.Add(curByteCount);
                    }
                }


                // The leading 0 plus Bottom+1 accepted offsets give Bottom+2 entries.
                if (m_BTreeEntry32.Children.Count != m_BTreeEntry32.Bottom + 2)
                {
                    return false;
                }

                // The last offset must equal Right or Right minus one; in the example above, 100
                // equals Right and passes.
                if (m_BTreeEntry32.Right != ((m_BTreeEntry32.Children[m_BTreeEntry32.Children.Count - 1] != null) ? (int)m_BTreeEntry32.Children[m_BTreeEntry32.Children.Count - 1] : 0)
                    &&
                    m_BTreeEntry32.Right != ((m_BTreeEntry32.Children[m_BTreeEntry32.Children.Count - 1] != null) ? (int)m_BTreeEntry32.Children[m_BTreeEntry32.Children.Count - 1] : 0) + 1
                    )
                    return false;


                // For page type 0xbcec the header values are copied into b_Tree before any further
                // check, so a page rejected below still leaves HeaderSize, RecordCount and
                // PageSize changed.
                if (pageType == 0xbcec)
                {
                    b_Tree.HeaderSize = wRowCount;
                    b_Tree.RecordCount = pageType;
                    b_Tree.PageSize = rw_Ref;

                    // Of the two values SplitHighLowBits derives from PageSize, the first is only
                    // range-checked against DataBlocks. The second indexes this page's Children
                    // and chooses where PrimaryFlags is read.
                    SplitHighLowBits(b_Tree.PageSize, ref blkStartIndex, ref blkEndIndex);


                    if ((blkStartIndex >= 0) && (blkStartIndex < b_Tree.DataBlocks.Count))
                    {
                        if ((blkEndIndex >= 0) && (blkEndIndex < m_BTreeEntry32.Children.Count))
                        {
                            // Reads four single-byte fields and a 32-bit RootId from this same
                            // page at the chosen child offset.
                            stream.Position = (int)(m_BTreeEntry32.Children)[blkEndIndex];

                            b_Tree.PrimaryFlags.Type = binReader.ReadByte();
                            b_Tree.PrimaryFlags.KeySize = binReader.ReadByte();
                            b_Tree.PrimaryFlags.EntrySize = binReader.ReadByte();
                            b_Tree.PrimaryFlags.IndexLevels = binReader.ReadByte();
                            b_Tree.PrimaryFlags.RootId = binReader.ReadInt32();
                        }
                    }

                    // If either index was out of range, PrimaryFlags was not read here, and this
                    // test sees whatever value it held before.
                    if (b_Tree.PrimaryFlags.Type != 0xb5)
                    {
                        return false;
                    }

                    // Depth and Level receive the two values split from RootId.
                    SplitHighLowBits(b_Tree.PrimaryFlags.RootId, ref blkStartIndex, ref blkEndIndex);
                    b_Tree.Depth = blkStartIndex;
                    b_Tree.Level = blkEndIndex;
                }

                // For page type 0x7cec only the header values are stored. Other page types store
                // no header values but are still added to BlockMaps once they pass the layout
                // checks.
                if (pageType == 0x7cec)
                {
                    b_Tree.HeaderSize = wRowCount;
                    b_Tree.RecordCount = pageType;
                    b_Tree.PageSize = rw_Ref;
                    bc1 = 0;
                    btree_Cnt = 0;

                    SplitHighLowBits(rw_Ref, ref bc1, ref btree_Cnt);
                }

                // A page reaches this point only after passing every layout check. Rejected pages
                // are never added to BlockMaps.
                b_Tree.BlockMaps.Add(m_BTreeEntry32);
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions, such as a read past the end of the page, are logged with the index
                // and b_Tree.FileOffset and turn into false.
                Logger.Fatal("\nError - Failed to decrypt the blocks. Offset = " + offset.ToString() +
                    ". Reference = " + b_Tree.FileOffset.ToString() + ".\nError = " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Read a block and add it to the data record set
        /// </summary>
        /// <param name="p_Ref"> Block type.</param>
        /// <param name="blockLocation"> Block location.</param>
        /// <param name="b_Tree"> Index entries.</param>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadBlockData(int p_Ref, ExtendedRecord blockLocation, ref PstFileIndex b_Tree)
        {
            // Decodes one block through DecodeBlock and appends the bytes to b_Tree.DataBlocks,
            // which ParseIndexPage later reads by position. A successful decode can still yield an
            // empty array, and that array is appended too.
            byte[] blockData = null;

            try
            {
                // The block is appended only when decoding succeeds, so DataBlocks indexes
                // match successfully decoded blocks.
                if (!DecodeBlock(p_Ref, blockLocation, ref blockData))
                    return false;
                b_Tree.DataBlocks.Add(blockData);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Fatal("\nError - Failed to read the Blocks. Reference = " + blockLocation.Offset2.ToString() + "." + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// To get the blocks 
        /// </summary>
        /// <param name="p_Ref">Block type</param>
        /// <param name="blockLocation">Block location</param>
        /// <param name="p_Byte">byte</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DecodeBlock(int p_Ref, ExtendedRecord blockLocation, ref byte[] p_Byte)
        {
            // Reads Kind bytes at Offset2 and undoes the encoding named by p_Ref. Codes 0 and 8
            // keep the bytes as read, 1 and 9 go through DecryptCompressibleBlk, and 2 and 10 go
            // through DecryptStrongBlk keyed by BlockId. Any other code returns false with p_Byte
            // null; this includes the codes 3, 4 and 7 that DetectBlockType can assign.
            p_Byte = null;

            try
            {
                switch (p_Ref)
                {
                    case 0:
                    case 1:
                    case 2: //DCryptNone/PERSIST,  DCryptCompressible, CryptMedium
                    case 8:
                    case 9: // 1 & 9 are same operation
                    case 10:
                        break;
                    default:
                        return false;
                }

                // Every accepted code reads the same raw bytes first; only the step after this
                // differs.
                ReadData(blockLocation.Offset2, blockLocation.Kind, out p_Byte);
                if (p_Ref == 0 || p_Ref == 8)
                {
                    // A missing or wrongly sized result is replaced with an empty array and the
                    // method still returns true, so callers must check the length. ParseIndexPage
                    // rejects such a page because it is under 8 bytes.
                    if (p_Byte == null || !(p_Byte.Length == blockLocation.Kind))
                    {
                        p_Byte = new byte[0];
                    }
                }
                else if ((p_Ref == 1) || (p_Ref == 9))
                {
                    // A false result from the decryption step is passed straight out, without the
                    // length check.
                    if (!DecryptCompressibleBlk(ref p_Byte, blockLocation.Kind))
                        return false;

                    if (p_Byte == null || !(p_Byte.Length ==  blockLocation.Kind))
                    {
                        p_Byte = new byte[0];
                    }
                }
                else if ((p_Ref == 2) || (p_Ref == 10))
                {
                    // Unlike codes 1 and 9, the strong step also needs BlockId.
                    if (!DecryptStrongBlk(blockLocation.BlockId, blockLocation.Kind, ref p_Byte))
                        return false;

                    if (p_Byte == null || !(p_Byte.Length == blockLocation.Kind))
                    {
                        p_Byte = new byte[0];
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
        /// Read and decode the PST Blocks.
        /// </summary>
        /// <param name="p_BlockBTree"> Block location.</param>
        /// <param name="byteArray"> byte array.</param>
        /// <param name="s1"> stream.</param>
        /// <param name="binRead"> binary reader.</param>
        /// Returns true if success in reading the Blocks. Else returns false
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DecodeCryptedBlock(ExtendedRecord p_BlockBTree, out byte[] byteArray, out System.IO.Stream s1, out System.IO.BinaryReader binRead)
        {
            // Reads Kind bytes from the current position of sourceReader and decodes them in place
            // with three rows of StrongTable, keyed by BlockId. The caller must position the
            // source first; DetectBlockType seeks SourceStream to the block offset right before
            // calling this. On success the bytes come back with a new MemoryStream and
            // BinaryReader over them; on failure all three outputs are null.
            byte b1;
            int j = 0;
            int p_IBlocks = p_BlockBTree.Kind;
            try
            {
                // The key folds the high 16 bits of BlockId into the low ones. Example: BlockId
                // 0x00030001 gives 0x00030001 ^ 0x0003 = 0x00030002, so the first byte uses 0x02
                // and 0x00 as its two key bytes.
                uint p1 = (uint)p_BlockBTree.BlockId;
                p1 = p1 ^ (p1 >> 16);
                // Sizes outside 1 to 8192 are refused before anything is read.
                if (p_IBlocks > 0 && p_IBlocks <= 8192)
                    byteArray = sourceReader.ReadBytes(p_IBlocks);
                else
                {
                    byteArray = null;
                    s1 = null;
                    binRead = null;
                    return false;
                }
                // Counts down from Kind while j walks the array forward. If ReadBytes returned
                // fewer bytes near the end of the stream, indexing past them throws and the catch
                // returns false.
                while ((p_IBlocks = p_IBlocks - 1) >= 0)
                {
                    // Each byte goes through lookups at 0, 256 and 512 into StrongTable, with the
                    // two low key bytes added before and subtracted after. Byte arithmetic wraps
                    // modulo 256, so indexes stay within 0 to 767.
                    b1 = byteArray[j];
                    b1 += (byte)(p1);
                    b1 = StrongTable[b1];
                    b1 += (byte)(p1 >> 8);
                    b1 = StrongTable[b1 + 256];
                    b1 -= (byte)(p1 >> 8);
                    b1 = StrongTable[b1 + 512];
                    b1 -= (byte)(p1);
                    byteArray[j++] = b1;
                    // The key grows by one per byte, so each position in the block uses its own
                    // key value.
                    p1++;
                }
                s1 = new System.IO.MemoryStream(byteArray);
                binRead = new System.IO.BinaryReader(s1);
                return true;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                byteArray = null;
                s1 = null;
                binRead = null;
                return false;
            }
        }

        /// <summary>
        /// Detect the encryption type.
        /// </summary>
        /// <param name="tmp_block_cnt"> tmp_block_cnt.</param>
        /// <param name="p_tmpbBTreeEnt"> p_tmpbBTreeEnt.</param>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DetectBlockType(ref int tmp_block_cnt, ref ExtendedRecord p_tmpbBTreeEnt)
        {
            // Chooses a code in tmp_block_cnt from the block's first eight bytes: two 16-bit
            // values and a 32-bit count. Tests run in order and the first match wins;
            // tmp_block_cnt is left unchanged when nothing matches. The result is true only when a
            // code was set.
            int wBType1 = 0;
            int wBType2 = 0;
            int iCount = 0;
            bool bIdentify = false; // used to identify
            ExtendedRecord bb1;
            System.IO.Stream s1 = null;
            System.IO.BinaryReader binRead = null;
            System.IO.BinaryReader binRead1 = null;
            System.IO.MemoryStream mstream1 = null;
            byte[] byteArray = null;
            byte[] byteArray1 = null;

            try
            {
                // If the block is shorter than 8 bytes, the reads below throw and the catch
                // returns false.
                ReadData(p_tmpbBTreeEnt.Offset2, p_tmpbBTreeEnt.Kind, out byteArray);
                mstream1 = new System.IO.MemoryStream(byteArray);
                binRead1 = new System.IO.BinaryReader(mstream1);
                wBType1 = (binRead1.ReadUInt16()) & 0xffff;
                wBType2 = (binRead1.ReadUInt16()) & 0xffff;

                iCount = binRead1.ReadInt32();


                // Codes 4 and 3 each need a given first value plus ranges on both the count and
                // the second value. Their count ranges do not overlap: 8192 to 8351780 for code 3,
                // and above that for code 4.
                if (wBType1 == 0x0201 && (iCount > 8351780 && iCount <= 4292814920) &&
                    (wBType2 > 0 && wBType2 <= 514))
                {
                    tmp_block_cnt = 4;
                    bIdentify = true;
                }
                else if (wBType1 == 0x0101 && (iCount > 8192 && iCount <= 8351780)
                    && (wBType2 > 0 && wBType2 <= 1021)
                    )
                {
                    tmp_block_cnt = 3;
                    bIdentify = true;
                }
                else if (wBType2 == 0xbcec)
                {
                    // Codes 0, 1, 8 and 9 are chosen by the second 16-bit value alone.
                    tmp_block_cnt = 0;
                    bIdentify = true;
                }
                else if (wBType2 == 0x93ff)
                {
                    tmp_block_cnt = 1;
                    bIdentify = true;
                }
                else if (wBType2 == 0x7cec)
                {
                    tmp_block_cnt = 8;
                    bIdentify = true;
                }
                else if (wBType2 == 0x1cff)
                {
                    tmp_block_cnt = 9;
                    bIdentify = true;
                }

                // When the plain bytes match nothing, the block is tried as strongly encoded and
                // judged by its decoded bytes 2 and 3.
                if (!bIdentify)
                {
                    bb1 = new ExtendedRecord();
                    bb1.BlockId = p_tmpbBTreeEnt.BlockId;
                    bb1.Offset2 = p_tmpbBTreeEnt.Offset2;
                    // With Kind below 4, the decode either refuses size 0 or returns too few bytes
                    // for the checks at indexes 2 and 3, and false results.
                    bb1.Kind = (p_tmpbBTreeEnt.Kind > 4) ? (ushort)4 : p_tmpbBTreeEnt.Kind;

                    // DecodeCryptedBlock reads from the current reader position, so the source is
                    // moved to the block start first.
                    SourceStream.Seek(p_tmpbBTreeEnt.Offset2, SeekOrigin.Begin);
                    // read 4 bytes from the start.
                    if (DecodeCryptedBlock(bb1, out byteArray1, out s1, out binRead))
                    {
                        // Bytes 2 and 3, taken in little-endian order, form the same 16-bit page
                        // type that ParseIndexPage reads, so decoded values 0xbcec and 0x7cec give
                        // codes 2 and 10.
                        if ((byteArray1[2] == 0xec) && (byteArray1[3] == 0xbc))
                        {
                            tmp_block_cnt = 2;
                            bIdentify = true;
                        }
                        else if ((byteArray1[2] == 0xec) && (byteArray1[3] == 0x7c))
                        {
                            tmp_block_cnt = 10;
                            bIdentify = true;
                        }
                        else
                        {
                            // Any other decoded content still counts as identified, as code 7.
                            tmp_block_cnt = 7;
                            bIdentify = true;
                        }
                    }

                }
                return bIdentify;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                return bIdentify;
            }
        }

        /// <summary>
        /// To verify the exsistance of block type
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanHandleBlockType()
        {
            // Returns true for every call and checks nothing.
            return true;
        }


        /// <summary>
        /// To decode the blocks with the compressible table
        /// </summary>
        /// <param name="p_wBlkCount">Block count</param>
        /// <param name="byteArray">byte array</param>
        /// <param name="s1">stream</param>
        /// <param name="binRead">binary reader</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DecodeBlockWithTable(int p_wBlkCount, out byte[] byteArray, out System.IO.Stream s1, out System.IO.BinaryReader binRead)
        {
            // Reads p_wBlkCount bytes from sourceReader's current position and replaces each one
            // through CompressibleTable, returning a reader over the result; the caller positions
            // the source first. Counts outside 1 to 8192 return false with null outputs, and a
            // short read throws inside the loop, which also returns false.
            int btreeTrav = 0;
            try
            {
                if (p_wBlkCount > 0 && p_wBlkCount <= 8192)
                    byteArray = sourceReader.ReadBytes(p_wBlkCount);
                else
                {
                    byteArray = null;
                    s1 = null;
                    binRead = null;
                    return false;
                }

                // Walks the buffer in 512-byte chunks, with the inner bound stopping at the end.
                // For example, 1000 bytes are handled as 0 to 511 and then 512 to 999, each byte
                // once.
                for (int bc = 0; bc < p_wBlkCount; bc += 512)
                {
                    for (int l = 0; l < 512 && (bc + l) < p_wBlkCount; l++)
                    {
                        // A byte is at most 255, so the remainder equals the byte value and the
                        // lookup uses table entries 0 to 255.
                        btreeTrav = byteArray[bc + l] % 512;
                        byteArray[bc + l] = CompressibleTable[btreeTrav];
                    }
                }

                s1 = new System.IO.MemoryStream(byteArray);
                binRead = new System.IO.BinaryReader(s1);
                return true;
            }
            catch (Exception e)
            {
                Logger.Fatal("Error - Failed to decrypt the blocks. " + e.Message);
                byteArray = null;
                s1 = null;
                binRead = null;
                return false;
            }
        }
        /// <summary>
        /// Returns true for every call, like CanHandleBlockType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanHandleDescriptor()
        {
            return true;
        }

        /// <summary>
        /// To verify the read buffer
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanHandleIndex()
        {
            // Returns true without reading any buffer.
            return true;
        }

        /// <summary>
        /// Read descriptor records and merge them into the dictionary
        /// </summary>
        /// <param name="mbtDescRecs">descriptor records</param>
        /// <param name="pDNode">leaf node</param>
        /// <param name="pbinReader">binary reader</param>
        /// <param name="strm">file stream</param>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool MergeDescriptorRecords(Dictionary<long, ExtendedBlockHeader> mbtDescRecs, BlockHeader pDNode,
                                                BinaryReader pbinReader, FileStream strm)
        {
            // Reads up to pDNode.Length 32-byte records (three 64-bit values, a 32-bit Version and
            // four skipped bytes) from pbinReader's current position and merges them into
            // mbtDescRecs keyed by Checksum. A record with a new key is added. A record sharing a
            // key but with a different id triple is chained in the stored record's Items. Exact
            // duplicates are dropped.
            ExtendedBlockHeader bTreeDescRec = new ExtendedBlockHeader();
            ExtendedBlockHeader swapRec = new ExtendedBlockHeader();
            // Null inputs or a Length outside 0 to 20 are rejected before anything is read.
            if ((mbtDescRecs == null) || (pbinReader == null) || (strm == null) || pDNode.Length < 0 || pDNode.Length > 20)
            {
                Logger.Fatal(Repair.PREF_RCVR_ERROR_INVALID_DESC_BLK);
                return false;
            }

            try
            {
                for (var i = 0; (i < 20) && (i < pDNode.Length); ++i)
                {
                    bTreeDescRec = new ExtendedBlockHeader();
                    bTreeDescRec.Checksum = pbinReader.ReadInt64();
                    bTreeDescRec.FirstId = pbinReader.ReadInt64();
                    bTreeDescRec.LastId = pbinReader.ReadInt64();
                    bTreeDescRec.Version = pbinReader.ReadInt32();

                    // Skips the four bytes that complete the 32-byte record.
                    pbinReader.BaseStream.Position += 4;

                    bTreeDescRec.Items = null;
                    // The masks clear the top bit and the lowest bit of both ids, so an odd id
                    // such as 13 becomes 12.
                    bTreeDescRec.FirstId = bTreeDescRec.FirstId & 0x7FFFFFFFFFFFFFFEL;
                    bTreeDescRec.LastId = bTreeDescRec.LastId & 0x7FFFFFFFFFFFFFFEL;

                    // Records below these minimums are skipped, but their bytes were already
                    // consumed, so the next record still starts at the right place.
                    if (bTreeDescRec.Checksum < 33 || bTreeDescRec.FirstId < 4 || bTreeDescRec.LastId < 0 ||
                        bTreeDescRec.Version < 0)
                    {
                        continue;
                    }

                    ExtendedBlockHeader bTreeDescRecFound;
                    if (mbtDescRecs.TryGetValue(bTreeDescRec.Checksum, out bTreeDescRecFound))
                    {
                        bool bAlreadFound = false;
                        bool bSwapped = false;
                        // A record counts as already present if its FirstId, LastId and Version
                        // match the stored record or any record in its Items.
                        if ((bTreeDescRecFound.FirstId == bTreeDescRec.FirstId)
                            && (bTreeDescRecFound.LastId == bTreeDescRec.LastId)
                            && (bTreeDescRecFound.Version == bTreeDescRec.Version))
                        {
                            bAlreadFound = true;
                        }

                        // If the stored FirstId is smaller, the two id triples are exchanged when
                        // the new record is added, so the dictionary entry keeps the larger
                        // FirstId. Example: stored 8 and incoming 12 leave the entry at 12 and put
                        // a record with 8 in Items. Checksum and Items are not exchanged.
                        if (bTreeDescRecFound.FirstId < bTreeDescRec.FirstId)
                        {
                            swapRec = new ExtendedBlockHeader();
                            swapRec.FirstId = bTreeDescRec.FirstId;
                            swapRec.LastId = bTreeDescRec.LastId;
                            swapRec.Version = bTreeDescRec.Version;
                            bSwapped = true;
                        }
                        if (!bAlreadFound && bTreeDescRecFound.Items != null)
                        {
                            foreach (ExtendedBlockHeader treeChildLoop in bTreeDescRecFound.Items)
                            {
                                if ((treeChildLoop.FirstId == bTreeDescRec.FirstId) && (treeChildLoop.LastId == bTreeDescRec.LastId)
                                    && (treeChildLoop.Version == bTreeDescRec.Version))
                                {
                                    bAlreadFound = true;
                                    break;
                                }
                            }
                        }

                        // Both the exchange and the append happen only for a record that is not
                        // already present.
                        if (!bAlreadFound)
                        {
                            if (bSwapped && (swapRec != null))
                            {
                                bTreeDescRec.FirstId = bTreeDescRecFound.FirstId;
                                bTreeDescRec.LastId = bTreeDescRecFound.LastId;
                                bTreeDescRec.Version = bTreeDescRecFound.Version;
                                bTreeDescRecFound.FirstId = swapRec.FirstId;
                                bTreeDescRecFound.LastId = swapRec.LastId;
                                bTreeDescRecFound.Version = swapRec.Version;
                            }

                            if (bTreeDescRecFound.Items == null)
                                bTreeDescRecFound.Items = new ArrayList();
                            bTreeDescRecFound.Items.Add(bTreeDescRec);
                        }
                    }
                    else
                    {
                        // TryGetValue ran first, so Add never meets an existing key here.
                        mbtDescRecs.Add(bTreeDescRec.Checksum, bTreeDescRec);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Read the Desc Leaf Nodes
        /// </summary>
        /// <param name="p_DNode"></param>
        /// <param name="p_binReader"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override bool readDescLeafNode(BlockHeader p_DNode, System.IO.BinaryReader p_binReader)
        {
            // Reads p_DNode.Length 16-byte records (four 32-bit values) from p_binReader's current
            // position and passes each record that meets the minimums to StoreRecord under its
            // Checksum. ScanLeafNodesWorker places the reader 500 bytes before the candidate
            // offset. At most 31 records fill 496 bytes, which ends exactly where the marker bytes
            // start.
            ExtendedBlockHeader p_DescTBLObj = new ExtendedBlockHeader();

            // Length must be 0 to 31; a Length of 0 reads nothing and returns true.
            if ((p_binReader == null) || (p_DNode.Length < 0) || p_DNode.Length > 31)
            {
                Logger.Fatal(Repair.PREF_RCVR_ERROR_INVALID_DESC_BLK);
                return false;
            }

            try
            {
                int i = 0;
                while (i < p_DNode.Length)
                {
                    p_DescTBLObj = new ExtendedBlockHeader();
                    p_DescTBLObj.Checksum = p_binReader.ReadInt32();
                    p_DescTBLObj.FirstId = p_binReader.ReadInt32();
                    p_DescTBLObj.LastId = p_binReader.ReadInt32();
                    p_DescTBLObj.Version = p_binReader.ReadInt32();

                    p_DescTBLObj.Items = null;

                    // ReadInt32 is sign-extended, and the mask keeps only the low 32 bits with bit
                    // 0 cleared, so -1 becomes 4294967294 and 7 becomes 6.
                    p_DescTBLObj.FirstId = p_DescTBLObj.FirstId & 0xFFFFFFFEL;
                    p_DescTBLObj.LastId = p_DescTBLObj.LastId & 0xFFFFFFFEL;

                    // The loop relies on i advancing on this path as well as after a store;
                    // without it, a rejected record would never let the loop end.
                    if (p_DescTBLObj.Checksum < 33 || p_DescTBLObj.FirstId < 4 || p_DescTBLObj.LastId < 0 ||
                        p_DescTBLObj.Version < 0)
                    { i++; continue; }


                    // Each valid record is handed over as soon as it is read, so records stored
                    // before a later read throws remain stored even though the method returns
                    // false.
                    StoreRecord(p_DescTBLObj.Checksum, p_DescTBLObj);

                    i++;
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Fatal("Error - Failed to read the decendant records - " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Read Desc Leaf Nodes
        /// </summary>
        /// <param name="p_DNode"> leaf node.</param>
        /// <param name="shRecCnt"> record count.</param>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override bool readDescLeafNode(BlockHeader p_DNode, int shRecCnt)
        {
            // Uses the same record layout and checks as the reader-based overload, but reads from
            // the bytes already held in p_DNode.Data, starting at index 0, through its own
            // MemoryStream. shRecCnt must be positive but does not set how many records are read;
            // p_DNode.Length does.
            ExtendedBlockHeader p_DescTBLObj = new ExtendedBlockHeader();
            System.IO.MemoryStream m_MStream = null;
            System.IO.BinaryReader m_BR = null;

            // Null or empty Data is rejected here. Data shorter than Length times 16 bytes makes a
            // later read throw, and the catch returns false.
            if ((shRecCnt <= 0) || (p_DNode.Length < 0) || (p_DNode.Length > 31)
                || (p_DNode.Data == null) || (p_DNode.Data.Length == 0))
            {
                Logger.Fatal(Repair.PREF_RCVR_ERROR_INVALID_DESC_BLK);
                return false;
            }

            try
            {
                m_MStream = new System.IO.MemoryStream(p_DNode.Data);
                m_BR = new System.IO.BinaryReader(m_MStream);

                int i = 0;
                while (i < p_DNode.Length)
                {
                    p_DescTBLObj = new ExtendedBlockHeader();

                    p_DescTBLObj.Checksum = m_BR.ReadInt32();
                    p_DescTBLObj.FirstId = m_BR.ReadInt32();
                    p_DescTBLObj.LastId = m_BR.ReadInt32();
                    p_DescTBLObj.Version = m_BR.ReadInt32();
                    p_DescTBLObj.Items = null;

                    p_DescTBLObj.LastId = p_DescTBLObj.LastId & 0xFFFFFFFEL;
                    p_DescTBLObj.FirstId = p_DescTBLObj.FirstId & 0xFFFFFFFEL;

                    if (p_DescTBLObj.Checksum < 33 || p_DescTBLObj.FirstId < 4 || p_DescTBLObj.LastId < 0 || p_DescTBLObj.Version < 0)
                    { i++; continue; }

                    StoreRecord(p_DescTBLObj.Checksum, p_DescTBLObj);
                    i++;
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Fatal("Error - Failed to read the descendant records." + e.Message);
                return false;
            }
        }
        /// <summary>
        /// Multithread a portion of the repair process
        /// </summary>
        /// <param name="obj"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ScanLeafNodesWorker(object obj)
        {
            // Thread body that filters DescriptorNodeOffsets, parses the record block at each
            // surviving offset, reports progress, and then builds descriptorOffsets and extraIds
            // from leafByRecordId. It reads through a BinaryReader on param.Stream and sets
            // param.DoneSignal on cancellation, on a caught error and on normal completion.
            short wBlock1Type = 0;
            short wBlock2Type = 0;
            short wBlkIndex = -1;
            int wBlkCount = 0;
            short donePercent = 0;
            short curr_progr = 0;

            FileState param = (FileState)obj;
            FileStream strm = param.Stream;
            BinaryReader binRead = new BinaryReader(strm);

            try
            {
                int initCount = DescriptorNodeOffsets.Count;
                int count = 0;
                // Walks the list from the end, so RemoveAt on the current index never shifts
                // entries not yet visited.
                for (count = DescriptorNodeOffsets.Count - 1; count >= 0; --count)
                {
                    // Cancellation is checked before each candidate; the list keeps whatever
                    // filtering was done so far.
                    if (IsCancelled)
                    {
                        param.DoneSignal.Set();
                        return;
                    }
                    try
                    {
                        // A candidate needs 500 bytes before it and 12 after, since the 512-byte
                        // read below spans offset-500 to offset+11.
                        if (((DescriptorNodeOffsets[count] - 500) < 0) || ((DescriptorNodeOffsets[count] + 12) > strm.Length))
                        {
                            DescriptorNodeOffsets.RemoveAt(count);
                            continue;
                        }
                        wBlock1Type = (short)(0);
                        wBlock2Type = (short)(0);
                        wBlkIndex = (short)(0);
                        wBlkIndex = (short)(-1);
                        wBlkCount = (int)(0);
                        // Four marker bytes sit just before the offset: a record count, then 0x1f,
                        // 0x10 and 0. Any mismatch drops the candidate.
                        strm.Position = DescriptorNodeOffsets[count] - 4;

                        wBlock1Type = (short)(binRead.ReadByte());

                        // The first byte becomes the record count passed as p_DNode.Length, so it
                        // is held to the 31 that readDescLeafNode accepts.
                        if (wBlock1Type < 0 || wBlock1Type > 31)
                        {
                            DescriptorNodeOffsets.RemoveAt(count);
                            continue;
                        }

                        wBlock2Type = (short)(binRead.ReadByte());

                        if (wBlock2Type != 0x1f)
                        {
                            DescriptorNodeOffsets.RemoveAt(count);
                            continue;
                        }
                        wBlkIndex = (short)(binRead.ReadByte());

                        if (wBlkIndex != 0x10)
                        {
                            DescriptorNodeOffsets.RemoveAt(count);
                            continue;
                        }

                        wBlkIndex = (short)(binRead.ReadByte());
                        if (wBlkIndex != 0)
                        {
                            DescriptorNodeOffsets.RemoveAt(count);
                            continue;
                        }

                        strm.Position = DescriptorNodeOffsets[count] + 8;

                        // The 32-bit value at offset+8 is stored as p_DNode.Count and is not
                        // checked.
                        wBlkCount = (int)binRead.ReadInt32();

                        BlockHeader p_DNode = new BlockHeader();
                        strm.Position = DescriptorNodeOffsets[count] - 500;
                        p_DNode.Offset = strm.Position;
                        p_DNode.Flags = wBlkIndex;
                        p_DNode.Length = wBlock1Type;
                        p_DNode.Count = wBlkCount;
                        p_DNode.Entries = new ArrayList();
                        // Data holds the 512 bytes from offset-500, but the position is reset
                        // afterwards because the overload called below reads the records from the
                        // stream, not from Data.
                        p_DNode.Data = binRead.ReadBytes(512);
                        strm.Position = DescriptorNodeOffsets[count] - 500;

                        // Holds the instance lock so this parse and its StoreRecord calls do not
                        // overlap other code that locks the same reader. The result is ignored, so
                        // a candidate whose records fail to parse stays in the list.
                        lock (this)
                        {

                            readDescLeafNode(p_DNode, binRead);
                        }

                    }
                    catch (Exception)
                    {
                        // Any exception drops the candidate instead of stopping the scan; a
                        // dropped candidate also skips the progress update.
                        DescriptorNodeOffsets.RemoveAt(count);
                        continue;
                    }

                    // calculate the average for this pass of the loop.
                    curr_progr = (short)((DescriptorNodeOffsets.Count - count) * 8 / DescriptorNodeOffsets.Count);


                    // curr_progr rises from 0 to 8 as the scan approaches index 0, and only its
                    // increase over donePercent is added, so this loop adds at most 8 to
                    // progressPercent. Example: with 100 offsets, index 49 gives 51*8/100 = 4.
                    if ((curr_progr > donePercent))
                    {
                        lock (this)
                        {
                            progressPercent += (short)(curr_progr - donePercent);
                            if (ItemFound != null)
                                ItemFound(progressPercent, 0);
                        }

                        donePercent = curr_progr;
                    }
                }

                // The log reports how many candidates the checks removed.
                int BlockCount1 = (int)(DescriptorNodeOffsets.Count);
                Logger.Info("Read descriptor blocks for " + initCount + " blocks. After Verification = " + BlockCount1 + " Diff = " + (initCount - BlockCount1));

                // Both lists are replaced with new ones, so results from an earlier scan are not
                // carried over.
                extraIds = new System.Collections.Generic.List<long>();
                descriptorOffsets = new System.Collections.Generic.List<long>();
                int tmp_cnt = 0;

                Dictionary<long, long> nIds = new Dictionary<long, long>();
                Dictionary<long, long> nIds1 = new Dictionary<long, long>();
                Dictionary<long, long> nIds2 = new Dictionary<long, long>();

                foreach (KeyValuePair<long, ExtendedBlockHeader> kvp in leafByRecordId)
                {
                    // The low five bits of each leafByRecordId key pick the list: 2 goes to
                    // descriptorOffsets, 4 goes to extraIds, and other values are ignored.
                    // Example: key 0x22 gives 2 and key 0x44 gives 4.
                    tmp_cnt = ((int)((int)kvp.Key) & 0x1f);
                    switch (tmp_cnt)
                    {
                        case 2:
                            {
                                if (!nIds.ContainsKey(kvp.Key))
                                {
                                    descriptorOffsets.Add(kvp.Key);
                                    nIds.Add(kvp.Key, kvp.Key);
                                    // A Version from 290 to 2097187 is also gathered in nIds2 as a
                                    // further id, unless it is already a collected descriptor key.
                                    if (kvp.Value.Version >= 290 && kvp.Value.Version < 2097188)
                                    {
                                        if (!nIds2.ContainsKey((long)kvp.Value.Version))
                                            if (!nIds.ContainsKey((long)kvp.Value.Version))
                                                nIds2.Add((long)kvp.Value.Version, (long)kvp.Value.Version);
                                    }
                                }
                                break;
                            }
                        case 4:
                            {
                                if (!nIds1.ContainsKey(kvp.Key))
                                {
                                    extraIds.Add(kvp.Key);
                                    nIds1.Add(kvp.Key, kvp.Key);
                                    if (kvp.Value.Version >= 290 && kvp.Value.Version < 2097188)
                                    {
                                        if (!nIds2.ContainsKey((long)kvp.Value.Version))
                                            nIds2.Add((long)kvp.Value.Version, (long)kvp.Value.Version);
                                    }
                                }
                                break;
                            }
                    }
                }

                // Gathered Version values are appended to descriptorOffsets after all keys,
                // skipping any already present, so each id appears once.
                foreach (KeyValuePair<long, long> ids in nIds2)
                {
                    if (!nIds.ContainsKey(ids.Key))
                    {
                        nIds.Add(ids.Key, ids.Key);
                        descriptorOffsets.Add(ids.Key);
                    }
                }

                // The worker's final progress step adds 2, and m_iPrevPercentage keeps the value
                // just reported.
                lock (this)
                {
                    progressPercent += 2;
                    ItemFound(progressPercent, 0);
                    updateReaderPercentage(progressPercent);
                    m_iPrevPercentage = progressPercent;
                }

                // The three dictionaries serve only to remove duplicates and are emptied once the
                // lists are built.
                nIds.Clear();
                nIds1.Clear();
                nIds2.Clear();
            }
            catch (Exception e)
            {
                // An error outside the per-candidate handling ends the worker, but DoneSignal is
                // still set before returning.
                Logger.Fatal("Error - Failed to read the descendant blocks. " + e.Message);
                param.DoneSignal.Set();
                return;
            }
            param.DoneSignal.Set();
        }
    }
}

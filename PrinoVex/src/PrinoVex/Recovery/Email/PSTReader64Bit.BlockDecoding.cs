using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using Blocks.Extended;
using Cryptography.Loader;
using Pst.Index;
using PstBlocks;
using PstIndex;
using Records.Chunk;
using Records.FileBlock;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// This class deals with the PST of 64 bit systems. 64 bit PST files are of larger size when compared to 32 bit.
    /// </summary>
    public partial class PSTReader64Bit : PSTReaderManager
    {
        /// <summary>
        /// This function reads the Block BTree leaf node
        /// </summary>
        /// <param name="pageNumber">Index of the page to read.</param>
        /// <param name="fileIndex">Holds the pages and receives the read values.</param>
        /// <returns>It returns the Boolean value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean ReadBlockTable(Int32 pageNumber, ref PstFileIndex fileIndex)
        {
            Int32 entryOffset = 0;
            Int32 previousOffset = 0;
            Int32 mapOffset = 0;
            Int32 signature = 0;
            Int32 userRoot = 0;
            Int32 pageIndex = 0;
            Int32 itemIndex = 0;
            Int32 rootPage = 0;
            Int32 rootItem = 0;
            Byte[] pageData = null;
            Stream pageStream = null;
            BinaryReader pageReader = null;
            try
            {
                if (pageNumber < 0 || pageNumber >= fileIndex.DataBlocks.Count) return false;
                pageData = (Byte[])fileIndex.DataBlocks[pageNumber];
                pageStream = new MemoryStream(pageData);
                pageReader = new BinaryReader(pageStream);
                // Eight bytes cover the map offset, signature and root id read next.
                if (pageData != null && pageData.Length < 8) return false;
                PstFileIndex.NodeRange range = new PstFileIndex.NodeRange();
                range.Right = (Int16)(pageReader.ReadUInt16() & 0xFFFF);
                mapOffset = range.Right;
                signature = (Int32)(pageReader.ReadUInt16() & 0xFFFF);
                userRoot = (Int32)pageReader.ReadInt32();
                // The map offset must leave room for the two-byte count read at it; anything else
                // means the page is not a usable node.
                if (range.Right >= 0 && range.Right < pageData.Length - 1 - 2)
                {
                    pageStream.Seek((Int64)range.Right, SeekOrigin.Begin);
                    range.Bottom = (Int16)(pageReader.ReadInt16() & 0xFFFF);
                }
                else
                    return false;

                range.Children = new ArrayList();
                if (range.Right + 4 < pageData.Length)
                {
                    pageStream.Seek((Int64)(range.Right + 4), SeekOrigin.Begin);
                    range.Children.Add((Int32)0);
                }
                else
                    return false;
                // The loop runs count + 1 times, so with the leading zero the list ends at count +
                // 2 entries; e.g. a count of 3 yields offsets 0, a, b, c, d.
                for (Int32 i = 1; i < range.Bottom + 2; i++)
                {
                    if (pageStream.Position + 2 > (Int64)pageStream.Length) break;
                    entryOffset = (Int32)(pageReader.ReadInt16() & 0xffff);
                    if (i == 1) previousOffset = entryOffset;
                    // The first offset is always kept so the chain has a start; later ones are
                    // kept only while they rise and stay at or below the map offset, so a damaged
                    // entry is dropped rather than read.
                    if ((entryOffset > 0 && entryOffset <= range.Right && previousOffset <= entryOffset) || i == 1)
                    {
                        previousOffset = entryOffset;
                        range.Children.Add(entryOffset);
                    }
                }

                // Any dropped or missing offset makes the count disagree with the map, and the
                // page is rejected instead of being parsed from guessed positions.
                if (range.Children.Count != range.Bottom + 2)
                    return false;

                // The last offset must end at the map itself, allowing one byte of slack for an
                // odd-aligned map.
                if (range.Right != (Int32)range.Children[range.Children.Count - 1] &&
                   range.Right != (Int32)range.Children[range.Children.Count - 1] + 1)
                    return false;

                // This signature marks a page that carries the table header; its root id is split
                // to find the header item on this page.
                if (signature == 48364)
                {
                    fileIndex.HeaderSize = mapOffset;
                    fileIndex.RecordCount = signature;
                    fileIndex.PageSize = userRoot;
                    SplitItemIndex((Int32)fileIndex.PageSize, ref pageIndex, ref itemIndex);
                    if (pageIndex >= 0 && pageIndex < fileIndex.DataBlocks.Count)
                    {
                        if (itemIndex >= 0 && itemIndex < range.Children.Count)
                        {
                            pageStream.Position = (Int32)range.Children[itemIndex];
                            fileIndex.PrimaryFlags.Type = (Byte)pageReader.ReadByte();
                            fileIndex.PrimaryFlags.KeySize = (Byte)pageReader.ReadByte();
                            fileIndex.PrimaryFlags.EntrySize = (Byte)pageReader.ReadByte();
                            fileIndex.PrimaryFlags.IndexLevels = (Byte)pageReader.ReadByte();
                            fileIndex.PrimaryFlags.RootId = (Int32)pageReader.ReadInt32();
                        }
                    }
                    // Only a header item whose type byte is 181 is accepted; otherwise the page is
                    // treated as invalid even though its map checked out.
                    if (fileIndex.PrimaryFlags.Type != 181)
                        return false;
                    SplitItemIndex((Int32)fileIndex.PrimaryFlags.RootId, ref pageIndex, ref itemIndex);
                    fileIndex.Depth = (Int32)pageIndex;
                    fileIndex.Level = (Int32)itemIndex;
                }

                // Pages with this signature record their sizes but do not read a header item here.
                if (signature == 31980)
                {
                    fileIndex.HeaderSize = mapOffset;
                    fileIndex.RecordCount = signature;
                    fileIndex.PageSize = userRoot;
                    rootPage = 0;
                    rootItem = 0;
                    SplitItemIndex((Int32)userRoot, ref rootPage, ref rootItem);
                }
                // The range is added only after every check above has passed, so rejected pages
                // leave the range list untouched.
                fileIndex.BlockMaps.Add(range);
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
        /// This function decodes a block and adds it to the pages.
        /// </summary>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="record">Block details.</param>
        /// <param name="fileIndex">Receives the decoded page.</param>
        /// <returns>It returns the Boolean value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean LoadDecodedBlock(Int32 blockType, ExtendedRecord record, ref PstFileIndex fileIndex)
        {
            Byte[] blockData = null;
            try
            {
                if (!DecodeBlockData(blockType, record, ref blockData))
                    return false;
                // Pages are appended in decode order, so page numbers used elsewhere depend on the
                // order blocks are loaded.
                fileIndex.DataBlocks.Add(blockData);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                return false;
            }
        }
        #region :: Comman Support Methods ::
        /// <summary>
        /// This method is used to fetch the bytes of block based on type.
        /// </summary>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="record">Variable to hold block details</param>
        /// <param name="data">Variable to return byte of block.</param>
        /// <returns>Returns bool value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean DecodeBlockData(Int32 blockType, ExtendedRecord record, ref Byte[] data)
        {
            data = null;
            Boolean result = false;
            try
            {
                // Only these six type values are decoded; pairs 0/8, 1/9 and 2/10 share one path
                // each, and any other value fails without reading.
                if (blockType != 0 && blockType != 1 && blockType != 2 && blockType != 8 && blockType != 9 && blockType != 10)
                    return result;

                ReadData(record.Offset2, record.Kind, out data);
                if (blockType == 0 || blockType == 8)
                {
                    // A short or missing read yields an empty array rather than a partial block,
                    // and the call still reports success.
                    if (data == null || data.Length != record.Kind)
                    {
                        data = new Byte[0];
                    }
                }
                else if (blockType == 1 || blockType == 9)
                {
                    // A decode failure returns false; a length mismatch after a successful decode
                    // only empties the data.
                    if (!DecryptCompressibleBlk(ref data, record.Kind))
                        return false;

                    if (data == null || data.Length != record.Kind)
                    {
                        data = new Byte[0];
                    }
                }
                else if (blockType == 2 || blockType == 10)
                {
                    if (!DecryptStrongBlk(record.BlockId, record.Kind, ref data))
                        return false;

                    if (data == null || data.Length != record.Kind)
                    {
                        data = new Byte[0];
                    }
                }
                result = true;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// This method is used to decode the bytes of block based on type.
        /// </summary>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="blockId">Id of the block</param>
        /// <param name="size">Size of block</param>
        /// <param name="data">Variable to return byte of block.</param>
        /// <returns>Returns bool value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean DecodeBlockBytes(Int32 blockType, Int64 blockId, Int32 size, ref Byte[] data)
        {
            Boolean result = false;
            try
            {
                // Same type rules as the file-reading variant, but the bytes are supplied by the
                // caller and not read here.
                if (blockType != 0 && blockType != 1 && blockType != 2 && blockType != 8 && blockType != 9 && blockType != 10)
                    return result;
                if (blockType == 0 || blockType == 8)
                {
                    // Type 0/8 data is used as stored, only its length is checked.
                    if (data == null || data.Length != size)
                    {
                        data = new Byte[0];
                    }
                }
                else if (blockType == 1 || blockType == 9)
                {
                    if (!DecryptCompressibleBlk(ref data, size))
                        return false;
                    if (data == null || data.Length != size)
                    {
                        data = new Byte[0];
                    }
                }
                else if (blockType == 2 || blockType == 10)
                {
                    if (!DecryptStrongBlk(blockId, size, ref data))
                        return false;

                    if (data == null || data.Length != size)
                    {
                        data = new Byte[0];
                    }
                }
                result = true;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// The function reads the bytes of a block from the current position and decodes them.
        /// </summary>
        /// <param name="record">The block to read.</param>
        /// <param name="data">The output byte array to which data will be read.</param>
        /// <param name="stream">The stream over the data.</param>
        /// <param name="reader">The reader over the stream.</param>
        /// <returns>true : On success.</br> false: On failure.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean ReadScrambledBlock(ExtendedRecord record, out Byte[] data, out Stream stream, out BinaryReader reader)
        {
            Byte cb;
            Int32 p = 0;
            Int32 count = record.Kind;

            try
            {
                //Derive the key from the block id.
                UInt32 key = (UInt32)record.BlockId;

                // Folding the high half into the low half makes both key bytes depend on the whole
                // lower 32 bits of the block id.
                key ^= key >> 16;

                //Read the bytes in byte array.
                if (count > 0 && count <= 8192)
                    data = sourceReader.ReadBytes(count);
                else
                {
                    data = null;
                    stream = null;
                    reader = null;
                    return false;
                }

                // Each byte passes through three 256-entry slices of the table, mixed with the low
                // and second key bytes, and the key advances by one per byte so equal plain bytes
                // encode differently.
                while ((count = count - 1) >= 0)
                {
                    cb = data[p];
                    cb = (Byte)(cb + (Byte)key);
                    cb = PSTReaderManager.StrongTable[cb];
                    cb = (Byte)(cb + (Byte)(key >> 8));
                    cb = PSTReaderManager.StrongTable[cb + 256];
                    cb = (Byte)(cb - (Byte)(key >> 8));
                    cb = PSTReaderManager.StrongTable[cb + 512];
                    cb = (Byte)(cb - (Byte)key);

                    data[p++] = cb;
                    key += 1;
                }

                //Create a memory stream from the byte array.
                stream = new MemoryStream(data);

                //Create a binary reader.
                reader = new BinaryReader(stream);

                //Return success.
                return true;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                data = null;
                stream = null;
                reader = null;
                //Return failure.
                return false;
            }
        }

        /// <summary>
        /// This function finds the encryption type of the pst file.
        /// </summary>
        /// <param name="blockType">Receives the encoded/encryption type.</param>
        /// <param name="record">The block to examine.</param>
        /// <returns>Returns true when the type was found.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean DetectBlockType(ref Int32 blockType, ref ExtendedRecord record)
        {
            Int32 headerLow = 0;
            Int32 headerHigh = 0;
            Int32 headerValue = 0;
            Boolean found = false;
            ExtendedRecord probe;
            Stream probeStream = null;
            BinaryReader probeReader = null;
            BinaryReader reader = null;
            MemoryStream memStream = null;
            Byte[] probeData = null;
            Byte[] data = null;
            try
            {
                ReadData(record.Offset2, record.Kind, out data);
                memStream = new MemoryStream(data);
                reader = new BinaryReader(memStream);
                headerLow = (Int32)reader.ReadUInt16();
                headerHigh = (Int32)reader.ReadUInt16();
                headerValue = (Int32)reader.ReadInt32();
                // Checked in order: the two range tests come first, so a block matching one of
                // them is never classified by its signature word.
                if (headerLow == 513 && headerValue > 8351780 && headerValue <= 4292814920L && headerHigh > 0 && headerHigh <= 514)
                {
                    blockType = 4;
                    found = true;
                }
                else if (headerLow == 257 && headerValue > 8192 && headerValue <= 8351780 && headerHigh > 0 && headerHigh <= 1021)
                {
                    blockType = 3;
                    found = true;
                }
                else if (headerHigh == 48364)
                {
                    blockType = 0;
                    found = true;
                }
                else if (headerHigh == 37887)
                {
                    blockType = 1;
                    found = true;
                }
                else if (headerHigh == 31980)
                {
                    blockType = 8;
                    found = true;
                }
                else if (headerHigh == 7423)
                {
                    blockType = 9;
                    found = true;
                }
                // When no plain signature matches, the first four bytes are decoded with the
                // per-block key and the signature is looked for there.
                if (!found)
                {
                    probe = new ExtendedRecord();
                    probe.BlockId = record.BlockId;
                    probe.Offset2 = record.Offset2;
                    // Only four bytes are needed to see the signature, so the probe is capped at
                    // that length.
                    probe.Kind = record.Kind > 4 ? (UInt16)4 : record.Kind;
                    // The scrambled read takes bytes from the current position, so the source must
                    // be positioned at the block first.
                    SourceStream.Seek(record.Offset2, System.IO.SeekOrigin.Begin);
                    if (ReadScrambledBlock(probe, out probeData, out probeStream, out probeReader))
                    {
                        if (probeData[2] == 0xEC && probeData[3] == 0xBC)
                        {
                            blockType = 2;
                            found = true;
                        }
                        else if (probeData[2] == 0xEC && probeData[3] == 0x7C)
                        {
                            blockType = 10;
                            found = true;
                        }
                        else
                        {
                            // Any block that decodes but shows no known signature is still
                            // reported as found, with type 7.
                            blockType = 7;
                            found = true;
                        }
                    }
                }
                return found;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                return found;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean CheckBlockSequence()
        {
            return true;
        }
        /// <summary>
        /// This function reads a block directly from the file and decodes it with the compressible table.
        /// </summary>
        /// <param name="record">The block to read.</param>
        /// <param name="data">The output byte array to which data will be read.</param>
        /// <param name="stream">The stream over the data.</param>
        /// <param name="reader">The reader over the stream.</param>
        /// <returns>Returns true on success.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean ReadFileBlockUnscrambled(ExtendedRecord record, out Byte[] data, out Stream stream, out BinaryReader reader)
        {
            FileStream fileStream = null;
            BinaryReader fileReader = null;
            Boolean result = false;
            Int32 count = record.Kind;

            try
            {
                //Read the bytes in byte array.
                if (count > 0 && count <= 8192)
                {
                    // The file is opened separately with shared read so this read does not move
                    // the main source position.
                    fileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    fileReader = new BinaryReader(fileStream);
                    fileStream.Position = record.Offset2;
                    data = fileReader.ReadBytes(count);
                    for (Int32 i = 0; i < count; i += 512)
                    {
                        for (Int32 j = 0; j < 512 && i + j < count && i + j < data.Length; j++)
                        {
                            // A byte is always under 512, so the modulo leaves the value unchanged
                            // and the table lookup is per byte.
                            Int32 k = data[i + j] % 512;
                            data[i + j] = PSTReaderManager.CompressibleTable[k];
                        }
                    }

                    //Create a memory stream from the byte array.
                    stream = new MemoryStream(data);

                    //Create a binary reader.
                    reader = new BinaryReader(stream);

                    //Return success.
                    result = true;
                }
                else
                {
                    data = null;
                    stream = null;
                    reader = null;
                    result = false;
                }
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                data = null;
                stream = null;
                reader = null;
                result = false;
            }
            finally
            {
                // The file handle is closed whether or not the read succeeded.
                if (fileReader != null)
                    fileReader.Close();
                fileReader = null;
                if (fileStream != null)
                    fileStream.Close();
                fileStream = null;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean ReadUnscrambledBytes(Int32 count, out Byte[] data, out Stream stream, out BinaryReader reader)
        {
            try
            {
                // Reads from the current source position, so the caller must seek first; the size
                // limit matches the other block readers.
                if (count > 0 && count <= 8192)
                    data = sourceReader.ReadBytes(count);
                else
                {
                    data = null;
                    stream = null;
                    reader = null;
                    return false;
                }

                //Decode the bytes.
                for (Int32 i = 0; i < count; i += 512)
                {
                    for (Int32 j = 0; j < 512 && i + j < count && i + j < data.Length; j++)
                    {
                        Int32 k = data[i + j] % 512;
                        data[i + j] = PSTReaderManager.CompressibleTable[k];
                    }
                }
                //Create a memory stream from the byte array.
                stream = new MemoryStream(data);

                //Create a binary reader.
                reader = new BinaryReader(stream);

                //Return success.
                return true;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                data = null;
                stream = null;
                reader = null;
                //Return failure.
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean AcceptAllRecords()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean CheckBlockContinuity()
        {
            return true;
        }

        /// <summary>
        /// This method is used to read the leaf node of the NBT.
        /// </summary>
        /// <param name="p_DNode">Represents the current node.</param>
        /// <param name="p_binReader">Variable to read the buffer.</param>
        /// <returns>Returns bool value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override Boolean readDescLeafNode(BlockHeader p_DNode, BinaryReader p_binReader)
        {
            //Instance to hold a record of size 32 bytes.
            ExtendedBlockHeader nbtRec = new ExtendedBlockHeader();

            //Check the leaf count for valid data.
            if (p_binReader == null || p_DNode.Length < 0 || p_DNode.Length > 15)
            {
                Logger.Fatal(CryptoLoader.DecodeResourceString(19482));
                return false;
            }
            try
            {
                // All fifteen slots are read regardless of the stored count, so the reader must
                // hold at least fifteen 32-byte entries.
                for (Int32 itr = 0; itr < 15; itr++)
                {
                    //Create a new isntance of the record every time
                    ExtendedBlockHeader nbtRec1 = new ExtendedBlockHeader();

                    nbtRec1.Checksum = (Int64)p_binReader.ReadInt64();
                    nbtRec1.FirstId = (Int64)p_binReader.ReadInt64();
                    nbtRec1.LastId = (Int64)p_binReader.ReadInt64();


                    nbtRec1.Version = (Int32)p_binReader.ReadInt32();

                    //Read padding
                    p_binReader.BaseStream.Position += 4;

                    nbtRec1.Items = null;

                    //The last bit indicates if the pages are internal so mask them.
                    nbtRec1.FirstId = nbtRec1.FirstId & 0x7FFFFFFFFFFFFFFE;
                    nbtRec1.LastId = nbtRec1.LastId & 0x7FFFFFFFFFFFFFFE;

                    //Check for the valid data.
                    if (!(nbtRec1.Checksum >= 33 && nbtRec1.FirstId >= 4 && nbtRec1.LastId >= 0) || nbtRec1.Version < 0)
                    {
                        continue; ;
                    }

                    //Add the record in the list of records. 
                    StoreRecord((Int64)nbtRec1.Checksum, nbtRec1);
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
        /// This method is used to read the leaf node of the NBT.
        /// </summary>
        /// <param name="p_DNode">Represents the current node.</param>
        /// <param name="shRecCnt">Count of records.</param>
        /// <returns>Returns bool value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override Boolean readDescLeafNode(BlockHeader p_DNode, Int32 shRecCnt)
        {
            //Instance to hold a record of size 32 bytes.
            ExtendedBlockHeader nbtRec = new ExtendedBlockHeader();
            MemoryStream mStream = null;
            BinaryReader binReader = null;
            //Check the leaf count for valid data.
            if (shRecCnt <= 0 || p_DNode.Length < 0 || p_DNode.Length > 20 || p_DNode.Data == null || p_DNode.Data.Length == 0)
            {
                Logger.Fatal(CryptoLoader.DecodeResourceString(19482));
                return false;
            }
            try
            {
                mStream = new MemoryStream(p_DNode.Data);
                binReader = new BinaryReader(mStream);
                // Only the stored count is read here, unlike the reader-based overload that always
                // reads fifteen.
                for (Int32 itr = 0; itr < p_DNode.Length; itr++)
                {
                    //Create a new isntance of the record every time
                    ExtendedBlockHeader nbtRec1 = new ExtendedBlockHeader();

                    nbtRec1.Checksum = (Int64)binReader.ReadInt64();
                    nbtRec1.FirstId = (Int64)binReader.ReadInt64();
                    nbtRec1.LastId = (Int64)binReader.ReadInt64();


                    nbtRec1.Version = (Int32)binReader.ReadInt32();

                    //Read padding
                    binReader.BaseStream.Position += 4;

                    nbtRec1.Items = null;

                    //The last bit indicates if the pages are internal so mask them.
                    nbtRec1.FirstId = nbtRec1.FirstId & 0x7FFFFFFFFFFFFFFE;
                    nbtRec1.LastId = nbtRec1.LastId & 0x7FFFFFFFFFFFFFFE;

                    //Check for the valid data.
                    if (!(nbtRec1.Checksum >= 33 && nbtRec1.FirstId >= 4 && nbtRec1.LastId >= 0) || nbtRec1.Version < 0)
                    {
                        continue; ;
                    }

                    //Add the record in the list of records. 
                    StoreRecord((Int64)nbtRec1.Checksum, nbtRec1);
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
        #endregion :: Comman Support Methods ::
        #region :: Specific Support Methods ::

        /// <summary>
        /// This function validates the trailer section of the pst file. 
        /// </summary>
        /// <param name="page">Array containig the Byte stream representation of the page.</param>
        /// <returns>Returns the validation result.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean FindSignatureOffset(byte[] page)
        {

            // Fixed offset where the signature is expected; a match there means no search is
            // needed and false is returned.
            long FileInitRef = 17904;
            bool resultFlag = false;
            uint val;


            Stream strm = null;
            BinaryReader binReader = null;
            try
            {
                strm = new MemoryStream(page);
                binReader = new BinaryReader(strm);


                strm.Seek(FileInitRef, SeekOrigin.Begin);
                val = binReader.ReadUInt32();


                if (val == 33924)
                {
                    resultFlag = false;
                }
                else
                {
                    resultFlag = true;
                    UInt16 usM = 0;
                    Byte[] region = null;
                    Int64 lFIleSize = page.Length;
                    strm.Seek((long)0, System.IO.SeekOrigin.Begin);

                    // The position is stepped back one byte after each two-byte read, so the scan
                    // moves one byte at a time and finds odd-aligned matches.
                    while (strm.Position + 2 <= (page.Length - 1))
                    {
                        //Only one octet is read to support compatibility in case
                        //of odd aligned blocks. An UI2 is created after checking for valid data.
                        if (IsCancelled)
                        {
                            return resultFlag;
                        }


                        usM = binReader.ReadUInt16();


                        //Check for magic word aligned at boundary of 16.
                        if (usM == 33924)
                        {
                            long fPos = strm.Position - 2;
                            // A 16-aligned match is walked back in 253952-byte steps; if it lands
                            // on the fixed offset, the hit is a repeat of the expected location
                            // and the search stops with no offset.
                            if (((long)17904) != fPos && (fPos % 16) == 0)
                            {
                                while (fPos > 0)
                                {
                                    fPos = fPos - 253952;

                                    if (((long)17904) == fPos)
                                    {
                                        dataOffset = 0;
                                        return false;
                                    }
                                }
                            }

                            //Check for validity of next bytes.
                            long cPos = strm.Position;
                            // The four bytes checked come from the expected offset before the
                            // match, when there is room for them.
                            if (strm.Position > 17906)
                                strm.Position = strm.Position - 17904 - 2;
                            region = new byte[4];
                            region = binReader.ReadBytes(4);
                            strm.Position = cPos;

                            // The match is accepted only when those four bytes equal this fixed
                            // sequence.
                            if (region != null && region.Length == 4 && region[0] == 33 && region[1] == 66 && region[2] == 68 && region[3] == 78)
                            {
                                // The derived offset is how far the found signature sits past its
                                // expected place; e.g. a hit ending at 17950 gives 17950 - 2 -
                                // 17904 = 44.
                                dataOffset = (strm.Position - (2 + 17904));
                                break;
                            }


                        }
                        strm.Position -= 1;
                    }

                    // With no hit in the given page, the file is read in page-sized chunks from
                    // the start and scanned the same way.
                    if (dataOffset == 0)
                    {
                        Logger.Error(CryptoLoader.DecodeResourceString(19688));

                        strm.Close();
                        binReader.Close();



                        bool de = false;
                        lFIleSize = 0;
                        while (lFIleSize <= fileSize && ReadRange(null, lFIleSize, page.Length, out region))
                        {

                            if (IsCancelled)
                            {
                                return resultFlag;
                            }
                            strm = new MemoryStream(region);
                            binReader = new BinaryReader(strm);
                            strm.Seek((long)0, SeekOrigin.Begin);
                            while (strm.Position + 2 <= (page.Length - 1))
                            {
                                if (IsCancelled)
                                {
                                    return resultFlag;

                                }

                                usM = binReader.ReadUInt16();
                                if (usM == 33924)
                                {
                                    long cPos = strm.Position;
                                    if (strm.Position > 17906)
                                        strm.Position = strm.Position - 17904 - 2;
                                    region = new byte[4];
                                    region = binReader.ReadBytes(4);
                                    if (region != null && region.Length == 4 && region[0] == 33 && region[1] == 66 && region[2] == 68 && region[3] == 78)
                                    {
                                        // The chunk's file position is added so the offset is
                                        // relative to the whole file.
                                        dataOffset = (lFIleSize + cPos) - (2 + 17904);
                                        de = true;
                                        break;
                                    }
                                    strm.Position = cPos;
                                }

                                strm.Position -= 1;
                            }

                            if (de)
                            {
                                break;
                            }
                            // Chunks are contiguous and do not overlap, so a signature spanning
                            // two chunks is not found.
                            lFIleSize = lFIleSize + page.Length;

                        }
                    }
                }
                // When the checked search finds nothing, a search without the four-byte check is
                // tried.
                if (dataOffset == 0)
                    FindHeaderSignature(page);
            }

            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                resultFlag = false;
            }
            finally
            {
                if (binReader != null)
                {
                    binReader.Close();
                    binReader = null;
                }
                if (strm != null)
                {
                    strm.Close();
                    strm = null;
                }
            }
            return resultFlag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean FindHeaderSignature(byte[] page)
        {

            long FileInitRef = 17904;
            bool resultFlag = false;
            uint val;


            Stream strm = null;
            BinaryReader binReader = null;
            try
            {
                strm = new MemoryStream(page);
                binReader = new BinaryReader(strm);


                strm.Seek(FileInitRef, SeekOrigin.Begin);
                val = binReader.ReadUInt32();


                if (val == 33924)
                {
                    resultFlag = false;
                }
                else
                {
                    resultFlag = true;
                    UInt16 usM = 0;
                    Byte[] region = null;
                    Int64 lFIleSize = page.Length;

                    strm.Seek((long)0, System.IO.SeekOrigin.Begin);

                    while (strm.Position + 2 <= (page.Length - 1))
                    {
                        //Only one octet is read to support compatibility in case
                        //of odd aligned blocks. An UI2 is created after checking for valid data.
                        if (IsCancelled)
                        {
                            return resultFlag;
                        }

                        usM = binReader.ReadUInt16();


                        //Check for magic word aligned at boundary of 16.
                        if (usM == 33924)
                        {
                            long fPos = strm.Position - 2;
                            if (((long)17904) != fPos && (fPos % 16) == 0)
                            {
                                while (fPos > 0)
                                {
                                    fPos = fPos - 253952;

                                    if (((long)17904) == fPos)
                                    {
                                        dataOffset = 0;
                                        return false;
                                    }
                                }
                            }

                            // Unlike the checked search, the first signature word found is taken
                            // as the offset.
                            dataOffset = (strm.Position - 2) - 17904;
                            break;
                        }
                        strm.Position -= 1;
                    }

                    if (dataOffset == 0)
                    {
                        Logger.Error(CryptoLoader.DecodeResourceString(19688));

                        strm.Close();
                        binReader.Close();
                        bool de = false;
                        while (lFIleSize <= fileSize && ReadRange(null, lFIleSize, page.Length, out region))
                        {
                            if (IsCancelled)
                            {
                                return resultFlag;

                            }
                            strm = new MemoryStream(region);
                            binReader = new BinaryReader(strm);
                            strm.Seek((long)0, SeekOrigin.Begin);
                            while (strm.Position + 2 <= (page.Length - 1))
                            {
                                //Only one octet is read to support compatibility in case
                                //of odd aligned blocks. An UI2 is created after checking for valid data.

                                if (IsCancelled)
                                {
                                    return resultFlag;

                                }
                                usM = binReader.ReadUInt16();

                                //Check for magic word aligned at boundary of 16.
                                if (usM == 33924)
                                {
                                    dataOffset = (lFIleSize + strm.Position) - (2 + 17904);
                                    de = true;
                                    break;
                                }
                                strm.Position -= 1;
                            }

                            if (de)
                            {
                                break;
                            }
                            lFIleSize = lFIleSize + page.Length;
                        }
                    }
                }
            }

            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                resultFlag = false;
            }

            return resultFlag;
        }

        #region ::  Index 64 Node Internediate loading Support ::
        /// <summary>
        /// This method is used to read the leaf node of the NDB.
        /// </summary>
        /// <param name="p_INode">Represents the current node.</param>
        /// <param name="p_binReader">Variable to read the buffer.</param>
        /// <returns>Returns bool value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override Boolean readIndexLeafNode(ChunkHeader p_INode, BinaryReader p_binReader)
        {
            //Check for valid count in the NDB converted node.
            if (p_binReader == null || p_INode.EntryCount < 0 || p_INode.EntryCount > 20)
            {
                Logger.Fatal(CryptoLoader.DecodeResourceString(19584));
                return false;
            }

            try
            {
                Int64 minBlockId = 0;
                for (Int32 itr = 0; itr < p_INode.EntryCount; itr++)
                {
                    //Create a Block record instance.
                    RecordBase NDBRec1 = new RecordBase();

                    //Fill the 24 bytes record.
                    minBlockId = p_binReader.ReadInt64();
                    NDBRec1.Offset2 = p_binReader.ReadInt64();
                    NDBRec1.Kind = (UInt16)p_binReader.ReadUInt16();

                    //Read padding
                    p_binReader.BaseStream.Position += 6;

                    NDBRec1.Children = null;

                    //Check for valid file position.
                    if (NDBRec1.Offset2 >= fileSize)
                    {
                        continue;
                    }

                    //Check for valid block Id, block offset, and size.
                    if (minBlockId < 4 || NDBRec1.Offset2 < 18432 || NDBRec1.Kind < 4 || NDBRec1.Kind > 8192)
                    {
                        continue;
                    }

                    //Add the record in the list of records. 
                    ProcessObjectRecord(minBlockId, NDBRec1);
                }
                //Return success.
                return true;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                return false;
            }
        }
        #endregion ::  Index 64 Node Internediate loading Support ::
        #region ::  Validation Support ::
        /// <summary>
        /// This function validates the trailer section of the pst file. 
        /// </summary>
        /// <param name="nodeToValidate">Node to be processed.</param>
        /// <param name="p_lID">Node Id.</param>
        /// <returns>Returns the validation result.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override Boolean validatePageTrailer(RecordBase nodeToValidate, Int64 p_lID)
        {
            MemoryStream p_stream = null;
            BinaryReader p_binReader = null;
            //Declare Variables.
            Byte[] p_outData = null;
            Boolean resultFlag = false;
            Int32 offsetCb_PadByte = 16;
            try
            {
                // The block plus its 16-byte trailer is rounded up to 64; e.g. a size of 100 gives
                // 116, padded to 128.
                Int64 initialPosition = AlignToBlock((Int32)nodeToValidate.Kind, offsetCb_PadByte, 64);

                //Check if the position and the size are within the file size.
                if (nodeToValidate.Offset2 + initialPosition > fileSize)
                    resultFlag = false;
                else
                {
                    // The trailer is the last 16 bytes of the padded block.
                    Int64 expectedPliTrailer = (nodeToValidate.Offset2 + initialPosition) - offsetCb_PadByte;
                    //Read the bytes in byte array.
                    ReadData(expectedPliTrailer, offsetCb_PadByte, out p_outData);

                    //Create a memory stream from the byte array.
                    p_stream = new MemoryStream(p_outData);

                    //Create a binary reader.
                    p_binReader = new BinaryReader(p_stream);

                    UInt16 recordSize = (UInt16)p_binReader.ReadUInt16();
                    //paddedByteCnt
                    p_binReader.BaseStream.Position += 6;
                    Int64 recordPli = (Int64)p_binReader.ReadInt64();

                    //Check if the position and the size are within the file size.
                    if (recordSize != nodeToValidate.Kind || recordPli != p_lID)
                        resultFlag = false;
                    else
                    {
                        if (recordSize == nodeToValidate.Kind && recordPli == p_lID)
                            resultFlag = true;
                    }
                }
            }
            catch (Exception e)
            {
                //Log the exception.
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                return false;

            }
            finally
            {
                p_outData = null;
                if (p_binReader != null)
                {
                    p_binReader.Close();
                    p_binReader = null;
                }

                if (p_stream != null)
                {
                    p_stream.Close();
                    p_stream = null;
                }
            }


            //Return success.
            return resultFlag;
        }


        #endregion ::  Validation Support ::
        #endregion :: Specific Support Methods ::
    }
}

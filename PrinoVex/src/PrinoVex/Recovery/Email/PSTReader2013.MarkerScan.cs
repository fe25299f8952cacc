/*
 * Finds candidate records in a byte range of the file by reading the range buffer by buffer and
 * scanning each buffer on the thread pool. searchObjectsMarkerThread drives the reads. For the
 * buffer at file offset 0 it first calls NeedsRecovery, which picks the scan start and step, can
 * switch on diskCacheDisabled and sets dataOffset when it finds its signature. ProcessScanBuffer
 * then tests each stepped position three ways: as a header (TryParseNodeHeader then
 * MergePageBlock), as a 0x8181 marker (ScanDescLeafTrailer), and as a hashed 24-byte record stored
 * in RecordIndex under a lock. ProcessScanBufferExtended repeats that walk with small differences,
 * and the remaining methods read 24-byte index entries, validate nodes or test short headers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using log4net;
using Cryptography.Loader;
using PstIndex;
using Records.Chunk;
using Records.FileHandle;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader2013 : PSTReaderManager
    {
        /// <summary>
        /// Method to get matching node which is having complete structure
        /// - Catches exception, if any while scanning node
        /// </summary>
        /// <param name="p_lId"></param>
        /// <param name="itemCnt"></param>
        /// <param name="p_bytArrNode"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override RecordBase GetMatchingIndexNodeRec(long p_lId, int itemCnt, byte[] p_bytArrNode)
        {
            // Entries are 24 bytes each: an 8-byte id, an 8-byte Offset2, a 2-byte Kind and 6
            // skipped bytes. The method returns the first entry whose id equals p_lId and that
            // passes the same range test readIndexLeafNode applies. A matching entry that fails
            // the test does not stop the search.
            MemoryStream memr = null;
            BinaryReader bin = null;
            RecordBase p_objNode = null;

            try
            {
                memr = new MemoryStream(p_bytArrNode);
                bin = new BinaryReader(memr);

                long p_lngMatchingID = 0;
                // itemCnt is not checked against the buffer length. If it asks for more entries
                // than p_bytArrNode holds, ReadInt64 throws at the end of the stream and the catch
                // returns null. Example: a 4,056-byte buffer holds 169 entries, so itemCnt 170
                // ends in null unless an earlier entry was accepted. A null p_bytArrNode also ends
                // in the catch.
                for (int itemIndex = 0; itemIndex < itemCnt; itemIndex++)
                {
                    p_objNode = new RecordBase();

                    // Once the id is read, a non-matching entry skips its remaining 16 bytes (8 +
                    // 2 + 6), so every entry starts on a 24-byte boundary.
                    p_lngMatchingID = bin.ReadInt64();
                    if (p_lId == p_lngMatchingID)
                    {
                        p_objNode.Offset2 = bin.ReadInt64();
                        p_objNode.Kind = bin.ReadUInt16();
                        // These 6 bytes are skipped even if the entry is then rejected, so the
                        // reader is at the next entry either way.
                        bin.BaseStream.Position = bin.BaseStream.Position + 6;
                        p_objNode.Children = null;

                        // An Offset2 at or past fileSize cannot address data in the file. The
                        // lower limits reject ids below 4, offsets below 18432 and Kind values
                        // outside 4 to 65512.
                        if (p_objNode.Offset2 < fileSize)
                        {
                            if (p_lngMatchingID >= 4 && p_objNode.Offset2 >= 18432 && p_objNode.Kind >= 4 && p_objNode.Kind <= 65512)
                                return p_objNode;
                        }
                    }
                    else
                        bin.BaseStream.Position = bin.BaseStream.Position + 16;
                }
            }
            catch (Exception ex)
            {
                // A read failure is logged at Fatal level and reported as null, the same result as
                // finding no match.
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                return null;
            }
            finally
            {
                if (bin != null)
                {
                    bin.Close();
                    bin = null;
                }
                if (memr != null)
                {
                    memr.Close();
                    memr = null;
                }
                p_bytArrNode = null;
            }

            // Reached when all itemCnt entries were read without an accepted match. An itemCnt of
            // zero or less also ends here.
            return null;
        }
        /// <summary>
        /// Method to read INDEX LEAF nodes ( leaf node means bottom level node)
        /// Reads 169 entries/items, each of size 24 bytes
        /// - Catches exception, if any while reading 
        /// </summary>
        /// <param name="p_INode"></param>
        /// <param name="p_binReader"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override bool readIndexLeafNode(ChunkHeader p_INode, BinaryReader p_binReader)
        {
            // EntryCount is only range-checked against 0 to 169. The loop always reads 169
            // entries, 169 × 24 = 4,056 bytes, from the reader's current position. A stream with
            // fewer bytes left ends in the catch and a false result.
            if (null == p_binReader || p_INode.EntryCount < 0 || p_INode.EntryCount > 169)
            {
                Logger.Fatal("Error :  + Invalid Node Details Passed to read Leaf Node!");
                return false;
            }
            try
            {
                long lngNid = 0;
                //we will consider approx 169 nodes at a time 
                for (int itemCnt = 0; itemCnt < 169; itemCnt++)
                {
                    RecordBase objNode = new RecordBase();

                    // Each entry has the same 24-byte layout as in GetMatchingIndexNodeRec: id,
                    // Offset2, Kind, then 6 skipped bytes that keep the reader aligned for the
                    // next entry.
                    lngNid = p_binReader.ReadInt64();
                    objNode.Offset2 = p_binReader.ReadInt64();
                    objNode.Kind = p_binReader.ReadUInt16();
                    p_binReader.BaseStream.Position = p_binReader.BaseStream.Position + 6;
                    objNode.Children = null;

                    // Entries that point at or past fileSize, or fail the lower bounds, are
                    // skipped silently. Only entries passing every test reach ProcessObjectRecord,
                    // and the id is passed separately from the node.
                    if (objNode.Offset2 >= fileSize)
                        continue;
                    else
                    {
                        if (lngNid >= 4 && objNode.Offset2 >= 18432 && objNode.Kind >= 4 && objNode.Kind <= 65512)
                            ProcessObjectRecord(lngNid, objNode);
                    }
                }
                // True means all 169 entries were read, not that any entry was accepted.
                return true;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            // Reached after an exception. Entries before the failing one have already been passed
            // to ProcessObjectRecord, and a false result does not undo them.
            return false;
        }

        /// <summary>
        /// Treats the first 24 bytes of bytBuffer as a candidate header found at file offset
        /// p_lngOffset. It returns true only when the first 16-bit value is 12 to 8192, the 64-bit
        /// id at byte 8 is even and at least 4, the 16-bit value at byte 16 is 2, and the derived
        /// start offset is positive. A null or short buffer, or any exception, gives false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool TryParseNodeHeader(long p_lngOffset, byte[] bytBuffer, out long p_lngIid,
            out RecordBase p_objMatchingPstNodeHeader)
        {
            bool bRetVal = false;
            p_lngIid = 0;
            p_objMatchingPstNodeHeader = null;
            short iHeaderSize = 24;
            try
            {
                //first check size and convert it to byte stream
                if (bytBuffer != null && bytBuffer.Length >= iHeaderSize)
                {
                    ushort iMin = 0x0C;//12
                    ushort iMax = 8192; //8 Kb
                    var ms = new MemoryStream(bytBuffer);
                    var br = new BinaryReader(ms);
                    // This one value serves both as the size range test and as the Kind stored in
                    // the result.
                    ushort p_iHeaderSize = br.ReadUInt16();
                    if (p_iHeaderSize >= iMin && p_iHeaderSize <= iMax)
                    {
                        // Jumps from byte 2 to byte 8, so bytes 2 to 7 are not examined.
                        ms.Position += 6;
                        p_lngIid = br.ReadInt64();
                        short iLevel = br.ReadInt16();

                        // Example: id 6 passes, id 7 fails the even test and id 2 fails the lower
                        // bound.
                        if (iLevel == 2 && p_lngIid >= 4 && p_lngIid % 2 == 0)
                        {
                            //keep the details
                            p_objMatchingPstNodeHeader = new RecordBase();
                            p_objMatchingPstNodeHeader.Kind = p_iHeaderSize;

                            // The start is the end of the 24-byte header minus the size rounded by
                            // AlignToBlock, so the header is treated as sitting at the end of its
                            // block. Example: at p_lngOffset 8,168, if AlignToBlock returns 512,
                            // the start is 8,192 − 512 = 7,680.
                            long lIholder = p_lngOffset + iHeaderSize;
                            p_objMatchingPstNodeHeader.Offset2 = lIholder - AlignToBlock(p_iHeaderSize, iHeaderSize, 512);
                            // A start of zero or less is rejected. A false result can still leave
                            // p_lngIid, and here the header object, set, so callers in this file
                            // act only on the return value.
                            if (p_objMatchingPstNodeHeader.Offset2 > 0)
                                bRetVal = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                //Do nothing the header is not matching we will consider this data to be false
            }
            return bRetVal;
        }

        /// <summary>
        /// Reads the marked range of the file buffer by buffer and queues 
        /// each buffer to the thread pool to scan for PST objects
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override void searchObjectsMarkerThread(object param)
        {
            // objMarker carries the range and how to read it. Position is the start and Capacity
            // the end of reads. Attempts is the buffer size, Stream is the source, and DoneSignal
            // is the event the caller waits on. An invalid range or a zero buffer size sets
            // DoneSignal and returns at once. Each later return path also sets it.
            FileState objMarker = (FileState)param;
            if ((objMarker.Position < 0) || (objMarker.Position > fileSize) || (objMarker.Position > objMarker.Capacity) || (objMarker.Capacity > fileSize) || (objMarker.Attempts == 0))
            {
                if (objMarker.DoneSignal != null)
                    objMarker.DoneSignal.Set();
                return;            

            }
            short prevPercentage = 0;
            // BUFFER_SIZE starts at Attempts and only ever shrinks, for the final partial buffer.
            int BUFFER_SIZE = objMarker.Attempts;
            try
            {

                byte[] bytData = null;
                int idx = 0;
                // idx and count keep 0 and 1 unless the range starts at file offset 0, where
                // NeedsRecovery decides them. They are handed to each new work item together with
                // its buffer.
                int count = 1;

                long lngOffset = objMarker.Position;
                ChunkWorkItem _objParam = null;
                List<System.Threading.ManualResetEvent> WaitPool = new List<System.Threading.ManualResetEvent>();
                ChunkWorkItem pstParamObj;
                List<ChunkWorkItem> objectPool = new List<ChunkWorkItem>();
                System.Threading.ManualResetEvent doneEvent = null;

                // With totalProc at 1 the pool holds a single work item. Each further read waits
                // in WaitAny until that worker finishes. A larger value lets that many buffers be
                // scanned at once, each with its own event and item.
                int totalProc = 1;
                // The range is walked in file order. lngOffset advances by the length of the
                // buffer just read, and the 16-byte alignment below can move it forward by up to
                // 15 bytes, skipping them.
                while (lngOffset <= objMarker.Capacity)
                {
                    if (lngOffset % 16 != 0)
                    {
                        // Rounds the offset up to the next multiple of 16, for example 100 becomes
                        // 112. An offset that is already aligned is left where it is.
                        long remainder = lngOffset % 16;
                        lngOffset = lngOffset + (16 - remainder);
                    }
                    if ((lngOffset + BUFFER_SIZE) > objMarker.Capacity)
                    {
                        // Shrinks the last buffer so it ends exactly at Capacity. With nothing
                        // left to read the loop ends.
                        BUFFER_SIZE = (int)(objMarker.Capacity - lngOffset);
                        if (BUFFER_SIZE <= 0)
                        {
                            //We have address/offset overflow break
                            break;
                        }
                    }
                    // Cancellation returns without waiting for queued workers. The finally block
                    // still closes objMarker.Stream.
                    if (IsCancelled)
                    {
                        if (objMarker.DoneSignal != null)
                            objMarker.DoneSignal.Set();
                        return;
                    }
                    if (WaitPool.Count < totalProc)
                    {
                        // Only the buffer at file offset 0 goes through NeedsRecovery. When it
                        // reports true, idx 0 and count 1 are used and diskCacheDisabled switches
                        // on the header test in ProcessScanBuffer. It is never cleared here.
                        // Otherwise idx 8 and count 16 are used.
                        ReadRange(objMarker.Stream, lngOffset,
                            BUFFER_SIZE, out bytData);
                        if (lngOffset == 0)
                        {
                            if (NeedsRecovery(bytData))
                            {
                                idx = 0; count = 1;
                                diskCacheDisabled = true;
                            }
                            else
                            {
                                idx = 8; count = 16;
                            }
                        }
                        // Each new work item gets its own event, added at the same index in
                        // WaitPool and objectPool. The reuse branch relies on that pairing to find
                        // the item whose event fired.
                        doneEvent = new System.Threading.ManualResetEvent(false);
                        _objParam = new ChunkWorkItem(objMarker, bytData, idx, count, lngOffset, doneEvent);
                        WaitPool.Add(doneEvent);
                        objectPool.Add(_objParam);
                        System.Threading.ThreadPool.QueueUserWorkItem(
                            new System.Threading.WaitCallback(ProcessScanBuffer), _objParam);
                    }
                    else
                    {
                        // When the pool is full, wait for any worker to finish. Its event and
                        // ChunkWorkItem are then refilled, so no new buffer is allocated.
                        System.Threading.WaitHandle[] waits = WaitPool.ToArray();
                        //Waiting for any one thread to complete
                        int availThreadIndex = System.Threading.WaitHandle.WaitAny(waits);
                        //Once thread is complete reuse the thread for scanning next set of data
                        doneEvent = WaitPool[availThreadIndex];
                        // Reset has to happen before the item is queued again. Otherwise the event
                        // would still be signalled from the previous scan, and a later WaitAny or
                        // WaitAll would return before this buffer is scanned.
                        doneEvent.Reset();
                        pstParamObj = objectPool[availThreadIndex];
                        //sets the handle for waiting purpose
                        pstParamObj.DoneEvent = doneEvent;
                        //reload the buffer with new set of data
                        Array.Clear(pstParamObj.Buffer, 0, pstParamObj.Buffer.Length);
                        // Only StartOffset and Timestamp are refreshed on reuse, and the step the
                        // item was built with stays. Timestamp carries the file offset that
                        // ProcessScanBuffer adds to each buffer index.
                        ReadRangeInto(objMarker.Stream, lngOffset,
                            BUFFER_SIZE, ref pstParamObj.Buffer);
                        bytData = pstParamObj.Buffer;
                        pstParamObj.StartOffset = idx;
                        pstParamObj.Timestamp = lngOffset;
                        System.Threading.ThreadPool.QueueUserWorkItem(
                            new System.Threading.WaitCallback(ProcessScanBuffer), pstParamObj);
                    }
                    lngOffset = lngOffset + bytData.Length;
                    // 10 / threadCount is integer division done first, so progress is coarse.
                    // Example: threadCount 2, lngOffset 3,000 and fileSize 10,000 give 3,000 × 5 /
                    // 10,000 = 1.
                    prevPercentage = (short)(lngOffset * (10 / threadCount) / fileSize);
                    // Progress is reported, and a full garbage collection forced, only when the
                    // value exceeds m_iPrevPercentage. This method does not write that field
                    // itself.
                    if (prevPercentage > m_iPrevPercentage)
                    {
                        GC.Collect();
                        if (itemFoundHandler != null)
                            itemFoundHandler(prevPercentage, lastOffset);
                        updateReaderPercentage(prevPercentage);
                    }
                }
                // Waits for every queued scan, so DoneSignal is set only after all buffers of the
                // range are scanned. A break for an empty final buffer still passes through this
                // wait.
                System.Threading.WaitHandle[] allwaits = WaitPool.ToArray();
                //wait for all threads to complete
                System.Threading.WaitHandle.WaitAll(allwaits);
                if (objMarker.DoneSignal != null)
                    objMarker.DoneSignal.Set();
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                if (objMarker.DoneSignal != null)
                    objMarker.DoneSignal.Set();
            }
            finally
            {
                // objMarker.Stream is closed on every exit from the try, including cancellation
                // and errors. The range check at the top returns before the try and leaves the
                // stream open.
                if (objMarker.Stream != null)
                {
                    objMarker.Stream.Close();
                    objMarker.Stream = null;
                }
            }
        }
        /// <summary>
        /// Method to validate a node by reading its block from the file 
        /// and comparing the stored id with the given id
        /// - Catches if any exception occurs while reading file
        /// </summary>
        /// <param name="p_objNode"></param>
        /// <param name="p_lngId"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override bool ValidateNode(
            RecordBase p_objNode,
            long p_lngId)
        {
            // A node passes only when all of these hold: Offset2 lies in 1 to TotalLength, Kind is
            // positive, the block can be read, and the 64-bit value 16 bytes before the block's
            // end equals p_lngId. The block length is Kind rounded by AlignToSectorSize with 24.
            // Example: if that gives 512 bytes, the id is read from bytes 496 to 503.
            bool bRetVal = false;
            if (p_objNode != null &&
                p_objNode.Offset2 <= TotalLength &&
                p_objNode.Offset2 > 0 &&
                p_objNode.Kind > 0)
            {
                MemoryStream memory = null;
                BinaryReader binReader = null;
                byte[] buffer = null;
                ulong lng_IID = 0;
                int Length = 0;
                try
                {
                    Length = (int)AlignToSectorSize(p_objNode.Kind, 24);
                    // ReadRange returning false leaves the result false without an exception. A
                    // buffer shorter than 16 bytes makes Position negative, which throws and is
                    // logged.
                    if (ReadRange(null, p_objNode.Offset2, Length, out buffer))
                    {
                        memory = new MemoryStream(buffer);
                        binReader = new BinaryReader(memory);
                        memory.Position = buffer.Length - 16;
                        lng_IID = binReader.ReadUInt64();
                        // The unsigned value is reinterpreted as signed for the comparison, so ids
                        // with the top bit set compare by bit pattern.
                        if (((long)lng_IID) == p_lngId)
                            bRetVal = true;
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged at Error level here, not Fatal, and the node counts as
                    // invalid.
                    Logger.Error(ex.Message);
                    Logger.Error(ex.StackTrace);
                }
                finally
                {
                    if (binReader != null)
                    {
                        binReader.Close();
                        binReader = null;
                    }
                    if (memory != null)
                    {
                        memory.Close();
                        memory = null;
                    }
                }
            }
            return bRetVal;
        }
        /// <summary>
        /// Method to scan memory data for PST objects
        /// This method scans for
        ///   # Node Header
        ///   # Index Non-Leaf Node
        ///   # Block entries
        /// </summary>
        /// <param name="o"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessScanBuffer(Object o)
        {            
            // Each work item carries the buffer, its file offset in Timestamp, the first index in
            // StartOffset and the step in EndOffset. Positions run from StartOffset in steps of
            // EndOffset, while the index stays inside the buffer and the file offset stays two
            // bytes short of Capacity. Example: StartOffset 8 and EndOffset 16 at Timestamp 4,096
            // test file offsets 4,104, 4,120, 4,136 and so on.
            ChunkWorkItem p_objPSTObjectInfo = (ChunkWorkItem)o;
            FileState objMarker = p_objPSTObjectInfo.Source;
            byte[] buffer = p_objPSTObjectInfo.Buffer;

            int increment = p_objPSTObjectInfo.StartOffset;
            int skipsize = p_objPSTObjectInfo.EndOffset;

            long lngFileOffSet = p_objPSTObjectInfo.Timestamp;
            RecordBase objMatchingPstNode = null;
            long lngIId = 0;
            long blockOffset = 0;
            uint lngIndexOffset = 0;
            int ndx = 0;
            long lngCurrentOffset = 0;
            ushort iType;

            MemoryStream memory = null;
            BinaryReader br = null;
            short REF_HEADER_SIZE = 24;
            short MAX_BLOCK_SIZE = 496;

            MemoryStream objectStream = null;
            BinaryReader objectReader = null;
            byte[] p_bytBuffer = null; 
            
            try
            {
                memory = new MemoryStream(buffer);
                br = new BinaryReader(memory);
                for (ndx = increment; ndx < buffer.Length - 1 && lngFileOffSet + ndx < objMarker.Capacity - 2; ndx = ndx + skipsize)
                {
                    // Cancellation is checked at every position, so a cancelled scan stops within
                    // one step. The finally block still sets the done event.
                    if (IsCancelled)
                        return;
                    // A failure at one position is logged with its index, and the loop moves on to
                    // the next position.
                    try
                    {
                        memory.Position = ndx;
                        iType = br.ReadUInt16();
                        lngCurrentOffset = lngFileOffSet + ndx;
                        // The header test runs only after NeedsRecovery has switched
                        // diskCacheDisabled on. It also requires a first value in the 12 to 8192
                        // range TryParseNodeHeader accepts, so no header buffer is built for
                        // positions it would reject.
                        if (diskCacheDisabled && iType >= 12 && iType <= 8192)
                        {
                            long _tempOffset = 0;
                            RecordBase objHeader = null;
                            byte[] bBuff = null;
                            // The 24 header bytes start at ndx, two bytes before the current
                            // position. They come from the buffer when they fit, otherwise
                            // straight from the file through ReadData. The position is put back to
                            // ndx + 2. If neither source applies, bBuff stays null and
                            // TryParseNodeHeader returns false.
                            if (memory.Position + REF_HEADER_SIZE < memory.Length)
                            {
                                long pos = memory.Position;
                                memory.Position -= 2;
                                bBuff = br.ReadBytes(REF_HEADER_SIZE);
                                memory.Position = pos;
                            }
                            else if (lngCurrentOffset + REF_HEADER_SIZE < fileSize)
                            {
                                ReadData(lngCurrentOffset, REF_HEADER_SIZE, out bBuff);
                            }

                            if (TryParseNodeHeader(lngCurrentOffset, bBuff, out _tempOffset, out objHeader))
                            {
                                // _tempOffset holds the id read from byte 8 of the header, and it
                                // is passed together with the header node.
                                MergePageBlock(_tempOffset, objHeader);
                            }
                        }
                        switch (iType)
                        {
                            case 0x8181: //Index Non-Leaf
                                // Positions at or past Capacity are left alone. Near the start of
                                // a buffer (ndx below 4096), and beyond the first 496 bytes of the
                                // file, the marker is scanned through a separate stream that
                                // getStreamOnBufBoundary builds around the file offset. That lets
                                // bytes before the buffer start be reached. Everywhere else the
                                // buffer's own reader br is used.
                                if (lngCurrentOffset >= objMarker.Capacity)
                                {
                                    //Do nothing
                                }
                                else if (ndx < 4096 && lngCurrentOffset > MAX_BLOCK_SIZE)
                                {
                                    //Case for scanning the extreme boundaries of the buffer.
                                    //Each buffer is read with a overlapped boundary of lngCurrentOffset
                                    if (getStreamOnBufBoundary(
                                        lngCurrentOffset, MAX_BLOCK_SIZE, out objectStream, out objectReader, out p_bytBuffer))
                                    {
                                        ScanDescLeafTrailer(ref objectReader, lngCurrentOffset);

                                        // The boundary stream and reader are closed and cleared at
                                        // once. If getStreamOnBufBoundary fails, nothing is
                                        // scanned for this marker.
                                        objectStream.Close();
                                        objectReader.Close();
                                        objectStream = null;
                                        objectReader = null;
                                        p_bytBuffer = null;
                                    }
                                }
                                else
                                    ScanDescLeafTrailer(ref br, lngCurrentOffset);
                                break;
                        }

                        // Reached for every position, marker or not. The position here is normally
                        // ndx + 2, so about 20 bytes past ndx must remain, and positions too close
                        // to the buffer end are skipped.
                        if (br.BaseStream.Position + 18 >= br.BaseStream.Length)
                            continue;
                        // The record is read out of order. First the 64-bit value at ndx + 8, then
                        // back to ndx for the 16-bit size (the same two bytes as iType) and the
                        // 16-bit check value at ndx + 2, then over 4 bytes to ndx + 8 again.
                        // lngBlockAddress therefore reads the same eight bytes as lngIId and holds
                        // the same value.
                        br.BaseStream.Position = ndx + 8;
                        try
                        {
                            ushort reserved;
                            blockOffset = br.BaseStream.Position;
                            lngIId = br.ReadInt64();
                            br.BaseStream.Position = blockOffset - 8;
                            ushort iDataSize = br.ReadUInt16();
                            // lngIndexOffset is the size rounded by AlignToBlock with 24 and 512.
                            // It is the distance from the end of the 24-byte record back to the
                            // candidate block start.
                            lngIndexOffset = (uint)AlignToBlock(iDataSize, 24, 512);
                            if (iDataSize <= 65512)
                            {
                                reserved = br.ReadUInt16();
                                // A record is accepted only when CombineHash equals the 16-bit
                                // value at ndx + 2. The hash takes the candidate start, shifted
                                // back by the dataOffset from NeedsRecovery, and the id, so a
                                // plausible size alone is not enough. Example: at file offset
                                // 10,728 with an aligned size of 512, the start is 10,752 − 512 =
                                // 10,240, and 10,240 − dataOffset is hashed.
                                if (iDataSize > 0 && lngIId > 0 &&
                                    CombineHash(lngCurrentOffset + REF_HEADER_SIZE - lngIndexOffset - dataOffset, lngIId) == reserved)
                                {
                                    //Get Block Size and Move Stream Position
                                    br.BaseStream.Position = br.BaseStream.Position + 4;
                                    long lngBlockAddress = br.ReadInt64();
                                    if (lngBlockAddress > 0)
                                    {
                                        objMatchingPstNode = new RecordBase();
                                        objMatchingPstNode.Offset2 = lngCurrentOffset + REF_HEADER_SIZE - lngIndexOffset;
                                        if (65536 == lngIndexOffset)
                                            lngIndexOffset = 65535;
                                        short sType = 0;

                                        // When Offset2 is below blockOffset, the 16-bit value at
                                        // Offset2 is read through the buffer reader. Otherwise it
                                        // comes from the shared SourceStream, which is locked so
                                        // another worker cannot move its position between the seek
                                        // and the read.
                                        if (blockOffset - objMatchingPstNode.Offset2 > 0)
                                        {
                                            br.BaseStream.Position = objMatchingPstNode.Offset2;
                                            sType = br.ReadInt16();
                                        }
                                        else
                                        {
                                            lock (SourceStream)
                                            {
                                                SourceStream.Position = objMatchingPstNode.Offset2;
                                                sType = sourceReader.ReadInt16();
                                            }
                                        }

                                        // Kind keeps the unrounded 16-bit size from the record.
                                        objMatchingPstNode.Kind = iDataSize;
                                        //Store INstance ID - Derived Node Adddress/Instance ID Block Index

                                        lock (RecordIndex)
                                        {
                                            // RecordIndex is shared by all workers, so these
                                            // lookups and inserts run under its lock. An address
                                            // missing from nodeCacheByOffset is stored only if
                                            // RecordIndex does not hold it yet, so the first
                                            // record found wins. For an address already in
                                            // nodeCacheByOffset, the duplicate is logged. The
                                            // stored record is then replaced when it is null or
                                            // has a smaller Kind. Example: a stored Kind of 512 is
                                            // replaced by a new Kind of 1,024.
                                            if (!nodeCacheByOffset.ContainsKey(lngBlockAddress))
                                            {
                                                if (!RecordIndex.Contains(lngBlockAddress))
                                                    RecordIndex.Set(lngBlockAddress, objMatchingPstNode);
                                            }
                                            else
                                            {
                                                Logger.Error("Duplicate ID Found While scanning nodedata " +
                                                    lngBlockAddress.ToString());
                                                RecordBase objTempNode = null;
                                                if ((RecordIndex.TryGet(lngBlockAddress, out objTempNode) && objTempNode == null) ||
                                                    (objTempNode != null && objTempNode.Kind < objMatchingPstNode.Kind))
                                                {
                                                    RecordIndex.Set(lngBlockAddress, objMatchingPstNode);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Cleared at every position, so a record from one position is never
                            // carried into the next.
                            objMatchingPstNode = null;
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("Failed to Process BTree Entry.");
                            Logger.Error(ex.Message);
                            Logger.Error(ex.StackTrace);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Failed to Process Node: " + ndx.ToString());
                        Logger.Error(ex.Message);
                        Logger.Error(ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
            finally
            {
                // The done event is set before the readers are closed. The dispatcher can then
                // reuse this ChunkWorkItem as soon as the scan ends.
                if (p_objPSTObjectInfo.DoneEvent != null)
                    p_objPSTObjectInfo.DoneEvent.Set();
                if (br != null)
                {
                    br.Close();
                    br = null;
                }
                if (memory != null)
                {
                    memory.Close();
                    memory = null;
                }
            }
        }
        /// <summary>
        /// Checks the buffer read from file offset 0 and returns false when the 32-bit value at
        /// 17904 or at 143336 equals 33924. Otherwise it returns true and searches for a position n
        /// holding the 16-bit value 33924 with a four-byte signature at n − 143336, and sets
        /// dataOffset from it. The buffer must hold at least 143340 bytes; a shorter one throws on
        /// the second read, and the catch returns false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool NeedsRecovery(byte[] BufferData)
        {
            long start = 17904;
            bool bRes = false;
            UInt32 blockMarker;
            System.IO.Stream objMemRead = null;
            System.IO.BinaryReader binReader = null;
            try
            {
                objMemRead = new MemoryStream(BufferData);
                binReader = new BinaryReader(objMemRead);
                objMemRead.Seek(start, SeekOrigin.Begin);
                blockMarker = binReader.ReadUInt32();

                start = 143336;
                objMemRead.Seek(start, SeekOrigin.Begin);
                UInt32 blockMarkert = binReader.ReadUInt32();
                if (blockMarker == 33924 || blockMarkert == 33924)
                {
                    bRes = false;
                }
                else
                {
                    bRes = true;
                    ushort v_16 = 0;
                    byte[] newBuffer = null;
                    long iFileOffSet = BufferData.Length;
                    objMemRead.Seek(0, SeekOrigin.Begin);
                    // Reads a 16-bit value and then steps back one byte, so every byte offset is
                    // tested, not only even ones. The loop stops when fewer than three bytes
                    // remain.
                    while (objMemRead.Position + 2 <= BufferData.Length - 1)
                    {
                        // Cancellation during either search returns true, because bRes is already
                        // set, and leaves dataOffset as found so far.
                        if (IsCancelled)
                        {
                            return bRes;
                        }
                        v_16 = binReader.ReadUInt16();
                        if (v_16 == 33924)
                        {
                            long n = objMemRead.Position - 2;
                            // When n is a multiple of 8 but not 143336 itself, repeated
                            // subtraction of 16678912 tests whether n lies a whole number of those
                            // strides above 143336. If it does, dataOffset is zeroed and false
                            // returned. Example: n = 16,822,248 becomes 143,336 after one
                            // subtraction.
                            if (143336 != n && n % 8 == 0)
                            {
                                while (n > 0)
                                {
                                    n -= 16678912;
                                    if (143336 == n)
                                    {
                                        dataOffset = 0;
                                        return false;
                                    }
                                }
                            }
                            // The signature is read at n − 143336. When n is 143336 or less, no
                            // step back is made and the four bytes just after the 33924 value are
                            // read instead. Either way the position then returns to just past the
                            // value.
                            long lastpos = objMemRead.Position;

                            if (objMemRead.Position > 143336 + 2)
                                objMemRead.Position = objMemRead.Position - 143336 - 2;
                            byte[] _bytCheckType = new byte[4];
                            _bytCheckType = binReader.ReadBytes(4);

                            objMemRead.Position = lastpos;
                            if (_bytCheckType != null && _bytCheckType.Length == 4 && _bytCheckType[0] == 0x21 && _bytCheckType[1] == 0x42 && _bytCheckType[2] == 0x44 && _bytCheckType[3] == 0x4E)
                            {
                                // Example: 33924 at n = 147,432 with the signature at 4,096 gives
                                // dataOffset 4,096, and the search stops.
                                dataOffset = objMemRead.Position - 2 - 143336;
                                break;
                            }
                        }

                        objMemRead.Position -= 1;
                    }
                    // A zero here starts a search of the whole file, whether nothing matched or
                    // the match computed zero. dataOffset is not reset when this method starts, so
                    // an earlier nonzero value skips that search.
                    if (dataOffset == 0)
                    {
                        Logger.Error("Falied to locate the Root Node!");
                        // The first-pass readers are closed before the variables are reused for
                        // each file chunk. The finally block closes only the last pair.
                        objMemRead.Close();
                        binReader.Close();
                        bool bResult = false;
                        iFileOffSet = 0;
                        // The file is read from offset 0 in chunks of the first buffer's length.
                        // Reading stops when a chunk holds a match, ReadRange fails, or the offset
                        // passes fileSize. The stride shortcut above is not applied in this
                        // search.
                        while (iFileOffSet <= fileSize && ReadRange(null, iFileOffSet, BufferData.Length, out newBuffer))
                        {
                            if (IsCancelled)
                            {
                                return bRes;
                            }
                            objMemRead = new MemoryStream(newBuffer);
                            binReader = new BinaryReader(objMemRead);
                            objMemRead.Seek(0, SeekOrigin.Begin);
                            while (objMemRead.Position + 2 <= BufferData.Length - 1)
                            {
                                if (IsCancelled)
                                {
                                    return bRes;
                                }
                                v_16 = binReader.ReadUInt16();
                                if (v_16 == 33924)
                                {
                                    long lastpos = objMemRead.Position;

                                    if (objMemRead.Position > 143336 + 2)
                                        objMemRead.Position = objMemRead.Position - 143336 - 2;
                                    byte[] _bytCheckType = new byte[4];
                                    _bytCheckType = binReader.ReadBytes(4);

                                    objMemRead.Position = lastpos;
                                    if (_bytCheckType != null && _bytCheckType.Length == 4 && _bytCheckType[0] == 0x21 && _bytCheckType[1] == 0x42 && _bytCheckType[2] == 0x44 && _bytCheckType[3] == 0x4E)
                                    {
                                        // Here dataOffset is absolute: the chunk's file offset
                                        // plus the in-chunk n − 143336. Example: a chunk at
                                        // 1,048,576 with n = 147,432 gives 1,052,672.
                                        dataOffset = iFileOffSet + (objMemRead.Position - 2 - 143336);
                                        bResult = true;
                                        break;
                                    }
                                }
                                objMemRead.Position -= 1;
                            }
                            if (bResult)
                                break;
                            iFileOffSet = iFileOffSet + BufferData.Length;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                // Any failure, including a first buffer too short for the fixed reads, reports
                // false, so the dispatcher falls back to the 8 and 16 scan.
                bRes = false;
            }
            finally
            {
                if (binReader != null)
                {
                    binReader.Close();
                    binReader = null;
                }
                if (objMemRead != null)
                {
                    objMemRead.Close();
                    objMemRead = null;
                }
            }
            // True is also returned when neither search finds the signature.
            return bRes;

        }

        //private method to check signature
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsValidPageHeader(System.IO.BinaryReader binReader)
        {
            // Reads three bytes at the current position and advances the reader past them whether
            // or not they match. A null reader or fewer than three remaining bytes give false
            // without reading. Accepts a first byte of 0xB5, a second byte of 2, 4, 8 or 16, and a
            // third byte of 1 to 32.
            bool bRes = false;
            if (binReader == null || binReader.BaseStream.Position + 3 > binReader.BaseStream.Length)
                return bRes;
            //read 3 bytes and check
            byte b_1 = 0;
            byte b_2 = 0;
            byte b_3 = 0;
            b_1 = binReader.ReadByte();
            b_2 = binReader.ReadByte();
            b_3 = binReader.ReadByte();
            if (0xB5 == b_1 && (0x02 == b_2 || 0x04 == b_2 || 0x08 == b_2 || 0x10 == b_2)
                && b_3 > 0 && b_3 <= 32)
                bRes = true;
            return bRes;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsValidIndexHeader(System.IO.BinaryReader binReader)
        {
            // Reads a 16-bit value, another 16-bit value and one byte, five bytes in all, and
            // advances past all five once the length check passes. It accepts only a first value
            // of 1 to 169, a second value of exactly 169 and a final byte of exactly 24. The
            // locals hold these limits under their own names.
            bool bRes = false;
            if (binReader == null || binReader.BaseStream.Position + 5 > binReader.BaseStream.Length)
                return bRes;
            //read 5 bytes and check
            Int16 iClevel = 0;
            Int16 iCCount = 0;
            Int16 iCMaxCount = 0;
            Int16 iCEntSize = 169;
            Int16 iRgbReserved = 24;
            iClevel = binReader.ReadInt16();
            iCCount = binReader.ReadInt16();
            iCMaxCount = binReader.ReadByte();
            if (iClevel > 0 && iClevel <= iCEntSize && iCCount == iCEntSize && iCMaxCount == iRgbReserved)
                bRes = true;
            return bRes;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsValidDescriptorHeader(System.IO.BinaryReader binReader)
        {
            // Same checks as IsValidIndexHeader, with 126 as the limit for both 16-bit values and
            // 32 for the final byte. Example: values 3, 126 and 32 pass, while 3, 125 and 32 fail.
            bool bRes = false;
            if (binReader == null || binReader.BaseStream.Position + 5 > binReader.BaseStream.Length)
                return bRes;
            //read 5 bytes and check
            Int16 iClevel = 0;
            Int16 iCCount = 0;
            Int16 iCMaxCount = 0;
            Int16 iCEntSize = 126;
            Int16 iRgbReserved = 32;
            iClevel = binReader.ReadInt16();
            iCCount = binReader.ReadInt16();
            iCMaxCount = binReader.ReadByte();
            if (iClevel > 0 && iClevel <= iCEntSize && iCCount == iCEntSize && iCMaxCount == iRgbReserved)
                bRes = true;
            return bRes;
        }
        /// <summary>
        /// Walks a work item's buffer like ProcessScanBuffer, with these differences. Positions are
        /// bounded by TotalLength instead of a FileState's Capacity, and cancellation is not
        /// checked. dataOffset is not subtracted before CombineHash, and the block's first two
        /// bytes decide Kind. RecordIndex keeps the first record stored for an address, with no
        /// duplicate handling.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessScanBufferExtended(Object o)
        {
            ChunkWorkItem p_objPSTObjectInfo = (ChunkWorkItem)o;
            byte[] buffer = p_objPSTObjectInfo.Buffer;

            int increment = p_objPSTObjectInfo.StartOffset;
            int skipsize = p_objPSTObjectInfo.EndOffset;

            long lngFileOffSet = p_objPSTObjectInfo.Timestamp;
            RecordBase objMatchingPstNode = null;
            long lngIId = 0;
            long blockOffset = 0;
            uint lngIndexOffset = 0;
            int ndx = 0;
            long lngCurrentOffset = 0;
            ushort iType;

            MemoryStream memory = null;
            BinaryReader br = null;
            short REF_HEADER_SIZE = 24;
            short MAX_BLOCK_SIZE = 496;

            MemoryStream objectStream = null;
            BinaryReader objectReader = null;
            byte[] p_bytBuffer = null; 
            try
            {
                memory = new MemoryStream(buffer);
                br = new BinaryReader(memory);
                for (ndx = increment; ndx < buffer.Length - 1 && lngFileOffSet + ndx < TotalLength - 2; ndx = ndx + skipsize)
                {
                    try
                    {
                        memory.Position = ndx;
                        iType = br.ReadUInt16();
                        lngCurrentOffset = lngFileOffSet + ndx;
                        if (this.diskCacheDisabled && iType >= 12 && iType <= 8192)
                        {
                            long _tempOffset = 0;
                            RecordBase objHeader = null;
                            byte[] bBuff = null;

                            if (memory.Position + REF_HEADER_SIZE < memory.Length)
                            {
                                long pos = memory.Position;
                                memory.Position -= 2;
                                bBuff = br.ReadBytes(REF_HEADER_SIZE);
                                memory.Position = pos;
                            }
                            else if (lngCurrentOffset + REF_HEADER_SIZE < fileSize)
                            {
                                ReadData(lngCurrentOffset, REF_HEADER_SIZE, out bBuff);
                            }

                            if (TryParseNodeHeader(lngCurrentOffset, bBuff, out _tempOffset,
                                out objHeader))
                            {
                                MergePageBlock(_tempOffset, objHeader);
                            }
                        }

                        switch (iType)
                        {
                            case 0x8181: //Index Non-Leaf
                                if (lngCurrentOffset >= TotalLength)
                                {
                                    //Do nothing
                                }
                                else if (ndx < 4096 && lngCurrentOffset > MAX_BLOCK_SIZE)
                                {
                                    //Case for scanning the extreme boundaries of the buffer.
                                    //Each buffer is read with a overlapped boundary of lngCurrentOffset
                                    if (getStreamOnBufBoundary(
                                        lngCurrentOffset, MAX_BLOCK_SIZE, out objectStream, out objectReader, out p_bytBuffer))
                                    {
                                        ScanDescLeafTrailer(ref objectReader, lngCurrentOffset);

                                        objectStream.Close();
                                        objectReader.Close();
                                        objectStream = null;
                                        objectReader = null;
                                        p_bytBuffer = null;
                                    }
                                }
                                else
                                    ScanDescLeafTrailer(ref br, lngCurrentOffset);
                                break;
                        }

                        // Positions where ndx + 16 reaches the buffer length are skipped, because
                        // the record test reads bytes ndx through ndx + 15.
                        if (ndx + 16 >= br.BaseStream.Length)
                            continue;
                        br.BaseStream.Position = ndx + 8;
                        try
                        {
                            ushort reserved;
                            blockOffset = br.BaseStream.Position;
                            lngIId = br.ReadInt64();
                            br.BaseStream.Position = blockOffset - 8;
                            ushort iDataSize = br.ReadUInt16();
                            lngIndexOffset = (uint)AlignToBlock(iDataSize, 24, 512);
                            if (iDataSize <= 65512)
                            {
                                reserved = br.ReadUInt16();
                                // The hash uses the plain file offset of the candidate start,
                                // without the dataOffset shift ProcessScanBuffer applies.
                                if (iDataSize > 0 && lngIId > 0 &&
                                    CombineHash(lngCurrentOffset + REF_HEADER_SIZE - lngIndexOffset, lngIId) == reserved)
                                {
                                    //Get Block Size and Move Stream Position
                                    br.BaseStream.Position = br.BaseStream.Position + 4;
                                    long lngBlockAddress = br.ReadInt64();
                                    if (lngBlockAddress > 0)
                                    {
                                        objMatchingPstNode = new RecordBase();
                                        objMatchingPstNode.Offset2 = lngCurrentOffset + REF_HEADER_SIZE - lngIndexOffset;
                                        // Clamped because lngIndexOffset is cast to ushort for
                                        // Kind below, where 65536 would wrap to 0. 65535 is the
                                        // largest value that fits.
                                        if (65536 == lngIndexOffset)
                                            lngIndexOffset = 65535;
                                        short sType = 0;

                                        if (blockOffset - objMatchingPstNode.Offset2 > 0)
                                        {
                                            br.BaseStream.Position = objMatchingPstNode.Offset2;
                                            sType = br.ReadInt16();
                                        }
                                        else
                                        {
                                            // When the start is not inside the buffer, how the two
                                            // bytes are read depends on how FilePath ends,
                                            // compared without case. Paths ending in ost, bak or
                                            // the decoded resource string read through the shared
                                            // SourceStream under a lock. Paths ending in oft or
                                            // oab read through ReadRange. Any other ending leaves
                                            // sType at 0.
                                            if (SourceStream != null && !string.IsNullOrEmpty(FilePath) && (FilePath.EndsWith("ost", StringComparison.OrdinalIgnoreCase) || FilePath.EndsWith("bak", StringComparison.OrdinalIgnoreCase) || FilePath.EndsWith(CryptoLoader.DecodeResourceString(13456), StringComparison.OrdinalIgnoreCase)))
                                            {
                                                lock (SourceStream)
                                                {
                                                    SourceStream.Position = objMatchingPstNode.Offset2;
                                                    sType = sourceReader.ReadInt16();
                                                }
                                            }
                                            else if (!string.IsNullOrEmpty(FilePath) && FilePath.EndsWith("oft", StringComparison.OrdinalIgnoreCase))
                                            {
                                                byte[] _bytData = new byte[2];
                                                bool bRes = false;
                                                // A failed ReadRange also leaves sType at 0, which
                                                // leads to the aligned size being stored as Kind.
                                                bRes = ReadRange(null, objMatchingPstNode.Offset2, 2, out _bytData);
                                                if (bRes)
                                                    sType = BitConverter.ToInt16(_bytData, 0);
                                            }
                                            else if (!string.IsNullOrEmpty(FilePath) && FilePath.EndsWith("oab", StringComparison.OrdinalIgnoreCase))
                                            {
                                                byte[] _bytData = new byte[2];
                                                bool bRes = false;
                                                bRes = ReadRange(null, objMatchingPstNode.Offset2, 2, out _bytData);
                                                if (bRes)
                                                    sType = BitConverter.ToInt16(_bytData, 0);
                                            }
                                        }

                                        // sType is sign-extended to int, so the mask keeps only
                                        // its 16 bits. Without it, 0x9C78, which is negative as a
                                        // short, could never equal the positive constant. A match
                                        // stores the unrounded size as Kind; any other value
                                        // stores the aligned size.
                                        if ((sType & 0xFFFF) == 0x9C78) //sType == 40056
                                        {
                                            objMatchingPstNode.Kind = iDataSize;
                                        }
                                        else
                                            objMatchingPstNode.Kind = (ushort)lngIndexOffset;
                                        //Store INstance ID - Derived Node Adddress/Instance ID Block Index

                                        lock (RecordIndex)
                                        {
                                            // The first record stored for an address stays. Later
                                            // records for the same address are dropped without
                                            // logging.
                                            if (!RecordIndex.Contains(lngBlockAddress))
                                                RecordIndex.Set(lngBlockAddress, objMatchingPstNode);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("Failed to Process BTree Entry.");
                            Logger.Error(ex.Message);
                            Logger.Error(ex.StackTrace);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Failed to Process Node: " + ndx.ToString());
                        Logger.Error(ex.Message);
                        Logger.Error(ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
            finally
            {
                // Set in the finally block before the readers are closed, so a dispatcher waiting
                // on this event is released even when the scan fails.
                if (p_objPSTObjectInfo.DoneEvent != null)
                    p_objPSTObjectInfo.DoneEvent.Set();
                if (br != null)
                {
                    br.Close();
                    br = null;
                }
                if (memory != null)
                {
                    memory.Close();
                    memory = null;
                }
            }
        }
    }
}

/*
 * Recovers page and node locations from a raw PST image by scanning its bytes. A producer loop
 * reads the file in chunks, uses the first chunk to choose whether workers step by 1 or by 16
 * bytes, and sets the shared diskCacheDisabled flag that turns on an extra node check. It then
 * hands each buffer to a thread-pool worker along with a ManualResetEvent, so a buffer can be
 * reused once its worker signals. Each worker tests every stepped position for a 0x8181 item
 * marker, a 16-byte node record and a 16-byte trailer whose check value CombineHash must
 * reproduce. Hits go to AddPendingRow, MergePageBlock and the shared RecordIndex, which is written
 * only under a lock, and ValidateNode later re-reads a recorded block to confirm its id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Linq;
using Records.FileHandle;
using PstIndex;
using Cryptography.Loader;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader64Bit : PSTReaderManager
    {
        #region item preprocess marker

        /// <summary>
        /// Check for Item (Single item) marker
        /// </summary>
        /// <param name="oBinaryReader"></param>
        /// <param name="p_SuspectOffset">Supect offset of the node in the PST file that is being investigated.</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool CheckPageAt(ref BinaryReader oBinaryReader, long p_SuspectOffset)
        {
            // Reads the 8 bytes that end 2 bytes before the reader's current position and accepts
            // them only when byte 0 is 1–15, byte 1 is 15, byte 2 is 32, byte 3 is 0 and bytes 4–5
            // are 0. On a match VerifyPageTrailer records the page. In the in-buffer path the
            // workers call this right after reading the 2-byte 0x8181 marker at index i, so the
            // position is i + 2 and the bytes read are i - 8 to i - 1, just before the marker.
            // Returns false on a null reader, when nothing matches, or on any exception, which is
            // logged.
            bool lRetVal = false;
            if (null == oBinaryReader) return lRetVal;
            long oldOff = 0;
            try
            {
                oldOff = oBinaryReader.BaseStream.Position;
                short shType = 0;
                short shVer = 0;
                short shOSver = 0;
                short crc2 = 0;
                short crc3 = 0;

                short shType_Check = 15;
                short shVer_Check = 32;
                short shCRC1_Check = 0;
                short crc2Check = 0;

                // Stepping back 10 undoes the 2-byte marker read and covers 8 more bytes. If the
                // position is below 10, setting it negative throws and the catch returns false.
                oBinaryReader.BaseStream.Position -= 10;
                ulong ullValBothRawItem = oBinaryReader.ReadUInt64();

                // The value is little-endian, so byte 0 lands in shType, bytes 1 and 2 in shVer
                // and shOSver, and byte 3 in crc3. Casting the upper 32 bits to short keeps only
                // bytes 4–5, so bytes 6–7 are not tested.
                crc2 = (short)((ullValBothRawItem & 0xFFFFFFFF00000000) >> 32);
                crc3 = (short)((ullValBothRawItem & 0xFF000000) >> 24);
                shOSver = (short)((ullValBothRawItem & 0x00FF0000) >> 16);
                shVer = (short)((ullValBothRawItem & 0x0000FF00) >> 8);
                shType = (short)(ullValBothRawItem & 0x000000FF);
                if (shType > 00 && shType <= shType_Check && shVer == shType_Check && shOSver == shVer_Check && crc3 == shCRC1_Check && crc2 == crc2Check)
                {
                    lRetVal = VerifyPageTrailer(oBinaryReader, p_SuspectOffset, shType, shOSver, crc3);
                }
                oBinaryReader.BaseStream.Position = oldOff;
            }
            catch (Exception oEx)
            {
                Logger.Error(oEx.Message);
                Logger.Error(oEx.StackTrace);
            }
            return lRetVal;
        }

        /// <summary>
        /// Runs after CheckPageAt has read the trailer, when the reader sits on the 0x8181 marker.
        /// It steps back 496 bytes to the page start and reads the 8-byte value there. It then
        /// passes the page's file offset (marker offset minus 496), that value and the type byte to
        /// AddPendingRow and returns its result. Example: a marker at file offset 10000 gives page
        /// offset 9504 and, in the in-buffer path, reads the value stored at 9504. Exceptions,
        /// including a step back past the stream start, are logged and give false.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool VerifyPageTrailer(BinaryReader oBinaryReader, long p_SuspectOffset, int p_Type, int p_Version, int p_OsVer)
        {
            bool lRetVal = false;
            try
            {
                const short MAX_PAGE_SIZE = 496;
                oBinaryReader.BaseStream.Position -= MAX_PAGE_SIZE;
                long lngBID = oBinaryReader.ReadInt64();
                long ItemID = p_SuspectOffset - MAX_PAGE_SIZE;
                lRetVal = AddPendingRow(ItemID, lngBID, (short)p_Type);
            }
            catch (Exception oEx)
            {
                Logger.Error(oEx.Message);
                Logger.Error(oEx.StackTrace);
            }
            return lRetVal;
        }

        /// <summary>
        /// Check for found Branch Marker on PST file
        /// </summary>
        /// <param name="oBinaryReader"></param>
        /// <param name="p_SuspectOffset">Supect offset of the node in the PST file that is being investigated.</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool ParseDescriptorBlock(ref BinaryReader oBinaryReader, long p_SuspectOffset)
        {
            // Applies the same trailer test as CheckPageAt with other values: byte 0 must be 1–20,
            // byte 1 must be 20, byte 2 must be 24, and byte 3 and bytes 4–5 must be zero. On a
            // match it reads two 8-byte values from the 496-byte page before the marker and calls
            // AddLeafRow when the first value is positive and not above the second. lRetVal is
            // never set, so the method returns false on every path, and any find reaches only
            // AddLeafRow.
            bool lRetVal = false;
            if (null == oBinaryReader) return lRetVal;

            long oldOff = oBinaryReader.BaseStream.Position;
            try
            {
                const short BRANCH_PAGE_SIZE = 496;
                short shType = 0;
                short shVer = 0;
                short shOSver = 0;
                short crc2 = 0;
                short crc3 = 0;

                short shType_Check = 20;
                short shVer_Check = 24;
                short shCRC1_Check = 0;
                short crc2Check = 0;


                oBinaryReader.BaseStream.Position -= 10;
                ulong ullValBothRawItem = oBinaryReader.ReadUInt64();

                crc2 = (short)((ullValBothRawItem & 0xFFFFFFFF00000000) >> 32);
                crc3 = (short)((ullValBothRawItem & 0xFF000000) >> 24);
                shOSver = (short)((ullValBothRawItem & 0x00FF0000) >> 16);
                shVer = (short)((ullValBothRawItem & 0x0000FF00) >> 8);
                shType = (short)(ullValBothRawItem & 0x000000FF);
                if (shType > 00 && shType <= shType_Check && shVer == shType_Check && shOSver == shVer_Check && crc3 == shCRC1_Check && crc2 == crc2Check)
                {
                    // Steps from the marker back to the page start, clamped at 0, so a marker
                    // fewer than 496 bytes into the stream reads from index 0 instead of throwing.
                    if (BRANCH_PAGE_SIZE <= oBinaryReader.BaseStream.Position)
                        oBinaryReader.BaseStream.Position -= BRANCH_PAGE_SIZE;
                    else
                        oBinaryReader.BaseStream.Position = 0;

                    long bidNext = oBinaryReader.ReadInt64();
                    // After the first 8-byte read the position is page start + 8. Adding 24*t - 32
                    // (t is byte 0 of the trailer, and byte 2 is fixed at 24) lands at page start
                    // + 24*(t - 1). Example: t = 3 reads the 8 bytes at page start + 48, while t =
                    // 1 gives -8 and rereads the first value.
                    oBinaryReader.BaseStream.Position += (shOSver * shType - (shOSver + 8));
                    long lrefFileOffset = oBinaryReader.ReadInt64();
                    // The page's file offset is found as in VerifyPageTrailer: marker offset minus
                    // 496.
                    long p_lngPageID = p_SuspectOffset - BRANCH_PAGE_SIZE;

                    if (bidNext > 0 && bidNext <= lrefFileOffset)
                        AddLeafRow(p_lngPageID, bidNext, lrefFileOffset, shType);
                }
                oBinaryReader.BaseStream.Position = oldOff;
            }
            catch (Exception oEx)
            {
                Logger.Fatal(oEx.Message);
                Logger.Fatal(oEx.StackTrace);
            }
            return lRetVal;
        }

        /// <summary>
        /// Tests a 16-byte buffer that begins with a 2-byte type value. The type must be 12–8192,
        /// and bytes 8–15 must hold an id that is at least 4, even, and has bits 56–62 clear. On
        /// success it builds a RecordBase whose Offset2 is p_lngOffset + 16 minus the AlignToBlock
        /// length for the type, which is the start of a block ending 16 bytes after p_lngOffset. It
        /// returns true only when that start is above 0. Any exception is swallowed and gives
        /// false, and p_lngNodeId keeps the id it read even when the result is false.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        bool TryParseNodeBuffer(long p_lngOffset, byte[] p_Bytes, out long p_lngNodeId, out RecordBase p_objNode)
        {
            bool lRetVal = false;
            p_objNode = null;
            p_lngNodeId = 0;
            short shBufHeaderSize = 16;
            try
            {
                if (p_Bytes != null && p_Bytes.Length >= shBufHeaderSize)
                {
                    ushort ushtMinBtreeType = 12;
                    ushort ushtMaxBTreeType = 8192;

                    MemoryStream objMem = new MemoryStream(p_Bytes);
                    BinaryReader objReader = new BinaryReader(objMem);
                    ushort ushType = objReader.ReadUInt16();

                    if (ushType >= ushtMinBtreeType && ushType <= ushtMaxBTreeType)
                    {
                        // Skips bytes 2–7 so the id comes from bytes 8–15.
                        objMem.Position += 6;
                        p_lngNodeId = objReader.ReadInt64();

                        // The mask leaves out the sign bit; negative ids already fail the >= 4
                        // test.
                        long lngBitCheck64Bit = 0x7F00000000000000 & p_lngNodeId;

                        if (p_lngNodeId >= 4 && p_lngNodeId % 2 == 0 && lngBitCheck64Bit == 0)
                        {
                            p_objNode = new RecordBase
                            {
                                Kind = ushType
                            };
                            // Example: p_lngOffset 5000 with an aligned length of 64 gives Offset2
                            // = 5016 - 64 = 4952, while p_lngOffset 20 gives -28, which is
                            // rejected below.
                            long lngTotal = p_lngOffset + shBufHeaderSize;
                            p_objNode.Offset2 = (lngTotal - AlignToBlock(ushType, shBufHeaderSize, 64));
                            if (p_objNode.Offset2 > 0)
                                lRetVal = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return lRetVal;
        }

        /// <summary>
        /// Looks for the block size signature near the file header and records the page offset when it is displaced.
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool FindFormatSignature()
        {
            // Reads up to the first 256000 bytes, from sourceReader (rewound to 0) when it is set
            // or through ReadData otherwise, and looks for the 4-byte value 33924. If that value
            // is at offset 17904, the method returns true and leaves pageOffset untouched.
            // Otherwise it tries every byte offset, and the first hit whose 8-byte value 8 bytes
            // later equals 17408 sets pageOffset to hit - 17904, which is negative when the hit
            // comes earlier. Example: a hit at 17888 gives pageOffset -16.
            byte[] oBytes;
            long oSuspectOffset = 17904;

            uint shBlockSize;
            ulong lngBtSize;
            int i;

            Stream oStream = null;
            BinaryReader oBinaryReader = null;

            try
            {
                if (sourceReader != null)
                {
                    sourceReader.BaseStream.Position = 0;
                    // ReadBytes also leaves sourceReader positioned after the bytes it read.
                    oBytes = sourceReader.ReadBytes(256000);
                }
                else
                {
                    ReadData(0, 256000, out oBytes);
                }
                oStream = new MemoryStream(oBytes);
                oBinaryReader = new BinaryReader(oStream);

                oStream.Seek(oSuspectOffset, SeekOrigin.Begin);
                // If fewer than 17908 bytes were read, this read throws and the catch returns
                // false.
                shBlockSize = oBinaryReader.ReadUInt32();
                if (shBlockSize == 33924)
                {
                    return true;
                }

                // The bound keeps the 16 bytes used from offset i (read 4, skip 4, read 8) inside
                // the buffer.
                for (i = 0; i < (oStream.Length - 16); i++)
                {
                    oStream.Seek(i, SeekOrigin.Begin);

                    shBlockSize = oBinaryReader.ReadUInt32();
                    if (shBlockSize == 33924)
                    {
                        oStream.Seek(4, SeekOrigin.Current);
                        lngBtSize = oBinaryReader.ReadUInt64();

                        // i cannot be 17904 here, because the direct check above found no 33924 at
                        // that offset.
                        if (i < oSuspectOffset && lngBtSize == 17408)
                        {
                            pageOffset = i - oSuspectOffset;
                            break;
                        }
                        else if (i > oSuspectOffset && lngBtSize == 17408)
                        {
                            pageOffset = i - oSuspectOffset;
                            break;
                        }
                    }
                }

                // A break leaves shBlockSize at 33924, so a located signature returns true.
                if (shBlockSize == 33924)
                    return true;
            }
            catch (Exception oEx)
            {
                Logger.Fatal(oEx.Message);
                Logger.Fatal(oEx.StackTrace);
                return false;
            }
            return false;
        }

        #endregion item preprocess marker

        #region worker thread calls

        /// <summary>
        /// Scans oFileState.Stream from offset 0 up to Capacity in chunks of Attempts bytes, with
        /// one chunk on the thread pool at a time. The first chunk fixes the stride for every
        /// worker, and later chunks reuse the finished worker's ChunkWorkItem and buffer. It
        /// reports progress along the way. At the end, on cancellation or on failure, the finally
        /// block sets DoneSignal and then closes and clears the stream.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal override void searchObjectsMarkerThread(object param)
        {
            FileState oFileState = (FileState)param;

            // Returns without setting DoneSignal when Position or Capacity lies outside the file,
            // Position is past Capacity, or Attempts is 0. Attempts is the chunk size, so a value
            // of 0 would read nothing.
            if (!(oFileState.Position >= 0 && oFileState.Position <= fileSize && oFileState.Position <= oFileState.Capacity && oFileState.Capacity <= fileSize) || oFileState.Attempts == 0)
                return;

            short newPercentage = 0;
            int ibytesRead = oFileState.Attempts;

            try
            {

                byte[] oBufferByteArray = null;
                int emdEncIndex = 0;
                int minLenmdBlockSize = 1;

                long lngBytePos = 0;
                long dblCompletedCount = 0;

                ChunkWorkItem objWorkerData = null;
                List<ManualResetEvent> lstManualReset = new List<ManualResetEvent>();
                ManualResetEvent[] lsitThreadArray;
                List<ChunkWorkItem> lstWorkerThreadData = new List<ChunkWorkItem> { };
                ManualResetEvent objManualReset = null;

                // Caps the number of in-flight workers. With a cap of one, each chunk after the
                // first is read only after the previous worker has finished and its buffer is
                // free.
                int ithread_count = 1;
                int thread_index;
                while (lngBytePos <= oFileState.Capacity)
                {
                    // Every read after the first starts on a 16-byte boundary. For example, 10000
                    // stays 10000, and 10001 becomes 10016. A position that is already aligned
                    // is left where it is.
                    if (lngBytePos % 16 != 0)
                    {
                        long position = lngBytePos % 16;
                        lngBytePos += 16 - position;
                    }

                    // This shortens the final chunk so the read never passes Capacity. Nothing
                    // left to read means the end is reached, so the loop stops.
                    if (lngBytePos + ibytesRead > oFileState.Capacity)
                    {
                        ibytesRead = (int)(oFileState.Capacity - lngBytePos);
                        if (ibytesRead <= 0)
                            break;
                    }

                    #region if exit pending then send a wait signal ...
                    // DoneSignal is set here and again in finally, which also closes the stream.
                    // Workers already queued are not waited for; they stop through their own
                    // IsCancelled check.
                    if (IsCancelled)
                    {
                        if (oFileState.DoneSignal != null)
                            oFileState.DoneSignal.Set();
                        return;
                    }
                    #endregion

                    if (lstManualReset.Count < ithread_count)
                    {

                        #region Read bytes
                        // Only the first work item gets a new buffer from ReadRange; later chunks
                        // are read into a reused buffer.
                        ReadRange(oFileState.Stream, lngBytePos, ibytesRead, out oBufferByteArray);
                        #endregion

                        // The first chunk decides the scan mode for the whole range. If
                        // FindSignatureOffset succeeds, workers test every byte (stride 1) and
                        // diskCacheDisabled turns on the node-buffer check in the workers.
                        // Otherwise they step every 16 bytes. Both modes start at index 0, and the
                        // flag is set before the first worker is queued.
                        if (lngBytePos == 0)
                        {
                            if (FindSignatureOffset(oBufferByteArray))
                            {
                                emdEncIndex = 0;
                                minLenmdBlockSize = 1;
                                diskCacheDisabled = true;
                            }
                            else
                            {
                                emdEncIndex = 0;
                                minLenmdBlockSize = 16;
                            }
                        }
                        objManualReset = new ManualResetEvent(false);
                        objWorkerData = new ChunkWorkItem(oFileState, oBufferByteArray, emdEncIndex, minLenmdBlockSize, lngBytePos, objManualReset);
                        // The event and the work item go in at the same list index, so the index
                        // WaitAny returns later finds the item that finished.
                        lstManualReset.Add(objManualReset);
                        lstWorkerThreadData.Add(objWorkerData);
                        ThreadPool.QueueUserWorkItem(ScanBufferWorker, objWorkerData);

                    }
                    else
                    {
                        // Every slot is busy, so this waits for a worker and reuses its event and
                        // buffer. Reset must come before the item is requeued, or a later WaitAny
                        // would return at once on the still-set event.
                        lsitThreadArray = lstManualReset.ToArray();
                        thread_index = WaitHandle.WaitAny(lsitThreadArray);

                        objManualReset = lstManualReset[thread_index];
                        // reset the thread
                        objManualReset.Reset();

                        // get the thread data
                        objWorkerData = lstWorkerThreadData[thread_index];
                        // set this reset event again
                        objWorkerData.DoneEvent = objManualReset;

                        // Clear reused buffer
                        Array.Clear(objWorkerData.Buffer, 0, objWorkerData.Buffer.Length);

                        #region Read bytes
                        // The read goes into the same array the worker scanned last, which is why
                        // that worker must have finished first.
                        ReadRangeInto(oFileState.Stream, lngBytePos, ibytesRead, ref objWorkerData.Buffer);
                        #endregion

                        oBufferByteArray = objWorkerData.Buffer;

                        // reset values
                        objWorkerData.StartOffset = emdEncIndex;
                        // Timestamp becomes the file offset of this buffer's index 0, which the
                        // worker adds to each index. The stride chosen for the first chunk carries
                        // over unchanged.
                        objWorkerData.Timestamp = lngBytePos;
                        ThreadPool.QueueUserWorkItem(ScanBufferWorker, objWorkerData);
                    }

                    #region while update percentage
                    // Advances by the length of the array just read, not by ibytesRead; the
                    // alignment step at the top of the loop then rounds the position up.
                    lngBytePos += oBufferByteArray.Length;
                    dblCompletedCount = lngBytePos;
                    // Each scan covers 10 / threadCount points of progress. Example: threadCount
                    // 2, fileSize 1,000,000 and 400,000 bytes done give 400000 * 5 / 1000000 = 2.
                    newPercentage = (short)(dblCompletedCount * (10 / threadCount) / fileSize);

                    // Only a rise over m_iPrevPercentage triggers GC.Collect, the ItemFound
                    // callback with StoredSize, and updateReaderPercentage.
                    if (newPercentage > m_iPrevPercentage)
                    {
                        //give previous buffers a chance to collect
                        GC.Collect();

                        if (null != ItemFound)
                            ItemFound.Invoke(newPercentage, StoredSize);

                        updateReaderPercentage(newPercentage);
                    }
                    #endregion
                }

                // On the normal path this waits for every queued worker to set its event, so
                // DoneSignal in finally is set only after all buffers have been scanned.
                lsitThreadArray = lstManualReset.ToArray();
                WaitHandle.WaitAll(lsitThreadArray);
            }
            catch (Exception oEx)
            {
                Logger.Fatal(oEx.Message);
                Logger.Fatal(oEx.StackTrace);
            }
            finally
            {
                if (oFileState.DoneSignal != null)
                    oFileState.DoneSignal.Set();
                if (oFileState.Stream != null)
                {
                    oFileState.Stream.Close();
                    oFileState.Stream = null;
                }
            }
        }

        ////parellelization
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ScanBufferWorker(object threadData)
        {
            // Thread-pool body for one chunk. It walks the buffer from StartOffset in steps of
            // EndOffset; Timestamp is the file offset of index 0, so index i maps to file offset
            // Timestamp + i. At each index it runs up to three independent tests on the 2 bytes
            // there: the node-buffer test when diskCacheDisabled is set, the 0x8181 item-marker
            // test, and the trailer test that feeds RecordIndex. Errors at one index are logged
            // and the walk goes on. finally sets DoneEvent even after cancellation or failure, so
            // the producer's waits are released.
            ChunkWorkItem oWorkerThreadData = (ChunkWorkItem)threadData;
            FileState oPSTDetails = oWorkerThreadData.Source;
            byte[] bytes = oWorkerThreadData.Buffer;

            int iByteLengthRead = oWorkerThreadData.StartOffset;

            long bytesRead = oWorkerThreadData.Timestamp;
            int iminRead = oWorkerThreadData.EndOffset;

            int minLenForMemory = bytes.Length;

            MemoryStream oMemStreamASC = null;
            BinaryReader oBinReaderASC = null;

            MemoryStream ofBuffered = null;
            BinaryReader ofBufferedReaderRAW = null;

            byte[] ofBufferedBuffer = null;

            RecordBase oNode = null;
            long lngBidOne = 0;
            uint intType = 0;
            int iCounter = 0;

            long lLongCurrentPointer = 0;
            ushort typeRaw;

            //intitlize minimum length
            short minDataBlockHB = 16;
            short minAllocInfoLen = 496;

            try
            {
                oMemStreamASC = new MemoryStream(bytes);
                oBinReaderASC = new BinaryReader(oMemStreamASC);

                // Stops when 2 bytes no longer fit in the buffer or the file offset reaches
                // Capacity - 2, so a chunk is never scanned past its range's end.
                for (iCounter = iByteLengthRead; iCounter < minLenForMemory - 1 && (bytesRead + iCounter) < oPSTDetails.Capacity - 2; iCounter += iminRead)
                {
                    // if exit pending, then get out of the loop and wait
                    if (IsCancelled)
                        return;

                    try
                    {
                        oMemStreamASC.Position = iCounter;
                        typeRaw = oBinReaderASC.ReadUInt16();
                        lLongCurrentPointer = bytesRead + iCounter;

                        // Node-buffer test, run only in stride-1 mode: a type value of 12–8192 at
                        // i starts a 16-byte candidate. The 16 bytes come from the buffer when i +
                        // 18 < length, or otherwise from the file through ReadData when they fit
                        // before fileSize. If neither holds, oTemporaryBytes stays null and
                        // TryParseNodeBuffer returns false.
                        if (diskCacheDisabled && typeRaw >= 0x000C && typeRaw <= 0x2000)
                        {
                            long oNodeID0;
                            RecordBase oBTree;
                            byte[] oTemporaryBytes;

                            oNodeID0 = 0;
                            oBTree = null;
                            oTemporaryBytes = null;

                            if (oMemStreamASC.Position + minDataBlockHB < oMemStreamASC.Length)
                            {                                       
                                // The reader goes back to i + 2 because CheckPageAt below counts
                                // back from that position.
                                long safepos = oMemStreamASC.Position;

                                oMemStreamASC.Position -= 2;
                                oTemporaryBytes = oBinReaderASC.ReadBytes(minDataBlockHB);
                                oMemStreamASC.Position = safepos;
                            }
                            else if ((lLongCurrentPointer + 16) < fileSize)
                            {
                                ReadData(lLongCurrentPointer, minDataBlockHB, out oTemporaryBytes);
                            }

                            if (TryParseNodeBuffer(lLongCurrentPointer, oTemporaryBytes, out oNodeID0, out oBTree))
                            {
                                if (0 != oNodeID0)
                                {
                                    MergePageBlock(oNodeID0, oBTree);
                                }
                            }
                        }

                        switch (typeRaw)
                        {
                            case 0x8181: // item entry
                                if (lLongCurrentPointer >= oPSTDetails.Capacity) break;
                                // CheckPageAt looks back 496 bytes from the marker, which within
                                // the first 512 indexes can fall before index 0 (i = 100 would
                                // reach -396). So when the file holds more than 496 bytes before
                                // the marker, a separate reader from getStreamOnBufBoundary is
                                // used and closed right after. Otherwise the buffer's own reader,
                                // sitting at i + 2, is used.
                                if (iCounter < 512 && lLongCurrentPointer > minAllocInfoLen)
                                {
                                    // bytes on buffer boundary
                                    if (getStreamOnBufBoundary(lLongCurrentPointer, minAllocInfoLen, out ofBuffered, out ofBufferedReaderRAW, out ofBufferedBuffer))
                                    {
                                        CheckPageAt(ref ofBufferedReaderRAW, lLongCurrentPointer);

                                        ofBuffered.Close();
                                        ofBufferedReaderRAW.Close();
                                        ofBuffered = null;
                                        ofBufferedReaderRAW = null;
                                        ofBufferedBuffer = null;
                                    }
                                }
                                else
                                    CheckPageAt(ref oBinReaderASC, lLongCurrentPointer);
                                break;
                            default:
                                break;
                        }

                        // detect Branch marker
                        oBinReaderASC.BaseStream.Position = iCounter; //set position back to BT field
                        // The trailer test reads 16 bytes from i, and requiring i + 18 < length
                        // keeps them inside the buffer.
                        if ((oBinReaderASC.BaseStream.Position + 18) < oBinReaderASC.BaseStream.Length)
                        {
                            try
                            {
                                ushort shBtType;
                                ushort shType;

                                shBtType = 0;

                                lngBidOne = oBinReaderASC.BaseStream.Position;
                                shType = oBinReaderASC.ReadUInt16();
                                oBinReaderASC.BaseStream.Position = lngBidOne;

                                oBinReaderASC.BaseStream.Position += 8;

                                long bid_temp = oBinReaderASC.ReadInt64();
                                oBinReaderASC.BaseStream.Position = lngBidOne;

                                // Trailer test: a 2-byte value t at i (1–0x1FF0), a 2-byte check
                                // value at i + 2, 4 skipped bytes, and an 8-byte id at i + 8.
                                // AlignToBlock turns t into a block length, and the block is taken
                                // to end 16 bytes after i, so it starts at file offset Timestamp +
                                // i + 16 - length.
                                if (shType > 0x0000 && shType <= 0x1FF0)
                                {
                                    oBinReaderASC.BaseStream.Position += 2;
                                    shBtType = oBinReaderASC.ReadUInt16();
                                    oBinReaderASC.BaseStream.Position += 4;
                                    bid_temp = oBinReaderASC.ReadInt64();
                                    intType = (uint)AlignToBlock(shType, 16, 64);

                                    // The candidate is kept only when CombineHash over the block
                                    // start minus dataOffset and the id reproduces the check
                                    // value. Example: i at file offset 8240 with an aligned length
                                    // of 64 gives a start of 8192, and CombineHash(8192 -
                                    // dataOffset, id) must equal the 2 bytes at 8242.
                                    if (bid_temp > 0 && CombineHash(lLongCurrentPointer + 16 - intType - dataOffset, bid_temp) == shBtType)
                                    {
                                        oNode = new RecordBase
                                        {
                                            Offset2 = (lLongCurrentPointer + 16 - intType),
                                            Kind = shType
                                        };

                                        // All workers share RecordIndex, so lookups and writes
                                        // happen under its lock. The first sighting of an id is
                                        // stored. A repeat is logged and replaces the stored entry
                                        // only when that entry is null or has a smaller Kind.
                                        // Example: a stored Kind of 100 is replaced by a new Kind
                                        // of 200, but a stored Kind of 300 is kept.
                                        lock (RecordIndex)
                                        {
                                            if (!RecordIndex.Contains(bid_temp))
                                            {
                                                RecordIndex.Set(bid_temp, oNode);
                                            }
                                            else
                                            {
                                                Logger.Error(CryptoLoader.DecodeResourceString(19814) + bid_temp);
                                                RecordBase tempNode = null;

                                                if ((RecordIndex.TryGet(bid_temp, out tempNode) && null == tempNode) || (null != tempNode && tempNode.Kind < oNode.Kind))
                                                {
                                                    RecordIndex.Set(bid_temp, oNode);
                                                }
                                            }
                                        }
                                    }

                                    // reset here
                                    oNode = null;
                                }
                            }
                            catch (Exception scanEx)
                            {
                                // A failure in the trailer test is logged with the file offset,
                                // and the marker tests already done for this index stand.
                                Logger.Error(CryptoLoader.DecodeResourceString(24200) + lLongCurrentPointer);
                                Logger.Error(CryptoLoader.DecodeResourceString(19860));
                                Logger.Error(scanEx.Message);
                                Logger.Error(scanEx.StackTrace);
                            }

                        }
                    }
                    catch (Exception scanEx)
                    {
                        // Any other failure at this index is logged with the index, and the walk
                        // continues with the next position.
                        Logger.Error(CryptoLoader.DecodeResourceString(19936) + iCounter);
                        Logger.Error(scanEx.Message);
                        Logger.Error(scanEx.StackTrace);
                    }
                }

            }
            catch (Exception oEx)
            {
                Logger.Error(oEx.Message);
                Logger.Error(oEx.StackTrace);
            }
            finally
            {
                // Setting DoneEvent here lets the producer reuse this work item and its buffer for
                // the next chunk.
                if (oWorkerThreadData.DoneEvent != null)
                    oWorkerThreadData.DoneEvent.Set();

                if (oBinReaderASC != null)
                {
                    oBinReaderASC.Close();
                    oBinReaderASC = null;
                }
                if (oMemStreamASC != null)
                {
                    oMemStreamASC.Close();
                    oMemStreamASC = null;
                }
            }
        }

        #region preprocess v2

        /// <summary>
        /// Reads 3 bytes and accepts them when the first is 181, the second is 2, 4, 8 or 16, and
        /// the third is 1–32. With fewer than 3 bytes left, or a null reader, it returns false
        /// without moving the reader. Otherwise the reader ends 3 bytes further on whether or not
        /// the bytes match.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool HasValidDataHeader(BinaryReader oBinaryReader)
        {
            bool lRetVal = false;
            if (null == oBinaryReader || (oBinaryReader.BaseStream.Position + 3) > oBinaryReader.BaseStream.Length) return lRetVal;

            byte cLTPDataType = 0;
            byte cLTPDataRecLevel = 0;
            byte cLTPDataSize = 0;

            cLTPDataType = oBinaryReader.ReadByte();
            cLTPDataRecLevel = oBinaryReader.ReadByte();
            cLTPDataSize = oBinaryReader.ReadByte();
            if (181 == cLTPDataType)
                if (2 == cLTPDataRecLevel || 4 == cLTPDataRecLevel || 8 == cLTPDataRecLevel || 16 == cLTPDataRecLevel)
                    if (cLTPDataSize > 0 && cLTPDataSize <= 32)
                        lRetVal = true;

            return lRetVal;
        }

        /// <summary>
        /// Reads 5 bytes: two little-endian 16-bit values and one byte. It accepts them when the
        /// first value is 1–169, the second is exactly 169 and the byte is 24. Too few bytes or a
        /// null reader returns false without reading; otherwise the reader advances 5 bytes
        /// whatever the outcome.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool HasValidShortHeader(BinaryReader oBinaryReader)
        {
            bool lRetVal = false;
            if (null == oBinaryReader || (oBinaryReader.BaseStream.Position + 5) > oBinaryReader.BaseStream.Length) return lRetVal;

            short shType = 0; //Record count
            short shType_data = 0; //Record type
            short typeOfUserRecord = 0;

            #region Type2 Constants
            short shType_data_Check = 169; //0xA9
            short typeOfUserRecord_Check = 24; //0x18
            #endregion

            shType = oBinaryReader.ReadInt16();
            shType_data = oBinaryReader.ReadInt16();
            typeOfUserRecord = oBinaryReader.ReadByte();

            if (shType > 00 && shType <= shType_data_Check && shType_data == shType_data_Check && typeOfUserRecord == typeOfUserRecord_Check)
            {
                lRetVal = true;
            }

            return lRetVal;
        }

        #endregion preprocess v2


        ////parellelization
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ScanStreamWorker(object threadData)
        {
            // Does the same walk as ScanBufferWorker for the whole-file scan, with these
            // differences. Limits use TotalLength instead of the source's Capacity, and there is
            // no IsCancelled check inside the loop. The trailer test has no i + 18 guard, so a
            // read past the buffer end throws and is logged by the inner catch. CombineHash gets
            // the block start without dataOffset, and a repeated id keeps the first stored entry
            // without logging.
            ChunkWorkItem oWorkerThreadData = (ChunkWorkItem)threadData;
            byte[] bytes = oWorkerThreadData.Buffer;

            int iByteLengthRead = oWorkerThreadData.StartOffset;

            long bytesRead = oWorkerThreadData.Timestamp;
            int iminRead = oWorkerThreadData.EndOffset;

            int minLenForMemory = bytes.Length;

            MemoryStream oMemStreamASC = null;
            BinaryReader oBinReaderASC = null;

            MemoryStream ofBuffered = null;
            BinaryReader ofBufferedReaderRAW = null;

            byte[] ofBufferedBuffer = null;

            RecordBase oNode = null;
            long lngBidOne = 0;
            uint intType = 0;
            int iCounter = 0;

            long lLongCurrentPointer = 0;
            ushort typeRaw;
            //intitlize minimum length
            short minDataBlockHB = 16;//0x10
            short minAllocInfoLen = 496;

            try
            {
                oMemStreamASC = new MemoryStream(bytes);
                oBinReaderASC = new BinaryReader(oMemStreamASC);

                // Stops when 2 bytes no longer fit in the buffer or the file offset reaches
                // TotalLength - 2.
                for (iCounter = iByteLengthRead; iCounter < minLenForMemory - 1 && (bytesRead + iCounter) < TotalLength - 2; iCounter += iminRead)
                {

                    try
                    {
                        oMemStreamASC.Position = iCounter;
                        typeRaw = oBinReaderASC.ReadUInt16();
                        lLongCurrentPointer = bytesRead + iCounter;

                        if (diskCacheDisabled && typeRaw >= 0x000C && typeRaw <= 0x2000)
                        {
                            long oNodeID0;
                            RecordBase oBTree;
                            byte[] oTemporaryBytes;

                            oNodeID0 = 0;
                            oBTree = null;
                            oTemporaryBytes = null;

                            if (oMemStreamASC.Position + minDataBlockHB < oMemStreamASC.Length)
                            {
                                // As in ScanBufferWorker, the reader returns to i + 2 for
                                // CheckPageAt's look-back.
                                long safepos = oMemStreamASC.Position;

                                oMemStreamASC.Position -= 2;
                                oTemporaryBytes = oBinReaderASC.ReadBytes(minDataBlockHB);
                                oMemStreamASC.Position = safepos;
                            }
                            else if ((lLongCurrentPointer + 16) < fileSize)
                            {
                                ReadData(lLongCurrentPointer, minDataBlockHB, out oTemporaryBytes);
                            }

                            if (TryParseNodeBuffer(lLongCurrentPointer, oTemporaryBytes, out oNodeID0, out oBTree))
                            {
                                if (0 != oNodeID0)
                                {
                                    MergePageBlock(oNodeID0, oBTree);
                                }
                            }
                        }

                        switch (typeRaw)
                        {
                            case 0x8181: // item entry
                                if (lLongCurrentPointer >= TotalLength) break;
                                // Uses the same 512/496 look-back rule as ScanBufferWorker, taking
                                // a separate reader only when the look-back could start before
                                // index 0.
                                if (iCounter < 512 && lLongCurrentPointer > minAllocInfoLen)
                                {
                                    // bytes on buffer boundary
                                    if (getStreamOnBufBoundary(lLongCurrentPointer, minAllocInfoLen, out ofBuffered, out ofBufferedReaderRAW, out ofBufferedBuffer))
                                    {
                                        CheckPageAt(ref ofBufferedReaderRAW, lLongCurrentPointer);

                                        ofBuffered.Close();
                                        ofBufferedReaderRAW.Close();
                                        ofBuffered = null;
                                        ofBufferedReaderRAW = null;
                                        ofBufferedBuffer = null;
                                    }
                                }
                                else
                                    CheckPageAt(ref oBinReaderASC, lLongCurrentPointer);
                                break;
                            default:
                                break;
                        }

                        // detect Branch marker
                        oBinReaderASC.BaseStream.Position = iCounter; //set position back to BT field
                        try
                        {
                            ushort shBtType;
                            ushort shType;

                            shBtType = 0;
                            lngBidOne = oBinReaderASC.BaseStream.Position;
                            shType = oBinReaderASC.ReadUInt16();
                            oBinReaderASC.BaseStream.Position = lngBidOne;

                            oBinReaderASC.BaseStream.Position += 8;

                            long bid_temp = oBinReaderASC.ReadInt64();
                            oBinReaderASC.BaseStream.Position = lngBidOne;

                            if (shType > 0x0000 && shType <= 0x1FF0)
                            {
                                oBinReaderASC.BaseStream.Position += 2;
                                shBtType = oBinReaderASC.ReadUInt16();
                                oBinReaderASC.BaseStream.Position += 4;
                                bid_temp = oBinReaderASC.ReadInt64();
                                intType = (uint)AlignToBlock(shType, 16, 64);

                                // Accepted when CombineHash over the block start and the id equals
                                // the check value at i + 2.
                                if (bid_temp > 0 && CombineHash(lLongCurrentPointer + 16 - intType, bid_temp) == shBtType)
                                {
                                    oNode = new RecordBase
                                    {
                                        Offset2 = (lLongCurrentPointer + 16 - intType),
                                        Kind = shType
                                    };

                                    // Under the shared lock, only the first block found for an id
                                    // is kept.
                                    lock (RecordIndex)
                                    {
                                        if (!RecordIndex.Contains(bid_temp))
                                        {
                                            RecordIndex.Set(bid_temp, oNode);
                                        }
                                    }
                                }
                                // reset here
                                oNode = null;
                            }
                        }
                        catch (Exception scanEx)
                        {
                            Logger.Error(CryptoLoader.DecodeResourceString(24200) + lLongCurrentPointer);
                            Logger.Error(CryptoLoader.DecodeResourceString(19860));
                            Logger.Error(scanEx.Message);
                            Logger.Error(scanEx.StackTrace);
                        }
                    }
                    catch (Exception scanEx)
                    {
                        Logger.Error(CryptoLoader.DecodeResourceString(19936) + iCounter);
                        Logger.Error(scanEx.Message);
                        Logger.Error(scanEx.StackTrace);
                    }
                }

            }
            catch (Exception oEx)
            {
                Logger.Error(oEx.Message);
                Logger.Error(oEx.StackTrace);
            }
            finally
            {
                // Setting DoneEvent here lets the producer reuse this work item and its buffer.
                if (oWorkerThreadData.DoneEvent != null)
                    oWorkerThreadData.DoneEvent.Set();

                if (oBinReaderASC != null)
                {
                    oBinReaderASC.Close();
                    oBinReaderASC = null;
                }
                if (oMemStreamASC != null)
                {
                    oMemStreamASC.Close();
                    oMemStreamASC = null;
                }
            }
        }

        /// <summary>
        /// This overload reads the whole file, from 0 to TotalLength, in chunks of 10485760 bytes
        /// (10 MiB). Up to two workers run ScanStreamWorker at once, and a finished worker's buffer
        /// is reused for the next chunk. Chunk positions are not aligned to 16 here. Cancellation
        /// returns at once without waiting for queued workers, and there is no completion signal; a
        /// normal run ends by waiting for every worker.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal override void searchObjectsMarkerThread()
        {
            short newPercentage = 0;
            int iBytesToRead = 10485760;
            try
            {
                byte[] oBufferByteArray = null;
                int emdEncIndex = 0;
                int minLenmdBlockSize = 1;

                long lngBytePos = 0;
                long dblCompletedCount = 0;

                // var setup for Multiprocessing
                ChunkWorkItem objWorkerData = null;
                List<ManualResetEvent> lstManualReset = new List<ManualResetEvent>();
                ManualResetEvent[] lsitThreadArray;
                List<ChunkWorkItem> lstWorkerThreadData = new List<ChunkWorkItem> { };
                ManualResetEvent objManualReset = null;

                // Two slots allow one buffer to be scanned while the next is read and queued; a
                // third chunk waits for either worker to finish.
                int ithread_count = 2;
                int thread_index;

                while (lngBytePos <= TotalLength)
                {
                    // Together with the while condition this stops at TotalLength, and the last
                    // request is shortened to the bytes that remain. Example: TotalLength
                    // 25,000,000 gives chunks at 0, 10,485,760 and 20,971,520, with a last request
                    // of 4,028,480 bytes.
                    if (lngBytePos >= TotalLength)
                    {
                        break;
                    }

                    // reset to remaining bytes
                    if ((lngBytePos + iBytesToRead) > TotalLength)
                        iBytesToRead = (int)(TotalLength - lngBytePos);

                    #region if exit pending then send a wait signal ...
                    if (IsCancelled)
                        return;
                    #endregion

                    if (lstManualReset.Count < ithread_count)
                    {

                        #region Read bytes
                        // A null stream is passed here and in ReadRangeInto below, where the
                        // per-range scan passes oFileState.Stream.
                        ReadRange(null, lngBytePos, iBytesToRead, out oBufferByteArray);
                        #endregion

                        // As in the per-range scan, the first chunk chooses between stride 1 with
                        // the node-buffer check and stride 16.
                        if (lngBytePos == 0)
                        {
                            if (FindSignatureOffset(oBufferByteArray))
                            {
                                emdEncIndex = 0;
                                minLenmdBlockSize = 1;
                                diskCacheDisabled = true;
                            }
                            else
                            {
                                emdEncIndex = 0;
                                minLenmdBlockSize = 16;
                            }
                        }

                        objManualReset = new ManualResetEvent(false);
                        // This constructor takes no FileState, so workers here bound their walk by
                        // TotalLength instead of a source Capacity.
                        objWorkerData = new ChunkWorkItem(oBufferByteArray, emdEncIndex, minLenmdBlockSize, lngBytePos, objManualReset);
                        lstManualReset.Add(objManualReset);
                        lstWorkerThreadData.Add(objWorkerData);
                        ThreadPool.QueueUserWorkItem(ScanStreamWorker, objWorkerData);

                    }
                    else
                    {
                        // Both slots are busy: this waits for either worker, resets its event
                        // before requeueing, and refills its cleared buffer with the next chunk.
                        lsitThreadArray = lstManualReset.ToArray();
                        thread_index = WaitHandle.WaitAny(lsitThreadArray);

                        objManualReset = lstManualReset[thread_index];
                        // reset the thread
                        objManualReset.Reset();

                        // get the thread data
                        objWorkerData = lstWorkerThreadData[thread_index];
                        // set this reset event again
                        objWorkerData.DoneEvent = objManualReset;

                        // Clear reused buffer
                        Array.Clear(objWorkerData.Buffer, 0, objWorkerData.Buffer.Length);

                        #region Read bytes
                        ReadRangeInto(null, lngBytePos, iBytesToRead, ref objWorkerData.Buffer);
                        #endregion

                        oBufferByteArray = objWorkerData.Buffer;

                        // reset values
                        objWorkerData.StartOffset = emdEncIndex;
                        objWorkerData.Timestamp = lngBytePos;
                        ThreadPool.QueueUserWorkItem(ScanStreamWorker, objWorkerData);
                    }

                    #region while update percentage
                    // After the position advances, only the work item holds the buffer.
                    lngBytePos += oBufferByteArray.Length;
                    if (oBufferByteArray != null)
                        oBufferByteArray = null;

                    dblCompletedCount = lngBytePos;
                    // Same progress formula as the per-range scan, but without GC.Collect.
                    newPercentage = (short)(dblCompletedCount * (10 / threadCount) / fileSize);
                    if (newPercentage > m_iPrevPercentage)
                    {
                        if (null != ItemFound)
                            ItemFound.Invoke(newPercentage, StoredSize);

                        updateReaderPercentage(newPercentage);
                    }
                    #endregion
                }

                // On a normal finish this waits for every worker; this overload has no DoneSignal
                // to set.
                lsitThreadArray = lstManualReset.ToArray();
                WaitHandle.WaitAll(lsitThreadArray);
            }
            catch (Exception oEx)
            {
                Logger.Fatal(oEx.Message);
                Logger.Fatal(oEx.StackTrace);
            }
        }

        #endregion worker thread calls

        #region validation mechanism

        /// <summary>
        /// Confirms a recorded node by reading the AlignToBlock length for Kind from Offset2 and
        /// comparing the last 8 bytes with p_lngId. This lines up with both scans, which set
        /// Offset2 so that the id read at offset + 8 sits in the block's last 8 bytes. Example:
        /// Offset2 8192 with length 64 reads 8192–8255 and compares the id at 8248. A null node, an
        /// Offset2 outside 1 to TotalLength, or a Kind of 0 or less is rejected without reading.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal override bool ValidateNode(RecordBase p_objNode, long p_lngId)
        {
            bool lRetVal = false;
            if (null == p_objNode || p_objNode.Offset2 > TotalLength || p_objNode.Offset2 <= 0 || p_objNode.Kind <= 0) return lRetVal;

            MemoryStream oMS = null;
            BinaryReader oBR = null;

            byte[] temp = null;
            ulong lId = 0;

            int emailBlockLength = 0;

            try
            {

                emailBlockLength = (int)AlignToBlock(p_objNode.Kind, 16, 64);

                // If ReadRange fails, the method returns false. Fewer than 8 bytes returned would
                // make the position negative, which throws and is logged.
                if (ReadRange(null, p_objNode.Offset2, emailBlockLength, out temp))
                {
                    oMS = new MemoryStream(temp);
                    oBR = new BinaryReader(oMS);

                    //move to the end of currect node which has the id to match the page id in
                    oMS.Position = temp.Length - 8;

                    //read the bid
                    lId = oBR.ReadUInt64();
                    if ((long)lId == p_lngId)
                        lRetVal = true;

                }

            }
            catch (Exception oEx)
            {
                Logger.Error(oEx.Message);
                Logger.Error(oEx.StackTrace);
            }
            finally
            {
                if (oBR != null)
                {
                    oBR.Close();
                    oBR = null;
                }
                if (oMS != null)
                {
                    oMS.Close();
                    oMS = null;
                }
            }

            return lRetVal;
        }
        #endregion validation mechanism

        /// <summary>
        /// Rewrites p_sInput in place through six Contains/Replace steps. Environment.NewLine comes
        /// first, then five sequences loaded with CryptoLoader.DecodeResourceString, each swapped
        /// for another loaded sequence. The steps run in this order, so text produced by an earlier
        /// replacement can be matched by a later one. A null input or any failure is swallowed,
        /// leaving p_sInput with whatever replacements were already made.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void NormalizeLineEndings(ref string p_sInput)
        {
            try
            {
                if (p_sInput.Contains(System.Environment.NewLine))
                    p_sInput = p_sInput.Replace(System.Environment.NewLine, CryptoLoader.DecodeResourceString(10706));
                if (p_sInput.Contains(CryptoLoader.DecodeResourceString(20042)))
                    p_sInput = p_sInput.Replace(CryptoLoader.DecodeResourceString(20042), CryptoLoader.DecodeResourceString(10706));
                if (p_sInput.Contains(CryptoLoader.DecodeResourceString(20048)))
                    p_sInput = p_sInput.Replace(CryptoLoader.DecodeResourceString(20048), CryptoLoader.DecodeResourceString(20054));
                if (p_sInput.Contains(CryptoLoader.DecodeResourceString(20060)))
                    p_sInput = p_sInput.Replace(CryptoLoader.DecodeResourceString(20060), CryptoLoader.DecodeResourceString(20066));
                if (p_sInput.Contains(CryptoLoader.DecodeResourceString(3702)))
                    p_sInput = p_sInput.Replace(CryptoLoader.DecodeResourceString(3702), CryptoLoader.DecodeResourceString(20066));
                if (p_sInput.Contains(CryptoLoader.DecodeResourceString(13130)))
                    p_sInput = p_sInput.Replace(CryptoLoader.DecodeResourceString(13130), CryptoLoader.DecodeResourceString(10706));

            }
            catch (Exception) { }
        }
    }
}

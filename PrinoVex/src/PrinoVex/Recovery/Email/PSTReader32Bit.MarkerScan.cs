/*
 * Scans a PST file's raw bytes for two-byte markers and header patterns, and rebuilds index
 * entries from what it finds. searchObjectsMarkerThread() reads the whole file in 10 MiB chunks
 * and hands each chunk to ScanChunkForNodes on the thread pool. The FileState overload does the
 * same for one range, using ScanChunkForRecords. Both reuse a work item's buffer once its
 * ManualResetEvent fires. Workers test step positions with TryParseNodeHeader (feeding
 * MergePageBlock), with TryReadBlockHeader and RegisterBackReference (feeding AddPendingRow), and
 * with a hash check that fills RecordIndex under its lock. ScanFileForMarkers only records marker
 * offsets into two shared lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Runtime.CompilerServices;
using Cryptography.Loader;
using PstIndex;
using Records.FileHandle;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader32Bit : PSTReaderManager
    {
		/// <summary>
		/// Runs two whole-file scans at once, each on its own read-only FileStream so their
		/// positions never interfere. One is queued to ScanNodePagesAsync and one to
		/// ScanLeafPagesAsync, both over Position 0 to Capacity fileSize. The method blocks until
		/// both done events are set, closes the streams and returns true. An exception escaping the
		/// setup or the wait is logged and gives false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool OpenParallelReaders()
		{
            try
            {
                // threadCount is a field read by the progress formulas in the scanning methods.
                // With 2 they use 10 / 2 = 5 and 50 / 2 = 25 as multipliers, so changing it
                // rescales every reported percentage.
                threadCount = 2;
                FileStream[] streams = new FileStream[threadCount];
                ManualResetEvent[] doneSignals = new ManualResetEvent[threadCount];
                FileState nodeState;

                #region In Thread 1
                try
                {

                    nodeState = new FileState();

                    // FileShare.Read lets the second FileStream below open the same file while
                    // this one is still open.
                    streams[0] = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    doneSignals[0] = new ManualResetEvent(false);

                    nodeState.Stream = streams[0];
                    nodeState.DoneSignal = doneSignals[0];
                    nodeState.Position = 0;
                    nodeState.Capacity = fileSize;

                    // WaitAll below returns only after doneSignals[0] is set, so the queued worker
                    // has to set nodeState.DoneSignal on every way out.
                    ThreadPool.QueueUserWorkItem(ScanNodePagesAsync, nodeState);
                }
                catch (Exception)
                {
                    // Signalling here covers a worker that was never queued, so the later WaitAll
                    // does not wait for it.
                    doneSignals[0].Set();
                }
                #endregion

                #region In Thread 2
                FileState leafState;
                try
                {
                    leafState = new FileState();

                    // This region repeats the first one with a separate stream and event, so the
                    // two workers share no stream position.
                    streams[1] = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    doneSignals[1] = new ManualResetEvent(false);

                    leafState.Stream = streams[1];
                    leafState.DoneSignal = doneSignals[1];
                    leafState.Position = 0;
                    leafState.Capacity = fileSize;

                    ThreadPool.QueueUserWorkItem(ScanLeafPagesAsync, leafState);
                }
                catch (Exception)
                {
                    doneSignals[1].Set();
                }
                #endregion



                WaitHandle[] handles = doneSignals;
                // Both streams are closed only after both events are set, so this method never
                // closes a stream while its worker may still be reading it.
                WaitHandle.WaitAll(handles);
                for (int i = 0; i < threadCount; i++)
                {
                    try
                    {
                        // Close errors are swallowed per stream, so one failure neither skips the
                        // other close nor turns the result into false.
                        if (streams[i] != null)
                            streams[i].Close();
                    }
                    catch (Exception) { }
                }
                Logger.Info(CryptoLoader.DecodeResourceString(27136));
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions thrown inside the queued workers run on pool threads and do not
                // arrive here; only failures in this method's own setup and wait are logged at
                // this point.
                Logger.Fatal(CryptoLoader.DecodeResourceString(27254) + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Expects the reader to sit just past a 2-byte marker, as the chunk scanners leave it, and
        /// treats the 4 bytes immediately before the marker as a header word. The word's bytes,
        /// from high to low, give level, entry size, max entries and entry count. Only level 0,
        /// entry size 16, max 31 and 1 to 31 entries pass; for example, bytes 0, 16, 31, 5 pass
        /// with 5 entries. A match is handed to RegisterBackReference and its result returned. A
        /// null reader, a mismatch or an exception gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryReadBlockHeader(ref BinaryReader reader, long offset)
        {
            bool found = false;
            if (reader == null)
            {
                return found;
            }
            long position = reader.BaseStream.Position;
            try
            {
                short entryCount = 0;
                short maxEntries = 0;
                short entrySize = 0;
                short level = 0;
                short expectedLevel = 0;
                short entryLimit = 31;
                short expectedEntrySize = 16;
                // Stepping back 6 from just past the marker lands 4 bytes before it. For example,
                // a marker at 1,000 with the cursor at 1,002 reads the word at 996 to 999. The
                // read leaves the cursor on the marker itself, at 1,000, which the 500-byte
                // look-back in RegisterBackReference is measured from.
                reader.BaseStream.Position -= 6L;
                uint header = reader.ReadUInt32();
                level = (short)((header & 4278190080u) >> 24);
                entrySize = (short)((header & 16711680u) >> 16);
                maxEntries = (short)((header & 65280u) >> 8);
                entryCount = (short)(header & 255u);
                if (entryCount > 0 && entryCount <= entryLimit && (int)maxEntries == (int)entryLimit && (int)entrySize == (int)expectedEntrySize && level == expectedLevel)
                {
                    found = RegisterBackReference(reader, offset, (int)entryCount, (int)entrySize, (int)level);
                }
                // Restoring the position keeps the caller's cursor unchanged; the chunk scanners
                // still set it explicitly before their next reads.
                reader.BaseStream.Position = position;
            }
            catch (Exception)
            {
            }
            return found;
        }

        /// <summary>
        /// Reads an Int32 located 500 bytes before the reader's current position and records a
        /// pending row through AddPendingRow, starting at offset minus 500. When called from
        /// TryReadBlockHeader, that position is the marker itself, so the read and startOffset name
        /// the same byte. For example, a marker at 10,000 gives a value read at 9,500 and a row
        /// starting at 9,500. With fewer than 500 bytes behind the position, setting a negative
        /// Position throws ArgumentOutOfRangeException, which is caught and yields false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RegisterBackReference(BinaryReader reader, long offset, int entryCount, int entrySize, int level)
        {
            bool added = false;
            try
            {
                short backStep = 500;
                reader.BaseStream.Position -= backStep;
                long backPrevId = reader.ReadInt32();
                long startOffset = offset - backStep;
                added = AddPendingRow(startOffset, backPrevId, (short)entryCount);
            }
            catch (Exception)
            {
            }
            return added;
        }

        /// <summary>
        /// Applies the same header-word test as TryReadBlockHeader, but for level 0, 12-byte
        /// entries, max 41 and 1 to 41 entries. On a match it reads a start id 500 bytes back, or
        /// from byte 0 when less lies behind, then jumps forward to read an end id. It calls
        /// AddLeafRow with startOffset = offset - 500 only when the start id is positive and not
        /// above the end id. The reader is put back where it was, and exceptions are logged as
        /// fatal rather than silenced.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryReadDescriptorBlock(ref BinaryReader reader, long offset)
        {
            bool found = false;
            if (reader == null)
            {
                return found;
            }
            long position = reader.BaseStream.Position;
            try
            {
                short backStep = 500;
                short entryCount = 0;
                short maxEntries = 0;
                short entrySize = 0;
                short level = 0;
                short expectedLevel = 0;
                short entryLimit = 41;
                short expectedEntrySize = 12;
                reader.BaseStream.Position -= 6L;
                uint header = reader.ReadUInt32();
                level = (short)((header & 4278190080u) >> 24);
                entrySize = (short)((header & 16711680u) >> 16);
                maxEntries = (short)((header & 65280u) >> 8);
                entryCount = (short)(header & 255u);
                if (entryCount > 0 && entryCount <= entryLimit && (int)maxEntries == (int)entryLimit && (int)entrySize == (int)expectedEntrySize && (int)level == (int)expectedLevel)
                {
                    if (backStep > reader.BaseStream.Position)
                    {
                        reader.BaseStream.Position = 0L;
                    }
                    else
                    {
                        reader.BaseStream.Position -= backStep;
                    }
                    long ulBackPrevFID = reader.ReadInt32();
                    // When the step back was not clamped, the cursor after the first Int32 is at
                    // marker - 496. Adding entrySize * entryCount - (entrySize + 4) then lands on
                    // marker - 20 for a full block, since 12 * 41 - 16 = 476. With one entry the
                    // step is -4, so the start id is read again as the end id.
                    reader.BaseStream.Position += entrySize * entryCount - (entrySize + 4);
                    long ulFID = reader.ReadInt32();
                    long startOffset = offset - backStep;
                    if (ulBackPrevFID > 0 && ulBackPrevFID <= ulFID)
                    {
                        AddLeafRow(startOffset, ulBackPrevFID, ulFID, entryCount);
                    }
                }
                reader.BaseStream.Position = position;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return found;
        }

        /// <summary>
        /// Validates a 12-byte candidate header taken at offset: a UInt16 size in 12..8192, two
        /// skipped bytes, then a 32-bit block id that must be at least 4, even, and have the bit
        /// masked by 268435456 clear. On success the descriptor gets the size as Kind and Offset2 =
        /// offset + 12 - AlignToBlock(size, 12, 64). For example, offset 1,000 with an aligned size
        /// of 128 gives 884. A non-positive Offset2 rejects the candidate. A null or short buffer
        /// or any exception gives false, though blockId may already hold the id that was read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryParseNodeHeader(long offset, byte[] buffer, out long blockId, out RecordBase descriptor)
        {
            bool parsed = false;
            descriptor = null;
            blockId = 0L;
            short headerSize = 12;
            try
            {
                if (buffer != null && buffer.Length >= headerSize)
                {
                    ushort minSize = 12;
                    ushort maxSize = 8192;
                    MemoryStream stream = new MemoryStream(buffer);
                    BinaryReader reader = new BinaryReader(stream);
                    ushort size = reader.ReadUInt16();
                    if (size >= minSize && size <= maxSize)
                    {
                        stream.Position += 2L;
                        // Masking with uint.MaxValue widens the signed read to a long holding the
                        // unsigned value, so a read of -2 becomes 4,294,967,294 instead of failing
                        // the >= 4 test.
                        blockId = reader.ReadInt32() & uint.MaxValue;
                        ulong reservedBit = (ulong)(268435456L & blockId);
                        if (blockId >= 4L && blockId % 2L == 0L && reservedBit == 0uL)
                        {
                            descriptor = new RecordBase();
                            descriptor.Kind = size;
                            long dataEnd = offset + headerSize;
                            descriptor.Offset2 = dataEnd - AlignToBlock(size, headerSize, 64L);
                            if (descriptor.Offset2 > 0L)
                            {
                                parsed = true;
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
            return parsed;
        }

        /// <summary>
        /// Scans the whole file with at most two chunks in flight. The first two iterations read
        /// fresh 10,485,760-byte buffers and queue ScanChunkForNodes. Each later iteration waits
        /// for whichever worker finishes, refills that worker's buffer with the next range and
        /// queues it again. The method returns after every queued worker has signalled, or returns
        /// early on cancellation without waiting; exceptions are logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		internal override void searchObjectsMarkerThread()
		{
            short percentage = 0;
            int chunkSize = 10485760;
            try
            {
                byte[] buffer = null;
                ChunkWorkItem objBufInfo = null;
                List<ManualResetEvent> liMREBytes = new List<ManualResetEvent>();
                ChunkWorkItem objBufferInfo;
                List<ChunkWorkItem> liBufInfo = new List<ChunkWorkItem>();
                ManualResetEvent mreBytes = null;
                // icurIndex caps how many work items and events are created; with 2, one chunk can
                // be read while another is being scanned.
                int icurIndex = 2;
                int keyPadLength = 0;
                int paddingVal = 1;
                long visitedOff = 0L;
                // The loop runs while visitedOff is below TotalLength; the check below exits once
                // the end is reached exactly.
                while(!(visitedOff > TotalLength))
                {
                    if (!(visitedOff < TotalLength))
                    {
                        break;
                    }
                    // The last range is cut to what remains. For example, TotalLength 25,000,000
                    // gives ranges at 0, 10,485,760 and 20,971,520, the last one 4,028,480 bytes
                    // long.
                    if (visitedOff + chunkSize > TotalLength)
                        chunkSize = (int)(TotalLength - visitedOff);

                    if (IsCancelled)
                    {
                        return;
                    }

                    if (liMREBytes.Count < icurIndex)
                    {
                        ReadRange(null, visitedOff, chunkSize, out buffer);

                        if (visitedOff == 0)
                        {
                            // Only the chunk at offset 0 is probed, so keyPadLength and paddingVal
                            // stay fixed for every later chunk. diskCacheDisabled is set here
                            // before the first worker is queued, which turns on node-header
                            // parsing in all workers.
                            if (ProbeFileFormat(buffer))
                            {
                                keyPadLength = 0;
                                paddingVal = 1;
                                diskCacheDisabled = true;
                            }
                            else
                            {
                                keyPadLength = 4;
                                paddingVal = 16;
                            }
                        }

                        mreBytes = new ManualResetEvent(false);

                        objBufInfo = new ChunkWorkItem(buffer, keyPadLength, paddingVal, visitedOff, mreBytes);
                        liMREBytes.Add(mreBytes);
                        liBufInfo.Add(objBufInfo);

                        ThreadPool.QueueUserWorkItem(ScanChunkForNodes, objBufInfo);
                    }
                    else
                    {
                        WaitHandle[] waitHandle = liMREBytes.ToArray();
                        // WaitAny returns the index of a signalled event, and events and work
                        // items are added to their lists in step. The same index therefore names
                        // the finished worker's ChunkWorkItem, whose buffer is now free to refill.
                        // Resetting the event before requeueing keeps the next WaitAny from seeing
                        // this old signal.
                        int index = WaitHandle.WaitAny(waitHandle);
                        mreBytes = liMREBytes[index];
                        mreBytes.Reset();

                        objBufferInfo = liBufInfo[index];
                        objBufferInfo.DoneEvent = mreBytes;

                        // Zeroing first means bytes that ReadRangeInto does not overwrite hold
                        // zeros rather than the previous chunk's data.
                        Array.Clear(objBufferInfo.Buffer, 0, objBufferInfo.Buffer.Length);

                        ReadRangeInto(null, visitedOff, chunkSize, ref objBufferInfo.Buffer);

                        buffer = objBufferInfo.Buffer;

                        // A reused item gets its start offset and file position refreshed here.
                        // EndOffset, which the worker uses as its step, is not touched.
                        objBufferInfo.StartOffset = keyPadLength;
                        objBufferInfo.Timestamp = visitedOff;
                        ThreadPool.QueueUserWorkItem(ScanChunkForNodes, objBufferInfo);
                    }

                    // The offset advances by the length of the buffer just queued, which on the
                    // reuse path is the recycled array's length.
                    visitedOff += buffer.Length;

                    if (buffer != null)
                    {
                        buffer = null;
                    }

                    // The arithmetic is integer. With threadCount 2 the multiplier is 5, so
                    // 10,485,760 bytes read of a 20,971,520-byte file gives 52,428,800 /
                    // 20,971,520 = 2. Listeners are told only when the value rises above
                    // m_iPrevPercentage. ItemFound receives the currentOffset field, not
                    // visitedOff.
                    percentage = (short)((visitedOff * (10 / threadCount)) / fileSize);
                    if (percentage > m_iPrevPercentage)
                    {
                        if (null != ItemFound)
                        {
                            ItemFound(percentage, currentOffset);
                        }
                        updateReaderPercentage(percentage);
                    }
                }

                {
                    // Waiting on every event here keeps the method from returning while a queued
                    // scan is still writing to RecordIndex or merging blocks.
                    WaitHandle[] waitHandle = liMREBytes.ToArray();
                    WaitHandle.WaitAll(waitHandle);
                }
            }
            catch (Exception egex)
            {
                Logger.Fatal(egex.Message);
                Logger.Fatal(egex.StackTrace);
            }
        }

		/// <summary>
		/// Scans one FileState range through state.Stream with a single work item, so each refill
		/// waits for the previous ScanChunkForRecords pass to finish. state.Attempts is used as the
		/// chunk size. A zero value, a negative Position, or a Position or Capacity beyond its
		/// limits returns at once without setting DoneSignal. Past that check, every exit sets
		/// DoneSignal: cancellation, normal end and exception. The finally block closes
		/// state.Stream and clears it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void searchObjectsMarkerThread(object param)
		{
			FileState state = (FileState)param;
			if (state.Position < 0L || state.Position > fileSize || state.Position > state.Capacity || state.Capacity > fileSize || state.Attempts == 0)
			{
				return;
			}
			short percentage = 0;
            int chunkSize = state.Attempts;
            try
            {
                byte[] buffer = null;
                int keyPadLength = 0;
                int padding = 1;
                long ullCurrentOffset = 0L;
                ChunkWorkItem objBufInfo = null;
                List<ManualResetEvent> liMREBytes = new List<ManualResetEvent>();
                ChunkWorkItem objBufferInfo;
                List<ChunkWorkItem> liBufInfo = new List<ChunkWorkItem>();
                ManualResetEvent mreBytes = null;
                // With icurIndex 1 only one work item exists, so reading and scanning take turns
                // rather than overlap.
                int icurIndex = 1;
                while (!(ullCurrentOffset > state.Capacity))
                {
                    // Every chunk after the first starts on a 16-byte boundary. An offset already
                    // aligned is left where it is, e.g. 32 stays 32.
                    if (ullCurrentOffset != 0L && ullCurrentOffset % 16L != 0L)
                    {
                        // For example, an offset of 1,000,005 has remainder 5 and moves to
                        // 1,000,016, so 11 bytes go unread between chunks.
                        long remainder = ullCurrentOffset % 16L;
                        ullCurrentOffset += 16L - remainder;
                    }
                    // The final chunk is shortened to end at Capacity. For example, Capacity
                    // 3,000,000 with chunks of 1,000,000 ends on a full third chunk, and the next
                    // pass breaks with chunkSize 0.
                    if (ullCurrentOffset + chunkSize > state.Capacity)
                    {
                        chunkSize = (int)(state.Capacity - ullCurrentOffset);
                        // At or past Capacity nothing is left to read.
                        if (chunkSize <= 0) { break; }
                    }
                    if (IsCancelled)
                    {
                        if (null != state.DoneSignal)
                        {
                            state.DoneSignal.Set();
                        }
                        return;
                    }

                    if (liMREBytes.Count < icurIndex)
                    {
                        ReadRange(state.Stream, ullCurrentOffset, chunkSize, out buffer);
                        // ProbeFileFormat runs only on the range at offset 0. Its result fixes the
                        // start offset and padding for every later chunk of this range and may set
                        // the shared diskCacheDisabled flag.
                        if (ullCurrentOffset == 0)
                        {
                            if (ProbeFileFormat(buffer))
                            {
                                keyPadLength = 0;
                                padding = 1;
                                diskCacheDisabled = true;
                            }
                            else
                            {
                                keyPadLength = 4;
                                padding = 16;
                            }
                        }

                        mreBytes = new ManualResetEvent(false);

                        objBufInfo = new ChunkWorkItem(state, buffer, keyPadLength, padding, ullCurrentOffset, mreBytes);
                        liMREBytes.Add(mreBytes);
                        liBufInfo.Add(objBufInfo);

                        ThreadPool.QueueUserWorkItem(ScanChunkForRecords, objBufInfo);
                    }
                    else
                    {
                        // This is the same reuse step as the whole-file scan. WaitAny's index
                        // selects the matching work item, whose event is reset before its buffer
                        // is cleared, refilled from state.Stream and queued again.
                        WaitHandle[] waitHandle = liMREBytes.ToArray();
                        int index = WaitHandle.WaitAny(waitHandle);
                        mreBytes = liMREBytes[index];
                        mreBytes.Reset();

                        objBufferInfo = liBufInfo[index];
                        objBufferInfo.DoneEvent = mreBytes;

                        Array.Clear(objBufferInfo.Buffer, 0, objBufferInfo.Buffer.Length);

                        ReadRangeInto(state.Stream, ullCurrentOffset, chunkSize, ref objBufferInfo.Buffer);

                        buffer = objBufferInfo.Buffer;

                        objBufferInfo.StartOffset = keyPadLength;
                        objBufferInfo.Timestamp = ullCurrentOffset;
                        ThreadPool.QueueUserWorkItem(ScanChunkForRecords, objBufferInfo);
                    }

                    ullCurrentOffset += buffer.Length;
                    // With threadCount 2 the multiplier is 5, so 4,000,000 bytes of a
                    // 16,000,000-byte file gives 20,000,000 / 16,000,000 = 1. GC.Collect runs only
                    // when the value rises above m_iPrevPercentage.
                    percentage = (short)(ullCurrentOffset * (10 / threadCount) / fileSize);
                    if (percentage > m_iPrevPercentage)
                    {
                        GC.Collect();
                        if (null != ItemFound)
                        {
                            ItemFound(percentage, currentOffset);
                        }
                        updateReaderPercentage(percentage);
                    }
                }

                {
                    // DoneSignal is set only after every queued ScanChunkForRecords pass has
                    // signalled, so whoever waits on it sees this range fully scanned.
                    WaitHandle[] waitHandle = liMREBytes.ToArray();
                    WaitHandle.WaitAll(waitHandle);
                    
                    if (null != state.DoneSignal)
                    {
                        state.DoneSignal.Set();
                    }
                }
            }
            catch (Exception egex)
            {
                Logger.Fatal(egex.Message);
                Logger.Fatal(egex.StackTrace);
                if (null != state.DoneSignal)
                {
                    state.DoneSignal.Set();
                }
            }
            finally
            {
                // The finally block closes the range's stream on every path past validation,
                // including cancellation and exceptions, and clears the reference.
                if (state.Stream != null)
                {
                    state.Stream.Close();
                    state.Stream = null;
                }
            }
		}

        /// <summary>
        /// Scans one chunk for the FileState path. It visits positions from StartOffset in steps of
        /// EndOffset while the absolute offset stays below Capacity - 2. At each position it reads
        /// a 16-bit value and runs three independent tests. A node header is checked when
        /// diskCacheDisabled is set, and a block header when the value is 33153. A hashed record
        /// header 16 bytes further on can enter RecordIndex. Each position has its own catch, so a
        /// bad read is logged and the scan moves on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ScanChunkForRecords(object o)
        {
            ChunkWorkItem bufferInfo = (ChunkWorkItem)o;
            FileState state = bufferInfo.Source;
            byte[] array = bufferInfo.Buffer;
            int startPos = bufferInfo.StartOffset;
            int step = bufferInfo.EndOffset;
            long ullStreamCurrentPosition = bufferInfo.Timestamp;
            int pos = 0;
            long absoluteOffset = 0L;
            ushort marker;
            MemoryStream chunkStream = null;
            BinaryReader binaryReader = null;
            // blockSize evaluates to 12 bytes and ChunkSize to 512 - 16 = 496.
            short blockSize = (short)sizeof(uint) * 3;
            short ChunkSize = 512 - sizeof(uint) * 4;
            MemoryStream memoryStream = null;
            BinaryReader binaryReader2 = null;
            byte[] buffer = null;
            RecordBase csub = null;
            int ulBackPrevFID = 0;
            long headerPos = 0L;
            uint alignedSize = 0u;
            try
            {
                chunkStream = new MemoryStream(array);
                binaryReader = new BinaryReader(chunkStream);
                pos = startPos;
                while (pos < array.Length - 1 && ullStreamCurrentPosition + pos < (long)state.Capacity - 2L)
                {
                    if (IsCancelled)
                    {
                        return;
                    }

                    try
                    {
                        chunkStream.Position = pos;
                        marker = binaryReader.ReadUInt16();
                        absoluteOffset = ullStreamCurrentPosition + pos;
                        if (diskCacheDisabled && (marker >= 12 && marker <= 8192))
                        {
                            long blockId = 0L;
                            RecordBase descriptor = null;
                            byte[] header = null;
                            // The 12-byte header starts at the marker itself. It is copied from
                            // the chunk when it fits, or read from the file through ReadData when
                            // it ends before fileSize. Otherwise header stays null, which
                            // TryParseNodeHeader rejects.
                            if (chunkStream.Position + (long)blockSize < chunkStream.Length)
                            {
                                long position = chunkStream.Position;
                                chunkStream.Position -= 2L;
                                header = binaryReader.ReadBytes((int)blockSize);
                                chunkStream.Position = position;
                            }
                            else if (absoluteOffset + (long)blockSize < this.fileSize)
                            {
                                ReadData(absoluteOffset, blockSize, out header);
                            }
                            if (TryParseNodeHeader(absoluteOffset, header, out blockId, out descriptor))
                            {
                                MergePageBlock(blockId, descriptor);
                            }
                        }
                        if (marker == 33153 && absoluteOffset < (long)state.Capacity)
                        {
                            // Inside the first 512 bytes of a chunk, the 500-byte look-back in
                            // RegisterBackReference can reach before the buffer's start, so a
                            // reader from getStreamOnBufBoundary is used instead. At absolute
                            // offsets of 496 or less, the in-chunk reader is used, and the
                            // look-back fails and is caught.
                            if (pos < 512 && absoluteOffset > (long)ChunkSize)
                            {
                                if (getStreamOnBufBoundary(absoluteOffset, ChunkSize, out memoryStream, out binaryReader2, out buffer))
                                {
                                    TryReadBlockHeader(ref binaryReader2, absoluteOffset);
                                    memoryStream.Close();
                                    binaryReader2.Close();
                                    memoryStream = null;
                                    binaryReader2 = null;
                                    buffer = null;
                                }
                            }
                            else
                            {
                                TryReadBlockHeader(ref binaryReader, absoluteOffset);
                            }
                        }
                        // The guard tests the cursor left by the checks above, normally just past
                        // the marker. A read that still runs off the chunk's end throws
                        // EndOfStreamException and is logged by the inner catch.
                        if (binaryReader.BaseStream.Position + 18L < binaryReader.BaseStream.Length)
                        {
                            // The record header is read at pos + 16: a UInt16 size, a UInt16 hash,
                            // then an Int32 id at pos + 20. Its record is taken to start at
                            // absoluteOffset + 28 - alignedSize. For example, a marker at 5,000
                            // with an aligned size of 128 gives 4,900.
                            binaryReader.BaseStream.Position = pos + 12;
                            try
                            {
                                ushort hash = 0;
                                csub = null;
                                headerPos = binaryReader.BaseStream.Position;
                                binaryReader.BaseStream.Position = headerPos + 4L;
                                ushort size = binaryReader.ReadUInt16();
                                hash = binaryReader.ReadUInt16();
                                ulBackPrevFID = binaryReader.ReadInt32();
                                alignedSize = (uint)AlignToBlock(size, 12L, 64L);
                                // A candidate counts only when size is 1..8180 and CombineHash of
                                // the start offset, less dataOffset, together with the id
                                // reproduces the stored hash.
                                if (size > 0 && size <= 8180 && CombineHash(absoluteOffset + 28L - (long)alignedSize - dataOffset, ulBackPrevFID) == hash)
                                {
                                    csub = new RecordBase();
                                    csub.Offset2 = absoluteOffset + 28L - (long)alignedSize;
                                    csub.Kind = size;
                                    // Under the RecordIndex lock, ids already present in
                                    // nodeCacheByOffset are skipped and a new id is stored. An
                                    // existing entry is replaced only when it is null, so the
                                    // first non-null record found for an id is kept across all
                                    // workers.
                                    lock (RecordIndex)
                                    {
                                        if (!this.nodeCacheByOffset.ContainsKey((long)ulBackPrevFID))
                                        {
                                            if (!this.RecordIndex.Contains(ulBackPrevFID))
                                                this.RecordIndex.Set(ulBackPrevFID, csub);
                                            else
                                            {
                                                RecordBase existing = null;
                                                if (this.RecordIndex.TryGet(ulBackPrevFID, out existing))
                                                {
                                                    if (existing == null)
                                                        this.RecordIndex.Set(ulBackPrevFID, csub);
                                                }
                                            }
                                        }
                                    }
                                }
                                csub = null;
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(CryptoLoader.DecodeResourceString(19860));
                                Logger.Error(ex.Message);
                                Logger.Error(ex.StackTrace);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(CryptoLoader.DecodeResourceString(19936) + pos.ToString());
                        Logger.Error(ex.Message);
                        Logger.Error(ex.StackTrace);
                    }
                    // Positions between steps are never tested; with a step of 16, only every
                    // sixteenth byte is examined.
                    pos += step;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
            finally
            {
                // Setting DoneEvent lets the producer recycle this work item's buffer, and the
                // code below only closes the reader and stream without reading the array again.
                if (null != bufferInfo.DoneEvent)
                {
                    bufferInfo.DoneEvent.Set();
                }
                if (binaryReader != null)
                {
                    binaryReader.Close();
                    binaryReader = null;
                }

                if (chunkStream != null)
                {
                    chunkStream.Close();
                    chunkStream = null;
                }
            }
        }

        /// <summary>
        /// Works like ScanChunkForRecords but serves the whole-file scan and is bounded by
        /// TotalLength instead of a FileState's Capacity. It has no per-position cancellation check
        /// and no nodeCacheByOffset filter, and it does not subtract dataOffset in the hash.
        /// Per-position exceptions are logged and skipped. DoneEvent is set in the finally block so
        /// searchObjectsMarkerThread can reuse the buffer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ScanChunkForNodes(object o)
        {
            ChunkWorkItem bufferInfo = (ChunkWorkItem)o;
            byte[] buffer = bufferInfo.Buffer;
            int startPos = bufferInfo.StartOffset;
            int step = bufferInfo.EndOffset;
            long streamCurrentPos = bufferInfo.Timestamp;
            int pos = 0;
            long absoluteOffset = 0L;
            ushort marker;
            MemoryStream chunkStream = null;
            BinaryReader binaryReader = null;
            short blockSize = (short)sizeof(uint) * 3;
            short ChunkSize = 512 - sizeof(uint) * 4;
            MemoryStream memoryStream = null;
            BinaryReader binaryReader2 = null;
            byte[] buffer2 = null;
            RecordBase csub = null;
            int ulBackPrevFID = 0;
            long headerPos = 0L;
            uint alignedSize = 0u;
            try
            {
                chunkStream = new MemoryStream(buffer);
                binaryReader = new BinaryReader(chunkStream);
                pos = startPos;
                while (pos < buffer.Length - 1 && streamCurrentPos + pos < (long)TotalLength - 2L)
                {
                    try
                    {
                        chunkStream.Position = pos;
                        marker = binaryReader.ReadUInt16();
                        absoluteOffset = streamCurrentPos + pos;
                        if (diskCacheDisabled && (marker >= 12 && marker <= 8192))
                        {
                            long blockId = 0L;
                            RecordBase descriptor = null;
                            byte[] header = null;
                            if (chunkStream.Position + (long)blockSize < chunkStream.Length)
                            {
                                long position = chunkStream.Position;
                                chunkStream.Position -= 2L;
                                header = binaryReader.ReadBytes((int)blockSize);
                                chunkStream.Position = position;
                            }
                            else if (absoluteOffset + (long)blockSize < this.fileSize)
                            {
                                ReadData(absoluteOffset, blockSize, out header);
                            }
                            if (TryParseNodeHeader(absoluteOffset, header, out blockId, out descriptor))
                            {
                                MergePageBlock(blockId, descriptor);
                            }
                        }
                        if (marker == 33153 && absoluteOffset < (long)TotalLength)
                        {
                            // Markers in a chunk's first 512 bytes beyond absolute offset 496 get
                            // a boundary reader, so the 500-byte look-back has data behind it.
                            if (pos < 512 && absoluteOffset > ChunkSize)
                            {
                                if (getStreamOnBufBoundary(absoluteOffset, ChunkSize, out memoryStream, out binaryReader2, out buffer2))
                                {
                                    TryReadBlockHeader(ref binaryReader2, absoluteOffset);
                                    memoryStream.Close();
                                    binaryReader2.Close();
                                    memoryStream = null;
                                    binaryReader2 = null;
                                    buffer2 = null;
                                }
                            }
                            else
                            {
                                TryReadBlockHeader(ref binaryReader, absoluteOffset);
                            }
                        }
                        // The record header is read at every position, with size at pos + 16, hash
                        // at pos + 18 and id at pos + 20. Near the chunk's end these reads throw,
                        // and the inner catch logs them.
                        binaryReader.BaseStream.Position = pos + 12;
                        try
                        {
                            ushort hash = 0;
                            csub = null;
                            headerPos = binaryReader.BaseStream.Position;
                            binaryReader.BaseStream.Position = headerPos + 4L;
                            ushort size = binaryReader.ReadUInt16();
                            hash = binaryReader.ReadUInt16();
                            ulBackPrevFID = binaryReader.ReadInt32();
                            alignedSize = (uint)AlignToBlock(size, 12L, 64L);
                            // Unlike ScanChunkForRecords, the offset given to CombineHash is not
                            // reduced by dataOffset.
                            if (size > 0 && size <= 8180 && CombineHash(absoluteOffset + 28L - (long)alignedSize, ulBackPrevFID) == hash)
                            {
                                csub = new RecordBase();
                                csub.Offset2 = absoluteOffset + 28L - (long)alignedSize;
                                csub.Kind = size;
                                // Under the lock, new ids are stored and a null entry is
                                // overwritten, so the first non-null record per id is kept.
                                lock (RecordIndex)
                                {
                                    if (!this.RecordIndex.Contains(ulBackPrevFID))
                                        this.RecordIndex.Set(ulBackPrevFID, csub);
                                    else
                                    {
                                        RecordBase existing = null;
                                        if (this.RecordIndex.TryGet(ulBackPrevFID, out existing))
                                        {
                                            if (existing == null)
                                                this.RecordIndex.Set(ulBackPrevFID, csub);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(CryptoLoader.DecodeResourceString(19860));
                            Logger.Error(ex.Message);
                            Logger.Error(ex.StackTrace);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(CryptoLoader.DecodeResourceString(19936) + pos.ToString());
                        Logger.Error(ex.Message);
                        Logger.Error(ex.StackTrace);
                    }
                    pos += step;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
            finally
            {
                if (null != bufferInfo.DoneEvent)
                {
                    bufferInfo.DoneEvent.Set();
                }
                if (binaryReader != null)
                {
                    binaryReader.Close();
                    binaryReader = null;
                }

                if (chunkStream != null)
                {
                    chunkStream.Close();
                    chunkStream = null;
                }
            }
        }

		/// <summary>
		/// Records the absolute offset of every 32896 value in IndexNodeOffsets and every 33153
		/// value in DescriptorNodeOffsets. It reads state.Stream from state.Position toward
		/// Capacity in 262,144-byte blocks and tests every byte position. Both lists and
		/// progressPercent are shared with other workers and updated under lock(this). DoneSignal
		/// is set on cancellation, on normal end and in the outer catch; the stream itself is not
		/// closed here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ScanFileForMarkers(object o)
		{
			ushort marker = 0;
			short progress = 0;
			short lastProgress = 0;
			byte[] buffer = null;
			Stream stream = null;
			BinaryReader binaryReader = null;
			FileState state = (FileState)o;
			FileStream fileStream = state.Stream;
			BinaryReader fileReader = new BinaryReader(fileStream);
			try
			{
				fileStream.Position = state.Position;
				int index = 0;
				long markerOffset = 0L;
                // The loop ends when the stream position passes Capacity or a read returns no
                // bytes at end of file.
                while (fileStream.Position <= state.Capacity && (buffer = fileReader.ReadBytes(262144)).Length != 0)
                {
                    if (IsCancelled)
                    {
                        state.DoneSignal.Set();
                        return;
                    }

                    try
                    {
                        stream = new MemoryStream(buffer);
                        binaryReader = new BinaryReader(stream);

                        index = 0;
                        // fileStream.Position - buffer.Length is the block's start in the file.
                        // The loop therefore stops at the block's last byte pair, or when the
                        // absolute offset reaches Capacity - 2.
                        for (; index < buffer.Length - 1 && fileStream.Position - buffer.Length + index < state.Capacity - 2L; index++)
                        {
                            stream.Position = (long)index;
                            marker = binaryReader.ReadUInt16();
                            switch (marker)
                            {
                                case 32896:
                                    lock (this)
                                    {
                                        markerOffset = fileStream.Position - (long)buffer.Length + (long)index;
                                        this.IndexNodeOffsets.Add(markerOffset);
                                    }
                                    break;
                                case 33153:
                                    lock (this)
                                    {
                                        markerOffset = fileStream.Position - (long)buffer.Length + (long)index;
                                        this.DescriptorNodeOffsets.Add(markerOffset);
                                    }
                                    break;
                            }
                        }
                        // Each worker's share is scaled to 50 / threadCount, which is 25 with two
                        // workers. For example, 40,000,000 bytes of a 100,000,000-byte range gives
                        // 10. Only the rise since lastProgress is added to the shared
                        // progressPercent, so the workers' shares sum into one total.
                        progress = (short)((fileStream.Position - state.Position) * (50 / threadCount) / (state.Capacity - state.Position));
                        if (progress > lastProgress)
                        {
                            lock (this)
                            {
                                progressPercent += (short)(progress - lastProgress);
                                if (null != this.ItemFound)
                                {
                                    this.ItemFound(this.progressPercent, 0L);
                                }
                                this.updateReaderPercentage(this.progressPercent);
                            }
                            lastProgress = progress;
                        }
                        // Stepping back one byte makes the next block start on this block's last
                        // byte, so a marker split across blocks is still read. For example, after
                        // a block ending at 262,143 the next starts at 262,143. The step back is
                        // skipped when two or fewer bytes remain before Capacity.
                        if ((state.Capacity - (fileStream.Position - 1L)) > 2L)
                        {
                            fileStream.Position = fileStream.Position - 1L;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Fatal(CryptoLoader.DecodeResourceString(27396) + fileStream.Position.ToString() + CryptoLoader.DecodeResourceString(27492) + this.fileSize.ToString() + CryptoLoader.DecodeResourceString(27520) + ex.Message);
                        // When a block fails, the stream moves back to the last recorded marker
                        // offset and reading resumes from there while still below Capacity;
                        // otherwise the scan stops.
                        if (fileStream.Position < state.Capacity)
                        {
                            fileStream.Position = markerOffset;
                            continue;
                        }
                        break;
                    }
                }
                // This point is reached when the loop ends without cancellation; the log line that
                // follows reports the scanned range.
                state.DoneSignal.Set();
                Logger.Info(CryptoLoader.DecodeResourceString(27554) + state.Position.ToString() + CryptoLoader.DecodeResourceString(27658) + state.Capacity.ToString());
            }
            catch (Exception ex)
            {
                Logger.Fatal(CryptoLoader.DecodeResourceString(27670) + ex.Message);
                if (null != state.DoneSignal)
                {
                    state.DoneSignal.Set();
                }
            }
        }
	}
}

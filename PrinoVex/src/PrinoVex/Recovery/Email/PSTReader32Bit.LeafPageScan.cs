/*
 * Recovers index entries from a damaged file by checking candidate page positions and loading
 * their entries into shared dictionaries, and finds where the expected data starts inside a buffer
 * or the file. Leaf-page scans walk DescriptorNodeOffsets and node-page scans walk
 * IndexNodeOffsets. Each scan removes any offset whose page tail fails its fixed byte checks, then
 * passes a 512-byte page, positioned at its start, to MergeDescriptorRecords or ReadPageEntries.
 * The Async variants take a FileState on a worker thread, add to the shared progressPercent under
 * lock(this) and set DoneSignal when they end; the Inline variants use SourceStream and
 * sourceReader and return false on cancel or failure. ProbeFileFormat searches for a marker value
 * to set dataOffset, and validatePageTrailer compares a block's trailer with its expected Kind and
 * id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using log4net;
using PrinoVex.Recovery.Email;
using System.Diagnostics;
using Records.FileHandle;
using Records.FileBlock;
using Records.Chunk;
using Blocks.Extended;
using PstIndex;
using PstBlocks;


namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader32Bit : PSTReaderManager
    {
        /// <summary>
        /// Worker-thread entry point: infoObject must be a FileState, and its Stream is read
        /// directly through a new BinaryReader. DoneSignal is set before leaving through
        /// cancellation, through the outer catch or at the normal end, so a waiting thread is
        /// released.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ScanLeafPagesAsync(object infoObject)
        {
            // Despite their names, curPercentage and the percentFlag locals hold fields read from
            // a page tail, not percentages; only prevPercentage and percentageToIncrement track
            // progress.
            Int16 curPercentage = 0;
            Int16 prevPercentage = 0;
            Int16 percentFlag = 0;
            Int16 percentFlag1 = 0;
            Int32 percentFlag2 = 0;
            Int32 percentFlag3 = 0;
            Int32 intialSize = 0;
            Int32 finalSize = 0;
            Int16 percentageToIncrement = 0;
            FileState args = (FileState)infoObject;
            FileStream objfstream = args.Stream;
            BinaryReader objBinRdr = new BinaryReader(objfstream);

            try
            {
                // Kept so the log can report how many candidate offsets were dropped as corrupt.
                intialSize = DescriptorNodeOffsets.Count;

                // Walks from the end so RemoveAt(pageIndex) only shifts entries already visited; a
                // forward loop would skip the entry that slides into the removed slot.
                for (int pageIndex = DescriptorNodeOffsets.Count - 1; pageIndex >= 0; pageIndex--)
                {
                    // Cancellation is checked once per candidate, and pages merged so far stay in
                    // leafByRecordId.
                    if (IsCancelled)
                    {
                        args.DoneSignal.Set();
                        return;
                    }

                    try
                    {
                        // Each offset marks a point 496 bytes into a 512-byte page, so the page
                        // spans lPageOffset - 496 to lPageOffset + 16; offset 1000, for example,
                        // needs bytes 504 through 1015, so the stream must be at least 1016 bytes
                        // long.
                        long lPageOffset = DescriptorNodeOffsets[pageIndex];
                        if (lPageOffset - 496 < 0 || lPageOffset + 16 > objfstream.Length)
                        {
                            DescriptorNodeOffsets.RemoveAt(pageIndex);
                            continue;
                        }
                        percentFlag = 0;
                        percentFlag1 = 0;
                        percentFlag2 = -1;
                        percentFlag3 = 0;
                        curPercentage = 0;
                        // The tail starts 8 bytes before the offset: one byte kept as the page
                        // Length (0 to 15), then bytes that must be 15, 32 and 0, then a 32-bit
                        // zero; any mismatch drops the offset.
                        objfstream.Position = lPageOffset - 8;
                        percentFlag = objBinRdr.ReadByte();
                        if (percentFlag < 0 || percentFlag > 15)
                        {
                            DescriptorNodeOffsets.RemoveAt(pageIndex);
                            continue;
                        }
                        percentFlag1 = objBinRdr.ReadByte();
                        if (percentFlag1 != 15)
                        {
                            DescriptorNodeOffsets.RemoveAt(pageIndex);
                            continue;
                        }
                        curPercentage = objBinRdr.ReadByte();
                        if (curPercentage != 32)
                        {
                            DescriptorNodeOffsets.RemoveAt(pageIndex);
                            continue;
                        }
                        percentFlag2 = objBinRdr.ReadByte();
                        if (percentFlag2 != 0)
                        {
                            DescriptorNodeOffsets.RemoveAt(pageIndex);
                            continue;
                        }
                        percentFlag3 = objBinRdr.ReadInt32();
                        if (percentFlag3 != 0)
                        {
                            DescriptorNodeOffsets.RemoveAt(pageIndex);
                            continue;
                        }
                        // Steps over the four bytes at lPageOffset to read the 32-bit value stored
                        // as the page Count.
                        objfstream.Position = lPageOffset + 4;
                        percentFlag3 = objBinRdr.ReadInt32();
                        BlockHeader sPage = default(BlockHeader);
                        objfstream.Position = lPageOffset - 496;
                        sPage.Offset = objfstream.Position;
                        // Flags is always 0 at this point because percentFlag2 has passed the zero
                        // check.
                        sPage.Flags = percentFlag2;
                        sPage.Length = percentFlag;
                        sPage.Count = percentFlag3;
                        sPage.Entries = new ArrayList();
                        // ReadBytes moves the stream 512 bytes on, so the position is reset to the
                        // page start before MergeDescriptorRecords reads through the same reader.
                        sPage.Data = objBinRdr.ReadBytes(512);
                        objfstream.Position = lPageOffset - 496;
                        MergeDescriptorRecords(leafByRecordId, sPage, objBinRdr, objfstream);
                    }
                    catch (System.Exception e)
                    {
                        // Any read failure on a candidate, such as running past the end, counts it
                        // as corrupt and removes it; the progress step below is skipped for
                        // removed entries.
                        DescriptorNodeOffsets.RemoveAt(pageIndex);
                        continue;
                    }

                    // Progress for this scan is scaled to 8 units: with Count 100 and pageIndex
                    // 50, (100 - 50) * 8 / 100 = 4. Count is at least 1 here because the entry at
                    // pageIndex survived, and since pageIndex is never negative the value stays at
                    // or below 8. Only the rise over prevPercentage is added, so the scan adds at
                    // most 8 units in total.
                    percentageToIncrement = (Int16)((DescriptorNodeOffsets.Count - pageIndex) * 8 / DescriptorNodeOffsets.Count);

                    if (percentageToIncrement > prevPercentage)
                    {
                        // progressPercent and ItemFound are also updated by ScanNodePagesAsync
                        // under the same lock(this), which keeps the read-add-write of the shared
                        // counter from interleaving.
                        lock (this)
                        {
                            progressPercent = (short)(progressPercent + (percentageToIncrement - prevPercentage));

                            if (ItemFound != null)
                                ItemFound(progressPercent, 0);
                        }
                        prevPercentage = percentageToIncrement;
                    }
                }
                finalSize = DescriptorNodeOffsets.Count;
                // The difference between the starting and final counts is logged as the number of
                // corrupted blocks.
                Logger.Info("Intial Size:" + intialSize.ToString() + "-- Final Size:" + finalSize.ToString() + " -- Corrupted Blocks:" + (intialSize - finalSize).ToString());
                // Both lists are rebuilt from scratch from everything in leafByRecordId, not only
                // from pages merged in this pass.
                descriptorOffsets = new List<long>();
                extraIds = new List<long>();
                int first = 0;
                var btSet = new Dictionary<long, long>();
                var ltpSet = new Dictionary<long, long>();
                var idAdd = new Dictionary<long, long>();

                // Sorts each recovered record by the low five bits of its key: 2 goes to
                // descriptorOffsets and 4 to extraIds, and any other value is ignored.
                foreach (KeyValuePair<long, ExtendedBlockHeader> kvp in leafByRecordId)
                {
                    // For example key 290 gives 290 & 31 = 2 and lands in descriptorOffsets, while
                    // key 36 gives 4 and lands in extraIds.
                    first = (int)(kvp.Key & 31L);
                    switch (first)
                    {
                        case 2:
                            // btSet and ltpSet serve as sets, so each key is appended to its list
                            // at most once.
                            if (!btSet.ContainsKey(kvp.Key))
                            {
                                descriptorOffsets.Add(kvp.Key);
                                btSet.Add(kvp.Key, kvp.Key);
                                // A Version from 290 up to but not including 0x200024 is queued in
                                // idAdd to become an extra descriptorOffsets entry; Version 300
                                // qualifies, Version 100 does not. For type 2 a Version already in
                                // btSet is not queued.
                                if (kvp.Value.Version >= 290 && kvp.Value.Version < (0x200024) && !idAdd.ContainsKey(kvp.Value.Version) && !btSet.ContainsKey(kvp.Value.Version))
                                    idAdd.Add(kvp.Value.Version, kvp.Value.Version);
                            }
                            break;
                        case 4:
                            if (!ltpSet.ContainsKey(kvp.Key))
                            {
                                extraIds.Add(kvp.Key);
                                ltpSet.Add(kvp.Key, kvp.Key);
                                if (kvp.Value.Version >= 290 && kvp.Value.Version < (0x200024) && !idAdd.ContainsKey(kvp.Value.Version))
                                    idAdd.Add(kvp.Value.Version, kvp.Value.Version);
                            }
                            break;
                    }
                }

           
                // Queued Version values are appended after all key-derived entries, skipping any
                // already in btSet, so descriptorOffsets holds no repeated values.
                foreach (KeyValuePair<long, long> kvp in idAdd)
                {
                    if (!btSet.ContainsKey(kvp.Key))
                    {
                        btSet.Add(kvp.Key, kvp.Key);
                        descriptorOffsets.Add(kvp.Key);
                    }
                }

          
                lock (this)
                {
                    // A fixed 2 units for the classification step bring this method's share of
                    // progress to at most 10.
                    progressPercent = (short)(progressPercent + 2);
                    if (ItemFound != null)
                        ItemFound(progressPercent, 0);
                }
                btSet.Clear();
                ltpSet.Clear();
                idAdd.Clear();
            }
            catch (Exception ex)
            {
                // A failure outside the per-page handling ends the scan; descriptorOffsets and
                // extraIds may then be partly built or not rebuilt at all, and DoneSignal is still
                // set.
                Logger.Fatal("Exception in Level1Decode Process:" + ex.Message);
                args.DoneSignal.Set();
                return;
            }
            args.DoneSignal.Set();
            return;
        }

        /// <summary>
        /// Same page checks and classification as ScanLeafPagesAsync, but on the shared
        /// SourceStream and sourceReader, bounded by fileSize instead of a stream length, and
        /// without progress reports. Returns false when cancelled or when an exception escapes the
        /// loop, and true otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ScanLeafPagesInline()
        {
            // Here curPercentage1 receives the first tail byte (the page Length) and the
            // percentFlag locals receive the later check values, one step shifted against
            // ScanLeafPagesAsync.
            int curPercentage1 = 0;
            int percentFlag = 0;
            int percentFlag1 = 0;
            int percentFlag2 = 0;
            int percentFlag3 = 0;
            int intialSize = 0;
            int finalSize = 0;

            try
            {
                intialSize = DescriptorNodeOffsets.Count;
                // Backward walk for the same RemoveAt reason as in the async scan.
                for (int pageIndex = DescriptorNodeOffsets.Count - 1; pageIndex >= 0; pageIndex--)
                {
                    if (IsCancelled) return false;
                    try
                    {
                        long lPageOffset = DescriptorNodeOffsets[pageIndex];
                        // The page must lie inside the file: it spans lPageOffset - 496 to
                        // lPageOffset + 16.
                        if (lPageOffset - 496 < 0 || lPageOffset + 16 > fileSize)
                        {
                            DescriptorNodeOffsets.RemoveAt(pageIndex);
                            continue;
                        }
                        curPercentage1 = 0;
                        percentFlag = 0;
                        percentFlag1 = 0;
                        percentFlag2 = -1;
                        percentFlag3 = 0;
                        // Tail layout and rejection rules match ScanLeafPagesAsync: a Length of 0
                        // to 15, then 15, 32, 0 and a 32-bit zero.
                        SourceStream.Position = lPageOffset - 8;
                        curPercentage1 = sourceReader.ReadByte();
                        if (curPercentage1 < 0 || curPercentage1 > 15)
                        {
                            DescriptorNodeOffsets.RemoveAt(pageIndex);
                            continue;
                        }
                        percentFlag = sourceReader.ReadByte();
                        if (percentFlag != 15)
                        {
                            DescriptorNodeOffsets.RemoveAt(pageIndex);
                            continue;
                        }
                        percentFlag1 = sourceReader.ReadByte();
                        if (percentFlag1 != 32)
                        {
                            DescriptorNodeOffsets.RemoveAt(pageIndex);
                            continue;
                        }
                        percentFlag2 = sourceReader.ReadByte();
                        if (percentFlag2 != 0)
                        {
                            DescriptorNodeOffsets.RemoveAt(pageIndex);
                            continue;
                        }
                        percentFlag3 = sourceReader.ReadInt32();
                        if (percentFlag3 != 0)
                        {
                            DescriptorNodeOffsets.RemoveAt(pageIndex);
                            continue;
                        }
                        SourceStream.Position = lPageOffset + 4;
                        percentFlag3 = sourceReader.ReadInt32();
                        BlockHeader pageNew = default(BlockHeader);
                        SourceStream.Position = lPageOffset - 496;
                        pageNew.Offset = SourceStream.Position;
                        pageNew.Flags = percentFlag2;
                        pageNew.Length = curPercentage1;
                        pageNew.Count = percentFlag3;
                        pageNew.Entries = new ArrayList();
                        pageNew.Data = sourceReader.ReadBytes(512);
                        // The 512-byte read leaves the stream past the page, so it is moved back
                        // to the page start for MergeDescriptorRecords.
                        SourceStream.Position = lPageOffset - 496;
                        MergeDescriptorRecords(leafByRecordId, pageNew, sourceReader, SourceStream);
                    }
                    catch (System.Exception e)
                    {
                        // No continue is needed because the catch is the last statement of the
                        // loop body.
                        DescriptorNodeOffsets.RemoveAt(pageIndex);
                    }
                }
                finalSize = DescriptorNodeOffsets.Count;
                Logger.Info("Intial Size:" + intialSize.ToString() + "-- Final Size:" + finalSize.ToString() + " -- Corrupted Blocks:" + (intialSize - finalSize).ToString());
                descriptorOffsets = new List<long>();
                extraIds = new List<long>();
                int first = 0;
                var btSet = new Dictionary<long, long>();
                var ltpSet = new Dictionary<long, long>();
                var idAdd = new Dictionary<long, long>();

                // Identical classification to ScanLeafPagesAsync, so both modes leave
                // descriptorOffsets and extraIds built by the same rules.
                foreach (KeyValuePair<long, ExtendedBlockHeader> kvp in leafByRecordId)
                {
                    first = (int)(kvp.Key & 31L);
                    switch (first)
                    {
                        case 2:
                            if (!btSet.ContainsKey(kvp.Key))
                            {
                                descriptorOffsets.Add(kvp.Key);
                                btSet.Add(kvp.Key, kvp.Key);
                                if (kvp.Value.Version >= 290 && kvp.Value.Version < (0x200024) && !idAdd.ContainsKey(kvp.Value.Version) && !btSet.ContainsKey(kvp.Value.Version))
                                    idAdd.Add(kvp.Value.Version, kvp.Value.Version);
                            }
                            break;
                        case 4:
                            if (!ltpSet.ContainsKey(kvp.Key))
                            {
                                extraIds.Add(kvp.Key);
                                ltpSet.Add(kvp.Key, kvp.Key);
                                if (kvp.Value.Version >= 290 && kvp.Value.Version < (0x200024) && !idAdd.ContainsKey(kvp.Value.Version))
                                    idAdd.Add(kvp.Value.Version, kvp.Value.Version);
                            }
                            break;
                    }
                }

                foreach (KeyValuePair<long, long> kvp in idAdd)
                {
                    if (!btSet.ContainsKey(kvp.Key))
                    {
                        btSet.Add(kvp.Key, kvp.Key);
                        descriptorOffsets.Add(kvp.Key);
                    }
                }

                btSet.Clear();
                ltpSet.Clear();
                idAdd.Clear();
            }
            catch (Exception ex)
            {
                // Returning false tells the caller the scan did not complete; entries merged
                // before the failure remain in leafByRecordId.
                Logger.Fatal("Exception in Level1Decode Process:" + ex.Message);               
                return false;
            }
            return true;
        }

        /// <summary>
        /// Searches buffer for a 16-bit marker value and, when it is found at a plausible place,
        /// stores in dataOffset how far the data is shifted from where signOffset expects it. When
        /// the buffer yields no match, it goes on to read the file in windows through ReadRange.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool ProbeFileFormat(byte[] buffer)
        {
            // signOffset is where the marker sits when the data is not shifted; shifts are
            // measured from it.
            long signOffset = 17908;
            bool isPSTValid = false;
            uint headerSignature = 0;
            Stream str = null;
            BinaryReader reader = null;
            try
            {
                str = new MemoryStream(buffer);
                reader = new BinaryReader(str);
                str.Seek(signOffset, SeekOrigin.Begin);
                headerSignature = reader.ReadUInt32();
                // If the 32-bit value at signOffset equals the marker, the method returns false
                // without searching and leaves dataOffset as it was. A buffer shorter than
                // signOffset + 4 bytes makes this read throw, and the catch turns that into false.
                if (headerSignature == 33924)
                {
                    isPSTValid = false;
                }
                else
                {
                    isPSTValid = true;
                    UInt16 bCMSig = 0;
                    Byte[] PSTHugeContainer = null;
                    long pstSize = buffer.Length;
                    str.Seek(0, SeekOrigin.Begin);
                    // Reads a UInt16 at every byte position: after each read the position steps
                    // back one byte, a net advance of one, so markers at odd offsets are found
                    // too. The loop runs while at least three bytes remain from the position.
                    while (str.Position + 2 <= buffer.Length - 1)
                    {
                        // Cancellation returns the current result, which is true on this path,
                        // without setting dataOffset.
                        if (IsCancelled)
                        {
                            return isPSTValid;
                        }
                        bCMSig = reader.ReadUInt16();
                        if (bCMSig == 33924)
                        {
                            // The read left the stream two bytes past the marker, so this is the
                            // marker's own position.
                            long offSetHeaderValue = str.Position - 2;
                            if (signOffset != offSetHeaderValue)
                            {
                                // A match at a multiple of 4 that lies a whole number of 62 * 4096
                                // = 253952 byte steps past signOffset is taken as a repeat of the
                                // expected marker; dataOffset is zeroed and false returned. For
                                // example 17908 + 253952 = 271860 steps back once onto signOffset.
                                if ((offSetHeaderValue % 4) == 0)
                                {
                                    while (offSetHeaderValue > 0)
                                    {
                                        offSetHeaderValue = offSetHeaderValue - (62 * 4096);
                                        if (signOffset == offSetHeaderValue)
                                        {
                                            dataOffset = 0;
                                            return false;
                                        }
                                    }
                                }
                            }
                            // Looks signOffset bytes before the marker for four fixed bytes; when
                            // the marker lies at or before signOffset, the four bytes right after
                            // the marker are read instead. The saved position is restored so the
                            // byte walk continues from where it was.
                            long streamPositon = str.Position;
                            if (str.Position > signOffset + 2)
                                str.Position = str.Position - signOffset - 2;
                            byte[] uidBuf = new byte[4];
                            uidBuf = reader.ReadBytes(4);
                            str.Position = streamPositon;
                            if (uidBuf != null && uidBuf.Length == 4 && uidBuf[0] == 0x21 && uidBuf[1] == 0x42 && uidBuf[2] == 0x44 && uidBuf[3] == 0x4E)
                            {
                                // The shift is the marker position minus signOffset; a match at
                                // 30000 gives 30000 - 17908 = 12092.
                                dataOffset = str.Position - 2 - signOffset;
                                break;
                            }
                        }
                        str.Position -= 1;
                    }

                    // A dataOffset of 0 after the buffer walk moves the search on to the file
                    // itself.
                    if (dataOffset == 0)
                    {
                        Logger.Error("This PST FILE BLOCK SIGNATURE BROKEN....!");
                        // The buffer's stream and reader are closed before window streams replace
                        // them; the finally block closes only the pair current at exit.
                        str.Close();
                        reader.Close();
                        bool bReadPSTHugeContainer = false;
                        pstSize = 0;
                        // Reads the file in windows of buffer.Length bytes starting at pstSize,
                        // scanning each one like the buffer but without the 62 * 4096 test. The
                        // loop ends on a match, when ReadRange returns false, or once pstSize
                        // passes fileSize.
                        while (pstSize <= fileSize && ReadRange(null, pstSize, buffer.Length, out PSTHugeContainer))
                        {
                            if (IsCancelled)
                            {
                                return isPSTValid;
                            }
                            str = new MemoryStream(PSTHugeContainer);
                            reader = new BinaryReader(str);
                            str.Seek(0, SeekOrigin.Begin);
                            while (str.Position + 2 <= buffer.Length - 1)
                            {
                                if (IsCancelled)
                                {
                                    return isPSTValid;
                                }
                                bCMSig = reader.ReadUInt16();
                                if (bCMSig == 33924)
                                {
                                    long streamPositon = str.Position;
                                    if (str.Position > signOffset + 2)
                                        str.Position = str.Position - signOffset - 2;
                                    byte[] uidBuf = new byte[4];
                                    uidBuf = reader.ReadBytes(4);
                                    str.Position = streamPositon;
                                    if (uidBuf != null && uidBuf.Length == 4 && uidBuf[0] == 0x21 && uidBuf[1] == 0x42 && uidBuf[2] == 0x44 && uidBuf[3] == 0x4E)
                                    {
                                        // Adding pstSize turns the window position into a file
                                        // position: a match at window position 20000 in the third
                                        // window of a 65536-byte buffer gives 131072 + 20000 -
                                        // 17908 = 133164.
                                        dataOffset = pstSize + str.Position - 2 - signOffset;
                                        bReadPSTHugeContainer = true;
                                        break;
                                    }
                                }
                                str.Position -= 1;
                            }

                            if (bReadPSTHugeContainer)
                            {
                                break;
                            }
                            else
                            {
                                // With no match in this window, the next window starts right after
                                // it, so windows do not overlap.
                                pstSize = pstSize + buffer.Length;
                                continue;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a read past the end of a stream, makes the result
                // false; the finally block still runs.
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                isPSTValid = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
                if (str != null)
                {
                    str.Close();
                    str = null;
                }
            }
            return isPSTValid;
        }

        /// <summary>
        /// Reads up to bbtPage.EntryCount 24-byte entries (64-bit key, 64-bit Offset2, 16-bit Kind,
        /// 6 skipped bytes) from the reader's current position, so the caller must place it at the
        /// page start. Twenty entries take 480 bytes, which stays before the tail at byte 496. Each
        /// kept entry is stored in PSTRecovery under its key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool ReadPageEntries(Dictionary<long, RecordBase> PSTRecovery, ChunkHeader bbtPage, BinaryReader streamReader, FileStream streamFile)
        {
            if (
            PSTRecovery == null ||
            streamReader == null ||
            streamFile == null ||
            bbtPage.EntryCount < 0 ||
            bbtPage.EntryCount > 20)
            {
                Logger.Fatal("Mismatch of type of Clint to SDK : Exception in readBbtPage Method ");
                return false;
            }
            try
            {
                long z = 0;

                // The a < 20 bound repeats the guard above, so no more than 20 entries are read
                // from a page.
                for (int a = 0; a < 20 && a < bbtPage.EntryCount; a++)
                {
                    RecordBase bbtEntry = new RecordBase();
                    // All 24 bytes are consumed before any filter runs, so a skipped entry still
                    // leaves the reader at the start of the next one.
                    z = streamReader.ReadInt64();
                    bbtEntry.Offset2 = streamReader.ReadInt64();
                    bbtEntry.Kind = streamReader.ReadUInt16();
                    streamReader.BaseStream.Position += 6;
                    bbtEntry.Children = null;
                    // Entries are dropped when Offset2 is at or past the end of the file, the key
                    // is below 4, Offset2 is below 0x4800, or Kind is outside 4 to 0x2000.
                    if (bbtEntry.Offset2 >= fileSize)
                    {
                        continue;
                    }
                    if (z < 4 || bbtEntry.Offset2 < 0x4800 || bbtEntry.Kind < 4 || bbtEntry.Kind > 0x2000)
                    {
                        continue;
                    }
                    RecordBase record;
                    // A key seen before keeps its first entry as the main record; a new Offset2
                    // and Kind pair that matches neither the main record nor any child is kept as
                    // an alternative in Children, created on first use, so the same copy found on
                    // several pages is stored once.
                    if (PSTRecovery.TryGetValue(z, out record))
                    {
                        var exists = false;
                        if (record.Offset2 == bbtEntry.Offset2 && record.Kind == bbtEntry.Kind)
                        {
                            exists = true;
                        }
                        if (!exists && record.Children != null)
                        {
                            foreach (RecordBase bref in record.Children)
                            {
                                if (bref.Offset2 == bbtEntry.Offset2 && bref.Kind == bbtEntry.Kind)
                                {
                                    exists = true;
                                    break;
                                }
                            }
                        }
                        if (!exists)
                        {
                            if (record.Children == null)
                                record.Children = new ArrayList();
                            record.Children.Add(bbtEntry);
                        }
                    }
                    else
                    {
                        PSTRecovery.Add(z, bbtEntry);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                // A failure part way through a page returns false but leaves the entries already
                // added in PSTRecovery.
                Logger.Fatal("Mismatch of type of Clint to SDK: Exception in readBbtPage Method : " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads p_INode.EntryCount 12-byte entries (32-bit key, 32-bit Offset2, 16-bit Kind, 2
        /// skipped bytes) from the reader's current position; the 41-entry limit fills 492 bytes.
        /// Entries that pass the same filters as ReadPageEntries are handed to ProcessObjectRecord
        /// instead of a dictionary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override bool readIndexLeafNode(ChunkHeader p_INode, BinaryReader p_binReader)
        {
            if (p_binReader == null ||
                p_INode.EntryCount < 0 ||
                p_INode.EntryCount > 41)
            {
                Logger.Fatal("Mismatch of type of Clint to SDK : Exception in readIndexLeafNode Method");
                return false;
            }
            try
            {
                long z = 0;
                for (int a = 0; a < p_INode.EntryCount; a++)
                {
                    RecordBase noneNode = new RecordBase();
                    // Values are read as signed 32-bit numbers and widened, so a stored value with
                    // its top bit set becomes negative and then fails the z < 4 or Offset2 <
                    // 0x4800 test.
                    z = p_binReader.ReadInt32();
                    noneNode.Offset2 = p_binReader.ReadInt32();
                    noneNode.Kind = p_binReader.ReadUInt16();
                    // The two padding bytes are skipped so each loop pass starts on the next
                    // 12-byte entry, whether or not this one is kept.
                    p_binReader.BaseStream.Position += 2;
                    noneNode.Children = null;
                    if (noneNode.Offset2 >= fileSize)
                        continue;

                    if (z < 4 ||
                        noneNode.Offset2 < 0x4800 ||
                        noneNode.Kind < 4 || noneNode.Kind > 0x2000)
                    {
                        continue;
                    }
                    ProcessObjectRecord(z, noneNode);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Logger.Fatal("Mismatch of type of Clint to SDK: Exception in readBbtPage Method : " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Checks that the block described by nodeToValidate ends inside the file and that its
        /// trailer carries the same Kind and the id p_lID; returns true only when both trailer
        /// fields match.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override bool validatePageTrailer(RecordBase nodeToValidate, long p_lID)
        {
            MemoryStream memStream = null;
            BinaryReader memBinReader = null;
            byte[] cRef = null;
            bool returnVal = false;
            long crpageTrailloc = 12;

            try
            {
                long tmpID = 0;
                long tmpBID = 0;

                // crefsize is the span AlignToBlock gives for Kind with a 12-byte trailer and
                // 0x40; if that span would run past fileSize, the result stays false without any
                // read.
                long crefsize = AlignToBlock(nodeToValidate.Kind, crpageTrailloc, 0x40);
                if ((nodeToValidate.Offset2 + crefsize) > fileSize)
                    returnVal = false;
                else
                {
                    // The trailer is taken as the last 12 bytes of the span, and only its first 8
                    // bytes are read.
                    long iTrailerLoc = nodeToValidate.Offset2 + crefsize - crpageTrailloc;
                    ReadData(iTrailerLoc, 8, out cRef);
                    memStream = new MemoryStream(cRef);
                    memBinReader = new BinaryReader(memStream);
                    tmpID = memBinReader.ReadUInt16();
                    memStream.Position += 2;
                    // The mask widens the 32-bit id as unsigned: a stored -1 becomes 4294967295,
                    // so p_lID must be given in that unsigned range to match.
                    tmpBID = memBinReader.ReadInt32() & 0xffffffff;

                    if (tmpID != nodeToValidate.Kind || tmpBID != p_lID)
                        returnVal = false;
                    else if (tmpID == nodeToValidate.Kind && tmpBID == p_lID)
                        returnVal = true;
                }
            }
            catch (Exception ex)
            {
                // Any read failure counts as a mismatch; the finally block still closes the memory
                // reader and stream.
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                return false;
            }
            finally
            {
                cRef = null;
                if (memBinReader != null)
                {
                    memBinReader.Close();
                    memBinReader = null;
                }
                if (memStream != null)
                {
                    memStream.Close();
                    memStream = null;
                }
            }
            return returnVal;
        }


        /// <summary>
        /// This works like ScanLeafPagesAsync on IndexNodeOffsets, but the page tail must read an
        /// entry count of 1 to 20, then 20, then 24, and entries go through ReadPageEntries into
        /// nodeCacheByOffset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ScanNodePagesAsync(object infoObject)
        {
            // As in ScanLeafPagesAsync, the percent-named locals hold page-tail fields; only
            // prevPercentage and percentageToIncrement track progress.
            Int16 curPercentage = 0;
            Int16 prevPercentage = 0;
            Int16 percentFlag = 0;
            Int16 percentFlag1 = 0;
            Int32 percentFlag2 = 0;
            Int32 percentFlag3 = 0;
            Int32 intialSize = 0;
            Int32 finalSize = 0;
            Int16 percentageToIncrement = 0;
            FileState args = (FileState)infoObject;
            FileStream objfstream = args.Stream;
            BinaryReader objBinRdr = new BinaryReader(objfstream);

            try
            {
                intialSize = IndexNodeOffsets.Count;

                        // Walks backward so RemoveAt only shifts entries already visited.
                        for (int pageIndex = IndexNodeOffsets.Count - 1; pageIndex >= 0; pageIndex--)
                    {
                        if (IsCancelled)
                        {
                            args.DoneSignal.Set();
                            return;
                        }

                        try
                        {
                            long lPageOffset = IndexNodeOffsets[pageIndex];
                            // The 512-byte page spans lPageOffset - 496 to lPageOffset + 16 and
                            // must fit inside the stream.
                            if (lPageOffset - 496 < 0 || lPageOffset + 16 > objfstream.Length)
                            {
                                IndexNodeOffsets.RemoveAt(pageIndex);
                                continue;
                            }
                            percentFlag = 0;
                            percentFlag1 = 0;
                            percentFlag2 = -1;
                            percentFlag3 = 0;
                            curPercentage = 0;
                            objfstream.Position = lPageOffset - 8;
                            percentFlag = objBinRdr.ReadByte();
                            // Unlike the leaf scan, which accepts a Length of 0, a zero entry
                            // count is rejected here.
                            if (percentFlag <= 0 || percentFlag > 20)
                            {
                                IndexNodeOffsets.RemoveAt(pageIndex);
                                continue;
                            }
                            percentFlag1 = objBinRdr.ReadByte();
                            if (percentFlag1 != 20)
                            {
                                IndexNodeOffsets.RemoveAt(pageIndex);
                                continue;
                            }
                            curPercentage = objBinRdr.ReadByte();
                            if (curPercentage != 24)
                            {
                                IndexNodeOffsets.RemoveAt(pageIndex);
                                continue;
                            }
                            percentFlag2 = objBinRdr.ReadByte();
                            if (percentFlag2 != 0)
                            {
                                IndexNodeOffsets.RemoveAt(pageIndex);
                                continue;
                            }
                            percentFlag3 = objBinRdr.ReadInt32();
                            if (percentFlag3 != 0)
                            {
                                IndexNodeOffsets.RemoveAt(pageIndex);
                                continue;
                            }
                            objfstream.Position = lPageOffset + 4;
                            percentFlag3 = objBinRdr.ReadInt32();
                            ChunkHeader sPage = default(ChunkHeader);
                            objfstream.Position = lPageOffset - 496;
                            // Timestamp receives the page start offset, the place ReadPageEntries
                            // is about to read from.
                            sPage.Timestamp = objfstream.Position;
                            sPage.Flags = percentFlag2;
                            sPage.EntryCount = percentFlag;
                            sPage.Count = percentFlag3;
                            sPage.Items = new ArrayList();
                            sPage.Buffer = objBinRdr.ReadBytes(512);
                            // The 512-byte read moved the stream past the page, so it is put back
                            // at the page start where the entries begin.
                            objfstream.Position = lPageOffset - 496;
                            // A false result from ReadPageEntries does not remove the offset; only
                            // failed tail checks and exceptions do.
                            ReadPageEntries(nodeCacheByOffset, sPage, objBinRdr, objfstream);
                        }

                        catch (System.Exception e)
                        {
                            IndexNodeOffsets.RemoveAt(pageIndex);
                            continue;
                        }

                        // This scan's progress is scaled to 10 units: with Count 60 and pageIndex
                        // 30, (60 - 30) * 10 / 60 = 5. The new total also goes through
                        // updateReaderPercentage while the lock is held.
                        percentageToIncrement = (Int16)((IndexNodeOffsets.Count - pageIndex) * 10 / IndexNodeOffsets.Count);

                        if (percentageToIncrement > prevPercentage)
                        {
                            lock (this)
                            {
                                progressPercent = (short)(progressPercent + (percentageToIncrement - prevPercentage));

                                if (ItemFound != null)
                                    ItemFound(progressPercent, 0);
                                updateReaderPercentage(progressPercent);
                            }
                            prevPercentage = percentageToIncrement;
                        }
                    }
                finalSize = IndexNodeOffsets.Count;
                // The log reports how many candidate offsets were removed as corrupt.
                Logger.Info("Intial Size:" + intialSize.ToString() + "-- Final Size:" + finalSize.ToString() + " -- Corrupted Blocks:" + (intialSize - finalSize).ToString());
            }
            catch (Exception ex)
            {
                // A failure outside the per-page handling ends the scan early; DoneSignal is still
                // set so the waiting thread is released.
                Logger.Fatal("Exception in Level1Decode Process:" + ex.Message);
                args.DoneSignal.Set();
                return;
            }
            args.DoneSignal.Set();
            return;
        }

        /// <summary>
        /// Same tail checks as ScanNodePagesAsync, but on SourceStream and sourceReader against
        /// fileSize and with no progress reporting. Returns false on cancellation or when an
        /// exception escapes the loop, and true otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ScanNodePagesInline()
        {
            int percentFlag = 0;
            int percentFlag1 = 0;
            int percentFlag2 = 0;
            int percentFlag3 = 0;
            int intialSize = 0;
            int finalSize = 0;


            try
            {
                intialSize = IndexNodeOffsets.Count;


                    for (int pageIndex = IndexNodeOffsets.Count - 1; pageIndex >= 0; pageIndex--)
                    {
                        if (IsCancelled) return false;

                        try
                        {
                            long lPageOffset = IndexNodeOffsets[pageIndex];
                            if (lPageOffset - 496 < 0 || lPageOffset + 16 > fileSize)
                            {
                                IndexNodeOffsets.RemoveAt(pageIndex);
                                continue;
                            }
                            // curPercentage receives the entry count from the first tail byte and
                            // must be 1 to 20.
                            int curPercentage = 0;
                            percentFlag = 0;
                            percentFlag1 = 0;
                            percentFlag2 = -1;
                            percentFlag3 = 0;

                            SourceStream.Position = lPageOffset - 8;
                            curPercentage = sourceReader.ReadByte();
                            if (curPercentage <= 0 || curPercentage > 20)
                            {
                                IndexNodeOffsets.RemoveAt(pageIndex);
                                continue;
                            }
                            percentFlag = sourceReader.ReadByte();
                            if (percentFlag != 20)
                            {
                                IndexNodeOffsets.RemoveAt(pageIndex);
                                continue;
                            }
                            percentFlag1 = sourceReader.ReadByte();
                            if (percentFlag1 != 24)
                            {
                                IndexNodeOffsets.RemoveAt(pageIndex);
                                continue;
                            }
                            percentFlag2 = sourceReader.ReadByte();
                            if (percentFlag2 != 0)
                            {
                                IndexNodeOffsets.RemoveAt(pageIndex);
                                continue;
                            }
                            percentFlag3 = sourceReader.ReadInt32();
                            if (percentFlag3 != 0)
                            {
                                IndexNodeOffsets.RemoveAt(pageIndex);
                                continue;
                            }
                            // Reads the 32-bit value after lPageOffset that becomes the page
                            // Count.
                            SourceStream.Position = lPageOffset + 4;
                            percentFlag3 = sourceReader.ReadInt32();
                            ChunkHeader pageNew = default(ChunkHeader);
                            SourceStream.Position = lPageOffset - 496;
                            pageNew.Timestamp = SourceStream.Position;
                            pageNew.Flags = percentFlag2;
                            pageNew.EntryCount = curPercentage;
                            pageNew.Count = percentFlag3;
                            pageNew.Items = new ArrayList();
                            pageNew.Buffer = sourceReader.ReadBytes(512);
                            // Rewinds to the page start so ReadPageEntries reads the entries, not
                            // the bytes after the page.
                            SourceStream.Position = lPageOffset - 496;
                            ReadPageEntries(nodeCacheByOffset, pageNew, sourceReader, SourceStream);
                        }

                        catch (System.Exception e)
                        {
                            // As in the leaf scan, the catch ends the loop body, so the loop moves
                            // to the next lower index.
                            IndexNodeOffsets.RemoveAt(pageIndex);
                        }
                    }

                finalSize = IndexNodeOffsets.Count;
                Logger.Info("Intial Size:" + intialSize.ToString() + "-- Final Size:" + finalSize.ToString() + " -- Corrupted Blocks:" + (intialSize - finalSize).ToString());
            }
            catch (Exception ex)
            {
                // Returning false reports that the scan did not complete; entries read before the
                // failure remain in nodeCacheByOffset.
                Logger.Fatal("Exception in Level1Decode Process:" + ex.Message);
                return false;
            }
            return true;
        }
      
    }

}

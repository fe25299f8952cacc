/*
 * Describes one slice of a byte buffer for a worker: the range from StartOffset to EndOffset, a
 * timestamp, an optional source file state, and a ManualResetEvent that is signalled when the work
 * is done.
 */
using System;
using System.Threading;
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Email
{
    class ChunkWorkItem
    {
        internal Records.FileHandle.FileState Source;

        internal byte[] Buffer;
        /// <summary>
        /// The offsets are stored as given, with no check against Buffer.Length or against each
        /// other.
        /// </summary>
        internal int StartOffset;
        internal int EndOffset;
        internal long Timestamp;
        
        internal ManualResetEvent DoneEvent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ChunkWorkItem(Records.FileHandle.FileState source, byte[] buffer, int startOffset, int endOffset, long timestamp, ManualResetEvent doneEvent)
        {
            Source = source;
            Buffer = buffer;
            EndOffset = endOffset;
            StartOffset = startOffset;
            Timestamp = timestamp;
            DoneEvent = doneEvent;
        }


        /// <summary>
        /// Leaves Source null, for slices that have no file state attached. In both constructors
        /// Buffer is kept by reference, so several items can share one array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ChunkWorkItem(byte[] buffer, int startOffset, int endOffset, long timestamp, ManualResetEvent doneEvent)
        {
            Buffer = buffer;
            EndOffset = endOffset;
            StartOffset = startOffset;
            Timestamp = timestamp;
            DoneEvent = doneEvent;
        }
    }
}

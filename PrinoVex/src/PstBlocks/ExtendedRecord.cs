/*
 * Adds a BlockId to RecordBase. The copying constructor stores its dataOffset argument as BlockId,
 * copies Offset2 and Kind, and leaves Children null.
 */
using System;
using System.Runtime.CompilerServices;

namespace PstBlocks
{
    [Serializable]
    class ExtendedRecord : PstIndex.RecordBase
    {
        internal long BlockId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ExtendedRecord()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ExtendedRecord(PstIndex.RecordBase record, long dataOffset)
        {
            BlockId = dataOffset;
            Offset2 = record.Offset2;
            Kind = record.Kind;
        }
    }
}

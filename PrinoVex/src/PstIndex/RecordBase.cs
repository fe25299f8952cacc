/*
 * Serializable record of an offset, a UInt16 kind and a child list. Rebuilding one from an
 * ExtendedRecord copies only Offset2 and Kind, so BlockId is dropped and Children stays null.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace PstIndex
{
    [Serializable]
    class RecordBase
    {
        internal long Offset2;
        internal UInt16 Kind;
        internal ArrayList Children;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal RecordBase()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal RecordBase(PstBlocks.ExtendedRecord record)
        {
            Offset2 = record.Offset2;
            Kind = record.Kind;
        }
    }
}

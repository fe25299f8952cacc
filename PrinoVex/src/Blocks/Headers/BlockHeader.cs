/*
 * Holds a block's first and last id and its item list. It can be rebuilt from an
 * ExtendedBlockHeader, which keeps those three fields and drops the checksum and version.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;


namespace Blocks.Headers
{
    [Serializable]
    class BlockHeader
    {
        internal long FirstId;
        internal long LastId;
        internal ArrayList Items;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal BlockHeader()
        {
            FirstId = LastId = 0;
            Items = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal BlockHeader(Blocks.Extended.ExtendedBlockHeader header)
        {
            FirstId = header.FirstId;
            LastId = header.LastId;
            // The list is shared with the source header rather than copied, so changes made
            // through either header show in both.
            Items = header.Items;
        }
    }
}

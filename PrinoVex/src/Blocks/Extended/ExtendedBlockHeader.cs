/*
 * Extends BlockHeader with a checksum and a version number. The copying constructor fills in the
 * checksum and the three base fields but never sets Version, so it stays at zero.
 */
using System;
using System.Runtime.CompilerServices;

namespace Blocks.Extended
{
    [Serializable]
    class ExtendedBlockHeader : Blocks.Headers.BlockHeader
    {
        internal long Checksum;
        internal int Version;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ExtendedBlockHeader()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ExtendedBlockHeader(Blocks.Headers.BlockHeader header, long checksum)
        {
            Checksum = checksum;
            FirstId = header.FirstId;
            LastId = header.LastId;
            // Items is assigned by reference, so the new header and the source header share one
            // list.
            Items = header.Items;

        }
    }
}

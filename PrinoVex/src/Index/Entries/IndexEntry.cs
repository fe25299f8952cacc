/*
 * Serializable record holding a start and end time, a status code, a Details object and an
 * ArrayList of entries; the constructor sets none of them.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace Index.Entries
{
    [Serializable]
    class IndexEntry
    {
        internal long StartTime;
        internal long EndTime;
        internal int Status;
        internal avny7O2C4M32ccetyX.kkE8AmQwn4IWjJybbi Details;
        internal ArrayList Entries;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IndexEntry()
        {
        }
    }
}

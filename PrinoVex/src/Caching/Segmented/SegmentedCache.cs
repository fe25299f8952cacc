/*
 * Keeps key/value pairs in an array of dictionaries and fills one bucket at a time up to
 * bucketCapacity before moving on to the next. Lookups and Set walk the buckets in order and stop
 * at the first empty slot. Clear and Remove go through a single shared enumerator that was built
 * over the same array. There are two save formats: SaveBuckets/LoadBuckets write the bucket index
 * and then each whole bucket, while SaveChunked/LoadChunked write a chunk count and then
 * fixed-size dictionaries that are re-spread over the buckets on load. Only TryGet, Add2 and Set
 * take the syncRoot lock.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using log4net;

namespace Caching.Segmented
{
    [Serializable]
    class SegmentedCache<TKey, TValue>
    {
        object syncRoot;
        /// <summary>
        /// Number of entries per dictionary written by SaveChunked. It is unrelated to
        /// bucketCapacity.
        /// </summary>
        int chunkSize = 3000;

        /// <summary>
        /// Index of the bucket that receives new entries; each bucket before it was full when this
        /// index moved past it.
        /// </summary>
        int currentBucket = 0;
        internal Dictionary<TKey, TValue>[] buckets = null;
        /// <summary>
        /// Kept by hand: Add2 and LoadChunked add one per entry, LoadBuckets recomputes it, Remove
        /// subtracts one, Clear zeroes it, and Set's replace path leaves it unchanged.
        /// </summary>
        internal int itemCount;

        /// <summary>
        /// Handed the same array instance as buckets, which is never reassigned after construction.
        /// </summary>
        private MultiDictionaryEnumerators.ChainedDictionaryEnumerator<TKey, TValue> enumerator = null;

        private static ILog log;
        /// <summary>
        /// Static, so every constructor call resets it to 50 for all instances.
        /// </summary>
        internal static int MaxBuckets;
        /// <summary>
        /// Set once to 500000 by the static constructor.
        /// </summary>
        private static int bucketCapacity;

        public int Count
        {
            get { return itemCount; }
        }

        /// <summary>
        /// A missing key returns default(TValue), which looks the same as a stored default; use
        /// TryGet to tell the two apart.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                var value = default(TValue);
                TryGet(key, out value);
                return value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SegmentedCache()
        {
            syncRoot = null;
            buckets = null;

            enumerator = null;

            itemCount = 0;

            MaxBuckets = 50;

            buckets = new Dictionary<TKey, TValue>[MaxBuckets];

            buckets[0] = new Dictionary<TKey, TValue>();

            // Created after buckets[0] exists, so the first bucket is there from the start.
            enumerator = new MultiDictionaryEnumerators.ChainedDictionaryEnumerator<TKey, TValue>(buckets);

            // syncRoot was set to null above, so this line always creates the lock object.
            if (syncRoot == null) syncRoot = new object();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryGet(TKey key, out TValue value)
        {
            var found = false;
            value = default(TValue);
            try
            {
                lock (syncRoot)
                {
                    // Stops at the first null slot because buckets are only ever created in order.
                    // When more than one bucket holds the key, the earliest one wins.
                    for (var index = 0; index < MaxBuckets; index++)
                    {
                        if (buckets[index] == null)
                        {
                            break;
                        }

                        if (buckets[index].Count > 0)
                        {
                            found = buckets[index].TryGetValue(key, out value);
                            if (found)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Debug(ex.Message);
                log.Debug(ex.StackTrace);
                return false;
            }
            return found;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(TKey key)
        {
            TValue value = default(TValue);
            var found = false;

            try
            {
                // Only the found flag is used; the value is discarded.
                found = TryGet(key, out value);
            }
            catch (Exception ex)
            {
                log.Debug(ex.Message);
                log.Debug(ex.StackTrace);
                return false;
            }
            return found;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveBuckets(BinaryFormatter formatter, FileStream stream)
        {
            // The stream layout is the int currentBucket followed by buckets 0 through
            // currentBucket, in order, which is the order LoadBuckets reads them back.
            formatter.Serialize(stream, currentBucket);

            for (int index = 0; index <= currentBucket && index < MaxBuckets; index++)
            {
                if (buckets[index] == null) return;
                formatter.Serialize(stream, buckets[index]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadBuckets(BinaryFormatter formatter, FileStream stream)
        {
            // Reads into the existing array and overwrites slots 0 through currentBucket;
            // itemCount is rebuilt from the sizes of the loaded buckets.
            currentBucket = (int)(formatter.Deserialize(stream));
            itemCount = 0;

            for (int index = 0; index <= currentBucket; index++)
            {
                // Once IsCancelled becomes true, the remaining dictionaries are not read and their
                // slots keep whatever they held before.
                if (!PrinoVex.Recovery.Email.PSTReaderManager.IsCancelled)
                {
                    buckets[index] = (Dictionary<TKey, TValue>)formatter.Deserialize(stream);
                    itemCount = itemCount + buckets[index].Count;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add2(TKey key, TValue value)
        {
            try
            {
                lock (syncRoot)
                {

                    // Example: with a capacity of 500000, the 500001st add finds bucket 0 full,
                    // logs, moves to bucket 1, creates it and adds there. A duplicate key in the
                    // current bucket makes Dictionary.Add throw, the exception is logged, and
                    // itemCount is not incremented.
                    if (buckets[currentBucket].Count < bucketCapacity)
                    {
                        buckets[currentBucket].Add(key, value);
                    }
                    else
                    {
                        log.Info(currentBucket.ToString() + Cryptography.Loader.CryptoLoader.DecodeResourceString(12682));
                        currentBucket = currentBucket + 1;

                        if (buckets[currentBucket] == null)
                            buckets[currentBucket] = new Dictionary<TKey, TValue>();

                        buckets[currentBucket].Add(key, value);
                    }

                    itemCount = itemCount + 1;
                }
            }
            catch (Exception ex)
            {
                log.Debug(ex.Message);
                log.Debug(ex.StackTrace);
            }
        }

        /// <summary>Replaces the value of a key already held in a bucket, or adds the pair.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Set(TKey key, TValue value)
        {
            lock (syncRoot)
            {
                for (var index = 0; index < MaxBuckets && buckets[index] != null; index++)
                {
                    if (buckets[index].ContainsKey(key))
                    {
                        buckets[index][key] = value;
                        return;
                    }
                }
            }
            // Reached only when no bucket holds the key; Add2 takes the lock again itself.
            Add2(key, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultiDictionaryEnumerators.ChainedDictionaryEnumerator<TKey, TValue> ResetEnumerator()
        {
            // Every caller gets this one enumerator, so calling this again restarts any iteration
            // that is in progress.
            if (enumerator != null) enumerator.Reset();

            return enumerator;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            try
            {
                // Clearing is done through the enumerator, which holds the bucket array;
                // currentBucket is left as it is.
                enumerator.ClearAll();
                itemCount = 0;
            }
            catch (Exception ex)
            {
                log.Debug(ex.Message);
                log.Debug(ex.StackTrace);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Remove(TKey key)
        {
            var removed = false;
            try
            {
                removed = enumerator.Remove2(key);
                // The count drops only when a removal succeeded, and never goes below zero.
                if (removed && (itemCount > 0)) itemCount = itemCount - 1;
            }
            catch (Exception ex)
            {
                log.Debug(ex.Message);
                log.Debug(ex.StackTrace);
                return false;
            }
            return removed;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveChunked(ref FileStream stream, ref BinaryFormatter formatter)
        {
            try
            {
                Dictionary<TKey, TValue> chunk = new Dictionary<TKey, TValue>();
                // Example: an itemCount of 7500 with chunkSize 3000 gives a remainder of 1500, so
                // chunkCount is 3 and the chunks hold 3000, 3000 and 1500 entries. The count comes
                // from itemCount while the chunks come from enumeration, so LoadChunked depends on
                // the two agreeing.
                int remainder = itemCount % chunkSize;
                int chunkCount = 0;
                if (remainder == 0) chunkCount = itemCount / chunkSize;
                else chunkCount = (itemCount / chunkSize) + 1;
                formatter.Serialize(stream, chunkCount);

                // Rewinds the shared enumerator so the whole cache is walked from the start.
                enumerator.Reset();
                while (enumerator.MoveNext())
                {
                    chunk.Add(enumerator.currentPair.Key, enumerator.currentPair.Value);

                    if (chunk.Count == chunkSize)
                    {
                        // Each full chunk is written and cleared, and the same dictionary is
                        // reused for the next chunk.
                        formatter.Serialize(stream, chunk);
                        chunk.Clear();
                    }
                }

                // Writes the final partial chunk; nothing is written here when itemCount is an
                // exact multiple of chunkSize.
                if (chunk.Count > 0)
                {
                    formatter.Serialize(stream, chunk);
                    chunk.Clear();
                }
            }
            catch (Exception ex)
            {
                log.Debug(ex.Message);
                log.Debug(ex.StackTrace);
                // Rethrown, unlike the other methods here, so the caller sees a failed save.
                throw;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadChunked(ref FileStream stream, ref BinaryFormatter formatter)
        {
            try
            {
                // Only the count is reset; the entries loaded here are appended to the existing
                // buckets starting at currentBucket.
                itemCount = 0;

                int chunkCount = (int)(formatter.Deserialize(stream));
                Dictionary<TKey, TValue> chunk = new Dictionary<TKey, TValue>();

                for (int chunkIndex = 0; chunkIndex < chunkCount; chunkIndex++)
                {
                    chunk = (Dictionary<TKey, TValue>)(formatter.Deserialize(stream));

                    foreach (KeyValuePair<TKey, TValue> pair in chunk)
                    {

                        // Uses the same overflow rule as Add2, but without the log line and
                        // without the lock.
                        if (buckets[currentBucket].Count < bucketCapacity)
                        {
                            buckets[currentBucket].Add(pair.Key, pair.Value);
                        }
                        else
                        {
                            currentBucket = currentBucket + 1;
                            if (buckets[currentBucket] == null)
                                buckets[currentBucket] = new Dictionary<TKey, TValue>();
                            buckets[currentBucket].Add(pair.Key, pair.Value);
                        }
                        itemCount = itemCount + 1;
                    }
                    chunk.Clear();
                }
            }
            catch (Exception ex)
            {
                log.Debug(ex.Message);
                log.Debug(ex.StackTrace);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static SegmentedCache()
        {
            log = log4net.LogManager.GetLogger(Cryptography.Loader.CryptoLoader.DecodeResourceString(12726));
            // Shared by every instance and by every Add2 and LoadChunked call.
            bucketCapacity = 500000;
        }
    }
}

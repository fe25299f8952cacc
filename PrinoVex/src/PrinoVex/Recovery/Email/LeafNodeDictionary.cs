/*
 * Spreads key-value pairs across a fixed-length array of Dictionary slots, so one logical map can
 * grow past a single dictionary's entry cap. Add fills the current slot up to MAX_LIMIT entries
 * and then moves to the next one. Lookups scan the slots in index order. One
 * ChainedDictionaryEnumerator built over the same array is shared by enumeration, Clear and
 * Remove. Serialize and DeSerialize move the entries through a BinaryFormatter as a count followed
 * by chunks of at most 3000 pairs.
 */
using System;
using System.Collections.Generic;
using log4net;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// A collection of dictionaries used to store a large amount of data.
    /// argument should not be nul. 
    /// </summary>
    [Serializable]
    internal class LeafNodeDictionary<TKey, TValue>
    {
        /// <summary>
        /// Taken by TryGetValue and Add, so a scan and an insert do not overlap.
        /// </summary>
        private object lockObject;
        private int m_iBufDictSize; // temp Dict Size to be serialized on temp file
        /// <summary>
        /// Index of the slot that Add and DeSerialize are filling; it is only ever incremented,
        /// never reset.
        /// </summary>
        private int m_iCount; // default = 0                       
        /// <summary>
        /// Per-slot entry cap; with the default five slots the total is 5 × 20,000,000 =
        /// 100,000,000 pairs.
        /// </summary>
        private const int MAX_LIMIT = 20000000;
        private static ILog m_objLogFile = LogManager.GetLogger("LeafNodeDictionary");

        internal Dictionary<TKey, TValue>[] m_DictArrList;
        /// <summary>
        /// Total No. Of Records where all Count of all Dictionaries
        /// are added together
        /// </summary>
        internal int m_iTotalCount; // defaultg = 0
        /// <summary>
        /// No. Of Dictionary in an array
        /// </summary>
        internal static int g_iNoOfDicts;
        /// <summary>
        /// Created once over m_DictArrList and reused; GetEnumerator returns this same instance
        /// after resetting it.
        /// </summary>
        private MultiDictionaryEnumerators.ChainedDictionaryEnumerator<TKey, TValue> m_SysIEnum;

        public LeafNodeDictionary()
        {
            lockObject = null;
            m_iBufDictSize = 3000;                        
            m_iCount = 0;
            m_DictArrList = null;
            m_SysIEnum = null;
            m_iTotalCount = 0;

            // g_iNoOfDicts is static, so each new instance sets it for every instance of the same
            // closed generic type; a non-positive PSTReaderManager.g_iDictArrSize falls back to 5
            // slots.
            if (PSTReaderManager.g_iDictArrSize > 0)
                g_iNoOfDicts = PSTReaderManager.g_iDictArrSize;
            else
                g_iNoOfDicts = 5;
            m_DictArrList = new Dictionary<TKey, TValue>[g_iNoOfDicts];
            // Only slot 0 exists at first; later slots stay null until Add or DeSerialize overflow
            // into them, which is why the lookup loop stops at the first null slot.
            m_DictArrList[0] = new Dictionary<TKey, TValue>();
            m_SysIEnum = new MultiDictionaryEnumerators.ChainedDictionaryEnumerator<TKey, TValue>(m_DictArrList);
            if (null == lockObject)
                lockObject = new object();
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            bool boRetVal = false;
            value = default(TValue);
            try
            {
                lock (lockObject)
                {
                    // Add does not look in earlier slots, so a key can sit in more than one slot;
                    // the scan returns the lowest-index match.
                    for (int i = 0; i < g_iNoOfDicts; i++)
                    {
                        if (null == m_DictArrList[i]) // if dict array index not exist
                            break;// break and return
                        if (m_DictArrList[i].Count > 0)
                        {
                            boRetVal = m_DictArrList[i].TryGetValue(key, out value);
                            if (boRetVal)
                                break;
                        }
                    }// for                     
                }
            }
            catch (Exception exp)
            {
                // Any exception, such as the ArgumentNullException Dictionary throws for a null
                // key, is logged and reported as not found.
                m_objLogFile.Debug(exp.Message);
                m_objLogFile.Debug(exp.StackTrace);
                return false;
            }
            return boRetVal;
        }// TryGetValue

        public bool ContainsKey(TKey key)
        {
            TValue value = default(TValue);
            bool retVal = false;
            try
            {
                // Goes through TryGetValue, so a key stored with a default value still counts as
                // present.
                retVal = this.TryGetValue(key, out value);
            }
            catch (Exception exp)
            {
                m_objLogFile.Debug(exp.Message);
                m_objLogFile.Debug(exp.StackTrace);
                return false;
            }
            return retVal;
        }// ContainsKey

        /// <summary>
        /// This will add key and value in the dictionary. This function also increments 
        /// count because size of key and value will be fixed. no need to call GetSize()
        /// because it will be time consuming.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            try
            {
                lock (lockObject)
                {
                    // Example: once slot 0 holds 20,000,000 entries, the next Add raises m_iCount
                    // to 1, creates slot 1 and stores the pair there.
                    if (m_DictArrList[m_iCount].Count < MAX_LIMIT)
                    {
                        // Dictionary.Add throws on a key already in this slot; the catch logs it,
                        // and m_iTotalCount is not incremented.
                        m_DictArrList[m_iCount].Add(key, value);
                    }
                    else
                    {
                        m_objLogFile.Info(m_iCount.ToString() + " Dictionary full..!!");
                        ++m_iCount;
                        if (null == m_DictArrList[m_iCount])
                            m_DictArrList[m_iCount] = new Dictionary<TKey, TValue>();
                        m_DictArrList[m_iCount].Add(key, value);
                    }
                    ++this.m_iTotalCount;
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Debug(exp.Message);
                m_objLogFile.Debug(exp.StackTrace);
            }
            return;
        }// Add

        public MultiDictionaryEnumerators.ChainedDictionaryEnumerator<TKey, TValue> GetEnumerator()
        {
            // Because the instance is shared, this reset also restarts any enumeration already
            // running on it.
            if (null != m_SysIEnum)
                m_SysIEnum.Reset();
            return m_SysIEnum;
        }

        public int Count
        {
            get
            {
                return this.m_iTotalCount;
            }
        }

        /// <summary>
        /// Returns default(TValue) for a missing key instead of throwing.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                TValue retVal = default(TValue);
                this.TryGetValue(key, out retVal);
                return retVal;
            }
        }

        public void Clear()
        {
            try
            {
                // ClearAll on the shared enumerator empties the slots; m_iCount is left as it was,
                // so later Add calls continue in the last slot used.
                m_SysIEnum.ClearAll();
                m_iTotalCount = 0;
            }
            catch (Exception exp)
            {
                m_objLogFile.Debug(exp.Message);
                m_objLogFile.Debug(exp.StackTrace);
            }
        }// clear

        public bool Remove(TKey key)
        {
            bool Ret = default(bool);
            try
            {
                // The total drops only when Remove2 reports success, and it never goes below zero.
                Ret = m_SysIEnum.Remove2(key);
                if (Ret && (m_iTotalCount > 0))
                    --this.m_iTotalCount;
            }
            catch (Exception exp)
            {
                m_objLogFile.Debug(exp.Message);
                m_objLogFile.Debug(exp.StackTrace);
                return false;
            }
            return Ret;
        }// remove

        public void Serialize(ref FileStream p_fileStream, ref BinaryFormatter p_binForm)
        {
            try
            {
                Dictionary<TKey, TValue> objDict = new Dictionary<TKey, TValue>();
                // Ceiling division with an example: 7,500 entries give 7500 % 3000 = 1500, so 2 +
                // 1 = 3 chunks (3000, 3000, 1500), while 6,000 entries give exactly 2.
                int iMod = m_iTotalCount % m_iBufDictSize;
                int iTotalDictCount = 0;
                if (0 == iMod)
                    iTotalDictCount = (m_iTotalCount / m_iBufDictSize);
                else
                    iTotalDictCount = (m_iTotalCount / m_iBufDictSize) + 1;
                p_binForm.Serialize(p_fileStream, iTotalDictCount);
                // This resets the shared enumerator first, so any earlier partial enumeration does
                // not affect what gets written.
                m_SysIEnum.Reset();
                while (m_SysIEnum.MoveNext())
                {
                    objDict.Add(m_SysIEnum.currentPair.Key, m_SysIEnum.currentPair.Value);
                    if (objDict.Count == m_iBufDictSize)
                    {
                        p_binForm.Serialize(p_fileStream, objDict);
                        objDict.Clear();
                    }
                } // while

                // Writes the last partial chunk; when the total is a multiple of 3000, the loop
                // has already written everything.
                if (objDict.Count > 0)
                {
                    p_binForm.Serialize(p_fileStream, objDict);
                    objDict.Clear();
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Debug(exp.Message);
                m_objLogFile.Debug(exp.StackTrace);
            }
        }// Serialize 

        public void DeSerialize(ref FileStream p_fileStream, ref BinaryFormatter p_binForm)
        {
            try
            {
                // Only the total is reset; pairs are added to whatever the slots already hold,
                // starting at slot m_iCount.
                m_iTotalCount = 0;
                int iTotalDict = (int)p_binForm.Deserialize(p_fileStream);
                Dictionary<TKey, TValue> objDict = new Dictionary<TKey, TValue>();
                for (int i = 0; i < iTotalDict; i++)
                {
                    // Each chunk comes back as one Dictionary and is copied pair by pair, so the
                    // MAX_LIMIT overflow rule works the same way as in Add.
                    objDict = (Dictionary<TKey, TValue>)p_binForm.Deserialize(p_fileStream);
                    foreach (KeyValuePair<TKey, TValue> objkey in objDict)
                    {
                        if (m_DictArrList[m_iCount].Count < MAX_LIMIT)
                        {
                            m_DictArrList[m_iCount].Add(objkey.Key, objkey.Value);
                        }
                        else
                        {
                            // As in Add, this step creates the next slot if it is empty before
                            // adding to it.
                            ++m_iCount;
                            if (null == m_DictArrList[m_iCount])
                                m_DictArrList[m_iCount] = new Dictionary<TKey, TValue>();
                            m_DictArrList[m_iCount].Add(objkey.Key, objkey.Value);
                        }
                        ++m_iTotalCount;
                    }
                    objDict.Clear();
                }
            }
            catch (Exception exp)
            {
                // A read or cast failure stops loading partway through; pairs already copied stay,
                // and m_iTotalCount counts them.
                m_objLogFile.Debug(exp.Message);
                m_objLogFile.Debug(exp.StackTrace);
            }
        }// DeSerialize        
    } // class LeafNodeDictionary
} // PrinoVex.Recovery.Email

//-------------------------------*** End of file ***-------------------------------

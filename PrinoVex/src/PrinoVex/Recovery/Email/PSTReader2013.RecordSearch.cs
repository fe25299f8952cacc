/*
 * Looks up and walks records in an index stored as 4096-byte pages read through ReadData, and
 * separately filters a contact DataTable. Each page keeps a trailer at byte 4056 holding the entry
 * count, an entry limit, a level byte and a flags byte, with a page-type code at byte 4072; flags
 * 0 marks a leaf page. SearchRecord descends from a page triple through intermediate pages, which
 * hold 24-byte entries, down to a leaf. A 0x8181 leaf is scanned by ScanDescriptorsForRecord into
 * leafByRecordId, while a 0x8080 leaf is handed to readIndexLeafNode after nodeCacheByOffset is
 * cleared under the loadedValue lock. TrySearchRecordPair chains two such lookups against
 * attachmentTree, and WalkBTreeNode visits every child of 0x8181 pages, passing leaves to
 * ReadDescLeafPage and updating the shared progress counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using Blocks.Extended;
using PstBlocks;
using Records.Chunk;
using Records.FileBlock;
using Records.Timing;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader2013 : PSTReaderManager
    {
        #region  --------------------- Helping Functions ---------------------------

        #region Search Record in Node B-Tree PTIN
        /// <summary>
        /// Scans a leaf of 32-byte descriptor entries from the reader's current position for one
        /// whose first 8-byte field equals p_lngRecordId, and stores that entry in p_DictPtin_2013
        /// keyed by the id. It returns true on a match. It returns false if nothing matches, if the
        /// input is rejected or if a read throws, because the exception is swallowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ScanDescriptorsForRecord(Dictionary<long, ExtendedBlockHeader> p_DictPtin_2013, ChunkHeader p_stNodeBTHeader_2013, long p_lngRecordId, BinaryReader p_br)
        {
            ExtendedBlockHeader l_stRecD_2013 = new ExtendedBlockHeader();
            bool l_blnRet = false;
            // Rejects a null dictionary or reader and any entry count outside 0..20, which is the
            // same bound the loop below uses.
            if (!(p_DictPtin_2013 != null && p_br != null && p_stNodeBTHeader_2013.EntryCount >= 0) || p_stNodeBTHeader_2013.EntryCount > 20)
            {
                Logger.Fatal("Invalid NBT");
                return l_blnRet;
            }
            try
            {
                for (int j = 0; j < 20; ++j)
                {
                    if (j >= p_stNodeBTHeader_2013.EntryCount)
                        break;
                    ExtendedBlockHeader l_stRecDesc_2013 = new ExtendedBlockHeader();
                    l_stRecDesc_2013.Checksum = p_br.ReadInt64();                     //NODE ID
                    l_stRecDesc_2013.FirstId = p_br.ReadInt64();                      //DATA Block ID
                    l_stRecDesc_2013.LastId = p_br.ReadInt64();                       //SubNode Block ID
                    l_stRecDesc_2013.Version = p_br.ReadInt32();                      //Parent NID
                    // Skips the last 4 bytes of the entry, so each entry spans 8+8+8+4+4 = 32
                    // bytes and the next read starts on the following entry.
                    p_br.BaseStream.Position += 4;
                    l_stRecDesc_2013.Items = null;
                    // Clearing bit 0 and the sign bit turns 0x25 into 0x24, and turns
                    // 0x8000000000000005 into 0x4, so a stray high bit cannot make an id negative.
                    l_stRecDesc_2013.LastId = l_stRecDesc_2013.LastId & 0x7FFFFFFFFFFFFFFEL;   // Ignoring Complete Bit (Bit0) and the sign bit.
                    l_stRecDesc_2013.FirstId = l_stRecDesc_2013.FirstId & 0x7FFFFFFFFFFFFFFEL;
                    // An entry whose first field is below 0x21, whose masked FirstId is below 4 or
                    // whose 4-byte field is negative is skipped, and the scan goes on to the next
                    // entry.
                    if (!(l_stRecDesc_2013.Checksum >= 0x21 && l_stRecDesc_2013.FirstId >= 4 && l_stRecDesc_2013.LastId >= 0) || l_stRecDesc_2013.Version < 0)
                        continue;

                    if (l_stRecDesc_2013.Checksum == p_lngRecordId)
                    {
                        // Only the first entry stored for an id is kept; a later scan that finds
                        // the same id still returns true but leaves the stored entry as it is.
                        if (!p_DictPtin_2013.ContainsKey(p_lngRecordId))
                            p_DictPtin_2013.Add(l_stRecDesc_2013.Checksum, l_stRecDesc_2013);   // Copy from buffer node descriptor to this.nodedesc
                        l_blnRet = true;
                        break;
                    }
                }//for
            }
            catch (Exception)
            {

            }
            return l_blnRet;
        }
        #endregion

       
        #region Search Record in Index Leaf Node B-Tree either BBT or NBT
        /// <summary>
        /// Scans 18-byte entries (an 8-byte key, an 8-byte offset and a 2-byte size) from the
        /// reader's current position, with the entry count limited to 0..169. On a key match it
        /// stores the entry in p_DictBBT_2013 and returns true. A read exception is logged and
        /// returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ScanBlockForRecord(Dictionary<long, ExtendedRecord> p_DictBBT_2013, ChunkHeader p_stNodeBTree_2013, long p_lngRecordId, BinaryReader p_br) // BBT or NBT
        {
            if (!(p_DictBBT_2013 != null && p_br != null && p_stNodeBTree_2013.EntryCount >= 0) || p_stNodeBTree_2013.EntryCount > 169)
            {
                Logger.Fatal("Error!!!Invalid NBT");
                return false;
            }
            try
            {
                bool l_bExitLoop = false;

                for (int j = 0; j < p_stNodeBTree_2013.EntryCount; ++j)
                {
                    ExtendedRecord l_bBtree_2013 = new ExtendedRecord();
                    l_bBtree_2013.BlockId = p_br.ReadInt64();             //Record key
                    l_bBtree_2013.Offset2 = p_br.ReadInt64();             //Byte Index
                    l_bBtree_2013.Kind = p_br.ReadUInt16();               // Size in Byte
                    l_bBtree_2013.Children = null;
                    // An entry whose offset lies at or beyond fileSize is skipped, so a key match
                    // that points past the end of the file is not reported.
                    if (!(l_bBtree_2013.Offset2 < fileSize))
                        continue;
                    if (l_bBtree_2013.BlockId == p_lngRecordId)
                    {
                        if (!p_DictBBT_2013.ContainsKey(p_lngRecordId))
                            p_DictBBT_2013.Add(l_bBtree_2013.BlockId, l_bBtree_2013);
                        l_bExitLoop = true;
                        break;
                    }
                }//for

                return l_bExitLoop;
            }
            catch (Exception p_exp)
            {
                Logger.Fatal(p_exp.Message);
                Logger.Fatal(p_exp.StackTrace);
                return false;
            }
        }
        #endregion

        #region Finding RecordID from NBT / BBT files
        /// <summary>
        /// Looks for p_lngRecordId starting from the page at file offset p_brefBTree.ThirdValue,
        /// and returns true at once if the id is already a key in nodeCacheByOffset. On
        /// intermediate pages it picks child triples and calls itself on them, until a leaf decides
        /// the result. Exceptions are logged, and the value found so far is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override bool SearchRecord(long p_lngRecordId, LongTriple p_brefBTree)
        {
            bool blnFound = false;
            int m_cbent = 20;
            int m_cLevel = 24;
            int nidType = 0;

            lock (loadedValue)
            {
                if (nodeCacheByOffset.ContainsKey(p_lngRecordId)) return true;
            }
            // A zero id, or a triple whose second or third value is zero, ends the search with
            // false. This also ends at once the descents into the all-zero "previous entry" used
            // for the first entry below.
            if (p_lngRecordId == 0 || p_brefBTree.ThirdValue == 0 || p_brefBTree.SecondValue == 0)
                return blnFound;

            MemoryStream memStr = null;
            BinaryReader bin = null;
            ChunkHeader l_str_Table;
            l_str_Table = new ChunkHeader();
            try
            {
                ReadData(p_brefBTree.ThirdValue, 4096, out l_str_Table.Buffer);
                memStr = new MemoryStream(l_str_Table.Buffer);
                bin = new BinaryReader(memStr);
                // The trailer reads in order: entry count (int16 at 4056), entry limit (int16 at
                // 4058), level byte (4060), flags byte (4061), then 10 skipped bytes and the page
                // type (uint16 at 4072).
                bin.BaseStream.Seek(4056, SeekOrigin.Begin);
                l_str_Table.EntryCount = bin.ReadInt16();
                m_cbent = bin.ReadInt16();
                m_cLevel = bin.ReadByte();
                l_str_Table.Flags = bin.ReadByte();
                bin.BaseStream.Position += 10;
                nidType = bin.ReadUInt16();
                l_str_Table.Items = new ArrayList();
                // Entries start at the beginning of the page, so every branch below reads from
                // offset 0.
                bin.BaseStream.Position = 0;

                #region Getting BBT Entries (either from LEAF or NON_LEAF node)
                if (l_str_Table.Flags == 0)
                {
                    if (0x8080 == nidType)
                    {
                        // The cache is cleared and refilled while holding loadedValue, the same
                        // lock the cache check at the top takes, so that check never runs partway
                        // through a reload.
                        lock (loadedValue)
                        {
                            if (0x8080 == nidType)
                            {
                                nodeCacheByOffset.Clear();
                                memStr.Position = 4056;                            // Getting No of Entries
                                short k = bin.ReadInt16();                  //
                                ChunkHeader l_stLeafNode_2013;
                                l_stLeafNode_2013 = new ChunkHeader();
                                l_stLeafNode_2013.EntryCount = k;
                                l_stLeafNode_2013.Flags = 0;

                                // Rewinds past the count just read so that readIndexLeafNode
                                // starts at the first entry; its return value becomes this
                                // search's result.
                                memStr.Position = 0;
                                blnFound = readIndexLeafNode(l_stLeafNode_2013, bin);
                            }
                            else
                                blnFound = false;
                        }
                    }
                    else
                    {
                        if (0x8181 == nidType)
                        {
                            // The descriptor scan begins at offset 0 because the position was
                            // reset above. A leaf of any type other than 0x8080 or 0x8181 leaves
                            // blnFound false.
                            if (ScanDescriptorsForRecord(leafByRecordId, l_str_Table, p_lngRecordId, bin))
                                blnFound = true;
                            else
                                blnFound = false;
                        }
                    }
                }
                #endregion
                #region Search Record In intermediate Node (Recursive Function)
                else if (l_str_Table.Flags > 0)
                {
                    bool blnFoundRec = false;
                    int count = 0;
                    LongTriple l_brefTable = new LongTriple();
                    LongTriple l_brefTable1 = new LongTriple();
                    count = 0;
                    // The loop stops at whichever is smaller, the page's entry limit or its entry
                    // count.
                    for (; count < m_cbent && count < l_str_Table.EntryCount; ++count)
                    {
                        l_brefTable = new LongTriple();
                        l_brefTable.FirstValue = bin.ReadInt64();
                        l_brefTable.SecondValue = bin.ReadInt64();
                        l_brefTable.ThirdValue = bin.ReadInt64();
                        l_str_Table.Items.Add(l_brefTable);
                        l_brefTable1 = new LongTriple();
                        // l_brefTable1 is the previous entry. For the first entry it stays an
                        // all-zero triple, which a recursive call rejects at once.
                        if (count > 0)
                            l_brefTable1 = (LongTriple)l_str_Table.Items[count - 1];
                        if (!blnFound && l_brefTable.FirstValue == p_lngRecordId)
                        {
                            // Function will be recursively called.
                            blnFoundRec = true;
                            blnFound = SearchRecord(p_lngRecordId, l_brefTable);
                        }
                        // Descends into the previous entry when the current key is larger than the
                        // id or repeats the previous key. With keys 100, 200, 300 and id 250, the
                        // entry with key 300 sends the search into the child of 200. A failed
                        // descent does not stop the loop, so each later key above the id descends
                        // into its own predecessor.
                        if (!blnFound && (l_brefTable1.FirstValue == l_brefTable.FirstValue || l_brefTable.FirstValue > p_lngRecordId))
                        {
                            // Function will be recursively called.
                            blnFoundRec = true;
                            blnFound = SearchRecord(p_lngRecordId, l_brefTable1);
                        }
                        if (blnFound)
                            break;
                    }

                    // When no key matched or exceeded the id (id 350 with keys 100, 200, 300), the
                    // search falls to the last entry read (300). If the last two keys are equal,
                    // the check after this one uses the previous entry instead.
                    if (!blnFound && !blnFoundRec && (!(l_brefTable1.FirstValue == l_brefTable.FirstValue)))
                    {
                        blnFoundRec = true;
                        blnFound = SearchRecord(p_lngRecordId, l_brefTable);
                    }
                    if (!blnFound && !blnFoundRec && l_brefTable1.FirstValue == l_brefTable.FirstValue)
                    {
                        blnFoundRec = true;
                        blnFound = SearchRecord(p_lngRecordId, l_brefTable1);
                    }
                }
                #endregion
            }//try
            catch (Exception p_exp)
            {
                Logger.Fatal(p_exp.Message);
                Logger.Fatal(p_exp.StackTrace);
            }
            finally
            {
                // Drops the page buffer and closes the reader and stream on every path, including
                // after a recursive call has thrown.
                if (l_str_Table.Buffer != null) l_str_Table.Buffer = null;
                if (bin != null) { bin.Close(); bin = null; }
                if (memStr != null) { memStr.Close(); memStr = null; }
            }
            return blnFound;
        }
        #endregion

        #region Search in NBT & BBT tables
        /// <summary>
        /// Returns true only when p_intId is positive and found in attachmentTree. When it is found
        /// and p_intSubNodeId is positive, the subnode id is looked up too, but that lookup's
        /// result does not change the return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool TrySearchRecordPair(long p_intId, long p_intSubNodeId)
        {
            bool l_blnRetVal = false;
            try
            {
                if (p_intId > 0 && SearchRecord(p_intId, attachmentTree))
                {
                    if (p_intSubNodeId > 0)
                        SearchRecord(p_intSubNodeId, attachmentTree);
                    l_blnRetVal = true;
                }
                else
                    l_blnRetVal = false;
            }
            catch (Exception p_exp)
            {
                Logger.Fatal(p_exp.Message);
                Logger.Fatal(p_exp.StackTrace);
            }
            return l_blnRetVal;
        }
        #endregion

        #region Getting the NBT & BBT Table
        /// <summary>
        /// Visits every page reachable from p_root, depth first, as long as IsCancelled stays
        /// false. It passes 0x8181 leaves to ReadDescLeafPage and updates the progress counters.
        /// The return value reflects only the last leaf or child handled, not the whole walk.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool WalkBTreeNode(LongTriple p_root)
        {
            bool blnRetVal = false;
            if (IsCancelled) return blnRetVal;
            int m_cbent = 169;
            int m_cLevel = 24;
            long pos = 4056L;

            MemoryStream memStr = null;
            BinaryReader bin = null;

            BlockHeader l_blockHeader;
            l_blockHeader = new BlockHeader();
            int nidType = 0;
            try
            {
                l_blockHeader = new BlockHeader();
                ReadData(p_root.ThirdValue, 4096, out l_blockHeader.Data);
                memStr = new MemoryStream(l_blockHeader.Data);
                bin = new BinaryReader(memStr);
                bin.BaseStream.Seek(pos, SeekOrigin.Begin);     // first 4056(0xFD8)
                l_blockHeader.Length = bin.ReadInt16();           // 2 byte                         
                m_cbent = bin.ReadInt16();                      // limit of the entries
                m_cLevel = bin.ReadByte();                      // byte
                l_blockHeader.Flags = bin.ReadByte();
                // Only for the page matching messageTree, the expected object count is the entry
                // limit raised to the flags value. For example, a limit of 20 and flags of 2 give
                // 20^2 = 400.
                if (p_root.SecondValue == messageTree.SecondValue && p_root.ThirdValue == messageTree.ThirdValue)
                    m_iTotalPossibleObjects = (int)Math.Pow((double)m_cbent, (double)l_blockHeader.Flags);
                bin.BaseStream.Position += 10;
                nidType = bin.ReadUInt16(); // Btree or NBT or BBT
                if (l_blockHeader.Flags == 0)
                {
                    short sTotalObjRead = 0;
                    if (0x8181 == nidType)
                    {
                        // Passes an absolute file offset: the page's file offset plus 4056 + 16 =
                        // 4072 bytes into the page.
                        long start = p_root.ThirdValue + pos + 16;
                        blnRetVal = ReadDescLeafPage(bin, start, l_blockHeader.Length, m_cLevel, l_blockHeader.Flags);
                    }
                    else
                    {
                        blnRetVal = false;
                        Logger.Fatal("Invalid Page Number record");
                    }
                    if (m_iObjectsRead == 0) m_iObjectsRead = l_blockHeader.Length;
                    else m_iObjectsRead += l_blockHeader.Length;
                    // Progress takes up to 80 percent: with 400 possible objects and 100 read so
                    // far, 100 * 80 / 400 gives 20. It goes to updateReaderPercentage only when
                    // the value lies in 1..90 and is above m_iPrevPercentage.
                    sTotalObjRead = (short)(m_iObjectsRead * 80 / m_iTotalPossibleObjects);
                    if ((sTotalObjRead > 0) && (sTotalObjRead <= 90))
                    {
                        if (sTotalObjRead > m_iPrevPercentage)
                        {
                            updateReaderPercentage((short)sTotalObjRead);
                        }
                    }
                    // The handler receives every positive percentage, even one that is not above
                    // the previous value.
                    if (null != itemFoundHandler && sTotalObjRead > 0)
                        itemFoundHandler(sTotalObjRead, 0);
                }
                else if (l_blockHeader.Flags > 0)
                {
                    bin.BaseStream.Position = 0;
                    int i = 0;
                    for (i = 0; i < l_blockHeader.Length; i++)
                    {
                        if (IsCancelled) break;
                        LongTriple n_stBtreeIntermediateNode_2013;
                        n_stBtreeIntermediateNode_2013 = new LongTriple();
                        n_stBtreeIntermediateNode_2013.FirstValue = bin.ReadInt64();      //*Proper or Known ID
                        n_stBtreeIntermediateNode_2013.SecondValue = bin.ReadInt64();     //   ?Reference Block ID
                        n_stBtreeIntermediateNode_2013.ThirdValue = bin.ReadInt64();      //*Root bid of page allocation Map
                        // A child is walked only if its page starts before fileSize - 4096 and
                        // this page is of type 0x8181. Each child overwrites blnRetVal, so only
                        // the last child's outcome is kept. Cancellation is checked before each
                        // entry.
                        if (n_stBtreeIntermediateNode_2013.ThirdValue < fileSize - 4096 && nidType == 0x8181)
                        {
                            blnRetVal = WalkBTreeNode(n_stBtreeIntermediateNode_2013);
                        }
                        else
                        {
                            blnRetVal = false;
                            // A child offset exactly equal to fileSize - 4096 is skipped but not
                            // logged, because neither condition here holds for it.
                            if (n_stBtreeIntermediateNode_2013.ThirdValue > fileSize - 4096)
                                Logger.Fatal("Invalid Page Number record");
                            if (!(nidType == 0x8181))
                                Logger.Fatal("Invalid Page Number record");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                blnRetVal = false;
            }
            finally
            {
                if (bin != null) { bin.Close(); bin = null; }
                if (memStr != null) { memStr.Close(); memStr = null; }
            }
            return blnRetVal;
        }
        #endregion

        #region Get Contacts
        /// <summary>
        /// Returns the rows of m_dTblObj that match one of the two filters, sorted by First, in a
        /// copy with the same schema. Exactly one filter must be non-empty unless either equals
        /// CmnConst.EMPTY_STRING. It returns null if the select throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable GetContacts(string p_strFirstNameFilter, string p_strAllFieldFilter, DataTable m_dTblObj)
        {
            string PrFltr = string.Empty;
            DataTable dtblPreview = new DataTable();

            // The all-field filter applies only when the first-name filter is null or empty. The
            // value is then compared for exact equality against each listed column, joined by OR.
            if ((p_strFirstNameFilter == null || p_strFirstNameFilter == string.Empty) && (p_strAllFieldFilter != null && p_strAllFieldFilter != string.Empty && p_strAllFieldFilter != CmnConst.EMPTY_STRING))
            {
                // Doubling single quotes keeps a value such as O'Neil inside the quoted literal of
                // the filter expression.
                p_strAllFieldFilter = p_strAllFieldFilter.Replace("'", "''");
                PrFltr = " Type = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR First = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Type = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Last = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Number = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Mobile = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Pager = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Fax = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Display = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Title = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Department = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Office = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Assistant = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Email1 = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Email2 = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Email3 = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Image = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Street = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR City = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR State = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Zip = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Country = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Country1 = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR BusinessCity = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR BusinessState = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR BusinessZip = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR businessStreet = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR businessRegion = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR BusinessCountry = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Address2AdrLine = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Address2Street = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Address2City = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Address2Zip = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Address3AdrLine = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Address3Street = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Address3City = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Address3Zip = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR OtherAdddrLine = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR OtherStreet = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR OtherCity = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR OtherState = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR OtherZip = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR OtherCountry = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR NickName = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR Anniversary = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR BirthDay = '" + p_strAllFieldFilter + "'";
                PrFltr += " OR MsNetMeetAddress = '" + p_strAllFieldFilter + "%'";
            }
            else if ((p_strFirstNameFilter != null && p_strFirstNameFilter != string.Empty) && (p_strAllFieldFilter == null || p_strAllFieldFilter == string.Empty) && p_strFirstNameFilter != CmnConst.EMPTY_STRING)
            {
                // Builds one LIKE clause for each character, joined by AND. "ab" becomes "First
                // LIKE '%a%' AND First LIKE '%b%'", so a row matches when First contains every
                // character anywhere and in any order.
                char[] carFfltrName = p_strFirstNameFilter.ToCharArray();
                for (int iCounter = 0; iCounter < carFfltrName.Length; iCounter++)
                {
                    string l_strChar = carFfltrName[iCounter].ToString();
                    if (l_strChar == "'") l_strChar = "''";
                    else if ("*%[]".IndexOf(l_strChar, StringComparison.Ordinal) >= 0) l_strChar = "[" + l_strChar + "]";
                    PrFltr += " First LIKE '%" + l_strChar + "%'";
                    if (iCounter < carFfltrName.Length - 1)
                        PrFltr += " AND ";
                }//for
            }
            else if (p_strFirstNameFilter == CmnConst.EMPTY_STRING || p_strAllFieldFilter == CmnConst.EMPTY_STRING)
                PrFltr = string.Empty;
            else
                return dtblPreview;

            try
            {
                dtblPreview = new DataTable();
                if (m_dTblObj != null)
                    dtblPreview = m_dTblObj.Clone();
                dtblPreview.Rows.Clear();
                if (m_dTblObj != null && m_dTblObj.Rows != null)
                {
                    // Sorts the matches by First in ascending order before they are imported into
                    // the preview table.
                    DataRow[] drows = m_dTblObj.Select(PrFltr, " [First] ASC");
                    foreach (DataRow dr in drows)
                    {
                        dtblPreview.ImportRow(dr);
                    }
                }
                return dtblPreview;
            }
            catch (Exception exp)
            {
                Logger.Fatal(exp.Message);
                Logger.Fatal(exp.StackTrace);
                // A bad filter expression lands here, so callers receive null rather than an empty
                // table.
                dtblPreview = null;
                return dtblPreview;
            }
        }
        #endregion

        #endregion
    }
}

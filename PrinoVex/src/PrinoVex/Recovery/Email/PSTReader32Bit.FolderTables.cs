/*
 * Turns folder and message records from a 32-bit store into DataTable rows, then builds a folder
 * path for each row. SearchRecord walks a B-tree of 512-byte pages recursively until it reaches a
 * leaf page, which readIndexLeafNode loads into nodeCacheByOffset; access to that cache is
 * serialized by locking loadedValue. LoadFolderTable resolves a folder record and hands it to
 * AddMessageRow, which locates the record's first block, parses it into a PstFileIndex and writes
 * one row of string properties. The Read*Block helpers fill an item set in a fixed order:
 * DataBlocks first, then BlockMaps through ParseIndexPage, then item entries through
 * LoadItemEntries. BuildFolderPaths runs afterwards over m_dTblFolders and joins each row's name
 * onto its parent row's path.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;

using System.Runtime.CompilerServices;

using Blocks.Extended;
using Records.Chunk;





using Pst.Index;
using Blocks.Headers;
using Records.Timing;
using PstIndex;
using PstBlocks;

namespace PrinoVex.Recovery.Email
{
     public partial class PSTReader32Bit : PSTReaderManager
     {         
        #region String Functions

        /// <summary>
        /// Rewrites line breaks in place through a chain of replacements. The platform newline and
        /// vertical tab become "\n", "\r\n" becomes "\r", and then every "\n" becomes "\r". Worked
        /// example on Windows: "a\r\nb\vc" becomes "a\nb\vc", then "a\nb\nc", and finally
        /// "a\rb\rc". The marker literal is replaced last, so it is the only source of "\n" in the
        /// result. A null string throws inside the try and is left as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void NormalizeNewlines(ref string text)
         {
         	try
             {
             	if (text.Contains(Environment.NewLine)) text = text.Replace(Environment.NewLine, "\n");
                 if (text.Contains("\v")) text = text.Replace("\v", "\n");
                 if (text.Contains("\r\n")) text = text.Replace("\r\n", "\r");
                 if (text.Contains("\r")) text = text.Replace("\r", "\r");
                 if (text.Contains("\n")) text = text.Replace("\n", "\r");
                 if (text.Contains("c40a030a1f1a120e1702")) text = text.Replace("c40a030a1f1a120e1702", "\n");
             }
             catch (Exception) { }
         }
         
		 /// <summary>
		 /// Applies the same newline chain as NormalizeNewlines, but first turns every invalid
		 /// file-name character into '_'. Because that loop runs first, what is left for the
		 /// newline steps depends on the platform's invalid-character set. The result is then
		 /// capped in length. Exceptions are swallowed, so on failure the name stays at whatever
		 /// stage it had reached.
		 /// </summary>
		 [MethodImpl(MethodImplOptions.NoInlining)]
		 void SanitizeFileName(ref string name)
         {
         	try
             {
             	// A null or empty name is returned unchanged, and no replacements run.
             	if (string.IsNullOrEmpty(name)) return;
                 // Each invalid character is replaced in its own pass over the string, so the cost
                 // grows with the size of the invalid set.
                 foreach (var c in Path.GetInvalidFileNameChars())
                 {
                     name = name.Replace(c, '_');
                 }
                 if (name.Contains(Environment.NewLine)) name = name.Replace(Environment.NewLine, "\n");
                 if (name.Contains("\v")) name = name.Replace("\v", "\n");
                 if (name.Contains("\r\n")) name = name.Replace("\r\n", "\r");
                 if (name.Contains("\r")) name = name.Replace("\r", "\r");
                 if (name.Contains("\n")) name = name.Replace("\n", "\r");
                 if (name.Contains("c40a030a1f1a120e1702")) name = name.Replace("c40a030a1f1a120e1702", "\n");
                 if (name.Contains("\\")) name = name.Replace("\\", "\r");
                 // A name longer than 250 characters keeps only characters 0 to 249; for example,
                 // a 300-character name loses its last 50.
                 if (name.Length > 250)
                 {
                 	name = name.Substring(0, 250);
                 }
             }
             catch (Exception) { }
         }
		 #endregion       
         #region Data Structure Functions

         /// <summary>
         /// Starting with int.MaxValue as the parent level means the root page passes the rule that
         /// each child page must have a lower level than its parent.
         /// </summary>
         [MethodImpl(MethodImplOptions.NoInlining)]
         internal override bool SearchRecord(long p_lngRecordId, LongTriple p_brefBTree)
         {
             return SearchRecord(p_lngRecordId, p_brefBTree, int.MaxValue);
         }

         /// <summary>
         /// Returns true if the id is already cached, or if descent from this page reaches a leaf
         /// that loads successfully. Each call reads one 512-byte page at p_brefBTree.ThirdValue.
         /// It then reads the trailer at byte 496: entry count, maximum entries, ph2Next and the
         /// level/flags byte (one byte each), followed by a UInt16. Level 0 marks a leaf page.
         /// p_parentLevel guards against cycles, because every recursive call must land on a
         /// strictly lower level.
         /// </summary>
         [MethodImpl(MethodImplOptions.NoInlining)]
         private bool SearchRecord(long p_lngRecordId, LongTriple p_brefBTree, int p_parentLevel)
         {
             bool bRes = false;
             int maxEntries = 0x29;// Maximal Entries in page:0x29 
             // These defaults are replaced from the page trailer before use; ph2Size is the only
             // one tested afterwards.
             int ph2Next = 12;
             int ph2Size = 0;
             // The cache check comes before the zero checks, so an id that is already cached
             // returns true even when the tree reference is empty.
             lock (loadedValue)
             {
                 if (nodeCacheByOffset.ContainsKey(p_lngRecordId))
                     return true;
             }
             // A zero record id, a zero page offset (ThirdValue) or a zero SecondValue yields
             // false without any read.
             if (p_lngRecordId == 0 || p_brefBTree.ThirdValue == 0 ||
                     p_brefBTree.SecondValue == 0)
                 return bRes;
             MemoryStream pageStream = null;
             BinaryReader pstReader = null;
             ChunkHeader pageTrailer = new ChunkHeader();
             try
             {
                /* The first step is to get the page Trailer
                 * The Page contains the third filed in bTree into the header file*/
                 ReadData(p_brefBTree.ThirdValue, 512, out pageTrailer.Buffer);
                 pageStream = new MemoryStream(pageTrailer.Buffer);
                 pstReader = new BinaryReader(pageStream);
                 // Entries fill bytes 0 to 495 and the trailer starts at 496. At 12 bytes per
                 // entry, 496 / 12 = 41.33, so a page holds 41 (0x29) entries, which matches the
                 // default for maxEntries.
                 pstReader.BaseStream.Seek(496, SeekOrigin.Begin);
                 pageTrailer.EntryCount = pstReader.ReadByte();
                 maxEntries = pstReader.ReadByte();
                 ph2Next = pstReader.ReadByte();
                 pageTrailer.Flags = pstReader.ReadByte();  /** The page type */
                 ph2Size = pstReader.ReadUInt16();
                 // Each child page must lie on a lower level than its parent
                 if (pageTrailer.Flags >= p_parentLevel)
                     return bRes;
                 pageTrailer.Items = new ArrayList();

                 // Rewinds to offset 0 because the entries begin at the start of the page.
                 pstReader.BaseStream.Position = 0;
                 // Whether current page is a Leaf Node Page
                 if (0 == pageTrailer.Flags)
                 {
                     // The lock is held across the clear and the refill, so other code that locks
                     // loadedValue never sees a half-loaded cache.
                     lock (loadedValue)
                     {
                         // A leaf page is accepted only when the trailer's UInt16 equals 0x8080;
                         // any other value returns false and leaves the cache untouched.
                         if (0x8080 == ph2Size)
                         {
                             // After this clear, the cache holds only the entries of this one
                             // leaf, so loading another leaf discards the entries found earlier.
                             nodeCacheByOffset.Clear();
                             pageStream.Position = 496;
                             // Reads the count byte at 496 again into a fresh header, then rewinds
                             // so readIndexLeafNode starts at the first entry.
                             short cnat = pstReader.ReadByte();
                             ChunkHeader parLeaf = new ChunkHeader();
                             parLeaf.EntryCount = cnat;
                             parLeaf.Flags = 0;
                             pageStream.Position = 0;
                             bRes = readIndexLeafNode(parLeaf,pstReader);
                         }
                         else
                             bRes = false;
                     }
                 }
                     // Whether current page is a Non Leaf Node
                 else if (pageTrailer.Flags > 0)
                 {
                     bool bRead = false;
                     int i = 0;
                     LongTriple brefCurrent = new LongTriple();
                     LongTriple brefPrev = new LongTriple();
                     // Scan all the Btree entry to find the given record Id
                     for (i = 0; i < maxEntries && i < pageTrailer.EntryCount; i++)
                     {
                         brefCurrent = new LongTriple();
                         brefCurrent.FirstValue = pstReader.ReadInt32();
                         brefCurrent.SecondValue = pstReader.ReadInt32();
                         brefCurrent.ThirdValue = pstReader.ReadInt32();
                         pageTrailer.Items.Add(brefCurrent);

                         // For the first entry, brefPrev stays a fresh triple, so a descent into
                         // it ends at the zero checks and returns false.
                         brefPrev = new LongTriple();
                         if (i > 0)
                             brefPrev = (LongTriple)pageTrailer.Items[i - 1];

                         // Recursive function call
                         // Call the function whether the current Rec Ids are matched
                         // or greater than the search Rec Id
                         if (false == bRes && brefCurrent.FirstValue == p_lngRecordId)
                         {
                             bRead = true;
                             // Descends using this page's level as the new parent level, so the
                             // child page must sit at least one level lower.
                             bRes = SearchRecord(p_lngRecordId, brefCurrent, (int)pageTrailer.Flags);
                         }
                         // Descends into the previous entry when the current key is larger than
                         // the target (the target falls between the two keys) or when the two keys
                         // are equal. Example with keys 100, 200, 300 and target 250: entries 0
                         // and 1 take no branch, and at entry 2 the key 300 is greater than 250,
                         // so the search descends into the entry with key 200.
                         if (false == bRes &&
                             (brefPrev.FirstValue == brefCurrent.FirstValue ||
                                     brefCurrent.FirstValue > p_lngRecordId))
                         {
                             bRead = true;
                             bRes = SearchRecord(p_lngRecordId, brefPrev, (int)pageTrailer.Flags);
                         }
                         // Break the loop if Record is already found
                         if (bRes)
                         {
                             // Stops at the first successful descent, so later entries are never
                             // read into Items.
                             break;
                         }
                     }

                     // the record id is not found, jump into last entry
                     if (false == bRes && false == bRead && brefPrev.FirstValue !=
                                         brefCurrent.FirstValue)
                     {
                         // Used when no entry caused a descent, which happens when every key was
                         // below the target. For example, keys 100 and 200 with target 250 descend
                         // into the last entry read, the one with key 200.
                         bRead = true;
                         bRes = SearchRecord(p_lngRecordId, brefCurrent, (int)pageTrailer.Flags);
                     }
                     if (false == bRes && false == bRead && brefPrev.FirstValue ==
                                         brefCurrent.FirstValue)
                     {
                         bRead = true;
                         bRes = SearchRecord(p_lngRecordId, brefPrev, (int)pageTrailer.Flags);
                     }
                 }
             }
             catch (Exception ex)
             {
                 // Read or parse errors are logged, and the method returns whatever bRes held at
                 // that point.
                 Logger.Fatal(ex.Message);
                 Logger.Fatal(ex.StackTrace);
             }
             finally
             {
                 // The finally block runs on every return, including the early returns inside try,
                 // so the buffer is released and the reader and stream are closed each time.
                 if (pageTrailer.Buffer != null)
                     pageTrailer.Buffer = null;

                 if (pstReader != null)
                 {
                     pstReader.Close();
                     pstReader = null;
                 }
                 if (pageStream != null)
                 {
                     pageStream.Close();
                     pageStream = null;
                 }
             }
             return bRes;
         }
         #endregion

         #region Public Methods
         /// <summary>
         /// Loads the leaf for recordId from attachmentTree. secondRecordId is searched only when
         /// the first search succeeded and secondRecordId is positive. The result of the second
         /// search is ignored, so the return value reflects the first id alone. If the second id
         /// lies in a different leaf that is not cached, that search clears the cache and refills
         /// it with the second leaf's entries.
         /// </summary>
         [MethodImpl(MethodImplOptions.NoInlining)]
         internal bool SearchRecordPair(long recordId,long secondRecordId)
         {
         	bool found = false;
             try
             {
                 if (recordId > 0 && SearchRecord(recordId, attachmentTree))
                 {
                     if (secondRecordId > 0)
                         SearchRecord(secondRecordId, attachmentTree);
                     found = true;
                 }
                 else
                     found = false;
             }
             catch (Exception ex)
             {
                 Logger.Fatal(ex.Message);
                 Logger.Fatal(ex.StackTrace);
             }
             return found;
         }
		 #endregion

        #region Email
        /// <summary>
        /// Builds one row from a folder record. The record's first block must lie inside the file
        /// (Offset2 + Kind ≤ fileSize). If parsing that block fails or yields no Tasks, the block's
        /// Children are tried from last to first, each with a fresh item set and indices reset to
        /// -1, and the first success is used. Only properties of the four listed types become
        /// columns, named by Height in four-digit uppercase hex. Any exception while filling the
        /// row discards the row and returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AddMessageRow(ref ExtendedBlockHeader folder, ref DataTable table)
        {
            PstFileIndex itemSet;
            RecordBase blockDescriptor;
            PstFileIndex.RecordLayout property;
            int itemIndex = 0;
            int subIndex = 0;
            long firstId = 0;
            bool result = false;
            object itemValue = new object();

            if (scanOptions.m_bSkipSystemFolders)
            {
                // folder is passed by ref, so this Version rewrite is also seen by the caller.
                if (folder.Version == 0x2122) folder.Version = 0x122;
            }
            // Clearing the lowest bit gives the block id; for example, 0x2223 becomes 0x2222.
            firstId = folder.FirstId & 0xFFFFFFFE;

            itemSet = new PstFileIndex();
            if (1 == scanMode)
                SearchRecordPair(folder.FirstId, 0);
            if (firstId > 0 && TryGetPageBlock(firstId, out blockDescriptor) && !(blockDescriptor.Offset2 + blockDescriptor.Kind > fileSize))
            {
                ExtendedRecord _zRef = new ExtendedRecord(blockDescriptor, firstId);


                if (!ParseBlockByType(ref itemIndex, ref subIndex, ref _zRef, ref itemSet) || itemSet.Tasks == null)
                {
                    ExtendedRecord _tmp_zRef = null;
                    bool bRes = false;
                    int iLen = blockDescriptor.Children != null ? blockDescriptor.Children.Count : 0;
                    while (false == bRes && iLen > 0)
                    {
                        // Children are taken from the end, so the last child is tried first.
                        _tmp_zRef = new ExtendedRecord((RecordBase)blockDescriptor.Children[--iLen], firstId);
                        itemIndex = -1;
                        subIndex = -1;
                        itemSet = new PstFileIndex();
                        if (_tmp_zRef != null && ParseBlockByType(ref itemIndex, ref subIndex, ref _tmp_zRef, ref itemSet))
                        {
                            bRes = true;
                        }
                    }
                    if (false == bRes)
                        return false;
                }
            }
            else { return false; }

            string strColValue = string.Empty;
            bool blnValFound = false;
            string strPropName = string.Empty;
            DataRow dr = table.NewRow();

            strPropName = "INDEX";
            // Columns are created on demand, so the schema grows as new properties appear. Rows
            // added earlier hold DBNull in the new columns.
            if (!table.Columns.Contains(strPropName))
                table.Columns.Add(strPropName, typeof(string));
            if (table.Columns.Contains(strPropName))
                dr[strPropName] = folder.Checksum.ToString();

            try
            {
                foreach (PstFileIndex.RecordLayout item in itemSet.Tasks)
                {
                    property = item;

                    strColValue = string.Empty;
                    blnValFound = false;

                    // If Node type is 30, 31, 3 or 11, extract data , else leave blank
                    if (property.Depth == 0x1e || property.Depth == 0x1f || property.Depth == 0x03 || property.Depth == 0xb)
                    {
                        getItemValue(ref itemSet, ref property, ref itemValue);
                        // The cast assumes getItemValue produced a string; if it did not, the cast
                        // throws and the catch drops the whole row.
                        strColValue = (string)itemValue;
                        blnValFound = true;
                    }
                    if (blnValFound)
                    {
                        // Example: a property whose Height is 0x37 goes into column "0037", the
                        // only column that is sanitized as a file name.
                        strPropName = property.Height.ToString("X4");
                        if (!table.Columns.Contains(strPropName))
                            table.Columns.Add(strPropName, typeof(string));
                        if (!string.IsNullOrEmpty(strPropName) && "0037" == strPropName)
                        {
                            //Replace invalid chars with _
                            SanitizeFileName(ref strColValue);
                        }
                        if (table.Columns.Contains(strPropName))
                            dr[strPropName] = strColValue;
                    }
                }
            }
            catch (Exception)
            {
                result = false;
                return result;
            }

            if (scanOptions.m_bSkipSystemFolders)
            {
                // When system folders are skipped, the row is added only if IsAllowedName returns
                // false for the checksum string; otherwise every row is added.
                if (!IsAllowedName(folder.Checksum.ToString()))
                    table.Rows.Add(dr);
            }
            else
                table.Rows.Add(dr);
            result = true;
            return result;

        }

        /// <summary>
        /// Decrypts the buffer in place according to location.Kind and stores it as the only entry
        /// of DataBlocks. ParseIndexPage then builds BlockMaps from block 0. Item entries are
        /// loaded only when bytes 2 and 3 are 0xEC and 0xBC; any other block returns true with no
        /// entries loaded. Each step that fails returns false at once, and exceptions are logged
        /// and reported as false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadCompressibleBlock(ref byte[] data, ref int index, ref ExtendedRecord location, ref PstFileIndex itemSet)
        {
            if (data == null || data.Length == 0)
                return false;
            else
            {
                try
                {
                    itemSet.DataBlocks = new ArrayList();
                    if (!DecryptCompressibleBlk(ref data, location.Kind))
                        return false;
                    itemSet.DataBlocks.Add(data);
                    itemSet.BlockMaps = new ArrayList();
                    if (!ParseIndexPage(0, ref itemSet))
                        return false;
                    if (0xec == data[2] && 0xbc == data[3])
                    {
                        if (!LoadItemEntries(ref index, ref itemSet))
                            return false;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Fatal(ex.Message);
                    Logger.Fatal(ex.StackTrace);
                    return false;
                }
            }
        }
        /// <summary>
        /// LoadBlockData at level 1 fills DataBlocks, and then index parsing and entry loading
        /// follow in that order. Unlike the decrypting readers, entry loading here does not depend
        /// on a byte check. The first step that fails returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadLevel1Block(ref int index, ref ExtendedRecord location, ref PstFileIndex itemSet)
        {
            try
            {
                itemSet.DataBlocks = new ArrayList();
                if (!LoadBlockData(1, location, ref itemSet))
                    return false;
                itemSet.BlockMaps = new ArrayList();
                if (!ParseIndexPage(0, ref itemSet))
                    return false;
                if (!LoadItemEntries(ref index, ref itemSet))
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Fatal("CPstFileReader:GetAttachmentWith64kInfoFrmPST:iOffset:" + location.Offset2.ToString() + ":" + ex.Message);
                return false;
            }
        }
        //Decryption
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadStrongBlock(ref byte[] data, ref int index, ref ExtendedRecord location, ref PstFileIndex itemSet)
        {
            // Follows the same path as ReadCompressibleBlock, except that decryption uses
            // location.BlockId together with location.Kind.
            if (data == null || data.Length == 0)
                return false;
            else
            {
                try
                {
                    itemSet.DataBlocks = new ArrayList();
                    if (!DecryptStrongBlk(location.BlockId, location.Kind, ref data))
                        return false;
                    itemSet.DataBlocks.Add(data);
                    itemSet.BlockMaps = new ArrayList();
                    if (!ParseIndexPage(0, ref itemSet))
                        return false;
                    if (0xec == data[2] && 0xbc == data[3])
                    {
                        if (!LoadItemEntries(ref index, ref itemSet))
                            return false;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Fatal(ex.Message);
                    Logger.Fatal(ex.StackTrace);
                    return false;
                }
            }
        }
        /// <summary>
        /// The same sequence as ReadLevel1Block, except that LoadBlockData is asked for level 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadLevel2Block(ref int index, ref ExtendedRecord location, ref PstFileIndex itemSet)
        {
            try
            {
                itemSet.DataBlocks = new ArrayList();
                if (!LoadBlockData(2, location, ref itemSet))
                    return false;
                itemSet.BlockMaps = new ArrayList();
                if (!ParseIndexPage(0, ref itemSet))
                    return false;
                if (!LoadItemEntries(ref index, ref itemSet))
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Adds the helper columns if they are missing, then sets each row's parent id, scope and
        /// "INDEX Path". A row's path is its parent row's path, a backslash and the row's own name.
        /// A row is flagged for a second pass when its parent's path was still empty or its key is
        /// lower than its parent id. Returns false only when the table is missing or an exception
        /// reaches the outer catch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool BuildFolderPaths()
        {
            if (m_dTblFolders == null)
                return false;
            else
            {
                try
                {
                    if (!m_dTblFolders.Columns.Contains("IndexParentID"))
                        m_dTblFolders.Columns.Add("IndexParentID", typeof(string));

                    if (!m_dTblFolders.Columns.Contains("INDEX Path"))
                        m_dTblFolders.Columns.Add("INDEX Path", typeof(string));

                    if (!m_dTblFolders.Columns.Contains("ConvScope"))
                        m_dTblFolders.Columns.Add("ConvScope", typeof(string));

                    if (!m_dTblFolders.Columns.Contains("0037"))
                        m_dTblFolders.Columns.Add("0037", typeof(string));

                    DataRow[] dr;
                    dr = m_dTblFolders.Select("", " Index Path Asc ");
                    long lngIndex = 0, lngKey = 0, lngVal = 0;
                    bool bCalOtherIndex = false;
                    int iCurrentVariable;
                    string curretPath;
                    for (int i = 0; i < dr.Length; i++)
                    {
                        try
                        {
                            string strPath = string.Empty;
                            if (DBNull.Value != dr[i]["0037"])
                                strPath = (string)dr[i]["0037"];

                            string strIndex = "Index";

                            // Backslashes in the name are turned into the literal text "Index" so
                            // they cannot be read as separators; for example, "A\B" becomes
                            // "AIndexB".
                            strPath = strPath.Replace(@"/\/|/\/", strIndex).Replace("\\", strIndex);

                            dr[i]["0037"] = strPath;

                            lngIndex = 0;
                            // A row whose INDEX is not numeric throws here, and the per-row catch
                            // skips that row in this pass.
                            lngKey = long.Parse((string)dr[i]["INDEX"]);

                            ExtendedBlockHeader oRef;
                            if (TryGetRecord(lngKey, out oRef))
                            {
                                // The parent id comes from the record's Version. When TryGetRecord
                                // fails, lngIndex stays 0, so the search that follows looks for a
                                // row whose INDEX is 0.
                                lngIndex = oRef.Version;
                                dr[i]["IndexParentID"] = lngIndex.ToString();
                            }
                            dr[i]["ConvScope"] = "Others";

                            // Key 290 gets a fixed name and path and the "Orphan" scope, and its
                            // parent lookup is skipped.
                            if (290 == lngKey)
                            {
                                dr[i]["0037"] = "Recover Records Only";
                                dr[i]["INDEX Path"] = "Recover Records Only";
                                dr[i]["ConvScope"] = "Orphan";
                            }

                            else
                            {
                                if (lngKey < lngIndex)
                                {
                                    bCalOtherIndex = true;
                                }

                                for (int j = 0; j < dr.Length; j++)
                                {
                                    lngVal = long.Parse((string)dr[j]["INDEX"]);
                                    if (lngVal == lngIndex)
                                    {
                                        // A parent with no path yet still produces a path for the
                                        // child: DBNull.ToString() is empty, so a child named
                                        // "Inbox" gets "\Inbox", and the flag requests the second
                                        // pass.
                                        if (dr[j]["INDEX Path"] == DBNull.Value || string.IsNullOrEmpty((string)dr[j]["INDEX Path"]))
                                        {
                                            bCalOtherIndex = true;
                                        }
                                        {
                                            // Example: a parent path of "Root" and a name of
                                            // "Inbox" give "Root\Inbox". If no row matches the
                                            // parent id, "INDEX Path" is left unset.
                                            dr[i]["INDEX Path"] = (dr[j]["INDEX Path"]?.ToString() + "\\" + dr[i]["0037"]?.ToString());
                                        }
                                        break;
                                    }
                                }
                            }

                        }
                        catch (Exception)
                        {

                        }
                    }
                    iCurrentVariable = 1; // Removed the iterartion to 1 , to iterate once 
                    // The second pass runs at most once, because iCurrentVariable starts at 1, and
                    // only when the first pass flagged a row.
                    while (bCalOtherIndex && iCurrentVariable-- > 0)
                    {
                        dr = m_dTblFolders.Select("", "CreateDate Desc, Index Path Asc");
                        bCalOtherIndex = false;
                        for (int i = 0; i < dr.Length - 1; i++)
                        {
                            // A row without IndexParentID has no parent to repair against.
                            if (dr[i]["IndexParentID"] == DBNull.Value) continue;
                            // Here long.Parse has no per-row catch, so a non-numeric id ends the
                            // whole method through the outer catch.
                            lngIndex = long.Parse((string)dr[i]["IndexParentID"]);
                            for (int j = 0; j < dr.Length; j++)
                            {
                                lngVal = long.Parse((string)dr[j]["INDEX"]);
                                if (lngVal == lngIndex)
                                {
                                    // A path is rewritten only when it differs from the parent
                                    // path plus the name. A parent corrected earlier in this pass
                                    // hands its new path to children that come later in the sort
                                    // order.
                                    curretPath = dr[j]["INDEX Path"]?.ToString() + "\\" + dr[i]["0037"]?.ToString();
                                    if (dr[i]["INDEX Path"] == DBNull.Value || curretPath != (string)dr[i]["INDEX Path"])
                                    {
                                        dr[i]["INDEX Path"] = (dr[j]["INDEX Path"]?.ToString() + "\\" + dr[i]["0037"]?.ToString());
                                        bCalOtherIndex = true;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Creates the table if it is null, then resolves folderId. The folder record itself is
        /// tried first. If that fails, each of its Items is wrapped with folderId and tried from
        /// last to first until one produces a row. Returns false when the record is unknown or
        /// nothing produces a row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadFolderTable(long folderId, ref DataTable table)
        {
            bool result = false;
            ExtendedBlockHeader oRef;
            if (table == null)
                table = new DataTable();
            if (TryGetRecord(folderId, out oRef))
            {
                // oRef is passed by ref, so the Version rewrite in AddMessageRow also changes this
                // local copy.
                if (AddMessageRow(ref oRef, ref table))
                    result = true;
                else
                {
                    int iCountOfIndxsRecs = oRef.Items != null ? oRef.Items.Count : 0;
                    ExtendedBlockHeader indexRec = null;
                    while (false == result && iCountOfIndxsRecs > 0)
                    {
                        indexRec = new ExtendedBlockHeader((BlockHeader)oRef.Items[--iCountOfIndxsRecs], folderId);
                        if (AddMessageRow(ref indexRec, ref table))
                            result = true;
                    }
                }
            }
            return result;
        }

        #endregion
    }
}

/*
 * Recovers mail items from a store file with 64-bit index entries and turns each one into a
 * DataRow, with tables of its attachments and recipients. A recoverItem overload first tries the
 * given leaf node and then its Items from last to first, calling TryRecoverItemFromNode or
 * TryRecoverItemWithParams. Those calls locate the descriptor and storage records by id, parse
 * them with base-class readers, apply the item-type switches in ScanState and fill the row. When
 * the parsed item lists child blocks in BlockIndex, generateDetailedInfoOfAttachments recovers
 * each one the same way, recursing for nested attachments. TryRecoverItemFromNode rewrites the
 * shared resultNode field on every call.
 */
using Blocks.Extended;
using TORTEZA.MailExaminerCommon;
using Cryptography.Loader;
using log4net;
using Pst.Index;
using PstBlocks;
using PstIndex;
using Records.ItemRecord;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace PrinoVex.Recovery.Email
{
    [Serializable()]
    public partial class PSTReader64Bit : PSTReaderManager
    {
        private short HeaderFlags;
        private long StoredSize;
        /// <summary>
        /// Rebuilt at the start of every TryRecoverItemFromNode call and filled with the masked ids
        /// that worked, so after attachments are expanded it holds the ids of the last attachment
        /// processed.
        /// </summary>
        private ExtendedBlockHeader resultNode;
        private static int instanceCount;

        public override event OnItemFound ItemFound;

        /// <summary>
        /// Writes bytes from index indx up to, but not including, count as two uppercase hex digits
        /// each; count is an end index, not a length, and the loop also stops at the array end. For
        /// bytes {0x0A, 0xFF, 0x10} with indx 1 and count 3 the text is "FF10". Always returns
        /// true, even after a logged exception.
        /// </summary>
        private bool AppendBytesToText(byte[] bytRes, int indx, int count, out StringBuilder strblr)
        {
            strblr = new StringBuilder();
            try
            {
                for (int i = indx; i < count && i < bytRes.Length; i++)
                {
                    strblr.Append(bytRes[i].ToString("X2"));
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return true;
        }

        /// <summary>
        /// Scans itemCnt packed 24-byte entries for the first one whose id equals p_lId and whose
        /// fields pass the range checks. Each entry holds an 8-byte id, an 8-byte offset, a 2-byte
        /// Kind and 6 more bytes. Returns null when nothing qualifies or reading fails.
        /// </summary>
        internal override RecordBase GetMatchingIndexNodeRec(long p_lId, int itemCnt, byte[] p_bytArrNode)
        {
            MemoryStream memNode = null;
            BinaryReader binReader = null;
            RecordBase selectedNode = null;
            try
            {
                memNode = new System.IO.MemoryStream(p_bytArrNode);
                binReader = new BinaryReader(memNode);

                long lNCon = 0;
                for (int i = 0; i < itemCnt; i++)
                {
                    selectedNode = new RecordBase();
                    // The id is read from every entry; the branches below then consume the other
                    // 16 bytes, so the reader stays aligned on entry boundaries.
                    lNCon = binReader.ReadInt64();

                    if (p_lId == lNCon)
                    {
                        selectedNode.Offset2 = binReader.ReadInt64();
                        selectedNode.Kind = binReader.ReadUInt16();
                        // Moves past the last 6 bytes of the matching entry, so a later entry with
                        // the same id can still be examined if this one is rejected.
                        binReader.BaseStream.Position += 6;
                        selectedNode.Children = null;

                        // An offset at or past the end of the file cannot be read, so scanning
                        // goes on to the next entries.
                        if (selectedNode.Offset2 >= fileSize)
                            continue;

                        // Accepts only ids of at least 4, offsets of at least 0x4800, and Kind
                        // from 4 to 0x2000 inclusive. For example, id 0x24 at offset 0x5000 with
                        // Kind 0x80 is returned, but the same entry with Kind 2 is skipped.
                        if (!(lNCon >= 4 && selectedNode.Offset2 >= 0x4800 && selectedNode.Kind >= 4 && selectedNode.Kind <= 0x2000))
                        {
                            continue;
                        }
                        return selectedNode;
                    }
                    else
                    {
                        // Skips the offset, Kind and trailing bytes of a non-matching entry: 16
                        // bytes, making 24 with the id.
                        binReader.BaseStream.Position += 16;
                        continue;
                    }

                }
            }
            catch (Exception ex)
            {
                // Reached, for example, when itemCnt asks for more entries than the buffer holds
                // and ReadInt64 hits the end of the stream.
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                return null;
            }
            finally
            {
                if (binReader != null)
                {
                    binReader.Close();
                    binReader = null;
                }
                if (memNode != null)
                {
                    memNode.Close();
                    memNode = null;
                }
                // Clears only the local copy of the reference; the caller's array is untouched.
                p_bytArrNode = null;
            }
            // Reached when no entry passes the checks.
            return null;
        }

        /// <summary>
        /// Splits a packed value into its upper 16 bits (p_iGUID) and the lower 16 bits shifted
        /// right by five (p_iFLAG). For 0x00050123 that gives GUID 5 and FLAG 0x123 &gt;&gt; 5 = 9.
        /// Both outputs are -1 only if an exception is caught.
        /// </summary>
        private bool SplitItemIndex(int p_iNAME2ID, ref int p_iGUID, ref int p_iFLAG)
        {
            p_iGUID = -1;
            p_iFLAG = -1;
            try
            {
                // int and uint operands are widened to long for the mask, so the result is cast
                // back to int. Because the shift is arithmetic, a value with its top bit set gives
                // a negative GUID.
                int iGUID = (int)(p_iNAME2ID & 0xFFFF0000);
                iGUID = iGUID >> 16;
                p_iGUID = iGUID;

                int iFLAG = (p_iNAME2ID & 0x0000FFFF);
                // Drops the five lowest bits, so FLAG always lies between 0 and 2047.
                iFLAG >>= 5;
                p_iFLAG = iFLAG;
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
        /// Tries the node itself first and then each entry of its Items from last to first,
        /// stopping at the first success. The out tables and the item type come from the last
        /// attempt made. The return value reports only whether an item was recovered; the
        /// attachment expansion that follows does not affect it.
        /// </summary>
        internal override bool recoverItem(ExtendedBlockHeader p_descLeafNode, ref DataRow p_dataRowObj, out DataTable p_allAttachments, out DataTable p_allRecipient, ref int p_iMailItemType, AttachFilterOptions p_oAttachFilter)
        {
            bool bSucceeded = false;
            PstFileIndex tblInfo = null;
            p_allAttachments = null; p_allRecipient = null;

            try
            {
                if (TryRecoverItemFromNode(p_descLeafNode, ref p_dataRowObj, out p_allAttachments, out p_allRecipient, ref p_iMailItemType, ref tblInfo, p_oAttachFilter))
                    bSucceeded = true;
                else
                {
                    // Items is read as a list of ExtendedBlockHeader; a null entry is passed over
                    // without an attempt.
                    int iParentCount = p_descLeafNode.Items != null ? p_descLeafNode.Items.Count : 0;
                    ExtendedBlockHeader parentNode = null;
                    while (!bSucceeded && iParentCount > 0)
                    {
                        parentNode = (ExtendedBlockHeader)p_descLeafNode.Items[--iParentCount];
                        // Cleared before each retry so that data left by a failed attempt is never
                        // used for attachments.
                        tblInfo = null;
                        if (parentNode != null && TryRecoverItemFromNode(parentNode, ref p_dataRowObj, out p_allAttachments, out p_allRecipient, ref p_iMailItemType, ref tblInfo, p_oAttachFilter))
                            bSucceeded = true;
                    }
                }

                // Only items that listed child blocks get attachment rows built; tblInfo here
                // comes from the last attempt.
                if (tblInfo.BlockIndex != null && tblInfo.BlockIndex.Count > 0)
                {
                    tblInfo = generateDetailedInfoOfAttachments(ref p_allAttachments, tblInfo, p_oAttachFilter);
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return bSucceeded;
        }

        /// <summary>
        /// Same fallback order as the overload above, but each attempt goes through
        /// TryRecoverItemWithParams. That method applies p_objParams.ObjectFilter, so an item
        /// rejected by the filter also counts as a failure and the remaining Items are tried.
        /// </summary>
        internal override bool recoverItem(ExtendedBlockHeader p_descLeafNode, ref DataRow p_dataRowObj, out DataTable p_allAttachments, out DataTable p_allRecipient, ref int p_iMailItemType, AttachFilterOptions p_oAttachFilter, GetParams p_objParams)
        {
            bool bSucceeded = false;
            PstFileIndex tblInfo = null;
            p_allAttachments = null; p_allRecipient = null;

            try
            {
                if (TryRecoverItemWithParams(p_descLeafNode, ref p_dataRowObj, out p_allAttachments, out p_allRecipient, ref p_iMailItemType, ref tblInfo, p_oAttachFilter, p_objParams))
                    bSucceeded = true;
                else
                {
                    int iParentCount = p_descLeafNode.Items != null ? p_descLeafNode.Items.Count : 0;
                    ExtendedBlockHeader parentNode = null;
                    while (!bSucceeded && iParentCount > 0)
                    {
                        parentNode = (ExtendedBlockHeader)p_descLeafNode.Items[--iParentCount];
                        tblInfo = null;
                        if (parentNode != null && TryRecoverItemWithParams(parentNode, ref p_dataRowObj, out p_allAttachments, out p_allRecipient, ref p_iMailItemType, ref tblInfo, p_oAttachFilter, p_objParams))
                            bSucceeded = true;
                    }
                }


                if (tblInfo.BlockIndex != null && tblInfo.BlockIndex.Count > 0)
                {
                    tblInfo = generateDetailedInfoOfAttachments(ref p_allAttachments, tblInfo, p_oAttachFilter);
                }

            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return bSucceeded;
        }

        // Recovers the attachments of an item and adds a row for each of them.
        private PstFileIndex generateDetailedInfoOfAttachments(ref DataTable p_tblAttchDetails, PstFileIndex tblInfo, AttachFilterOptions p_oAttachFilter)
        {
            // Each attachment row gets the built item object, its item type and its BlockIndex
            // key. The original tblInfo reference is returned unchanged.
            try
            {
                // Stays false only when FilterOptions exists and has ExcludeAll set; tblInfo does
                // not change inside the loop, so every attachment takes the same path.
                bool blnmodifiedCache = false;
                if (tblInfo.BlockIndex != null && tblInfo.BlockIndex.Count > 0)
                {
                    string strInPCol = "dataRowPC";
                    string strInAIdxCol = "rAIndex";
                    // The bool column tells rows added by this call (true) from rows already in
                    // the table (false), so callers can pick out the recovered attachments.
                    if (p_tblAttchDetails != null && !p_tblAttchDetails.Columns.Contains(strInPCol))
                        p_tblAttchDetails.Columns.Add(strInPCol, typeof(bool));
                    if (p_tblAttchDetails.Rows.Count > 0)
                    {
                        for (int i = 0; i < p_tblAttchDetails.Rows.Count; i++)
                        {
                            // Rows already present are marked false before any new rows are
                            // appended.
                            p_tblAttchDetails.Rows[i][strInPCol] = false;
                        }
                    }
                    string strIMsgCol = "msgContVect";
                    string strIRowType = "rType";
                    // Keys are the ids under which the parsed item listed its child blocks; each
                    // key goes into rAIndex so the row can be matched back to its entry.
                    foreach (KeyValuePair<long, ExtendedBlockHeader> htItem in tblInfo.BlockIndex)
                    {
                        ExtendedBlockHeader attachNode = htItem.Value;
                        PstFileIndex tblInfoOfAttachments = null;
                        DataTable p_allAttachments = null;
                        DataTable p_allRecipient = null;
                        DataTable tblDataRows = null;
                        DataRow dataRowObj = null;
                        // A separate scratch table per attachment, so columns added while filling
                        // the row never reach the caller's tables.
                        tblDataRows = new DataTable();
                        dataRowObj = tblDataRows.NewRow();
                        // Starts as 4. The full path resets it to 0 before parsing. On the light
                        // path it is passed to ReadBlockByType, and it is still 4 if no descriptor
                        // block is found.
                        int iMailItemType = 4;

                        if (tblInfo == null)
                            blnmodifiedCache = true;
                        else if (tblInfo.FilterOptions == null)
                            blnmodifiedCache = true;
                        else if (!tblInfo.FilterOptions.ExcludeAll)
                            blnmodifiedCache = true;

                        // The full path also reads the storage block, so it yields the
                        // attachment's own attachment and recipient tables. The light path below
                        // reads only the descriptor block, and both tables stay null.
                        if (blnmodifiedCache)
                            TryRecoverItemFromNode(attachNode, ref dataRowObj, out p_allAttachments, out p_allRecipient, ref iMailItemType, ref tblInfoOfAttachments, p_oAttachFilter);
                        else
                        {
                            RecordBase descIndexObj;
                            // Same id masking as in TryRecoverItemFromNode: the top and lowest
                            // bits are cleared.
                            long l_DescId = attachNode.FirstId & 0x7FFFFFFFFFFFFFFE;
                            long ltParentId = attachNode.LastId & 0x7FFFFFFFFFFFFFFE;

                            int matchcount = 0;
                            if (scanMode == 1)
                                SearchRecordPair(l_DescId, ltParentId);
                            // Rejects a record whose offset plus Kind would reach past the end of
                            // the file.
                            if (l_DescId > 0 && TryGetPageBlock(l_DescId, out descIndexObj) && !(descIndexObj.Offset2 + descIndexObj.Kind > fileSize))
                            {
                                ExtendedRecord attchMTemp = new ExtendedRecord(descIndexObj, l_DescId);
                                attchMTemp.BlockId = l_DescId;

                                tblInfoOfAttachments = new PstFileIndex();
                                // On success the properties parsed from the descriptor block alone
                                // fill the scratch row.
                                if (ReadBlockByType(ref iMailItemType, ref matchcount, ref attchMTemp, ref tblInfoOfAttachments))
                                {
                                    FillRowFromProperties(ref tblInfoOfAttachments, ref dataRowObj);
                                }
                            }
                        }

                        tblDataRows.Rows.Add(dataRowObj);
                        // Recurses when the attachment lists child blocks of its own. Its rows go
                        // into that attachment's table p_allAttachments, which is then handed to
                        // CreateItem; they are not added to the caller's table.
                        if (tblInfoOfAttachments != null && tblInfoOfAttachments.BlockIndex != null && tblInfoOfAttachments.BlockIndex.Count > 0)
                        {
                            tblInfoOfAttachments = generateDetailedInfoOfAttachments(ref p_allAttachments, tblInfoOfAttachments, p_oAttachFilter);

                        }
                        object otypeValue = null;
                        // CreateItem receives the recovered row, tables and item type and returns
                        // the object placed in the msgContVect column.
                        otypeValue = CreateItem(attachNode, p_allAttachments, p_allRecipient, dataRowObj, iMailItemType, ref otypeValue);
                        // The columns are added on first use, so a table without attachments never
                        // gains them.
                        if (!p_tblAttchDetails.Columns.Contains(strIMsgCol))
                            p_tblAttchDetails.Columns.Add(strIMsgCol, typeof(object));
                        if (!p_tblAttchDetails.Columns.Contains(strIRowType))
                            p_tblAttchDetails.Columns.Add(strIRowType, typeof(int));
                        if (!p_tblAttchDetails.Columns.Contains(strInAIdxCol))
                            p_tblAttchDetails.Columns.Add(strInAIdxCol, typeof(long));

                        DataRow dTRw = null;
                        dTRw = p_tblAttchDetails.NewRow();
                        dTRw[strIMsgCol] = otypeValue;
                        dTRw[strIRowType] = iMailItemType;
                        dTRw[strInPCol] = true;
                        dTRw[strInAIdxCol] = htItem.Key;
                        p_tblAttchDetails.Rows.Add(dTRw);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            // tblInfo is returned as it was passed in; only p_tblAttchDetails has changed.
            return tblInfo;
        }

        /// <summary>
        /// Recovers one item from the descriptor id (FirstId) and storage id (LastId) of a leaf
        /// node. It parses the descriptor block into tblInfo, falling back to the record's Children
        /// from last to first. The item is then dropped if its type is switched off. If a storage
        /// id is present, the attachment and recipient tables are built, also with a children
        /// fallback. Finally the row is filled and the deleted flag is set. It returns false when
        /// either block can be found but none of its candidates parses, when the type is skipped,
        /// or when an exception occurs.
        /// </summary>
        internal bool TryRecoverItemFromNode(ExtendedBlockHeader p_descLeafNode, ref DataRow p_dataRowObj, out DataTable p_allAttachments, out DataTable p_allRecipient, ref int p_iMailItemType, ref PstFileIndex tblInfo, AttachFilterOptions p_oAttachFilter)
        {
            RecordBase descIndexObj = null;
            RecordBase storageIndexObj = null;
            ExtendedRecord childNode = null;
            int matchcount = 0;
            long l_DescId = 0;
            long ltParentId = 0;
            bool bFound = false;
            p_allAttachments = null; p_allRecipient = null;
            // Replaced before any parsing, so a failed call still leaves a fresh, mostly empty
            // resultNode.
            resultNode = new ExtendedBlockHeader();
            try
            {
                p_iMailItemType = 0;
                // The mask clears the top bit and the lowest bit, so 0x21 and 0x8000000000000021
                // both become 0x20.
                l_DescId = p_descLeafNode.FirstId & 0x7FFFFFFFFFFFFFFE;
                ltParentId = p_descLeafNode.LastId & 0x7FFFFFFFFFFFFFFE;
                tblInfo = new PstFileIndex();
                tblInfo.FilterOptions = p_oAttachFilter;

                // In scanMode 1 the id pair is searched first, before the lookups below.
                if (scanMode == 1)
                {
                    SearchRecordPair(l_DescId, ltParentId);
                }

                // The record must end within the file. With fileSize 0x10000, offset 0xFF00 and
                // Kind 0x200, the end is 0x10100, so the record is rejected.
                if (l_DescId > 0 && TryGetPageBlock(l_DescId, out descIndexObj) && !(descIndexObj.Offset2 + descIndexObj.Kind > fileSize))
                {
                    ExtendedRecord messageNodeObj = new ExtendedRecord(descIndexObj, l_DescId);
                    // Set as soon as the descriptor record is found, before parsing, so it stays
                    // 100 even if every candidate later fails.
                    resultNode.Checksum = 100;
                    if (!ReadBlockByType(ref p_iMailItemType, ref matchcount, ref messageNodeObj, ref tblInfo))
                    {
                        bFound = false;
                        // Children are tried from last to first. Each try resets the type and
                        // matchcount to -1 and starts a fresh tblInfo, so no state carries over
                        // from the failed parse.
                        int iChildCount = descIndexObj.Children != null ? descIndexObj.Children.Count : 0;
                        while (!bFound && iChildCount > 0)
                        {
                            childNode = new ExtendedRecord((RecordBase)descIndexObj.Children[--iChildCount], l_DescId);
                            childNode.BlockId = l_DescId;
                            p_iMailItemType = -1;
                            matchcount = -1;
                            tblInfo = new PstFileIndex();
                            tblInfo.FilterOptions = p_oAttachFilter;
                            if (childNode != null && ReadBlockByType(ref p_iMailItemType, ref matchcount, ref childNode, ref tblInfo))
                            {
                                resultNode.FirstId = l_DescId;
                                bFound = true;
                            }
                        }
                        if (!bFound)
                            return false;
                    }
                    else
                    {
                        resultNode.FirstId = l_DescId;
                    }
                    // Keeps the match count from whichever candidate parsed.
                    tblInfo.Checksum = matchcount;
                }

                bool bSkipItem = false;
                // Without ScanState no item is skipped. Otherwise an item is dropped if its type
                // is switched off or IsItemTypeHandled rejects it.
                if (ScanState != null)
                {
                    // Types not listed here, including 0 when no descriptor block was read, are
                    // never skipped.
                    switch (p_iMailItemType)
                    {
                        case 4: // Email item
                            if (!ScanState.m_bMail || !IsItemTypeHandled(p_iMailItemType))
                                bSkipItem = true;
                            break;
                        case 2: // Appointment item
                            if (!ScanState.m_bCalendar || !IsItemTypeHandled(p_iMailItemType))
                                bSkipItem = true;
                            break;
                        case 1: // Contact item
                            if (!ScanState.m_bContact || !IsItemTypeHandled(p_iMailItemType))
                                bSkipItem = true;
                            break;
                        case 13: // Journal Item
                            if (!ScanState.m_bJournal || !IsItemTypeHandled(p_iMailItemType))
                                bSkipItem = true;
                            break;
                        case 5: // Notes Item
                            if (!ScanState.m_bNote || !IsItemTypeHandled(p_iMailItemType))
                                bSkipItem = true;
                            break;
                        case 6: // Task Item
                            if (!ScanState.m_bTask || !IsItemTypeHandled(p_iMailItemType))
                                bSkipItem = true;
                            break;
                        case 3: // DistList Item
                            if (!ScanState.m_bDistList || !IsItemTypeHandled(p_iMailItemType))
                                bSkipItem = true;
                            break;
                    }
                }
                if (bSkipItem)
                    return false;

                // A zero storage id, or one with no in-bounds record, skips this step, and the
                // item is still returned with descriptor data only.
                if (ltParentId > 0 && TryGetPageBlock(ltParentId, out storageIndexObj) && !(storageIndexObj.Offset2 + storageIndexObj.Kind > fileSize))
                {
                    ExtendedRecord storageNodeObj = new ExtendedRecord(storageIndexObj, ltParentId);
                    tblInfo.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();
                    tblInfo.MessageTable = null;
                    tblInfo.FolderTable = null;
                    tblInfo.Notes = null;
                    tblInfo.AttachmentTable = null;
                    // Set once from the leaf node; the child retries below reset only the tables,
                    // so this value carries into them.
                    tblInfo.TotalBytes = p_descLeafNode.Checksum;
                    if (!BuildAttachmentTable(ref matchcount, ref storageNodeObj, ref tblInfo))
                    {
                        bFound = false;
                        // Each child retry starts with a new blob index and cleared tables, so
                        // partial results from a failed candidate are discarded.
                        int iChildCount = storageIndexObj.Children != null ? storageIndexObj.Children.Count : 0;
                        while (!bFound && iChildCount > 0)
                        {
                            childNode = new ExtendedRecord((RecordBase)storageIndexObj.Children[--iChildCount], ltParentId);
                            tblInfo.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();
                            tblInfo.MessageTable = null;
                            tblInfo.FolderTable = null;
                            tblInfo.Notes = null;
                            tblInfo.AttachmentTable = null;
                            if (childNode != null && BuildAttachmentTable(ref matchcount, ref childNode, ref tblInfo))
                            {
                                resultNode.LastId = ltParentId;
                                bFound = true;
                            }
                        }
                        if (!bFound)
                            return false;
                    }
                    else
                    {
                        resultNode.LastId = ltParentId;
                    }
                }

                FillRowFromProperties(ref tblInfo, ref p_dataRowObj);
                // The column name comes from the resource table; the column is added on first use.
                string strDeletedCol = CryptoLoader.DecodeResourceString(12956);
                if (!p_dataRowObj.Table.Columns.Contains(strDeletedCol))
                    p_dataRowObj.Table.Columns.Add(strDeletedCol, typeof(bool));
                // With no descriptor record the item is marked as not permanently deleted.
                if (descIndexObj != null && isItemDeletedPermanently(descIndexObj.Offset2, descIndexObj.Kind))
                    p_dataRowObj[strDeletedCol] = true;
                else
                    p_dataRowObj[strDeletedCol] = false;
                if (tblInfo.AttachmentTable != null)
                    p_allAttachments = tblInfo.AttachmentTable;
                if (tblInfo.MessageTable != null)
                    p_allRecipient = tblInfo.MessageTable;
                // Raw block data is released once the row and tables are filled; the tables handed
                // out stay attached to tblInfo.
                tblInfo.DataBlocks = null;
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
        /// Follows TryRecoverItemFromNode with these differences: resultNode is left alone, a
        /// second storage lookup through TryGetRecord is tried, and the row is checked against
        /// p_objParams.ObjectFilter before it is accepted.
        /// </summary>
        internal bool TryRecoverItemWithParams(ExtendedBlockHeader p_descLeafNode, ref DataRow p_dataRowObj, out DataTable p_allAttachments, out DataTable p_allRecipient, ref int p_iMailItemType, ref PstFileIndex tblInfo, AttachFilterOptions p_oAttachFilter, GetParams p_objParams)
        {
            RecordBase descIndexObj = null;
            RecordBase storageIndexObj = null;
            ExtendedRecord childNode = null;
            int matchcount = 0;
            long l_DescId = 0;
            long ltParentId = 0;
            bool bFound = false;
            bool bPrimaryFound = false;
            p_allAttachments = null; p_allRecipient = null;
            try
            {
                p_iMailItemType = 0;
                l_DescId = p_descLeafNode.FirstId & 0x7FFFFFFFFFFFFFFE;
                ltParentId = p_descLeafNode.LastId & 0x7FFFFFFFFFFFFFFE;
                tblInfo = new PstFileIndex();
                tblInfo.FilterOptions = p_oAttachFilter;

                if (scanMode == 1)
                {
                    SearchRecordPair(l_DescId, ltParentId);
                }

                if (l_DescId > 0 && TryGetPageBlock(l_DescId, out descIndexObj) && !(descIndexObj.Offset2 + descIndexObj.Kind > fileSize))
                {
                    ExtendedRecord messageNodeObj = new ExtendedRecord(descIndexObj, l_DescId);
                    // A parse that leaves Tasks null also counts as a failure here, so the
                    // children are tried. A child that parses is accepted whether or not Tasks is
                    // set.
                    if (!ReadBlockByType(ref p_iMailItemType, ref matchcount, ref messageNodeObj, ref tblInfo) || tblInfo.Tasks == null)
                    {
                        bFound = false;
                        int iChildCount = descIndexObj.Children != null ? descIndexObj.Children.Count : 0;
                        while (!bFound && iChildCount > 0)
                        {
                            childNode = new ExtendedRecord((RecordBase)descIndexObj.Children[--iChildCount], l_DescId);
                            childNode.BlockId = l_DescId;
                            p_iMailItemType = -1;
                            matchcount = -1;
                            tblInfo = new PstFileIndex();
                            tblInfo.FilterOptions = p_oAttachFilter;
                            if (childNode != null && ReadBlockByType(ref p_iMailItemType, ref matchcount, ref childNode, ref tblInfo))
                            {
                                bFound = true;
                                bPrimaryFound = true;
                            }
                        }
                        if (!bFound)
                            return false;
                    }
                    else
                    {
                        bFound = true;
                        bPrimaryFound = true;
                    }
                    tblInfo.Checksum = matchcount;
                }

                bool bSkipItem = false;
                if (ScanState != null)
                {
                    switch (p_iMailItemType)
                    {
                        case 4: // Email item
                            if (!ScanState.m_bMail || !IsItemTypeHandled(p_iMailItemType))
                                bSkipItem = true;
                            break;
                        case 2: // Appointment item
                            if (!ScanState.m_bCalendar || !IsItemTypeHandled(p_iMailItemType))
                                bSkipItem = true;
                            break;
                        case 1: // Contact item
                            if (!ScanState.m_bContact || !IsItemTypeHandled(p_iMailItemType))
                                bSkipItem = true;
                            break;
                        case 13: // Journal Item
                            if (!ScanState.m_bJournal || !IsItemTypeHandled(p_iMailItemType))
                                bSkipItem = true;
                            break;
                        case 5: // Notes Item
                            if (!ScanState.m_bNote || !IsItemTypeHandled(p_iMailItemType))
                                bSkipItem = true;
                            break;
                        case 6: // Task Item
                            if (!ScanState.m_bTask || !IsItemTypeHandled(p_iMailItemType))
                                bSkipItem = true;
                            break;
                        case 3: // DistList Item
                            if (!ScanState.m_bDistList || !IsItemTypeHandled(p_iMailItemType))
                                bSkipItem = true;
                            break;
                    }
                }
                if (bSkipItem)
                    return false;

                // Storage recovery has three stages: the record from TryGetPageBlock, then the
                // record from TryGetRecord, then that record's children from last to first.
                if (ltParentId > 0 && TryGetPageBlock(ltParentId, out storageIndexObj) && !(storageIndexObj.Offset2 + storageIndexObj.Kind > fileSize))
                {
                    ExtendedRecord storageNodeObj = new ExtendedRecord(storageIndexObj, ltParentId);
                    tblInfo.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();
                    tblInfo.MessageTable = null;
                    tblInfo.FolderTable = null;
                    tblInfo.Notes = null;
                    tblInfo.AttachmentTable = null;
                    if (!BuildAttachmentTable(ref matchcount, ref storageNodeObj, ref tblInfo))
                    {
                        // Unlike the first lookup, the record from TryGetRecord is not checked
                        // against the file size.
                        storageIndexObj = null;
                        storageNodeObj = null;
                        if (TryGetRecord(ref storageIndexObj, ltParentId))
                        {
                            storageNodeObj = new ExtendedRecord(storageIndexObj, ltParentId);
                            tblInfo.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();
                            tblInfo.MessageTable = null;
                            tblInfo.FolderTable = null;
                            tblInfo.Notes = null;
                            tblInfo.AttachmentTable = null;
                            if (!BuildAttachmentTable(ref matchcount, ref storageNodeObj, ref tblInfo))
                            {
                                bFound = false;
                                int iChildCount = storageIndexObj.Children != null ? storageIndexObj.Children.Count : 0;
                                while (!bFound && iChildCount > 0)
                                {
                                    childNode = new ExtendedRecord((RecordBase)storageIndexObj.Children[--iChildCount], ltParentId);
                                    tblInfo.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();
                                    tblInfo.MessageTable = null;
                                    tblInfo.FolderTable = null;
                                    tblInfo.Notes = null;
                                    tblInfo.AttachmentTable = null;
                                    if (childNode != null && BuildAttachmentTable(ref matchcount, ref childNode, ref tblInfo))
                                    {
                                        bFound = true;
                                    }
                                }
                                // Storage failure rejects the item only when no descriptor block
                                // parsed either. An item with a parsed descriptor is kept without
                                // attachment or recipient tables.
                                if (!bFound && !bPrimaryFound)
                                    return false;
                            }
                        }
                    }
                }

                FillRowFromProperties(ref tblInfo, ref p_dataRowObj);
                // The filter runs on the filled row, so it must follow FillRowFromProperties; a
                // rejected item returns false before the deleted column is written.
                if (p_objParams != null && p_objParams.ObjectFilter != null)
                {
                    if (!MatchesFilter(p_objParams.ObjectFilter, p_dataRowObj))
                        return false;
                }

                string strDeletedCol = CryptoLoader.DecodeResourceString(12956);
                if (!p_dataRowObj.Table.Columns.Contains(strDeletedCol))
                    p_dataRowObj.Table.Columns.Add(strDeletedCol, typeof(bool));
                if (descIndexObj != null && isItemDeletedPermanently(descIndexObj.Offset2, descIndexObj.Kind))
                    p_dataRowObj[strDeletedCol] = true;
                else
                    p_dataRowObj[strDeletedCol] = false;
                if (tblInfo.AttachmentTable != null)
                    p_allAttachments = tblInfo.AttachmentTable;
                if (tblInfo.MessageTable != null)
                    p_allRecipient = tblInfo.MessageTable;
                tblInfo.DataBlocks = null;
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
        /// Renames columns whose names are hex ids to readable names. A name comes from the Label
        /// of an itemByTypeId entry, or from getItemNameFrmItemType using the raw id or the entry's
        /// Status id, or else becomes a numbered UnknownItem_ name. Returns true for a non-null
        /// table and false for null or after an exception.
        /// </summary>
        private bool replaceFieldNames(DataTable dtAttchments)
        {
            int cnt = 0;
            try
            {
                if (dtAttchments != null)
                {
                    for (int i = 0; i < dtAttchments.Columns.Count; i++)
                    {
                        DataColumn dcOldCol = dtAttchments.Columns[i];
                        int colInternalName = 0;
                        try
                        { colInternalName = int.Parse(dcOldCol.ColumnName, System.Globalization.NumberStyles.AllowHexSpecifier); }
                        catch (Exception) { colInternalName = -1; }
                        string strNewName = string.Empty;
                        ItemInfo pdtails;
                        // A Status other than -1 replaces the id used for the name lookup below; a
                        // Status of -1 means the entry's Label is used directly.
                        if (itemByTypeId.TryGetValue(colInternalName, out pdtails))
                        {
                            if (pdtails.Status != -1)
                                colInternalName = pdtails.Status;
                            else
                                strNewName = pdtails.Label;
                        }
                        if (strNewName == string.Empty)
                        {
                            if (!getItemNameFrmItemType(colInternalName, ref strNewName))
                            {
                                // The counter rises once per unnamed column, so unknown names stay
                                // distinct: UnknownItem_1_(, UnknownItem_2_( and so on, followed
                                // by the formatted id.
                                cnt++;
                                strNewName = "UnknownItem_" + cnt.ToString() + "_(" + colInternalName.ToString(CryptoLoader.DecodeResourceString(12978));
                            }
                        }
                        if (colInternalName != -1)
                        {
                            // Any other column that already has the new name is removed first,
                            // because DataTable column names must be unique and the rename would
                            // otherwise throw.
                            if (dtAttchments.Columns.IndexOf(strNewName) != -1)
                                dtAttchments.Columns.Remove(strNewName);
                            dcOldCol.ColumnName = strNewName;
                        }
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return false;
        }
    }
}

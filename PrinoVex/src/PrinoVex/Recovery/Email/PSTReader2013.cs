/*
 * Recovers Outlook 2013 items by turning each item header's FirstId and LastId into two offsets.
 * The block at the first offset is decoded into properties and a message type. The block at the
 * second offset is loaded into the attachment and recipient tables. recoverItem tries the header
 * itself first and then its Items from last to first, stopping at the first item that loads. A
 * type filter driven by ScanState can reject an item between the two loads. Embedded items listed
 * in the loaded details' BlockIndex are loaded the same way by BuildItemTable and appended as
 * extra attachment rows, recursing for deeper nesting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Data;
using Blocks.Extended;
using Cryptography.Loader;

[assembly: System.Reflection.AssemblyVersion("1.0.0.0")]

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// PST Reader 2013
    /// </summary>
    [Serializable]
    public partial class PSTReader2013 : PSTReaderManager
    {
        private bool hasMatch;
        private long lastOffset;
        /// <summary>
        /// Replaced with a new header on every LoadItem call. It records the offsets that decoded
        /// successfully and is given a Checksum of 100 when the first block is found.
        /// </summary>
        private ExtendedBlockHeader currentItem;
        /// <summary>
        /// Backing delegate for the ItemFound event; handlers are combined and removed through the
        /// accessors below.
        /// </summary>
        private OnItemFound itemFoundHandler;

        /// <summary>
        /// Explicit accessors store subscribers in itemFoundHandler instead of a compiler-generated
        /// field.
        /// </summary>
        public override event OnItemFound ItemFound
        {
            add { itemFoundHandler += value; }
            remove { itemFoundHandler -= value; }
        }

        /// <summary>
        /// Appends each byte in the range start up to end, end excluded, to hex using a format
        /// string decoded from resources, and returns the result through the out parameter.
        /// </summary>
        private bool BytesToHex(byte[] bytes, int start, int end, out System.Text.StringBuilder hex)
        {
            hex = new System.Text.StringBuilder();

            try
            {
                // The loop stops at end or at the array length, whichever comes first, so an end
                // beyond the array yields a shorter string rather than an exception.
                for (int index = start; index < end && index < bytes.Length; index++)
                {
                    hex.Append(bytes[index].ToString(CryptoLoader.DecodeResourceString(12860)));
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }

            // True is returned even when the catch block ran, so callers cannot tell a partial
            // string from a full one.
            return true;
        }

        /// <summary>
        /// Splits a 32-bit id into its upper 16 bits and bits 5 to 15 of its lower half. Both
        /// outputs are set to -1 first, so they stay -1 only if an exception is caught.
        /// </summary>
        private bool SplitItemId(Int32 id, ref int high, ref int low)
        {
            high = -1;
            low = -1;

            try
            {
                // The mask keeps only the upper 16 bits; the cast back to int restores a negative
                // value when bit 31 is set.
                Int32 highPart = (int)(id & 4294901760);
                // The arithmetic shift moves the upper half down and carries the sign, so an id
                // with bit 31 set yields a negative high value. For example, 0x00210045 gives high
                // 0x21, which is 33.
                high = highPart >> 16;

                Int32 lowPart = id & 0xFFFF;
                // Dropping the low 5 bits leaves bits 5 to 15. For 0x00210045 the low half is
                // 0x45, which is 69, and 69 >> 5 gives 2.
                low = lowPart >> 5;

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
        /// Loads one item into p_dataRowObj and exposes its attachment and recipient tables. If the
        /// header itself does not load, its child items are tried instead. The outcome of the first
        /// successful load is returned, or false if none succeed or an exception is logged.
        /// </summary>
        internal override bool recoverItem(
            ExtendedBlockHeader p_contactObj,
            ref System.Data.DataRow p_dataRowObj,
            out System.Data.DataTable p_allAttachments,
            out System.Data.DataTable p_allRecipient,
            ref int p_iMailItemType,
            TORTEZA.MailExaminerCommon.AttachFilterOptions p_oAttachmentFilter)
        {
            bool blnStatus = false;
            Pst.Index.PstFileIndex _generalDetails = null;

            p_allAttachments = null;
            p_allRecipient = null;

            try
            {
                // LoadItem fills the row and the out tables. When it succeeds, the child headers
                // are never looked at.
                if (LoadItem(p_contactObj, ref p_dataRowObj, out p_allAttachments, out p_allRecipient, ref p_iMailItemType,
                                ref _generalDetails))
                    blnStatus = true;

                else if (p_contactObj.Items != null && p_contactObj.Items.Count > 0)
                {
                    int count = p_contactObj.Items != null ? p_contactObj.Items.Count : 0;
                    ExtendedBlockHeader item = null;

                    // Children are tried from the last index down to zero, and the loop ends at
                    // the first child that loads.
                    while (!blnStatus && count > 0)
                    {
                        item = (ExtendedBlockHeader)p_contactObj.Items[--count];
                        // The details are cleared before each attempt, so after the loop
                        // _generalDetails holds what the last attempted load produced.
                        _generalDetails = null;

                        if (item != null)
                            if (LoadItem(item, ref p_dataRowObj, out p_allAttachments, out p_allRecipient, ref p_iMailItemType,
                                ref _generalDetails))
                                blnStatus = true;
                    }
                }

                // Embedded items are expanded only when the loaded details list sub-blocks in
                // BlockIndex. BuildItemTable appends them to p_allAttachments.
                if (_generalDetails.BlockIndex != null && _generalDetails.BlockIndex.Count > 0)
                    _generalDetails = BuildItemTable(ref p_allAttachments, _generalDetails);
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }

            return blnStatus;
        }

        /// <summary>
        /// Works like the overload above, but each load goes through LoadItemWithParams, so
        /// p_objParams can reject an item through its object filter.
        /// </summary>
        internal override bool recoverItem(
            ExtendedBlockHeader p_contactObj,
            ref System.Data.DataRow p_dataRowObj,
            out System.Data.DataTable p_allAttachments,
            out System.Data.DataTable p_allRecipient,
            ref int p_iMailItemType,
            TORTEZA.MailExaminerCommon.AttachFilterOptions p_oAttachmentFilter,
            TORTEZA.MailExaminerCommon.GetParams p_objParams)
        {
            bool blnStatus = false;
            Pst.Index.PstFileIndex _generalDetails = null;

            p_allAttachments = null;
            p_allRecipient = null;

            try
            {
                // On success, this fills the row and out tables in the same way as LoadItem.
                if (LoadItemWithParams(p_contactObj, ref p_dataRowObj, out p_allAttachments, out p_allRecipient, ref p_iMailItemType,
                                ref _generalDetails, p_objParams))
                    blnStatus = true;

                else if (p_contactObj.Items != null && p_contactObj.Items.Count > 0)
                {
                    int count = p_contactObj.Items != null ? p_contactObj.Items.Count : 0;
                    ExtendedBlockHeader item = null;

                    while (!blnStatus && count > 0)
                    {
                        item = (ExtendedBlockHeader)p_contactObj.Items[--count];
                        _generalDetails = null;

                        if (item != null)
                            if (LoadItemWithParams(item, ref p_dataRowObj, out p_allAttachments, out p_allRecipient, ref p_iMailItemType,
                                ref _generalDetails, p_objParams))
                                blnStatus = true;
                    }
                }

                if (_generalDetails.BlockIndex != null && _generalDetails.BlockIndex.Count > 0)
                    _generalDetails = BuildItemTable(ref p_allAttachments, _generalDetails);
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }

            return blnStatus;
        }

        /// <summary>
        /// method for update attached msg item properly
        /// </summary>
        private Pst.Index.PstFileIndex BuildItemTable(ref DataTable p_allAttachments, Pst.Index.PstFileIndex _generalDetails)
        {
            // Adds a boolean flag column to p_allAttachments and sets it to false on the existing
            // rows. Each BlockIndex entry is then loaded into a row of its own table, turned into
            // an object by CreateItem, and added as a new attachment row with the flag set. The
            // same details instance is returned.
            try
            {
                bool check = false;
                if (_generalDetails.BlockIndex != null && _generalDetails.BlockIndex.Count > 0)
                {
                    string hasAttachedMsgItem = CryptoLoader.DecodeResourceString(12868);
                    string subRowId = CryptoLoader.DecodeResourceString(12898);
                    if (p_allAttachments != null)
                    {
                        // The flag column is added only once, so repeated or recursive calls on
                        // the same table do not fail on a duplicate column.
                        if (!p_allAttachments.Columns.Contains(hasAttachedMsgItem))
                            p_allAttachments.Columns.Add(hasAttachedMsgItem, typeof(bool));
                    }

                    #region update row values

                    if (p_allAttachments.Rows.Count > 0)
                    {
                        // Rows that already exist are real attachments, so they are marked false
                        // before any embedded rows are added with the flag set to true.
                        for (int loop = 0; loop < p_allAttachments.Rows.Count; loop++)
                        {
                            p_allAttachments.Rows[loop][hasAttachedMsgItem] = false;
                        }
                    }

                    string objectValue = CryptoLoader.DecodeResourceString(1126);
                    string pst_ItemType = CryptoLoader.DecodeResourceString(12906);

                    // Each key in BlockIndex identifies one embedded item and is stored in the
                    // sub-row id column of the row that is added.
                    foreach (var item in _generalDetails.BlockIndex)
                    {
                        ExtendedBlockHeader _child = item.Value;

                        Pst.Index.PstFileIndex __generalDetails = null;
                        DataTable allAttachments = null;
                        DataTable p_allRecipient = null;
                        DataTable itemTable = new DataTable();
                        DataRow drAttachmentDataRow = itemTable.NewRow();
                        // Starts at 4 and is passed to CreateItem unchanged if no decode sets it.
                        int _iMailItemType = 4;

                        // The full load is chosen unless FilterOptions is present and has
                        // ExcludeAll set.
                        if (_generalDetails == null)
                            check = true;
                        else if (_generalDetails.FilterOptions == null)
                            check = true;
                        else if (!_generalDetails.FilterOptions.ExcludeAll)
                            check = true;

                        // The full load reads both blocks, so allAttachments and p_allRecipient
                        // can be filled for the embedded item.
                        if (check)
                            LoadItem(_child, ref drAttachmentDataRow, out allAttachments, out p_allRecipient, ref _iMailItemType, ref __generalDetails);
                        else
                        {
                            // This path decodes only the first block, so allAttachments and
                            // p_allRecipient stay null for the embedded item.
                            PstIndex.RecordBase local_1;
                            PstBlocks.ExtendedRecord emailItemObj;

                            long Offset1, Offset2;
                            // Both ids are masked to clear bit 0 and bit 63 in the same way as
                            // LoadItem does. For example, a FirstId of 33 becomes the offset 32.
                            Offset1 = _child.FirstId & 9223372036854775806L;
                            Offset2 = (_child.LastId & 9223372036854775806L);
                            int pst_UniqueKey = 0;
                            // In scanMode 1 the offset pair is searched for before the page
                            // lookup.
                            if (scanMode == 1)
                                TrySearchRecordPair(Offset1, Offset2);

                            // The block is decoded only if a record exists at the offset and its
                            // Offset2 plus Kind does not pass fileSize.
                            if (Offset1 > 0 && TryGetPageBlock(Offset1, out local_1) && local_1.Offset2 + local_1.Kind <= fileSize)
                            {
                                emailItemObj = new PstBlocks.ExtendedRecord(local_1, Offset1);
                                __generalDetails = new Pst.Index.PstFileIndex();
                                // The row is filled only when the decode succeeds; otherwise it is
                                // added empty.
                                if (DecodeBlockByFormat(ref _iMailItemType, ref pst_UniqueKey, ref emailItemObj, ref __generalDetails))
                                {
                                    FillRowFromItems(ref __generalDetails, ref drAttachmentDataRow);
                                }
                            }
                        }

                        // The row belongs to itemTable, which is where the loaders add any columns
                        // they need. It is added here before CreateItem reads it.
                        itemTable.Rows.Add(drAttachmentDataRow);

                        // Embedded items that list sub-blocks of their own are expanded
                        // recursively into their own allAttachments table before the object is
                        // built.
                        if (__generalDetails != null &&
                            __generalDetails.BlockIndex != null && __generalDetails.BlockIndex.Count > 0)
                        {
                            __generalDetails = BuildItemTable(ref allAttachments, __generalDetails);
                        }

                        object objValue = null;
                        // CreateItem receives the row, the tables and the type, and its return
                        // value becomes the object stored in the new attachment row.
                        objValue = CreateItem(_child, allAttachments, p_allRecipient, drAttachmentDataRow, _iMailItemType, ref objValue);

                        // The object, item type and sub-row id columns are added the first time
                        // they are needed, so tables that already have them are left unchanged.
                        if (!p_allAttachments.Columns.Contains(objectValue))
                            p_allAttachments.Columns.Add(objectValue, typeof(object));

                        if (!p_allAttachments.Columns.Contains(pst_ItemType))
                            p_allAttachments.Columns.Add(pst_ItemType, typeof(int));

                        if (!p_allAttachments.Columns.Contains(subRowId))
                            p_allAttachments.Columns.Add(subRowId, typeof(long));

                        DataRow dr = p_allAttachments.NewRow();
                        dr[objectValue] = objValue;
                        dr[pst_ItemType] = _iMailItemType;
                        dr[hasAttachedMsgItem] = true;
                        // The BlockIndex key links the added row back to the embedded entry it
                        // came from.
                        dr[subRowId] = item.Key;
                        p_allAttachments.Rows.Add(dr);
                    }

                    #endregion
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }

            return _generalDetails;
        }

        /// <summary>
        /// Loads one item from its header. The first block is decoded into properties and a type,
        /// and a type filter is applied. The second block is then loaded into tables, the row is
        /// filled, and a deletion flag is set. Returns false when neither block nor any of its
        /// children decodes, when the type is filtered out, or when an exception is logged.
        /// </summary>
        internal bool LoadItem(
            ExtendedBlockHeader p_contactObj,
            ref System.Data.DataRow p_attachmentDataRow,
            out System.Data.DataTable p_allAttachments,
            out System.Data.DataTable p_allRecipient,
            ref int p_iMailItemType,
            ref Pst.Index.PstFileIndex _generalDetails)
        {
            PstIndex.RecordBase local_1 = null;
            PstIndex.RecordBase local_2 = null;
            PstBlocks.ExtendedRecord emailItemObj = null;

            int pst_UniqueKey = 0;
            long Offset1 = 0, Offset2 = 0;
            bool check = false;
            string objNameColName = string.Empty;

            p_allAttachments = null;
            p_allRecipient = null;

            currentItem = new ExtendedBlockHeader();


            try
            {
                p_iMailItemType = 0;
                // Masking with 0x7FFFFFFFFFFFFFFE clears bit 0 and bit 63. An odd id such as 0x25
                // gives the offset 0x24, and a negative id becomes non-negative.
                Offset1 = p_contactObj.FirstId & 9223372036854775806L;
                Offset2 = (p_contactObj.LastId & 9223372036854775806L);

                _generalDetails = new Pst.Index.PstFileIndex();

                // In scanMode 1, TrySearchRecordPair is called with both offsets before either
                // block is looked up.
                if (scanMode == 1)
                    TrySearchRecordPair(Offset1, Offset2);

                // If the first offset is zero, has no record, or runs past fileSize, the property
                // decode is skipped. The type then stays 0, and loading continues with empty
                // details.
                if (Offset1 > 0 && TryGetPageBlock(Offset1, out local_1) && local_1.Offset2 + local_1.Kind <= fileSize)
                {
                    emailItemObj = new PstBlocks.ExtendedRecord(local_1, Offset1);
                    // This marks in currentItem that the first block was found, whether or not it
                    // then decodes.
                    currentItem.Checksum = 100;
                    check = DecodeBlockByFormat(ref p_iMailItemType, ref pst_UniqueKey,
                        ref emailItemObj, ref _generalDetails);

                    // When the record itself does not decode, its children are tried from last to
                    // first.
                    if (!check)
                    {
                        check = false;
                        int innerDataCount = local_1.Children != null ? local_1.Children.Count : 0;

                        // Each child attempt starts from a type and key of -1 and fresh details,
                        // so a failed attempt leaves nothing behind for the next one.
                        while (!check && innerDataCount > 0)
                        {
                            emailItemObj = new PstBlocks.ExtendedRecord(
                                (PstIndex.RecordBase)local_1.Children[--innerDataCount], Offset1);

                            p_iMailItemType = -1;
                            pst_UniqueKey = -1;
                            _generalDetails = new Pst.Index.PstFileIndex();

                            if (emailItemObj != null)
                                if (DecodeBlockByFormat(ref p_iMailItemType, ref pst_UniqueKey, ref emailItemObj, ref _generalDetails))
                                {
                                    currentItem.FirstId = Offset1;
                                    check = true;
                                }
                        }

                        if (!check)
                            return false;
                    }
                    else
                    {
                        currentItem.FirstId = Offset1;
                    }

                    // The key produced by the successful decode is stored as the details'
                    // Checksum.
                    _generalDetails.Checksum = pst_UniqueKey;
                }

                // The type filter applies only when ScanState is set. A listed type is rejected if
                // its ScanState flag is off or IsItemTypeHandled refuses it. Types not listed
                // here, including 0, pass through.
                if (p_iMailItemType == (int)MessageClass.IPM_CONTACT)
                {
                    if (ScanState != null)
                    {
                        if (!ScanState.m_bContact || !IsItemTypeHandled(p_iMailItemType))
                            return false;
                    }
                }
                else if (p_iMailItemType == (int)MessageClass.IPM_APPOINTMENT)
                {
                    if (ScanState != null)
                    {
                        if (!ScanState.m_bCalendar || !IsItemTypeHandled(p_iMailItemType))
                            return false;
                    }
                }
                else if (p_iMailItemType == (int)MessageClass.IPM_NOTE)
                {
                    if (ScanState != null)
                    {
                        if (!ScanState.m_bNote || !IsItemTypeHandled(p_iMailItemType))
                            return false;
                    }
                }
                else if (p_iMailItemType == (int)MessageClass.IPM_TASK)
                {
                    if (ScanState != null)
                    {
                        if (!ScanState.m_bTask || !IsItemTypeHandled(p_iMailItemType))
                            return false;
                    }
                }
                else if (p_iMailItemType == (int)MessageClass.IPM_JOURNAL)
                {
                    if (ScanState != null)
                    {
                        if (!ScanState.m_bJournal || !IsItemTypeHandled(p_iMailItemType))
                            return false;
                    }
                }
                else if (p_iMailItemType == (int)MessageClass.IPM_DISTLIST)
                {
                    if (ScanState != null)
                    {
                        if (!ScanState.m_bDistList || !IsItemTypeHandled(p_iMailItemType))
                            return false;
                    }
                }
                else if (p_iMailItemType == (int)MessageClass.IPM_MAIL)
                {
                    if (ScanState != null)
                    {
                        if (!ScanState.m_bMail || !IsItemTypeHandled(p_iMailItemType))
                            return false;
                    }
                }

                local_2 = null;

                // The second block is optional. If it is missing or out of range, the row is
                // filled from the properties alone.
                if (Offset2 > 0 && TryGetPageBlock(Offset2, out local_2) && local_2.Offset2 + local_2.Kind <= fileSize)
                {
                    emailItemObj = new PstBlocks.ExtendedRecord(local_2, Offset2);
                    // The owned blobs and all four tables are reset before each LoadItemTable
                    // attempt, so results from a failed attempt are not mixed into a later one.
                    _generalDetails.OwnedBlobIndex = new Dictionary<long, Pst.Index.PstFileIndex.OwnedBlob>();
                    _generalDetails.MessageTable = null;
                    _generalDetails.FolderTable = null;
                    _generalDetails.Notes = null;
                    _generalDetails.AttachmentTable = null;

                    // If the record fails, its children are tried from last to first. If none of
                    // them load, the whole item is rejected.
                    if (!LoadItemTable(ref pst_UniqueKey, ref emailItemObj, ref _generalDetails))
                    {
                        check = false;
                        int innerDataCount = local_2.Children != null ? local_2.Children.Count : 0;

                        while (!check && innerDataCount > 0)
                        {
                            emailItemObj = new PstBlocks.ExtendedRecord(
                                (PstIndex.RecordBase)local_2.Children[--innerDataCount], Offset2);

                            _generalDetails.OwnedBlobIndex = new Dictionary<long, Pst.Index.PstFileIndex.OwnedBlob>();
                            _generalDetails.MessageTable = null;
                            _generalDetails.FolderTable = null;
                            _generalDetails.Notes = null;
                            _generalDetails.AttachmentTable = null;

                            if (emailItemObj != null)
                                if (LoadItemTable(ref pst_UniqueKey, ref emailItemObj, ref _generalDetails))
                                {
                                    currentItem.LastId = Offset2;
                                    check = true;
                                }
                        }
                        if (!check)
                            return false;
                    }
                    else
                    {
                        currentItem.LastId = Offset2;
                    }
                }

                // The row is filled from whatever the two loads left in the details.
                FillRowFromItems(ref _generalDetails, ref p_attachmentDataRow);

                objNameColName = CryptoLoader.DecodeResourceString(12956);

                if (!p_attachmentDataRow.Table.Columns.Contains(objNameColName))
                    p_attachmentDataRow.Table.Columns.Add(objNameColName, typeof(bool));

                // The flag column, whose name is decoded from resources, is added on first use. It
                // is true only when a first block was found and isItemDeletedPermanently reports
                // its location.
                if (local_1 != null && isItemDeletedPermanently(local_1.Offset2, local_1.Kind))
                {
                    p_attachmentDataRow[objNameColName] = true;
                }
                else p_attachmentDataRow[objNameColName] = false;

                // The out tables are set only when the table load produced them; otherwise they
                // stay null.
                if (_generalDetails.AttachmentTable != null)
                    p_allAttachments = _generalDetails.AttachmentTable;

                if (_generalDetails.MessageTable != null)
                    p_allRecipient = _generalDetails.MessageTable;
                // The raw blocks are released only after the row and tables are taken. The value
                // readers in this class index into DataBlocks, so they cannot be used on these
                // details after this point.
                _generalDetails.DataBlocks = null;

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
        /// Follows LoadItem, with three differences. A property decode also counts as failed when
        /// it leaves Tasks null. Each failed block gets a second lookup through TryGetRecord before
        /// its children are tried. The filled row must pass p_objParams.ObjectFilter. currentItem
        /// is not updated here.
        /// </summary>
        internal bool LoadItemWithParams(
            ExtendedBlockHeader p_contactObj,
            ref System.Data.DataRow p_attachmentDataRow,
            out System.Data.DataTable p_allAttachments,
            out System.Data.DataTable p_allRecipient,
            ref int p_iMailItemType,
            ref Pst.Index.PstFileIndex _generalDetails, TORTEZA.MailExaminerCommon.GetParams p_objParams)
        {
            PstIndex.RecordBase local_1 = null;
            PstIndex.RecordBase local_2 = null;
            PstBlocks.ExtendedRecord emailItemObj = null;

            int pst_UniqueKey = 0;
            long Offset1, Offset2;
            bool check = false;
            string objNameColName = string.Empty;
            bool loadSuccess = false;

            p_allAttachments = null;
            p_allRecipient = null;

            try
            {
                p_iMailItemType = 0;
                Offset1 = p_contactObj.FirstId & 9223372036854775806L;
                Offset2 = (p_contactObj.LastId & 9223372036854775806L);

                _generalDetails = new Pst.Index.PstFileIndex();

                if (scanMode == 1)
                    TrySearchRecordPair(Offset1, Offset2);

                if (Offset1 > 0 && TryGetPageBlock(Offset1, out local_1) && local_1.Offset2 + local_1.Kind <= fileSize)
                {
                    emailItemObj = new PstBlocks.ExtendedRecord(local_1, Offset1);
                    check = DecodeBlockByFormat(ref p_iMailItemType, ref pst_UniqueKey,
                        ref emailItemObj, ref _generalDetails);

                    // A decode that leaves Tasks null is treated as a failure and triggers the
                    // retry.
                    if (!check || _generalDetails.Tasks == null)
                    {
                        local_1 = null;
                        emailItemObj = null;

                        // If this second lookup finds no record, the item is rejected only when
                        // the first decode also failed; a decode with null Tasks is kept.
                        if (TryGetRecord(ref local_1, Offset1))
                        {
                            emailItemObj = new PstBlocks.ExtendedRecord(local_1, Offset1);

                            check = DecodeBlockByFormat(ref p_iMailItemType, ref pst_UniqueKey,
                                ref emailItemObj, ref _generalDetails);

                            if (!check || _generalDetails.Tasks == null)
                            {
                                check = false;
                                int innerDataCount = local_1.Children != null ? local_1.Children.Count : 0;

                                // loadSuccess is set only when the first decode passes fully or a
                                // child decode succeeds. Later it decides whether a failed table
                                // load rejects the item.
                                loadSuccess = false;

                                while (!check && innerDataCount > 0)
                                {
                                    emailItemObj = new PstBlocks.ExtendedRecord(
                                        (PstIndex.RecordBase)local_1.Children[--innerDataCount], Offset1);

                                    p_iMailItemType = -1;
                                    pst_UniqueKey = -1;
                                    _generalDetails = new Pst.Index.PstFileIndex();

                                    if (emailItemObj != null)
                                        if (DecodeBlockByFormat(ref p_iMailItemType, ref pst_UniqueKey, ref emailItemObj, ref _generalDetails))
                                        {
                                            check = true;
                                            loadSuccess = true;
                                        }
                                }
                                if (!check)
                                    return false;
                            }
                        }
                        else if (!check)
                            return false;
                    }
                    else
                    {
                        // With the first decode fully successful, the retry and the child attempts
                        // are skipped.
                        loadSuccess = true;
                        check = true;
                    }

                    _generalDetails.Checksum = pst_UniqueKey;
                }

                if (p_iMailItemType == (int)MessageClass.IPM_CONTACT)
                {
                    if (ScanState != null)
                    {
                        if (!ScanState.m_bContact || !IsItemTypeHandled(p_iMailItemType))
                            return false;
                    }
                }
                else if (p_iMailItemType == (int)MessageClass.IPM_APPOINTMENT)
                {
                    if (ScanState != null)
                    {
                        if (!ScanState.m_bCalendar || !IsItemTypeHandled(p_iMailItemType))
                            return false;
                    }
                }
                else if (p_iMailItemType == (int)MessageClass.IPM_NOTE)
                {
                    if (ScanState != null)
                    {
                        if (!ScanState.m_bNote || !IsItemTypeHandled(p_iMailItemType))
                            return false;
                    }
                }
                else if (p_iMailItemType == (int)MessageClass.IPM_TASK)
                {
                    if (ScanState != null)
                    {
                        if (!ScanState.m_bTask || !IsItemTypeHandled(p_iMailItemType))
                            return false;
                    }
                }
                else if (p_iMailItemType == (int)MessageClass.IPM_JOURNAL)
                {
                    if (ScanState != null)
                    {
                        if (!ScanState.m_bJournal || !IsItemTypeHandled(p_iMailItemType))
                            return false;
                    }
                }
                else if (p_iMailItemType == (int)MessageClass.IPM_DISTLIST)
                {
                    if (ScanState != null)
                    {
                        if (!ScanState.m_bDistList || !IsItemTypeHandled(p_iMailItemType))
                            return false;
                    }
                }
                else if (p_iMailItemType == (int)MessageClass.IPM_MAIL)
                {
                    if (ScanState != null)
                    {
                        if (!ScanState.m_bMail || !IsItemTypeHandled(p_iMailItemType))
                            return false;
                    }
                }

                local_2 = null;

                if (Offset2 > 0 && TryGetPageBlock(Offset2, out local_2) && local_2.Offset2 + local_2.Kind <= fileSize)
                {
                    emailItemObj = new PstBlocks.ExtendedRecord(local_2, Offset2);
                    _generalDetails.OwnedBlobIndex = new Dictionary<long, Pst.Index.PstFileIndex.OwnedBlob>();
                    _generalDetails.MessageTable = null;
                    _generalDetails.FolderTable = null;
                    _generalDetails.Notes = null;
                    _generalDetails.AttachmentTable = null;

                    // The header's Checksum is passed in as TotalBytes before any table load is
                    // attempted.
                    _generalDetails.TotalBytes = p_contactObj.Checksum;

                    // If the table load fails, the block is looked up again with TryGetRecord. If
                    // that lookup finds nothing, loading continues without tables instead of
                    // rejecting the item.
                    if (!LoadItemTable(ref pst_UniqueKey, ref emailItemObj, ref _generalDetails))
                    {
                        emailItemObj = null;
                        local_2 = null;

                        // Each retry resets the blob index and tables first, so a failed attempt
                        // leaves nothing behind.
                        if (TryGetRecord(ref local_2, Offset2))
                        {
                            emailItemObj = new PstBlocks.ExtendedRecord(local_2, Offset2);

                            _generalDetails.OwnedBlobIndex = new Dictionary<long, Pst.Index.PstFileIndex.OwnedBlob>();
                            _generalDetails.MessageTable = null;
                            _generalDetails.FolderTable = null;
                            _generalDetails.Notes = null;
                            _generalDetails.AttachmentTable = null;

                            if (!LoadItemTable(ref pst_UniqueKey, ref emailItemObj, ref _generalDetails))
                            {
                                check = false;
                                int innerDataCount = local_2.Children != null ? local_2.Children.Count : 0;

                                while (!check && innerDataCount > 0)
                                {
                                    emailItemObj = new PstBlocks.ExtendedRecord(
                                        (PstIndex.RecordBase)local_2.Children[--innerDataCount], Offset2);

                                    _generalDetails.OwnedBlobIndex = new Dictionary<long, Pst.Index.PstFileIndex.OwnedBlob>();
                                    _generalDetails.MessageTable = null;
                                    _generalDetails.FolderTable = null;
                                    _generalDetails.Notes = null;
                                    _generalDetails.AttachmentTable = null;

                                    if (emailItemObj != null)
                                        if (LoadItemTable(ref pst_UniqueKey, ref emailItemObj, ref _generalDetails))
                                        {
                                            check = true;
                                        }
                                }
                                // A failed table block rejects the item only if the property block
                                // also lacked a full or child success.
                                if (!check && !loadSuccess)
                                    return false;
                            }
                        }
                    }
                }

                FillRowFromItems(ref _generalDetails, ref p_attachmentDataRow);

                // The object filter is checked against the filled row, before the deletion flag is
                // written for this item.
                if (p_objParams != null)
                {
                    if (p_objParams.ObjectFilter != null)
                    {
                        if (!MatchesFilter(p_objParams.ObjectFilter, p_attachmentDataRow))
                            return false;
                    }
                }

                objNameColName = CryptoLoader.DecodeResourceString(12956);

                if (!p_attachmentDataRow.Table.Columns.Contains(objNameColName))
                    p_attachmentDataRow.Table.Columns.Add(objNameColName, typeof(bool));

                // The deletion flag is set in the same way as in LoadItem, using the record from
                // the last lookup at the first offset.
                if (local_1 != null && isItemDeletedPermanently(local_1.Offset2, local_1.Kind))
                {
                    p_attachmentDataRow[objNameColName] = true;
                }
                else p_attachmentDataRow[objNameColName] = false;

                if (_generalDetails.AttachmentTable != null)
                    p_allAttachments = _generalDetails.AttachmentTable;

                if (_generalDetails.MessageTable != null)
                    p_allRecipient = _generalDetails.MessageTable;
                // The raw blocks are dropped only after the row, the filter and the out tables are
                // done.
                _generalDetails.DataBlocks = null;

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
}

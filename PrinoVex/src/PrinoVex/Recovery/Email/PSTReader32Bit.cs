/*
 * Recovers mail items from a PST-style file with 32-bit index entries by finding index records,
 * checking them, and turning descriptor leaves into data rows with attachment and recipient
 * tables. recoverItem drives the work. It tries the leaf with TryRecoverNode or
 * TryRecoverNodeWithParams, then tries the leaf's child items from last to first, then hands any
 * sub-items collected in the PstFileIndex map to FillRecoveredRows. FillRecoveredRows recovers
 * each sub-item in turn and appends it as a row to the attachment table. Each recovery parses the
 * data block (FirstId) for the item type and properties, drops types switched off in ScanState,
 * reads the message block (LastId) for sub-tables, and then fills the row.
 */
using TORTEZA.MailExaminerCommon;
using Cryptography.Loader;
using log4net;
using PstIndex;
using Blocks.Extended;
using TORTEZA.Reader;
using Records.ItemRecord;
using PrinoVex.Recovery;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using PstBlocks;
using Pst.Index;
namespace PrinoVex.Recovery.Email
{
    [Serializable]
    public partial class PSTReader32Bit : PSTReaderManager
    {
        public override event OnItemFound ItemFound;
        bool isLoaded;
        short progressPercent;
        long currentOffset;
        /// <summary>
        /// Reset by each recoverItem call. TryRecoverNode sets its Checksum before parsing and
        /// stores the data and message ids that parsed successfully.
        /// </summary>
        ExtendedBlockHeader currentLeaf;

        #region Internal Methods

        /// <summary>
        /// Appends each byte as two uppercase hex digits, from startIndex up to but not including
        /// endIndex, stopping early at the array's end. For example, {0x0A, 0xFF} with range 0..5
        /// gives "0AFF". The method always returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool BytesToHexString(byte[] p_value, int startIndex, int endIndex, out StringBuilder p_strBuild)
        {
            p_strBuild = new StringBuilder();
            for (int iLoopVar = startIndex; iLoopVar < endIndex && iLoopVar < p_value.Length; iLoopVar++)
            {
                p_strBuild.Append(p_value[iLoopVar].ToString("X2"));
            }
            return true;
        }
        #endregion
        #region Internal Methods

        /// <summary>
        /// To Get Matching Index Node Record
        /// </summary>
        /// <param name="p_lId"> Long - Node Id</param>
        /// <param name="itemCnt">Item Count</param>
        /// <param name="p_bytArrNode"> Array of Node Byte</param>
        /// <returns><see cref="RecordBase"/>IndexNode </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override RecordBase GetMatchingIndexNodeRec(long p_lId, int itemCnt, byte[] p_bytArrNode)
        {
            MemoryStream msMsgIndex = null;
            BinaryReader brMsgIndex = null;
            RecordBase idxNode = null;
            try
            {
                msMsgIndex = new MemoryStream(p_bytArrNode);
                brMsgIndex = new BinaryReader(msMsgIndex);
                long readInt32 = 0;

                int iLoopVar = 0;
                while (iLoopVar < itemCnt)
                {
                    // A fresh record is created for each entry, so a rejected match never leaks
                    // into a later return.
                    idxNode = new RecordBase();
                    readInt32 = brMsgIndex.ReadInt32();
                    // On a mismatch only the id has been read, so the else branch skips the other
                    // 8 bytes. This keeps the stride at 12 bytes on both paths.
                    if (p_lId == readInt32)
                    {
                        idxNode.Offset2 = brMsgIndex.ReadInt32();
                        idxNode.Kind = brMsgIndex.ReadUInt16();
                        // Skips the padding so the next read starts at the next entry.
                        brMsgIndex.BaseStream.Position += 2;
                        idxNode.Children = null;
                        if (idxNode.Offset2 < fileSize)
                        {
                            // An entry is accepted only if its id is at least 4, its offset lies
                            // before fileSize and is at least 0x4800, and its kind is between 4
                            // and 8192 inclusive.
                            if (readInt32 >= 4 && idxNode.Offset2 >= 0x4800 && idxNode.Kind >= 4
                                && idxNode.Kind <= 8192)
                            {
                                return idxNode;
                            }
                        }
                    }
                    else
                        brMsgIndex.BaseStream.Position += 8;
                    iLoopVar++;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                return null;
            }
            finally
            {
                if (brMsgIndex != null)
                {
                    brMsgIndex.Close();
                    brMsgIndex = null;
                }
                if (msMsgIndex != null)
                {
                    msMsgIndex.Close();
                    msMsgIndex = null;
                }
                p_bytArrNode = null;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override bool ValidateNode(RecordBase p_objNode, long p_lngId)
        {
            bool bRetVal = false;
            if (p_objNode != null && p_objNode.Offset2 <= TotalLength && p_objNode.Offset2 > 0 && p_objNode.Kind > 0)
            {
                MemoryStream memStream = null;
                BinaryReader binReader = null;
                byte[] tmpByte = null;
                ulong id = 0;
                int length = 0;
                try
                {
                    length = (int)AlignToBlock(p_objNode.Kind, 12, 64);
                    if (ReadRange(null, p_objNode.Offset2, length, out tmpByte))
                    {
                        memStream = new MemoryStream(tmpByte);
                        binReader = new BinaryReader(memStream);
                        // The id sits in the block trailer. Only 4 bytes are read from that
                        // position and compared after widening to ulong.
                        memStream.Position = tmpByte.Length - 8;
                        id = binReader.ReadUInt32();
                        if (id == (ulong)p_lngId)
                            bRetVal = true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    Logger.Error(ex.StackTrace);
                }
                finally
                {
                    if (binReader != null)
                    {
                        binReader.Close();
                        binReader = null;
                    }
                    if (memStream != null)
                    {
                        memStream.Close();
                        memStream = null;
                    }
                }
            }

            return bRetVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SplitHighLowBits(int iNodeId, ref int iNodeLink, ref int nDisplacement)
        {
            // Both outputs start at -1, so they hold -1 whenever the method returns false.
            iNodeLink = -1;
            nDisplacement = -1;
            try
            {
                int newInt = (int)((iNodeId & ((uint)0xFFFF0000)));
                newInt = newInt >> 16;

                iNodeLink = newInt;

                int i = (int)(iNodeId & ((uint)0x0000FFFF));
                i = i >> 5;

                nDisplacement = i;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Fatal("Error while Getting Node Address References for NodeId of " + iNodeId + " reason is " + ex.Message);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override bool recoverItem(ExtendedBlockHeader p_descLeafNode, ref DataRow p_dataRowObj, out DataTable p_allAttachments, out DataTable p_allRecipient, ref int p_iMailItemType, AttachFilterOptions p_oAttachFilter)
        {
            bool bRetVal = false;
            PstFileIndex p_objMapTable = null;
            p_allAttachments = null;
            p_allRecipient = null;
            currentLeaf = new ExtendedBlockHeader();
            if (TryRecoverNode(p_descLeafNode, ref p_dataRowObj, out p_allAttachments, out p_allRecipient, ref p_iMailItemType, ref p_objMapTable, p_oAttachFilter))
                bRetVal = true;
            else
            {
                int len = p_descLeafNode.Items != null ? p_descLeafNode.Items.Count : 0;
                ExtendedBlockHeader node = null;
                while (!bRetVal && len > 0)
                {
                    // The pre-decrement visits Items[Count-1] first and index 0 last.
                    node = (ExtendedBlockHeader)p_descLeafNode.Items[--len];
                    if (node != null && TryRecoverNode(node, ref p_dataRowObj, out p_allAttachments, out p_allRecipient, ref p_iMailItemType, ref p_objMapTable, p_oAttachFilter))
                        bRetVal = true;
                }
            }
            // The map checked here comes from the last recovery attempt.
            if (p_objMapTable.BlockIndex != null && p_objMapTable.BlockIndex.Count > 0)
                p_objMapTable = FillRecoveredRows(ref p_allAttachments, p_objMapTable, p_oAttachFilter);
            return bRetVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override bool recoverItem(ExtendedBlockHeader p_descLeafNode, ref DataRow p_dataRowObj, out DataTable p_allAttachments, out DataTable p_allRecipient, ref int p_iMailItemType, AttachFilterOptions p_oAttachFilter, GetParams p_objParams)
        {
            bool bRetVal = false;
            PstFileIndex p_objMapTable = null;
            p_allAttachments = null;
            p_allRecipient = null;
            currentLeaf = new ExtendedBlockHeader();
            if (TryRecoverNodeWithParams(p_descLeafNode, ref p_dataRowObj, out p_allAttachments, out p_allRecipient, ref p_iMailItemType, ref p_objMapTable, p_oAttachFilter, p_objParams))
                bRetVal = true;
            else
            {
                int len = p_descLeafNode.Items != null ? p_descLeafNode.Items.Count : 0;
                ExtendedBlockHeader node = null;
                while (!bRetVal && len > 0)
                {
                    node = (ExtendedBlockHeader)p_descLeafNode.Items[--len];
                    if (node != null && TryRecoverNodeWithParams(node, ref p_dataRowObj, out p_allAttachments, out p_allRecipient, ref p_iMailItemType, ref p_objMapTable, p_oAttachFilter, p_objParams))
                        bRetVal = true;
                }
            }
            if (p_objMapTable.BlockIndex != null && p_objMapTable.BlockIndex.Count > 0)
                p_objMapTable = FillRecoveredRows(ref p_allAttachments, p_objMapTable, p_oAttachFilter);
            return bRetVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private PstFileIndex FillRecoveredRows(ref DataTable p_allAttachments, PstFileIndex map, AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                bool filterOn = false;
                if (map.BlockIndex != null && map.BlockIndex.Count > 0)
                {
                    string strDelSelCol = "Delete Selected";
                    string strModelErrTextCol = "Model_Error_Message";
                    if (p_allAttachments != null && !p_allAttachments.Columns.Contains(strDelSelCol))
                        p_allAttachments.Columns.Add(strDelSelCol, typeof(bool));
                    if (p_allAttachments.Rows.Count > 0)
                    {
                        for (int i = 0; i < p_allAttachments.Rows.Count; i++)
                        {
                            // Rows already in the table are set to false, so "Delete Selected" is
                            // true only for the rows this call adds.
                            p_allAttachments.Rows[i][strDelSelCol] = false;
                        }
                    }
                    string ErrorCol = "Error";
                    string ErrorTypeCol = "ErrorType";

                    foreach (var item in map.BlockIndex)
                    {
                        ExtendedBlockHeader curItem = item.Value;
                        PstFileIndex MsgMap = null;
                        DataTable AttachmentsTmp = null;
                        DataTable recipientsTmp = null;
                        DataTable table = null;
                        DataRow dr = null;

                        table = new DataTable();
                        dr = table.NewRow();
                        // Defaults to type 4 in case the item is only partly parsed. The parsers
                        // may overwrite it through the ref.
                        int type = 4;
                        // Full recovery is used unless the map's FilterOptions has ExcludeAll set.
                        // In that case only the data block is parsed and the row is filled without
                        // reading the message block or applying the type filter.
                        if (map == null)
                            filterOn = true;
                        else if (map.FilterOptions == null)
                            filterOn = true;
                        else if (!map.FilterOptions.ExcludeAll)
                            filterOn = true;
                        if (filterOn)
                            TryRecoverNode(curItem, ref dr, out AttachmentsTmp, out recipientsTmp, ref type, ref MsgMap, p_oAttachFilter);
                        else
                        {
                            RecordBase nodeDat;
                            // This mask clears bit 0 and bit 63 of the 64-bit ids, unlike the
                            // 32-bit mask in TryRecoverNode. For example, 0x25 becomes 0x24.
                            long idDat = curItem.FirstId & 0x7FFFFFFFFFFFFFFE;
                            long idBlock = curItem.LastId & 0x7FFFFFFFFFFFFFFE;

                            int dummy = 0;
                            if (scanMode == 1)
                                SearchRecordPair(idDat, idBlock);

                            // The data block is used only if its id is positive, its lookup
                            // succeeds and its end (Offset2 + Kind) does not pass fileSize.
                            if (idDat > 0 && TryGetPageBlock(idDat, out nodeDat) && !(nodeDat.Offset2 + nodeDat.Kind > fileSize))
                            {
                                ExtendedRecord nodeMapObj = new ExtendedRecord(nodeDat, idDat);

                                MsgMap = new PstFileIndex();
                                if (ParseBlockByType(ref type, ref dummy, ref nodeMapObj, ref MsgMap))
                                {
                                    SetDataInNewRow(ref MsgMap, ref dr);
                                }
                            }
                        }
                        table.Rows.Add(dr);

                        // Nested sub-items go into this sub-item's own AttachmentsTmp through
                        // recursion, not into the top-level table.
                        if (MsgMap != null && MsgMap.BlockIndex != null && MsgMap.BlockIndex.Count > 0)
                        {
                            MsgMap = FillRecoveredRows(ref AttachmentsTmp, MsgMap, p_oAttachFilter);
                        }
                        object tmpSender = null;
                        tmpSender = CreateItem(curItem, AttachmentsTmp, recipientsTmp, dr, type, ref tmpSender);

                        // These columns are added once, the first time a sub-item is written, so
                        // later calls reuse them.
                        if (!p_allAttachments.Columns.Contains(ErrorCol))
                            p_allAttachments.Columns.Add(ErrorCol, typeof(object));

                        if (!p_allAttachments.Columns.Contains(ErrorTypeCol))
                            p_allAttachments.Columns.Add(ErrorTypeCol, typeof(int));

                        if (!p_allAttachments.Columns.Contains(strModelErrTextCol))
                            p_allAttachments.Columns.Add(strModelErrTextCol, typeof(long));


                        DataRow drNew = p_allAttachments.NewRow();
                        drNew[ErrorCol] = tmpSender;
                        drNew[ErrorTypeCol] = type;
                        drNew[strDelSelCol] = true;
                        drNew[strModelErrTextCol] = item.Key;
                        p_allAttachments.Rows.Add(drNew);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }

            return map;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool TryRecoverNode(ExtendedBlockHeader p_descLeafNode,
            ref DataRow p_dataRowObj, out DataTable p_allAttachments, out DataTable p_allRecipient,
            ref int p_iMailItemType, ref PstFileIndex p_objMapTable, AttachFilterOptions p_oAttachFilter)
        {
            RecordBase idxNode = null;
            RecordBase idxNodeBlk = null;
            ExtendedRecord nodeMapObject = null;
            int dummy = 0;
            long idDat = 0;
            long idBlock = 0;
            bool bRetval = false;
            string IDNode_Id = string.Empty;
            p_allAttachments = null;
            p_allRecipient = null;

            try
            {
                p_iMailItemType = 0;
                // Masking with a uint keeps only bits 1..31. For example, FirstId 0x1_0000_0025
                // becomes 0x24.
                idDat = p_descLeafNode.FirstId & 0xFFFFFFFE;
                idBlock = p_descLeafNode.LastId & 0xFFFFFFFE;
                // Each call starts from a new map that carries the attachment filter, so nothing
                // from an earlier item remains.
                p_objMapTable = new PstFileIndex() { FilterOptions = p_oAttachFilter };
                // In scanMode 1, SearchRecordPair is called with both ids before any lookup.
                if (scanMode == 1)
                    SearchRecordPair(idDat, idBlock);

                // If no usable data block is found, parsing is skipped. The item type then stays
                // 0, which the type filter below never skips, so the item can still be recovered
                // from its message block.
                if (idDat > 0 && TryGetPageBlock(idDat, out idxNode) && !(idxNode.Offset2 + idxNode.Kind > fileSize))
                {
                    ExtendedRecord nodeMapObj = new ExtendedRecord(idxNode, idDat);
                    currentLeaf.Checksum = 100;
                    if (!ParseBlockByType(ref p_iMailItemType, ref dummy, ref nodeMapObj, ref p_objMapTable))
                    {
                        bool retVal = false;
                        int len = idxNode.Children != null ? idxNode.Children.Count : 0;
                        while (!retVal && len > 0)
                        {
                            nodeMapObj = new ExtendedRecord((RecordBase)idxNode.Children[--len], idDat);
                            // The type and the second parser value are reset to -1, and the map is
                            // rebuilt, before each child attempt. This way a failed attempt leaves
                            // nothing behind for the next one.
                            p_iMailItemType = -1;
                            dummy = -1;
                            p_objMapTable = new PstFileIndex() { FilterOptions = p_oAttachFilter };
                            if (nodeMapObj != null && ParseBlockByType(ref p_iMailItemType, ref dummy, ref nodeMapObj, ref p_objMapTable))
                            {
                                currentLeaf.FirstId = idDat;
                                retVal = true;
                            }
                        }
                        if (!retVal)
                            return false;
                    }
                    else
                    {
                        currentLeaf.FirstId = idDat;
                    }
                    // The second value set by ParseBlockByType is kept in the map's Checksum. The
                    // same variable is passed on to ReadMessageBlock.
                    p_objMapTable.Checksum = dummy;
                }
                // Set when the user turned off this item type or the type is not handled. Types
                // not listed in the switch, including 0 when no data block was found, are never
                // skipped here.
                bool isTypeSkipped = false;
                if (ScanState != null)
                {
                    switch (p_iMailItemType)
                    {
                        case 4:
                            if (!ScanState.m_bMail || !IsItemTypeHandled(p_iMailItemType))
                                isTypeSkipped = true;
                            break;
                        case 2:
                            if (!ScanState.m_bCalendar || !IsItemTypeHandled(p_iMailItemType))
                                isTypeSkipped = true;
                            break;
                        case 1:
                            if (!ScanState.m_bContact || !IsItemTypeHandled(p_iMailItemType))
                                isTypeSkipped = true;
                            break;
                        case 13:
                            if (!ScanState.m_bJournal || !IsItemTypeHandled(p_iMailItemType))
                                isTypeSkipped = true;
                            break;
                        case 5:
                            if (!ScanState.m_bNote || !IsItemTypeHandled(p_iMailItemType))
                                isTypeSkipped = true;
                            break;
                        case 6:
                            if (!ScanState.m_bTask || !IsItemTypeHandled(p_iMailItemType))
                                isTypeSkipped = true;
                            break;
                        case 3:
                            if (!ScanState.m_bDistList || !IsItemTypeHandled(p_iMailItemType))
                                isTypeSkipped = true;
                            break;
                    }
                }
                if (isTypeSkipped)
                    return false;

                if (idBlock > 0 && TryGetPageBlock(idBlock, out idxNodeBlk) && !(idxNodeBlk.Offset2 + idxNodeBlk.Kind > fileSize))
                {
                    ExtendedRecord nodeMapObj = new ExtendedRecord(idxNodeBlk, idBlock);
                    // Each message-block attempt gets a new OwnedBlobIndex, so entries from a
                    // failed attempt are dropped.
                    p_objMapTable.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();
                    if (!ReadMessageBlock(ref dummy, ref nodeMapObj, ref p_objMapTable))
                    {
                        bool retVal = false;
                        int len = idxNodeBlk.Children != null ? idxNodeBlk.Children.Count : 0;
                        while (!retVal && len > 0)
                        {
                            nodeMapObj = new ExtendedRecord((RecordBase)idxNodeBlk.Children[--len], idBlock);
                            p_objMapTable.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();
                            if (nodeMapObj != null && ReadMessageBlock(ref dummy, ref nodeMapObj, ref p_objMapTable))
                            {
                                currentLeaf.LastId = idBlock;
                                retVal = true;
                            }
                        }
                        // A message block that exists but cannot be read directly or through any
                        // child makes the whole item fail.
                        if (!retVal)
                            return false;
                    }
                    else
                    {
                        currentLeaf.LastId = idBlock;
                    }
                }

                SetDataInNewRow(ref p_objMapTable, ref p_dataRowObj);
                // The bool column is named from a resource string and added to the row's table
                // only once. It is set to true only when a data block was found and
                // isItemDeletedPermanently reports true for its offset and kind.
                IDNode_Id = CryptoLoader.DecodeResourceString(12956);
                if (!p_dataRowObj.Table.Columns.Contains(IDNode_Id))
                    p_dataRowObj.Table.Columns.Add(IDNode_Id, typeof(bool));
                if (idxNode != null && isItemDeletedPermanently(idxNode.Offset2, idxNode.Kind))
                {
                    p_dataRowObj[IDNode_Id] = true;
                }
                else
                    p_dataRowObj[IDNode_Id] = false;
                if (p_objMapTable.AttachmentTable != null)
                    p_allAttachments = p_objMapTable.AttachmentTable;

                if (p_objMapTable.MessageTable != null)
                    p_allRecipient = p_objMapTable.MessageTable;

                // The raw data blocks are released before returning. The attachment and recipient
                // tables handed out above stay in the map.
                p_objMapTable.DataBlocks = null;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Fatal("Exception in TryRecoverNode() :" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Recover the one email 
        /// </summary>
        /// <param name="objPara">Parameters whose object filter the item must match</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool TryRecoverNodeWithParams(ExtendedBlockHeader p_descLeafNode, ref DataRow p_dataRowObj, out DataTable p_allAttachments, out DataTable p_allRecipient, ref int p_iMailItemType, ref PstFileIndex p_objMapTable, AttachFilterOptions p_oAttachFilter, GetParams objPara)
        {
            RecordBase idxNode = null;
            RecordBase idxNodeBlk = null;
            ExtendedRecord nodeMapObject = null;
            int dummy = 0;
            long idDat = 0;
            long idBlock = 0;
            bool bRetval = false;
            bool addedDateCreationInMail = false;
            string IDNode_Id = string.Empty;
            p_allAttachments = null;
            p_allRecipient = null;

            try
            {
                p_iMailItemType = 0;
                idDat = p_descLeafNode.FirstId & 0xFFFFFFFE;
                idBlock = p_descLeafNode.LastId & 0xFFFFFFFE;
                p_objMapTable = new PstFileIndex() { FilterOptions = p_oAttachFilter };
                if (scanMode == 1)
                    SearchRecordPair(idDat, idBlock);

                if (idDat > 0 && TryGetPageBlock(idDat, out idxNode) && !(idxNode.Offset2 + idxNode.Kind > fileSize))
                {
                    ExtendedRecord nodeMapObj = new ExtendedRecord(idxNode, idDat);
                    if (!ParseBlockByType(ref p_iMailItemType, ref dummy, ref nodeMapObj, ref p_objMapTable))
                    {
                        bool retVal = false;
                        int len = idxNode.Children != null ? idxNode.Children.Count : 0;
                        while (!retVal && len > 0)
                        {
                            nodeMapObj = new ExtendedRecord((RecordBase)idxNode.Children[--len], idDat);
                            p_iMailItemType = -1;
                            dummy = -1;
                            p_objMapTable = new PstFileIndex() { FilterOptions = p_oAttachFilter };
                            if (nodeMapObj != null && ParseBlockByType(ref p_iMailItemType, ref dummy, ref nodeMapObj, ref p_objMapTable))
                            {
                                retVal = true;
                                // Marks that the data block parsed, which lets a later
                                // message-block failure be tolerated.
                                addedDateCreationInMail = true;
                            }
                        }
                        if (!retVal)
                            return false;
                    }
                    else
                    {
                        addedDateCreationInMail = true;
                        bRetval = true;
                    }
                    p_objMapTable.Checksum = dummy;
                }
                bool isTypeSkipped = false;
                if (ScanState != null)
                {
                    switch (p_iMailItemType)
                    {
                        case 4:
                            if (!ScanState.m_bMail || !IsItemTypeHandled(p_iMailItemType))
                                isTypeSkipped = true;
                            break;
                        case 2:
                            if (!ScanState.m_bCalendar || !IsItemTypeHandled(p_iMailItemType))
                                isTypeSkipped = true;
                            break;
                        case 1:
                            if (!ScanState.m_bContact || !IsItemTypeHandled(p_iMailItemType))
                                isTypeSkipped = true;
                            break;
                        case 13:
                            if (!ScanState.m_bJournal || !IsItemTypeHandled(p_iMailItemType))
                                isTypeSkipped = true;
                            break;
                        case 5:
                            if (!ScanState.m_bNote || !IsItemTypeHandled(p_iMailItemType))
                                isTypeSkipped = true;
                            break;
                        case 6:
                            if (!ScanState.m_bTask || !IsItemTypeHandled(p_iMailItemType))
                                isTypeSkipped = true;
                            break;
                        case 3:
                            if (!ScanState.m_bDistList || !IsItemTypeHandled(p_iMailItemType))
                                isTypeSkipped = true;
                            break;
                    }
                }
                if (isTypeSkipped)
                    return false;

                if (idBlock > 0 && TryGetPageBlock(idBlock, out idxNodeBlk) && !(idxNodeBlk.Offset2 + idxNodeBlk.Kind > fileSize))
                {
                    ExtendedRecord nodeMapObj = new ExtendedRecord(idxNodeBlk, idBlock);
                    p_objMapTable.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();
                    // TotalBytes is set before the first ReadMessageBlock call, so the value is in
                    // place for every attempt, children included.
                    p_objMapTable.TotalBytes = p_descLeafNode.Checksum;
                    if (!ReadMessageBlock(ref dummy, ref nodeMapObj, ref p_objMapTable))
                    {
                        bool retVal = false;
                        int len = idxNodeBlk.Children != null ? idxNodeBlk.Children.Count : 0;
                        while (!retVal && len > 0)
                        {
                            nodeMapObj = new ExtendedRecord((RecordBase)idxNodeBlk.Children[--len], idBlock);
                            p_objMapTable.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();
                            if (nodeMapObj != null && ReadMessageBlock(ref dummy, ref nodeMapObj, ref p_objMapTable))
                            {
                                retVal = true;
                            }
                        }
                        // When the data block parsed, the row is still filled from the data
                        // block's properties even though no message-block route worked.
                        if (!retVal && !addedDateCreationInMail)
                            return false;
                    }
                }

                SetDataInNewRow(ref p_objMapTable, ref p_dataRowObj);
                // The filter is applied to the filled row, so it can test any column that
                // SetDataInNewRow wrote. A row that does not match produces false even though it was
                // recovered.
                if (objPara != null && objPara.ObjectFilter != null)
                {
                    //If the filter does not match the row then return false
                    if (!MatchesFilter(objPara.ObjectFilter, p_dataRowObj))
                        return false;
                }
                // The filter runs before this column exists on a new table, so it cannot test the
                // permanently-deleted flag.
                IDNode_Id = CryptoLoader.DecodeResourceString(12956);
                if (!p_dataRowObj.Table.Columns.Contains(IDNode_Id))
                    p_dataRowObj.Table.Columns.Add(IDNode_Id, typeof(bool));
                if (idxNode != null && isItemDeletedPermanently(idxNode.Offset2, idxNode.Kind))
                {
                    p_dataRowObj[IDNode_Id] = true;
                }
                else
                    p_dataRowObj[IDNode_Id] = false;
                if (p_objMapTable.AttachmentTable != null)
                    p_allAttachments = p_objMapTable.AttachmentTable;

                if (p_objMapTable.MessageTable != null)
                    p_allRecipient = p_objMapTable.MessageTable;

                p_objMapTable.DataBlocks = null;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Fatal("Exception in TryRecoverNode() :" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Renames the columns of the data table whose names are hexadecimal item ids to the item names.
        ///  If no name is known for an id then the column gets a numbered "Unknown SubItem_" name
        /// </summary>
        /// <param name="p_dTable">Data Table object</param>
        /// <returns>false if the table is null, otherwise true</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RenameColumnsToItemNames(DataTable p_dTable)
        {
            int c = 0;
            if (p_dTable != null)
            {
                //Changing column name of all columns whose column is itemtype
                for (int iLoopVar = 0; iLoopVar < p_dTable.Columns.Count; iLoopVar++)
                {
                    DataColumn column = p_dTable.Columns[iLoopVar];
                    int nodeId;
                    try
                    {
                        nodeId = int.Parse(column.ColumnName, NumberStyles.AllowHexSpecifier);
                    }
                    catch (Exception)
                    {
                        nodeId = 0;
                    }
                    string columnName = string.Empty;
                    ItemInfo newNodeInfo;
                    if (itemByTypeId.TryGetValue(nodeId, out newNodeInfo))
                    {
                        if (newNodeInfo.Status != -1)
                            nodeId = newNodeInfo.Status;
                        else
                            columnName = newNodeInfo.Label;
                    }
                    if (columnName == string.Empty && !getItemNameFrmItemType(nodeId, ref columnName))
                    {
                        // The counter grows only for unnamed columns, so they are numbered 1, 2, 3
                        // in column order.
                        c++;
                        columnName = "Unknown SubItem_" + c + '(' + nodeId.ToString("X");
                    }
                    // A column is renamed only if no column already has the new name. A duplicate
                    // keeps its old name, which prevents DataTable from throwing on a name clash.
                    if (p_dTable.Columns.IndexOf(columnName) == -1)
                        column.ColumnName = columnName;
                }
                return true;
            }
            else
                return false;
        }
        #endregion
    }
}

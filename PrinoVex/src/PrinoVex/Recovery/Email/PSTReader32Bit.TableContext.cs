/*
 * Parses PST structures that are found through block ids: each id is resolved with
 * TryGetPageBlock, then read raw with ReadData or decoded with DecodeBlock. LoadTable handles one
 * node end to end, passing a shared PstFileIndex through ParseNodeByKind, ReadMessageFromStream,
 * LoadTableRows and PopulateTable into a DataTable. LoadAttachment joins a node's data blocks into
 * one blob filed in OwnedBlobIndex. ParseTableRows turns a heap-based table into a DataTable with
 * hex column names, and the three entry readers collect 12-byte child records into Notes. When
 * scanMode is 1, ids first go through SearchRecordPair or SearchRecord before lookup.
 */
namespace PrinoVex.Recovery.Email
{
    using System;
    using System.Collections;
    using System.Data;
    using System.IO;
    using System.Text;
    using Blocks.Extended;
    using Cryptography.Loader;
    using Pst.Index;
    using PstBlocks;
    using PstIndex;
    using PstProperties;

    /// <summary>
    /// Contains methods for low level access of PST file
    /// </summary>
    public partial class PSTReader32Bit : PSTReaderManager
    {
        #region Instance Methods

        /// <summary>
        /// Rebuilds the full data of the node whose block id is s.Step and stores it in
        /// o.OwnedBlobIndex under key s.End. DetectFileType sets a type in bbtIndex: 4 sends the
        /// bytes to ReadBlockList, 3 to ReadBlockIndex, and 7 straight to decoding, and all three
        /// paths end in the same copy loop. Returns true only when a blob was stored; exceptions
        /// are logged and give false, and an unresolved or zero id returns false without logging.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool LoadAttachment(ref PstFileIndex o, LongQuad s)
        {
            bool ret = false;
            RecordBase bbtIdent = null;
            ArrayList bbtArrayAssoc = null;
            ArrayList bbtArrayAssoc2 = null;
            int ret3 = 0;
            int ret4 = 0;
            uint ret5 = 0;
            uint ret6 = 0;
            int bbtIndex = 0;
            int bbtIndex2 = 0;
            byte[] byRet = null;

            try
            {
                // In scan mode 1 the id pair is first passed to SearchRecordPair, ahead of the
                // TryGetPageBlock lookup below.
                if (scanMode == 1)
                    SearchRecordPair(s.Step, s.Limit);
                if (s.Step > 0 && TryGetPageBlock(s.Step, out bbtIdent))
                {
                    try
                    {
                        // Reads Kind bytes from file offset Offset2; these raw bytes are what
                        // DetectFileType inspects and what ReadBlockList parses when the type is
                        // 4.
                        ReadData(bbtIdent.Offset2, (int)bbtIdent.Kind, out byRet);
                        ExtendedRecord sourceBlockIdentifier = new ExtendedRecord(bbtIdent, s.Step);
                        // DetectFileType gets the bytes and the record by reference, so both may
                        // change; a false result exits early, and the finally block still clears
                        // the lists.
                        if (!DetectFileType(ref byRet, ref bbtIndex, ref sourceBlockIdentifier))
                            return false;

                        // ReadBlockList fills bbtArrayAssoc with further blocks and reports a
                        // value kept in o.Flags; if it fails the list may stay null, and the step
                        // below then runs only for type 3.
                        if (bbtIndex == 4)
                        {
                            if (!ReadBlockList(byRet, ref bbtArrayAssoc, ref ret5))
                                ret = false;
                            else
                                o.Flags = (int)ret5;
                            byRet = null;
                        }

                        // The list built from a type-4 block, or a lone type-3 block wrapped in a
                        // one-item list, is expanded here, so both cases share the same loop.
                        if ((bbtIndex == 3) || bbtArrayAssoc != null)
                        {
                            if (bbtArrayAssoc == null)
                            {
                                bbtArrayAssoc = new ArrayList();
                                bbtArrayAssoc.Add(bbtIdent);
                            }

                            // bbtArrayAssoc2 gathers the data-block records, ret4 sums the entry
                            // counts the index blocks declare, and ret6 sums the ret5 values.
                            bbtArrayAssoc2 = new ArrayList();
                            ret4 = 0;
                            ret6 = 0;

                            //for each BTENTRY get the contents of the block
                            foreach (RecordBase bbtEntry in bbtArrayAssoc)
                            {
                                // Each index block is read raw, and ReadBlockIndex appends its
                                // data-block records to bbtArrayAssoc2, reporting a declared count
                                // in ret3 and, in bbtIndex2, the length that later sizes the
                                // output buffer.
                                ReadData(bbtEntry.Offset2, (int)bbtEntry.Kind, out byRet);
                                //retrieve the block contents
                                if (ReadBlockIndex(byRet, ref bbtArrayAssoc2, ref ret3, ref ret5, ref bbtIndex2))
                                {
                                    ret4 += ret3;
                                    ret6 += (uint)ret5;
                                }
                                else
                                {
                                    // A failing index block stops the walk; records collected
                                    // before it are still decoded below.
                                    break;
                                }
                                byRet = null;
                            }

                            if (bbtArrayAssoc2 != null)
                            {
                                // Example: two index blocks declaring 5 and 3 entries give ret4 =
                                // 8, so collecting only 7 records clears ret here.
                                if (bbtArrayAssoc2.Count != ret4)
                                    ret = false;
                            }
                        }

                        // A plain type-7 block, or any collected record list, is decoded and
                        // concatenated into one buffer.
                        if ((bbtIndex == 7) || bbtArrayAssoc2 != null)
                        {
                            // o.Checksum picks the decode mode passed to DecodeBlock: 0, 1, 2, 8,
                            // 9 and 10 are used as given and any other value falls back to 1, so a
                            // Checksum of 5 decodes as 1 and 9 decodes as 9.
                            if (o.Checksum != 0 &&
                                o.Checksum != 1 &&
                                o.Checksum != 2 &&
                                o.Checksum != 8 &&
                                o.Checksum != 9 &&
                                o.Checksum != 10)
                                bbtIndex = 1; //save binary contents
                            else
                                bbtIndex = o.Checksum;

                            //else retrieve whole data of the node (using all blocks)
                            if (bbtArrayAssoc2 == null)
                            {
                                // For a plain block, the block itself becomes the only record to
                                // decode.
                                bbtArrayAssoc2 = new ArrayList();
                                ExtendedRecord sourceBlockIdentifier2 = new ExtendedRecord(bbtIdent, s.Step);
                                bbtArrayAssoc2.Add(sourceBlockIdentifier2);
                            }

                            // When ReadBlockIndex gave no size, the buffer takes the single
                            // block's Kind as its length.
                            if (bbtIndex2 == 0 || (bbtIndex == 7))
                                bbtIndex2 = (int)bbtIdent.Kind; //actual block size

                            int totalSizeCopied = 0;
                            byte[] byRetFull = null;
                            // Decoded blocks are copied at a running offset; if they outgrow this
                            // length, Array.Copy throws, the handler below logs it, and the result
                            // stays false.
                            byRetFull = new byte[bbtIndex2];
                            byte[] byTmp = new byte[0];

                            #region DataSize Extraction
                            //for each entry extract its contents of total size
                            foreach (ExtendedRecord bbtEntry in bbtArrayAssoc2)
                            {
                                // DecodeBlock gets a buffer sized to the record's Kind and may
                                // replace it, so the copied length is read from byTmp afterwards;
                                // a failed decode stops the loop, and the blob keeps zeros past
                                // the bytes copied so far.
                                byTmp = new byte[(int)bbtEntry.Kind];
                                if (!DecodeBlock(bbtIndex, bbtEntry, ref byTmp))
                                    break;
                                System.Array.Copy(byTmp, 0, byRetFull, totalSizeCopied, byTmp.Length);
                                totalSizeCopied += byTmp.Length;
                                byTmp = null;
                            }
                            #endregion

                            //add extracted data to table dictionary
                            PstFileIndex.OwnedBlob nCnode = new PstFileIndex.OwnedBlob();

                            nCnode.Data = byRetFull;

                            // The blob is keyed by s.End; Dictionary.Add throws on a key already
                            // present, which the handler logs, and the method then returns false.
                            o.OwnedBlobIndex.Add(s.End, nCnode);

                            ret = true;
                            byRetFull = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The sizes of both lists are logged with the exception; nothing is
                        // rethrown, so the caller sees only the return value.
                        if (bbtArrayAssoc2 != null)
                            Logger.Fatal("OBDMgwHeT:source blocks no: " + bbtArrayAssoc2.Count);
                        if (bbtArrayAssoc != null)
                            Logger.Fatal("OBDMgwHeT:primary blocks no: " + bbtArrayAssoc.Count);
                        Logger.Fatal(ex.Message);
                        Logger.Fatal(ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            finally
            {
                // The lists are cleared and dropped on every exit, whether early, failed or
                // successful; the blob stored in o is its own array and is kept.
                byRet = null;
                bbtIdent = null;
                if (bbtArrayAssoc != null)
                {
                    bbtArrayAssoc.Clear();
                    bbtArrayAssoc = null;
                }
                if (bbtArrayAssoc2 != null)
                {
                    bbtArrayAssoc2.Clear();
                    bbtArrayAssoc2 = null;
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds the table of the node described by o into s, creating s if it is null: FirstId
        /// names the node's data block and LastId its sub-node block. Each block is parsed only if
        /// its id is non-zero, resolves, and ends within fileSize, so either one may be missing.
        /// The shared pstNode then goes through LoadTableRows and PopulateTable. Any step that
        /// returns false, or any exception (logged), gives false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool LoadTable(ExtendedBlockHeader o, ref DataTable s)
        {
            RecordBase bbtIdent, bbtPtrId;
            PstFileIndex pstNode;
            int ret1 = 0, ret2 = 0;
            long bbtIdentAddr = 0, bbtPtrAddr = 0;
            String ret3 = String.Empty;
            if (s == null)
                s = new DataTable();

            try
            {
                ret1 = 0;
                bbtIdentAddr = o.FirstId;
                bbtPtrAddr = o.LastId;
                pstNode = new PstFileIndex();

                if (1 == scanMode)
                    SearchRecordPair(bbtIdentAddr, bbtPtrAddr);

                // Bound example: Offset2 1000 with Kind 512 needs fileSize of at least 1512;
                // otherwise the block is skipped without failing.
                if (bbtIdentAddr > 0 && TryGetPageBlock(bbtIdentAddr, out bbtIdent) && (bbtIdent.Offset2 + bbtIdent.Kind) <= fileSize)
                {
                    // ret1 and ret2 go by reference; the ret2 left by ParseNodeByKind is handed on
                    // to ReadMessageFromStream below.
                    ExtendedRecord sourceBlockIdentifier = new ExtendedRecord(bbtIdent, bbtIdentAddr);
                    //extract block contents populate pstrecord
                    if (!ParseNodeByKind(ref ret1, ref ret2, ref sourceBlockIdentifier, ref pstNode))
                        return false;
                }

                if (bbtPtrAddr > 0 && TryGetPageBlock(bbtPtrAddr, out bbtPtrId) && (bbtPtrId.Offset2 + bbtPtrId.Kind) <= fileSize)
                {
                    ExtendedRecord sourceBlockIdentifier2 = new ExtendedRecord(bbtPtrId, bbtPtrAddr);

                    // A fresh dictionary replaces any OwnedBlobIndex set while parsing the data
                    // block, before the sub-node block is read into pstNode.
                    pstNode.OwnedBlobIndex = new System.Collections.Generic.Dictionary<long, PstFileIndex.OwnedBlob>();

                    //extract block contents populate pstrecord
                    if (!ReadMessageFromStream(ref ret2, ref sourceBlockIdentifier2, ref pstNode))
                        return false;
                }

                //use pstrecord extract tables into dataset
                if (!LoadTableRows(ref pstNode))
                    return false;

                // PopulateTable writes into the caller's table; Folders is then dropped from the
                // temporary node.
                PopulateTable(ref pstNode, ref s);
                pstNode.Folders = null;
                return true;

            }
            catch (Exception ex)
            {
                Logger.Fatal("m dbead:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Decodes block bd.Step with mode ntID and turns the table stored in it into myTable, with
        /// one column per kept descriptor and one row per fixed-width row record. myTable is set to
        /// a new empty table first, so it is not null when the method returns. A failed decode or a
        /// failed bounds check returns false. An unresolved id, an offset table outside the first
        /// 8192 bytes, a failed 0x7CEC check, or an error while filling the table still returns
        /// true. Read errors before the filling stage reach the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ParseTableRows(int ntID, LongQuad bd, out DataTable myTable)
        {
            byte[] byRet2 = null;
            Stream stream = null;
            BinaryReader reader = null;

            myTable = new DataTable();

            // In scan mode 1 the id is first searched in attachmentTree.
            if (1 == scanMode)
                SearchRecord(bd.Step, attachmentTree);

            RecordBase bbtIdent = null;
            if (bd.Step > 0 && TryGetPageBlock(bd.Step, out bbtIdent))
            {
                byRet2 = null;
                stream = null;
                reader = null;
                ExtendedRecord sourceBlockIdentifier = new ExtendedRecord(bbtIdent, bd.Step);
                if (!DecodeBlock(ntID, sourceBlockIdentifier, ref byRet2))
                { return false; }

                stream = new MemoryStream(byRet2);
                reader = new BinaryReader(stream);

                // The header needs 8 bytes: a 16-bit offset of the offset table, a 16-bit word
                // that must equal 0x7CEC, and a 32-bit root id.
                if (byRet2.Length < 8)
                    return false;

                //get heapid
                int HIDOffset = reader.ReadUInt16() & 0x0000FFFF;
                int HIDPage = (int)(reader.ReadUInt16() & 0x0000FFFF);
                int rootHID = reader.ReadInt32();

                int i = 0;
                // The offset table must start inside the first 8192 bytes; otherwise nothing is
                // parsed and an empty table is returned with true.
                if ((HIDOffset > 0x00) && (HIDOffset < 8192) && HIDPage == 0x7CEC)
                {
                    stream.Seek(HIDOffset, SeekOrigin.Begin);

                    // A 16-bit count is followed by count + 2 offsets, and item i spans
                    // aryOffset[i] to aryOffset[i + 1]. Example: a count of 3 at HIDOffset 256
                    // passes the guard, since 256 + 5 * 2 = 266 is at most 8192.
                    int iNumOfEntries = reader.ReadInt16();
                    if (HIDOffset + ((iNumOfEntries + 2) * 2) > 8192)
                        return false;
                    int tmpOffset = 0;
                    ArrayList aryOffset = new ArrayList();
                    for (i = 0; i < iNumOfEntries + 2; i++)
                    {
                        tmpOffset = reader.ReadInt16();
                        aryOffset.Add(tmpOffset);
                    }

                    int ident_cType = 0, ident_wIndex = 0;
                    // SplitHighLowBits breaks the 32-bit id into two parts; the root is looked up
                    // only when the first part is 0 and the second part and the one after it are
                    // valid indexes into aryOffset.
                    SplitHighLowBits(rootHID, ref ident_cType, ref ident_wIndex);

                    //read
                    int start = 0;
                    int finish = 0;
                    int length = 0;
                    if (ident_cType == 0)
                    {
                        // Example: aryOffset [12, 40, 96] with index 1 gives start 40 and finish
                        // 96.
                        if (ident_wIndex >= 0 && ident_wIndex + 1 < aryOffset.Count)
                        {
                            start = (int)aryOffset[ident_wIndex];
                            finish = (int)aryOffset[ident_wIndex + 1];
                        }
                    }
                    PstFileIndex.HuffmanTable root = new PstFileIndex.HuffmanTable();

                    // If the root id did not resolve, start is still 0 and the root record is read
                    // from offset 0 of the block.
                    if (start < 0 || start >= byRet2.Length)
                        return false;

                    stream.Seek(start, SeekOrigin.Begin);
                    // The root record holds two bytes, four 16-bit values and three 32-bit values.
                    // Mode is the descriptor count, Codes[2] bounds the descriptor offsets,
                    // Codes[3] is the row width in bytes, and MaxCode is the id of the row data.
                    root.Kind = reader.ReadByte();
                    root.Mode = reader.ReadByte();
                    root.Codes = new short[4];
                    root.Codes[0] = reader.ReadInt16();
                    root.Codes[1] = reader.ReadInt16();
                    root.Codes[2] = reader.ReadInt16();
                    root.Codes[3] = reader.ReadInt16();

                    root.Bits = reader.ReadInt32();
                    root.MaxCode = reader.ReadInt32();
                    root.MinCode = reader.ReadInt32();

                    ArrayList rgTCI = new ArrayList();
                    // Each descriptor is 8 bytes: a 16-bit type, a 16-bit id, a 16-bit offset in
                    // the row, a size byte and one more byte. A descriptor whose offset is
                    // negative or past Codes[2] is dropped, so it gets neither a column nor cells.
                    for (i = 0; i < root.Mode; i++)
                    {
                        PstFileIndex.GeometryRecord col = new PstFileIndex.GeometryRecord();

                        col.OriginX = reader.ReadInt16();
                        col.OriginY = reader.ReadInt16();
                        col.Scale = reader.ReadInt16();
                        col.Opacity = reader.ReadByte();
                        col.Shape = reader.ReadByte();

                        if (col.Scale < 0 || col.Scale > root.Codes[2])
                            continue;

                        rgTCI.Add(col);
                    }

                    //read primary hid
                    int ident_cType2 = 0, ident_wIndex2 = 0;
                    // MaxCode is resolved like the root id but without requiring the first part to
                    // be 0; an unresolved id leaves length at 0, which gives no rows.
                    SplitHighLowBits(root.MaxCode, ref ident_cType2, ref ident_wIndex2);

                    start = 0;
                    finish = 0;
                    length = 0;
                    if (ident_wIndex2 >= 0 && ident_wIndex2 + 1 < aryOffset.Count)
                    {
                        start = (int)aryOffset[ident_wIndex2];
                        finish = (int)aryOffset[ident_wIndex2 + 1];
                        length = finish - start;
                    }
                    if (start < 0 || length < 0)
                        return false;
                    byte[] temp = null;
                    stream.Seek(start, SeekOrigin.Begin);
                    temp = reader.ReadBytes(length);

                    // ReadBytes returns fewer bytes at the end of the stream, so a short read
                    // means the offsets point past the block.
                    if (temp.Length != length && length > 0)
                        return false;

                    Stream stream2 = null;
                    BinaryReader reader2 = null;
                    stream2 = new System.IO.MemoryStream(temp);
                    reader2 = new System.IO.BinaryReader(stream2);

                    // Rows are counted in whole multiples of the row width: 120 bytes with
                    // Codes[3] = 24 give 5 rows, a width of 0 or less gives none, and a trailing
                    // partial row is ignored.
                    int rgCIBUnit = root.Codes[3] > 0 ? length / root.Codes[3] : 0;
                    //rows,columns
                    int iHIDInt = 0;
                    ArrayList arrRows = new ArrayList();
                    for (int id = 0; id < rgCIBUnit; id++)
                    {
                        ArrayList tempRow = new ArrayList();
                        foreach (PstFileIndex.GeometryRecord oCol in rgTCI)
                        {
                            // A cell starts at the descriptor offset plus the row index times the
                            // row width: offset 8 in row 2 with width 24 starts at byte 56.
                            stream2.Seek(oCol.Scale + (id * root.Codes[3]), SeekOrigin.Begin);

                            PstFileIndex.BlockDescriptor obToAdd = new PstFileIndex.BlockDescriptor();

                            obToAdd.Left = oCol.OriginX;
                            obToAdd.Right = oCol.OriginY;
                            obToAdd.Payload = new byte[0];

                            // A size that is not positive skips the cell, so the row holds no
                            // value for that column.
                            if (oCol.Opacity <= 0)
                                continue;

                            // Values of these types are read from the row as their size in bytes
                            // and then taken as an id: when its first part is 0 and its second
                            // part resolves, the payload is replaced by that item's bytes from the
                            // decoded block.
                            if ((obToAdd.Left == 0x000D ||
                                obToAdd.Left == 0x001E ||
                                obToAdd.Left == 0x001F ||
                                obToAdd.Left == 0x0048 ||
                                obToAdd.Left == 0x0102 ||
                                obToAdd.Left == 0x1003 ||
                                obToAdd.Left == 0x1006 ||
                                obToAdd.Left == 0x101E) ||
                                obToAdd.Left == 0x1102)
                            {
                                //read cbData byte
                                int startNN = 0; int finishNN = 0;

                                obToAdd.Payload = reader2.ReadBytes((int)oCol.Opacity);
                                // With fewer than 4 bytes the id is taken as 0.
                                iHIDInt = obToAdd.Payload.Length >= 4 ? BitConverter.ToInt32(obToAdd.Payload, 0) : 0;

                                SplitHighLowBits(iHIDInt, ref startNN, ref finishNN);

                                if (startNN == 0 && (finishNN > 0 && finishNN + 1 < aryOffset.Count))
                                {
                                    start = (int)aryOffset[finishNN];
                                    finish = (int)aryOffset[finishNN + 1];
                                    length = finish - start;
                                    if (start >= 0 && length >= 0)
                                    {
                                        stream.Seek(start, SeekOrigin.Begin);
                                        obToAdd.Payload = reader.ReadBytes(length);
                                    }
                                }
                            }

                            else if ((obToAdd.Left == 0x0002 || obToAdd.Left == 0x0003
                                || obToAdd.Left == 0x0004 || obToAdd.Left == 0x0005
                                || obToAdd.Left == 0x0006 ||
                                obToAdd.Left == 0x0007 || obToAdd.Left == 0x000A ||
                                obToAdd.Left == 0x000B || obToAdd.Left == 0x0014) ||
                                obToAdd.Left == 0x0040)
                            {
                                //read cbData byte
                                obToAdd.Payload = reader2.ReadBytes((int)oCol.Opacity);

                                // Values up to 8 bytes stay inline; a larger size means the row
                                // holds an id, which is resolved like the types above.
                                if (oCol.Opacity > 8)
                                {
                                    //read rest of data
                                    int startNN = 0; int finishNN = 0;
                                    iHIDInt = obToAdd.Payload.Length >= 4 ? BitConverter.ToInt32(obToAdd.Payload, 0) : 0;
                                    SplitHighLowBits(iHIDInt, ref startNN, ref finishNN);
                                    if (startNN == 0 && (finishNN > 0 && finishNN + 1 < aryOffset.Count))
                                    {
                                        start = (int)aryOffset[finishNN];
                                        finish = (int)aryOffset[finishNN + 1];

                                        length = finish - start;

                                        if (start >= 0 && length >= 0)
                                        {
                                            stream.Seek(start, SeekOrigin.Begin);
                                            obToAdd.Payload = reader.ReadBytes(length);
                                        }
                                    }
                                }
                            }
                            tempRow.Add(obToAdd);
                        }

                        arrRows.Add(tempRow);
                    }

                    try
                    {
                        // Columns are named by the descriptor id in hex, so id 0x3001 gives column
                        // "3001", and cells format Right the same way so they match. A repeated id
                        // makes Columns.Add throw; the empty catch absorbs it and leaves a table
                        // without rows.
                        myTable = new DataTable();
                        foreach (PstFileIndex.GeometryRecord col in rgTCI)
                        {
                            myTable.Columns.Add(col.OriginY.ToString("X"));
                        }

                        foreach (ArrayList row in arrRows)
                        {
                            DataRow drow = myTable.NewRow();
                            string strVal = string.Empty;
                            string sPropName;
                            foreach (PstFileIndex.BlockDescriptor oVal in row)
                            {
                                strVal = string.Empty;
                                sPropName = oVal.Right.ToString("X");

                                // Types missing from this switch, such as 0x1003, leave the cell
                                // DBNull. Conversions read from the start of the payload, so a
                                // payload shorter than its type needs throws and ends the whole
                                // build, keeping only the rows already added.
                                switch (oVal.Left)
                                {
                                    case 0x0002:
                                        drow[sPropName] = System.BitConverter.ToInt16(oVal.Payload, 0).ToString();
                                        break;
                                    case 0x0003:
                                        drow[sPropName] = System.BitConverter.ToInt32(oVal.Payload, 0).ToString();
                                        break;
                                    case 0x0004:
                                        drow[sPropName] = System.BitConverter.ToSingle(oVal.Payload, 0).ToString();
                                        break;
                                    case 0x0005:
                                        drow[sPropName] = System.BitConverter.ToDouble(oVal.Payload, 0).ToString();
                                        break;
                                    case 0x0006:
                                        drow[sPropName] = System.BitConverter.ToInt64(oVal.Payload, 0).ToString();
                                        break;
                                    case 0x0007:
                                        // The 64-bit value is read as a Windows file time and
                                        // shown in local time by DateTime.FromFileTime.
                                        drow[sPropName] = DateTime.FromFileTime(System.BitConverter.ToInt64(oVal.Payload, 0)).ToString();
                                        break;
                                    case 0x000A:
                                        drow[sPropName] = System.BitConverter.ToInt32(oVal.Payload, 0).ToString();
                                        break;
                                    case 0x000B:
                                        // A boolean is shown as one of two decoded resource
                                        // strings, chosen by its value.
                                        if (System.BitConverter.ToBoolean(oVal.Payload, 0))
                                            drow[sPropName] = CryptoLoader.DecodeResourceString(3308);
                                        else
                                            drow[sPropName] = CryptoLoader.DecodeResourceString(12984);
                                        break;
                                    case 0x0014:
                                        drow[sPropName] = System.BitConverter.ToUInt64(oVal.Payload, 0).ToString();
                                        break;
                                    case 0x0040:
                                        drow[sPropName] = DateTime.FromFileTime(System.BitConverter.ToInt64(oVal.Payload, 0)).ToString();
                                        break;
                                    case 0x001E:
                                        // The 8-bit text is converted from the encoding named by a
                                        // decoded resource string into UTF-8, then read back as a
                                        // .NET string.
                                        strVal = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding(CryptoLoader.DecodeResourceString(476)), Encoding.UTF8, oVal.Payload));
                                        drow[sPropName] = strVal;
                                        break;
                                    case 0x001F:
                                        // The payload is decoded as UTF-16 little-endian, which is
                                        // what Encoding.Unicode expects.
                                        strVal = Encoding.Unicode.GetString(oVal.Payload);
                                        drow[sPropName] = strVal;
                                        break;
                                    case 0x0048:
                                        // continue here moves on to the next cell of the row, so a
                                        // value that is not exactly 16 bytes long leaves the cell
                                        // empty.
                                        if (oVal.Payload.Length != 16)
                                            continue;
                                        drow[sPropName] = new Guid(oVal.Payload).ToString();
                                        break;
                                    case 0x0102:
                                        StringBuilder hexValue;
                                        // Binary values are stored as hex text built by
                                        // BytesToHexString.
                                        BytesToHexString(oVal.Payload, 0, oVal.Payload.Length, out hexValue);
                                        drow[sPropName] = hexValue;
                                        break;
                                }
                            }
                            myTable.Rows.Add(drow);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Parses an in-memory block as a 4-byte header, whose second 16-bit word is the entry
        /// count, followed by 12-byte entries, and appends to ret.Notes each entry whose ids
        /// resolve. Null or empty input adds nothing. Read errors are swallowed after the entries
        /// before them are kept, and the stream is closed once parsing starts. Start is not set on
        /// these records.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReadEntriesFromBytes(ref byte[] oo, ref PstFileIndex ret)
        {
            if (oo == null || oo.Length == 0)
                return;

            MemoryStream stream = null;
            BinaryReader reader = null;
            stream = new MemoryStream(oo);
            reader = new BinaryReader(stream);
            try
            {
                int i;
                int iSlotSize = reader.ReadInt16() & 0x0000FFFF;         //+2
                int iNumberOfEntriesInTable = reader.ReadInt16() & 0x0000FFFF;   //+2

                RecordBase cIdent = null;
                RecordBase dIdent = null;

                if (ret.Notes == null)
                    ret.Notes = new ArrayList();

                bool cFound = false, dFound = false;
                for (i = 0; i < iNumberOfEntriesInTable; i++)
                {
                    // The loop stops when fewer than 12 bytes remain, so a count larger than the
                    // data keeps only the whole entries present.
                    if (stream.Position + 12 > stream.Length)
                        break;

                    LongQuad tempRecord = new LongQuad();

                    // int & 0xFFFFFFFF widens to long and keeps the value unsigned, so a stored -2
                    // becomes 4294967294.
                    tempRecord.End = reader.ReadInt32() & 0xFFFFFFFF;
                    tempRecord.Step = reader.ReadInt32() & 0xFFFFFFFF;
                    tempRecord.Limit = reader.ReadInt32() & 0xFFFFFFFF;

                    // Clearing bit 0 of both ids turns 0x1235 into 0x1234 before the lookup.
                    tempRecord.Step &= 0xFFFFFFFE;
                    tempRecord.Limit &= 0xFFFFFFFE;

                    if (1 == scanMode)
                        SearchRecordPair(tempRecord.Step, tempRecord.Limit);

                    // An entry is kept only if Step is non-zero and resolves; Limit may be 0, but
                    // if it is set it must also resolve.
                    cFound = tempRecord.Step > 0 ? TryGetPageBlock(tempRecord.Step, out cIdent) : false;

                    dFound = tempRecord.Limit != 0 ? TryGetPageBlock(tempRecord.Limit, out dIdent) : true;

                    if (cFound && dFound)
                        ret.Notes.Add(tempRecord);
                }

                return;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
            }
        }

        /// <summary>
        /// Does the same parsing as ReadEntriesFromBytes, but from the caller's reader at its
        /// current position. The reader is left open and positioned after the last entry read. If
        /// its stream cannot report Length, the exception is swallowed and nothing is added; other
        /// errors keep the entries added before them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReadEntriesFromReader(BinaryReader reader, ref PstFileIndex pstr)
        {
            if (reader == null)
                return;

            try
            {
                int i;
                int iSlotSize = reader.ReadInt16() & 0x0000FFFF;         //+2
                int iNumberOfEntriesInTable = reader.ReadInt16() & 0x0000FFFF;   //+2

                RecordBase cIdent = null;
                RecordBase dIdent = null;

                if (pstr.Notes == null)
                    pstr.Notes = new ArrayList();

                bool cFound = false, dFound = false;
                for (i = 0; i < iNumberOfEntriesInTable; i++)
                {
                    if (reader.BaseStream.Position + 12 > reader.BaseStream.Length)
                        break;

                    LongQuad tempRecord = new LongQuad();

                    tempRecord.End = reader.ReadInt32() & 0xFFFFFFFF;
                    tempRecord.Step = reader.ReadInt32() & 0xFFFFFFFF;
                    tempRecord.Limit = reader.ReadInt32() & 0xFFFFFFFF;

                    tempRecord.Step &= 0xFFFFFFFE;
                    tempRecord.Limit &= 0xFFFFFFFE;

                    if (1 == scanMode)
                        SearchRecordPair(tempRecord.Step, tempRecord.Limit);

                    cFound = tempRecord.Step > 0 ? TryGetPageBlock(tempRecord.Step, out cIdent) : false;

                    dFound = tempRecord.Limit != 0 ? TryGetPageBlock(tempRecord.Limit, out dIdent) : true;

                    if (cFound && dFound)
                        pstr.Notes.Add(tempRecord);
                }

                return;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the entry table of block sblk into ret.Notes, either straight from SourceStream
        /// through sourceReader or, when SourceStream is null, from a copy loaded by ReadData.
        /// Unlike the other two readers, it records each entry's absolute file position in Start
        /// and has no exception handling, so read errors reach the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReadIndexEntries(ref ExtendedRecord sblk, ref PstFileIndex ret)
        {
            byte[] byRet3 = null;
            MemoryStream stream = null;
            BinaryReader reader = null;
            int iSlotSize = 0;
            int iNumberOfEntriesInTable = 0;

            if (SourceStream != null)
            {
                // In direct mode this moves the shared SourceStream, which is left after the last
                // entry read.
                SourceStream.Seek(sblk.Offset2, SeekOrigin.Begin);

                iSlotSize = sourceReader.ReadInt16() & 0x0000FFFF;         //+2
                iNumberOfEntriesInTable = sourceReader.ReadInt16() & 0x0000FFFF;   //+2
            }
            else
            {
                ReadData(sblk.Offset2, (int)sblk.Kind, out byRet3);
                stream = new MemoryStream(byRet3);
                reader = new BinaryReader(stream);

                iSlotSize = reader.ReadInt16() & 0x0000FFFF;         //+2
                iNumberOfEntriesInTable = reader.ReadInt16() & 0x0000FFFF;   //+2
            }
            int iEntity = 0;

            RecordBase cIdent = null;
            RecordBase dIdent = null;

            if (ret.Notes == null)
                ret.Notes = new ArrayList();

            // arrtt is the same list object as ret.Notes, so each add goes straight into ret.
            ArrayList arrtt = ret.Notes;
            bool cFound = false, dFound = false;
            // seekPos is absolute in direct mode and relative to the copied block otherwise; in
            // both modes it starts after the 4-byte header.
            long seekPos = sblk.Offset2 + 4;
            if (SourceStream == null)
                seekPos = 4;
            for (iEntity = 0; iEntity < iNumberOfEntriesInTable; iEntity++)
            {
                // The bound is fileSize in both modes; the loop ends once an entry would reach the
                // end of the file.
                if ((seekPos + 12) >= fileSize)
                    break;

                if (SourceStream != null)
                    SourceStream.Seek(seekPos, SeekOrigin.Begin);
                else
                    stream.Seek(seekPos, SeekOrigin.Begin);

                LongQuad tempRecord = new LongQuad();

                if (SourceStream == null)
                {
                    // Start is the entry's absolute file position in both modes: with Offset2
                    // 0x4000, entry 2 sits at 4 + 2 * 12 = 28, which gives 0x401C.
                    tempRecord.Start = stream.Position + sblk.Offset2;
                    tempRecord.End = reader.ReadInt32() & 0xFFFFFFFF;
                    tempRecord.Step = reader.ReadInt32() & 0xFFFFFFFF;
                    tempRecord.Limit = reader.ReadInt32() & 0xFFFFFFFF;
                }
                else
                {
                    tempRecord.Start = SourceStream.Position;
                    tempRecord.End = sourceReader.ReadInt32() & 0xFFFFFFFF;
                    tempRecord.Step = sourceReader.ReadInt32() & 0xFFFFFFFF;
                    tempRecord.Limit = sourceReader.ReadInt32() & 0xFFFFFFFF;
                }

                tempRecord.Step &= 0xFFFFFFFE;
                tempRecord.Limit &= 0xFFFFFFFE;
                // Entries are 12 bytes apart, and every read seeks to seekPos first rather than
                // relying on the reader's position.
                seekPos += 12;

                if (1 == scanMode)
                    SearchRecordPair(tempRecord.Step, tempRecord.Limit);

                cFound = tempRecord.Step > 0 ? TryGetPageBlock(tempRecord.Step, out cIdent) : false;

                dFound = tempRecord.Limit != 0 ? TryGetPageBlock(tempRecord.Limit, out dIdent) : true;

                // The keep rule matches the other readers: Step must resolve, and Limit must be 0
                // or resolve.
                if (cFound && dFound)
                {
                    arrtt.Add(tempRecord);
                }
            }

            return;
        }

        #endregion
    }
}

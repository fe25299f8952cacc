/*
 * Turns parsed item index data into DataTable rows and columns, loads the table that maps tag keys
 * to names or numeric ids, and dispatches block reading by a detected type code. LoadNameMapping
 * resolves its two block ids, has ReadBlockByType fill a Pst.Index.PstFileIndex, and then adds
 * entries from two of its values to the shared itemByTypeId dictionary. FillRowFromProperties
 * writes one row from a PstFileIndex's Tasks through getItemValue, creating columns named by hex
 * tag. It then calls RenameColumnsByHexTag, which swaps those hex names for names from
 * itemByTypeId, so only mappings loaded before that call affect the names. ReadBlockByType and
 * ReadNodeByType each branch on an integer code to a loader that rebuilds the DataBlocks and
 * BlockMaps lists of the PstFileIndex it is given.
 */
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;

namespace PrinoVex.Recovery.Email
{

    public partial class PSTReader64Bit : PSTReaderManager
    {
        #region Member Functions

        /// <summary>
        /// Builds one row from the table's current schema and lets FillRowFromProperties add any
        /// missing columns and the values. The row is attached only after filling.
        /// FillRowFromProperties catches its own errors, so a row is still added when some values
        /// fail. Exceptions from NewRow or Rows.Add are logged and not rethrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AppendRecordRow(ref Pst.Index.PstFileIndex My_Nodes, int dwCountNBT, DataTable dtTempNBT)
        {
            string _strTemp = String.Empty;
            string _strItemValue = String.Empty;
            object _objvalue = new object();
            try
            {

                DataRow my_drNbtrow;
                DataColumn my_dcTempColumn = new DataColumn();
                // write the value of nbt block              
                my_drNbtrow = dtTempNBT.NewRow();
                FillRowFromProperties(ref My_Nodes, ref my_drNbtrow);
                dtTempNBT.Rows.Add(my_drNbtrow);
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
            }
        }
        /// <summary>
        /// Fills dtTempNBT with one column per Attachments entry and one row per Folders list,
        /// decoding each raw payload by its type code into text. Null arguments leave the table
        /// untouched. If Folders is null, only the columns are added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void PopulateTableFromRecord(ref Pst.Index.PstFileIndex My_Nodes, ref DataTable dtTempNBT)
        {
            string _strItemName;
            string _strTemp;
            int _intvalue;
            try
            {
                if (dtTempNBT == null || My_Nodes == null)
                    return;
                //get the node structure

                foreach (Pst.Index.PstFileIndex.GeometryRecord my_BIA in My_Nodes.Attachments)
                {
                    // Column names are OriginY in upper-case hex with no prefix, so 0x3001 becomes
                    // "3001". A repeated OriginY makes Columns.Add throw, and the outer handler
                    // then stops the whole method.
                    dtTempNBT.Columns.Add(my_BIA.OriginY.ToString("X"));
                }
                //insert items data
                if (My_Nodes.Folders == null)
                    return;
                // Each ArrayList becomes one row, and its items are read as BlockDescriptor
                // values.
                foreach (ArrayList my_Al in My_Nodes.Folders)
                {
                    DataRow _dr = dtTempNBT.NewRow();
                    foreach (Pst.Index.PstFileIndex.BlockDescriptor my_BIV in my_Al)
                    {
                        // Any failure for a single value is swallowed and leaves that cell unset,
                        // so the rest of the row still loads. Causes include a tag with no
                        // matching column, a payload too short for its type, or a bad GUID length.
                        try
                        {
                            _strTemp = string.Empty;
                            // Right, in the same hex form as the column names, picks the column,
                            // and Left picks how Payload is decoded. Codes not handled below leave
                            // the cell empty.
                            _strItemName = my_BIV.Right.ToString("X");

                            if (my_BIV.Left == 2)
                            {
                                // Code 2 reads the first two bytes as a signed 16-bit value in
                                // machine byte order. On a little-endian machine, bytes 0x34 0x12
                                // give 4660.
                                _intvalue = System.BitConverter.ToInt16(my_BIV.Payload, 0);
                                _dr[_strItemName] = _intvalue.ToString();
                            }
                            else if (my_BIV.Left == 3)
                            {
                                _intvalue = System.BitConverter.ToInt32(my_BIV.Payload, 0);
                                _dr[_strItemName] = _intvalue.ToString();
                            }
                            else if (my_BIV.Left == 4)
                            {
                                // Codes 4 and 5 are written as float and double text, formatted in
                                // the current culture.
                                _dr[_strItemName] = System.BitConverter.ToSingle(my_BIV.Payload, 0).ToString();
                            }
                            else if (my_BIV.Left == 5)
                            {
                                _dr[_strItemName] = System.BitConverter.ToDouble(my_BIV.Payload, 0).ToString();
                            }
                            else if (my_BIV.Left == 6)
                            {
                                _dr[_strItemName] = System.BitConverter.ToInt64(my_BIV.Payload, 0).ToString();
                            }
                            else if (my_BIV.Left == 7)
                            {
                                // Codes 7 and 64 treat the first eight bytes as a FILETIME count
                                // of 100-ns ticks since 1601 UTC. FromFileTime converts it to
                                // local time, and a negative or out-of-range count throws, which
                                // the per-value handler catches.
                                DateTime dt = System.DateTime.FromFileTime(System.BitConverter.ToInt64(my_BIV.Payload, 0));
                                _dr[_strItemName] = dt.ToString();
                            }
                            else if (my_BIV.Left == 10)
                            {
                                // Code 10 is decoded exactly like code 3, as a signed 32-bit
                                // integer.
                                _intvalue = System.BitConverter.ToInt32(my_BIV.Payload, 0);
                                _dr[_strItemName] = _intvalue.ToString();
                            }
                            else if (my_BIV.Left == 11)
                            {
                                // Only the first byte is examined, and any nonzero value gives
                                // "Yes".
                                if (System.BitConverter.ToBoolean(my_BIV.Payload, 0) == true)
                                    _dr[_strItemName] = "Yes";
                                else
                                    _dr[_strItemName] = "No";
                            }
                            else if (my_BIV.Left == 20)
                            {
                                // Code 20 is unsigned 64-bit, unlike code 6, which is signed.
                                _dr[_strItemName] = System.BitConverter.ToUInt64(my_BIV.Payload, 0).ToString();
                            }
                            else if (my_BIV.Left == 64)
                            {
                                DateTime dt1 = System.DateTime.FromFileTime(System.BitConverter.ToInt64(my_BIV.Payload, 0));
                                _dr[_strItemName] = dt1.ToString();
                            }
                            else if (my_BIV.Left == 30)
                            {
                                // Code 30 decodes the whole payload, including any trailing zero
                                // bytes, as ASCII by converting it to UTF-8 first. Bytes above
                                // 0x7F come out as '?'.
                                _strTemp = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.Convert(System.Text.Encoding.GetEncoding("us-ascii"),
                                    System.Text.Encoding.UTF8, my_BIV.Payload));
                                _dr[_strItemName] = _strTemp;
                            }
                            else if (my_BIV.Left == 31)
                            {
                                // Code 31 decodes the whole payload as UTF-16 little-endian.
                                _strTemp = System.Text.UnicodeEncoding.Unicode.GetString(my_BIV.Payload);
                                _dr[_strItemName] = _strTemp;
                            }
                            else if (my_BIV.Left == 72)
                            {
                                // The Guid constructor requires exactly 16 bytes, and any other
                                // length throws into the per-value handler.
                                Guid gd = new Guid(my_BIV.Payload);
                                _dr[_strItemName] = gd.ToString();
                            }
                            else if (my_BIV.Left == 258)
                            {
                                StringBuilder _stbHexValues;
                                // Code 258 becomes hex text over the full payload through
                                // AppendBytesToText.
                                AppendBytesToText(my_BIV.Payload, 0, my_BIV.Payload.Length, out _stbHexValues);
                                _dr[_strItemName] = _stbHexValues;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // The row is added even when some or all of its values failed.
                    dtTempNBT.Rows.Add(_dr);
                }
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
            }
        }

        /// <summary>
        /// Renames every column of the row's table whose name parses as hex to a readable name. It
        /// uses itemByTypeId first and getItemNameFrmItemType next, and otherwise generates a name.
        /// Returns true for a non-null row and false for a null row or an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RenameColumnsByHexTag(ref DataRow dt)
        {
            int _intPropIndex = 0;
            int _intAct_PropID = 0;

            DataColumn _IntAct_PropID = null;
            string _strPropName = string.Empty;
            try
            {
                if (dt != null)
                {
                    // Renaming changes neither the count nor the order of columns, so indexing by
                    // position stays valid inside the loop.
                    for (int _intIterate = 0; _intIterate < dt.Table.Columns.Count; _intIterate++)
                    {
                        _intAct_PropID = 0;
                        _IntAct_PropID = null;
                        _strPropName = string.Empty;
                        _IntAct_PropID = dt.Table.Columns[_intIterate];
                        Records.ItemRecord.ItemInfo _objPropertyName;

                        try
                        {
                            // Names that are not hex, such as columns already renamed, are
                            // skipped. This makes repeated calls on the same table skip columns
                            // already renamed to non-hex names.
                            _intAct_PropID = int.Parse(_IntAct_PropID.ColumnName, System.Globalization.NumberStyles.AllowHexSpecifier);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        // Looks up itemByTypeId, which LoadNameMapping fills, by the numeric
                        // column name.
                        if (itemByTypeId.TryGetValue(_intAct_PropID, out _objPropertyName))
                        {
                            // A Status other than -1 replaces the key with that numeric id, which
                            // is then named by getItemNameFrmItemType. A Status of -1 marks an
                            // entry whose Label is the name itself.
                            if (_objPropertyName.Status != -1)
                                _intAct_PropID = _objPropertyName.Status;
                            else
                                _strPropName = _objPropertyName.Label;
                        }

                        // The fallback counter starts at zero on each call. For example, the
                        // second unnamed column with id 0x8005 becomes "_0X2_8005" and the third
                        // with id 0x1234 becomes "_0X3_1234".
                        if ((_strPropName == string.Empty) && (!getItemNameFrmItemType(_intAct_PropID, ref _strPropName)))
                        {
                            _intPropIndex++;
                            _strPropName = "_0X" + _intPropIndex.ToString() + "_" + _intAct_PropID.ToString("X");
                        }
                        // A name already used by another column leaves this column under its hex
                        // name. Otherwise the original hex tag is kept in
                        // ExtendedProperties["PropTag"] before the rename.
                        if (!dt.Table.Columns.Contains(_strPropName))
                        {
                            _IntAct_PropID.ExtendedProperties["PropTag"] = _IntAct_PropID.ColumnName;
                            _IntAct_PropID.ColumnName = _strPropName;
                        }
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
            }
            return false;
        }
        /// <summary>
        /// Writes each entry of My_Nodes.Tasks into the given row and creates the column on the
        /// row's table first when it is missing. All columns are renamed at the end through
        /// RenameColumnsByHexTag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void FillRowFromProperties(ref Pst.Index.PstFileIndex My_Nodes, ref DataRow dtTempNBT)
        {
            string _strTemp = string.Empty;
            string _strItemValue = string.Empty;
            byte[] _bItemValue = null;
            object _objvalue = new object();

            Pst.Index.PstFileIndex.RecordLayout _BIA = new Pst.Index.PstFileIndex.RecordLayout();

            string _strIntermediateVariable = string.Empty;
            try
            {
                if (My_Nodes.Tasks != null)
                {
                    foreach (object obj in My_Nodes.Tasks)
                    {
                        _strTemp = string.Empty;
                        _strItemValue = string.Empty;

                        _BIA = (Pst.Index.PstFileIndex.RecordLayout)obj;
                        // The column name comes from FindColumnName, applied to the row's table
                        // and the Height in upper-case hex, and is used both to look up and to
                        // create the column.
                        _strIntermediateVariable = FindColumnName(dtTempNBT.Table, _BIA.Height.ToString("X"));

                        try
                        {
                            // Depth 0x0102 or 0x0d selects a byte[] column and every other Depth a
                            // string column. The two conditions are complementary, so exactly one
                            // branch runs.
                            if (_BIA.Depth != 0x0102 && _BIA.Depth != 0x0d)
                            {
                                // A column is created with this type only when absent, and an
                                // existing column keeps whatever type it already has.
                                if (dtTempNBT.Table.Columns.IndexOf(_strIntermediateVariable) == -1)
                                {
                                    dtTempNBT.Table.Columns.Add(_strIntermediateVariable, typeof(string));
                                }
                                if (dtTempNBT.Table.Columns.IndexOf(_strIntermediateVariable) != -1)
                                {
                                    // getItemValue fills the shared _objvalue. If the cast to
                                    // string fails or the column rejects the value, the per-item
                                    // handler swallows it and the cell stays unset.
                                    getItemValue(ref My_Nodes, ref _BIA, ref _objvalue);
                                    _strItemValue = (string)_objvalue;
                                    dtTempNBT[_strIntermediateVariable] = _strItemValue;
                                }
                            }
                            else if (_BIA.Depth == 0x0102 || _BIA.Depth == 0x0d)
                            {
                                if (dtTempNBT.Table.Columns.IndexOf(_strIntermediateVariable) == -1)
                                {
                                    dtTempNBT.Table.Columns.Add(_strIntermediateVariable, typeof(byte[]));
                                }
                                if (dtTempNBT.Table.Columns.IndexOf(_strIntermediateVariable) != -1)
                                {
                                    getItemValue(ref My_Nodes, ref _BIA, ref _objvalue);
                                    _bItemValue = (byte[])_objvalue;
                                    dtTempNBT[_strIntermediateVariable] = _bItemValue;

                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // Renaming runs after all values are written, including when Tasks is null, so
                // columns added by earlier rows are also covered.
                RenameColumnsByHexTag(ref dtTempNBT);


            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
            }

        }
        /// <summary>
        /// Reads the FirstId block, which is required, and the LastId block, which is optional,
        /// into a new PstFileIndex. It then parses the Tasks values with Height 3 and Height 4 into
        /// itemByTypeId entries. Returns true only when both values are found exactly once and the
        /// Height 3 data is a nonzero multiple of 8 bytes. Every other outcome returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadNameMapping(ref Blocks.Extended.ExtendedBlockHeader node_objNode)
        {
            Pst.Index.PstFileIndex _objItemSet;
            Pst.Index.PstFileIndex.RecordLayout _BIA = new Pst.Index.PstFileIndex.RecordLayout();

            byte[] _IntermVar_1 = null;
            byte[] _IntermVar_2 = null;
            Stream _strmIntermVar_1 = null;
            BinaryReader _brIntermVar_1 = null;
            Stream _strmIntermVar_2 = null;
            BinaryReader _brIntermVar_2 = null;
            int _intIntermVar_Iterate_1 = 0;
            int _intIntermVar_Iterate_2 = 0;
            int _intIntermVar_Iterate_3 = 0;
            int _intIntermVar_Iterate_4 = 0;
            int _intIntermVar_Iterate_5 = 0;

            long _longIntermVar_1;
            long _longIntermVar_2;
            object _objGTV = new object();
            _longIntermVar_1 = node_objNode.FirstId;
            _longIntermVar_2 = node_objNode.LastId;

            _objItemSet = new Pst.Index.PstFileIndex();
            _IntermVar_1 = new byte[0];
            _IntermVar_2 = new byte[0];

            // With scanMode 1, SearchRecordPair is called for the two ids before any block lookup.
            if (scanMode == 1)
                SearchRecordPair(node_objNode.FirstId, node_objNode.LastId);
            try
            {
                PstIndex.RecordBase _ObjBlockBTEntry;
                // A FirstId of zero or less, or one TryGetPageBlock cannot find, fails at once.
                if ((_longIntermVar_1 > 0) && (TryGetPageBlock(_longIntermVar_1, out _ObjBlockBTEntry)))
                {
                    // check if legal/correct Location
                    if (_ObjBlockBTEntry.Offset2 + _ObjBlockBTEntry.Kind > fileSize)
                    {
                        // A block whose Offset2 plus Kind exceeds fileSize is rejected before any
                        // data is read.
                        return false;
                    }
                    PstBlocks.ExtendedRecord lobj_block_Btr = new PstBlocks.ExtendedRecord(_ObjBlockBTEntry, _longIntermVar_1);
                    lobj_block_Btr.BlockId = _longIntermVar_1;

                    // ReadBlockByType reads the block, detects its type code, and fills
                    // _objItemSet through the matching loader.
                    if (!ReadBlockByType(ref _intIntermVar_Iterate_1, ref _intIntermVar_Iterate_2, ref lobj_block_Btr, ref _objItemSet))
                    {
                        return false;
                    }
                    // The type code that ReadBlockByType left in this variable is stored as
                    // Checksum, and the same variable is then passed to BuildAttachmentTable.
                    _objItemSet.Checksum = _intIntermVar_Iterate_2;
                }
                else
                    return false;

                // A LastId of zero skips the second block. A negative id, an id TryGetPageBlock
                // cannot find, or an out-of-range location returns false.
                if (_longIntermVar_2 > 0)
                {
                    PstIndex.RecordBase _objIntermVar;

                    if ((TryGetPageBlock(_longIntermVar_2, out _objIntermVar)))
                    {
                        // check if legal/correct Location
                        if (_objIntermVar.Offset2 + _objIntermVar.Kind > fileSize)
                        {
                            return false;
                        }
                        PstBlocks.ExtendedRecord _ObjIntermVar = new PstBlocks.ExtendedRecord(_objIntermVar, _longIntermVar_2);

                        // OwnedBlobIndex starts empty here, before BuildAttachmentTable fills
                        // _objItemSet.
                        _objItemSet.OwnedBlobIndex = new Dictionary<long, Pst.Index.PstFileIndex.OwnedBlob>();

                        if (!BuildAttachmentTable(ref _intIntermVar_Iterate_2, ref _ObjIntermVar, ref _objItemSet))
                        {
                            return false;
                        }
                    }
                    else if (_longIntermVar_2 != 0)
                        return false;
                }
                else if (_longIntermVar_2 != 0)
                    return false;

                // Finds the values with Height 3 (the fixed-size entry array) and Height 4 (the
                // string data) and counts how often each appears. A later match overwrites an
                // earlier one, but the counts below reject that case.
                foreach (Pst.Index.PstFileIndex.RecordLayout _BIA_NBT in _objItemSet.Tasks)
                {
                    _BIA = _BIA_NBT;
                    if (_BIA.Height == 0x03)
                    {
                        getItemValue(ref _objItemSet, ref _BIA, ref _objGTV);
                        _IntermVar_1 = (byte[])_objGTV;
                        _intIntermVar_Iterate_3 = _intIntermVar_Iterate_3 + 1;
                    }
                    if (_BIA.Height == 0x04)
                    {
                        getItemValue(ref _objItemSet, ref _BIA, ref _objGTV);
                        _IntermVar_2 = (byte[])_objGTV;
                        _intIntermVar_Iterate_4 = _intIntermVar_Iterate_4 + 1;
                    }
                }

                if ((_IntermVar_1 != null) && (_IntermVar_2 != null) && (_IntermVar_1.Length >= 8) && (_IntermVar_2.Length >= 1))
                {
                    // The outer test repeats the length checks and adds that each value must
                    // appear exactly once. Without this, duplicated data could be mixed.
                    if ((_IntermVar_1 != null) && (_IntermVar_2 != null) && (_IntermVar_1.Length >= 8) && (_IntermVar_2.Length >= 1)
                        && ((_intIntermVar_Iterate_3 == 1) && (_intIntermVar_Iterate_4 == 1)))
                    {
                        // For example, 24 bytes give 3 entries. A length that is not a multiple of
                        // 8 falls through to the final false.
                        if ((_IntermVar_1.Length % 8) == 0)
                        {
                            _intIntermVar_Iterate_5 = _IntermVar_1.Length / 8;

                            _strmIntermVar_1 = new System.IO.MemoryStream(_IntermVar_1);
                            _brIntermVar_1 = new System.IO.BinaryReader(_strmIntermVar_1);
                            _strmIntermVar_2 = new System.IO.MemoryStream(_IntermVar_2);
                            _brIntermVar_2 = new System.IO.BinaryReader(_strmIntermVar_2);
                            _strmIntermVar_1.Position = 0;
                            _strmIntermVar_2.Position = 0;

                            for (int _intITR = 0; _intITR < _intIntermVar_Iterate_5; _intITR++)
                            {
                                Records.ItemRecord.ItemInfo _OBJMPN;
                                _OBJMPN = new Records.ItemRecord.ItemInfo();

                                // Each 8-byte entry holds a 16-bit Id at offset 0, two skipped
                                // bytes, a 16-bit Kind at offset 4 and a 16-bit value at offset 6.
                                // BinaryReader reads them little-endian.
                                _OBJMPN.Id = _brIntermVar_1.ReadUInt16() & 0XFFFF;
                                _strmIntermVar_1.Position = _strmIntermVar_1.Position + 2;
                                _OBJMPN.Kind = _brIntermVar_1.ReadUInt16() & 0XFFFF;
                                // The dictionary key is the last field plus 0x8000. A stored
                                // 0x0005 becomes key 0x8005, so every key falls between 0x8000 and
                                // 0x17FFF.
                                _OBJMPN.Size = (_brIntermVar_1.ReadUInt16() & 0XFFFF) + 32768;

                                // When bit 0 of Kind is set, Id is an offset into the string data,
                                // where a 4-byte length precedes that many bytes of UTF-16 text.
                                if ((_OBJMPN.Kind & 0X0001) == 0X0001)
                                {
                                    int _intStringLen = 0;
                                    // The length is read only when all four length bytes fit
                                    // inside the string data. Otherwise the length stays 0 and no
                                    // label is set.
                                    if (_OBJMPN.Id >= 0 && _OBJMPN.Id + 4 < _IntermVar_2.Length)
                                    {
                                        _strmIntermVar_2.Position = _OBJMPN.Id;
                                        _intStringLen = _brIntermVar_2.ReadInt32();
                                    }
                                    // The text must fit entirely after the length field. For
                                    // example, offset 0x10 with length 10 needs at least 30 bytes
                                    // of string data.
                                    if (_intStringLen > 0 && _OBJMPN.Id >= 0 && _OBJMPN.Id + _intStringLen + 4 <= _IntermVar_2.Length)
                                    {
                                        _OBJMPN.Label = string.Empty;
                                        // Status -1 is the marker RenameColumnsByHexTag uses to
                                        // take Label as the name.
                                        _OBJMPN.Status = -1;
                                        _OBJMPN.Label = System.Text.UnicodeEncoding.Unicode.GetString(_IntermVar_2, _OBJMPN.Id + 4, _intStringLen);
                                    }
                                }
                                else
                                {
                                    // Without bit 0, the Id itself is the numeric id that
                                    // RenameColumnsByHexTag substitutes for the key.
                                    _OBJMPN.Status = _OBJMPN.Id;
                                }

                                /* To ensure there is no duplication */
                                Records.ItemRecord.ItemInfo _objIntermVar = new Records.ItemRecord.ItemInfo();
                                // The first entry for a key wins. itemByTypeId is a field, so keys
                                // added by earlier calls are never overwritten.
                                if (!itemByTypeId.TryGetValue(_OBJMPN.Size, out _objIntermVar))
                                {
                                    itemByTypeId.Add(_OBJMPN.Size, _OBJMPN);
                                }
                            }

                            //Generating item ids and names to a external file
                            try
                            {
                                // The mapping text file is written only when a directory with the
                                // marker name exists on drive C, so a plain file with that name
                                // does not trigger it. Any I/O error is ignored.
                                if (System.IO.Directory.Exists("c:\\MakeSurePermissionToWriteIDtoMailName.txt"))
                                {
                                    System.IO.FileInfo myFile = new System.IO.FileInfo("c:\\ItemIdsToItemNamesMapping.txt");
                                    System.IO.StreamWriter _strmWriteMapping = myFile.CreateText();
                                    _strmWriteMapping.WriteLine("SerialNo.\tPropertyID\tNameID\tFlags\tPropertyName");
                                    _strmWriteMapping.WriteLine("-----------------------------------------------------------------------------------------------------");

                                    int _intitemCnt = 0;
                                    foreach (KeyValuePair<int, Records.ItemRecord.ItemInfo> _kvpMapping in itemByTypeId)
                                    {
                                        // Each line lists Id, the key, and Kind in hex, then the
                                        // Label, or the Status in hex when Label is null.
                                        if (_kvpMapping.Value.Label != null)
                                            _strmWriteMapping.WriteLine("{0}.\t0X{1}\t0X{2}\t0X{3}\t{4}", ++_intitemCnt, _kvpMapping.Value.Id.ToString("X"), _kvpMapping.Value.Size.ToString("X"), _kvpMapping.Value.Kind.ToString("X"), _kvpMapping.Value.Label);
                                        else
                                            _strmWriteMapping.WriteLine("{0}.\t0X{1}\t0X{2}\t0X{3}\t{4}", ++_intitemCnt, _kvpMapping.Value.Id.ToString("X"), _kvpMapping.Value.Size.ToString("X"), _kvpMapping.Value.Kind.ToString("X"), _kvpMapping.Value.Status.ToString("X"));
                                    }
                                    if (_strmWriteMapping != null)
                                        _strmWriteMapping.Close();
                                    _strmWriteMapping = null;
                                    myFile = null;
                                }

                            }
                            catch (System.Exception)
                            {
                            }

                            // Success does not depend on the text dump.
                            return true;
                        }
                    }
                }
            }
            catch (Exception _EX)
            {
                Logger.Fatal(_EX.Message);
                Logger.Fatal(_EX.StackTrace);
            }
            return false;
        }
        /// <summary>
        /// Handles a block whose whole content is in byteData. The bytes become the only entry of
        /// DataBlocks, and the block table is built from index 0. Property records are read only
        /// for the matching signature.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadSingleBlock(ref byte[] byteData, ref int BlockType, ref PstBlocks.ExtendedRecord BBT, ref Pst.Index.PstFileIndex nbt)
        {
            // Null or empty data fails without touching nbt.
            if (byteData == null || byteData.Length == 0)
                return false;

            try
            {
                nbt.DataBlocks = new ArrayList();

                nbt.DataBlocks.Add(byteData);

                nbt.BlockMaps = new ArrayList();

                if (!ReadBlockTable(0, ref nbt))
                    return false;

                // The signature sits at bytes 2 and 3, so data shorter than 4 bytes throws, and
                // the handler turns that into false. Other signatures still succeed with only the
                // block table.
                if (0xec == byteData[2] && 0xbc == byteData[3])
                {
                    if (!ReadPropertyRecords(ref BlockType, ref nbt))
                        return false;
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Reads the raw block bytes, lets DetectFileType set the type code in dw_count_NBT, then
        /// calls the loader for that code. Returns false if detection, the loader or the read
        /// fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadBlockByType(ref int n_bt_Node, ref int dw_count_NBT, ref PstBlocks.ExtendedRecord my_btr_Entry, ref Pst.Index.PstFileIndex nbt)
        {
            bool _state = true;
            byte[] byteData = null;

            try
            {
                // Reads Kind bytes starting at Offset2.
                ReadData(my_btr_Entry.Offset2, my_btr_Entry.Kind, out byteData);

                // A detection failure marks the result as false but still dispatches on whatever
                // code was set.
                if (!DetectFileType(ref byteData, ref dw_count_NBT, ref my_btr_Entry))
                    _state = false;

                // Codes are paired, 0 with 8, 1 with 9 and 2 with 10, each pair sharing a loader.
                // Codes 3 and 4 have their own loaders, and any other code fails.
                if ((dw_count_NBT == 0 || dw_count_NBT == 8))
                {
                    if (!ReadSingleBlock(ref byteData, ref n_bt_Node, ref my_btr_Entry, ref nbt))
                        _state = false;
                }
                else if ((dw_count_NBT == 1) || (dw_count_NBT == 9))
                {
                    if (!LoadCompressibleBlock(ref byteData, ref n_bt_Node, ref my_btr_Entry, ref nbt))
                        _state = false;

                }
                else if ((dw_count_NBT == 2) || (dw_count_NBT == 10))
                {
                    if (!LoadStrongBlock(ref byteData, ref n_bt_Node, ref my_btr_Entry, ref nbt))
                        _state = false;

                }
                else if (dw_count_NBT == 4)
                {
                    if (!ReadBufferedBlocks(ref byteData, ref n_bt_Node, ref my_btr_Entry, ref nbt))
                        _state = false;

                }

                else if (dw_count_NBT == 3)
                {
                    if (!ReadBufferedBlockList(ref byteData, ref n_bt_Node, ref my_btr_Entry, ref nbt))
                        _state = false;

                }
                else
                {
                    _state = false;
                }
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                _state = false;
            }
            finally
            {
                byteData = null;
            }


            return _state;

        }
        /// <summary>
        /// Lets DetectBlockType set blockType, then calls the loader for that code. Unlike
        /// ReadBlockByType, no bytes are read here, and codes 8, 9 and 10 each get a separate
        /// loader. An unknown code or any failure returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadNodeByType(ref int n_bt_Node, ref int blockType, ref PstBlocks.ExtendedRecord my_btr_Entry, ref Pst.Index.PstFileIndex nbt)
        {
            bool _state = true;

            try
            {
                // As in ReadBlockByType, a detection failure still lets the dispatch below run.
                if (!DetectBlockType(ref blockType, ref my_btr_Entry))
                    _state = false;

                if (blockType == 4)
                {
                    if (!ReadStreamedBlocks(ref n_bt_Node, ref my_btr_Entry, ref nbt))
                        _state = false;
                }
                else if (blockType == 3)
                {
                    if (!ReadStreamedBlockList(ref n_bt_Node, ref my_btr_Entry, ref nbt))
                        _state = false;
                }
                else if (blockType == 0)
                {
                    if (!ReadBlockTypeZero(ref n_bt_Node, ref my_btr_Entry, ref nbt))
                        _state = false;
                }
                else if (blockType == 1)
                {
                    if (!LoadStandardBlock(ref n_bt_Node, ref my_btr_Entry, ref nbt))
                        _state = false;
                }
                else if (blockType == 2)
                {
                    if (!LoadAlternateBlock(ref n_bt_Node, ref my_btr_Entry, ref nbt))
                        _state = false;
                }
                else if (blockType == 8)
                {
                    if (!ReadBlockTypeEight(ref n_bt_Node, ref my_btr_Entry, ref nbt))
                        _state = false;
                }
                else if (blockType == 9)
                {
                    if (!ReadBlockTypeNine(ref n_bt_Node, ref my_btr_Entry, ref nbt))
                        _state = false;
                }
                else if (blockType == 10)
                {
                    if (!ReadBlockTypeTen(ref n_bt_Node, ref my_btr_Entry, ref nbt))
                        _state = false;
                }
                else
                {
                    _state = false;
                }
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                _state = false;
            }

            return _state;
        }
        /// <summary>
        /// Loads a code-10 block through LoadDecodedBlock and builds its block table. No property
        /// records are read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadBlockTypeTen(ref int n_bt_Node, ref PstBlocks.ExtendedRecord my_btr_Entry, ref Pst.Index.PstFileIndex nbt)
        {
            try
            {
                nbt.DataBlocks = new ArrayList();

                // DataBlocks is replaced before LoadDecodedBlock fills it, and BlockMaps only
                // afterwards, so any earlier lists on nbt are discarded. ReadBlockTable(0) then
                // works on the new list.
                if (!LoadDecodedBlock(10, my_btr_Entry, ref nbt))
                    return false;

                nbt.BlockMaps = new ArrayList();

                if (!ReadBlockTable(0, ref nbt))
                    return false;

                return true;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Same steps as ReadBlockTypeTen with code 9.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadBlockTypeNine(ref int n_bt_Node, ref PstBlocks.ExtendedRecord my_btr_Entry, ref Pst.Index.PstFileIndex nbt)
        {


            try
            {
                nbt.DataBlocks = new ArrayList();

                if (!LoadDecodedBlock(9, my_btr_Entry, ref nbt))
                    return false;

                nbt.BlockMaps = new ArrayList();

                if (!ReadBlockTable(0, ref nbt))
                    return false;

                return true;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Same steps as ReadBlockTypeTen with code 8.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadBlockTypeEight(ref int n_bt_Node, ref PstBlocks.ExtendedRecord my_btr_Entry, ref Pst.Index.PstFileIndex nbt)
        {


            try
            {
                nbt.DataBlocks = new ArrayList();

                if (!LoadDecodedBlock(8, my_btr_Entry, ref nbt))
                    return false;

                nbt.BlockMaps = new ArrayList();

                if (!ReadBlockTable(0, ref nbt))
                    return false;

                return true;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Same steps as ReadBlockTypeTen with code 0, followed by ReadPropertyRecords on the
        /// rebuilt index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadBlockTypeZero(ref int n_bt_Node, ref PstBlocks.ExtendedRecord my_btr_Entry, ref Pst.Index.PstFileIndex nbt)
        {


            try
            {
                nbt.DataBlocks = new ArrayList();

                if (!LoadDecodedBlock(0, my_btr_Entry, ref nbt))
                    return false;

                nbt.BlockMaps = new ArrayList();

                if (!ReadBlockTable(0, ref nbt))
                    return false;

                if (!ReadPropertyRecords(ref n_bt_Node, ref nbt))
                    return false;

                return true;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Reads an 8-byte header (16-bit signature, 16-bit count, 32-bit parent) and accepts it
        /// only with parent 0 and either signature 0x0102 with a count from 1 to 0x1FE or signature
        /// 2 with a count from 1 to 339.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsValidBlockHeader(ref BinaryReader brReader)
        {
            bool _state = false;
            try
            {
                int sig = brReader.ReadUInt16() & 0XFFFF;
                int num = brReader.ReadUInt16() & 0XFFFF;

                int _intParent = brReader.ReadInt32();

                // For example, bytes 02 01 05 00 00 00 00 00 read as signature 0x0102, count 5 and
                // parent 0, which passes.
                if ((0X0102 == sig) && (0 < num) && (num < 0X01FF) && (_intParent == 0))
                {
                    _state = true;
                }
                else if ((2 == sig) && (0 < num) && (num < 340) && (_intParent == 0))
                {
                    _state = true;
                }
                else _state = false;

                // The stream is set to position 0, not back to where it was, so callers should
                // pass a reader at the start of the block.
                brReader.BaseStream.Position = 0;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);

                brReader.BaseStream.Position = 0;
            }
            return _state;
        }
        /// <summary>
        /// Same header checks as IsValidBlockHeader, but the three fields are also returned through
        /// the ref arguments. On an exception (fewer than 8 bytes), the result is false and the
        /// refs may already hold the fields read before the failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadBlockHeader(BinaryReader bin, ref int intSig, ref int intOff, ref int intPType)
        {
            bool _state = false;
            try
            {

                intSig = bin.ReadUInt16() & 0XFFFF;
                intOff = bin.ReadUInt16() & 0XFFFF;

                intPType = bin.ReadInt32();

                if ((0X0102 == intSig) && (intPType == 0) && (0 < intOff) && (intOff < 0X01FF))
                {
                    _state = true;
                }
                else if ((2 == intSig) && (intPType == 0) && (0 < intOff) && (intOff < 340))
                {
                    _state = true;
                }
                else _state = false;

                bin.BaseStream.Position = 0;
            }
            catch (Exception _ex)
            {
                Logger.Fatal(_ex.Message);
                Logger.Fatal(_ex.StackTrace);

                bin.BaseStream.Position = 0;
            }
            return _state;
        }

        #endregion Member Functions
    }
}

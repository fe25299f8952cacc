/*
 * Turns properties decoded from a PST index into DataTable rows and columns, and loads the map
 * that gives those columns readable names. AppendRow creates a row and SetDataInNewRow fills it:
 * each property gets a column named by its tag in hex, its value comes from getItemValue, and
 * RenameColumns then renames hex columns across the whole table. RenameColumns looks first in
 * itemByTypeId, which LoadColumnMap fills from an id table and a name table. LoadColumnMap reads
 * its blocks through ParseBlockByType, which reads raw bytes and dispatches on the detected file
 * type. ParseNodeByKind dispatches on a node kind in the same way, and the ParseRecordType methods
 * reset DataBlocks and BlockMaps on the shared index before reloading them.
 */
using System;

using System.Text;

using System.Data;

using System.Collections.Generic;

using System.Collections;

using System.IO;

using Pst.Index;

using PstIndex;

using PstBlocks;

using Blocks.Extended;

using Records.ItemRecord;

using Cryptography.Loader;

namespace PrinoVex.Recovery.Email
{

    /// <summary>
    /// Definition for PST Reader class
    /// </summary>
    public partial class PSTReader32Bit : PSTReaderManager
    {
        /// <summary>
        /// Append an item as a new row of the result table
        /// </summary>
        /// <param name="objDbRow">Item index object</param>
        /// <param name="itemType">Item type identifier</param>
        /// <param name="objDataTable">DataTable object</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AppendRow(ref PstFileIndex objDbRow, int itemType, DataTable objDataTable)
        {
            // Any exception while building or adding the row is logged and swallowed, so the
            // caller is not told that the item was dropped.
            try
            {
                DataRow objNewRow;
                objNewRow = objDataTable.NewRow();
                // SetDataInNewRow may add and rename columns of objDataTable before the row
                // exists, so the table's schema can grow with each item that is appended.
                SetDataInNewRow(ref objDbRow, ref objNewRow);
                // The row is added only after SetDataInNewRow returns without throwing; columns it
                // already added stay in the table even when this line is never reached.
                objDataTable.Rows.Add(objNewRow);
            }
            catch (Exception e)
            {
                Logger.Fatal("Exception in setting pst item in result datatable" + e.Message);
            }


            return;
        }


        /// <summary>
        /// Set the DataTable with the item index data
        /// </summary>
        /// <param name="objIH">Item index data</param>
        /// <param name="objDataTable">DataTable object to be retrive</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void PopulateTable(ref PstFileIndex objIH, ref System.Data.DataTable objDataTable)
        {
            string cols;
            int intValue = 0;

            try
            {
                // With a null table or index the method returns at once and the table is left
                // unchanged.
                if (objDataTable == null || objIH == null)
                    return;

                string colVal;
                // One column is added per Attachments entry, named by OriginY in uppercase hex
                // without a prefix, e.g. 0x3001 gives "3001". A repeated name makes Columns.Add
                // throw; the outer catch logs it and the method ends with no rows added.
                foreach (PstFileIndex.GeometryRecord rnt in objIH.Attachments)
                {
                    objDataTable.Columns.Add(rnt.OriginY.ToString("X"));
                }

                // With no Folders the table keeps the columns added above and gets no rows.
                if (objIH.Folders == null)
                    return;

                // Each ArrayList in Folders becomes one row, and each of its elements is one cell
                // value.
                foreach (ArrayList alIhrRow in objIH.Folders)
                {

                    System.Data.DataRow objDataCol = objDataTable.NewRow();

                    foreach (PstFileIndex.BlockDescriptor rgPropVal in alIhrRow)
                    {
                        try
                        {
                            // cols is cleared for each value, so text from the previous value is
                            // never reused.
                            cols = string.Empty;
                            // Right is formatted the same way as the column names above, so a
                            // value lands in the column whose OriginY equals its Right. If no
                            // column has that name, the indexer throws, the inner catch logs it,
                            // and only that value is skipped.
                            colVal = rgPropVal.Right.ToString("X");

                            // Left picks how Payload is decoded. A type not handled below leaves
                            // the cell as DBNull, and a payload too short for its type makes
                            // BitConverter throw, which is caught for that value alone.
                            if (rgPropVal.Left == 0x0002)  // PT_SHORT
                            {
                                // Only the first two bytes are read, as a signed value, so bytes
                                // FF FF give "-1".
                                intValue = (int)BitConverter.ToInt16(rgPropVal.Payload, 0);
                                objDataCol[colVal] = intValue.ToString();
                            }
                            else if (rgPropVal.Left == 0x0003)  //PT_LONG
                            {
                                intValue = (int)BitConverter.ToInt32(rgPropVal.Payload, 0);
                                objDataCol[colVal] = intValue.ToString();
                            }
                            else if (rgPropVal.Left == 0x0004)  //PT_FLOAT	
                            {
                                objDataCol[colVal] = BitConverter.ToSingle(rgPropVal.Payload, 0).ToString();
                            }
                            else if (rgPropVal.Left == 0x0005)  //PT_DOUBLE		
                            {
                                objDataCol[colVal] = BitConverter.ToDouble(rgPropVal.Payload, 0).ToString();
                            }
                            else if (rgPropVal.Left == 0x0006)  // PT_CURRENCY	
                            {
                                // The 64-bit value is written as the raw integer, with no scaling
                                // applied.
                                objDataCol[colVal] = BitConverter.ToInt64(rgPropVal.Payload, 0).ToString();
                            }
                            else if (rgPropVal.Left == 0x0007)
                            {
                                // FromFileTime reads the value as 100-nanosecond ticks since 1601
                                // UTC and converts it to local time. A value outside DateTime's
                                // range throws, so only that cell is skipped.
                                System.DateTime objDt = System.DateTime.FromFileTime(BitConverter.ToInt64(rgPropVal.Payload, 0));
                                objDataCol[colVal] = objDt.ToString();
                            }
                            else if (rgPropVal.Left == 0x000A)
                            {
                                // Type 0x000A is decoded exactly like PT_LONG, as a signed 32-bit
                                // integer.
                                intValue = (int)BitConverter.ToInt32(rgPropVal.Payload, 0);
                                objDataCol[colVal] = intValue.ToString();
                            }
                            else if (rgPropVal.Left == 0x000B)
                            {
                                // ToBoolean looks only at the first byte, so any nonzero byte
                                // gives "True".
                                if (BitConverter.ToBoolean(rgPropVal.Payload, 0))
                                    objDataCol[colVal] = "True";
                                else
                                    objDataCol[colVal] = "False";
                            }
                            else if (rgPropVal.Left == 0x0014)
                            {
                                // The eight bytes are read as unsigned, so no value comes out
                                // negative.
                                objDataCol[colVal] = BitConverter.ToUInt64(rgPropVal.Payload, 0).ToString();
                            }
                            else if (rgPropVal.Left == 0x0040)
                            {
                                // Type 0x0040 is decoded exactly like 0x0007, as a file time in
                                // local time.
                                System.DateTime objDt = System.DateTime.FromFileTime(BitConverter.ToInt64(rgPropVal.Payload, 0));
                                objDataCol[colVal] = objDt.ToString();
                            }
                            else if (rgPropVal.Left == 0x001E) // PT_STRING8
                            {
                                // Type 0x001E payloads are single-byte text and are decoded with
                                // the default code page, one byte per character.
                                cols = Encoding.Default.GetString(rgPropVal.Payload);
                                objDataCol[colVal] = cols;
                            }
                            else if (rgPropVal.Left == 0x001F) // PT_UNICODE
                            {
                                // The whole payload is decoded as UTF-16 little-endian, so any
                                // zero characters it holds remain in the string.
                                cols = Encoding.Unicode.GetString(rgPropVal.Payload);
                                objDataCol[colVal] = cols;
                            }
                            else if (rgPropVal.Left == 0x0048) // PT_CLSID
                            {
                                // The Guid constructor needs exactly 16 bytes; any other length
                                // throws and the cell is skipped.
                                Guid objGuid = new Guid(rgPropVal.Payload);
                                objDataCol[colVal] = objGuid.ToString();
                            }
                            else if (rgPropVal.Left == 0x0102) // PT_BINARY
                            {
                                StringBuilder objFName;

                                // The whole payload is converted to hex, and the StringBuilder
                                // that comes back is stored as the cell value.
                                BytesToHexString(rgPropVal.Payload, 0, rgPropVal.Payload.Length, out objFName);
                                objDataCol[colVal] = objFName;

                            }
                        }
                        catch (Exception ex)
                        {
                            // Only the stack trace is logged, and the loop moves on to the next
                            // value of the same row.
                            Logger.Error(ex.StackTrace);
                        }
                    }

                    // The row is added even when every one of its values failed, in which case all
                    // its cells are DBNull.
                    objDataTable.Rows.Add(objDataCol);
                }

            }
            catch (Exception e)
            {
                // An exception outside the per-value try ends the whole method, and rows already
                // added stay in the table.
                Logger.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// Replace the hex column name with readable display name.
        /// </summary>
        /// <param name="objDbRow">Row fo DataRow</param>
        /// <returns>true or false after completion</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool RenameColumns(ref DataRow objDbRow)
        {
            // iUnnamedCount restarts at zero on each call, so the numbers in fallback names are
            // unique only within one call.
            int iUnnamedCount = 0, iPropTag = 0;
            DataColumn objDataCol = null;
            string strDisplayName = string.Empty;
            try
            {
                if (objDbRow != null)
                {
                    // Columns belong to the row's table, so each rename changes the schema for
                    // every row of that table.
                    for (int iSnxIndex = 0; iSnxIndex < objDbRow.Table.Columns.Count; iSnxIndex++)
                    {
                        iPropTag = 0;
                        objDataCol = null;
                        strDisplayName = string.Empty;

                        objDataCol = objDbRow.Table.Columns[iSnxIndex];
                        try
                        {
                            // Names that are not valid hex are skipped; this includes columns
                            // renamed by an earlier call, such as "UTP-1-8005".
                            iPropTag = int.Parse(objDataCol.ColumnName, System.Globalization.NumberStyles.AllowHexSpecifier);
                        }
                        catch (Exception)
                        {
                            continue;
                        }


                        ItemInfo hash;

                        // An entry whose Status is not -1 swaps the tag for Status before the name
                        // lookup below. E.g. column "8005" with Status 0x37 is looked up as 0x37.
                        // A Status of -1 marks a named entry, and its Label is used as it stands.
                        if (itemByTypeId.TryGetValue(iPropTag, out hash))
                        {
                            if (hash.Status != -1)
                                iPropTag = hash.Status;
                            else
                                strDisplayName = hash.Label;
                        }

                        if (strDisplayName == string.Empty)
                        {
                            // iUnnamedCount counts only the fallbacks within one call, so tag 0x8005 as
                            // the third unnamed column becomes "UTP-3-8005".
                            if (!getItemNameFrmItemType(iPropTag, ref strDisplayName))
                            {
                                iUnnamedCount++;
                                // The fallback name keeps the tag in hex, so tag 0x8005 with no
                                // known name as the first unnamed column becomes "UTP-1-8005".
                                strDisplayName = "UTP-" + iUnnamedCount.ToString() + "-" + iPropTag.ToString("X");
                            }
                        }

                        // When another column already has the display name, this column keeps its
                        // hex name, so two tags that map to the same name never collide. The
                        // original hex tag is kept in ExtendedProperties["PropTag"] only when the
                        // column is renamed.
                        if (!objDbRow.Table.Columns.Contains(strDisplayName))
                        {
                            objDataCol.ExtendedProperties["PropTag"] = objDataCol.ColumnName;
                            objDataCol.ColumnName = strDisplayName;
                        }
                    }

                    // true is returned after the walk even if no column was renamed; false comes
                    // only from a null row or an exception.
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
        /// Set the data in the new row of type DataRow
        /// </summary>
        /// <param name="objItemRow">Item index object</param>
        /// <param name="objRow">Row of DataRow Type</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void SetDataInNewRow(ref PstFileIndex objItemRow, ref DataRow objRow)
        {
            string getStrData = string.Empty;
            byte[] pbData = null;
            // objData is reused for every property; getItemValue overwrites it through the ref on
            // each call.
            object objData = new object();

            PstFileIndex.RecordLayout rntProprty;
            rntProprty = new PstFileIndex.RecordLayout();

            string strPropTag = string.Empty;
            // With null Tasks no values are written, but RenameColumns still runs on the table.
            if (objItemRow.Tasks != null)
            {
                foreach (object objRTD_MAPI_PROP in objItemRow.Tasks)
                {
                    getStrData = string.Empty;

                    // An element that is not a RecordLayout throws here, outside the per-property
                    // try. That ends the method before RenameColumns runs, and AppendRow's catch
                    // logs it, so no row is added.
                    rntProprty = (PstFileIndex.RecordLayout)objRTD_MAPI_PROP;
                    // The tag Height is passed to FindColumnName in uppercase hex, e.g. 0x37 as
                    // "37", and the name it returns is used to find or create the column.
                    strPropTag = FindColumnName(objRow.Table, rntProprty.Height.ToString("X"));
                    try
                    {

                        // Depth 0x0102 and 0x0D get byte[] columns and every other Depth gets a
                        // string column. getItemValue's result is cast to match, so a result of
                        // another type throws and only that property is skipped.
                        if (rntProprty.Depth != 0x0102 && rntProprty.Depth != 0x0D)
                        {
                            if (objRow.Table.Columns.IndexOf(strPropTag) == -1)
                            {
                                // A missing column is created on the shared table, so every row,
                                // earlier ones included, gains that column with a DBNull value.
                                objRow.Table.Columns.Add(strPropTag, typeof(string));
                            }


                            if (objRow.Table.Columns.IndexOf(strPropTag) != -1)
                            {
                                getItemValue(ref objItemRow, ref rntProprty, ref objData);
                                getStrData = (string)objData;

                                objRow[strPropTag] = getStrData;
                            }
                        }
                        else
                        {
                            if (objRow.Table.Columns.IndexOf(strPropTag) == -1)
                            {
                                // A binary column is typed byte[], so its cells hold the raw array
                                // and not a hex string.
                                objRow.Table.Columns.Add(strPropTag, typeof(byte[]));
                            }

                            if (objRow.Table.Columns.IndexOf(strPropTag) != -1)
                            {
                                getItemValue(ref objItemRow, ref rntProprty, ref objData);
                                pbData = (byte[])objData;

                                objRow[strPropTag] = pbData;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failed property is logged and left empty, and the loop carries on with
                        // the next one.
                        Logger.Error(e.StackTrace);
                    }
                }
            }
            // Renaming runs only after every value has been written, so the lookups by hex name
            // above still find their columns. Its true or false result is ignored.
            RenameColumns(ref objRow);
            return;
        }

        /// <summary>
        /// Load the map of named properties from the given block pair
        /// </summary>
        /// <param name="objHeader">Header holding the ids of both blocks</param>
        /// <returns>true or false after completion</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool LoadColumnMap(ref ExtendedBlockHeader objHeader)
        {
            PstFileIndex objIndex;
            RecordBase objFirstBlock, objLastBlock;
            PstFileIndex.RecordLayout objLayout;
            byte[] pIdTable = null;
            byte[] pNameTable = null;
            Stream idStream = null;
            BinaryReader idReader = null;
            Stream nameStream = null;
            BinaryReader nameReader = null;
            int idTableCount = 0, nameTableCount = 0;
            int blockIndex = 0, fileType = 0;
            int entryCount = 0;
            long firstId = 0L, lastId = 0L;
            object objData = new object();

            firstId = objHeader.FirstId;
            lastId = objHeader.LastId;
            // A fresh local index is used, so parsing the map's blocks does not touch any index
            // the caller holds.
            objIndex = new PstFileIndex();
            pIdTable = new byte[0];
            pNameTable = new byte[0];

            try
            {
                // In scanMode 1, SearchRecordPair runs with both ids before either block is looked
                // up.
                if (scanMode == 1)
                    SearchRecordPair(objHeader.FirstId, objHeader.LastId);

                // The first block is required. Its id must be positive, it must be found, and
                // Offset2 plus Kind must not pass fileSize. E.g. with fileSize 1000, Offset2 900
                // and Kind 200 give 1100, so the map is not loaded.
                if (firstId > 0L && TryGetPageBlock(firstId, out objFirstBlock) && !(objFirstBlock.Offset2 + (long)objFirstBlock.Kind > fileSize))
                {
                    ExtendedRecord objFirstRecord = new ExtendedRecord(objFirstBlock, firstId);
                    // ParseBlockByType sets fileType through the ref, and that value is kept in
                    // Checksum and passed on to ReadMessageBlock.
                    if (!ParseBlockByType(ref blockIndex, ref fileType, ref objFirstRecord, ref objIndex))
                        return false;
                    objIndex.Checksum = fileType;
                }
                else
                    return false;

                // The second block is optional. A lastId of 0 skips it, but a nonzero id that is
                // not found or runs past fileSize makes the whole load fail.
                if (lastId > 0L && TryGetPageBlock(lastId, out objLastBlock) && !(objLastBlock.Offset2 + (long)objLastBlock.Kind > fileSize))
                {
                    ExtendedRecord objLastRecord = new ExtendedRecord(objLastBlock, lastId);
                    // OwnedBlobIndex gets a new dictionary before ReadMessageBlock runs.
                    objIndex.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();
                    if (!ReadMessageBlock(ref fileType, ref objLastRecord, ref objIndex))
                        return false;
                }
                else if (lastId != 0L)
                    return false;

                // Only the properties with Height 3 and Height 4 are kept: the first is the id
                // table and the second the name table.
                foreach (PstFileIndex.RecordLayout objEntry in objIndex.Tasks)
                {
                    objLayout = objEntry;
                    if (objLayout.Height == 3)
                    {
                        getItemValue(ref objIndex, ref objLayout, ref objData);
                        pIdTable = (byte[])objData;
                        idTableCount++;
                    }
                    if (objLayout.Height == 4)
                    {
                        getItemValue(ref objIndex, ref objLayout, ref objData);
                        pNameTable = (byte[])objData;
                        nameTableCount++;
                    }
                }

                // Each table must appear exactly once; a second copy of either makes the load fail
                // instead of picking one of them. The id table needs at least one 8-byte entry and
                // the name table at least one byte.
                if (pIdTable != null && pNameTable != null && pIdTable.Length >= 8 && pNameTable.Length >= 1 && idTableCount == 1 && nameTableCount == 1)
                {
                    // Each id entry is 8 bytes, so a 24-byte table gives 3 entries, while a
                    // 20-byte table fails the test and the method returns false.
                    if (pIdTable.Length % 8 == 0)
                    {
                        entryCount = pIdTable.Length / 8;
                        idStream = new MemoryStream(pIdTable);
                        idReader = new BinaryReader(idStream);
                        nameStream = new MemoryStream(pNameTable);
                        nameReader = new BinaryReader(nameStream);
                        idStream.Position = 0L;
                        nameStream.Position = 0L;

                        for (int iEntry = 0; iEntry < entryCount; iEntry++)
                        {
                            ItemInfo objInfo = default(ItemInfo);
                            // An entry's bytes are read in order: Id from bytes 0 to 1, bytes 2 to
                            // 3 skipped, Kind from bytes 4 to 5, and a raw index from bytes 6 to
                            // 7. The masks do not change the 16-bit values.
                            objInfo.Id = idReader.ReadUInt16() & 0xFFFF;
                            idStream.Position += 2L;
                            objInfo.Kind = idReader.ReadUInt16() & 0xFFFF;
                            // 0x8000 is added to the raw index to form the key that RenameColumns
                            // parses from column names, so a raw 5 becomes key 0x8005, matching
                            // column "8005".
                            objInfo.Size = (idReader.ReadUInt16() & 0xFFFF) + 0x8000;

                            // When Kind's low bit is set, Id is a byte offset into the name table,
                            // where a 4-byte length comes before the UTF-16 name. E.g. Id 0x10 and
                            // length 12 give a 6-character name from bytes 0x14 to 0x1F.
                            if ((objInfo.Kind & 1) == 1)
                            {
                                int nameLength = 0;
                                // The length is read only if its four bytes fall inside the name
                                // table; otherwise nameLength stays 0 and no label is set.
                                if (objInfo.Id >= 0 && objInfo.Id + 4 < pNameTable.Length)
                                {
                                    nameStream.Position = (long)objInfo.Id;
                                    nameLength = nameReader.ReadInt32();
                                }

                                // A length that is zero, negative or runs past the table leaves
                                // the entry without a label, but it is still stored below.
                                if (nameLength > 0 && objInfo.Id >= 0 && !(objInfo.Id + nameLength + 4 > pNameTable.Length))
                                {
                                    objInfo.Label = string.Empty;
                                    objInfo.Status = -1;
                                    objInfo.Label = Encoding.Unicode.GetString(pNameTable, objInfo.Id + 4, nameLength);
                                }
                            }
                            else
                            {
                                // When the low bit is clear, Id is a numeric identifier, and
                                // RenameColumns looks the name up by it in place of the tag.
                                objInfo.Status = objInfo.Id;
                            }

                            ItemInfo objExisting = default(ItemInfo);
                            // The first entry for a key wins. Later duplicates, within this table
                            // or against entries from earlier calls, are ignored.
                            if (!itemByTypeId.TryGetValue(objInfo.Size, out objExisting))
                                itemByTypeId.Add(objInfo.Size, objInfo);
                        }
                        // true is returned only after every entry has been read; an exception part
                        // way through keeps the entries already added and returns false.
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Read a block and parse it according to its detected type
        /// </summary>
        /// <returns>true or false after completion</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ParseBlockByType(ref int blockIndex, ref int fileType, ref ExtendedRecord objLocation, ref PstFileIndex objIndex)
        {
            bool result = true;
            byte[] pData = null;

            try
            {
                // Offset2 and Kind are the same pair that LoadColumnMap checks against fileSize
                // before it calls this method.
                ReadData(objLocation.Offset2, objLocation.Kind, out pData);
                // A failed detection sets the result to false, but dispatch still goes ahead with
                // whatever value fileType holds.
                if (!DetectFileType(ref pData, ref fileType, ref objLocation))
                    result = false;

                // Types 0 and 8, 1 and 9, and 2 and 10 share a reader in pairs, 3 and 4 each have
                // their own, and any other value gives false. E.g. fileType 9 goes to
                // ReadCompressibleBlock.
                if (fileType == 0 || fileType == 8)
                {
                    if (!ParseBlockWithHeader(ref pData, ref blockIndex, ref objLocation, ref objIndex))
                        result = false;
                }
                else if (fileType == 1 || fileType == 9)
                {
                    if (!ReadCompressibleBlock(ref pData, ref blockIndex, ref objLocation, ref objIndex))
                        result = false;
                }
                else if (fileType == 2 || fileType == 10)
                {
                    if (!ReadStrongBlock(ref pData, ref blockIndex, ref objLocation, ref objIndex))
                        result = false;
                }
                else if (fileType == 4)
                {
                    if (!TryDecodeBlockChain(ref pData, ref blockIndex, ref objLocation, ref objIndex))
                        result = false;
                }
                else if (fileType == 3)
                {
                    if (!TryDecodeBlockList(ref pData, ref blockIndex, ref objLocation, ref objIndex))
                        result = false;
                }
                else
                    result = false;
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Parse a node according to its detected kind
        /// </summary>
        /// <returns>true or false after completion</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ParseNodeByKind(ref int blockIndex, ref int nodeKind, ref ExtendedRecord objLocation, ref PstFileIndex objIndex)
        {
            bool result = true;

            try
            {
                // As with file types, a failed detection marks the result false while dispatch
                // still uses the current nodeKind.
                if (!DetectBlockType(ref nodeKind, ref objLocation))
                    result = false;

                // Each of the eight handled kinds goes to its own reader, and any other kind gives
                // false.
                if (nodeKind == 4)
                {
                    if (!TryReadBlockTree(ref blockIndex, ref objLocation, ref objIndex))
                        result = false;
                }
                else if (nodeKind == 3)
                {
                    if (!TryReadBlockIndex(ref blockIndex, ref objLocation, ref objIndex))
                        result = false;
                }
                else if (nodeKind == 0)
                {
                    if (!ParseRecordTypeZero(ref blockIndex, ref objLocation, ref objIndex))
                        result = false;
                }
                else if (nodeKind == 1)
                {
                    if (!ReadLevel1Block(ref blockIndex, ref objLocation, ref objIndex))
                        result = false;
                }
                else if (nodeKind == 2)
                {
                    if (!ReadLevel2Block(ref blockIndex, ref objLocation, ref objIndex))
                        result = false;
                }
                else if (nodeKind == 8)
                {
                    if (!ParseRecordTypeEight(ref blockIndex, ref objLocation, ref objIndex))
                        result = false;
                }
                else if (nodeKind == 9)
                {
                    if (!ParseRecordTypeNine(ref blockIndex, ref objLocation, ref objIndex))
                        result = false;
                }
                else if (nodeKind == 10)
                {
                    if (!ParseRecordTypeTen(ref blockIndex, ref objLocation, ref objIndex))
                        result = false;
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception e)
            {
                // The log entry includes the block's offset, so a failure can be traced back to
                // its place in the file.
                Logger.Fatal(CryptoLoader.DecodeResourceString(24606) + objLocation.Offset2.ToString() + CryptoLoader.DecodeResourceString(23514) + e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Parse a record of type 10
        /// </summary>
        /// <returns>true or false after completion</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ParseRecordTypeTen(ref int blockIndex, ref ExtendedRecord objLocation, ref PstFileIndex objIndex)
        {
            try
            {
                // DataBlocks and BlockMaps are replaced with new lists before loading, so data
                // from an earlier parse of this index is dropped and not merged.
                objIndex.DataBlocks = new ArrayList();
                // LoadBlockData gets the kind number and the location, and it must fill DataBlocks
                // before ParseIndexPage can read them.
                if (!LoadBlockData(10, objLocation, ref objIndex))
                    return false;

                objIndex.BlockMaps = new ArrayList();
                // ParseIndexPage starts at position 0 and fills the new BlockMaps list; if it
                // fails, the index keeps the new DataBlocks but is left without maps.
                if (!ParseIndexPage(0, ref objIndex))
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
        /// Parse a record of type 9
        /// </summary>
        /// <returns>true or false after completion</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ParseRecordTypeNine(ref int blockIndex, ref ExtendedRecord objLocation, ref PstFileIndex objIndex)
        {
            try
            {
                // Same steps as type 10 with kind 9. The lists are replaced first, so nothing from
                // an earlier parse of this index is kept.
                objIndex.DataBlocks = new ArrayList();
                if (!LoadBlockData(9, objLocation, ref objIndex))
                    return false;

                objIndex.BlockMaps = new ArrayList();
                // Index pages are parsed only once the type 9 block data is loaded.
                if (!ParseIndexPage(0, ref objIndex))
                    return false;

                return true;
            }
            catch (Exception e)
            {
                // The log entry includes the offset of the block that failed.
                Logger.Fatal(CryptoLoader.DecodeResourceString(24710) + objLocation.Offset2.ToString() + CryptoLoader.DecodeResourceString(23514) + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Parse a record of type 8
        /// </summary>
        /// <returns>true or false after completion</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ParseRecordTypeEight(ref int blockIndex, ref ExtendedRecord objLocation, ref PstFileIndex objIndex)
        {
            try
            {
                // Same steps as type 10 with kind 8, starting from empty DataBlocks.
                objIndex.DataBlocks = new ArrayList();
                if (!LoadBlockData(8, objLocation, ref objIndex))
                    return false;

                objIndex.BlockMaps = new ArrayList();
                // BlockMaps is rebuilt from the type 8 data just loaded.
                if (!ParseIndexPage(0, ref objIndex))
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
        /// Parse a block that carries its own header
        /// </summary>
        /// <returns>true or false after completion</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ParseBlockWithHeader(ref byte[] pData, ref int blockIndex, ref ExtendedRecord objLocation, ref PstFileIndex objIndex)
        {
            // An empty or null buffer fails at once, before the index lists are touched.
            if (pData == null || pData.Length == 0)
                return false;

            try
            {
                objIndex.DataBlocks = new ArrayList();
                // Here DataBlocks holds only this one buffer, with no LoadBlockData call, since
                // the bytes were already read by ParseBlockByType.
                objIndex.DataBlocks.Add(pData);

                objIndex.BlockMaps = new ArrayList();
                // Index pages are parsed before the byte check below, so BlockMaps is filled even
                // when no item entries are loaded.
                if (!ParseIndexPage(0, ref objIndex))
                    return false;

                // Item entries are loaded only when bytes 2 and 3 hold 0xEC and 0xBC; any other
                // block ends with true and no entries. A buffer shorter than 4 bytes throws here
                // and the method returns false.
                if (pData[2] == 0xEC && pData[3] == 0xBC)
                {
                    if (!LoadItemEntries(ref blockIndex, ref objIndex))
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
        /// Parse a record of type 0
        /// </summary>
        /// <returns>true or false after completion</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ParseRecordTypeZero(ref int blockIndex, ref ExtendedRecord objLocation, ref PstFileIndex objIndex)
        {
            try
            {
                // As in the other record types, both lists are replaced, so this parse starts from
                // an empty index state.
                objIndex.DataBlocks = new ArrayList();
                if (!LoadBlockData(0, objLocation, ref objIndex))
                    return false;

                objIndex.BlockMaps = new ArrayList();
                if (!ParseIndexPage(0, ref objIndex))
                    return false;

                // Unlike types 8, 9 and 10, type 0 goes on to load item entries once its index
                // pages have been parsed.
                if (!LoadItemEntries(ref blockIndex, ref objIndex))
                    return false;

                return true;
            }
            catch (Exception e)
            {
                // The log entry includes the offset of the type 0 block that failed.
                Logger.Fatal(CryptoLoader.DecodeResourceString(24868) + objLocation.Offset2.ToString() + CryptoLoader.DecodeResourceString(23514) + e.Message);
                return false;
            }
        }
    }
}

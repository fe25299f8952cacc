/*
 * Turns raw blocks of a 64-bit PST file into usable structures. TryReadTable decodes one block
 * holding a table, finds the column descriptors and row data through the block's offset map, and
 * fills a DataTable with one string-formatted cell per column. The six Load methods walk two-level
 * index pages whose entries name further blocks. Each identifier read from disk is masked and
 * looked up with TryGetPageBlock before it is kept, and when scanMode is 1 it is also passed to
 * SearchRecordPair or SearchRecord. Accepted upper-level entries go to BlockEntries and
 * lower-level entries to Notes of the PstFileIndex passed in, and each upper-level walker calls a
 * lower-level walker for every block it resolves.
 */
namespace PrinoVex.Recovery.Email
{
    #region Using Directives
    using System;
    using System.Collections;
    using System.Data;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text;
    using PstBlocks;
    using Pst.Index;
    using PstProperties;
    using Records.Counters;
    using PstIndex;

    #endregion

    #region PSTReader64Bit
    
    public partial class PSTReader64Bit : PSTReaderManager
    {
        /// <summary>
        /// Builds a DataTable from the table stored in the block named by btBand.Step. It returns
        /// false only when decoding fails, the buffer is under 8 bytes, the offset map would pass
        /// 8192, or the row data read comes up short. In every other case it returns true,
        /// including when Step is not positive, the block is not found, the header check fails or
        /// an exception is logged, and the table may then be empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryReadTable(int PstVersion, LongQuad btBand, out System.Data.DataTable pDataTable)
        {
            // lRowStart is the offset of the offset map, lTempData is the header word checked
            // against 0x7CEC, and lTempData1 is the item index of the table header.
            int lRowStart, lTempData, lTempData1;


            byte[] btCacheBuffer = null;

            Stream oMStream = null;
            BinaryReader oBinReader = null;

            // The out table is assigned first, so every return path hands back a non-null table,
            // which stays empty unless parsing reaches the fill step.
            pDataTable = new DataTable();

            try
            {
                // In scan mode 1 the pair is also passed to SearchRecordPair, before any lookup
                // and whether or not the block is found.
                if (1 == scanMode)
                    SearchRecordPair(btBand.Step, btBand.Limit);
                RecordBase oRangeTable;
                if (btBand.Step > 0 && TryGetPageBlock(btBand.Step, out oRangeTable))
                {
                    btCacheBuffer = null;
                    oMStream = null;
                    oBinReader = null;

                    ExtendedRecord oDtaBlk = new ExtendedRecord(oRangeTable, btBand.Step);
                    // DecodeBlockData fills btCacheBuffer through ref, and a false result ends the
                    // method with false.
                    if (DecodeBlockData(PstVersion, oDtaBlk, ref btCacheBuffer) == false) return false;


                    oMStream = new MemoryStream(btCacheBuffer);
                    oBinReader = new BinaryReader(oMStream);

                    // The block header needs 8 bytes: a ushort offset-map position, a ushort
                    // signature and an Int32 item index.
                    if (btCacheBuffer.Length < 8) return false;

                    oMStream.Seek(0, SeekOrigin.Begin);
                    lRowStart = (oBinReader.ReadUInt16()) & 0xFFFF;
                    // If the offset-map position is above 8192 or past the decoded bytes, the same
                    // Step is resolved again through TryGetRecord and the result is decoded again.
                    // The second value is not range-checked here, but the table-parse condition
                    // below still gates it.
                    if (!(lRowStart >= 0 && lRowStart <= 8192) || lRowStart > btCacheBuffer.Length)
                    {
                        oRangeTable = null;
                        if (TryGetRecord(ref oRangeTable, btBand.Step))
                        {
                            btCacheBuffer = null;
                            oMStream = null;
                            oBinReader = null;

                            oDtaBlk = new ExtendedRecord(oRangeTable, btBand.Step);
                            if (DecodeBlockData(PstVersion, oDtaBlk, ref btCacheBuffer) == false) return false;


                            oMStream = new MemoryStream(btCacheBuffer);
                            oBinReader = new BinaryReader(oMStream);

                            if (btCacheBuffer.Length < 8) return false;

                            oMStream.Seek(0, SeekOrigin.Begin);
                            lRowStart = (oBinReader.ReadUInt16()) & 0xFFFF;
                        }
                    }


                    // After either path the reader sits at offset 2, so these two reads take the
                    // signature word and the header item index.
                    lTempData = (oBinReader.ReadUInt16()) & 0xFFFF;
                    lTempData1 = oBinReader.ReadInt32();

                    int iCount = 0;
                    //Pst Table Definition
                    if (lRowStart > 0 && lRowStart < 8192 && lTempData == 0x7CEC)
                    {

                        // Reached only when lRowStart lies strictly between 0 and 8192 and the
                        // signature word equals 0x7CEC. Otherwise nothing is parsed and the method
                        // returns true with an empty table.
                        oMStream.Seek(lRowStart, SeekOrigin.Begin);
                        int TableCount = oBinReader.ReadInt16();
                        // The map is an Int16 count followed by count+2 Int16 offsets. For
                        // example, lRowStart 1000 with TableCount 10 ends at 1000 + 12*2 = 1024,
                        // which is within the 8192 limit.
                        if (lRowStart + (((TableCount + 2) * 2)) > 8192) return false;
                        int iTableMapping;
                        ArrayList arrayTableOffSet = new ArrayList();
                        iCount = 0;
                        // Consecutive offsets bound each item: item k runs from
                        // arrayTableOffSet[k] up to arrayTableOffSet[k+1].
                        for (; iCount < (TableCount + 2); iCount++)
                        {
                            iTableMapping = oBinReader.ReadInt16();
                            arrayTableOffSet.Add(iTableMapping);
                        }

                        int iPageNo = 0, iRecordId = 0;
                        // SplitItemIndex splits the stored index into a page number and a record
                        // index. The header item is located only when it is on page 0 and the
                        // record index is in range; otherwise the start stays 0 and the header is
                        // read from the start of the buffer.
                        SplitItemIndex(lTempData1, ref iPageNo, ref iRecordId);
                        int TableRecordsStart = 0, TableRecordsEnd = 0, TableRecordsLen = 0;
                        if (iPageNo == 0 && (iRecordId >= 0 && iRecordId < arrayTableOffSet.Count))
                        {
                            TableRecordsStart = (int)arrayTableOffSet[iRecordId];
                            TableRecordsEnd = (int)arrayTableOffSet[iRecordId + 1];
                        }

                        // The header takes 22 bytes: two single bytes, four Int16 codes and three
                        // Int32 values. Mode sets how many column descriptors follow, Codes[2] is
                        // the largest column offset kept, Codes[3] is the row width used to count
                        // and step rows, and MaxCode is the item index of the row data.
                        PstFileIndex.HuffmanTable oTableHeader = new PstFileIndex.HuffmanTable();
                        oMStream.Seek(TableRecordsStart, SeekOrigin.Begin);
                        oTableHeader.Kind = oBinReader.ReadByte();
                        oTableHeader.Mode = oBinReader.ReadByte();

                        oTableHeader.Codes = new Int16[4];
                        oTableHeader.Codes[0] = oBinReader.ReadInt16();
                        oTableHeader.Codes[1] = oBinReader.ReadInt16();
                        oTableHeader.Codes[2] = oBinReader.ReadInt16();
                        oTableHeader.Codes[3] = oBinReader.ReadInt16();
                        oTableHeader.Bits = oBinReader.ReadInt32();
                        oTableHeader.MaxCode = oBinReader.ReadInt32();
                        oTableHeader.MinCode = oBinReader.ReadInt32();

                        ArrayList arColDescription = new ArrayList();
                        // Each column descriptor takes 8 bytes: type (OriginX), id (OriginY),
                        // offset within the row (Scale), size (Opacity) and one more byte. A
                        // column whose offset exceeds Codes[2] is still read past, so the stream
                        // stays aligned, but it is dropped and never becomes a DataTable column or
                        // a row cell.
                        for (int i = 0; i < oTableHeader.Mode; i++)
                        {
                            PstFileIndex.GeometryRecord colDesc;
                            colDesc = new PstFileIndex.GeometryRecord();
                            colDesc.OriginX = oBinReader.ReadInt16();
                            colDesc.OriginY = oBinReader.ReadInt16();
                            colDesc.Scale = oBinReader.ReadInt16();
                            colDesc.Opacity = oBinReader.ReadByte();
                            colDesc.Shape = oBinReader.ReadByte();

                            if (colDesc.Scale > oTableHeader.Codes[2]) continue;
                            else arColDescription.Add(colDesc);
                        }


                        iPageNo = 0; iRecordId = 0;
                        // The row data item is found through MaxCode. Unlike the header item, its
                        // page number is not checked.
                        SplitItemIndex(oTableHeader.MaxCode, ref iPageNo, ref iRecordId);

                        TableRecordsStart = 0; TableRecordsEnd = 0; TableRecordsLen = 0;
                        if (iRecordId >= 0 && iRecordId < arrayTableOffSet.Count)
                        {
                            TableRecordsStart = (int)arrayTableOffSet[iRecordId];
                            TableRecordsEnd = (int)arrayTableOffSet[iRecordId + 1];
                            TableRecordsLen = TableRecordsEnd - TableRecordsStart;
                        }

                        byte[] RowOffsetBuffer = null;
                        oMStream.Seek(TableRecordsStart, SeekOrigin.Begin);
                        // ReadBytes returns fewer bytes at the end of the stream, and such a short
                        // read returns false. A zero length gives an empty buffer and therefore no
                        // rows.
                        RowOffsetBuffer = oBinReader.ReadBytes(TableRecordsLen);
                        if (RowOffsetBuffer.Length != TableRecordsLen && TableRecordsLen > 0) return false;

                        Stream oOffsetMStream = null;
                        BinaryReader oOffsetBinaryReader = null;
                        oOffsetMStream = new MemoryStream(RowOffsetBuffer);
                        oOffsetBinaryReader = new BinaryReader(oOffsetMStream);

                        // The row count is the data length divided by the row width. For example,
                        // 60 bytes with Codes[3] = 20 gives 3 rows, and any leftover bytes are
                        // ignored.
                        int iTotalRecords = TableRecordsLen / oTableHeader.Codes[3];


                        int iOffset = 0;
                        ArrayList arrayRowData = new ArrayList();
                        // Builds one list of BlockDescriptor entries per row, in the order of the
                        // kept columns.
                        for (int i = 0; i < iTotalRecords; i++)
                        {
                            ArrayList arrayRecord;
                            arrayRecord = new ArrayList();
                            foreach (PstFileIndex.GeometryRecord colDesc in arColDescription)
                            {
                                // The cell starts at the column offset plus the row index times
                                // the row width. For example, Scale 8 in row 2 with width 20 seeks
                                // to 8 + 40 = 48.
                                oOffsetMStream.Seek(colDesc.Scale + (i * oTableHeader.Codes[3]), SeekOrigin.Begin);
                                PstFileIndex.BlockDescriptor oRecordEntry;
                                oRecordEntry = new PstFileIndex.BlockDescriptor();

                                // Left carries the column type, which selects both how the payload
                                // is read here and how it is formatted later. Right carries the
                                // column id, which becomes the column name.
                                oRecordEntry.Left = colDesc.OriginX;
                                oRecordEntry.Right = colDesc.OriginY;

                                oRecordEntry.Payload = new byte[0];
                                // A column of size zero is skipped for that row, and its cell
                                // stays empty. Types in neither list below are still added, with
                                // the empty payload set just above.
                                if (colDesc.Opacity <= 0) continue;

                                if (oRecordEntry.Left == 0x000D ||
                                    oRecordEntry.Left == 0x001E ||
                                    oRecordEntry.Left == 0x001F ||
                                    oRecordEntry.Left == 0x0048 ||
                                    oRecordEntry.Left == 0x0102 ||
                                    oRecordEntry.Left == 0x1003 ||
                                    oRecordEntry.Left == 0x1006 ||
                                    oRecordEntry.Left == 0x101E ||
                                    oRecordEntry.Left == 0x1102)
                                {
                                    // For these types the in-row bytes are a reference. Their
                                    // first four bytes are an item index, which is replaced by the
                                    // heap slice only when it is on page 0 with a record index
                                    // above 0 and in range. Otherwise the payload keeps the raw
                                    // in-row bytes.
                                    int iPageNoTemp = 0, iRecordIdTemp = 0;
                                    oRecordEntry.Payload = oOffsetBinaryReader.ReadBytes(colDesc.Opacity);

                                    // ToInt32 needs at least 4 payload bytes. A shorter column
                                    // size throws here, outside the per-cell handler, so the outer
                                    // catch logs it and the method returns true with an empty
                                    // table.
                                    iOffset = BitConverter.ToInt32(oRecordEntry.Payload, 0);
                                    SplitItemIndex(iOffset, ref iPageNoTemp, ref iRecordIdTemp);

                                    TableRecordsStart = 0; TableRecordsEnd = 0; TableRecordsLen = 0;
                                    if (iPageNoTemp == 0 && (iRecordIdTemp > 0 && iRecordIdTemp < arrayTableOffSet.Count))
                                    {
                                        TableRecordsStart = (int)arrayTableOffSet[iRecordIdTemp];
                                        TableRecordsEnd = (int)arrayTableOffSet[iRecordIdTemp + 1];
                                        TableRecordsLen = TableRecordsEnd - TableRecordsStart;

                                        oMStream.Seek(TableRecordsStart, SeekOrigin.Begin);
                                        oRecordEntry.Payload = oBinReader.ReadBytes(TableRecordsLen);
                                    }

                                }
                                else if
                                   (oRecordEntry.Left == 0x0002 ||
                                   oRecordEntry.Left == 0x0003 ||
                                   oRecordEntry.Left == 0x0004 ||
                                   oRecordEntry.Left == 0x0005 ||
                                   oRecordEntry.Left == 0x0006 ||
                                   oRecordEntry.Left == 0x0007 ||
                                   oRecordEntry.Left == 0x000A ||
                                   oRecordEntry.Left == 0x000B ||
                                   oRecordEntry.Left == 0x0014 ||
                                   oRecordEntry.Left == 0x0040)
                                {

                                    // For these types the value is held inline, and sizes up to 8
                                    // are kept as read. A larger size is treated as a reference
                                    // and resolved to a heap slice under the same page-0 rule as
                                    // above.
                                    oRecordEntry.Payload = oOffsetBinaryReader.ReadBytes(colDesc.Opacity);
                                    if (colDesc.Opacity > 8)
                                    {
                                        int iPageNoTemp = 0, iRecordIdTemp = 0;
                                        iOffset = BitConverter.ToInt32(oRecordEntry.Payload, 0);
                                        SplitItemIndex(iOffset, ref iPageNoTemp, ref iRecordIdTemp);

                                        TableRecordsStart = 0; TableRecordsEnd = 0; TableRecordsLen = 0;
                                        if (iPageNoTemp == 0 && (iRecordIdTemp > 0 && iRecordIdTemp < arrayTableOffSet.Count))
                                        {
                                            TableRecordsStart = (int)arrayTableOffSet[iRecordIdTemp];
                                            TableRecordsEnd = (int)arrayTableOffSet[iRecordIdTemp + 1];
                                            TableRecordsLen = TableRecordsEnd - TableRecordsStart;

                                            oMStream.Seek(TableRecordsStart, SeekOrigin.Begin);
                                            oRecordEntry.Payload = oBinReader.ReadBytes(TableRecordsLen);
                                        }
                                    }
                                }
                                // Every descriptor that was not skipped for zero size is kept,
                                // even when its reference did not resolve.
                                arrayRecord.Add(oRecordEntry);
                            }
                            arrayRowData.Add(arrayRecord);
                        }

                        #region Parse Table

                        try
                        {
                            string strAnsiValue, strAnsiColName;

                            // Each kept column is named by its id as four hex digits, so id 0x0E07
                            // becomes "0E07". The cell lookups below format Right the same way,
                            // and the two must match. A repeated id makes Columns.Add throw, which
                            // ends filling through the catch below.
                            pDataTable = new DataTable();
                            for (int i = 0; i < arColDescription.Count; i++)
                            {
                                PstFileIndex.GeometryRecord colDesc;
                                colDesc = (PstFileIndex.GeometryRecord)arColDescription[i];
                                pDataTable.Columns.Add(colDesc.OriginY.ToString("X4"));
                            }


                            //Get Data and Fill in Table
                            int iValue, temp, temp1;
                            long iValueL;
                            ulong iValueUL;
                            short iShort;
                            float iSingle;
                            double dDouble;
                            // Each row list becomes one DataRow. Cells whose type has no branch
                            // below, such as 0x000D, keep their default empty value.
                            foreach (ArrayList newRec in arrayRowData)
                            {
                                DataRow oDataRow;
                                oDataRow = pDataTable.NewRow();
                                foreach (PstFileIndex.BlockDescriptor record in newRec)
                                {
                                    // A failure in one cell, for example a payload shorter than
                                    // the value width, is logged. That cell stays empty, and the
                                    // row is still added.
                                    try
                                    {
                                        strAnsiValue = string.Empty;
                                        temp = 0;
                                        temp1 = 0;

                                        strAnsiColName = record.Right.ToString("X4");

                                        // Inline values become strings: 0x0002 is read as Int16,
                                        // 0x0003 and 0x000A as Int32, 0x0004 as float, 0x0005 as
                                        // double, 0x0006 as Int64, 0x0014 as UInt64 and 0x000B as
                                        // a boolean from the first byte. The ToString calls use
                                        // the current culture.
                                        if (record.Left == 0x0002)
                                        {
                                            iShort = System.BitConverter.ToInt16(record.Payload, 0);
                                            oDataRow[strAnsiColName] = iShort.ToString();

                                        }
                                        else if (record.Left == 0x0003)
                                        {
                                            iValue = System.BitConverter.ToInt32(record.Payload, 0);
                                            oDataRow[strAnsiColName] = iValue.ToString();

                                        }
                                        else if (record.Left == 0x0004)
                                        {
                                            iSingle = System.BitConverter.ToSingle(record.Payload, 0);
                                            oDataRow[strAnsiColName] = iSingle.ToString();

                                        }
                                        else if (record.Left == 0x0005)
                                        {
                                            dDouble = System.BitConverter.ToDouble(record.Payload, 0);
                                            oDataRow[strAnsiColName] = dDouble.ToString();

                                        }
                                        else if (record.Left == 0x0006)
                                        {
                                            iValueL = System.BitConverter.ToInt64(record.Payload, 0);
                                            oDataRow[strAnsiColName] = iValueL.ToString();

                                        }
                                        else if (record.Left == 0x0007)
                                        {
                                            System.DateTime dTemp;
                                            // FromFileTime reads the value as a Windows file time,
                                            // counted in 100-nanosecond ticks from 1601 UTC, and
                                            // returns local time. A negative or out-of-range value
                                            // throws, and the per-cell handler catches it.
                                            dTemp = System.DateTime.FromFileTime(System.BitConverter.ToInt64(record.Payload, 0));
                                            oDataRow[strAnsiColName] = dTemp.ToString();

                                        }
                                        else if (record.Left == 0x000A)
                                        {
                                            iValue = System.BitConverter.ToInt32(record.Payload, 0);
                                            oDataRow[strAnsiColName] = iValue.ToString();

                                        }
                                        else if (record.Left == 0x000B)
                                        {
                                            if (System.BitConverter.ToBoolean(record.Payload, 0))
                                                oDataRow[strAnsiColName] = "True";
                                            else
                                                oDataRow[strAnsiColName] = "False";

                                        }
                                        else if (record.Left == 0x0014)
                                        {
                                            iValueUL = System.BitConverter.ToUInt64(record.Payload, 0);
                                            oDataRow[strAnsiColName] = iValueUL.ToString();

                                        }
                                        else if (record.Left == 0x0040)
                                        {
                                            System.DateTime dTemp;
                                            dTemp = System.DateTime.FromFileTime(System.BitConverter.ToInt64(record.Payload, 0));
                                            oDataRow[strAnsiColName] = dTemp.ToString();
                                        }
                                        else if (record.Left == 0x001E)
                                        {
                                            // Payload bytes are converted from windows-1252 to
                                            // UTF-8 and then decoded, so the cell holds the text
                                            // rather than the raw bytes.
                                            strAnsiValue = Encoding.UTF8.GetString(System.Text.Encoding.Convert(System.Text.Encoding.GetEncoding("windows-1252"), Encoding.UTF8, record.Payload));
                                            oDataRow[strAnsiColName] = strAnsiValue;
                                        }
                                        else if (record.Left == 0x001F)
                                        {
                                            // Encoding.Unicode decodes the payload as UTF-16
                                            // little-endian, two bytes per character.
                                            strAnsiValue = Encoding.Unicode.GetString(record.Payload);
                                            oDataRow[strAnsiColName] = strAnsiValue;
                                        }
                                        else if (record.Left == 0x0048)
                                        {
                                            // The Guid constructor needs exactly 16 bytes, so any
                                            // other length leaves the cell empty instead of
                                            // throwing.
                                            if (record.Payload.Length != 16) continue;
                                            Guid guid;
                                            guid = new Guid(record.Payload);
                                            oDataRow[strAnsiColName] = guid.ToString();
                                        }
                                        else if (record.Left == 0x0102)
                                        {
                                            StringBuilder strHeaderData;
                                            // AppendBytesToText renders the whole payload as text,
                                            // and the returned StringBuilder itself is assigned to
                                            // the cell.
                                            AppendBytesToText(record.Payload, 0, record.Payload.Length, out strHeaderData);
                                            oDataRow[strAnsiColName] = strHeaderData;
                                        }

                                    }
                                    catch (Exception exp)
                                    {
                                        Logger.Error(exp.StackTrace);
                                    }

                                }

                                // Rows are added even when some of their cells failed or were left
                                // empty.
                                pDataTable.Rows.Add(oDataRow);
                            }


                        }
                        catch (Exception exp)
                        {
                            // An exception here stops filling, while the columns and rows already
                            // added stay in the table, which is still returned with true.
                            Logger.Fatal(exp.Message);
                            Logger.Fatal(exp.StackTrace);
                        }


                        #endregion
                    }

                    // Also reached when the signature check fails, in which case the table is
                    // returned empty.
                    return true;
                }

            }
            catch (Exception exp)
            {
                // Any exception outside the fill step is logged, and the method falls through to
                // return true.
                Logger.Error(exp.Message);
                Logger.Error(exp.StackTrace);
            }

            return true;
        }

        /// <summary>
        /// Reads a lower-level index page from a byte buffer: an 8-byte header, then 24-byte
        /// entries. Each entry whose identifiers resolve is appended to otSubKitRef.Notes, and the
        /// caller's buffer variable is set to null on exit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadDescriptorsFromBuffer(ref byte[] ReadBuffer, ref PstFileIndex otSubKitRef)
        {
            //Walk BTree
            if (ReadBuffer == null || ReadBuffer.Length == 0) return;

            MemoryStream oMStream = null;
            BinaryReader oBinReader = null;

            try
            {
                oMStream = new MemoryStream(ReadBuffer);
                oBinReader = new BinaryReader(oMStream);

                // Of the 8-byte header only the entry count is used; the type and signature fields
                // are read only to move past them.
                int wEntryType = (oBinReader.ReadInt16()) & 0xFFFF;
                int wEntryCount = (oBinReader.ReadInt16()) & 0xFFFF;
                int wSignaute = oBinReader.ReadInt32();

                int i = 0;
                int ItemData = 0;

                RecordBase oNextSubRangeTable = null;
                RecordBase oNextSubRangeTable1 = null;

                // Notes is created only when missing, so repeated calls keep adding to the same
                // list.
                if (otSubKitRef.Notes == null) otSubKitRef.Notes = new System.Collections.ArrayList();

                bool bNextLevelExists = false, bNextLevelExists1 = false;

                try
                {
                    i = 0;
                    // Each entry takes 24 bytes, so the loop stops when the count is reached or a
                    // whole entry no longer fits. For example, a 50-byte buffer holds only one
                    // full entry after the header, whatever the count says.
                    while (i < wEntryCount && (oMStream.Position + (2 * 12)) <= oMStream.Length)
                    {
                        LongQuad oItemSub;
                        oItemSub = new LongQuad();
                        // An int masked with 0xFFFFFFFF widens to long, so the field keeps its
                        // unsigned value; for example, a stored -1 becomes 4294967295.
                        oItemSub.End = oBinReader.ReadInt32() & 0xFFFFFFFF;
                        ItemData = oBinReader.ReadInt32();
                        oItemSub.Step = oBinReader.ReadInt64();
                        oItemSub.Limit = oBinReader.ReadInt64();

                        // The mask clears the top bit and the lowest bit. For example, 0x1235
                        // becomes 0x1234.
                        oItemSub.Step = (oItemSub.Step & 0x7FFFFFFFFFFFFFFE);
                        oItemSub.Limit = (oItemSub.Limit & 0x7FFFFFFFFFFFFFFE);

                        if (1 == scanMode)
                            SearchRecordPair(oItemSub.Step, oItemSub.Limit);

                        // An entry is kept only when Step is positive and resolves, and Limit is
                        // either zero or also resolves.
                        bNextLevelExists = (oItemSub.Step > 0) ? TryGetPageBlock(oItemSub.Step, out oNextSubRangeTable) : false;
                        bNextLevelExists1 = (oItemSub.Limit != 0) ? TryGetPageBlock(oItemSub.Limit, out oNextSubRangeTable1) : true;
                        if (bNextLevelExists && bNextLevelExists1)
                            otSubKitRef.Notes.Add(oItemSub);

                        i++;
                    }
                }
                catch (Exception exp)
                {
                    Logger.Fatal(exp.Message);
                    Logger.Fatal(exp.StackTrace);

                }
            }
            catch (Exception)
            {
            }
            finally
            {

                // Closes the local reader and stream. Because ReadBuffer is passed by ref, the
                // caller's variable is set to null too.
                if (oBinReader != null) { oBinReader.Close(); oBinReader = null; }
                if (oMStream != null) { oMStream.Close(); oMStream = null; }
                ReadBuffer = null;
            }
        }
        /// <summary>
        /// Same entry walk as LoadDescriptorsFromBuffer, reading from the caller's reader at its
        /// current position. On exit the reader's stream is rewound to 0, except when the reader is
        /// null, which returns at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadDescriptorsFromReader(ref BinaryReader pbinReader, ref PstFileIndex otSubKitRef)
        {
            //Walk BTree
            if (pbinReader == null) return;
            try
            {
                int wEntryType = (pbinReader.ReadInt16()) & 0xFFFF;
                int wEntryCount = (pbinReader.ReadInt16()) & 0xFFFF;
                int wSignaute = pbinReader.ReadInt32();


                int i = 0;
                int ItemData = 0;

                RecordBase oNextSubRangeTable = null;
                RecordBase oNextSubRangeTable1 = null;

                if (otSubKitRef.Notes == null) otSubKitRef.Notes = new System.Collections.ArrayList();

                bool bNextLevelExists = false, bNextLevelExists1 = false;
                try
                {
                    i = 0;

                    while (i < wEntryCount && (pbinReader.BaseStream.Position + (2 * 12)) <= pbinReader.BaseStream.Length)
                    {
                        LongQuad oItemSub;
                        oItemSub = new LongQuad();

                        oItemSub.End = pbinReader.ReadInt32() & 0xFFFFFFFF;
                        ItemData = pbinReader.ReadInt32();
                        oItemSub.Step = pbinReader.ReadInt64();
                        oItemSub.Limit = pbinReader.ReadInt64();

                        oItemSub.Step = (oItemSub.Step & 0x7FFFFFFFFFFFFFFE);
                        oItemSub.Limit = (oItemSub.Limit & 0x7FFFFFFFFFFFFFFE);

                        if (1 == scanMode)
                            SearchRecordPair(oItemSub.Step, oItemSub.Limit);

                        bNextLevelExists = (oItemSub.Step > 0) ? TryGetPageBlock(oItemSub.Step, out oNextSubRangeTable) : false;
                        bNextLevelExists1 = (oItemSub.Limit != 0) ? TryGetPageBlock(oItemSub.Limit, out oNextSubRangeTable1) : true;
                        if (bNextLevelExists && bNextLevelExists1)
                            otSubKitRef.Notes.Add(oItemSub);

                        i++;
                    }
                }
                catch (Exception exp)
                {
                    Logger.Fatal(exp.Message);
                    Logger.Fatal(exp.StackTrace);

                }
            }
            catch (Exception)
            {
            }
            finally
            {
                pbinReader.BaseStream.Position = 0;
            }
        }
        /// <summary>
        /// Reads a lower-level index page at poInRangeTable.Offset2 and appends each resolving
        /// entry to otSubKitRef.Notes. The page is read straight from SourceStream when that is
        /// set, or otherwise from a buffer filled by ReadData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadDescriptorsAt(ref ExtendedRecord poInRangeTable, ref PstFileIndex otSubKitRef)
        {
            //In Case of NDB Version 64Bit offsets
            int wEntryType = 0;
            int wEntryCount = 0;
            int wSignaute = 0;
            byte[] arrBuffer = null;
            MemoryStream oMStream = null;
            BinaryReader oBinReader = null;

            // With a source stream the header is read at the page's file offset. Without one the
            // page is first copied into a buffer, and all offsets then count from the buffer
            // start.
            if (SourceStream != null)
            {
                SourceStream.Seek(poInRangeTable.Offset2, SeekOrigin.Begin);
                wEntryType = (sourceReader.ReadInt16()) & 0xFFFF;
                wEntryCount = (sourceReader.ReadInt16()) & 0xFFFF;
                wSignaute = sourceReader.ReadInt32();
            }
            else
            {
                // ReadData fills arrBuffer from the page's Offset2 and Kind, and the header is
                // then parsed from that copy.
                ReadData(poInRangeTable.Offset2, poInRangeTable.Kind, out arrBuffer);
                oMStream = new MemoryStream(arrBuffer);
                oBinReader = new BinaryReader(oMStream);
                wEntryType = (oBinReader.ReadInt16()) & 0xFFFF;
                wEntryCount = (oBinReader.ReadInt16()) & 0xFFFF;
                wSignaute = oBinReader.ReadInt32();
            }

            int i = 0;
            int ItemData = 0;

            RecordBase oNextSubRangeTable = null;
            RecordBase oNextSubRangeTable1 = null;

            if (otSubKitRef.Notes == null) otSubKitRef.Notes = new System.Collections.ArrayList();
            System.Collections.ArrayList arSubRef = otSubKitRef.Notes;

            bool bNextLevelExists = false, bNextLevelExists1 = false;
            try
            {
                // Entries start 8 bytes past the header: at Offset2 + 8 in the file, or at 8 in
                // the buffer.
                long iTableStartOffset = poInRangeTable.Offset2 + 8;
                if (SourceStream == null) iTableStartOffset = 8;

                i = 0;
                // The loop stops at the entry count or when the next 24-byte entry would reach
                // fileSize.
                while (i < wEntryCount && (iTableStartOffset + 24) < fileSize)
                {
                    LongQuad oItemSub;
                    oItemSub = new LongQuad();

                    if (SourceStream != null)
                    {
                        SourceStream.Seek(iTableStartOffset, SeekOrigin.Begin);
                        // Start records the entry's absolute file position. In buffer mode it is
                        // rebuilt as Offset2 plus the buffer position, so both modes store the
                        // same kind of value.
                        oItemSub.Start = SourceStream.Position;
                        oItemSub.End = (sourceReader.ReadInt32()) & 0xFFFFFFFF;
                        ItemData = sourceReader.ReadInt32();
                        oItemSub.Step = sourceReader.ReadInt64();
                        oItemSub.Limit = sourceReader.ReadInt64();
                    }
                    else
                    {
                        oMStream.Seek(iTableStartOffset, SeekOrigin.Begin);
                        oItemSub.Start = poInRangeTable.Offset2 + oMStream.Position;
                        oItemSub.End = (oBinReader.ReadInt32()) & 0xFFFFFFFF;
                        ItemData = oBinReader.ReadInt32();
                        oItemSub.Step = oBinReader.ReadInt64();
                        oItemSub.Limit = oBinReader.ReadInt64();
                    }

                    oItemSub.Step = (oItemSub.Step & 0x7FFFFFFFFFFFFFFE);
                    oItemSub.Limit = (oItemSub.Limit & 0x7FFFFFFFFFFFFFFE);

                    // Each entry is read after an explicit seek to iTableStartOffset, so the next
                    // read does not depend on where the lookups below leave any stream.
                    iTableStartOffset += 24;

                    if (1 == scanMode)
                        SearchRecordPair(oItemSub.Step, oItemSub.Limit);

                    bNextLevelExists = (oItemSub.Step > 0) ? TryGetPageBlock(oItemSub.Step, out oNextSubRangeTable) : false;
                    bNextLevelExists1 = (oItemSub.Limit != 0) ? TryGetPageBlock(oItemSub.Limit, out oNextSubRangeTable1) : true;
                    if (bNextLevelExists && bNextLevelExists1)
                    {
                        // arSubRef is the same list as otSubKitRef.Notes, so accepted entries land
                        // in the caller's index.
                        arSubRef.Add(oItemSub);
                    }

                    i++;
                }
            }
            catch (Exception exp)
            {
                Logger.Fatal(exp.Message);
                Logger.Fatal(exp.StackTrace);

            }
        }

        /// <summary>
        /// Reads an upper-level index page from getArr: an 8-byte header, then 16-byte entries.
        /// Each entry whose block resolves goes into BlockEntries, and that block is then read and
        /// parsed with LoadDescriptorsFromBuffer, which adds its entries to Notes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadBlockIndexFromBuffer(ref byte[] getArr, ref PstFileIndex otSubKitRef)
        {
            MemoryStream oMStream = null;
            BinaryReader oBinReader = null;
            try
            {
                //Walk BTree
                oMStream = new MemoryStream(getArr);
                oBinReader = new BinaryReader(oMStream);


                // Only the entry count from the header is used.
                int wEntryType = (oBinReader.ReadInt16()) & 0xFFFF;
                int wEntryCount = (oBinReader.ReadInt16()) & 0xFFFF;
                int wSignaute = oBinReader.ReadInt32();


                int i = 0;

                RecordBase oNextSubRangeTable = null;

                if (otSubKitRef.BlockEntries == null) otSubKitRef.BlockEntries = new System.Collections.ArrayList();

                bool bNextLevelExists = false;
                byte[] arrSubBuffer = null;
                try
                {
                    i = 0;
                    // Each entry takes 16 bytes, and the loop stops when the count is reached or a
                    // full entry no longer fits.
                    while (i < wEntryCount && (oMStream.Position + (2 * 8)) <= oMStream.Length)
                    {
                        LongTriad oItemSub_64;
                        oItemSub_64 = new LongTriad();

                        oItemSub_64.Second = oBinReader.ReadInt64();
                        oItemSub_64.Third = oBinReader.ReadInt64();

                        // Only the block identifier in Third is masked; the value in Second is
                        // kept as read.
                        oItemSub_64.Third = (oItemSub_64.Third & 0x7FFFFFFFFFFFFFFE);

                        // In scan mode 1 there is no second identifier, so 0 is passed in its
                        // place.
                        if (1 == scanMode)
                            SearchRecordPair(oItemSub_64.Third, 0);

                        bNextLevelExists = (oItemSub_64.Third > 0) ? TryGetPageBlock(oItemSub_64.Third, out oNextSubRangeTable) : false;
                        if (bNextLevelExists)
                        {
                            // The entry is recorded before its block is read, so it stays in
                            // BlockEntries even if reading the lower level fails.
                            otSubKitRef.BlockEntries.Add(oItemSub_64);

                            // ReadData copies the resolved block from its Offset2 and Kind into
                            // arrSubBuffer.
                            ReadData(oNextSubRangeTable.Offset2, oNextSubRangeTable.Kind, out arrSubBuffer);

                            ExtendedRecord oDtaBlk;
                            oDtaBlk = (ExtendedRecord)oNextSubRangeTable;

                            // LoadDescriptorsFromBuffer closes its own reader and nulls
                            // arrSubBuffer through ref before the next entry.
                            LoadDescriptorsFromBuffer(ref arrSubBuffer, ref otSubKitRef);

                            arrSubBuffer = null;
                        }

                        i++;
                    }
                    arrSubBuffer = null;

                }
                catch (Exception exp)
                {
                    Logger.Fatal(exp.Message);
                    Logger.Fatal(exp.StackTrace);
                }
            }
            catch (Exception exp)
            {
                Logger.Fatal(exp.Message);
                Logger.Fatal(exp.StackTrace);

            }
            finally
            {
                // Closes the local reader and stream and nulls the caller's array through ref.
                if (oBinReader != null) { oBinReader.Close(); oBinReader = null; }
                if (oMStream != null) { oMStream.Close(); oMStream = null; }

                getArr = null;
            }
        }
        /// <summary>
        /// Same two-level walk as LoadBlockIndexFromBuffer, reading from the caller's reader. The
        /// four header bytes after the count are skipped rather than read, and the reader's stream
        /// is rewound to 0 on exit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadBlockIndexFromReader(ref BinaryReader pbinReader, ref PstFileIndex otSubKitRef)
        {
            try
            {
                //Walk BTree
                int wEntryType = (pbinReader.ReadInt16()) & 0xFFFF;
                int wEntryCount = (pbinReader.ReadInt16()) & 0xFFFF;
                // Skips the 4-byte signature field, so entries start at offset 8 as in the other
                // walkers.
                pbinReader.BaseStream.Position += 4;

                int i = 0;

                RecordBase oNextSubRangeTable = null;

                if (otSubKitRef.BlockEntries == null) otSubKitRef.BlockEntries = new System.Collections.ArrayList();

                bool bNextLevelExists = false;
                byte[] arrSubBuffer = null;
                try
                {
                    i = 0;
                    while (i < wEntryCount && (pbinReader.BaseStream.Position + (2 * 8)) <= pbinReader.BaseStream.Length)
                    {
                        LongTriad oItemSub_64;
                        oItemSub_64 = new LongTriad();
                        oItemSub_64.Second = pbinReader.ReadInt64();
                        oItemSub_64.Third = pbinReader.ReadInt64();

                        oItemSub_64.Third = (oItemSub_64.Third & 0x7FFFFFFFFFFFFFFE);

                        if (1 == scanMode)
                            SearchRecordPair(oItemSub_64.Third, 0);

                        bNextLevelExists = (oItemSub_64.Third > 0) ? TryGetPageBlock(oItemSub_64.Third, out oNextSubRangeTable) : false;
                        if (bNextLevelExists)
                        {
                            // The entry is recorded first; then its block is read and its
                            // lower-level entries are appended to Notes.
                            otSubKitRef.BlockEntries.Add(oItemSub_64);


                            ReadData(oNextSubRangeTable.Offset2, oNextSubRangeTable.Kind, out arrSubBuffer);

                            ExtendedRecord oDtaBlk;
                            oDtaBlk = (ExtendedRecord)oNextSubRangeTable;

                            LoadDescriptorsFromBuffer(ref arrSubBuffer, ref otSubKitRef);

                            arrSubBuffer = null;
                        }

                        i++;
                    }
                    arrSubBuffer = null;
                }
                catch (Exception exp)
                {
                    Logger.Fatal(exp.Message);
                    Logger.Fatal(exp.StackTrace);
                }
            }
            catch (Exception exp)
            {
                Logger.Fatal(exp.Message);
                Logger.Fatal(exp.StackTrace);

            }
            finally
            {
                // The rewind runs even after an exception, so the caller's reader is handed back
                // at position 0.
                pbinReader.BaseStream.Position = 0;
            }
        }
        /// <summary>
        /// Walks an upper-level index page straight from SourceStream at poInRangeTable.Offset2,
        /// which must be set because it is used without a check. Each resolving entry goes into
        /// BlockEntries and its lower-level page is walked with LoadDescriptorsAt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadBlockIndexAt(ref ExtendedRecord poInRangeTable, ref PstFileIndex otSubKitRef)
        {
            SourceStream.Seek(poInRangeTable.Offset2, SeekOrigin.Begin);
            int wEntryType = (sourceReader.ReadInt16()) & 0xFFFF;
            int wEntryCount = (sourceReader.ReadInt16()) & 0xFFFF;
            int wSignaute = sourceReader.ReadInt32();


            int i = 0;

            RecordBase oNextSubRangeTable = null;

            if (otSubKitRef.BlockEntries == null) otSubKitRef.BlockEntries = new System.Collections.ArrayList();
            System.Collections.ArrayList arSubRef = otSubKitRef.BlockEntries;

            bool bNextLevelExists = false;
            try
            {
                // Entries follow the 8-byte header, one every 16 bytes.
                long iTableStartOffset = poInRangeTable.Offset2 + 8;
                i = 0;
                // Stops at the entry count or when the next 16-byte entry would reach fileSize.
                while (i < wEntryCount && (iTableStartOffset + 16) < fileSize)
                {
                    SourceStream.Seek(iTableStartOffset, SeekOrigin.Begin);
                    LongTriad oItemSub_64;
                    oItemSub_64 = new LongTriad();


                    // First keeps the entry's absolute file position.
                    oItemSub_64.First = SourceStream.Position;

                    oItemSub_64.Second = sourceReader.ReadInt64();
                    oItemSub_64.Third = sourceReader.ReadInt64();

                    oItemSub_64.Third = (oItemSub_64.Third & 0x7FFFFFFFFFFFFFFE);

                    iTableStartOffset += 16;

                    // Unlike the other walkers, scan mode here passes the identifier to
                    // SearchRecord along with attachmentTree.
                    if (1 == scanMode)
                        SearchRecord(oItemSub_64.Third, attachmentTree);

                    bNextLevelExists = (oItemSub_64.Third > 0) ? TryGetPageBlock(oItemSub_64.Third, out oNextSubRangeTable) : false;
                    if (bNextLevelExists)
                    {
                        arSubRef.Add(oItemSub_64);

                        // The ExtendedRecord pairs the resolved page with the masked identifier.
                        // LoadDescriptorsAt then seeks SourceStream itself, so the position left
                        // by this loop is not relied upon; each iteration seeks again.
                        ExtendedRecord oNextLocation = new ExtendedRecord(oNextSubRangeTable, oItemSub_64.Third);
                        LoadDescriptorsAt(ref oNextLocation, ref otSubKitRef);
                    }

                    i++;
                }
            }
            catch (Exception exp)
            {
                Logger.Fatal(exp.Message);
                Logger.Fatal(exp.StackTrace);

            }
        }
    }
    #endregion
}

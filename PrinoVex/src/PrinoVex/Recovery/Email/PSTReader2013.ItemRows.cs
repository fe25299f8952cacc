/*
 * Turns decoded item records into DataTable rows and columns, loads the map that itemByTypeId uses
 * to name keys of 0x8000 and above, and identifies and decodes the storage format of blocks.
 * FillRowFromItems writes one cell per record in index.Tasks, adding string or byte[] columns as
 * needed. RenameColumnsToItemNames then replaces hex column names with names from itemByTypeId,
 * getItemNameFrmItemType or a generated fallback, so the names depend on LoadNameMapTable having
 * filled that dictionary. PopulateTableFromItems instead builds a table whose columns come from
 * index.Attachments and whose rows come from index.Folders, decoding each payload by its type
 * code. DetectBlockFormat and ReadDecompressedBlock classify blocks by header bytes, decrypting or
 * inflating when needed, while LoadRootTable and the LoadTableType methods reset the index lists
 * before reading heap page 0.
 */
using System;
using System.Data;
using System.Collections;
using System.Diagnostics;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.IO;
using System.IO.Compression;

using Pst.Index;
using Cryptography.Loader;
using Blocks.Extended;
using PstIndex;
using PstBlocks;
using Records.ItemRecord;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader2013 : PSTReaderManager
    {
        #region DataTable By ItemID
        // add a row into the data table
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AppendItemRow(ref PstFileIndex index, int rowIndex, DataTable table)
        {
            string text = string.Empty;
            string name = string.Empty;
            object value = new object();

            try
            {
                DataRow row; DataColumn column = new DataColumn();
                // FillRowFromItems catches its own failures, so the row is still added with
                // whatever cells it managed to fill. Only a failure in NewRow or Rows.Add is
                // logged here, and in that case the table gets no new row.
                row = table.NewRow();
                FillRowFromItems(ref index, ref row);
                table.Rows.Add(row);
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
            }
        }

        // get data table from item list
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void PopulateTableFromItems(ref PstFileIndex index, ref DataTable table)
        {
            string text; int number = 0;

            try
            {
                // The table and the index must both be non-null; otherwise the method returns and
                // the table is left untouched.
                if (table == null || index == null) return;

                // add columns in the table
                foreach (PstFileIndex.GeometryRecord record in index.Attachments)
                {
                    // Each attachment record's OriginY becomes one column, named with the same
                    // decoded format string later applied to item.Right, so values and columns
                    // meet by name. Adding a name that already exists throws, and the outer catch
                    // then logs it and ends the build before any row is added.
                    DataColumnCollection columns = table.Columns;
                    short id = record.OriginY;
                    string name = id.ToString(CryptoLoader.DecodeResourceString(12978));
                    columns.Add(name);
                }

                // Without Folders the table keeps its new columns but gets no rows.
                if (index.Folders == null) return;


                // add rows in the table
                foreach (ArrayList rowItems in index.Folders)
                {
                    // Each Folders entry is an ArrayList of BlockDescriptor values that together
                    // form one row.
                    DataRow row = table.NewRow();

                    foreach (PstFileIndex.BlockDescriptor item in rowItems)
                    {
                        try
                        {
                            // A failure on one item, such as a payload that is too short or a name
                            // with no matching column, is swallowed so the rest of the row is
                            // still decoded.
                            text = string.Empty;
                            short id = item.Right;
                            string name = id.ToString(CryptoLoader.DecodeResourceString(12978));

                            // item.Left selects how Payload is decoded, always from offset 0, and
                            // a Left value not listed leaves the cell DBNull. For example, Left 3
                            // with payload 2A 00 00 00 stores "42".
                            if (item.Left == 2)
                            {
                                // The 16-bit value is widened into the int number before it is
                                // formatted.
                                number = BitConverter.ToInt16(item.Payload, 0);
                                row[name] = number.ToString();
                            }
                            else if (item.Left == 3)
                            {
                                number = BitConverter.ToInt32(item.Payload, 0);
                                row[name] = number.ToString();
                            }
                            else if (item.Left == 4)
                            {
                                row[name] = BitConverter.ToSingle(item.Payload, 0).ToString();
                            }
                            else if (item.Left == 5)
                            {
                                row[name] = BitConverter.ToDouble(item.Payload, 0).ToString();
                            }
                            else if (item.Left == 6)
                            {
                                row[name] = BitConverter.ToInt64(item.Payload, 0).ToString();
                            }
                            else if (item.Left == 7)
                            {
                                // FromFileTime treats the 64-bit value as a file time and converts
                                // it to local time before formatting; Left 64 below does the same.
                                DateTime time = DateTime.FromFileTime(BitConverter.ToInt64(item.Payload, 0));
                                row[name] = time.ToString();
                            }
                            else if (item.Left == 10)
                            {
                                number = BitConverter.ToInt32(item.Payload, 0);
                                row[name] = number.ToString();
                            }
                            else if (item.Left == 11)
                            {
                                // The cell gets one of two decoded resource strings, depending on
                                // whether the first payload byte is nonzero.
                                if (BitConverter.ToBoolean(item.Payload, 0)) row[name] = CryptoLoader.DecodeResourceString(3308);
                                else row[name] = CryptoLoader.DecodeResourceString(12984);
                            }
                            else if (item.Left == 20)
                            {
                                row[name] = BitConverter.ToUInt64(item.Payload, 0).ToString();
                            }
                            else if (item.Left == 64)
                            {
                                DateTime date = DateTime.FromFileTime(BitConverter.ToInt64(item.Payload, 0));
                                row[name] = date.ToString();
                            }
                            else if (item.Left == 30)
                            {
                                // The payload is converted from the encoding named by a decoded
                                // resource string into UTF-8 and then read as UTF-8 text.
                                text = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding(CryptoLoader.DecodeResourceString(476)), Encoding.UTF8, item.Payload));
                                row[name] = text;
                            }
                            else if (item.Left == 31)
                            {
                                // Left 31 reads the whole payload as UTF-16 little-endian text.
                                text = Encoding.Unicode.GetString(item.Payload);
                                row[name] = text;
                            }
                            else if (item.Left == 72)
                            {
                                // new Guid(byte[]) needs exactly 16 bytes; any other length
                                // throws, and the inner catch skips the cell.
                                Guid guid = new Guid(item.Payload);
                                row[name] = guid.ToString();
                            }
                            else if (item.Left == 258)
                            {
                                StringBuilder hex;
                                // BytesToHex turns the full payload into hex text through its out
                                // StringBuilder.
                                BytesToHex(item.Payload, 0, item.Payload.Length, out hex);
                                row[name] = hex.ToString();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // The row is added even when some or all of its cells failed to decode.
                    table.Rows.Add(row);
                }
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
            }
        }

        // rename the columns of the item data table to the item names
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RenameColumnsToItemNames(ref DataRow row)
        {
            int unknownCount = 0; int typeId = 0; DataColumn column = null; string itemName = string.Empty;

            try
            {
                // A null row returns false. Otherwise every column of the row's table is visited
                // and the method returns true.
                if (row != null)
                {
                    for (int i = 0; i < row.Table.Columns.Count; i++)
                    {
                        typeId = 0; column = null; itemName = string.Empty;

                        column = row.Table.Columns[i];
                        // Columns that were already renamed carry their original hex name in the
                        // PropTag extended property and are skipped, so later calls only handle
                        // columns added since.
                        if (column.ExtendedProperties.ContainsKey("PropTag")) continue;
                        // Only column names that parse as hexadecimal are mapped. For example,
                        // "8005" gives 0x8005 = 32773, while a non-hex name leaves the column as
                        // it is.
                        ItemInfo info;

                        // check the data field type is given or not
                        try { typeId = int.Parse(column.ColumnName, System.Globalization.NumberStyles.AllowHexSpecifier); }
                        catch (Exception) { continue; }

                        // itemByTypeId is filled by LoadNameMapTable. An entry with Status -1
                        // supplies its Label as the name; any other Status replaces typeId, so the
                        // name is then looked up through getItemNameFrmItemType. Example: key
                        // 0x8005 with Status 0x37 leads to a lookup for 0x37.
                        if (itemByTypeId.TryGetValue(typeId, out info))
                        {
                            if (!(info.Status == -1)) typeId = info.Status; else itemName = info.Label;
                        }

                        // if we didn't get pst_name in the above steps then we map it to type 
                        if (itemName == string.Empty && !getItemNameFrmItemType(typeId, ref itemName))
                        {
                            // When no source gives a name, one is generated from two decoded
                            // resource strings, a counter and the hex type id. The counter
                            // restarts at zero on each call, so the first unknown column in a call
                            // always gets 1.
                            unknownCount++;
                            itemName = CryptoLoader.DecodeResourceString(12990) + unknownCount.ToString() + CryptoLoader.DecodeResourceString(3314) + typeId.ToString(CryptoLoader.DecodeResourceString(12978));
                        }

                        // A rename that would clash with an existing column name is skipped; that
                        // column keeps its hex name and no PropTag, so it is tried again on the
                        // next call.
                        if (!row.Table.Columns.Contains(itemName))
                        {
                            // The original hex name is stored in PropTag before the rename so that
                            // later passes recognise and skip this column.
                            column.ExtendedProperties["PropTag"] = column.ColumnName;
                            column.ColumnName = itemName;
                        }
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
            }

            return false;
        }

        // add a row in item data table
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void FillRowFromItems(ref PstFileIndex index, ref DataRow row)
        {
            string text = string.Empty;
            string stringValue = string.Empty;
            byte[] bytesValue = null;
            object value = new object();
            PstFileIndex.RecordLayout property = new PstFileIndex.RecordLayout();
            string columnName = string.Empty;

            try
            {
                // With no Tasks list no cells are set, but the column renaming at the end still
                // runs.
                if (index.Tasks != null)
                {
                    foreach (PstFileIndex.RecordLayout item in index.Tasks)
                    {
                        text = string.Empty;
                        stringValue = string.Empty;
                        property = (PstFileIndex.RecordLayout)item;
                        // The column name comes from FindColumnName, given the table and the
                        // record's Height formatted with the decoded format string.
                        columnName = FindColumnName(row.Table, property.Height.ToString(CryptoLoader.DecodeResourceString(12978)));

                        try
                        {
                            // Depth 0x102 and 0x0D use byte[] columns and values, and every other
                            // Depth is stored as a string. A missing column is created with the
                            // matching type on first use, which adds it to the table for all rows.
                            if (property.Depth != 0x102 && property.Depth != 0x0D)
                            {
                                // check the column already exist or not
                                if (row.Table.Columns.IndexOf(columnName) == -1)
                                {
                                    row.Table.Columns.Add(columnName, typeof(string));
                                }

                                if (row.Table.Columns.IndexOf(columnName) != -1)
                                {
                                    // getItemValue writes into the shared value object; if the
                                    // result is not a string, the cast throws and the inner catch
                                    // skips only this record.
                                    getItemValue(ref index, ref property, ref value);

                                    stringValue = (string)value;
                                    row[columnName] = stringValue;
                                }
                            }
                            else if (property.Depth == 0x102 || property.Depth == 0x0D)
                            {
                                // check the column already exist or not
                                if (row.Table.Columns.IndexOf(columnName) == -1)
                                {
                                    row.Table.Columns.Add(columnName, typeof(byte[]));
                                }

                                if (row.Table.Columns.IndexOf(columnName) != -1)
                                {
                                    // Here the value must be a byte[]; otherwise the cast throws
                                    // and this record is skipped.
                                    getItemValue(ref index, ref property, ref value);

                                    bytesValue = (byte[])value;
                                    row[columnName] = bytesValue;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // Renaming runs once, after all records are written, so hex-named columns added in
                // this pass are renamed as well.
                RenameColumnsToItemNames(ref row);
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Loads the name map from the block pair given by header.FirstId and header.LastId. The
        /// first block is decoded by DecodeBlockByFormat and the second by LoadItemTable; records
        /// with Height 0x03 and 0x04 then supply an id array and a name buffer that fill
        /// itemByTypeId. It returns true only after that array is read, and it never replaces an
        /// existing dictionary key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadNameMapTable(ref ExtendedBlockHeader header)
        {
            PstFileIndex index;
            RecordBase firstBlock, lastBlock;
            PstFileIndex.RecordLayout property; ItemInfo existing;
            byte[] idData = null, nameData = null;
            Stream idStream = null; BinaryReader idReader = null;
            Stream nameStream = null; BinaryReader nameReader = null;
            int idCount = 0, nameCount = 0, dataSize = 0, blockType = 0, entryCount = 0;
            long firstId = 0; long lastId = 0;
            object value = new object();

            firstId = header.FirstId;
            lastId = header.LastId;
            index = new PstFileIndex();
            idData = new byte[0];
            nameData = new byte[0];

            try
            {
                // In scan mode 0x01, TrySearchRecordPair is given the header ids before either
                // block is looked up.
                if (scanMode == 0x01)
                    TrySearchRecordPair(header.FirstId, header.LastId);

                // The first block is required: its id must be positive, TryGetPageBlock must find
                // it, and its Offset2 plus Kind must not exceed fileSize. Otherwise the method
                // returns false.
                if (firstId > 0 && TryGetPageBlock(firstId, out firstBlock) && (firstBlock.Offset2 + firstBlock.Kind) <= fileSize)
                {
                    ExtendedRecord firstRecord = new ExtendedRecord(firstBlock, firstId);
                    if (!DecodeBlockByFormat(ref dataSize, ref blockType, ref firstRecord, ref index)) return false;
                    // The format code found while decoding is kept in index.Checksum and passed on
                    // as blockType to LoadItemTable.
                    index.Checksum = blockType;
                }
                else
                    return false;

                // The second block is optional: LastId 0 skips it, but a nonzero id that cannot be
                // found, or that runs past fileSize, fails the load.
                if (lastId > 0 && TryGetPageBlock(lastId, out lastBlock) && (lastBlock.Offset2 + lastBlock.Kind) <= fileSize)
                {
                    ExtendedRecord lastRecord = new ExtendedRecord(lastBlock, lastId);
                    // OwnedBlobIndex gets an empty dictionary before LoadItemTable runs.
                    index.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();

                    if (!LoadItemTable(ref blockType, ref lastRecord, ref index))
                        return false;
                }
                else
                {
                    if (lastId != 0)
                        return false;
                }

                if (index.Tasks != null)
                {
                    foreach (PstFileIndex.RecordLayout item in index.Tasks)
                    {
                        property = (PstFileIndex.RecordLayout)item;

                        // Height 0x03 gives the id array and 0x04 the name buffer. Each hit is
                        // counted so that a second record of either kind stops the load below.
                        if (property.Height == 0x03)
                        {
                            getItemValue(ref index, ref property, ref value);
                            idData = (byte[])value;
                            idCount++;
                        }

                        if (property.Height == 0x04)
                        {
                            getItemValue(ref index, ref property, ref value);
                            nameData = (byte[])value;
                            nameCount++;
                        }
                    }
                }

                // Range check with IDs
                if (idData != null && nameData != null && idData.Length >= 8 && nameData.Length >= 1 && idCount == 1 && nameCount == 1)
                {
                    // Loading needs exactly one id record of at least 8 bytes, exactly one
                    // non-empty name record, and an id length that is a multiple of 8. For
                    // example, 24 bytes give 3 entries, while 20 bytes load nothing and the method
                    // returns false.
                    if (idData.Length % 8 == 0)
                    {
                        entryCount = idData.Length / 8;
                        idStream = new MemoryStream(idData); idReader = new BinaryReader(idStream);
                        nameStream = new MemoryStream(nameData); nameReader = new BinaryReader(nameStream);
                        idStream.Position = 0; nameStream.Position = 0;

                        for (int i = 0; i < entryCount; i++)
                        {
                            ItemInfo entry = default(ItemInfo);
                            // Each 8-byte entry is read as a 16-bit Id, 2 skipped bytes, a 16-bit
                            // Kind and a final 16-bit value. 0x8000 is added to that last value to
                            // form the dictionary key, so 0x0005 becomes key 0x8005.
                            entry.Id = idReader.ReadUInt16() & 0xFFFF; idStream.Position += 2;
                            entry.Kind = idReader.ReadUInt16() & 0xFFFF;
                            entry.Size = (idReader.ReadUInt16() & 0xFFFF) + 0x8000;

                            // An odd Kind means Id is a byte offset into the name buffer, where a
                            // 4-byte length comes before a UTF-16 label; an even Kind stores Id
                            // itself as Status.
                            if ((entry.Kind & 0x1) == 0x1)
                            {
                                int length = 0;

                                // The length prefix is read only when it lies inside the buffer,
                                // and the label only when offset plus 4 plus length fits. With a
                                // 14-byte buffer, Id 0 and length 10 read bytes 4 to 13. If either
                                // check fails, the entry keeps Status 0 and no label.
                                if (entry.Id >= 0 && (entry.Id + 4) < nameData.Length)
                                {
                                    nameStream.Position = entry.Id;
                                    length = nameReader.ReadInt32();
                                }

                                if (length > 0 && entry.Id >= 0 && (entry.Id + length + 4) <= nameData.Length)
                                {
                                    entry.Label = string.Empty;
                                    // Status -1 marks a labelled entry; RenameColumnsToItemNames
                                    // uses the Label only for that value.
                                    entry.Status = -1;
                                    entry.Label = System.Text.Encoding.Unicode.GetString(nameData, entry.Id + 4, length);
                                }
                            }
                            else
                            {
                                entry.Status = entry.Id;
                            }

                            existing = default(ItemInfo);
                            // When two entries share a key, the first one read is kept.
                            if (!itemByTypeId.TryGetValue(entry.Size, out existing))
                                itemByTypeId.Add(entry.Size, entry);
                        }

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
            }
            finally
            {
                // The readers and streams are closed in finally on every path, including the early
                // returns.
                if (nameReader != null)
                {
                    nameReader.Close();
                    nameReader = null;
                }

                if (nameStream != null)
                {
                    nameStream.Close();
                    nameStream = null;
                }

                if (idReader != null)
                {
                    idReader.Close();
                    idReader = null;
                }

                if (idStream != null)
                {
                    idStream.Close();
                    idStream = null;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the bytes of the block at record.Offset2, of length record.Kind, and inflates
        /// them when they start with the 0x9C78 signature. Paths ending in one of three decoded
        /// suffixes are read directly from FilePath; other inputs go through ReadData. On any
        /// exception it logs the offset and size and returns false with data null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadDecompressedBlock(ExtendedRecord record, out byte[] data)
        {
            data = null;
            bool result = false; byte[] buffer = null;
            FileStream fileStream = null; BinaryReader reader = null; BinaryReader bufferReader = null; MemoryStream compressedStream = null; MemoryStream bufferStream = null;
            MemoryStream blockStream = null; DeflateStream deflate = null;
            ushort uncompressedSize = 0; ulong alignedSize = 0uL; short signature = 0; byte[] blockData = null;

            try
            {
                if (!string.IsNullOrEmpty(FilePath) && (FilePath.EndsWith(CryptoLoader.DecodeResourceString(13050), StringComparison.OrdinalIgnoreCase) || FilePath.EndsWith(CryptoLoader.DecodeResourceString(13060), StringComparison.OrdinalIgnoreCase) || FilePath.EndsWith(CryptoLoader.DecodeResourceString(13070), StringComparison.OrdinalIgnoreCase)))
                {
                    // The file is opened read-only with read sharing, so other readers can keep it
                    // open at the same time.
                    fileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    reader = new BinaryReader(fileStream);
                }
                else
                {
                    // For other inputs, AlignToBlock computes a size from record.Kind, 24 and 512,
                    // and that many bytes are read up front; the same buffer is reused below for
                    // inflating.
                    alignedSize = (ulong)AlignToBlock(record.Kind, 24, 512);
                    ReadData(record.Offset2, (int)alignedSize, out blockData);

                    blockStream = new MemoryStream(blockData);
                    reader = new BinaryReader(blockStream);
                }

                if (!string.IsNullOrEmpty(FilePath) && (FilePath.EndsWith(CryptoLoader.DecodeResourceString(13050), StringComparison.OrdinalIgnoreCase) || FilePath.EndsWith(CryptoLoader.DecodeResourceString(13060), StringComparison.OrdinalIgnoreCase) || FilePath.EndsWith(CryptoLoader.DecodeResourceString(13070), StringComparison.OrdinalIgnoreCase)))
                    reader.BaseStream.Position = record.Offset2;

                signature = reader.ReadInt16();
                // The first two bytes are read little-endian, so 0x9C78 means byte 0x78 followed
                // by 0x9C. Without that signature, the block is returned as record.Kind raw bytes
                // from Offset2.
                if ((signature & 0xFFFF) != 0x9C78)
                {
                    if (fileStream != null)
                    {
                        fileStream.Position = record.Offset2;
                        data = reader.ReadBytes((int)record.Kind);
                    }
                    else
                    {
                        ReadData(record.Offset2, record.Kind, out blockData);
                        data = blockData;
                    }
                    return true;
                }

                if (!string.IsNullOrEmpty(FilePath) && (FilePath.EndsWith(CryptoLoader.DecodeResourceString(13050), StringComparison.OrdinalIgnoreCase) || FilePath.EndsWith(CryptoLoader.DecodeResourceString(13060), StringComparison.OrdinalIgnoreCase) || FilePath.EndsWith(CryptoLoader.DecodeResourceString(13070), StringComparison.OrdinalIgnoreCase)))
                {
                    reader.BaseStream.Position = record.Offset2;
                    // Direct file reads compute the aligned size only here, because the earlier
                    // size calculation ran only on the ReadData path.
                    alignedSize = (ulong)AlignToBlock(record.Kind, 24, 512);
                    buffer = reader.ReadBytes((int)alignedSize);
                }
                else
                {
                    reader.BaseStream.Position = 0;
                    buffer = blockData;
                }

                bufferStream = new MemoryStream(buffer);
                bufferReader = new BinaryReader(bufferStream);
                // The 16-bit value 6 bytes before the end of the aligned buffer gives the inflated
                // length, so a result is at most 65535 bytes.
                bufferReader.BaseStream.Position = (long)alignedSize - 6;
                uncompressedSize = bufferReader.ReadUInt16();
                bufferReader.BaseStream.Position = 0;

                if (0x78 != buffer[0] && 0x9C != buffer[1] && 
                   ((0xEC == buffer[2] && 0x7C == buffer[3]) || (0xEC == buffer[2] && 0xBC == buffer[3])))
                {
                    data = buffer;
                    return true;
                }

                compressedStream = new MemoryStream(buffer);
                deflate = new DeflateStream(compressedStream, CompressionMode.Decompress);
                // The underlying stream is moved past the two signature bytes first, because
                // DeflateStream decodes raw deflate data with no such prefix.
                deflate.BaseStream.Position = deflate.BaseStream.Position + 2;

                data = new byte[(int)uncompressedSize];
                deflate.Read(data, 0, data.Length);

                result = true;
            }
            catch (Exception ex)
            {
                // On failure the method reports failure and returns no data.
                result = false; data = null;
                PSTReaderManager.Logger.Error(CryptoLoader.DecodeResourceString(13080) + record.Offset2.ToString() + CryptoLoader.DecodeResourceString(13102) + record.Kind.ToString());
                PSTReaderManager.Logger.Error(ex.Message);
                PSTReaderManager.Logger.Error(ex.StackTrace);
            }
            finally
            {
                // Every stream is closed in finally, whether the block was returned raw, inflated
                // or failed.
                if (fileStream != null) fileStream.Close();
                if (reader != null) reader.Close();
                if (bufferReader != null) bufferReader.Close();
                if (compressedStream != null) compressedStream.Close();
                if (bufferStream != null) bufferStream.Close();
                if (deflate != null) deflate.Close();
                if (blockStream != null) blockStream.Close();

                buffer = null; fileStream = null; reader = null; bufferReader = null; compressedStream = null;
                bufferStream = null; blockStream = null; deflate = null;
            }

            return result;
        }

        /// <summary>
        /// Classifies a block by its first 8 bytes and writes a format code into format. It tries
        /// direct signature matches first, then two marker-and-range tests, then a check after
        /// DecryptStrongBlk, then one after ReadDecompressedBlock, with 7 as the fallback. It
        /// returns false only for null data, data under 8 bytes, or an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool DetectBlockFormat(ref byte[] data, ref int format, ref ExtendedRecord record)
        {
            bool detected = false;

            if (data == null || data.Length < 8)
                return detected;
            
            MemoryStream stream = null; BinaryReader reader = null;
            int marker = 0, signature = 0; uint value = 0;

            try
            {
                stream = new MemoryStream(data);
                reader = new BinaryReader(stream);

                // Bytes are read little-endian: EC BC at offsets 2 and 3 give signature 0xBCEC,
                // the same pair that the later tests check byte by byte.
                marker = reader.ReadUInt16() & 0xFFFF;
                signature = reader.ReadUInt16() & 0xFFFF;
                value = reader.ReadUInt32();

                if (0xBCEC == signature)
                {
                    format = 0;
                    detected = true;
                }
                else if (0x7CEC == signature)
                {
                    format = 8;
                    detected = true;
                }
                else if (0x93FF == signature)
                {
                    format = 1;
                    detected = true;
                }
                else if (0x1CFF == signature)
                {
                    format = 9;
                    detected = true;
                }
                else if (0x0201 == marker && (value > 0x7F7024 && value <= 0xFFDF2848) && (signature > 0 && signature <= 0x1FFF))
                {
                    // Format 4 needs marker 0x0201, a signature from 1 to 0x1FFF and a value above
                    // 0x7F7024 up to 0xFFDF2848. Format 3 below uses marker 0x0101 with a value
                    // above 0x10000 up to 0x1FFF0000.
                    format = 4;
                    detected = true;
                }
                else if (0x0101 == marker && (value > 0x10000 && value <= 0x1FFF0000) && (signature > 0 && signature <= 0x1FFF))
                {
                    format = 3;
                    detected = true;
                }
                else if (!detected)
                {
                    // Only the first 4 bytes are decrypted, using the record's BlockId, so that
                    // bytes 2 and 3 can be tested for the same pairs: EC BC gives 2 and EC 7C
                    // gives 10.
                    stream.Position = 0;
                    byte[] header = reader.ReadBytes(0x04);
                    if (DecryptStrongBlk(record.BlockId, header.Length, ref header))
                    {
                        if (0xEC == header[2])
                        {
                            if (0xBC == header[3])
                            {
                                format = 2;
                                detected = true;
                            }
                            else if (0x7C == header[3])
                            {
                                format = 10;
                                detected = true;
                            }
                        }
                        else if (!detected)
                        {
                            // Inflating is tried only when decryption succeeded and decrypted byte
                            // 2 is not 0xEC. If byte 2 is 0xEC but byte 3 matches neither pair,
                            // the fallback 7 is used.
                            byte[] decompressed = null;

                            if (ReadDecompressedBlock(record, out decompressed))
                            {
                                // The inflated bytes are tested at offsets 2 and 3 for the same
                                // pairs, giving 11 or 12; an exception here is caught and returns
                                // false.
                                if (0xEC == decompressed[2] && 0xBC == decompressed[3])
                                {
                                    format = 11;
                                    detected = true;
                                }
                                else if (0xEC == decompressed[2] && 0x7C == decompressed[3])
                                {
                                    format = 12;
                                    detected = true;
                                }
                            }
                        }
                    }
                    header = null;
                }

                if (!detected)
                {
                    // A block that matches no test gets format 7 and is still reported as
                    // detected.
                    format = 7;
                    detected = true;
                }
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                return detected;
            }
            finally
            {
                if (reader != null) { reader.Close(); reader = null; }
                if (stream != null) { stream.Close(); stream = null; }
            }

            return detected;
        }

        /// <summary>
        /// Reads record.Kind bytes at record.Offset2, has DetectFormat set format and a decoded
        /// copy, then hands the block to the reader for that format, which fills size and index. A
        /// DetectFormat failure makes the result false, but dispatch still runs with whatever value
        /// format holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DecodeBlockByFormat(ref int size, ref int format, ref ExtendedRecord record, ref PstFileIndex index)
        {
            bool result = true; byte[] data = null; byte[] decoded = null;

            try
            {
                // Read the block content
                ReadData(record.Offset2, record.Kind, out data);

                // Decode the block content - removing encoding
                if (!DetectFormat(ref data, ref format, ref record, out decoded))
                    result = false;

                // Formats 0 and 8 parse the raw bytes as a container, while format 0x0B parses the
                // decoded bytes instead.
                if (format == 0 || 0x08 == format)
                {
                    if (!TryParseContainer(ref data, ref size, ref record, ref index))
                        result = false;
                }
                else if (0x0B == format)
                {
                    if (!TryParseContainer(ref decoded, ref size, ref record, ref index))
                        result = false;
                }
                else if (0x01 == format || 0x09 == format)
                {
                    // Formats 1/9 and 2/10 each form a pair that shares one reader, and 4 and 3
                    // each have their own. Any other code, such as 7, makes the method return
                    // false.
                    if (!ReadCompressedBlock(ref data, ref size, ref record, ref index))
                        result = false;
                }
                else if (0x02 == format || 0x0A == format)
                {
                    if (!ReadStrongEncryptedBlock(ref data, ref size, ref record, ref index))
                        result = false;
                }
                else if (0x04 == format)
                {
                    if (!TryDecodeBlockTree(ref data, ref size, ref record, ref index))
                        result = false;
                }
                else if (0x03 == format)
                {
                    if (!TryDecodeBufferedBlocks(ref data, ref size, ref record, ref index))
                        result = false;
                }
                else
                    result = false;
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                result = false;
            }
            finally
            {
                data = null;
            }

            return result;
        }

        #region Parsing Data - AlternateCRC

        /// <summary>
        /// Sets index.DataBlocks to a new empty list, adds this record under type 10 with
        /// AddBlockData, sets index.BlockMaps to an empty list and reads heap page 0. It returns
        /// false at the first failing step, or after logging an exception. BlockMaps is replaced
        /// only after AddBlockData succeeds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadTableTypeTen(ref int blockType, ref ExtendedRecord record, ref PstFileIndex index)
        {
            try
            {
                index.DataBlocks = new ArrayList();
                if (!AddBlockData(10, record, ref index)) return false;
                index.BlockMaps = new ArrayList();
                if (!ReadHeapPage(0, ref index)) return false;
                return true;
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Same steps as LoadTableTypeTen, with type 9 passed to AddBlockData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadTableTypeNine(ref int blockType, ref ExtendedRecord record, ref PstFileIndex index)
        {
            try
            {
                index.DataBlocks = new ArrayList();
                if (!AddBlockData(9, record, ref index)) return false;
                index.BlockMaps = new ArrayList();
                if (!ReadHeapPage(0, ref index)) return false;
                return true;
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Same steps as LoadTableTypeTen, with type 8 passed to AddBlockData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadTableTypeEight(ref int blockType, ref ExtendedRecord record, ref PstFileIndex index)
        {
            try
            {
                index.DataBlocks = new ArrayList();
                if (!AddBlockData(8, record, ref index)) return false;
                index.BlockMaps = new ArrayList();
                if (!ReadHeapPage(0, ref index)) return false;
                return true;
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Same steps with type 0, followed by ReadRecordList, which receives blockType. A failure
        /// in any of the three calls returns false, and the later calls are skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadRootTable(ref int blockType, ref ExtendedRecord record, ref PstFileIndex index)
        {
            try
            {
                index.DataBlocks = new ArrayList();
                if (!AddBlockData(0, record, ref index)) return false;
                index.BlockMaps = new ArrayList();
                if (!ReadHeapPage(0, ref index)) return false;
                if (!ReadRecordList(ref blockType, ref index)) return false;
                return true;
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                return false;
            }
        }

        #endregion

    }
}

/*
 * Works out how a block of the store file is laid out and loads the item tables it holds.
 * DetectFormat sorts a raw block into a numeric format code by testing its first eight bytes, and
 * falls back to strong decryption and then decompression when the plain bytes match nothing.
 * LoadItemTable reads a block's list of child entries and sends each one on by its low five bits.
 * Type 5 entries go to ProcessFolderItem, which decides whether to load the item and then calls
 * LoadItemTable again, so the two recurse through nested items and record each child in the
 * parent's OwnedBlobIndex. The collected owners then become rows of AttachmentTable.
 * ReadDescriptorList and ReadNodeList turn a list of 8-byte block ids into ExtendedRecord lists,
 * and the shared scanMode, attachmentTree and FilePath steer lookups and file reads.
 */
using System;
using System.IO;
using System.Collections;
using Blocks.Extended;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Data;
using System.Collections.Generic;
using Pst.Index;
using PstIndex;
using PstProperties;
using PstBlocks;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader2013 : PSTReaderManager
    {
        /// <summary>
        /// Sets up items to treat data as a single in-memory block with no block map, parses heap
        /// page 0 from it, and reads the record list only when bytes 2 and 3 are 0xEC and 0xBC.
        /// Returns false on empty data, on any failed step, or on an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryParseContainer(ref byte[] data, ref int format, ref ExtendedRecord location, ref PstFileIndex items)
        {
            if (data == null || data.Length == 0)
                return false;

            try
            {
                // DataBlocks and BlockMaps are replaced rather than appended to, so whatever items
                // held before is dropped and page 0 can only mean this data array.
                items.DataBlocks = new ArrayList();
                items.DataBlocks.Add(data);
                items.BlockMaps = new ArrayList();

                if (!ReadHeapPage(0, ref items))
                    return false;

                // ReadHeapPage has already run for every non-empty input, so this check only
                // chooses whether the record list is parsed as well. Other header bytes still
                // count as success.
                if (236 == data[2] && 188 == data[3])
                {
                    if (!ReadRecordList(ref format, ref items))
                        return false;
                }
                return true;

            }
            catch (Exception ex)
            {
                // Exceptions are logged at fatal level and turned into false, so callers only see
                // a failed parse.
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Returns a format code through format and, for the decompressed codes 11 and 12 or the
        /// DetectBlockFormat path, hands the inflated bytes back in decompressed. The plain header
        /// tests come first, then a strong decryption of the first four bytes, then decompression
        /// of the block at location. If nothing matches, the code falls back to 7. The method
        /// returns false only for null or short input or when an exception is caught.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool DetectFormat(ref byte[] data, ref int format, ref ExtendedRecord location, out byte[] decompressed)
        {
            bool found = false;
            decompressed = null;
            // Fewer than 8 bytes cannot hold the two words and the 32-bit value read below, so the
            // method returns false and leaves format as the caller passed it.
            if (data == null || data.Length < 8)
                return found;

            MemoryStream mStream = null;
            BinaryReader bReader = null;
            int signature = 0;
            int marker = 0;
            uint headerValue = 0;

            try
            {
                mStream = new MemoryStream(data);
                bReader = new BinaryReader(mStream);

                // The reads are little-endian: signature is bytes 0–1, marker is bytes 2–3 and
                // headerValue is bytes 4–7. The masks only widen the values to non-negative ints.
                signature = (bReader.ReadUInt16() & 0xffff);
                marker = (bReader.ReadUInt16() & 0xffff);
                headerValue = bReader.ReadUInt32();

                // Example: bytes 2 and 3 of 0xEC, 0xBC read as marker 0xBCEC and give format 0,
                // unless the first word is 40056. Any block whose first word is 40056 skips all
                // four marker tests.
                if (0xBCEC == marker && !(40056 == signature))
                {
                    format = 0;
                    found = true;
                }
                else if (0x7CEC == marker && !(40056 == signature))
                {
                    format = 8;
                    found = true;
                }
                else if (37887 == marker && !(40056 == signature))
                {
                    format = 1;
                    found = true;
                }
                else if (7423 == marker && !(40056 == signature))
                {
                    format = 9;
                    found = true;
                }
                else if (513 == signature && headerValue > 8351780 && headerValue <= 4292814920 && (marker > 0 && !(marker > 0x1fff)))
                {
                    format = 4;
                    found = true;
                }
                else if (0x101 == signature && headerValue > 0x10000 && headerValue <= 536805376 && (marker > 0 && !(marker > 0x1fff)))
                {
                    format = 3;
                    found = true;
                }
                else if (!found)
                {
                    // The stream is rewound so the first four raw bytes are re-read into a fresh
                    // array. DecryptStrongBlk then changes that copy in place, keyed by
                    // location.BlockId, and data itself is left as it was.
                    mStream.Position = 0;
                    byte[] header = bReader.ReadBytes(4);
                    if (DecryptStrongBlk(location.BlockId, header.Length, ref header))
                    {
                        if (0xEC == header[2] && 0xBC == header[3])
                        {
                            format = 2;
                            found = true;
                        }
                        else if (0xEC == header[2] && 0x7C == header[3])
                        {
                            format = 10;
                            found = true;
                        }
                        else if (!found)
                        {
                            // The decompression is done from location, not from data. If it fails,
                            // found stays false and the fallback below gives format 7. A
                            // decompressed array shorter than four bytes would throw on these
                            // index reads, and the catch would then return false.
                            if (ReadDecompressedBlock(location, out decompressed))
                            {
                                if (0xEC == decompressed[2] && 0xBC == decompressed[3])
                                {
                                    format = 11;
                                    found = true;
                                }
                                else if (0xEC == decompressed[2] && 0x7C == decompressed[3])
                                {
                                    format = 12;
                                    found = true;
                                }
                                else found = DetectBlockFormat(ref decompressed, ref format, ref location);
                            }
                        }
                    }
                    header = null;
                }

                // This fallback means any input of at least eight bytes that raises no exception
                // gets a format and a true result.
                if (!found)
                {
                    format = 7;
                    found = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                // The catch returns whatever found held when the exception hit, so format may
                // already have been set even though the caller sees false.
                return found;
            }
            finally
            {
                if (null != bReader)
                {
                    bReader.Close();
                    bReader = null;
                }
                if (null != mStream)
                {
                    mStream.Close();
                    mStream = null;
                }
            }
            return found;
        }

        /// <summary>
        /// Loads the block at location into items: the list of child entries, the folder and
        /// message tables, the recipient-style BlockIndex entries, and AttachmentTable. objectType
        /// is passed on to BuildDataTable unchanged. Any exception is logged and gives false, and
        /// the finally block closes whichever reader and stream were open at that point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadItemTable(ref int objectType, ref ExtendedRecord location, ref PstFileIndex items)
        {
            byte[] data = null;
            MemoryStream mStream = null;
            BinaryReader bReader = null;
            bool result = false;
            int signature, count, reserved;
            byte[] decompressed = null;
            int nodeType;
            try
            {
                // ReadData's result is used without a null check, so a failed read ends up in the
                // catch below as an exception.
                ReadData(location.Offset2, location.Kind, out data);

                mStream = new MemoryStream(data);
                bReader = new BinaryReader(mStream);
                // A fresh OwnedBlobIndex is created on every call. ProcessFolderItem depends on
                // this, because it adds to parentItems.OwnedBlobIndex without checking for null.
                items.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();

                if (!ValidateBlockHeader(ref bReader, ref mStream, ref location))
                {
                    // When the main block's header does not validate, the children are tried in
                    // order and the first one that validates is kept. If none validates, the
                    // reader is left on the last child's bytes, and parsing goes on from there.
                    if (null != location.Children && location.Children.Count > 0)
                    {
                        for (int j = 0; j < location.Children.Count; j++)
                        {
                            if (null != bReader)
                            {
                                bReader.Close();
                                bReader = null;
                            }
                            if (null != mStream)
                            {
                                mStream.Close();
                                mStream = null;
                            }
                            ExtendedRecord tmpRcd = (ExtendedRecord)location.Children[j];
                            ReadData(tmpRcd.Offset2, tmpRcd.Kind, out data);
                            mStream = new MemoryStream(data);
                            bReader = new BinaryReader(mStream);
                            if (ValidateBlockHeader(ref bReader, ref mStream, ref tmpRcd))
                                break;
                        }
                    }
                }

                // Fetched again from whichever stream survived the child search, so data matches
                // the block actually chosen, and not necessarily the one ReadData first returned.
                data = mStream.ToArray();
                signature = (bReader.ReadUInt16() & 0xffff);
                count = (bReader.ReadUInt16() & 0xffff);
                reserved = bReader.ReadInt32();


                // The 8-byte header picks the parser. With first word 0x102, a zero 32-bit field
                // and a count of 1 to 0x1FE, it goes to ReadBlockPointers. With first word 2, a
                // zero field and a count of 1 to 339, it goes to ParseNodeList.
                if (0x102 == signature && reserved == 0 && (count > 0 && count < 0x1ff))
                    ReadBlockPointers(ref data, ref items);
                else if (2 == signature && reserved == 0 && (count > 0 && count < 340))
                {
                    ParseNodeList(ref data, ref items);
                }
                else
                {
                    // The same header tests are run again on the decompressed copy. If
                    // decompression fails the method returns false, and the finally block still
                    // closes the streams. If the decompressed header matches neither test, the
                    // method goes on with no new entries parsed.
                    if (ReadDecompressedBlock(location, out decompressed))
                    {
                        mStream = new MemoryStream(decompressed);
                        bReader = new BinaryReader(mStream);

                        signature = (bReader.ReadUInt16() & 0xffff);
                        count = (bReader.ReadUInt16() & 0xffff);
                        reserved = bReader.ReadInt32();

                        if (0x102 == signature && reserved == 0 && (count > 0 && count < 0x1ff))
                            ReadBlockPointers(ref decompressed, ref items);
                        else if (2 == signature && reserved == 0 && (count > 0 && count < 340))
                        {
                            ParseNodeList(ref decompressed, ref items);
                        }
                    }
                    else
                        return false;
                }

                nodeType = 0;
                if (null != items.Notes)
                {

                    foreach (LongQuad it in items.Notes)
                    {
                        nodeType = 0;
                        // The entry type is the low five bits of End. Example: End 0x25 is 37, and
                        // 37 & 0x1F is 5, so the entry goes to ProcessFolderItem.
                        nodeType = ((int)it.End & 0x1F);

                        // Only the first type 17 entry builds FolderTable and only the first type
                        // 18 entry builds MessageTable. Later duplicates are ignored because the
                        // table is no longer null.
                        if (17 == nodeType && null == items.FolderTable)
                            BuildDataTable(objectType, it, out items.FolderTable);
                        else if (18 == nodeType && null == items.MessageTable)
                            BuildDataTable(objectType, it, out items.MessageTable);
                        else if (4 == nodeType)
                        {
                            ExtendedBlockHeader recipients = new ExtendedBlockHeader();
                            recipients.Checksum = it.End;
                            recipients.FirstId = it.Step;
                            recipients.LastId = it.Limit;

                            if (null == items.BlockIndex)
                                items.BlockIndex = new Dictionary<long, Blocks.Extended.ExtendedBlockHeader>();

                            // The key is items.TotalBytes, which ProcessFolderItem sets to the
                            // parent node's End. A second type 4 entry under the same item would
                            // make Add throw, which ends the whole load with false.
                            items.BlockIndex.Add(items.TotalBytes, recipients);
                        }
                        else if (5 == nodeType)
                        {
                            // The child's object type is copied from items.Checksum only when it
                            // is one of the codes 0, 1, 2 or 8 to 12. Any other value, such as 3,
                            // 4 or 7, falls back to 1.
                            int msgobjtype = 1;
                            if (0 == items.Checksum || 1 == items.Checksum || 2 == items.Checksum ||
                                8 == items.Checksum || 9 == items.Checksum || 10 == items.Checksum ||
                                11 == items.Checksum || 12 == items.Checksum)
                                msgobjtype = items.Checksum;

                            PstFileIndex tmpztnew = null;
                            tmpztnew = new PstFileIndex();

                            // A new PstFileIndex is passed in for each entry, so children never
                            // share state. ProcessFolderItem may call back into LoadItemTable for
                            // it, which is how nested items are reached.
                            ProcessFolderItem(msgobjtype, ref items, it, ref tmpztnew);

                            if (null != tmpztnew && null != tmpztnew.BlockIndex && tmpztnew.BlockIndex.Count > 0)
                            {

                                if (null == items.BlockIndex)
                                    items.BlockIndex = new Dictionary<long, ExtendedBlockHeader>();

                                // The child's BlockIndex entries are merged upward only for keys
                                // the parent lacks, so on a clash the parent's existing header is
                                // kept.
                                foreach (KeyValuePair<long, ExtendedBlockHeader> kvPRcp in tmpztnew.BlockIndex)
                                {
                                    ExtendedBlockHeader tmpValue = null;
                                    if (!items.BlockIndex.TryGetValue(kvPRcp.Key, out tmpValue))
                                        items.BlockIndex.Add(kvPRcp.Key, kvPRcp.Value);
                                }
                            }
                        }
                        else if (31 == nodeType || 9 == nodeType)
                            LoadTableData(ref items, it);
                    }
                }
                // AttachmentTable is created even when no entries are found, so callers can count
                // on a non-null table after a successful load.
                if (null == items.AttachmentTable)
                    items.AttachmentTable = new DataTable();

                if (null != items.OwnedBlobIndex)
                {
                    foreach (KeyValuePair<long, PstFileIndex.OwnedBlob> tmpValue in items.OwnedBlobIndex)
                    {
                        PstFileIndex.OwnedBlob blob = tmpValue.Value;
                        // Only owned blobs whose key has type 5 or 9 in its low five bits and
                        // which have a loaded Owner become rows. Each row's columns come from that
                        // owner's Tasks list.
                        if ((5 == (tmpValue.Key & 0x1F) ||
                            9 == (tmpValue.Key & 0x1F)) &&
                            null != blob.Owner)
                        {

                            PstFileIndex owner = blob.Owner;
                            string rawValue = System.String.Empty;
                            string stringValue = System.String.Empty;
                            object itemValue = new object();
                            // These first instances are replaced a few statements later, so only
                            // the second row is filled and added.
                            DataRow row = items.AttachmentTable.NewRow();
                            DataColumn column = new DataColumn();
                            PstFileIndex.RecordLayout property = new PstFileIndex.RecordLayout();

                            column = new DataColumn();
                            row = items.AttachmentTable.NewRow();

                            string columnname = String.Empty;
                            if (null != owner.Tasks)
                            {

                                foreach (object entry in owner.Tasks)
                                {
                                    try
                                    {
                                        stringValue = System.String.Empty;
                                        rawValue = System.String.Empty;
                                        property = (PstFileIndex.RecordLayout)entry;
                                        // The column name joins the property's Height and Depth,
                                        // each formatted with the same decoded format string and
                                        // split by a decoded separator. The same property
                                        // therefore always lands in the same column across rows.
                                        columnname = property.Height.ToString(Cryptography.Loader.StringLookup.DecodeResourceString(13122))
                                            + (Cryptography.Loader.StringLookup.DecodeResourceString(13130))
                                            + property.Depth.ToString(Cryptography.Loader.StringLookup.DecodeResourceString(13122));


                                        // A column's type is fixed the first time its name is
                                        // seen: byte[] for Depth 13 or 258, and string for any
                                        // other Depth. Later rows reuse the existing column
                                        // whatever its type.
                                        if (-1 == items.AttachmentTable.Columns.IndexOf(columnname) && property.Depth == 13)
                                        {
                                            items.AttachmentTable.Columns.Add(columnname, typeof(byte[]));
                                        }
                                        else if (-1 == items.AttachmentTable.Columns.IndexOf(columnname) && !(258 == property.Depth))
                                        {
                                            items.AttachmentTable.Columns.Add(columnname, typeof(string));
                                        }
                                        else if (-1 == items.AttachmentTable.Columns.IndexOf(columnname) && 258 == property.Depth)
                                        {
                                            items.AttachmentTable.Columns.Add(columnname, typeof(byte[]));
                                        }

                                        if (!(-1 == items.AttachmentTable.Columns.IndexOf(columnname)))
                                        {
                                            // For Depth 258, Offset is treated as a child id. The
                                            // bytes stored under that id in the owner's
                                            // OwnedBlobIndex are used first, and getItemValue is
                                            // called only when no such entry exists.
                                            if (258 == property.Depth)
                                            {
                                                int subnodeid = property.Offset;
                                                if (1 == scanMode) SearchRecord(subnodeid, attachmentTree);

                                                PstFileIndex.OwnedBlob ownedBlob;

                                                if (null != owner.OwnedBlobIndex && owner.OwnedBlobIndex.TryGetValue(subnodeid, out ownedBlob))
                                                {
                                                    if (null != ownedBlob.Data)
                                                        row[columnname] = ownedBlob.Data;
                                                }
                                                else
                                                {
                                                    getItemValue(ref owner, ref property, ref itemValue);
                                                    byte[] bytes = (byte[])itemValue;
                                                    row[columnname] = bytes;
                                                }

                                            }
                                            else
                                            {
                                                // The value is cast to string. A failed cast or a
                                                // type clash in the column throws into the empty
                                                // catch, which skips just that property and leaves
                                                // the cell unset.
                                                getItemValue(ref owner, ref property, ref itemValue);


                                                stringValue = (string)itemValue;
                                                row[columnname] = stringValue;
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    { }
                                }
                            }

                            // Every row also gets a long column holding the blob's key, so a row
                            // can be matched back to the OwnedBlobIndex entry it came from.
                            columnname = Cryptography.Loader.StringLookup.DecodeResourceString(12898);
                            if (!items.AttachmentTable.Columns.Contains(columnname))
                                items.AttachmentTable.Columns.Add(columnname, typeof(long));

                            row[columnname] = tmpValue.Key;

                            items.AttachmentTable.Rows.Add(row);

                        }
                    }
                }
                // true is set only after every row is added. An exception anywhere above,
                // including a duplicate key in BlockIndex, leaves result false.
                result = true;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                result = false;
            }
            finally
            {
                if (null != bReader)
                {
                    bReader.Close();
                    bReader = null;
                }
                if (null != mStream)
                {
                    mStream.Close();
                    mStream = null;
                }
                data = null;
            }

            return result;
        }

        /// <summary>
        /// Loads one child entry of type 5 into childItems and registers it in
        /// parentItems.OwnedBlobIndex under node.End. node.Step locates the block decoded into the
        /// child's properties, and node.Limit locates the item-table block, which is loaded only
        /// when the filter checks pass. Apart from the two early returns after a failed decode or
        /// load, the method returns true, even when an exception was caught and logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ProcessFolderItem(int msgobjtype, ref PstFileIndex parentItems, LongQuad node,
            ref PstFileIndex childItems)
        {
            RecordBase recordBlock, messageBlock;
            bool returnresult = false;

            if (null == childItems)
                childItems = new PstFileIndex();

            try
            {
                int temp = 0;
                // In scan mode 1 the Step and Limit ids are looked up before any block is read.
                if (1 == scanMode)
                    TrySearchRecordPair(node.Step, node.Limit);

                if (node.Step > 0 && TryGetPageBlock(node.Step, out recordBlock))
                {
                    ExtendedRecord tmpRcd = new ExtendedRecord(recordBlock, node.Step);
                    tmpRcd.BlockId = node.Step;
                    // TotalBytes is set to the node's End before decoding, so any type 4 entries
                    // found beneath this item are keyed by it in BlockIndex.
                    childItems.TotalBytes = node.End;
                    if (!DecodeBlockByFormat(ref temp, ref msgobjtype, ref tmpRcd, ref childItems))
                        return false;
                    // The decoder may change msgobjtype. The value it ends with is stored in
                    // Checksum and also passed to LoadItemTable below.
                    childItems.Checksum = msgobjtype;
                }

                string szAttachment = null;

                DataTable dt = new DataTable();
                DataRow dr = dt.NewRow();

                // The row belongs to a throwaway table and serves only to read the decoded
                // properties by column name for the filter checks that follow.
                FillRowFromItems(ref childItems, ref dr);

                // If FilterOptions is null the item is always loaded. If it is set but neither
                // ExcludeAll nor ExcludeSpecific is on, the item is loaded too. Otherwise one of
                // the later checks has to turn the flag back on.
                if (null != childItems.FilterOptions)
                {
                    if (!childItems.FilterOptions.ExcludeAll && !childItems.FilterOptions.ExcludeSpecific)
                        returnresult = true;


                    if (!returnresult)
                    {
                        if (childItems.FilterOptions.ExcludeSpecific && null != dr)
                        {
                            string attachNameColumn = Cryptography.Loader.StringLookup.DecodeResourceString(13136);
                            string longNameColumn = Cryptography.Loader.StringLookup.DecodeResourceString(13178);
                            string fileNameColumn = Cryptography.Loader.StringLookup.DecodeResourceString(13220);
                            // The attachment name is tried in order from three columns, and the
                            // first non-empty one wins. Each is reduced to its extension.
                            if (dr.Table.Columns.Contains(attachNameColumn) && dr[attachNameColumn] != DBNull.Value &&
                                dr.Table.Columns[attachNameColumn] != null && !String.IsNullOrEmpty(dr[dr.Table.Columns[attachNameColumn]].ToString()))
                                szAttachment = GetFileExtension(dr[dr.Table.Columns[attachNameColumn]].ToString());
                            else if (dr.Table.Columns.Contains(longNameColumn) && dr[longNameColumn] != DBNull.Value &&
                                dr.Table.Columns[longNameColumn] != null && !String.IsNullOrEmpty(dr.Table.Columns[longNameColumn].ToString()))
                                szAttachment = GetFileExtension(dr[dr.Table.Columns[longNameColumn]].ToString());
                            else if (dr.Table.Columns.Contains(fileNameColumn) && dr[fileNameColumn] != DBNull.Value &&
                                dr.Table.Columns[fileNameColumn] != null && !String.IsNullOrEmpty(dr[dr.Table.Columns[fileNameColumn]].ToString()))
                                szAttachment = GetFileExtension(dr[dr.Table.Columns[fileNameColumn]].ToString());


                            // With ExcludeSpecific, the item is kept when ExtToExclude is
                            // non-empty and does not contain the extension as a substring,
                            // ignoring case. If no extension was found, or ExtToExclude is empty,
                            // this check leaves the flag false.
                            if (!String.IsNullOrEmpty(childItems.FilterOptions.ExtToExclude) && null != szAttachment &&
                                -1 == childItems.FilterOptions.ExtToExclude.IndexOf(szAttachment, StringComparison.OrdinalIgnoreCase))
                                returnresult = true;
                        }

                        try
                        {
                            // A non-empty value in this decoded column keeps the item whatever its
                            // extension. The empty catch covers a non-string cell, whose cast
                            // would throw.
                            string keepColumn = Cryptography.Loader.StringLookup.DecodeResourceString(13272);
                            if (null != dr && dr.Table.Columns.Contains(keepColumn)
                                && dr[keepColumn] != DBNull.Value && !String.IsNullOrEmpty((string)dr[keepColumn]))
                                returnresult = true;
                        }
                        catch
                        {
                        }

                        // These two checks keep the item when a column exactly matches a decoded
                        // value. The match is case-sensitive.
                        string classColumn = Cryptography.Loader.StringLookup.DecodeResourceString(13318);
                        if (null != dr && dr.Table.Columns.Contains(classColumn)
                            && dr[classColumn] != DBNull.Value && !String.IsNullOrEmpty(dr[dr.Table.Columns[classColumn]].ToString()))
                        {
                            if (dr[dr.Table.Columns[classColumn]].ToString().Equals(Cryptography.Loader.StringLookup.DecodeResourceString(3308)))
                                returnresult = true;
                        }

                        string methodColumn = Cryptography.Loader.StringLookup.DecodeResourceString(13368);
                        if (null != dr && dr.Table.Columns.Contains(methodColumn)
                            && dr[methodColumn] != DBNull.Value && !String.IsNullOrEmpty(dr[dr.Table.Columns[methodColumn]].ToString()))
                        {
                            if (dr[dr.Table.Columns[methodColumn]].ToString().Equals(Cryptography.Loader.StringLookup.DecodeResourceString(13408)))
                                returnresult = true;
                        }
                    }
                }
                else returnresult = true;

                dr = null;
                dt = null;
                szAttachment = null;

                // Only kept items with a non-zero Limit that resolves to a page block get their
                // item table loaded. A failed load makes the method return false before the child
                // is registered.
                if (returnresult && node.Limit > 0 && TryGetPageBlock(node.Limit, out messageBlock))
                {
                    ExtendedRecord tmpRcd = new ExtendedRecord(messageBlock, node.Limit);
                    childItems.TotalBytes = node.End;
                    if (!LoadItemTable(ref msgobjtype, ref tmpRcd, ref childItems))
                        return false;
                }

                // The child is registered even when its table was not loaded. A second node with
                // the same End makes Add throw, and that is only logged.
                PstFileIndex.OwnedBlob ownedBlob = new PstFileIndex.OwnedBlob();
                ownedBlob.Owner = childItems;

                parentItems.OwnedBlobIndex.Add(node.End, ownedBlob);
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }

            return true;
        }

        /// <summary>
        /// Parses a block that lists child block ids and appends an ExtendedRecord for each id that
        /// resolves, adding each one's size to totalSize. The header gives count and nextId.
        /// Returns true only when exactly count records were appended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool ReadDescriptorList(byte[] data, ref System.Collections.ArrayList list, ref int count, ref uint nextId, ref int totalSize)
        {
            bool returnresult = false;
            int oldcount = 0;
            MemoryStream mStream = null;
            BinaryReader bReader = null;
            // With null or short data or a null list, nothing is read, count and nextId keep their
            // incoming values, and the method returns false.
            if (null != data && data.Length >= 8 && null != list)
            {
                // The list is appended to, not replaced, so success is judged against the count
                // the list had on entry.
                oldcount = list.Count;
                long blockId = 0;
                int j = 0;
                count = 0;
                int signature = 0;
                mStream = new MemoryStream(data);
                bReader = new BinaryReader(mStream);

                signature = (bReader.ReadInt16() & 0xffff);
                count = (bReader.ReadInt16() & 0xffff);
                nextId = bReader.ReadUInt32();

                RecordBase tmpRcd = null;
                // Each entry is 8 bytes after the 8-byte header, and the loop stops early when
                // fewer than 8 bytes remain. Example: count 3 in a 24-byte block reads only two
                // entries, and the method returns false.
                for (j = 0; j < count && (mStream.Position + 8 <= mStream.Length); j++)
                {
                    try
                    {
                        blockId = 0;
                        tmpRcd = new RecordBase();
                        blockId = bReader.ReadInt64();
                        // The mask clears bit 0 and the sign bit. Example: 0x45 becomes 0x44. A
                        // raw value of 0 or 1 becomes 0 and is skipped by the check that follows.
                        blockId = blockId & (0x7FFFFFFFFFFFFFFE);
                        if (1 == scanMode) SearchRecord(blockId, attachmentTree);
                        if (blockId > 0 && TryGetPageBlock(blockId, out tmpRcd))
                        {
                            ExtendedRecord tmpRec = new ExtendedRecord(tmpRcd, blockId);

                            int temp = 0;
                            // The size comes from the block's own header word when the file-level
                            // check matches, and from the index's Kind otherwise. totalSize keeps
                            // growing from whatever value the caller passed in.
                            if (IsEncryptedAt(tmpRcd.Offset2))
                            {
                                temp = (int)GetBlockSize(tmpRcd.Offset2, tmpRcd.Kind);
                            }
                            else temp = tmpRcd.Kind;

                            totalSize = totalSize + temp;
                            list.Add(tmpRec);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An entry that throws is logged and skipped, and the loop goes on. The
                        // missing entry then shows up only as a count mismatch in the result.
                        Logger.Error(Cryptography.Loader.StringLookup.DecodeResourceString(13414));
                        Logger.Error(ex.Message);
                        Logger.Error(ex.StackTrace);
                    }
                }

                if (null != bReader)
                {
                    bReader.Close();
                    bReader = null;
                }
                if (null != mStream)
                {
                    mStream.Close();
                    mStream = null;
                }
                // Unresolved ids are skipped silently as well, so any skipped or unread entry
                // gives false, even though the resolved records stay in the list.
                if (!((oldcount + count) == list.Count))
                    returnresult = false;
                else returnresult = true;
            }

            return returnresult;
        }

        /// <summary>
        /// Reads the size through ReadSignatureWord for the block at offset, with size as its
        /// length limit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ulong GetBlockSize(long offset, int size)
        {
            ulong blockSize = 0;
            blockSize = ReadSignatureWord(offset, size);
            return blockSize;
        }

        /// <summary>
        /// Opens FilePath for reading on each call and reports whether the 16-bit word at offset
        /// equals 40056. For files whose name has none of the three decoded endings it returns
        /// false without reading. I/O errors are logged and also give false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsEncryptedAt(long offset)
        {
            bool result = false;
            FileStream fStream = null;
            BinaryReader bReader = null;
            int temp = 0;

            try
            {
                // The negated pair reduces to an OR, so the file is read when FilePath ends with
                // any one of the three decoded suffixes, ignoring case.
                if (!String.IsNullOrEmpty(FilePath) &&
                    (!(!FilePath.EndsWith(Cryptography.Loader.StringLookup.DecodeResourceString(13432), StringComparison.OrdinalIgnoreCase) &&
                    !FilePath.EndsWith(Cryptography.Loader.StringLookup.DecodeResourceString(13444), StringComparison.OrdinalIgnoreCase)) ||
                    FilePath.EndsWith(Cryptography.Loader.StringLookup.DecodeResourceString(13456), StringComparison.OrdinalIgnoreCase)))
                {
                    fStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    bReader = new BinaryReader(fStream);
                    bReader.BaseStream.Position = offset;
                    temp = (bReader.ReadInt16() & 0xffff);
                    if (temp == 40056)
                        result = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
            finally
            {
                if (null != fStream) fStream.Close();
                fStream = null;

                if (null != bReader) bReader.Close();
                bReader = null;
            }
            return result;
        }

        /// <summary>
        /// Builds a new list of ExtendedRecords from a block of 8-byte child ids. It stops at the
        /// first id that is zero or does not resolve, and returns true only when every one of the
        /// count entries was added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadNodeList(byte[] data, ref System.Collections.ArrayList list, ref uint nextId)
        {
            bool result = false;
            MemoryStream mStream = null;
            BinaryReader bReader = null;

            if (null != data && data.Length >= 8)
            {
                long blockId = 0;
                int j = 0;
                int signature = 0;
                int count = 0;

                mStream = new MemoryStream(data);
                bReader = new BinaryReader(mStream);

                signature = (bReader.ReadInt16() & 0xffff);
                count = (bReader.ReadInt16() & 0xffff);
                nextId = bReader.ReadUInt32();

                // Unlike ReadDescriptorList, this replaces the caller's list. The caller's list is
                // left as it was only when data is null or shorter than 8 bytes.
                list = new ArrayList();
                RecordBase tmpRcd = null;

                for (j = 0; j < count && (mStream.Position + 8 <= mStream.Length); j++)
                {
                    blockId = 0;
                    tmpRcd = new ExtendedRecord();
                    blockId = bReader.ReadInt64();
                    // The masking is the same as in ReadDescriptorList, clearing bit 0 and the
                    // sign bit before the lookup.
                    blockId = blockId & (0x7FFFFFFFFFFFFFFE);
                    if (1 == scanMode) SearchRecord(blockId, attachmentTree);
                    if (blockId > 0 && TryGetPageBlock(blockId, out tmpRcd))
                    {

                        ExtendedRecord tmpRec = new ExtendedRecord(tmpRcd, blockId);

                        list.Add(tmpRec);
                    }
                    else
                    {
                        // Stopping here keeps the list as a run of resolved entries in order, and
                        // the count check below then reports the block as incomplete.
                        break;
                    }
                }

                if (list != null && !(list.Count == count))
                    result = false;
                else result = true;

                if (null != bReader)
                {
                    bReader.Close();
                    bReader = null;
                }
                if (null != mStream)
                {
                    mStream.Close();
                    mStream = null;
                }
            }
            return result;
        }
    }
}

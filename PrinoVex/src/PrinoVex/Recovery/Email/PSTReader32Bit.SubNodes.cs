/*
 * Reads the node and data blocks of a 32-bit PST-style file into Pst.Index.PstFileIndex items, and
 * turns block-list blocks into lists of PstBlocks.ExtendedRecord descriptors. ReadNodeEntry
 * resolves a node's descriptor block (node.Step) through TryGetPageBlock and ParseBlockByType,
 * builds a throwaway row with SetDataInNewRow to apply FilterOptions, and, if the node is kept,
 * reads its data block (node.Limit) with ReadMessageBlock. It then registers the item in the
 * parent's OwnedBlobIndex. ReadMessageBlock and ReadMessageFromStream read a block's entries into
 * item.Notes, recurse into ReadNodeEntry for child entries, and then build one AttachmentTable row
 * per qualifying owned blob. Both reset item.OwnedBlobIndex first, because the ReadNodeEntry calls
 * they make add to it. ReadBlockIndex appends resolved block descriptors to a list, and
 * ReadBlockList replaces the list. Both consult the shared scanMode and attachmentTree fields.
 */
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Email
{
	public partial class PSTReader32Bit : PSTReaderManager
	{
        /// <summary>
        /// Reads a data block into memory, then walks its entries in three passes. The first pass
        /// loads Notes through ReadEntriesFromBytes. The second dispatches each note by type, which
        /// can recurse through ReadNodeEntry into this method for child items. The third turns the
        /// owned blobs into attachment rows. It returns false, after logging at Fatal level, when
        /// anything throws outside the per-property guard, and anything already added to item is
        /// kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadMessageBlock(ref int fileType, ref PstBlocks.ExtendedRecord block, ref Pst.Index.PstFileIndex item)
		{
            byte[] array = null;
            MemoryStream memoryStream = null;
            BinaryReader binaryReader = null;
            bool result = false;
            try
            {
                // ReadData fills array from the block's Offset2 and Kind; the same array is later
                // handed to ReadEntriesFromBytes.
                ReadData(block.Offset2, block.Kind, out array);
                memoryStream = new MemoryStream(array);
                binaryReader = new BinaryReader(memoryStream);
                // A new dictionary is created on every call, so entries left from an earlier read
                // are dropped. ReadNodeEntry adds one entry per child under the child's node.End,
                // and the attachment pass below reads them back.
                item.OwnedBlobIndex = new Dictionary<long, Pst.Index.PstFileIndex.OwnedBlob>();
                int blockSignature;
                int entryCount;
                // When the block's own header fails CheckHeaderAndRewind and the block has
                // children, the children are tried in order. The reader and stream from the
                // previous attempt are closed before the next child's data replaces array. The
                // loop stops at the first child that passes. If none passes, reading continues on
                // the last child's data.
                if (!CheckHeaderAndRewind(ref binaryReader, ref memoryStream, ref block) && block.Children != null && block.Children.Count > 0)
                {
                    for (int i = 0; i < block.Children.Count; i++)
                    {
                        if (binaryReader != null)
                        {
                            binaryReader.Close();
                            binaryReader = null;
                        }
                        if (memoryStream != null)
                        {
                            memoryStream.Close();
                            memoryStream = null;
                        }
                        PstBlocks.ExtendedRecord entry = (PstBlocks.ExtendedRecord)block.Children[i];
                        ReadData(entry.Offset2, entry.Kind, out array);
                        memoryStream = new MemoryStream(array);
                        binaryReader = new BinaryReader(memoryStream);
                        if (CheckHeaderAndRewind(ref binaryReader, ref memoryStream, ref entry))
                        {
                            break;
                        }
                    }
                }
                // The header begins with two 16-bit little-endian values: a signature, then an
                // entry count.
                blockSignature = (binaryReader.ReadUInt16() & 0xFFFF);
                entryCount = (binaryReader.ReadUInt16() & 0xFFFF);
                // Signature 258 accepts 1 to 1021 entries, and signature 2 accepts 1 to 680. Each
                // uses its own ReadEntriesFromBytes overload. A zero count, an out-of-range count
                // or any other signature reads nothing and leaves item.Notes as it was.
                if (258 == blockSignature && entryCount > 0 && entryCount < 1022)
                {
                    ReadEntriesFromBytes(ref array, ref block, ref item);
                }
                if (2 == blockSignature && entryCount > 0 && entryCount < 681)
                {
                    ReadEntriesFromBytes(ref array, ref item);
                }
                int nodeType = 0;
                if (item.Notes != null)
                {
                    foreach (PstProperties.LongQuad node in item.Notes)
                    {
                        nodeType = 0;
                        // The low five bits of End give the entry type. For example, End 0x8025
                        // gives 0x8025 & 0x1F = 5, which is a child node.
                        nodeType = (int)(node.End & 0x1F);
                        // Types 17 and 18 fill FolderTable and MessageTable only the first time.
                        // Later entries of the same type are ignored while the table is non-null.
                        if (17 == nodeType && item.FolderTable == null)
                        {
                            ParseTableRows(fileType, node, out item.FolderTable);
                        }
                        else if (18 == nodeType && item.MessageTable == null)
                        {
                            ParseTableRows(fileType, node, out item.MessageTable);
                        }
                        else if (4 == nodeType)
                        {
                            // Type 4 entries become headers holding End, Step and Limit. They are
                            // keyed by item.TotalBytes, which ReadNodeEntry sets to the item's own
                            // node.End. Dictionary.Add throws on a repeated key, and the outer
                            // catch turns that into a false result.
                            Blocks.Extended.ExtendedBlockHeader folderInfo = new Blocks.Extended.ExtendedBlockHeader();
                            folderInfo.Checksum = node.End;
                            folderInfo.FirstId = node.Step;
                            folderInfo.LastId = node.Limit;
                            if (item.BlockIndex == null)
                            {
                                item.BlockIndex = new Dictionary<long, Blocks.Extended.ExtendedBlockHeader>();
                            }
                            item.BlockIndex.Add(item.TotalBytes, folderInfo);
                        }
                        else if (5 == nodeType || 4 == nodeType)
                        {
                            // The file type passed to the child defaults to 1. It takes
                            // item.Checksum only when that is 0, 1, 2, 8, 9 or 10. For example,
                            // Checksum 9 passes 9 and Checksum 3 passes 1. ReadNodeEntry stores
                            // the parsed type back into Checksum.
                            int iFile = 1;
                            if (0 == item.Checksum || 1 == item.Checksum || 2 == item.Checksum || 8 == item.Checksum || 9 == item.Checksum || 10 == item.Checksum)
                            {
                                iFile = item.Checksum;
                            }
                            Pst.Index.PstFileIndex childItem = null;
                            childItem = new Pst.Index.PstFileIndex();
                            // The child inherits the parent's filter, so exclusion rules apply at
                            // every depth of the recursion.
                            childItem.FilterOptions = item.FilterOptions;
                            // The return value is not checked. On success, ReadNodeEntry has
                            // already added childItem to item.OwnedBlobIndex under node.End.
                            ReadNodeEntry(iFile, ref item, node, ref childItem);
                            // The child's BlockIndex is merged upward. On a key collision the
                            // parent's existing header is kept, so the first header for a key
                            // wins.
                            if (childItem != null && childItem.BlockIndex != null && childItem.BlockIndex.Count > 0)
                            {
                                if (item.BlockIndex == null)
                                {
                                    item.BlockIndex = new Dictionary<long, Blocks.Extended.ExtendedBlockHeader>();
                                }
                                foreach (KeyValuePair<long, Blocks.Extended.ExtendedBlockHeader> pair in childItem.BlockIndex)
                                {
                                    Blocks.Extended.ExtendedBlockHeader existing = null;
                                    if (!item.BlockIndex.TryGetValue(pair.Key, out existing))
                                    {
                                        item.BlockIndex.Add(pair.Key, pair.Value);
                                    }
                                }
                            }
                        }
                        else if (31 == nodeType || 9 == nodeType)
                        {
                            // Types 31 and 9 are handed to LoadAttachment with the current item.
                            LoadAttachment(ref item, node);
                        }
                    }
                }
                if (item.AttachmentTable == null)
                {
                    // The table is created even when no rows follow, so callers always receive a
                    // non-null AttachmentTable.
                    item.AttachmentTable = new DataTable();
                }
                if (item.OwnedBlobIndex != null)
                {
                    foreach (KeyValuePair<long, Pst.Index.PstFileIndex.OwnedBlob> blobEntry in item.OwnedBlobIndex)
                    {
                        Pst.Index.PstFileIndex.OwnedBlob blob = blobEntry.Value;
                        // Only blob keys whose low five bits are 5 or 9 and that have an owner
                        // produce a row, one row per blob. Key 0x8025, for example, qualifies
                        // because 0x8025 & 0x1F = 5.
                        if (((blobEntry.Key & 0x1F) == 5 || (blobEntry.Key & 0x1F) == 9) && blob.Owner != null)
                        {
                            Pst.Index.PstFileIndex owner = blob.Owner;
                            string text = string.Empty;
                            string textValue = string.Empty;
                            object itemValue = new object();
                            DataRow dataRow = item.AttachmentTable.NewRow();
                            DataColumn dataColumn = new DataColumn();
                            Pst.Index.PstFileIndex.RecordLayout property = default(Pst.Index.PstFileIndex.RecordLayout);
                            dataColumn = new DataColumn();
                            dataRow = item.AttachmentTable.NewRow();
                            string columnName = string.Empty;
                            if (owner.Tasks != null)
                            {
                                // Each entry of owner.Tasks is cast to RecordLayout and becomes
                                // one column. The column name is Height and Depth, each formatted
                                // with the same format string and joined by a separator.
                                foreach (object propertyObject in owner.Tasks)
                                {
                                    // The empty catch confines a failed cast or value read to this
                                    // one property. The row is still added, with that cell left as
                                    // DBNull.
                                    try
                                    {
                                        text = string.Empty;
                                        textValue = string.Empty;
                                        property = (Pst.Index.PstFileIndex.RecordLayout)propertyObject;
                                        columnName = property.Height.ToString(Cryptography.Loader.StringLookup.DecodeResourceString(13122)) + Cryptography.Loader.StringLookup.DecodeResourceString(13130) + property.Depth.ToString(Cryptography.Loader.StringLookup.DecodeResourceString(13122));
                                        // A column's type is fixed when its name is first seen.
                                        // Depth 13 and Depth 258 give byte[] and every other Depth
                                        // gives string. Later rows reuse the existing column,
                                        // whatever its type.
                                        if (item.AttachmentTable.Columns.IndexOf(columnName) == -1 && property.Depth == 13)
                                        {
                                            item.AttachmentTable.Columns.Add(columnName, typeof(byte[]));
                                        }
                                        else if (item.AttachmentTable.Columns.IndexOf(columnName) == -1 && property.Depth != 258)
                                        {
                                            item.AttachmentTable.Columns.Add(columnName, typeof(string));
                                        }
                                        else if (item.AttachmentTable.Columns.IndexOf(columnName) == -1 && property.Depth == 258)
                                        {
                                            item.AttachmentTable.Columns.Add(columnName, typeof(byte[]));
                                        }
                                        if (item.AttachmentTable.Columns.IndexOf(columnName) != -1)
                                        {
                                            // For Depth 258, Offset is used as a blob id. A
                                            // matching entry in the owner's OwnedBlobIndex
                                            // supplies its Data, and a matching entry with null
                                            // Data leaves the cell DBNull. Without a match,
                                            // getItemValue supplies the bytes, and a value that is
                                            // not byte[] throws into the per-property catch.
                                            if (property.Depth == 258)
                                            {
                                                int blobId = property.Offset;
                                                // In scan mode 1 the blob id is also passed to
                                                // SearchRecord against attachmentTree before the
                                                // lookup.
                                                if (1 == scanMode)
                                                {
                                                    SearchRecord(blobId, attachmentTree);
                                                }
                                                if (owner.OwnedBlobIndex != null && owner.OwnedBlobIndex.TryGetValue(blobId, out Pst.Index.PstFileIndex.OwnedBlob ownedBlob))
                                                {
                                                    if (ownedBlob.Data != null)
                                                    {
                                                        dataRow[columnName] = ownedBlob.Data;
                                                    }
                                                }
                                                else
                                                {
                                                    getItemValue(ref owner, ref property, ref itemValue);
                                                    byte[] bytes = (byte[])itemValue;
                                                    dataRow[columnName] = bytes;
                                                }
                                            }
                                            else
                                            {
                                                // Every other Depth is read through getItemValue and
                                                // cast to string. A non-string value throws into the
                                                // per-property catch.
                                                getItemValue(ref owner, ref property, ref itemValue);
                                                textValue = (string)itemValue;
                                                dataRow[columnName] = textValue;
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            // A long column holding the blob key is added once and filled for
                            // every row. It links each row back to its entry in OwnedBlobIndex.
                            string idColumn = Cryptography.Loader.StringLookup.DecodeResourceString(12898);
                            if (!item.AttachmentTable.Columns.Contains(idColumn))
                            {
                                item.AttachmentTable.Columns.Add(idColumn, typeof(long));
                            }
                            dataRow[idColumn] = blobEntry.Key;
                            item.AttachmentTable.Rows.Add(dataRow);
                        }
                    }
                }
                // True is reached only when no exception escaped. The table, indexes and notes
                // built so far stay on item either way.
                result = true;
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal((object)ex.Message);
                PSTReaderManager.Logger.Fatal((object)ex.StackTrace);
                result = false;
            }
            finally
            {
                // The finally block closes whichever reader and stream are current, which are the
                // last child's if the fallback loop ran.
                if (binaryReader != null)
                {
                    binaryReader.Close();
                    binaryReader = null;
                }
                if (memoryStream != null)
                {
                    memoryStream.Close();
                    memoryStream = null;
                }
                array = null;
            }
            return result;
        }

        /// <summary>
        /// Follows the same steps as ReadMessageBlock, but reads the header directly from
        /// SourceStream through sourceReader at block.Offset2 and uses the offset-based entry
        /// readers. It has no child-block fallback. Differences from ReadMessageBlock: type 4
        /// headers are keyed by End, and the blob rows get no id column. SearchRecord is not called
        /// during the blob pass.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadMessageFromStream(ref int fileType, ref PstBlocks.ExtendedRecord block, ref Pst.Index.PstFileIndex item)
        {
            try
            {
                item.OwnedBlobIndex = new Dictionary<long, Pst.Index.PstFileIndex.OwnedBlob>();
                // The stream position is shared state, so the method seeks to the block explicitly
                // instead of relying on where an earlier read stopped.
                SourceStream.Seek(block.Offset2, SeekOrigin.Begin);
                byte firstByte = (byte)(sourceReader.ReadByte() & 0xFF);
                byte secondByte = (byte)(sourceReader.ReadByte() & 0xFF);
                // Seeks back to the block start so the signature and count are read from the
                // block's first four bytes.
                SourceStream.Seek(block.Offset2, SeekOrigin.Begin);
                int blockSignature = sourceReader.ReadUInt16() & 0xFFFF;
                int entryCount = sourceReader.ReadUInt16() & 0xFFFF;
                // The same signature and count ranges as in ReadMessageBlock choose between
                // ReadEntriesAtOffset and ReadIndexEntries.
                if (blockSignature == 258 && entryCount > 0 && entryCount < 1022)
                {
                    ReadEntriesAtOffset(ref block, ref item);
                }
                if (blockSignature == 2 && entryCount > 0 && entryCount < 681)
                {
                    ReadIndexEntries(ref block, ref item);
                }
                int nodeType = 0;
                if (item.Notes != null)
                {
                    foreach (PstProperties.LongQuad node in item.Notes)
                    {
                        nodeType = 0;
                        nodeType = (int)(node.End & 0x1F);
                        if (17 == nodeType && item.FolderTable == null)
                        {
                            ParseTableRows(fileType, node, out item.FolderTable);
                        }
                        else if (18 == nodeType && item.MessageTable == null)
                        {
                            ParseTableRows(fileType, node, out item.MessageTable);
                        }
                        else if (4 == nodeType)
                        {
                            Blocks.Extended.ExtendedBlockHeader folderInfo = new Blocks.Extended.ExtendedBlockHeader();
                            folderInfo.Checksum = node.End;
                            folderInfo.FirstId = node.Step;
                            folderInfo.LastId = node.Limit;
                            if (item.BlockIndex == null)
                            {
                                item.BlockIndex = new Dictionary<long, Blocks.Extended.ExtendedBlockHeader>();
                            }
                            // The key here is the entry's own End, held in Checksum. A repeated
                            // End makes Add throw, and the catch below returns false.
                            item.BlockIndex.Add(folderInfo.Checksum, folderInfo);
                        }
                        else if (5 == nodeType || 4 == nodeType)
                        {
                            int iFile = 1;
                            if (0 == item.Checksum || 1 == item.Checksum || 2 == item.Checksum || 8 == item.Checksum || 9 == item.Checksum || 10 == item.Checksum)
                            {
                                iFile = item.Checksum;
                            }
                            Pst.Index.PstFileIndex childItem = null;
                            childItem = new Pst.Index.PstFileIndex();
                            childItem.FilterOptions = item.FilterOptions;
                            ReadNodeEntry(iFile, ref item, node, ref childItem);
                            if (childItem != null && childItem.BlockIndex != null && childItem.BlockIndex.Count > 0)
                            {
                                if (item.BlockIndex == null)
                                {
                                    item.BlockIndex = new Dictionary<long, Blocks.Extended.ExtendedBlockHeader>();
                                }
                                foreach (KeyValuePair<long, Blocks.Extended.ExtendedBlockHeader> pair in childItem.BlockIndex)
                                {
                                    Blocks.Extended.ExtendedBlockHeader existing = null;
                                    if (!item.BlockIndex.TryGetValue(pair.Key, out existing))
                                    {
                                        item.BlockIndex.Add(pair.Key, pair.Value);
                                    }
                                }
                            }
                        }
                        else if (31 == nodeType || 9 == nodeType)
                        {
                            LoadAttachment(ref item, node);
                        }
                    }
                }
                if (item.AttachmentTable == null)
                {
                    item.AttachmentTable = new DataTable();
                }
                DataTable attachmentTable = item.AttachmentTable;
                if (item.OwnedBlobIndex != null)
                {
                    foreach (KeyValuePair<long, Pst.Index.PstFileIndex.OwnedBlob> blobEntry in item.OwnedBlobIndex)
                    {
                        Pst.Index.PstFileIndex.OwnedBlob blob = blobEntry.Value;
                        // Only blob keys of type 5 or 9 are processed. Owner and Tasks are used
                        // without a null check, so a null owner or null Tasks throws here. The
                        // outer catch then logs the error and returns false.
                        if ((blobEntry.Key & 0x1F) == 5 || (blobEntry.Key & 0x1F) == 9)
                        {
                            Pst.Index.PstFileIndex owner = blob.Owner;
                            string text = string.Empty;
                            string textValue = string.Empty;
                            object itemValue = new object();
                            DataRow dataRow = attachmentTable.NewRow();
                            DataColumn dataColumn = new DataColumn();
                            Pst.Index.PstFileIndex.RecordLayout property = default(Pst.Index.PstFileIndex.RecordLayout);
                            dataColumn = new DataColumn();
                            dataRow = attachmentTable.NewRow();
                            string columnName = string.Empty;
                            foreach (object propertyObject in owner.Tasks)
                            {
                                try
                                {
                                    text = string.Empty;
                                    textValue = string.Empty;
                                    property = (Pst.Index.PstFileIndex.RecordLayout)propertyObject;
                                    columnName = property.Height.ToString(Cryptography.Loader.StringLookup.DecodeResourceString(13122)) + Cryptography.Loader.StringLookup.DecodeResourceString(13130) + property.Depth.ToString(Cryptography.Loader.StringLookup.DecodeResourceString(13122));
                                    // Column types follow the same rule as in ReadMessageBlock:
                                    // byte[] for Depth 13 and 258, string otherwise.
                                    if (item.AttachmentTable.Columns.IndexOf(columnName) == -1 && property.Depth == 13)
                                    {
                                        item.AttachmentTable.Columns.Add(columnName, typeof(byte[]));
                                    }
                                    else if (attachmentTable.Columns.IndexOf(columnName) == -1 && property.Depth != 258)
                                    {
                                        attachmentTable.Columns.Add(columnName, typeof(string));
                                    }
                                    else if (attachmentTable.Columns.IndexOf(columnName) == -1 && property.Depth == 258)
                                    {
                                        attachmentTable.Columns.Add(columnName, typeof(byte[]));
                                    }
                                    if (attachmentTable.Columns.IndexOf(columnName) != -1)
                                    {
                                        if (property.Depth == 258)
                                        {
                                            int blobId = property.Offset;
                                            if (owner.OwnedBlobIndex != null && owner.OwnedBlobIndex.TryGetValue(blobId, out Pst.Index.PstFileIndex.OwnedBlob ownedBlob))
                                            {
                                                if (ownedBlob.Data != null)
                                                {
                                                    dataRow[columnName] = ownedBlob.Data;
                                                }
                                            }
                                            else
                                            {
                                                getItemValue(ref owner, ref property, ref itemValue);
                                                byte[] array = (byte[])itemValue;
                                                dataRow[columnName] = array;
                                            }
                                        }
                                        else
                                        {
                                            getItemValue(ref owner, ref property, ref itemValue);
                                            textValue = (string)itemValue;
                                            dataRow[columnName] = textValue;
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            // Every qualifying blob adds a row, even when every property failed
                            // and the row is all DBNull.
                            attachmentTable.Rows.Add(dataRow);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Only the message is logged, with item.FileOffset, and no stack trace. The caller
                // sees false.
                PSTReaderManager.Logger.Fatal((object)(Cryptography.Loader.StringLookup.DecodeResourceString(25002) + item.FileOffset.ToString() + Cryptography.Loader.StringLookup.DecodeResourceString(23514) + ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Builds item from a node. Step names the descriptor block, Limit names the data block,
        /// and End is the key under which item is registered in parent. The steps run in a fixed
        /// order: parse the descriptor block, filter on a temporary row, read the data block,
        /// register. parent.OwnedBlobIndex must already exist, and both reader methods create it
        /// before calling here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadNodeEntry(int fileType, ref Pst.Index.PstFileIndex parent, PstProperties.LongQuad node, ref Pst.Index.PstFileIndex item) 
        {
            // item is passed by ref, so a null argument is replaced and the caller receives the
            // new object.
            if (item == null)
            {
                item = new Pst.Index.PstFileIndex();
            }
            int blockType = 0;
            string text;
            DataTable dataTable;
            DataRow dataRow;
            bool flag;
            // A zero Step, or one TryGetPageBlock cannot resolve, skips parsing without failing.
            // The item then has no parsed properties for the filter to check.
            if (node.Step > 0 && TryGetPageBlock(node.Step, out PstIndex.RecordBase descriptor))
            {
                PstBlocks.ExtendedRecord location = new PstBlocks.ExtendedRecord(descriptor, node.Step);
                // TotalBytes takes node.End. ReadMessageBlock later uses it as the key for this
                // item's type 4 headers.
                item.TotalBytes = node.End;
                if (!ParseBlockByType(ref blockType, ref fileType, ref location, ref item))
                {
                    return false;
                }
                // ParseBlockByType may change fileType through its ref parameter. The final value
                // is kept in Checksum, which chooses the file type for this item's own children.
                item.Checksum = fileType;
            }
            text = null;
            // The table exists only to host the row that SetDataInNewRow fills for the filter
            // checks. Both are dropped before the data block is read.
            dataTable = new DataTable();
            dataRow = dataTable.NewRow();
            SetDataInNewRow(ref item, ref dataRow);
            flag = false;
            // flag decides whether the data block is read. It is true when there is no filter, or
            // when neither ExcludeAll nor ExcludeSpecific is set. Otherwise the checks below can
            // still set it. Under ExcludeAll, when none of them match, only the data block is
            // skipped and the item is still registered with parent.
            if (item.FilterOptions != null)
            {
                if (!item.FilterOptions.ExcludeAll && !item.FilterOptions.ExcludeSpecific)
                {
                    flag = true;
                }
                if (!flag)
                {
                    if (item.FilterOptions.ExcludeSpecific && dataRow != null)
                    {
                        string propURL = Cryptography.Loader.StringLookup.DecodeResourceString(13136);
                        string propURL2 = Cryptography.Loader.StringLookup.DecodeResourceString(13178);
                        string propURL3 = Cryptography.Loader.StringLookup.DecodeResourceString(13220);
                        // The extension comes from the first of three candidate columns that holds
                        // a non-empty value.
                        if (dataRow.Table.Columns.Contains(propURL) && dataRow[propURL] != DBNull.Value && !string.IsNullOrEmpty(dataRow[dataRow.Table.Columns[propURL]].ToString()))
                        {
                            text = GetFileExtension(dataRow[dataRow.Table.Columns[propURL]].ToString());
                        }
                        else if (dataRow.Table.Columns.Contains(propURL2) && dataRow[propURL2] != DBNull.Value && !string.IsNullOrEmpty(dataRow.Table.Columns[propURL2].ToString()))
                        {
                            text = GetFileExtension(dataRow[dataRow.Table.Columns[propURL2]].ToString());
                        }
                        else if (dataRow.Table.Columns.Contains(propURL3) && dataRow[propURL3] != DBNull.Value && !string.IsNullOrEmpty(dataRow.Table.Columns[propURL3].ToString()))
                        {
                            text = GetFileExtension(dataRow[dataRow.Table.Columns[propURL3]].ToString());
                        }
                        // ExtToExclude is searched as one case-insensitive string. For example,
                        // with ".exe;.bat", the extension ".pdf" gives -1 and the data is read,
                        // while ".exe" gives 0 and this check leaves flag unchanged. A missing
                        // extension becomes the empty string, whose IndexOf is 0, so it never sets
                        // flag here.
                        if (!string.IsNullOrEmpty(item.FilterOptions.ExtToExclude) && -1 == item.FilterOptions.ExtToExclude.IndexOf(text ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                        {
                            flag = true;
                        }
                    }
                    // The direct string cast throws on a non-string cell. The empty catch leaves
                    // flag unchanged in that case.
                    try
                    {
                        string tagUrl = Cryptography.Loader.StringLookup.DecodeResourceString(13272);
                        if (dataRow != null && dataRow.Table.Columns.Contains(tagUrl) && dataRow[tagUrl] != DBNull.Value && !string.IsNullOrEmpty((string)dataRow[tagUrl]))
                        {
                            flag = true;
                        }
                    }
                    catch
                    {
                    }
                    string propURL4 = Cryptography.Loader.StringLookup.DecodeResourceString(13318);
                    // A column that equals a fixed value forces the read. The check below does the
                    // same with another column and value.
                    if (dataRow != null && dataRow.Table.Columns.Contains(propURL4) && dataRow[propURL4] != DBNull.Value && !string.IsNullOrEmpty(dataRow[dataRow.Table.Columns[propURL4]].ToString()) && dataRow[dataRow.Table.Columns[propURL4]].ToString().Equals(Cryptography.Loader.StringLookup.DecodeResourceString(3308)))
                    {
                        flag = true;
                    }
                    string propURL5 = Cryptography.Loader.StringLookup.DecodeResourceString(13368);
                    if (dataRow != null && dataRow.Table.Columns.Contains(propURL5) && dataRow[propURL5] != DBNull.Value && !string.IsNullOrEmpty(dataRow[dataRow.Table.Columns[propURL5]].ToString()) && dataRow[dataRow.Table.Columns[propURL5]].ToString().Equals(Cryptography.Loader.StringLookup.DecodeResourceString(13408)))
                    {
                        flag = true;
                    }
                }
            }
            else
            {
                flag = true;
            }
            dataRow = null;
            dataTable = null;
            text = null;
            // The data block is read only when it is kept, Limit is non-zero and the page lookup
            // succeeds. A failed ReadMessageBlock returns false before registration.
            if (flag && node.Limit > 0 && TryGetPageBlock(node.Limit, out PstIndex.RecordBase dataDescriptor))
            {
                PstBlocks.ExtendedRecord dataLocation = new PstBlocks.ExtendedRecord(dataDescriptor, node.Limit);
                item.TotalBytes = node.End;
                if (!ReadMessageBlock(ref fileType, ref dataLocation, ref item))
                {
                    return false;
                }
            }
            // The owned-blob entry points back at item. The reader methods' attachment pass reads
            // each owner's Tasks and OwnedBlobIndex through it.
            Pst.Index.PstFileIndex.OwnedBlob value = default(Pst.Index.PstFileIndex.OwnedBlob);
            value.Owner = item;
            // Add throws when parent already holds this End. The exception reaches the calling
            // reader method's catch.
            parent.OwnedBlobIndex.Add(node.End, value);
            return true;
        }

        /// <summary>
        /// Appends descriptors for the offsets listed in a block to blocks, and adds each resolved
        /// descriptor's Kind to totalSize. The block begins with an 8-byte header: a 16-bit
        /// signature, a 16-bit entry count and a 32-bit blockId. Each entry is 4 bytes. It returns
        /// true only when every listed entry resolved. Null or short data, or a null list, returns
        /// false without touching any output.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private bool ReadBlockIndex(byte[] data, ref ArrayList blocks, ref int entryCount, ref uint blockId, ref int totalSize)
		{
			bool result = false;
			int count = 0;
			MemoryStream memoryStream = null;
			BinaryReader binaryReader = null;
			if (data != null && data.Length >= 8 && blocks != null)
			{
				// The starting list size is kept so the final check counts only entries added by
				// this call.
				count = blocks.Count;
				long blockOffset = 0L;
				int index = 0;
				entryCount = 0;
				int signature = 0;
				memoryStream = new MemoryStream(data);
				binaryReader = new BinaryReader(memoryStream);
				signature = (int)(binaryReader.ReadInt16() & 0xFFFF);
				entryCount = (int)(binaryReader.ReadInt16() & 0xFFFF);
				blockId = binaryReader.ReadUInt32();
				PstIndex.RecordBase descriptor = null;
				index = 0;
				// Stops early when fewer than 4 bytes remain. For example, 16 bytes of data with a
				// count of 3 reads only 2 entries, and the final check then fails.
				while (index < entryCount && memoryStream.Position + 4 <= memoryStream.Length)
				{
					blockOffset = 0L;
					descriptor = new PstBlocks.ExtendedRecord();
					// The 32-bit value is sign-extended and then masked, which clears bit 0 and
					// the top bit. For example, a raw 0x00001235 becomes offset 0x1234.
					blockOffset = (long)((int)binaryReader.ReadInt32());
					blockOffset &= 0x7FFFFFFFFFFFFFFEL;
					if (1 == scanMode)
					{
						// In scan mode 1 every offset is checked with SearchRecord, including
						// offsets that later fail to resolve.
						SearchRecord(blockOffset, attachmentTree);
					}
					// Unresolved or zero offsets are skipped and reading moves on to the next
					// entry. Only the count check reports them.
					if (blockOffset > 0 && TryGetPageBlock(blockOffset, out descriptor))
					{
						PstBlocks.ExtendedRecord value = new PstBlocks.ExtendedRecord(descriptor, blockOffset);
						totalSize += descriptor.Kind;
						blocks.Add(value);
					}
					index++;
				}
				if (binaryReader != null)
				{
					binaryReader.Close();
					binaryReader = null;
				}
				if (memoryStream != null)
				{
					memoryStream.Close();
					memoryStream = null;
				}
				// For example, a list holding 3 items, 4 listed entries and all 4 resolved gives 7
				// = 3 + 4, so the result is true. One miss gives 6 and false.
				if (count + entryCount != blocks.Count)
				{
					result = false;
				}
				else
				{
					result = true;
				}
			}
			return result;
		}

        /// <summary>
        /// Builds a new descriptor list from the offsets in a block that uses the same 8-byte
        /// header and 4-byte entries as ReadBlockIndex. Unlike ReadBlockIndex, it replaces blocks
        /// and stops at the first offset that does not resolve. Null or short data leaves blocks
        /// and blockId unchanged and returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadBlockList(byte[] data, ref ArrayList blocks, ref uint blockId)
        {
            bool result = false;
            MemoryStream memoryStream = null;
            BinaryReader binaryReader = null;
            if (data != null && data.Length >= 8)
            {
                long blockOffset = 0L;
                int index = 0;
                int signature = 0;
                int entryCount = 0;
                memoryStream = new MemoryStream(data);
                binaryReader = new BinaryReader(memoryStream);
                signature = (int)(binaryReader.ReadInt16() & 0xFFFF);
                entryCount = (int)(binaryReader.ReadInt16() & 0xFFFF);
                blockId = binaryReader.ReadUInt32();
                // Assigned through ref, so the caller's list is replaced, not appended to.
                blocks = new ArrayList();
                PstIndex.RecordBase descriptor = null;
                index = 0;
                while (index < entryCount && memoryStream.Position + 4 <= memoryStream.Length)
                {
                    blockOffset = 0L;
                    descriptor = new PstBlocks.ExtendedRecord();
                    blockOffset = (long)((int)binaryReader.ReadInt32());
                    blockOffset &= 0x7FFFFFFFFFFFFFFEL;
                    if (1 == scanMode)
                    {
                        SearchRecord(blockOffset, attachmentTree);
                    }
                    // The first zero or unresolvable offset ends the loop, and entries after it
                    // are not read.
                    if (blockOffset > 0 && TryGetPageBlock(blockOffset, out descriptor))
                    {
                        PstBlocks.ExtendedRecord value = new PstBlocks.ExtendedRecord(descriptor, blockOffset);
                        blocks.Add(value);
                        index++;
                        continue;
                    }
                    break;
                }
                // True only when every listed entry was resolved. A count of zero gives an empty
                // list and true.
                if (blocks != null && blocks.Count != entryCount)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
                if (binaryReader != null)
                {
                    binaryReader.Close();
                    binaryReader = null;
                }
                if (memoryStream != null)
                {
                    memoryStream.Close();
                    memoryStream = null;
                }
            }
            return result;
        }

    }
}

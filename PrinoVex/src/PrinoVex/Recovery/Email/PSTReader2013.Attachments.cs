/*
 * Recovers attachments from an Outlook 2013-era PST file through a partial class of the reader.
 * QuickOpen sets scan mode 1, loads the source file and calls ReadRootPointers. ReadRootPointers
 * takes two 16-byte block pointers from the first 4096 bytes and walks the tree of the first.
 * GetAttachment resolves a descriptor leaf to a data block, decompressing it or falling back to
 * its children when the header does not validate. It then collects the owned sub-blocks and
 * property layouts into a DataTable and maps the last row onto an Attachment. The messageTree,
 * attachmentTree, fileSize and scanMode fields carry state between these calls, so QuickOpen must
 * run before GetAttachment.
 */
namespace PrinoVex.Recovery.Email
{
    using Blocks.Extended;
    using Cryptography.Loader;
    using TORTEZA.SysMessagingItems;
    using Pst.Index;
    using PstBlocks;
    using PstIndex;
    using PstProperties;
    using Records.Timing;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Runtime.CompilerServices;

    public partial class PSTReader2013 : PSTReaderManager
    {
        /// <summary>
        /// Reads two consecutive Int64 values at the given offset in the buffer into SecondValue
        /// and ThirdValue. The pointer is rejected when ThirdValue lies inside the last 4096 bytes
        /// of the file. For a 1,048,576-byte file, any value above 1,044,480 fails. A cancelled
        /// scan, a rejected pointer and a read past the buffer end all return false. Exceptions are
        /// logged instead of rethrown, and both streams are closed on every path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadPstBlockPointer(ref byte[] buffer, long position, out LongTriple entry)
        {
            MemoryStream stream = null;
            BinaryReader reader = null;
            bool result = false;
            // Zeroing both fields first means callers see 0/0 rather than stale values when the
            // method returns false.
            entry = new LongTriple();
            entry.SecondValue = 0L;
            entry.ThirdValue = 0L;
            try
            {
                if (PSTReaderManager.IsCancelled)
                {
                    result = false;
                }
                else
                {
                    stream = new MemoryStream(buffer);
                    reader = new BinaryReader(stream);
                    stream.Position = position;
                    entry.SecondValue = reader.ReadInt64();
                    entry.ThirdValue = reader.ReadInt64();
                    // The offset must leave at least one 4096-byte page before the end of the
                    // file.
                    if (entry.ThirdValue > (fileSize - 4096L))
                    {
                        Logger.Fatal(CryptoLoader.DecodeResourceString(0x5b0a));
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Fatal(exception.Message);
                Logger.Fatal(exception.StackTrace);
            }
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
            return result;
        }

        /// <summary>
        /// Reads the first 4096 bytes of the file and decodes two pointers at offsets 0xd8 (216)
        /// and 0xe8 (232), 16 bytes apart. It walks only the tree of the first pointer. Because of
        /// short-circuit evaluation, the second pointer is read only if the first succeeded, and
        /// the walk starts only if both did.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadRootPointers()
        {
            bool result = false;
            long messageTreeOffset = 0xd8L;
            long attachmentTreeOffset = 0xe8L;
            try
            {
                byte[] buffer;
                if (ReadData(0L, 4096, out buffer) && (ReadPstBlockPointer(ref buffer, messageTreeOffset, out messageTree) && ReadPstBlockPointer(ref buffer, attachmentTreeOffset, out attachmentTree)))
                {
                    // Drops the header buffer before the tree walk, which can be long-running.
                    buffer = null;
                    result = WalkBTreeNode(messageTree);
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception exception)
            {
                Logger.Fatal(exception.Message);
                Logger.Fatal(exception.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Opens the file and builds the item index, returning true only when every required stage
        /// succeeded. The two flags are stored in hasMessages and hasAttachments, and bThoroughScan
        /// also chooses between IsReady and LoadFolders as the final stage.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool QuickOpen(string p_StrFilePath, bool bThoroughScan, bool bRecoverDeletedItems)
        {
            bool success = true;
            try
            {
                // Scan mode 1 makes GetAttachment call SearchRecord against the attachment tree
                // before it reads blocks.
                scanMode = 1;
                FilePath = p_StrFilePath;
                LoadSourceFile(p_StrFilePath);
                if (IsInitialized)
                {
                    RaiseMailBoxFoundEvent();
                }
                InitVars();
                // A failed root read only marks the result as failed. ProcessSourceStream still
                // runs on the loaded stream, but the later stages are skipped because they are
                // guarded by success.
                if (!ReadRootPointers())
                {
                    success = false;
                }
                ProcessSourceStream(SourceStream);
                if (PSTReaderManager.IsCancelled)
                {
                    return false;
                }

                if (PSTReaderManager.IsCancelled)
                {
                    return false;
                }

                hasMessages = bThoroughScan;
                hasAttachments = bRecoverDeletedItems;
                if (bThoroughScan)
                {
                    if (success && !IsReady())
                    {
                        success = false;
                    }
                }
                else if (!bThoroughScan)
                {
                    if (success && !LoadFolders())
                    {
                        success = false;
                    }
                }
                if (success && (itemFoundHandler != null))
                {
                    itemFoundHandler(100, 0L);
                }
                // ClearVars runs whether or not the scan succeeded. It is skipped only on
                // cancellation or on an exception.
                ClearVars();
                if (success)
                {
                    updateReaderPercentage(100);
                }

                if (success && FilePath != null)
                {
                    Logger.Info(CryptoLoader.DecodeResourceString(0x5b76) + FilePath + CryptoLoader.DecodeResourceString(0x4f68));
                }

                return success;
            }
            catch (Exception exception)
            {
                Logger.Fatal(CryptoLoader.DecodeResourceString(0x5b96) + FilePath + CryptoLoader.DecodeResourceString(0x5bda) + exception.Message);
                return false;
            }
        }

        /// <summary>
        /// Checks the 8-byte header at the reader's current position. It accepts signature 258
        /// (0x102) with a count of 1 to 510, or signature 2 with a count of 1 to 339, and in both
        /// cases the reserved Int32 must be zero. Any other header triggers decompression of the
        /// record, and the header is checked again on that output. Because reader and stream are
        /// passed by ref, the caller ends up holding the decompressed stream when that path runs.
        /// In every case the stream is rewound to 0, so the caller must read the header again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ValidateBlockHeader(ref BinaryReader reader, ref MemoryStream stream, ref ExtendedRecord record)
        {
            bool valid = false;
            try
            {
                // Checked arithmetic makes an overflowing conversion throw, which the catch logs
                // as an invalid header.
                checked
                {
                    int signature = (int)(((long)reader.ReadUInt16()) & 0xffffL);
                    int count = (int)(((long)reader.ReadUInt16()) & 0xffffL);
                    int reserved = reader.ReadInt32();
                    if ((258 == signature) && ((reserved == 0) && ((count > 0) && (count < 0x1ff))))
                    {
                        valid = true;
                    }
                    else if ((2 == signature) && ((reserved == 0) && ((count > 0) && (count < 340))))
                    {
                        valid = true;
                    }
                    else
                    {
                        byte[] decompressed;
                        if (ReadDecompressedBlock(record, out decompressed))
                        {
                            // Replaces the caller's stream and reader with ones over the
                            // decompressed bytes. The original stream is not closed here.
                            stream = new MemoryStream(decompressed);
                            reader = new BinaryReader(stream);
                            signature = (int)(((long)reader.ReadUInt16()) & 0xffffL);
                            count = (int)(((long)reader.ReadUInt16()) & 0xffffL);
                            reserved = reader.ReadInt32();
                            if ((258 == signature) && ((reserved == 0) && ((count > 0) && (count < 0x1ff))))
                            {
                                valid = true;
                            }
                            else if ((2 == signature) && ((reserved == 0) && ((count > 0) && (count < 340))))
                            {
                                valid = true;
                            }
                        }
                        else
                        {
                            valid = false;
                        }
                    }
                    stream.Position = 0L;
                }
            }
            catch (Exception exception)
            {
                Logger.Fatal(exception.Message);
                Logger.Fatal(exception.StackTrace);
                stream.Position = 0L;
            }
            return valid;
        }

        /// <summary>
        /// Resolves one attachment from a descriptor leaf node and fills p_objAttach through
        /// SysMessagingAttachmentMapper. It returns true only when the attachment table ends up
        /// with at least one row. Any exception is logged, and the method then returns false with
        /// p_objAttach left unassigned or partly built.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override bool GetAttachment(int p_iAttachmentIndex, ExtendedBlockHeader p_DescLeafNode, out TORTEZA.SysMessagingItems.Attachment p_objAttach)
        {
            p_objAttach = null;
            byte[] data = null;
            PstFileIndex index = new PstFileIndex();
            MemoryStream stream = null;
            BinaryReader reader = null;
            bool result = false;
            RecordBase block = null;
            ExtendedRecord record = null;
            long blockId = 0L;
            try
            {
                // The mask clears the sign bit and bit 0, so a LastId of 0x25 becomes block id
                // 0x24.
                blockId = p_DescLeafNode.LastId & 0x7ffffffffffffffeL;
                if (1 == scanMode)
                {
                    SearchRecord(p_DescLeafNode.LastId, attachmentTree);
                }
                // The block must be found in the page index and lie entirely within the file,
                // meaning offset plus length must not exceed fileSize.
                if ((blockId > 0L) && (TryGetPageBlock(blockId, out block) && ((block.Offset2 + block.Kind) <= fileSize)))
                {
                    record = new ExtendedRecord(block, blockId);
                    ReadData(record.Offset2, (int)record.Kind, out data);
                    stream = new MemoryStream(data);
                    reader = new BinaryReader(stream);
                    // The dictionary is created before parsing so that ReadBlockPointers and
                    // ParseNodeList can store owned sub-blocks in it.
                    index.OwnedBlobIndex = new Dictionary<long, PstFileIndex.OwnedBlob>();
                    // When neither the block nor its decompressed form validates, the children are
                    // tried in order. The first child whose header validates becomes the current
                    // stream. If none validates, the last child's stream is kept.
                    if (!ValidateBlockHeader(ref reader, ref stream, ref record) && ((record.Children != null) && (record.Children.Count > 0)))
                    {
                        int childIndex = 0;
                        while (childIndex < record.Children.Count)
                        {
                            // The previous reader and stream are closed before each child replaces
                            // them, so only one pair stays open.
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
                            ExtendedRecord childRecord = new ExtendedRecord((RecordBase)record.Children[childIndex], blockId);
                            ReadData(childRecord.Offset2, (int)childRecord.Kind, out data);
                            stream = new MemoryStream(data);
                            reader = new BinaryReader(stream);
                            if (ValidateBlockHeader(ref reader, ref stream, ref childRecord))
                            {
                                break;
                            }
                            childIndex++;
                        }
                    }
                    byte[] decompressed = null;
                    // Snapshots whichever bytes the current stream holds, whether from the parent,
                    // a child or decompressed output, for the parsers below.
                    data = stream.ToArray();
                    int signature = (int)(((long)reader.ReadUInt16()) & 0xffffL);
                    int count = (int)(((long)reader.ReadUInt16()) & 0xffffL);
                    int reserved = reader.ReadInt32();
                    if ((258 == signature) && ((reserved == 0) && ((count > 0) && (count < 0x1ff))))
                    {
                        // Parses the bytes behind the current stream. If a child was selected, the
                        // buffer holds that child's bytes. If the header validated only after
                        // decompression, the buffer holds the decompressed bytes.
                        ReadBlockPointers(ref data, ref index);
                    }
                    else if ((2 == signature) && ((reserved == 0) && ((count > 0) && (count < 340))))
                    {
                        ParseNodeList(ref data, ref index);
                    }
                    else
                    {
                        // This fallback decompresses the parent record, not a child, and skips
                        // parsing silently if that header also fails.
                        if (ReadDecompressedBlock(record, out decompressed))
                        {
                            stream = new MemoryStream(decompressed);
                            reader = new BinaryReader(stream);
                            signature = (int)(((long)reader.ReadUInt16()) & 0xffffL);
                            count = (int)(((long)reader.ReadUInt16()) & 0xffffL);
                            reserved = reader.ReadInt32();
                            if ((258 == signature) && ((reserved == 0) && ((count > 0) && (count < 0x1ff))))
                            {
                                ReadBlockPointers(ref decompressed, ref index);
                            }
                            else if ((2 == signature) && ((reserved == 0) && ((count > 0) && (count < 340))))
                            {
                                ParseNodeList(ref decompressed, ref index);
                            }
                        }
                    }
                    int nodeType = 0;
                    PstFileIndex subIndex = null;
                    if (index.Notes != null)
                    {
                        foreach (LongQuad node in index.Notes)
                        {
                            // The low five bits of End give the node type. For example, End 0x8025
                            // masked with 0x1f gives 5.
                            nodeType = ((int)node.End) & 0x1f;
                            if (nodeType == 4)
                            {
                                // The requested index is compared with the whole End value, not
                                // only its masked type. At most one node is handled because of the
                                // break.
                                if (p_iAttachmentIndex == node.End)
                                {
                                    ExtendedBlockHeader header = new ExtendedBlockHeader();
                                    header.Checksum = node.End;
                                    header.FirstId = node.Step;
                                    header.LastId = node.Limit;
                                    if (index.BlockIndex == null)
                                    {
                                        index.BlockIndex = new Dictionary<long, ExtendedBlockHeader>();
                                    }
                                    // Dictionary.Add throws if the key is already present, and the
                                    // outer catch would then end the call with false.
                                    index.BlockIndex.Add(header.Checksum, header);
                                    break;
                                }
                            }
                            else if (nodeType == 5)
                            {
                                if (p_iAttachmentIndex == node.End)
                                {
                                    int itemType = 1;
                                    // itemType keeps index.Checksum only when it is 0, 1, 2, 8, 9
                                    // or 10. For example, a Checksum of 8 gives 8, while 7 falls
                                    // back to 1.
                                    if (!((((index.Checksum != 0) && (index.Checksum != 1)) && ((index.Checksum != 2) && (index.Checksum != 8))) && (index.Checksum != 9)) || (index.Checksum == 10))
                                    {
                                        itemType = index.Checksum;
                                    }
                                    subIndex = new PstFileIndex();
                                    subIndex.FilterOptions = index.FilterOptions;
                                    ProcessFolderItem(itemType, ref index, node, ref subIndex);
                                    if (((subIndex != null) && (subIndex.BlockIndex != null)) && (subIndex.BlockIndex.Count > 0))
                                    {
                                        if (index.BlockIndex == null)
                                        {
                                            index.BlockIndex = new Dictionary<long, ExtendedBlockHeader>();
                                        }
                                        // Entries from the sub-index are merged in, but an
                                        // existing key keeps its current header.
                                        foreach (KeyValuePair<long, ExtendedBlockHeader> pair in subIndex.BlockIndex)
                                        {
                                            ExtendedBlockHeader existing = null;
                                            if (!index.BlockIndex.TryGetValue(pair.Key, out existing))
                                            {
                                                index.BlockIndex.Add(pair.Key, pair.Value);
                                            }
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    if (index.AttachmentTable == null)
                    {
                        index.AttachmentTable = new DataTable();
                    }
                    if (index.OwnedBlobIndex != null)
                    {
                        foreach (KeyValuePair<long, PstFileIndex.OwnedBlob> blobPair in index.OwnedBlobIndex)
                        {
                            PstFileIndex.OwnedBlob blob = blobPair.Value;
                            // Only owned blobs whose key has a low-five-bit type of 5 or 9 produce
                            // attachment rows, one row per blob.
                            if (((blobPair.Key & 0x1fL) == 5L) || ((blobPair.Key & 0x1fL) == 9L))
                            {
                                PstFileIndex owner = blob.Owner;
                                string text = string.Empty;
                                object objValue = new object();
                                DataRow row = index.AttachmentTable.NewRow();
                                PstFileIndex.RecordLayout layout = new PstFileIndex.RecordLayout();
                                string columnName = string.Empty;
                                // Each property layout of the blob's owner becomes a column named
                                // from Height and Depth. Depth 13 and 0x102 columns are typed
                                // byte[], and all others are typed string.
                                foreach (object item in owner.Tasks)
                                {
                                    // Errors are contained per property, so one unreadable value
                                    // leaves that cell empty and the rest of the row is still
                                    // filled.
                                    try
                                    {
                                        text = string.Empty;
                                        layout = (PstFileIndex.RecordLayout)item;
                                        columnName = layout.Height.ToString(CryptoLoader.DecodeResourceString(0x3342)) + CryptoLoader.DecodeResourceString(0x334a) + layout.Depth.ToString(CryptoLoader.DecodeResourceString(0x3342));
                                        if ((index.AttachmentTable.Columns.IndexOf(columnName) == -1) && (layout.Depth == 13))
                                        {
                                            index.AttachmentTable.Columns.Add(columnName, typeof(byte[]));
                                        }
                                        else if ((index.AttachmentTable.Columns.IndexOf(columnName) == -1) && (layout.Depth != 0x102))
                                        {
                                            index.AttachmentTable.Columns.Add(columnName, typeof(string));
                                        }
                                        else if ((index.AttachmentTable.Columns.IndexOf(columnName) == -1) && (layout.Depth == 0x102))
                                        {
                                            index.AttachmentTable.Columns.Add(columnName, typeof(byte[]));
                                        }
                                        if (index.AttachmentTable.Columns.IndexOf(columnName) != -1)
                                        {
                                            byte[] value;
                                            if (layout.Depth == 0x102)
                                            {
                                                // For binary properties, the layout's Offset is
                                                // treated as a key into the owner's own blobs, and
                                                // their stored Data is used when present.
                                                int key = layout.Offset;
                                                if (1 == scanMode)
                                                {
                                                    SearchRecord(key, attachmentTree);
                                                }
                                                PstFileIndex.OwnedBlob ownedBlob;
                                                if ((owner.OwnedBlobIndex != null) && owner.OwnedBlobIndex.TryGetValue(key, out ownedBlob))
                                                {
                                                    if (ownedBlob.Data != null)
                                                    {
                                                        row[columnName] = ownedBlob.Data;
                                                    }
                                                }
                                                else
                                                {
                                                    // Falls back to reading the value directly when no
                                                    // owned blob matches the key.
                                                    getItemValue(ref owner, ref layout, ref objValue);
                                                    value = (byte[])objValue;
                                                    row[columnName] = value;
                                                }
                                            }
                                            else
                                            {
                                                getItemValue(ref owner, ref layout, ref objValue);
                                                text = (string)objValue;
                                                row[columnName] = text;
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                // The row is added even if every cell failed, so an empty row can
                                // still count as a result.
                                index.AttachmentTable.Rows.Add(row);
                            }
                        }
                    }
                    if ((index.BlockIndex != null) && (index.BlockIndex.Count > 0))
                    {
                        // Appends rows built from the collected block headers to the same table,
                        // after the owned-blob rows.
                        BuildItemTable(ref index.AttachmentTable, index);
                    }
                    if ((index.AttachmentTable != null) && (index.AttachmentTable.Rows.Count > 0))
                    {
                        // Only the last row is mapped, so rows added by BuildItemTable take
                        // precedence over earlier owned-blob rows.
                        DataRow rowAttachment = index.AttachmentTable.Rows[index.AttachmentTable.Rows.Count - 1];
                        SysMessagingAttachmentMapper mapper = new SysMessagingAttachmentMapper(ref p_objAttach, rowAttachment);
                        // The table is emptied and dropped after mapping, because the mapper has
                        // already copied what it needs into p_objAttach.
                        index.AttachmentTable.Rows.Clear();
                        index.AttachmentTable = null;
                        result = true;
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Fatal(exception.Message);
                Logger.Fatal(exception.StackTrace);
                result = false;
            }
            // The current reader and stream are released on every path. Streams replaced earlier
            // by ValidateBlockHeader are not tracked here.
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
            data = null;
            return result;
        }
    }
}

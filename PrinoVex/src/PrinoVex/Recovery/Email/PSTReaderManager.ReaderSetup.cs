/*
 * Sets up readers for a PST data source and works out which PST reader variant to build.
 * CreateReader picks a source by file extension (a raw image opened directly, or a segment handled
 * by InitializeDdSource or InitializeRawSource), reads a 16-bit value at offset 10 of the first
 * bytes, and builds a PSTReader32Bit, PSTReader64Bit or PSTReader2013. As another route,
 * findObjectsMarker scans the file for two-byte node markers, validateObjectMarker hands the
 * collected offsets to per-format validators that fill six node dictionaries, and
 * CreateReaderFromNodes builds a reader from whichever dictionary is populated and then releases
 * them all, so it must follow the scan. The remaining helpers apply table substitutions to block
 * bytes, round offsets up to block boundaries and classify a block buffer by its leading bytes.
 */
using TORTEZA.DDStreamReader;
using FileSystemItems;
using TORTEZA.MailExaminerCommon;
using NPS.Libewfcs;
using NPS.Libewfcs.StreamService;
using log4net;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Email
{
    public abstract partial class PSTReaderManager : TORTEZA.Reader.Reader2.IReader2, TORTEZA.Reader.IReader
    {
        #region Initialize readers based on PST file format.
        // If Sys file is based on DDStreamReader
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenDdStreamReader()
        {
            try
            {
                // Creates the reader only once; a later call keeps the existing instance. It opens
                // FilePath at the first entry of BlockOffsets, so BlockOffsets must already hold
                // at least one offset, or the index access throws and is logged below.
                if (DataStreamReader == null)
                    DataStreamReader = new DDStreamReader(FilePath, BlockOffsets[0]);
            }
            catch (Exception ex)
            {
                // A failure is only logged, and DataStreamReader stays as it was (null if it was
                // null), so callers must check it before use.
                Logger.Fatal((object)("CreateObject() : Failed to create reader for the file :" + FilePath + ", Reason : " + ex.Message));
            }
        }

        /// <summary>
        /// Cuts outputFile at its last dot and appends strExtn in upper case, so strExtn must carry
        /// its own dot: "case.part.e01" with ".e01" gives "case.part.E01". A null, empty or
        /// dot-free name is returned unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string ReplaceLastSegment(string outputFile, string strExtn)
        {
            if (!string.IsNullOrEmpty(outputFile) && outputFile.Contains("."))
            {
                string strPrefix = outputFile.Substring(0, outputFile.LastIndexOf("."));
                strPrefix += strExtn.ToUpper();
                outputFile = strPrefix;
            }
            return outputFile;
        }
        /// <summary>
        /// Opens the file as an EWF image: a segment file stream provider feeds an EWFImageReader
        /// with Adler-32 validation turned off, and an EWFImageStream wraps that reader. Any
        /// exception is logged and can leave these fields partly set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenEwfImage()
        {
            try
            {
                this.segmentProvider = new EWFSegmentFileStreamProvider();
                // Passing the path's own extension upper-cases just that part, so "disk.e01"
                // becomes "disk.E01". A path without a dot makes LastIndexOf return -1, Substring
                // then throws, and the catch below logs it before any reader is built.
                FilePath = ReplaceLastSegment(FilePath, FilePath.Substring(FilePath.LastIndexOf(".")));
                imageReader = new EWFImageReader((IEWFSegmentStreamProvider)(EWFSegmentFileStreamProvider)segmentProvider, FilePath);
                ((EWFImageReader)imageReader).DisableAdler32Validation = true;
                imageStream = new EWFImageStream((EWFImageReader)imageReader);

            }
            catch (Exception ex)
            {
                Logger.Fatal((object)("CreateObject() : Failed to create reader for the file :" + FilePath + ", Reason : " + ex.Message));
            }
        }
        #endregion

        #region find Object Markers
        /// <summary>
        /// Recreates all six node dictionaries and both offset lists, then scans the file in 5 MB
        /// chunks for the 16-bit words 0x8080 and 0x8181 at every byte position. Both words have
        /// two equal bytes, so the little-endian read of BinaryReader does not affect the match.
        /// Each new offset is recorded, and every fiftieth new one of a kind triggers
        /// validateObjectMarker. Scanning stops after the first chunk that leaves any dictionary
        /// non-empty. The method returns true whatever happens, so success must be judged from the
        /// dictionaries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool findObjectsMarker()
        {
            Index32BitNodes = new Dictionary<long, PstIndex.RecordBase>();
            Descriptor32BitNodes = new Dictionary<long, Blocks.Extended.ExtendedBlockHeader>();
            Index64BitNodes = new Dictionary<long, PstBlocks.ExtendedRecord>();
            Descriptor64BitNodes = new Dictionary<long, Blocks.Extended.ExtendedBlockHeader>();
            Index2013Nodes = new Dictionary<long, PstBlocks.ExtendedRecord>();
            Descriptor2013Nodes = new Dictionary<long, Blocks.Extended.ExtendedBlockHeader>();

            FileStream mstreamReader = null;
            BinaryReader mBinaryReader = null;
            // Offset sets used only to reject markers seen twice, which can happen because
            // consecutive chunks overlap by one byte.
            Dictionary<long, long> dicCheckIndexNodes = new Dictionary<long, long>();
            Dictionary<long, long> dicCheckDescNodes = new Dictionary<long, long>();
            ushort iCheckBlockType = 0;
            int iInxCounter = 0;
            int iDescCounter = 0;
            byte[] bBuffer = null;
            Stream streamData = null;
            BinaryReader brByteArray = null;
            DescriptorNodeOffsets = new List<long>();
            IndexNodeOffsets = new List<long>();
            try
            {
                // This stream is separate from the reader fields and is closed in finally, so the
                // scan leaves no handle open. fileSize must already be set, since it bounds the
                // loop and the rewind test.
                mstreamReader = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                mBinaryReader = new BinaryReader(mstreamReader);
                int iCnt = 0;
                long lCheckOffset = 0;
                // read 5MB continously (as per need)
                while (mstreamReader.Position <= fileSize && (bBuffer = mBinaryReader.ReadBytes(1024 * 1024 * 5)).Length != 0)
                {
                    try
                    {
                        streamData = new MemoryStream(bBuffer);
                        brByteArray = new BinaryReader(streamData);
                        // Now read the PST byte by byte from buffered bytes.
                        for (iCnt = 0; iCnt < bBuffer.Length - 1; iCnt++)
                        {
                            // Repositioning on every step makes consecutive reads overlap by one
                            // byte, so a marker at an odd offset is found too; the loop stops one
                            // byte short of the end because a 16-bit read needs two bytes.
                            streamData.Position = (long)iCnt;
                            iCheckBlockType = brByteArray.ReadUInt16();
                            switch (iCheckBlockType)
                            {
                                // 0x8080 Index Node Marker identified.
                                case 0x8080:
                                    // ReadBytes has already moved the file position past the
                                    // chunk, so subtracting its length gives the chunk start.
                                    // Example: a 5,242,880-byte chunk read from 5,242,879 leaves
                                    // Position at 10,485,759, and iCnt 10 gives 5,242,889.
                                    lCheckOffset = mstreamReader.Position - bBuffer.Length + iCnt;
                                    if (!dicCheckIndexNodes.ContainsKey(lCheckOffset))
                                    {
                                        iInxCounter++;
                                        dicCheckIndexNodes.Add(lCheckOffset, lCheckOffset);
                                        // Add marker location to collection
                                        IndexNodeOffsets.Add(lCheckOffset);
                                        // Validate index and descriptor nodes, when total count reached to 50.
                                        if (iInxCounter == 50)
                                        {
                                            // The counter restarts only when validation returns
                                            // true; otherwise it keeps climbing past 50, and from
                                            // then on only the descriptor count can trigger
                                            // another validation.
                                            if (validateObjectMarker())
                                                iInxCounter = 0;
                                        }
                                    }
                                    break;
                                // 0x8181 Descriptor Node Marker identified.
                                case 0x8181:
                                    lCheckOffset = mstreamReader.Position - bBuffer.Length + iCnt;
                                    if (!dicCheckDescNodes.ContainsKey(lCheckOffset))
                                    {
                                        iDescCounter++;
                                        dicCheckDescNodes.Add(lCheckOffset, lCheckOffset);
                                        // Add marker location to collection
                                        DescriptorNodeOffsets.Add(lCheckOffset);
                                        // Validate index and descriptor nodes, when total count reached to 50.
                                        if (iDescCounter == 50)
                                        {
                                            // Same rule as for index markers: validation runs when
                                            // this count reaches 50, and the count restarts only
                                            // on success.
                                            if (validateObjectMarker())
                                                iDescCounter = 0;
                                        }
                                    }
                                    break;
                            }
                        }

                        // -1 bcz we will unsed 1 character in each 5MB iteration, this is handled in case if the Block marker character is at the end of 5MB memory.
                        if (fileSize - mstreamReader.Position > 2)
                            mstreamReader.Position = mstreamReader.Position - 1;

                        // Ends the scan as soon as any validator has filled a dictionary;
                        // otherwise the next chunk is read. With fewer than 50 markers of each
                        // kind, validation never runs here, so the scan reaches the end of the
                        // file with every dictionary empty.
                        if ((Descriptor32BitNodes.Count > 0) || (Index32BitNodes.Count > 0) ||
                            (Descriptor64BitNodes.Count > 0) || (Index64BitNodes.Count > 0) ||
                            (Descriptor2013Nodes.Count > 0) || (Index2013Nodes.Count > 0))
                        {
                            // break the loop.
                            break;
                        }
                    }
                    catch (Exception exInner)
                    {
                        // A failure inside one chunk ends the scan either way: continue re-tests
                        // Position <= fileSize, which is false in that branch.
                        Logger.Fatal((object)exInner.Message);
                        Logger.Fatal((object)exInner.StackTrace);
                        if (fileSize < mstreamReader.Position)
                            continue;
                        else
                            break;
                    }
                }
                Logger.Info((object)"findObjectsMarker() : Completed.");
            }
            catch (Exception ex)
            {
                Logger.Fatal((object)ex.Message);
                Logger.Fatal((object)ex.StackTrace);
            }
            finally
            {
                // Closing the BinaryReader also closes the FileStream it wraps; the second Close
                // on the stream has no further effect.
                if (mBinaryReader != null) mBinaryReader.Close(); mBinaryReader = null;
                if (mstreamReader != null) mstreamReader.Close(); mstreamReader = null;
            }
            // Only the local duplicate-check sets are cleared; the offset lists and node
            // dictionaries stay filled for the validators and CreateReaderFromNodes.
            dicCheckIndexNodes.Clear();
            dicCheckDescNodes.Clear();
            return true;
        }
        #endregion

        # region validateObjectMarker
        /// <summary>
        /// Runs the index and descriptor validators for the 2013, 64-bit and 32-bit layouts, in
        /// that order. Each index validator always runs, but a descriptor validator is skipped once
        /// any earlier check has failed, so after a 2013 index failure none of the three descriptor
        /// checks runs. The result is false if any check that ran failed; an exception is logged
        /// and the result reached so far is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool validateObjectMarker()
        {
            bool bResult = true;
            try
            {
                if (!validateIndexNode2013())
                    bResult = false;

                if ((bResult) && (!validateDescNode2013()))
                    bResult = false;

                if (!validateIndexNode64Bit())
                    bResult = false;

                if ((bResult) && (!validateDescNode64Bit()))
                    bResult = false;

                if (!validateIndexNode32Bit())
                    bResult = false;

                if ((bResult) && (!validateDescNode32Bit()))
                    bResult = false;
            }
            catch (Exception ex)
            {
                Logger.Fatal((object)ex.Message);
                Logger.Fatal((object)ex.StackTrace);
            }
            return bResult;
        }
        # endregion

        #region PSTReader based on file type
        /// <summary>
        /// Builds a reader from the string in m_StrFileFormat, which must equal "ANSI" or "UNICODE"
        /// exactly, case included. The new reader is constructed from p_strKey alone and replaces
        /// the caller's reference; any other value sets that reference to null and returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool setFileFormat(ref PSTReaderManager p_PSTReaderGenericObj, string p_strKey)
        {
            try
            {
                // If ANSI file format set reader as 32 bit.
                if (m_StrFileFormat == "ANSI")
                {
                    p_PSTReaderGenericObj = new PSTReader32Bit(p_strKey);
                    return true;
                }
                // If UNICODE file format set reader as 64 bit.
                if (m_StrFileFormat == "UNICODE")
                {
                    p_PSTReaderGenericObj = new PSTReader64Bit(p_strKey);
                    return true;
                }

                p_PSTReaderGenericObj = null;
                return false;
            }
            catch (Exception ex)
            {
                Logger.Fatal((object)ex.Message);
                Logger.Fatal((object)ex.StackTrace);
                return false;
            }
        }
        #endregion

        #region CreateReaderFromNodes
        /// <summary>
        /// Picks the reader type from the node dictionaries filled during the marker scan,
        /// preferring 32-bit, then 64-bit, then 2013 when several are non-empty. The finally block
        /// clears and nulls all six dictionaries whatever the outcome, so this can run once per
        /// scan: a second call finds them null, the Count access throws, and the catch logs it and
        /// returns false with myReaderObj null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CreateReaderFromNodes(ref PSTReaderManager myReaderObj, bool bThoroughScan, string strFileName, string strUniueFileName)
        {
            bool bRetValue = false;
            // The caller's reference is cleared first, so it remains null whenever no dictionary
            // has entries.
            myReaderObj = null;
            try
            {
                if (Index32BitNodes.Count > 0 || Descriptor32BitNodes.Count > 0)
                {
                    myReaderObj = new PSTReader32Bit(bThoroughScan, strFileName, strUniueFileName);
                    bRetValue = true;
                }
                else if (Index64BitNodes.Count > 0 || Descriptor64BitNodes.Count > 0)
                {
                    myReaderObj = new PSTReader64Bit(bThoroughScan, strFileName, strUniueFileName);
                    bRetValue = true;
                }
                else if (Index2013Nodes.Count > 0 || Descriptor2013Nodes.Count > 0)
                {
                    myReaderObj = new PSTReader2013(bThoroughScan, strFileName, strUniueFileName);
                    bRetValue = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal((object)ex.Message);
                Logger.Fatal((object)ex.StackTrace);
            }
            finally
            {
                if (Index32BitNodes != null)
                {
                    Index32BitNodes.Clear();
                    Index32BitNodes = null;
                }
                if (Descriptor32BitNodes != null)
                {
                    Descriptor32BitNodes.Clear();
                    Descriptor32BitNodes = null;
                }
                if (Index64BitNodes != null)
                {
                    Index64BitNodes.Clear();
                    Index64BitNodes = null;
                }
                if (Descriptor64BitNodes != null)
                {
                    Descriptor64BitNodes.Clear();
                    Descriptor64BitNodes = null;
                }
                if (Descriptor2013Nodes != null)
                {
                    Descriptor2013Nodes.Clear();
                    Descriptor2013Nodes = null;
                }
                if (Index2013Nodes != null)
                {
                    Index2013Nodes.Clear();
                    Index2013Nodes = null;
                }
            }
            return bRetValue;
        }
        #endregion

        #region CreateReader
        /// <summary>
        /// Gets the first header bytes from a source chosen by extension, reads the 16-bit value at
        /// offset 10, and maps known values to one of three reader classes, each given BlockOffsets
        /// and FileSizes; any other value returns false. An empty path or an extension outside
        /// .001, .dd, .S01 and .E01 leaves mBinaryReader null, so setting its position throws, the
        /// exception is logged, and false is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CreateReader(ref PSTReaderManager myReaderObj, bool bThoroughScan, string strFileName, string strUniueFileName, CreateParam sParam)
        {
            bool bRetValue = false;
            FileStream mstreamReader = null;
            MemoryStream myMemoryStream = null;
            BinaryReader mBinaryReader = null;
            uint iPSTFileExtn = 0;
            byte[] byBuffer = null;
            try
            {
                if (!string.IsNullOrEmpty(FilePath))
                {
                    // Raw images are read from their own start, so the format word is
                    // taken from the first bytes of the file.
                    if (FilePath.EndsWith(".001", StringComparison.OrdinalIgnoreCase) ||
                        FilePath.EndsWith(".dd" , StringComparison.OrdinalIgnoreCase))
                    {
                        // Raw images are read straight from the file, and only this branch sets
                        // fileSize from the file length.
                        mstreamReader = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                        fileSize = mstreamReader.Length;
                        mBinaryReader = new BinaryReader(mstreamReader);
                    }
                    // If Sys file is based on S01 Part in EWF files
                    else if (FilePath.EndsWith(".S01", StringComparison.OrdinalIgnoreCase))
                    {
                        // Fills byBuffer, the memory stream and mBinaryReader with 512 bytes read
                        // from position 0 of the segment source.
                        InitializeDdSource(sParam, ref myMemoryStream, ref mBinaryReader, ref byBuffer);
                    }
                    else if (FilePath.EndsWith(".E01", StringComparison.OrdinalIgnoreCase))
                    {
                        // When ReadRange fails inside the initializer, mBinaryReader stays null
                        // and the position set below throws into the catch.
                        InitializeRawSource(sParam, ref myMemoryStream, ref mBinaryReader, ref byBuffer);
                    }
                }
                // For the raw branch this reads straight from the file; for the segment branches
                // it reads from the 512-byte copy.
                mBinaryReader.BaseStream.Position = 10;
                iPSTFileExtn = mBinaryReader.ReadUInt16();
                Logger.Debug((object)("File Type : " + iPSTFileExtn.ToString()));

                // Initialise 32 bit PSTReader
                if (14 == iPSTFileExtn || 15 == iPSTFileExtn)
                {
                    Logger.Debug((object)"createPSTReader() : File format : ANSI");
                    myReaderObj = new PSTReader32Bit(bThoroughScan, strFileName, strUniueFileName, BlockOffsets, FileSizes);
                    bRetValue = true;
                }
                // Initialize 64 bit PSTReader
                else if (21 == iPSTFileExtn || 23 == iPSTFileExtn)
                {
                    Logger.Debug((object)"createPSTReader() : File format : UNICODE");
                    myReaderObj = new PSTReader64Bit(bThoroughScan, strFileName, strUniueFileName, BlockOffsets, FileSizes);
                    bRetValue = true;
                }
                // Initialise 2013 PSTReader
                else if (36 == iPSTFileExtn || 35 == iPSTFileExtn)
                {
                    Logger.Debug((object)"createPSTReader() : File format : UNICODE 2013");
                    myReaderObj = new PSTReader2013(bThoroughScan, strFileName, strUniueFileName, BlockOffsets, FileSizes);
                    bRetValue = true;
                }
                else
                {
                    Logger.Error((object)"createPSTReader() : Invalid File format");
                    // Only the segment branches fill byBuffer, so this hex dump appears for .S01
                    // and .E01 sources and not for raw images.
                    if ((byBuffer != null) && (byBuffer.Length > 0))
                        Logger.Error((object)("validation header bytes : " + BitConverter.ToString(byBuffer).Replace("-", "")));
                    bRetValue = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error((object)ex.Message);
                Logger.Error((object)ex.StackTrace);
            }
            finally
            {
                // Closing mBinaryReader also closes the stream it wraps, either the raw FileStream
                // or the header MemoryStream; the field streams opened by the initializers are not
                // closed here.
                if (mBinaryReader != null)
                {
                    mBinaryReader.Close();
                    mBinaryReader = null;
                }
                if (mstreamReader != null)
                {
                    mstreamReader.Close();
                    mstreamReader = null;
                }
            }
            return bRetValue;
        }
        #endregion

        #region initialise readers for segments S01, E01
        /// <summary>
        /// Copies the segment's offsets and sizes from the SysFile in sParam, keeps the original
        /// path, and produces the first 512 bytes by one of two routes. When the SysFile's
        /// ReaderStream is exactly a DDStreamReader (a subclass does not match), a new
        /// DDStreamReader at the first offset supplies the bytes. Otherwise the path is opened as a
        /// plain file into SourceStream and sourceReader, and ReadData supplies them. Exceptions
        /// are logged, and the out values may then stay null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeDdSource(CreateParam sParam, ref MemoryStream myMemoryStream, ref BinaryReader mBinaryReader, ref byte[] byBuffer)
        {
            try
            {
                SysFile sysFile = null;
                // A non-SysFile object makes the cast throw, and a null one fails on the next
                // member access; both are logged below.
                sysFile = (SysFile)sParam.m_objFileObject;

                // OriginalFilePath keeps the path as given; FilePath itself is not changed here.
                OriginalFilePath = FilePath;
                BlockOffsets = sysFile.Offsets;
                FileSizes = sysFile.Sizes;
                // This test is case-sensitive, unlike the caller's, so a lower-case ".s01" path
                // takes the else branch and is opened as a plain file.
                if (FilePath.EndsWith(".S01"))
                {
                    // If COW (copy on write!) - sysfile.ReaderStream is of type DDStreamReader...only then extract from dat folder.
                    // If read exclusive / Backup, treat it as normal .dd file as supported in current sdk implementation.
                    if (sysFile.ReaderStream != null && sysFile.ReaderStream.GetType() == typeof(DDStreamReader))
                    {
                        // This route returns early after its own 512-byte read, so SourceStream
                        // and sourceReader are left untouched.
                        DataStreamReader = new DDStreamReader(FilePath, sysFile.Offsets[0]);
                        // Read PST Header
                        ((DDStreamReader)DataStreamReader).Read(out byBuffer, 0, 512);
                        myMemoryStream = new MemoryStream(byBuffer);
                        mBinaryReader = new BinaryReader(myMemoryStream);
                        return;
                    }
                    SourceStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    sourceReader = new BinaryReader(SourceStream);
                }
                else    // File opened in read exclsuive mode, treat it as DD Image file for processing.
                {
                    SourceStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    sourceReader = new BinaryReader(SourceStream);
                }
                // Both plain-file routes join here to take the same 512-byte header copy.
                ReadData(0, 512, out byBuffer);
                myMemoryStream = new MemoryStream(byBuffer);
                mBinaryReader = new BinaryReader(myMemoryStream);
            }
            catch (Exception ex)
            {
                Logger.Error((object)ex.Message);
                Logger.Error((object)ex.StackTrace);
            }
        }
        /// <summary>
        /// Sets the same path, offsets and sizes as InitializeDdSource, then calls LoadSourceFile
        /// and copies the first 512 bytes of SourceStream through ReadRange. When ReadRange returns
        /// false, the out reader and stream stay as passed in, and exceptions are logged only at
        /// Debug level.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeRawSource(CreateParam sParam, ref MemoryStream myMemoryStream, ref BinaryReader mBinaryReader, ref byte[] byBuffer)
        {
            try
            {
                SysFile sysFile = null;
                sysFile = (SysFile)sParam.m_objFileObject;

                OriginalFilePath = FilePath;
                BlockOffsets = sysFile.Offsets;
                FileSizes = sysFile.Sizes;
                LoadSourceFile(FilePath);
                if (ReadRange(SourceStream, 0, 512, out byBuffer))
                {
                    myMemoryStream = new MemoryStream(byBuffer);
                    mBinaryReader = new BinaryReader(myMemoryStream);
                }

            }
            catch (Exception ex)
            {
                Logger.Debug((object)"initialiseE01PartReaders():...");
                Logger.Debug((object)ex.Message);
                Logger.Debug((object)ex.StackTrace);
            }
        }
        #endregion
        
        #region PST Decryption
        /// <summary>
        /// Rounds the end of a region up to a multiple of blockSize. A zero blkOffset always gives
        /// 0, and an end at or below one block gives blockSize. Example: offset 100, size 500 and
        /// block 512 give end 600 and remainder 88, so the result is 600 - 88 + 512 = 1024; an end
        /// of exactly 1024 stays 1024. A zero blockSize with a positive end divides by zero and
        /// throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal long AlignToBlock(long blkOffset, long sizeToAdd, long blockSize)
        {
            long returnValue = 0;
            if (blkOffset != 0)
            {
                long tempValue = blkOffset + sizeToAdd;
                if (tempValue <= blockSize)
                    returnValue = blockSize;
                else
                {
                    long tempVal = tempValue % blockSize;
                    if (tempVal == 0)
                        returnValue = tempValue;
                    else
                        returnValue = tempValue - tempVal + blockSize;
                }
            }
            return returnValue;
        }

        # region Decrypt weak block
        /// <summary>
        /// Replaces each of the first f_iSize bytes, capped at the buffer length, with the
        /// CompressibleTable entry at that byte's value. A byte is always below 512, so the modulo
        /// leaves the index unchanged and only the first 256 table entries are used. Stepping in
        /// 512-byte groups does not change the result, and the method always returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool DecryptCompressibleBlk(ref byte[] p_byteBuffer, int f_iSize)
        {
            for (int iCount = 0; iCount < f_iSize; iCount += 512)
            {
                for (int j = 0; j < 512 && (iCount + j) < f_iSize && (iCount + j) < p_byteBuffer.Length; j++)
                {
                    int counter = p_byteBuffer[iCount + j] % 512;

                    p_byteBuffer[iCount + j] = CompressibleTable[counter];
                }

            }
            return true;
        }
        # endregion

        # region Decrypt strong block - Success
        /// <summary>
        /// Runs each of the first p_lBlkSize bytes through three lookups in StrongTable, at bases
        /// 0, 256 and 512, adding and subtracting the low two bytes of a key between lookups. The
        /// key starts from the block id folded with its own upper half and grows by one per byte.
        /// Example: id 0x12345 gives key 0x12345 ^ 0x1 = 0x12344, so byte 0 uses 0x44 and 0x23, and
        /// byte 1 uses 0x45 and 0x23. p_lBlkSize must not exceed the buffer length. An empty buffer
        /// or an id of zero or less changes nothing and returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool DecryptStrongBlk(long p_lBlkId, int p_lBlkSize, ref byte[] p_byteBuffer)
        {
            bool br = false;
            if ((p_byteBuffer.Length != 0) && (p_lBlkId > 0))
            {
                int iEncryptLen = p_lBlkSize;
                int xoR = 0;

                byte dwKey;
                uint pdwEncryptionKey;

                // The cast keeps only the low 32 bits of the block id before the fold.
                pdwEncryptionKey = (uint)p_lBlkId;
                pdwEncryptionKey ^= (pdwEncryptionKey) >> 16;

                while (--iEncryptLen >= 0)
                {
                    dwKey = p_byteBuffer[xoR];

                    // Compound assignment on a byte wraps modulo 256, so each intermediate value
                    // stays an index within its 256-entry slice of the table.
                    dwKey += (byte)pdwEncryptionKey;
                    dwKey = StrongTable[dwKey];
                    dwKey += (byte)(pdwEncryptionKey >> 8);
                    dwKey = StrongTable[(dwKey + 256)];
                    dwKey -= (byte)(pdwEncryptionKey >> 8);
                    dwKey = StrongTable[(dwKey + 512)];
                    dwKey -= (byte)pdwEncryptionKey;

                    p_byteBuffer[xoR++] = dwKey;
                    pdwEncryptionKey += 0x00000001;
                }
                br = true;
            }
            return br;
        }
        # endregion

        # region DetectFileType - Success
        /// <summary>
        /// Classifies a block from its first eight bytes, read little-endian as two 16-bit values
        /// and one 32-bit value, and stores a type number in o_IFileType. Four exact values of the
        /// second word are tested first, then two range rules on all three values. If none match,
        /// the first four bytes are run through DecryptStrongBlk, keyed by indexNodeInfo.BlockId,
        /// and bytes 2 and 3 of the result choose the type, with 7 as the fallback. A null buffer,
        /// fewer than eight bytes, or a block id of zero or less returns false and leaves
        /// o_IFileType unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool DetectFileType(ref byte[] m_Buffer, ref int o_IFileType, ref PstBlocks.ExtendedRecord indexNodeInfo)
        {
            bool bResult = false;
            if (m_Buffer == null || m_Buffer.Length < 8)
                return bResult;

            MemoryStream myMemoryStream = null;
            BinaryReader mBinaryReader = null;
            int iHdrOffset = 0;
            int iHdrType = 0;
            uint iPSTFileExtn = 0;

            try
            {
                myMemoryStream = new MemoryStream(m_Buffer);
                mBinaryReader = new BinaryReader(myMemoryStream);
                iHdrOffset = (mBinaryReader.ReadUInt16() & 0xFFFF);
                iHdrType = (mBinaryReader.ReadUInt16() & 0xFFFF);
                iPSTFileExtn = mBinaryReader.ReadUInt32();

                if (iHdrType == 48364)
                {
                    o_IFileType = 0;
                    bResult = true;
                }
                else if (iHdrType == 31980)
                {
                    o_IFileType = 8;
                    bResult = true;
                }
                else if (iHdrType == 37887)
                {
                    o_IFileType = 1;
                    bResult = true;
                }
                else if (iHdrType == 7423)
                {
                    o_IFileType = 9;
                    bResult = true;
                }
                else if ((0x0201 == iHdrOffset) && (iPSTFileExtn > 8351780u) && (iPSTFileExtn <= 4292814920u) && ((iHdrType > 0) && (iHdrType <= 0x0202)))
                {
                    o_IFileType = 4;
                    bResult = true;
                }
                else if ((257 == iHdrOffset) && (iPSTFileExtn <= 8351780u) && ((iHdrType > 0) && (iHdrType <= 0x03FD)))
                {
                    o_IFileType = 3;
                    bResult = true;
                }
                else if (!bResult)
                {
                    // Check .pst decryption format version (1997 version or Post97 version)
                    mBinaryReader.BaseStream.Position = 0;
                    // ReadBytes returns a new array, so the in-place transform below alters this
                    // copy and leaves m_Buffer unchanged.
                    byte[] pAdjustArr = mBinaryReader.ReadBytes(4);

                    if (DecryptStrongBlk(indexNodeInfo.BlockId, pAdjustArr.Length, ref pAdjustArr))
                    {
                        if (236 == pAdjustArr[2])
                        {
                            if (188 == pAdjustArr[3])
                            {
                                o_IFileType = 2;
                                bResult = true;
                            }
                            else if (124 == pAdjustArr[3])
                            {
                                o_IFileType = 10;
                                bResult = true;
                            }
                            else if (!bResult)
                            {
                                o_IFileType = 7;
                                bResult = true;
                            }

                        }
                        else if (!bResult)
                        {
                            o_IFileType = 7;
                            bResult = true;
                        }
                    }
                    pAdjustArr = null;
                }
            }
            catch (Exception ex)
            {
                // An exception, including a null indexNodeInfo on the fallback path, is logged and
                // returns the result reached so far; the finally block still closes the reader and
                // the stream.
                Logger.Fatal((object)ex.Message);
                Logger.Fatal((object)ex.StackTrace);
                return bResult;
            }
            finally
            {
                if (mBinaryReader != null)
                {
                    mBinaryReader.Close();
                    mBinaryReader = null;
                }
                if (myMemoryStream != null)
                {
                    myMemoryStream.Close();
                    myMemoryStream = null;
                }
            }
            return bResult;
        }
        # endregion

        # endregion // End PST Decryption section


        #region	validateIndexNode64Bit
        /// <summary>
        /// Walks the recorded 0x8080 offsets and treats each as sitting 496 bytes into a 512-byte
        /// page. The eight bytes just before the marker must read as follows: a first byte from 1
        /// to 20, then 20, then 0x18, then 0, then a zero 32-bit value. A page that passes is
        /// copied into a ChunkHeader, and its entries are read into Index64BitNodes; the walk stops
        /// once that dictionary holds anything. Per-page errors are logged and skipped, and the
        /// result is false only when opening the file or the outer block throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool validateIndexNode64Bit()
        {
            FileStream mstreamReader = null;
            BinaryReader mBinaryReader = null;
            bool bResult = false;
            int iLevelIndex = 0;
            int iDataCount = 0;
            int iValidateCnt = 0;
            int iExtra = 0;
            int iLeaf = 0;
            int iBlockId = 0;
            int iCnt = 0;
            try
            {
                mstreamReader = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                mBinaryReader = new BinaryReader(mstreamReader);
                // Offsets were recorded in file order during the forward scan, so the highest
                // offsets are tried first.
                iCnt = IndexNodeOffsets.Count - 1;
                while (iCnt >= 0)
                {
                    try
                    {
                        // Skips markers whose page would start before the file or end after
                        // fileSize. Example: a marker at 10,736 gives a page from 10,240 to
                        // 10,752, with its check bytes starting at 10,728.
                        if (((IndexNodeOffsets[iCnt] - 496) < 0) ||
                                    ((IndexNodeOffsets[iCnt] + 16) > fileSize))
                        {
                            iCnt--;
                            continue;
                        }

                        iLevelIndex = 0;
                        iDataCount = 0;
                        iValidateCnt = 0;
                        iExtra = -1;
                        iLeaf = 0;
                        iBlockId = 0;

                        #region validate node

                        mstreamReader.Position = IndexNodeOffsets[iCnt] - 8;
                        iLevelIndex = mBinaryReader.ReadByte();
                        if (iLevelIndex > 20 || iLevelIndex <= 0)
                        {
                            iCnt--;
                            continue;
                        }
                        iDataCount = mBinaryReader.ReadByte();
                        if (iDataCount != 20)
                        {
                            iCnt--;
                            continue;
                        }
                        // 0x18 is 24, the same as the entry size ReadIndexEntries reads.
                        iValidateCnt = mBinaryReader.ReadByte();
                        if (iValidateCnt != 0x18)
                        {
                            iCnt--;
                            continue;
                        }
                        iExtra = mBinaryReader.ReadByte();
                        if (iExtra != 0)
                        {
                            iCnt--;
                            continue;
                        }
                        iLeaf = mBinaryReader.ReadInt32();
                        if (iLeaf != 0)
                        {
                            iCnt--;
                            continue;
                        }

                        // The 32-bit value four bytes past the marker becomes the page's Count.
                        mstreamReader.Position = IndexNodeOffsets[iCnt] + 4;
                        iBlockId = mBinaryReader.ReadInt32();

                        Records.Chunk.ChunkHeader parentdata = new Records.Chunk.ChunkHeader();
                        mstreamReader.Position = IndexNodeOffsets[iCnt] - 496;
                        // Timestamp holds the page start offset, and EntryCount takes the first
                        // check byte, which is what limits how many entries ReadIndexEntries
                        // reads.
                        parentdata.Timestamp = mstreamReader.Position;
                        parentdata.Flags = iExtra;
                        parentdata.EntryCount = iLevelIndex;
                        parentdata.Count = iBlockId;
                        parentdata.Items = new ArrayList();

                        // The whole page is kept in Buffer, and the position is then set back so
                        // entries are parsed from the page start.
                        parentdata.Buffer = mBinaryReader.ReadBytes(512);

                        // Retry the same position
                        mstreamReader.Position = IndexNodeOffsets[iCnt] - 496;

                        ReadIndexEntries(Index64BitNodes, parentdata, mBinaryReader, mstreamReader);
                        #endregion

                        // The test is on the whole dictionary, so once any page has added an
                        // entry, no earlier page is examined.
                        if (Index64BitNodes.Count > 0)
                            break;
                    }
                    catch (Exception exInner)
                    {
                        Logger.Error((object)exInner.StackTrace);
                    }
                    iCnt--;
                }
                bResult = true;
            }
            catch (Exception ex)
            {
                Logger.Fatal((object)ex.Message);
                Logger.Fatal((object)ex.StackTrace);
                bResult = false;
            }
            finally
            {
                if (mBinaryReader != null) mBinaryReader.Close(); mBinaryReader = null;
                if (mstreamReader != null) mstreamReader.Close(); mstreamReader = null;
            }
            return bResult;
        }
        #endregion
        #region ReadIndexEntries - Success 64 bit
        /// <summary>
        /// Parses entries from the stream's current position into mydictionary, keyed by block id.
        /// An entry whose offset is at or beyond fileSize is read but not stored. A repeated id
        /// with the same offset and kind as the stored record, or as one of its Children, is
        /// dropped; any other repeat is appended to the stored record's Children, so the dictionary
        /// keeps the first record seen for each id. Returns false on invalid input or a read error,
        /// and records added before the error stay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool ReadIndexEntries(Dictionary<long, PstBlocks.ExtendedRecord> mydictionary,
           Records.Chunk.ChunkHeader parentData, BinaryReader mBinaryReader, FileStream mstreamReader)
        {
            // EntryCount above 20 or below zero is rejected, which keeps the read within one
            // 512-byte page (20 entries of 24 bytes is 480 bytes).
            if ((mydictionary == null || mBinaryReader == null || mstreamReader == null) ||
                (parentData.EntryCount < 0) || (parentData.EntryCount > 20))
            {
                Logger.Fatal((object)"findChildNodes() : Invalid Input.(levels<0 || levels >20). RETURN");
                return false;
            }
            try
            {
                int iLevelCount = 0;
                PstBlocks.ExtendedRecord nodeData;

                // Reads one 24-byte entry per step (8-byte id, 8-byte offset, 2-byte kind, 6
                // skipped bytes), as many as EntryCount says, never more than 20, starting
                // wherever the caller left the stream.
                while ((iLevelCount < 20) && iLevelCount < parentData.EntryCount)
                {
                    nodeData = new PstBlocks.ExtendedRecord();

                    // Read the id of the block.
                    nodeData.BlockId = mBinaryReader.ReadInt64();

                    // Read the offset of the block
                    nodeData.Offset2 = mBinaryReader.ReadInt64();

                    // Read the block size 
                    nodeData.Kind = mBinaryReader.ReadUInt16();

                    // Read Ref count
                    mBinaryReader.BaseStream.Position += 6;

                    nodeData.Children = null;

                    if (nodeData.Offset2 < fileSize)
                    {
                        // If the dictionary already has an entry with the same
                        // block id and different offset, add node to childList of its parent
                        PstBlocks.ExtendedRecord tempNode;
                        if (mydictionary.TryGetValue(nodeData.BlockId, out tempNode))
                        {
                            bool bExistsFlag = false;
                            if ((tempNode.Offset2 == nodeData.Offset2) &&
                                (tempNode.Kind == nodeData.Kind))
                            {
                                bExistsFlag = true;
                            }
                            if (!bExistsFlag && tempNode.Children != null)
                            {
                                foreach (PstBlocks.ExtendedRecord nodes in tempNode.Children)
                                {
                                    if ((nodes.Offset2 == nodeData.Offset2) &&
                                        (nodes.Kind == nodeData.Kind))
                                    {
                                        bExistsFlag = true;
                                        break;
                                    }
                                }
                            }
                            if (!bExistsFlag)
                            {
                                if (tempNode.Children == null)
                                    tempNode.Children = new ArrayList();

                                tempNode.Children.Add(nodeData);
                            }
                            nodeData = null;
                        }
                        else
                        {
                            mydictionary.Add(nodeData.BlockId, nodeData);
                        }
                    }
                    iLevelCount++;
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Fatal((object)ex.Message);
                Logger.Fatal((object)ex.StackTrace);
                return false;
            }
        }
        # endregion
    }
}

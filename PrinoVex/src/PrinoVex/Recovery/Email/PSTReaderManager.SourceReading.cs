/*
 * Reads raw byte ranges from a mail or database source that is either a plain file or a segmented
 * image, and for the EDB_EXCHANGE_2010 format turns zlib-compressed pages back into their payload.
 * LoadSourceFile must run first: it records FilePath and opens SourceStream, and for .edb or .econ
 * sources it also opens the image or stream reader and sums FileSizes into TotalLength. ReadData
 * is the entry point and routes by file extension to ReadFromFile for .pst, .ost and .dbx, to
 * ReadBlock for .econ, or to ReadSegmentsDecompressed for .edb. Compressed pages are recognized by
 * a leading 0x78 0x9C and inflated by ReadCompressedChunk or Decompress, which read a payload
 * length from the page trailer. Reads serialize on SourceStream or imageReader, and on Win32 error
 * code 64 the source is reopened and the read retried.
 */
namespace PrinoVex.Recovery.Email
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using TORTEZA.Reader;
    using TORTEZA.Reader.Reader2;
    using log4net;
    using Microsoft.VisualBasic.Devices;
    using Microsoft.VisualBasic.FileIO;
    using NPS.Libewfcs;
    using NPS.Libewfcs.StreamService;


    /// <summary>
    /// This class just validate the given PST file and calls the appropirate class based on the type of PST
    /// </summary>
    public abstract partial class PSTReaderManager
    {
        /// <summary>
        /// Allocates an iLength buffer and picks a reader by FilePath's extension. .pst, .ost and
        /// .dbx (any case) read SourceStream directly, .econ (case-sensitive match) goes through
        /// ReadBlock, and .edb walks the image segments. Any other extension returns false with a
        /// zero-filled buffer. The .edb path may resize or replace byReadData, so callers should
        /// use the returned array's length rather than iLength.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool ReadData(long lOffset, int iLength, out byte[] byReadData)
        {
            bool bSuccess = false;
            byReadData = null;
            try
            {
                byReadData = new byte[iLength];
                if (this.FilePath.EndsWith(".ost", StringComparison.OrdinalIgnoreCase) || this.FilePath.EndsWith(".pst", StringComparison.OrdinalIgnoreCase) || this.FilePath.EndsWith(".dbx", StringComparison.OrdinalIgnoreCase))
                {
                    bSuccess = ReadFromFile(lOffset, iLength, ref byReadData);
                }
                else
                    if (FilePath.EndsWith(".econ"))
                    {
                        ReadBlock(lOffset, iLength, ref byReadData, ref bSuccess);

                    }
                    else if (this.FilePath.EndsWith(".edb", StringComparison.OrdinalIgnoreCase))
                    {
                        bSuccess = ReadSegmentsDecompressed(lOffset, iLength, ref byReadData);
                    }
            }
            catch (Exception e)
            {
                // On Win32 error code 64 the source is reopened through LoadSourceFile and the
                // whole read is repeated, and the retry's result becomes the return value. Other
                // exceptions leave bSuccess false. The exception is logged in both cases.
                if (IsNetworkNameError(e))
                {
                    LoadSourceFile(this.FilePath);
                    byReadData = null;
                    bSuccess = ReadData(lOffset, iLength, out byReadData);
                }
                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);
            }
            return bSuccess;
        }


        /// <summary>
        /// True only for a Win32Exception whose ErrorCode is 64; null and every other exception
        /// type give false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsNetworkNameError(Exception e)
        {
            bool fail = false;

            if (e != null)
            {
                Win32Exception win32ex = e as Win32Exception;
                if (win32ex != null && win32ex.ErrorCode == 64)
                {
                    fail = true;
                }
            }
            return fail;
        }

        #region EDB File Handling

        /// <summary>
        /// This function reads data from the image segments.
        /// </summary>
        /// <param name="lOffset">Offset of the data to be read.</param>
        /// <param name="iLength">Length of the data to be read.</param>
        /// <param name="byReadData">Data retrived for the given offset.</param>
        /// <returns>false if any error,else true.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadFromSegments(long lOffset, int iLength, out byte[] byReadData)
        {
            bool bSucess = false;
            int v_iReadCount = 0, v_iRead = 0;
            long v_lPrevSegSize = 0, v_iCurSegSize = 0;
            byte[] byMasterPageBuffer = null;

            byReadData = null;

            try
            {
                byReadData = new byte[iLength];

                // Holding the imageReader lock keeps each seek and read on the shared EWF image
                // stream together, so parallel callers cannot move the position between them.
                lock (imageReader)
                {
                    EWFImageReader v_oEWFImageReader = (EWFImageReader)imageReader;
                    EWFImageStream v_oEWFImageStream = (EWFImageStream)imageStream;
                    EWFSegmentFileStreamProvider v_oEWFStreamProvider = (EWFSegmentFileStreamProvider)segmentProvider;
                    if (BlockOffsets != null && FileSizes != null)
                    {
                        // BlockOffsets and FileSizes are parallel lists with one entry per
                        // segment: its start in the image stream and its data length. lOffset is
                        // compared with FileSizes[count], and v_iCurSegSize accumulates the sizes
                        // of skipped segments once it is set.
                        for (int count = 0; count < BlockOffsets.Count; count++)
                        {
                            if (lOffset < FileSizes[count])
                            {
                                if (v_iCurSegSize == 0)
                                    v_lPrevSegSize = BlockOffsets[count] + lOffset;
                                else
                                    v_lPrevSegSize = BlockOffsets[count] + (lOffset - v_iCurSegSize);

                                // When the whole request fits this segment's size and no partial
                                // copy has begun, a single read fills byReadData; otherwise the
                                // request is assembled piece by piece, each piece copied in at
                                // v_iReadCount.
                                if (iLength <= FileSizes[count] && byMasterPageBuffer == null)
                                {
                                    v_oEWFImageStream.Seek(v_lPrevSegSize, SeekOrigin.Begin);
                                    v_iRead = v_oEWFImageStream.Read(byReadData, 0, iLength);
                                }
                                else
                                {
                                    if (byReadData == null)
                                        byReadData = new byte[iLength];

                                    // Each piece is the smaller of the segment's size and the
                                    // bytes still missing, e.g. iLength 6000 over segments of 4096
                                    // bytes takes 4096 bytes from the first and 1904 from the
                                    // next.
                                    if (((iLength - v_iReadCount) >= FileSizes[count]))
                                    {
                                        byMasterPageBuffer = new byte[(int)FileSizes[count]];
                                        v_oEWFImageStream.Seek(v_lPrevSegSize, SeekOrigin.Begin);
                                        v_iRead = v_oEWFImageStream.Read(byMasterPageBuffer, 0, (int)FileSizes[count]);
                                    }
                                    else
                                    {
                                        byMasterPageBuffer = new byte[iLength - v_iReadCount];
                                        v_oEWFImageStream.Seek(v_lPrevSegSize, SeekOrigin.Begin);
                                        v_iRead = v_oEWFImageStream.Read(byMasterPageBuffer, 0, (iLength - v_iReadCount));
                                    }
                                    Array.Copy(byMasterPageBuffer, 0, byReadData, v_iReadCount, byMasterPageBuffer.Length);
                                }
                            }
                            else
                            {
                                // The offset lies past this segment's size. v_iCurSegSize starts
                                // at BlockOffsets[0] and grows by each skipped segment's size, and
                                // the seek target simplifies to lOffset + BlockOffsets[0].
                                // Example: BlockOffsets[0] 100, lOffset 5000, FileSizes 4096 each;
                                // segment 0 fails 5100 < 4196 and sets v_iCurSegSize to 4196, then
                                // segment 1 passes 5100 < 8292 and reads iLength bytes at 5100.
                                if (v_iCurSegSize == 0)
                                    v_iCurSegSize = BlockOffsets[0];

                                if ((lOffset + BlockOffsets[0]) < (v_iCurSegSize + FileSizes[count]))
                                {
                                    v_oEWFImageStream.Seek(v_iCurSegSize + ((lOffset + BlockOffsets[0]) - v_iCurSegSize), SeekOrigin.Begin);
                                    v_iRead = v_oEWFImageStream.Read(byReadData, 0, iLength);
                                }
                                else
                                    v_iCurSegSize += FileSizes[count];
                            }

                            // v_iRead keeps the value of the last read even on iterations that
                            // only skip a segment, and the loop stops as soon as exactly iLength
                            // bytes are counted.
                            v_iReadCount += v_iRead;

                            if (v_iReadCount == iLength)
                            {

                                break;
                            }
                        }

                    }
                    else
                        Logger.Error("Offsetlist is null");

                    // Success depends only on the last read returning bytes; with a null offset
                    // list nothing is read and false is returned.
                    if (v_iRead > 0)
                        bSucess = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
            return bSucess;
        }

        /// <summary>
        /// Same segment walk as ReadFromSegments, but it writes into the caller's buffer, which
        /// must already hold iLength bytes for the single-read path. For the EDB_EXCHANGE_2010
        /// format it also handles compressed pages: the request is widened to the aligned page
        /// length before reading and the result is inflated afterwards. It returns true whenever no
        /// exception occurs, including when the offset lists are null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool ReadSegmentsDecompressed(long lOffset, int iLength, ref byte[] byReadData)
        {
            bool bSucess = false;
            long v_iMasterPageLength = 0;
            int v_iReadCount = 0, v_iRead = 0;
            long v_lPrevSegSize = 0, v_iCurSegSize = 0;
            byte[] byMasterPageBuffer = null;
            byte[] byTempArray = null;


            try
            {
                lock (imageReader)
                {
                    EWFImageReader v_oEWFImageReader = (EWFImageReader)imageReader;
                    EWFImageStream v_oEWFImageStream = (EWFImageStream)imageStream;
                    EWFSegmentFileStreamProvider v_oEWFStreamProvider = (EWFSegmentFileStreamProvider)segmentProvider;
                    if (BlockOffsets != null && FileSizes != null)
                    {
                        for (int count = 0; count < BlockOffsets.Count; count++)
                        {
                            if (lOffset < FileSizes[count])
                            {
                                if (v_iCurSegSize == 0)
                                    v_lPrevSegSize = BlockOffsets[count] + lOffset;
                                else
                                    v_lPrevSegSize = BlockOffsets[count] + (lOffset - v_iCurSegSize);

                                if (iLength <= FileSizes[count] && byMasterPageBuffer == null)
                                {
                                    v_oEWFImageStream.Seek(v_lPrevSegSize, SeekOrigin.Begin);

                                    // The first two bytes at the target are peeked only once;
                                    // byTempArray stays non-null after a compressed hit, so the
                                    // replayed pass skips the peek.
                                    if (byTempArray == null)
                                    {
                                        byTempArray = new byte[2];
                                        v_oEWFImageStream.Read(byTempArray, 0, 2);
                                        if (!string.IsNullOrEmpty(m_StrFileFormat) && m_StrFileFormat.Equals(ParserConstants.EDB_EXCHANGE_2010) && byTempArray != null && byTempArray.Length == 2 && byTempArray[0] == 0x78 && byTempArray[1] == 0x9c)
                                        {
                                            // A 0x78 0x9C start in the 2010 format marks a
                                            // compressed page. iLength grows to AlignToBlock's
                                            // result when that is larger and byReadData is resized
                                            // to match. count-- with continue then replays this
                                            // same segment, so the seek and read run again with
                                            // the new length.
                                            v_iMasterPageLength = AlignToBlock(iLength, 24, 512);
                                            if (v_iMasterPageLength > iLength)
                                            {
                                                iLength = (int)v_iMasterPageLength;
                                                Array.Resize(ref byReadData, iLength);
                                            }
                                            count--;
                                            continue;
                                        }
                                        else
                                        {
                                            byTempArray = null;
                                            // Not compressed: step back over the two peeked bytes
                                            // so the read starts exactly at the target offset.
                                            v_oEWFImageStream.Position -= 2;
                                        }
                                    }
                                    v_iRead = v_oEWFImageStream.Read(byReadData, 0, iLength);
                                }
                                else
                                {
                                    if (byReadData == null)
                                        byReadData = new byte[iLength];

                                    if (((iLength - v_iReadCount) >= FileSizes[count]))
                                    {
                                        byMasterPageBuffer = new byte[(int)FileSizes[count]];
                                        v_oEWFImageStream.Seek(v_lPrevSegSize, SeekOrigin.Begin);
                                        v_iRead = v_oEWFImageStream.Read(byMasterPageBuffer, 0, (int)FileSizes[count]);
                                    }
                                    else
                                    {
                                        byMasterPageBuffer = new byte[iLength - v_iReadCount];
                                        v_oEWFImageStream.Seek(v_lPrevSegSize, SeekOrigin.Begin);
                                        v_iRead = v_oEWFImageStream.Read(byMasterPageBuffer, 0, (iLength - v_iReadCount));
                                    }
                                    Array.Copy(byMasterPageBuffer, 0, byReadData, v_iReadCount, byMasterPageBuffer.Length);
                                }
                            }
                            else
                            {
                                if (v_iCurSegSize == 0)
                                    v_iCurSegSize = BlockOffsets[0];

                                if ((lOffset + BlockOffsets[0]) < (v_iCurSegSize + FileSizes[count]))
                                {
                                    v_oEWFImageStream.Seek(v_iCurSegSize + ((lOffset + BlockOffsets[0]) - v_iCurSegSize), SeekOrigin.Begin);
                                    v_iRead = v_oEWFImageStream.Read(byReadData, 0, iLength);
                                }
                                else
                                    v_iCurSegSize += FileSizes[count];
                            }

                            v_iReadCount += v_iRead;

                            if (v_iReadCount == iLength)
                            {

                                break;
                            }
                        }

                        // After assembly, a 2010-format buffer still starting with 0x78 0x9C is
                        // inflated by Decompress, and a result that itself starts with 0x78 0x9C
                        // is inflated once more. Decompress replaces byReadData, so the returned
                        // array can differ in length from iLength.
                        if (!string.IsNullOrEmpty(m_StrFileFormat) && m_StrFileFormat.Equals(ParserConstants.EDB_EXCHANGE_2010))
                        {
                            if (byReadData != null && byReadData.Length > 2 && byReadData[0] == 0x78 && byReadData[1] == 0x9C)
                            {
                                Decompress(byReadData, out byReadData);

                                if (byReadData != null && byReadData.Length >= 2 && byReadData[0] == 0x78 && byReadData[1] == 0x9C)
                                {
                                    Decompress(byReadData, out byReadData);
                                }
                            }
                        }
                    }
                    else
                        Logger.Error("Offsetlist is null");
                }
                bSucess = true;
            }
            catch (Exception ex)
            {
                Logger.Error("readOLEDataEWFReader::" + lOffset.ToString() + ":" + iLength.ToString() + ":" + FileSizes[0].ToString());
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
            return bSucess;
        }

        /// <summary>
        /// Reads straight from SourceStream, which LoadSourceFile opened, into the caller's
        /// preallocated buffer. The lock on SourceStream keeps setting Position and reading
        /// together. Returns true whenever no exception is thrown, even when zero bytes were read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadFromFile(long lOffset, int iLength, ref byte[] byReadData)
        {
            int v_iRead = 0;
            bool bSucess = false;

            try
            {
                lock (SourceStream)
                {
                    SourceStream.Position = lOffset;
                    v_iRead = SourceStream.Read(byReadData, 0, iLength);

                    if (v_iRead > 0)
                    {
                        // A 2010-format read starting 0x78 0x9C is a compressed page.
                        // ReadCompressedChunk replaces byReadData with its inflated payload, and
                        // if that payload still starts with 0x78 0x9C, Decompress inflates it
                        // again. An empty or null result is only logged.
                        if (!string.IsNullOrEmpty(m_StrFileFormat) && m_StrFileFormat.Equals(ParserConstants.EDB_EXCHANGE_2010) && byReadData != null && byReadData.Length > 2 && byReadData[0] == 0x78 && byReadData[1] == 0x9C)
                        {
                            ReadCompressedChunk(lOffset, iLength, out byReadData);
                            if (byReadData != null && byReadData.Length > 2 && byReadData[0] == 0x78 && byReadData[1] == 0x9C)
                            {
                                Decompress(byReadData, out byReadData);
                            }
                            else if (byReadData == null || byReadData.Length == 0)
                            {
                                Logger.Error("Reading something went Wrong.Offset:" + lOffset.ToString() + "::Len::" + iLength.ToString());
                            }
                        }
                    }
                }
                bSucess = true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
                // Win32 error code 64 reopens the source and repeats the read with a fresh buffer,
                // taking the retry's result; other failures return false.
                if (IsNetworkNameError(ex))
                {
                    Logger.Error("Second try to fix the problem.");
                    LoadSourceFile(this.FilePath);
                    byReadData = null;
                    byReadData = new byte[iLength];
                    bSucess = ReadFromFile(lOffset, iLength, ref byReadData);
                }
                Logger.Error("Reading something went Wrong.");
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
            return bSucess;
        }

        /// <summary>
        /// Reads the page at lOffset again and inflates it when it begins with 0x78 0x9C. For .dbx,
        /// .pst and .ost a separate FileStream is opened, so SourceStream's position is untouched.
        /// Other sources fetch the page through ReadData at the aligned length from
        /// AlignToBlock(iLength, 24, 512). Every stream it opens is closed in the finally block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadCompressedChunk(long lOffset, int iLength, out byte[] byReadData)
        {
            byReadData = null;
            bool bSucess = false;
            byte[] byDecomData = null;

            FileStream v_oFileStream = null;
            BinaryReader v_oReader_1 = null;
            BinaryReader v_oReader_2 = null;
            MemoryStream v_oMemStream_1 = null;
            MemoryStream v_oMemStream_2 = null;
            DeflateStream v_oDeflator = null;
            ushort v_iPayLoadLen = 0;
            long v_lMasterPageLength = 0;
            short v_iSignature;
            byte[] byReadData_1 = null;
            MemoryStream v_oMemStream_3 = null;
            try
            {
                if (!string.IsNullOrEmpty(FilePath) && (FilePath.EndsWith(".dbx", StringComparison.OrdinalIgnoreCase) || FilePath.EndsWith(".pst", StringComparison.OrdinalIgnoreCase) || FilePath.EndsWith(".ost", StringComparison.OrdinalIgnoreCase)))
                {

                    v_oFileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    v_oReader_2 = new BinaryReader(v_oFileStream);
                }
                else
                {
                    v_lMasterPageLength = AlignToBlock(iLength, 24, 512);
                    // For non-file sources this calls back into ReadData, so an .edb page arrives
                    // through ReadSegmentsDecompressed and may already have been inflated there.
                    ReadData(lOffset, (int)v_lMasterPageLength, out byReadData_1);
                    v_oMemStream_2 = new MemoryStream(byReadData_1);
                    v_oReader_2 = new BinaryReader(v_oMemStream_2);
                }
                if (!string.IsNullOrEmpty(FilePath))
                {
                    if (FilePath.EndsWith(".dbx", StringComparison.OrdinalIgnoreCase) || FilePath.EndsWith(".pst", StringComparison.OrdinalIgnoreCase) || FilePath.EndsWith(".ost", StringComparison.OrdinalIgnoreCase))
                        v_oFileStream.Position = lOffset;
                }

                // ReadInt16 is little-endian, so a page starting with bytes 0x78 0x9C reads as
                // 0x9C78.
                v_iSignature = v_oReader_2.ReadInt16();

                if ((v_iSignature & 0xffff) != 0x9C78)
                {
                    // Not compressed: the file path rereads iLength raw bytes at lOffset, and
                    // other sources return the ReadData buffer unchanged.
                    if (v_oFileStream != null)
                    {
                        v_oFileStream.Position = lOffset;
                        byReadData = v_oReader_2.ReadBytes(iLength);

                    }
                    else
                        byReadData = byReadData_1;
                    return true;
                }
                else
                {
                    if (!string.IsNullOrEmpty(FilePath))
                    {
                        if (FilePath.EndsWith(".dbx", StringComparison.OrdinalIgnoreCase) || FilePath.EndsWith(".pst", StringComparison.OrdinalIgnoreCase) || FilePath.EndsWith(".ost", StringComparison.OrdinalIgnoreCase))
                        {
                            v_oFileStream.Position = lOffset;
                            // The compressed file page is read at its aligned length so that the
                            // trailer holding the payload length is included.
                            v_lMasterPageLength = AlignToBlock(iLength, 24, 512);
                            byDecomData = v_oReader_2.ReadBytes((int)v_lMasterPageLength);
                        }
                        else
                        {
                            // Other sources already hold the aligned page in byReadData_1, so it
                            // is reused from position 0.
                            v_oReader_2.BaseStream.Position = 0;
                            byDecomData = byReadData_1;
                        }
                    }
                    else
                    {
                        v_oReader_2.BaseStream.Position = 0;
                        byDecomData = byReadData_1;
                    }

                    // the current offset is just the offset of our block and has to be refreshed depending on 
                    // the position of the byte array of only the page we just read

                    v_oMemStream_1 = new MemoryStream(byDecomData);
                    v_oReader_1 = new BinaryReader(v_oMemStream_1);

                    // The payload length is the ushort stored 6 bytes before the end of the
                    // aligned page; with an aligned length of 4096 it is read from position 4090.
                    v_oReader_1.BaseStream.Position = v_lMasterPageLength - 6;

                    v_iPayLoadLen = v_oReader_1.ReadUInt16();
                    v_oReader_1.BaseStream.Position = 0;

                    // Pages whose bytes 2 and 3 are 0xEC 0x7C or 0xEC 0xBC, whose first byte is
                    // not 0x78 and whose second byte is not 0x9C, are returned as read without
                    // inflating.
                    if (((byDecomData[2] == 0xec && byDecomData[3] == 0x7c) || (byDecomData[2] == 0xec && byDecomData[3] == 0xbc)) && (byDecomData[0] != 0x78 && !(byDecomData[1] == 0x9c)))
                    {
                        byReadData = byDecomData;
                        return true;
                    }

                    v_oMemStream_3 = new MemoryStream(byDecomData);
                    v_oDeflator = new DeflateStream(v_oMemStream_3, CompressionMode.Decompress);
                    v_oDeflator.BaseStream.Position += 2;//Skipping 2 bytes of zlib headers.

                    // The output buffer is sized exactly to the trailer's payload length, and a
                    // single Read fills it from the deflate data after the header.
                    byReadData = new byte[v_iPayLoadLen];
                    v_oDeflator.Read(byReadData, 0, byReadData.Length);

                    bSucess = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure still reports success and hands back the raw page bytes taken so
                // far, or null if none were taken, so callers receive compressed data instead of
                // false.
                bSucess = true;
                byReadData = byDecomData;
                Logger.Error("readOLEData:" + lOffset.ToString() + ":" + iLength.ToString());
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
            finally
            {
                if (v_oFileStream != null)
                    v_oFileStream.Close();

                if (v_oReader_2 != null)
                    v_oReader_2.Close();
                if (v_oReader_1 != null) v_oReader_1.Close();

                if (v_oMemStream_3 != null)
                    v_oMemStream_3.Close();

                if (v_oMemStream_1 != null)
                    v_oMemStream_1.Close();

                if (v_oDeflator != null)
                    v_oDeflator.Close();

                if (v_oMemStream_2 != null)
                    v_oMemStream_2.Close();

                byDecomData = null;

                v_oFileStream = null;
                v_oReader_1 = null;
                v_oReader_2 = null;
                v_oMemStream_1 = null;
                v_oMemStream_2 = null;
                v_oMemStream_3 = null;
                v_oDeflator = null;
            }
            return bSucess;
        }

        /// <summary>
        /// Inflates a zlib page already held in memory. The trailer holds two ushorts: at Length-24
        /// the count of leading bytes that carry the compressed stream (read into
        /// v_iNoOfPagesToSkip), and at Length-6 the decompressed length, reached by skipping 16
        /// bytes after the first. For a 4096-byte page these are positions 4072 and 4090.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Decompress(byte[] byData, out byte[] byDecBytes)
        {
            byDecBytes = null;
            bool bSucess = false;
            byte[] temp = null;

            FileStream v_oFileStream = null;
            BinaryReader v_oReader_1 = null;
            BinaryReader v_oReader_2 = null;
            MemoryStream v_oMemStream_1 = null;
            MemoryStream v_oMemStream_2 = null;
            DeflateStream v_oDeflator = null;
            byte[] byDecomData = null;
            ushort v_iPayLoadLen = 0, v_iNoOfPagesToSkip = 0;
            try
            {
                byDecomData = byData;
                v_oMemStream_2 = new MemoryStream(byDecomData);
                v_oReader_2 = new BinaryReader(v_oMemStream_2);
                v_oReader_2.BaseStream.Position = byData.Length - 24;
                v_iNoOfPagesToSkip = v_oReader_2.ReadUInt16();
                v_oReader_2.BaseStream.Position += 16;
                v_iPayLoadLen = v_oReader_2.ReadUInt16();

                v_oReader_2.BaseStream.Position = 0;

                // Only the first v_iNoOfPagesToSkip bytes are handed to the inflater, so the
                // trailer bytes never reach it.
                temp = v_oReader_2.ReadBytes(v_iNoOfPagesToSkip);

                // The 0xEC 0x7C / 0xEC 0xBC marker test looks at the full input, and a match
                // returns the input unchanged.
                if (((byDecomData[2] == 0xec && byDecomData[3] == 0x7c) || (byDecomData[2] == 0xec && byDecomData[3] == 0xbc)) && (byDecomData[0] != 0x78 && !(byDecomData[1] == 0x9c)))
                {
                    byDecBytes = byDecomData;
                    return true;
                }

                v_oMemStream_1 = new MemoryStream(temp);
                v_oDeflator = new DeflateStream(v_oMemStream_1, CompressionMode.Decompress);
                v_oDeflator.BaseStream.Position += 2;//Skipping 2 bytes of zlib headers.

                byDecBytes = new byte[v_iPayLoadLen];
                v_oDeflator.Read(byDecBytes, 0, byDecBytes.Length);

                bSucess = true;
            }
            catch (Exception ex)
            {
                // Failures, including a null input or one shorter than 24 bytes, still return
                // true, with the truncated compressed bytes as output, or null if they were never
                // taken.
                bSucess = true;
                byDecBytes = temp;
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
            finally
            {
                if (v_oFileStream != null)
                    v_oFileStream.Close();

                if (v_oReader_1 != null) v_oReader_1.Close();
                if (v_oReader_2 != null)
                    v_oReader_2.Close();

                if (v_oMemStream_1 != null)
                    v_oMemStream_1.Close();

                if (v_oMemStream_2 != null)
                    v_oMemStream_2.Close();

                if (v_oDeflator != null)
                    v_oDeflator.Close();

                temp = null;
                byDecomData = null;

                v_oFileStream = null;
                v_oReader_1 = null;
                v_oReader_2 = null;
                v_oMemStream_1 = null;
                v_oMemStream_2 = null;
                v_oDeflator = null;
            }
            return bSucess;
        }

        /// <summary>
        /// Simple Method to get a block of Page from Disk
        /// </summary>
        /// <param name="lOffset"></param>
        /// <param name="lExpOffset"></param>
        /// <param name="memStrm"></param>
        /// <param name="binRead"></param>
        /// <param name="Page"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool getStreamOnBufBoundary(long lOffset, long lExpOffset, out MemoryStream memStrm, out BinaryReader binRead, out byte[] Page)
        {
            memStrm = null;
            binRead = null;
            Page = null;
            bool v_bStatus = false;

            try
            {

                // Reads a page that starts lExpOffset bytes before lOffset: 4096 bytes for
                // EDB_EXCHANGE_2010, 512 otherwise. The stream is left at lExpOffset + 2 inside
                // that page; e.g. lOffset 10000 and lExpOffset 16 read from 9984 and position the
                // stream at 18. The caller owns memStrm and binRead and must close them. A null
                // m_StrFileFormat or a null Page throws, and the method returns false.
                if (m_StrFileFormat.Equals(ParserConstants.EDB_EXCHANGE_2010))
                    ReadData(lOffset - lExpOffset, 4096, out Page);
                else
                    ReadData(lOffset - lExpOffset, 512, out Page);


                memStrm = new MemoryStream(Page);
                binRead = new BinaryReader(memStrm);
                memStrm.Position = lExpOffset + 0x02;

                v_bStatus = true;

            }
            catch (Exception)
            {
                v_bStatus = false;
            }

            return v_bStatus;
        }


        /// <summary>
        /// Opens the source file and prepares it for reading
        /// </summary>
        /// <param name="p_strFilePath">Source file path (Physical path)</param>
        /// <returns>true if the source file was opened, else false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool LoadSourceFile(string p_strFilePath)
        {
            // An empty or null path returns true without opening anything. Otherwise FilePath is
            // set first, since ReadData and ReadCompressedChunk route on it, and any exception
            // clears it and returns false.
            try
            {
                if (!string.IsNullOrEmpty(p_strFilePath))
                {
                    FilePath = p_strFilePath;

                    // get the total amount of bytes in the file
                    FileStream fileTemp = new FileStream(p_strFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    // TotalLength starts as the file's own size; for image sources with known
                    // segment sizes it is replaced below by their sum.
                    TotalLength = fileTemp.Length;
                    fileTemp.Close();
                    fileTemp = null;

                    Logger.Debug("FilePath :: " + m_strSrcFilePath);
                    Logger.Debug("FileFormat :: " + m_StrFileFormat);
                    Logger.Debug("FileSize :: " + TotalLength.ToString());
                    Logger.Info("ASS Loc::" + Assembly.GetEntryAssembly().Location);
                    Logger.Info("Outlook Bitness::" + GetOutlookBitness().ToString());

                    // Machine details are gathered for logging only, and failures there are
                    // ignored so they cannot stop the load.
                    try
                    {
                        ComputerInfo compInf = new ComputerInfo();

                        Logger.Info("OS Info::" + compInf.OSFullName);
                        Logger.Info("Platform Info::" + compInf.OSPlatform);
                        Logger.Info("Total Mem::" + (compInf.TotalPhysicalMemory / 1024 / 1024).ToString());
                    }
                    catch
                    {
                    }

                    // SourceStream and sourceReader stay open for later reads, and ReadFromFile
                    // locks and positions SourceStream directly. Calling this method again, as the
                    // error-64 retries do, assigns new streams to these fields.
                    SourceStream = new FileStream(p_strFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    sourceReader = new BinaryReader(SourceStream);

                    // FilePath equals p_strFilePath here, so the mixed checks test one path. .edb
                    // opens the EWF image readers used by the segment walk, while .econ
                    // (case-sensitive) closes the plain stream and opens a stream reader instead.
                    if (!(p_strFilePath.EndsWith(".ost", StringComparison.OrdinalIgnoreCase) || FilePath.EndsWith(".pst", StringComparison.OrdinalIgnoreCase) || p_strFilePath.EndsWith(".dbx", StringComparison.OrdinalIgnoreCase)))
                    {
                        if (p_strFilePath.EndsWith(".edb", StringComparison.OrdinalIgnoreCase))
                        {
                            OpenEwfImage();
                        }
                        else if (p_strFilePath.EndsWith(".econ"))
                        {
                            if (sourceReader != null)
                                sourceReader.Close();
                            sourceReader = null;
                            if (SourceStream != null)
                                SourceStream.Close();
                            SourceStream = null;

                            OpenDdStreamReader();
                        }

                        // When segment sizes are known, TotalLength becomes their sum; e.g.
                        // segments of 4096 and 1904 bytes give 6000.
                        if (FileSizes != null)
                        {
                            TotalLength = 0;
                            for (int i = 0; i < FileSizes.Count; i++)
                                TotalLength += FileSizes[i];
                        }
                    }
                    Logger.Info("File :: " + p_strFilePath + " opened successfully");
                }

                return true;
            }
            catch (FileNotFoundException ex)
            {
                Logger.Fatal("File Does not exist  " + p_strFilePath + ", Error is: " + ex.Message);
                FilePath = string.Empty;
                return false;
            }
            catch (FieldAccessException ex)
            {
                Logger.Fatal("File Does not exist  " + p_strFilePath + ", Error is: " + ex.Message);
                FilePath = string.Empty;
                return false;
            }
            catch (FileLoadException ex)
            {
                Logger.Fatal("File Does not exist  " + p_strFilePath + ", Error is: " + ex.Message);
                FilePath = string.Empty;
                return false;
            }
            catch (Exception ex)
            {
                Logger.Fatal("File Does not exist  " + p_strFilePath + ", Error is: " + ex.Message);
                FilePath = string.Empty;
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private OUTLOOK_BITNESS GetOutlookBitness()
        {
            // Probes the Outlook keys under HKEY_LOCAL_MACHINE for Office 14.0, 15.0, 16.0 and
            // then 17.0, keeping the first that opens. Its Bitness value, compared
            // case-insensitively, selects x86 or x64. A missing key, a missing value, other text
            // or any exception leaves the default x86. LoadSourceFile logs the result.
            OUTLOOK_BITNESS iBitness = OUTLOOK_BITNESS.x86;
            string szPath = "";
            try
            {
                string r1 = @"SOFTWARE\Microsoft\Office\14.0\Outlook";
                Microsoft.Win32.RegistryKey r = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(r1, false);
                if (r == null)
                {
                    Logger.Debug("14.0 not found");
                    r1 = @"SOFTWARE\Microsoft\Office\15.0\Outlook";
                    r = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(r1, false);
                    if (r == null)
                    {
                        Logger.Debug("15.0 not found");
                        r1 = @"SOFTWARE\Microsoft\Office\16.0\Outlook";
                        r = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(r1, false);
                        if (r == null)
                        {
                            Logger.Debug("16.0 not found");
                            r1 = @"SOFTWARE\Microsoft\Office\17.0\Outlook";
                            r = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(r1, false);
                        }
                    }
                }
                if (r != null)
                {
                    string[] subName = r.GetValueNames();
                    if (subName != null && subName.Contains("Bitness"))
                    {
                        szPath = (String)r.GetValue("Bitness");
                        switch (szPath.ToLower())
                        {
                            case "x86":
                                iBitness = OUTLOOK_BITNESS.x86;
                                break;
                            case "x64":
                                iBitness = OUTLOOK_BITNESS.x64;
                                break;
                        }
                    }
                }

                else
                    Logger.Debug("Required key not found");
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
            return iBitness;
        }

        #endregion
    }

}

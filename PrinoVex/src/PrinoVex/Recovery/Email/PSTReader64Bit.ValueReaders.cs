/*
 * Turns raw property values of a 64-bit PST index into strings or byte arrays. Each reader first
 * passes the record to ResolveValueLocation. It then either copies bytes from the data block that
 * record.Format selects in index.DataBlocks, starting at offset record.Length, or falls back to
 * the bytes held in record.Tag. Every reader returns its result through a ref parameter and
 * catches all exceptions, so a bad record gives an empty or default value instead of an error.
 * ReadMultiValueString builds on ReadByteArray: it splits a counted offset table into separate
 * strings and joins them.
 */
namespace PrinoVex.Recovery.Email
{
    using System;
    using System.Collections;
    using System.Data;
    using System.IO;
    using System.Text;
    using System.Linq;
    using System.Runtime.InteropServices;

    using Pst.Index;
    using Cryptography.Loader;


    public partial class PSTReader64Bit : PSTReaderManager
    {
        /// <summary>
        /// Reads eight bytes at offset record.Length of the selected block with BitConverter and
        /// writes their unsigned decimal form. When a Tag is set or the bounds check fails, temp
        /// stays 0 and the result is "0". If an exception is thrown, the error is logged and value
        /// keeps whatever the caller passed in.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReadUInt64AsString(ref PstFileIndex index, ref PstFileIndex.RecordLayout record, ref string value)
        {
            try
            {
                UInt64 temp = 0;
                // The record is passed by ref, so every check below reads its fields as they stand
                // after ResolveValueLocation returns.
                ResolveValueLocation(ref index, ref record);
                // The offset plus 8 must be strictly below the block length; in a 16-byte block,
                // offsets 0 through 7 pass and offset 8 does not.
                if (record.Tag == null && record.Format >= 0 && record.Format < index.DataBlocks.Count &&
                    record.Length >= 0 && (record.Length + 8) < ((byte[])index.DataBlocks[(int)record.Format]).Length)
                    temp = BitConverter.ToUInt64((byte[])index.DataBlocks[(int)record.Format], (int)record.Length);
                value = temp.ToString();
            }
            catch (Exception exc)
            {
                PSTReaderManager.Logger.Fatal(exc.Message);
                PSTReaderManager.Logger.Fatal(exc.StackTrace);
            }
        }

        /// <summary>
        /// Takes record.Alignment bytes from offset record.Length of the selected block, or the
        /// record.Tag bytes when a Tag is set. It converts them from the encoding named by a
        /// decoded resource string into UTF-8 and then decodes that. With neither source, the empty
        /// array turns into an empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReadAnsiString(ref PstFileIndex index, ref PstFileIndex.RecordLayout record, ref string value)
        {
            try
            {
                // Cleared first, so an exception anywhere below leaves an empty string instead of
                // the caller's old value.
                value = string.Empty;
                byte[] arrayValue = new byte[0];
                ResolveValueLocation(ref index, ref record);
                if (record.Tag == null && record.Format >= 0 && record.Format < index.DataBlocks.Count &&
                    record.Length >= 0 && record.Alignment > 0 && (record.Length + record.Alignment) < ((byte[])index.DataBlocks[(int)record.Format]).Length)
                {
                    arrayValue = new byte[record.Alignment];
                    Array.Copy((byte[])index.DataBlocks[(int)record.Format], (int)record.Length, arrayValue, 0, record.Alignment);
                }
                else if (record.Tag != null)
                {
                    arrayValue = (byte[])record.Tag;
                }
                arrayValue = Encoding.Convert(Encoding.GetEncoding(CryptoLoader.DecodeResourceString(476)), Encoding.UTF8, arrayValue);
                value = Encoding.UTF8.GetString(arrayValue);
            }
            catch (Exception exc)
            {
                PSTReaderManager.Logger.Fatal(exc.Message);
                PSTReaderManager.Logger.Fatal(exc.StackTrace);
            }
        }

        /// <summary>
        /// Decodes UTF-16 text of record.Alignment bytes, taken either from the block at offset
        /// record.Length or from the start of record.Tag; for example, an Alignment of 10 yields
        /// five UTF-16 code units.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReadUnicodeString(ref PstFileIndex index, ref PstFileIndex.RecordLayout record, ref string value)
        {
            try
            {
                value = string.Empty;
                ResolveValueLocation(ref index, ref record);
                if (record.Tag == null && record.Format >= 0 && record.Format < index.DataBlocks.Count &&
                    record.Length >= 0 && record.Alignment > 0 && (record.Length + record.Alignment) < ((byte[])index.DataBlocks[(int)record.Format]).Length)
                    value = Encoding.Unicode.GetString((byte[])index.DataBlocks[(int)record.Format], (int)record.Length, record.Alignment);
                else if (record.Tag != null)
                {
                    // On the Tag path, Alignment is the byte count with no check against the Tag's
                    // length; a larger count makes GetString throw, and the catch then leaves the
                    // empty string.
                    value = Encoding.Unicode.GetString((byte[])record.Tag, 0, record.Alignment);
                }
            }
            catch (Exception exc)
            {
                PSTReaderManager.Logger.Fatal(exc.Message);
                PSTReaderManager.Logger.Fatal(exc.StackTrace);
            }
        }

        /// <summary>
        /// Reads a signed 64-bit FILETIME tick count and formats it as local time, using the
        /// current culture's default DateTime format.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReadFileTimeAsString(ref PstFileIndex index, ref PstFileIndex.RecordLayout record, ref string value)
        {
            try
            {
                Int64 temp = 0;
                ResolveValueLocation(ref index, ref record);
                if (record.Tag == null && record.Format >= 0 && record.Format < index.DataBlocks.Count &&
                    record.Length >= 0 && (record.Length + 8) < ((byte[])index.DataBlocks[(int)record.Format]).Length)
                {
                    temp = BitConverter.ToInt64((byte[])index.DataBlocks[(int)record.Format], (int)record.Length);
                }
                // When no block value was read, temp is 0 and the FILETIME epoch itself is
                // formatted. A negative or out-of-range count makes FromFileTime throw; the empty
                // catch then leaves value exactly as passed in, without logging.
                DateTime dtTemp = DateTime.FromFileTime(temp);
                value = dtTemp.ToString();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Copies 16 bytes from offset record.Length of the selected block into a Guid and returns
        /// its hyphenated text. Unlike the string readers, it ignores record.Tag, so a value held
        /// only in a Tag gives the empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReadGuidAsString(ref PstFileIndex index, ref PstFileIndex.RecordLayout record, ref string value)
        {
            try
            {
                Guid id;
                byte[] b = new byte[16];
                value = string.Empty;
                ResolveValueLocation(ref index, ref record);
                if (record.Tag == null && record.Format >= 0 && record.Format < index.DataBlocks.Count && record.Length >= 0)
                {
                    if ((record.Length + 16) < ((byte[])index.DataBlocks[(int)record.Format]).Length)
                    {
                        Array.Copy((byte[])index.DataBlocks[(int)record.Format], (int)record.Length, b, 0, 16);
                        // The Guid byte-array constructor reads the first three fields
                        // little-endian, so the text differs from the raw byte order in the first
                        // eight bytes.
                        id = new Guid(b);
                        value = id.ToString();
                    }
                }
            }
            catch (Exception exc)
            {
                PSTReaderManager.Logger.Fatal(exc.Message);
                PSTReaderManager.Logger.Fatal(exc.StackTrace);
            }
        }


        /// <summary>
        /// Returns a copy of record.Alignment bytes from the selected block, or the Tag array
        /// itself when a Tag is set, since the cast does not copy. When neither applies, it returns
        /// an empty array.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReadByteArray(ref PstFileIndex index, ref PstFileIndex.RecordLayout record, ref byte[] b)
        {
            try
            {
                // Assigned first, so failure paths and a Tag that is not a byte array still leave
                // a non-null empty array for callers such as ReadMultiValueString.
                b = new byte[0];
                ResolveValueLocation(ref index, ref record);
                if (record.Tag == null && record.Format >= 0 && record.Format < index.DataBlocks.Count &&
                    record.Length >= 0 && record.Alignment > 0 && (record.Length + record.Alignment) < ((byte[])index.DataBlocks[(int)record.Format]).Length)
                {
                    b = new byte[record.Alignment];
                    Array.Copy((byte[])index.DataBlocks[(int)record.Format], (int)record.Length, b, 0, record.Alignment);
                }
                else if (record.Tag != null)
                {
                    b = (byte[])record.Tag;
                }
            }
            catch (Exception exc)
            {
                PSTReaderManager.Logger.Fatal(exc.Message);
                PSTReaderManager.Logger.Fatal(exc.StackTrace);
            }
        }

        /// <summary>
        /// Handles four record.Depth codes: two are read as lists of strings and two are returned
        /// as a hex dump. Any other code returns the empty string at once.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReadMultiValueString(ref PstFileIndex index, ref PstFileIndex.RecordLayout record, ref string sMultiStr)
        {
            try
            {
                // Cleared first, so every early return and any caught exception yield an empty
                // string.
                sMultiStr = string.Empty;
                if ((record.Depth != 0x101E) && (record.Depth != 0x101F) && (record.Depth != 0x1102) && (record.Depth != 0x1003))
                    return;

                byte[] byteMultiValue = null;
                System.IO.MemoryStream sMStream = null;
                System.IO.BinaryReader sBreader = null;
                System.Collections.ArrayList offSetArray = null;
                int nNoOfEle = 0, nStartOffSet = 0, nEndOffSet = 0;
                int nLastOffSet = 0, nModLoopCnt = 0;
                string sTempValue = string.Empty;
                System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

                // The raw value must hold at least the four-byte element count.
                ReadByteArray(ref index, ref record, ref byteMultiValue);
                if ((byteMultiValue == null) || (byteMultiValue.Length < 4))
                    return;

                if ((record.Depth == 0x1102) || (record.Depth == 0x1003))
                {
                    // For these two codes, BitConverter.ToString renders the whole array, and the
                    // text named by a decoded resource string is removed from the result.
                    sMultiStr = (byteMultiValue != null ? System.BitConverter.ToString(byteMultiValue).Replace(CryptoLoader.DecodeResourceString(3314), "") : "");
                    return;
                }

                sMStream = new System.IO.MemoryStream(byteMultiValue);
                sBreader = new System.IO.BinaryReader(sMStream);

                // The buffer starts with an Int32 element count, followed by one Int32 start
                // offset per element, and the data must begin after this header. With 2 elements
                // the header is 4 + 2*4 = 12 bytes, so a buffer of 12 bytes or fewer returns
                // empty.
                nNoOfEle = (int)sBreader.ReadInt32();
                if ((nNoOfEle * 4 + 4) >= byteMultiValue.Length)
                    return;

                offSetArray = new System.Collections.ArrayList();

                // Keeps only offsets that are positive, inside the buffer and strictly greater
                // than the previously accepted one; the first offset needs only the range check.
                for (int nCountOffSet = 0; nCountOffSet < nNoOfEle; nCountOffSet++)
                {
                    nStartOffSet = (int)sBreader.ReadInt32();
                    if ((nStartOffSet > 0) && (nStartOffSet < byteMultiValue.Length) && ((nStartOffSet > nModLoopCnt) || (nCountOffSet == 0)))
                    {
                        offSetArray.Add(nStartOffSet);
                        nModLoopCnt = nStartOffSet;
                        
                    }
                }
                // Any rejected offset, or a negative count that skipped the loop, makes the counts
                // differ, so the whole value is dropped instead of being partly decoded.
                if (nNoOfEle != offSetArray.Count)
                    return;

                // Each element runs from its own offset to the next one, and the last runs to the
                // buffer end. For example, a 26-byte buffer with offsets 12 and 18 gives elements
                // of 6 bytes (12..17) and 8 bytes (18..25).
                for (int nLoopCount = 0; nLoopCount < offSetArray.Count; nLoopCount++)
                {
                    nStartOffSet = (int)offSetArray[nLoopCount];
                    if (nLoopCount == (offSetArray.Count - 1))
                        nEndOffSet = (int)(byteMultiValue.Length - (int)offSetArray[nLoopCount]);
                    else
                        nEndOffSet = (int)((int)offSetArray[nLoopCount + 1] - (int)offSetArray[nLoopCount]);

                    // One code converts bytes from the resource-named encoding to UTF-8, as
                    // ReadAnsiString does; the other decodes UTF-16 directly.
                    if (record.Depth == 0x101E)
                    {
                        byte[] byteTemp = new byte[nEndOffSet];
                        Array.Copy(byteMultiValue, nStartOffSet, byteTemp, 0, nEndOffSet);
                        byteTemp = Encoding.Convert(Encoding.GetEncoding(CryptoLoader.DecodeResourceString(476)), Encoding.UTF8, byteTemp);
                        sTempValue = Encoding.UTF8.GetString(byteTemp);
                    }
                    else if (record.Depth == 0x101F)
                    {
                        sTempValue = Encoding.Unicode.GetString(byteMultiValue, nStartOffSet, nEndOffSet);
                    }
                    // Empty elements are skipped, so a separator, taken from a decoded resource
                    // string, goes only between non-empty elements.
                    if (!string.IsNullOrEmpty(sTempValue))
                    {
                        if (strBuilder.ToString() == string.Empty)
                            strBuilder.Append(sTempValue);
                        else
                        {
                        
                            strBuilder.Append(CryptoLoader.DecodeResourceString(13592));
                            strBuilder.Append(sTempValue);
                          
                        }
                    }
                }

                sMultiStr = strBuilder.ToString();
            }

            catch (Exception exc)
            {
                PSTReaderManager.Logger.Fatal(exc.Message);
                PSTReaderManager.Logger.Fatal(exc.StackTrace);
            }
        }
    }
}

/*
 * Reads one property value from a PST index into a string or byte array, choosing where its bytes
 * come from via a RecordLayout. Each reader first calls ResolveValueLocation on the layout. It
 * then takes Length bytes from the start of the data block indexed by Format, counting Alignment
 * bytes, or takes the bytes held in Tag. The multi-value reader builds on ReadBytes and splits the
 * result by an offset table. Every reader except ReadFileTime logs exceptions through Logger. None
 * of them rethrows, so callers get an empty or partial value on failure.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using System.IO;
using Microsoft.Win32;
using log4net;
using Pst.Index;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Implementation of PSTReader Manager for Outlook 2013
    /// </summary>
    public partial class PSTReader2013 : PSTReaderManager
    {
        /// <summary>
        /// Extracts Multiuni coded string from Outlook filess
        /// </summary>
        /// <param name="o">Outlook object</param>
        /// <param name="s">Blockpath</param>
        /// <param name="z">Extracted string</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadAnsiString(ref Pst.Index.PstFileIndex o, ref Pst.Index.PstFileIndex.RecordLayout s, ref string z)
        {
            try
            {
                // The result is cleared first, so an exception in any later step leaves an empty
                // string rather than the caller's old value.
                z = string.Empty;
                byte[] arr = new byte[0];
                // ResolveValueLocation runs before any check because the tests below read the
                // layout's fields after this call.
                ResolveValueLocation(ref o, ref s);
                // The copy requires Length + Alignment to fit within the block size. When Tag is
                // set, the bytes are taken from Tag instead of the block.
                if (s.Tag == null && s.Format >= 0 && s.Format < o.DataBlocks.Count && s.Length >= 0 && s.Alignment > 0 && (s.Length + s.Alignment) <= ((byte[])o.DataBlocks[(int)s.Format]).Length)
                {
                    arr = new byte[s.Alignment];
                    Array.Copy(((byte[])o.DataBlocks[(int)s.Format]), (int)s.Length, arr, 0, s.Alignment);
                }
                else if (s.Tag != null)
                {
                    arr = (byte[])s.Tag;
                }
                // If the decoded encoding name is not recognised, GetEncoding throws; the catch
                // logs it and z stays empty.
                arr = Encoding.Convert(Encoding.GetEncoding(Cryptography.Loader.CryptoLoader.DecodeResourceString(476)), Encoding.UTF8, arr);
                z = Encoding.UTF8.GetString(arr);
            }
            catch (Exception e) { Logger.Fatal(e.Message); Logger.Fatal(e.StackTrace); }
        }
        /// <summary>
        /// Extracts unicode string from Outlook file
        /// </summary>
        /// <param name="o">Outlook Syncro object</param>
        /// <param name="s">Block path</param>
        /// <param name="z">Extracted string</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadUnicodeString(ref Pst.Index.PstFileIndex o, ref Pst.Index.PstFileIndex.RecordLayout s, ref string z)
        {
            try
            {
                z = string.Empty;
                ResolveValueLocation(ref o, ref s);
                // The Length + Alignment bound keeps GetString inside the block; for example,
                // Length 10 and Alignment 6 need a block of at least 16 bytes.
                if (s.Tag == null && s.Format >= 0 && s.Format < o.DataBlocks.Count && s.Length >= 0 && s.Alignment > 0 && (s.Length + s.Alignment) <= ((byte[])o.DataBlocks[(int)s.Format]).Length)
                    z = Encoding.Unicode.GetString((byte[])o.DataBlocks[(int)s.Format], (int)s.Length, s.Alignment);
                else if (s.Tag != null)
                {
                    // From Tag, Alignment bytes are read from offset 0, so Tag must hold at least
                    // Alignment bytes or GetString throws.
                    z = Encoding.Unicode.GetString((byte[])s.Tag, 0, s.Alignment);
                }
            }
            catch (Exception e) { Logger.Fatal(e.Message); Logger.Fatal(e.StackTrace); }
        }
        /// <summary>
        /// Extracts File Time propery
        /// </summary>
        /// <param name="o">Outlook Syncro object</param>
        /// <param name="s">Block path</param>
        /// <param name="z">Extracted string</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadFileTime(ref Pst.Index.PstFileIndex o, ref Pst.Index.PstFileIndex.RecordLayout s, ref string z)
        {
            // Unlike the other readers, this one does not clear z and swallows exceptions without
            // logging, so on failure z keeps whatever the caller passed in.
            try
            {
                long input = 0;
                ResolveValueLocation(ref o, ref s);
                // Only the block is read here and Tag is ignored; when the bounds test fails,
                // input stays 0.
                if (s.Tag == null && s.Format >= 0 && s.Format < o.DataBlocks.Count && s.Length >= 0 && (s.Length + 8) < ((byte[])o.DataBlocks[(int)s.Format]).Length)
                {
                    input = BitConverter.ToInt64(((byte[])o.DataBlocks[(int)s.Format]), (int)s.Length);
                }
                // With input 0, this formats the start of the Windows file-time scale in local
                // time instead of returning an empty string; negative values make FromFileTime
                // throw.
                DateTime t1 = DateTime.FromFileTime(input);
                z = t1.ToString();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Extracts guid of Item in Outlook file
        /// </summary>
        /// <param name="o">Outlook Syncro object</param>
        /// <param name="s">Block path</param>
        /// <param name="z">Extracted string</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadGuid(ref Pst.Index.PstFileIndex o, ref Pst.Index.PstFileIndex.RecordLayout s, ref string z)
        {
            try
            {
                Guid guid;
                // The Guid(byte[]) constructor needs exactly 16 bytes, which this buffer always
                // has.
                byte[] arr = new byte[16];
                z = string.Empty;
                ResolveValueLocation(ref o, ref s);
                // A GUID is read from a block, or from Tag when the value is held there.
                if (s.Tag == null && s.Format >= 0 && s.Format < o.DataBlocks.Count && s.Length >= 0 && (s.Length + 16) <= ((byte[])o.DataBlocks[(int)s.Format]).Length)
                {
                    Array.Copy(((byte[])o.DataBlocks[(int)s.Format]), (int)s.Length, arr, 0, 16);
                    guid = new Guid(arr);
                    z = guid.ToString();
                }
                else if (s.Tag != null)
                {
                    // A Tag shorter than 16 bytes makes Array.Copy throw; the catch logs it and z
                    // stays empty.
                    Array.Copy((byte[])s.Tag, 0, arr, 0, 16);
                    guid = new Guid(arr);
                    z = guid.ToString();
                }

            }
            catch (Exception e) { Logger.Fatal(e.Message); Logger.Fatal(e.StackTrace); }
        }
        /// <summary>
        /// Extracts Binary data from Outlook file
        /// </summary>
        /// <param name="o">Outlook Syncro object</param>
        /// <param name="s">Block path</param>
        /// <param name="z">Extracted data</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadBytes(ref Pst.Index.PstFileIndex o, ref Pst.Index.PstFileIndex.RecordLayout s, ref byte[] z)
        {
            try
            {
                // A non-null empty array is the fallback, so callers such as ReadMultiValueString
                // can test Length without a null check when nothing matches.
                z = new byte[0];
                ResolveValueLocation(ref o, ref s);
                if (s.Tag == null && s.Format >= 0 && s.Format < o.DataBlocks.Count && s.Length >= 0 && s.Alignment > 0 && (s.Length + s.Alignment) <= ((byte[])o.DataBlocks[(int)s.Format]).Length)
                {
                    z = new byte[s.Alignment];
                    Array.Copy(((byte[])o.DataBlocks[(int)s.Format]), (int)s.Length, z, 0, s.Alignment);
                }
                else if (s.Tag != null)
                {
                    // This is a cast, not a copy, so the returned array is the same object as Tag
                    // and changes to it affect the layout.
                    z = (byte[])s.Tag;
                }
            }
            catch (Exception e) { Logger.Fatal(e.Message); Logger.Fatal(e.StackTrace); }
        }
        /// <summary>
        /// Extracts Multivalued string based on type(Binary/Unicode/Multiuni)
        /// </summary>
        /// <param name="o">Outlook Syncro object</param>
        /// <param name="s">Block path</param>
        /// <param name="z">Extracted string</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadMultiValueString(ref Pst.Index.PstFileIndex o, ref Pst.Index.PstFileIndex.RecordLayout s, ref string z)
        {
            try
            {
                z = string.Empty;
                // Only four Depth values are handled. Two of them are returned as hex text. The
                // other two are lists of strings, decoded with either the resource-named encoding
                // or UTF-16.
                if ((s.Depth != 4126) && (s.Depth != 4127) && (s.Depth != 4354) && (s.Depth != 4099))
                    return;
                byte[] x = null;
                MemoryStream blockStream = null;
                BinaryReader blockReader = null;
                ArrayList arrli = null;
                int NUMBLOCKS = 0;
                int offset = 0;
                int pos = 0;
                int len = 0;
                int lastval = 0;
                string sTempString = string.Empty;
                StringBuilder recursiveDataString = new StringBuilder();

                ReadBytes(ref o, ref s, ref x);
                // At least four bytes are needed to read the leading entry count.
                if ((x == null) || (x.Length < 4))
                    return;
                if (s.Depth == 4354 || s.Depth == 4099) // Binary
                {
                    // BitConverter.ToString yields uppercase hex pairs joined by dashes, for
                    // example "0A-1B"; the decoded resource string is then removed from that text.
                    z = x != null ? BitConverter.ToString(x).Replace(Cryptography.Loader.CryptoLoader.DecodeResourceString(3314), "") : "";
                    return;
                }
                blockStream = new MemoryStream(x);
                blockReader = new BinaryReader(blockStream);
                NUMBLOCKS = blockReader.ReadInt32();
                // The header is a 4-byte count plus 4 bytes per offset, and there must be data
                // after it. For example, a count of 2 needs a 12-byte header, so x needs at least
                // 13 bytes.
                if (NUMBLOCKS * 4 + 4 >= x.Length)
                    return;

                arrli = new ArrayList();
                for (int i = 0; i < NUMBLOCKS; i++)
                {
                    offset = blockReader.ReadInt32();
                    // Offsets must be positive, inside x and strictly increasing. A rejected one
                    // is skipped, so the count check below then fails.
                    if (offset > 0 && offset < x.Length && (offset > lastval || i == 0))
                    {
                        arrli.Add(offset);
                        lastval = offset;
                    }
                }
                // Any mismatch between the declared count and the accepted offsets abandons the
                // whole value and leaves z empty.
                if (NUMBLOCKS != arrli.Count)
                    return;

                for (int i = 0; i < arrli.Count; i++)
                {
                    pos = (int)arrli[i];
                    // Each string runs to the next offset, and the last runs to the end of x. For
                    // example, with x 20 bytes long and offsets 12 and 16, each segment is 4
                    // bytes, which is two UTF-16 characters.
                    if (i == arrli.Count - 1)
                        len = x.Length - (int)arrli[i];
                    else
                        len = (int)arrli[i + 1] - (int)arrli[i];
                    if (s.Depth == 4126)
                    {
                        byte[] tmparr = new byte[len];
                        Array.Copy(x, pos, tmparr, 0, len);
                        sTempString = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding(Cryptography.Loader.CryptoLoader.DecodeResourceString(476)), Encoding.UTF8, tmparr));
                    }
                    else if (s.Depth == 4127)
                    {
                        sTempString = Encoding.Unicode.GetString(x, pos, len);
                    }
                    // Empty segments are dropped, so the separator appears only between non-empty
                    // strings.
                    if (!string.IsNullOrEmpty(sTempString))
                    {
                        // Testing for the first string by converting the builder to a string
                        // builds a copy on each pass; tracking a flag gives the same output.
                        if (recursiveDataString.ToString() == string.Empty)
                            recursiveDataString.Append(sTempString);
                        else
                        {
                            recursiveDataString.Append(Cryptography.Loader.CryptoLoader.DecodeResourceString(13592));
                            recursiveDataString.Append(sTempString);
                        }
                    }
                }
                z = recursiveDataString.ToString();
            }
            catch (Exception e) { Logger.Fatal(e.Message); Logger.Fatal(e.StackTrace); }
        }
    }
}

/*
 * Decodes single property values from a PST index record into strings or raw bytes. Each reader
 * first calls ResolveItemLocation to fill in the record layout. It then copies s.Alignment bytes
 * from offset s.Length of the data block chosen by s.Format, or uses the byte array in s.Tag when
 * that is set. When the bounds checks fail, the output keeps its empty default. GetMV builds on
 * ReadBytes to turn multi-valued properties into one semicolon-separated string.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Pst.Index;


namespace PrinoVex.Recovery.Email
{
    // ******************************************* PST FILE READER CLASSES ***********************


    public partial class PSTReader32Bit : PSTReaderManager
    {
        /// <summary>
        /// Property type codes that GetMV compares against s.Depth to decide whether and how to
        /// split a multi-valued buffer.
        /// </summary>
        private const int PropertyTypeMultiString = 0x101E;
        private const int PropertyTypeMultiStringU = 0x101F;
        private const int PropertyTypeMultiBinary = 0x1102;
        private const int PropertyTypeMultiInteger = 0x1003;

        #region PRIVATE METHODS


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadEncodedString(ref PstFileIndex o, ref PstFileIndex.RecordLayout s, ref string z)
        {
            z = string.Empty;
            byte[] f = new byte[0];
            ResolveItemLocation(ref o, ref s);

            // The inline copy needs a valid block index, a non-negative offset, a positive length
            // and a range ending strictly before the block's end. Otherwise the value is taken
            // from s.Tag, and with no Tag the empty array stays.
            if (s.Tag == null && s.Format >= 0 && s.Format < o.DataBlocks.Count && s.Length >= 0 && s.Alignment > 0 && s.Length + s.Alignment < ((byte[])o.DataBlocks[(int)s.Format]).Length)
            {
                f = new byte[s.Alignment];
                Array.Copy((byte[])o.DataBlocks[(int)s.Format], (int)s.Length, f, 0, s.Alignment);
            }
            else if (s.Tag != null)
            {
                f = (byte[])s.Tag;
            }
            // The raw bytes go through code page 28591 into UTF-8 and are then decoded as UTF-8
            // text. An empty array gives an empty string.
            f = Encoding.Convert(Encoding.GetEncoding(28591), Encoding.UTF8, f);
            var l = Encoding.UTF8.GetString(f);
            z = l;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadUnicodeString(ref PstFileIndex o, ref PstFileIndex.RecordLayout s, ref string z)
        {
            z = string.Empty;
            ResolveItemLocation(ref o, ref s);

            // This uses the same bounds rule as ReadEncodedString, but the bytes are decoded
            // directly as UTF-16 little-endian.
            if (s.Tag == null && s.Format >= 0 && s.Format < o.DataBlocks.Count && s.Length >= 0 && s.Alignment > 0 && s.Length + s.Alignment < ((byte[])o.DataBlocks[(int)s.Format]).Length)
                z = Encoding.Unicode.GetString((byte[])o.DataBlocks[(int)s.Format], (int)s.Length, s.Alignment);
            else if (s.Tag != null)
            {
                // The Tag path reads s.Alignment bytes from the start of the Tag array, so the Tag
                // must hold at least that many bytes.
                z = Encoding.Unicode.GetString((byte[])s.Tag, 0, s.Alignment);
            }

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetDateTimeValue(ref PstFileIndex o, ref PstFileIndex.RecordLayout s, ref string z)
        {


            long l = 0;

            ResolveItemLocation(ref o, ref s);

            // A FILETIME is 8 bytes, so the read needs s.Length + 8 to fall inside the block.
            // There is no Tag fallback here.
            if (s.Tag == null && s.Format >= 0 && s.Format < o.DataBlocks.Count && s.Length >= 0 && s.Length + 8 < ((byte[])o.DataBlocks[(int)s.Format]).Length)
            {
                l = BitConverter.ToInt64((byte[])o.DataBlocks[(int)s.Format], (int)s.Length);
            }

            // When the bounds check fails, l stays 0, which yields the file-time epoch converted
            // to local time rather than an empty string.
            var d = DateTime.FromFileTime(l);

            z = d.ToString();

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadGuid(ref PstFileIndex o, ref PstFileIndex.RecordLayout s, ref string z)
        {
            var b = new byte[16];
            z = string.Empty;
            Guid x;

            ResolveItemLocation(ref o, ref s);

            // The GUID is read only from the data block, never from s.Tag. Out-of-range input
            // leaves z empty.
            if (s.Tag == null && s.Format >= 0 && s.Format < o.DataBlocks.Count && s.Length >= 0 && s.Length + 16 < ((byte[])o.DataBlocks[(int)s.Format]).Length)
            {
                Array.Copy((byte[])o.DataBlocks[(int)s.Format], (int)s.Length, b, 0, 16);
                x = new Guid(b);
                z = x.ToString();
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadBytes(ref PstFileIndex o, ref PstFileIndex.RecordLayout s, ref byte[] z)
        {
            // Callers can rely on a non-null array. It stays empty when neither the block range
            // nor the Tag applies.
            z = new byte[0];

            ResolveItemLocation(ref o, ref s);

            if (s.Tag == null && s.Format >= 0 && s.Format < o.DataBlocks.Count && s.Length >= 0 && s.Alignment > 0 && s.Length + s.Alignment < ((byte[])o.DataBlocks[(int)s.Format]).Length)
            {
                z = new byte[s.Alignment];
                Array.Copy((byte[])o.DataBlocks[(int)s.Format], (int)s.Length, z, 0, s.Alignment);
            }
            else if (s.Tag != null)
            {
                z = (byte[])s.Tag;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        private void GetMV(ref PstFileIndex o, ref PstFileIndex.RecordLayout s, ref string z)
        {

            z = string.Empty;
            // Only the four multi-valued types are handled. Any other type returns an empty
            // string.
            if (s.Depth != PropertyTypeMultiString && s.Depth != PropertyTypeMultiStringU && s.Depth != PropertyTypeMultiBinary && s.Depth != PropertyTypeMultiInteger)
                return;


            byte[] v = null;
            MemoryStream x = null;
            BinaryReader w = null;
            ArrayList y = null;
            int u = 0;
            int t = 0;
            int r = 0;
            int q = 0;
            int p = 0;
            string e = string.Empty;
            var n = new StringBuilder();

            try
            {
                ReadBytes(ref o, ref s, ref v);
                if (v == null || v.Length < 4)
                    return;
                if (s.Depth == PropertyTypeMultiBinary || s.Depth == PropertyTypeMultiInteger)
                {
                    // Binary and integer multi-values are not split. The whole buffer becomes
                    // uppercase hex without separators, so bytes 01 AB give "01AB".
                    z = v != null ? BitConverter.ToString(v).Replace("-", "") : "";
                    return;
                }
                x = new MemoryStream(v);
                w = new BinaryReader(x);
                // The buffer starts with a 32-bit value count, followed by that many 32-bit
                // offsets. The header must end before the buffer does.
                u = w.ReadInt32();
                if (!(u * 4 + 4 < v.Length))
                    return;
                y = new ArrayList();
                for (var i = 0; i < u; i++)
                {
                    t = w.ReadInt32();
                    // An offset is kept only if it is positive, lies inside the buffer and is
                    // larger than the previous one. Offsets must strictly increase.
                    if (t > 0 && t < v.Length && (t > p || i == 0))
                    {
                        y.Add(t);
                        p = t;
                    }
                }
                // If any offset was rejected, the counts differ and the result stays empty instead
                // of being decoded from a partial offset list.
                if (u != y.Count)
                    return;
                for (var i = 0; i < y.Count; i++)
                {
                    r = (int)y[i];
                    // Each value runs up to the next offset, and the last runs to the buffer's
                    // end. For a 20-byte buffer with count 2 and offsets 12 and 16, both values
                    // are 4 bytes long.
                    if (i == y.Count - 1)
                        q = v.Length - (int)y[i];
                    else
                        q = (int)y[i + 1] - (int)y[i];
                    if (s.Depth == PropertyTypeMultiString)
                    {
                        byte[] j = new byte[q];
                        Array.Copy(v, r, j, 0, q);
                        e = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding(28591), Encoding.UTF8, j));
                    }
                    else if (s.Depth == PropertyTypeMultiStringU)
                    {
                        e = Encoding.Unicode.GetString(v, r, q);
                    }
                    // Empty values are dropped, and the others are joined with "; ".
                    if (!string.IsNullOrEmpty(e))
                    {
                        if (n.ToString() == string.Empty)
                            n.Append(e);
                        else
                        {
                            n.Append("; ");
                            n.Append(e);
                        }
                    }
                }
                z = n.ToString();
            }
            catch (Exception exc)
            {
                // Any exception is logged, and z keeps its empty value unless the hex branch
                // already set it.
                Logger.Fatal(exc.Message);
                Logger.Fatal(exc.StackTrace);
            }
        }
        #endregion


    }





}

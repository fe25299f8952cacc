/*
 * Builds the shared state of a recovered mail item from row data and unpacks stored message text.
 * Derived classes call readAttachments and readRecipients with DataTables. Each row becomes an
 * Attachment or a DistListEntry in the protected ArrayLists, and the lists are exposed through
 * properties. TryDecompress is a static helper that reads a 16-byte header and returns the body as
 * a UTF-8 string. It handles two header magic values: one for a compressed body and one for a body
 * stored as-is.
 */
using System;
using System.IO;
using System.Text;

using System.Collections;
using System.Data;
using TORTEZA.SysMessagingItems;

namespace PrinoVex.Recovery.Email
{
    [Serializable]
    public abstract class GenericMessageItem
    {
        #region Members
        protected long m_msgID;
        protected DataTable m_msgAttachments;
        protected DataTable m_msgRecipients;
        protected String m_IPMClass;
        protected Boolean m_IsDeleted;
        /// <summary>
        /// Created lazily by readAttachments and only appended to, so repeated calls accumulate
        /// attachments rather than replacing them.
        /// </summary>
        protected System.Collections.ArrayList m_Attachments;
        /// <summary>
        /// Replaced with a fresh list on every readRecipients call that gets at least one row.
        /// </summary>
        protected System.Collections.ArrayList m_Recipients;

        #endregion

        #region Public Properties

        public string IPMClass 
        { 
            get { return m_IPMClass; } 
            set { m_IPMClass = value; }
        }

        public bool IsDeleted 
        { 
            get { return m_IsDeleted; } 
        }
        public ArrayList Attachments 
        { 
            get { return m_Attachments; } 
        }

        #endregion



        #region Methods
        /// <summary>
        /// Returns false only for a null or empty table. Otherwise it returns true even if every
        /// row was filtered out and nothing was added.
        /// </summary>
        protected bool readAttachments(DataTable p_Attachments)
        {
            if (p_Attachments == null || p_Attachments.Rows.Count == 0) return false;
            foreach (DataRow acRow in p_Attachments.Rows)
            {
                Attachment objAtt = new Attachment(acRow);
                if (m_Attachments == null) m_Attachments = new ArrayList();
                // Keeps a row only when it yielded either raw content or an embedded message.
                if (objAtt.AsArray != null || objAtt.EmbeddedMessage != null)
                    m_Attachments.Add(objAtt);
            }
            return true;
        }
        protected bool readRecipients(DataTable p_Recipients)
        {
            if (p_Recipients == null || p_Recipients.Rows.Count == 0) return false;
           
            // The list is only reset after the empty check, so an empty or null table leaves any
            // previous recipients in place.
            m_Recipients = new ArrayList();
            foreach (DataRow dr in p_Recipients.Rows)
            {
                DistListEntry dEntry = new DistListEntry();

                // Each column is optional. A missing column or a DBNull value leaves that
                // DistListEntry field at its default, and the non-null value is cast straight to
                // string.
                if (dr.Table.Columns.Contains("DispDisplayName") && dr["DispDisplayName"] != DBNull.Value)
                    dEntry.Name = (string)dr["DispDisplayName"];
                if (dr.Table.Columns.Contains("DispRowId") && dr["DispRowId"] != DBNull.Value)
                    dEntry.flags = (string)dr["DispRowId"];
                if (dr.Table.Columns.Contains("DispEmailType") && dr["DispEmailType"] != DBNull.Value)
                    dEntry.Type = (string)dr["DispEmailType"];
                if (dr.Table.Columns.Contains("DispDuration") && dr["DispDuration"] != DBNull.Value)
                    dEntry.EmailID = (string)dr["DispDuration"];
                if (dr.Table.Columns.Contains("DispcbEntryId") && dr["DispcbEntryId"] != DBNull.Value)
                    dEntry.EntryID = (string)dr["DispcbEntryId"];

                m_Recipients.Add(dEntry);
            }

            return true;
        }
        /// <summary>
        /// Returns true and sets sUncompressed only when a recognised header was decoded. Any
        /// exception is swallowed, so the result is then false and the output null.
        /// </summary>
        internal static bool TryDecompress(byte[] rtf , out string sUncompressed)
        {
            sUncompressed = null;
            bool bSucc = false;
            try
            {
                // Preset text that seeds the 4096-byte sliding window before decoding, so early
                // back-references can point into it.
                string dict = "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}"
                        + "{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscript "
                        + "\\fdecor MS Sans SerifSymbolArialTimes New RomanCourier"
                        + "{\\colortbl\\red0\\green0\\blue0\n\r\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";
                MemoryStream memStream = new MemoryStream(rtf);
                BinaryReader reader = new BinaryReader(memStream);

                // Read Header
                int rawSize = reader.ReadInt32();
                int uncompressedSize = reader.ReadInt32();
                int magicNum = reader.ReadInt32();
                int crc32 = reader.ReadInt32();

                // The magic value chooses the decoding path. Any other value leaves bSucc false.
                if (magicNum == 0x75465a4c)
                {
                    // it's compressed!
                    // each 2-byte reference expands to at most 17 bytes, which bounds the output size
                    long maxUncompressedSize = Math.Max(0, rtf.Length - 16) * 17L / 2;
                    // Caps the header's claimed size at what the input could produce. For example,
                    // a 116-byte input gives (116 - 16) * 17 / 2 = 850 bytes at most.
                    byte[] uncompressed = new byte[(int)Math.Min((long)uncompressedSize, maxUncompressedSize)];
                    int position = 0;
                    byte[] buffer = new byte[4096];
                    try
                    {
                        byte[] szDictBytes = System.Text.Encoding.UTF8.GetBytes(dict);
                        System.Array.Copy(szDictBytes, buffer, dict.Length);
                    }
                    catch (Exception ex)
                    { }
                    // New output is written into the window right after the preset text, wrapping
                    // modulo 4096.
                    int writeCursor = dict.Length;
                    int readCursor = 16;
                    // Payload starts after the 16-byte header. Decoding stops when the input runs
                    // out or the output buffer is full.
                    while (readCursor < (rtf.Length - 2) && position < uncompressed.Length)
                    {
                        int flagByte = rtf[readCursor++] & 0xFF;
                        for (int bitCnt = 0; bitCnt < 8 && position < uncompressed.Length; bitCnt++)
                        {
                            // Flag bits are consumed low bit first: 1 marks a 2-byte
                            // back-reference and 0 a literal byte.
                            bool isRef = (flagByte & 0x01) == 0x01;
                            flagByte >>= 1;
                            if (isRef)
                            {
                                // Read 2 bytes bigendian.
                                // bits 15-4 are offset, bits 3-0 are length
                                int data1 = rtf[readCursor++] & 0xFF;
                                int data2 = rtf[readCursor++] & 0xFF;
                                // For example, bytes 0x12 0x34 give offset 0x123 = 291 and length
                                // 4 + 2 = 6.
                                int offset = (data1 << 4) | (data2 >> 4);
                                int length = (data2 & 0x0f) + 2;

                                try
                                {
                                    int j = offset;
                                    for (int i = 0; i < length && position < uncompressed.Length; i++)
                                    {
                                        uncompressed[position++] = buffer[j];
                                        // Copied bytes are written back into the window too, so a
                                        // reference may overlap the data it is producing.
                                        buffer[writeCursor] = buffer[j];
                                        writeCursor++;
                                        writeCursor %= 4096;
                                        j++;
                                        j %= 4096;
                                    }
                                }
                                catch (Exception e)
                                { }
                            }
                            else
                            {
                                // copy next byte from input
                                buffer[writeCursor] = rtf[readCursor];
                                writeCursor++;
                                writeCursor %= 4096;
                                uncompressed[position++] = rtf[readCursor++];
                            }
                        }
                    }

                    sUncompressed = System.Text.Encoding.UTF8.GetString(uncompressed);
                    bSucc = true;
                }
                else if (magicNum == 0x414c454d)
                {
                    // it's not compressed.
                    byte[] uncompressed = new byte[rtf.Length - 16];
                    // Stored bodies are simply the bytes after the 16-byte header.
                    System.Array.Copy(rtf, 16, uncompressed, 0, rtf.Length - 16);
                    sUncompressed = System.Text.Encoding.UTF8.GetString(uncompressed);
                    bSucc = true;
                }
            }
            catch
            { }
            return bSucc;
        }
        #endregion
    }
}

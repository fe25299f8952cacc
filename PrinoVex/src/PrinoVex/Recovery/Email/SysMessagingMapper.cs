/*
 * Turns database tables and stored body blobs into messaging-item objects. A body blob is a
 * 16-byte header followed by either dictionary-compressed data or plain UTF-8 text, and leading
 * control characters can then be trimmed from the decoded text. Recipient and attachment tables
 * are copied row by row into an item's lists. Once the recipients are loaded, they supply e-mail
 * addresses for a ';'-separated name string. The class keeps no state of its own, and most
 * failures inside it are caught and turn into false or the unchanged input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using TORTEZA.SysMessagingItems;
using System.IO;


namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// this allows to convert any table in SysMessaging item
    /// </summary>
    [Serializable]
    public class SysMessagingMapper
    {
        /// <summary>
        /// Returns true, with the text in OutputCompContent, only for the two header type values
        /// handled below. Any other type gives false with the output null, and so does a negative
        /// stated size or any exception, such as a buffer shorter than 16 bytes making ReadInt32
        /// throw.
        /// </summary>
        internal bool TryDecodeBody(byte[] inputBuffer, out string OutputCompContent)
        {
            OutputCompContent = null;
            bool blnToReturn = false;
            try
            {
                // Fixed text whose bytes prefill the start of the sliding dictionary.
                // Back-references into this prefix resolve only if the data was encoded against
                // the same text.
                string sCompDIC = "MILEAGEHOMEFARM\r\n\r\nDINOSAURSNEVERMIND\r\n\r\n\r\nINTHEREEREYOUXXX:\xffffMAC-10-GENERICIXQUOT;\"I'DONTKNOW.JUST";
                MemoryStream mstream = new System.IO.MemoryStream(inputBuffer);
                BinaryReader br = new BinaryReader(mstream);
                // The header is four little-endian Int32 values, read in order into iCompSize,
                // iDeCompSize, CompType and CRC. Only iDeCompSize and CompType affect decoding.
                int iCompSize = br.ReadInt32();
                int iDeCompSize = br.ReadInt32();
                int CompType = br.ReadInt32();
                int CRC = br.ReadInt32();
                // This type value selects the dictionary-compressed path.
                if (CompType == 1967544908)
                {
                    if (iDeCompSize < 0)
                        return false;

                    //a control byte plus two bytes per reference yield at most 17 bytes,
                    //so the output can never exceed 17/2 of the compressed data
                    long lMaxDeCompSize = ((long)inputBuffer.Length - 16) * 17 / 2 + 17;
                    // Caps the stated size at the most output the remaining bytes could yield, so
                    // the allocation stays in proportion to the input. For example, a 100-byte
                    // buffer has 84 data bytes, allowing 84*17/2+17 = 731 bytes.
                    if (iDeCompSize > lMaxDeCompSize)
                        iDeCompSize = (int)lMaxDeCompSize;

                    // The output is allocated at the stated size up front. If the input runs out
                    // first, the unwritten tail stays zero-filled and is still passed to GetString
                    // below.
                    byte[] outputBuffer = new byte[iDeCompSize];
                    int outputIndex = 0;
                    // A 4096-byte ring that back-references index with 12-bit positions (0 to
                    // 4095). Every byte written to the output is also written into it at
                    // iCurDicPointer.
                    byte[] dictionary = new byte[4096];


                    //prepopulate the start of dictionary
                    int iCurDicPointer;
                    try
                    {
                        // Only sCompDIC.Length bytes of the encoded prefix are copied, which is
                        // its character count. The write pointer below starts at that same count.
                        byte[] bRaw = System.Text.Encoding.UTF8.GetBytes(sCompDIC);
                        System.Array.Copy(bRaw, 0, dictionary, 0, sCompDIC.Length);
                    }
                    catch (Exception)
                    {
                    }
                    // New bytes are appended right after the prefix, so reference positions past
                    // it point at text decoded earlier.
                    iCurDicPointer = sCompDIC.Length;
                    // The compressed data begins right after the 16-byte header.
                    int inputIndex = 16;

                    // Decoding stops once the output buffer is full or fewer than three input
                    // bytes remain.
                    while ((inputIndex < inputBuffer.Length - 2)
                            && (outputIndex < outputBuffer.Length))
                    {
                        //get block of control bytes
                        int ControlChunk = (((int)inputBuffer[inputIndex++]) & 0xff);

                        //each control chunk is preceded by a block of 8 bit flags
                        for (int ControlFlags = 0; ControlFlags < 8 && (outputIndex < outputBuffer.Length); ControlFlags++)
                        {

                            // Flags are consumed least significant bit first. A set bit means a
                            // two-byte back-reference and a clear bit means one literal byte.
                            bool isFlagged = (ControlChunk & 1) == 1;
                            ControlChunk = ControlChunk >> 1;

                            if (isFlagged)
                            {
                                int pos0 = ((int)inputBuffer[inputIndex++]) & 0xff;
                                int len0 = ((int)inputBuffer[inputIndex++]) & 0xff;

                                //high 12 bits: pos
                                //next 4 bits: len.
                                //add 0x02 to the length to get the actual string length.
                                //(as the minimum string length is 2)
                                int CompPoint = (pos0 << 4) + ((len0 & 0xF0) >> 4);
                                // Example: the bytes 0x12 0x34 give CompPoint 0x123 (291) and
                                // CompLength 4+2 = 6, so reference lengths run from 2 to 17.
                                int CompLength = (len0 & 0x0F) + 0x02;

                                try
                                {
                                    int tempCompPoint = CompPoint;

                                    // Bytes are copied one at a time, and each is appended to the
                                    // dictionary as it goes. A reference can therefore overlap the
                                    // write pointer and repeat bytes it has just produced.
                                    for (int k = 0; k < CompLength && (outputIndex < outputBuffer.Length); k++)
                                    {
                                        outputBuffer[outputIndex++] = dictionary[tempCompPoint];
                                        dictionary[iCurDicPointer] = dictionary[tempCompPoint];
                                        iCurDicPointer++;
                                        iCurDicPointer = iCurDicPointer % 4096;
                                        //wrap around check								
                                        tempCompPoint++;
                                        tempCompPoint = tempCompPoint % 4096;
                                        //wrap around check
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else
                            {

                                // A literal goes to both the dictionary and the output. inputIndex
                                // advances only in the output write below, so both statements read
                                // the same byte.
                                dictionary[iCurDicPointer] = inputBuffer[inputIndex];
                                iCurDicPointer++;
                                //inc modulo tricks for wraparound counters:
                                iCurDicPointer = iCurDicPointer % 4096;

                                //write the decoded byte
                                outputBuffer[outputIndex++] = inputBuffer[inputIndex++];
                            }
                        }
                    }//ends while


                    OutputCompContent = System.Text.Encoding.UTF8.GetString(outputBuffer);
                    blnToReturn = true;
                }
                else
                    if (CompType == 1095517517)
                    {
                        //this plain text
                        byte[] UncompBuffer = new byte[inputBuffer.Length - 16];
                        // The second type value means the data is stored uncompressed: every byte
                        // after the header is taken as UTF-8 text.
                        System.Array.Copy(inputBuffer, 16, UncompBuffer, 0, inputBuffer.Length - 16);
                        OutputCompContent = System.Text.Encoding.UTF8.GetString(UncompBuffer);
                        blnToReturn = true;
                    }

            }
            catch (Exception ex)
            {
                
            }
            return blnToReturn;
        }

        /// <summary>
        /// Goes through the string form, so any column value that prints as an integer is accepted.
        /// DBNull prints as an empty string, and that or any unparsable text yields 0, because
        /// TryParse sets its out value to 0 on failure.
        /// </summary>
        protected int ConvertToInt(DataRow p_objDataRow, DataColumn col)
        {
            int iValue;
            int.TryParse(Convert.ToString(p_objDataRow[col]), out iValue);
            return iValue;
        }
        // Convert into Distribution List Entry  object
        protected bool readRecipients(TORTEZA.SysMessagingItems.GenericMessageItem p_objGenericMsgItem, DataTable p_Recipients)
        {
            
            // Returns false, leaving the item untouched, when the item or the table is null or the
            // table has no rows. Otherwise Recipients is replaced by a new list, so earlier
            // entries are dropped, and the method returns true.
            if (p_objGenericMsgItem != null )
            {
                if (p_Recipients != null)
                {
                    if (p_Recipients.Rows.Count <= 0) return false;
                    try
                    {
                        p_objGenericMsgItem.Recipients = new ArrayList();
                    }
                    catch (Exception ex)
                    {

                    }
                    foreach (DataRow dr in p_Recipients.Rows)
                    {
                        DistListEntry objAddrEntry = new DistListEntry();
                        // Each column is optional. A missing column or a DBNull value leaves that
                        // DistListEntry property unset, and present values are cast straight to
                        // string.
                        if (dr.Table.Columns.Contains("Name"))
                            if (dr["Name"] != System.DBNull.Value)
                                objAddrEntry.Name = (string)dr["Name"];

                        if (dr.Table.Columns.Contains("Flags"))
                            if (dr["Flags"] != System.DBNull.Value)
                                objAddrEntry.flags = (string)dr["Flags"];

                        if (dr.Table.Columns.Contains("Type"))
                            if (dr["Type"] != System.DBNull.Value)
                                objAddrEntry.Type = (string)dr["Type"];

                        if (dr.Table.Columns.Contains("EmailID"))
                            if (dr["EmailID"] != System.DBNull.Value)
                                objAddrEntry.EmailID = (string)dr["EmailID"];

                        if (dr.Table.Columns.Contains("EntryID"))
                            if (dr["EntryID"] != System.DBNull.Value)
                                objAddrEntry.EntryID = (string)dr["EntryID"];

                        // Every row adds one entry, even a row with none of the columns above.
                        p_objGenericMsgItem.Recipients.Add(objAddrEntry);

                    }
                    return true;
                }
            }
            return false;
        }

        // Convert into Attachment object
        protected bool readAttachments(TORTEZA.SysMessagingItems.GenericMessageItem p_objGenericMsgItem, DataTable p_Attachments)
        {
            // Returns false only for a null or empty table. A loop that completes returns true
            // even if no row produced an attachment.
            if (p_Attachments == null || p_Attachments.Rows.Count <= 0)
                return false;
            foreach (DataRow dr in p_Attachments.Rows)
            {
                TORTEZA.SysMessagingItems.Attachment objAttachment = null;

                // objAttachment is passed by ref, so it is non-null afterwards only if the mapper
                // constructor assigns it from the row.
                SysMessagingAttachmentMapper objAttachMap = new SysMessagingAttachmentMapper(ref objAttachment, dr);
                try
                {
                    // The list is created only when it is null, so attachments already on the item
                    // are kept and new ones are appended. This differs from readRecipients, which
                    // replaces its list.
                    if (p_objGenericMsgItem.Attachments == null)
                        p_objGenericMsgItem.Attachments = new ArrayList();

                    // An attachment that has neither AsArray nor EmbeddedMessage is skipped.
                    if (objAttachment != null && (objAttachment.AsArray != null || objAttachment.EmbeddedMessage != null))
                    {
                        // A zero FileSize on an attachment with an embedded item is filled from
                        // that item's Size, with the lower-cased type name choosing the cast. Type
                        // names not listed leave it at 0.
                        if (objAttachment.FileSize == 0 && objAttachment.EmbeddedMessage != null)
                        {
                            switch (objAttachment.EmbeddedMessage.GetType().ToString().ToLower())
                            {
                                case "contactitem":
                                    TORTEZA.SysMessagingItems.ContactItem item = (TORTEZA.SysMessagingItems.ContactItem)objAttachment.EmbeddedMessage;
                                    objAttachment.FileSize = item.Size;
                                    break;
                                case "appointmentitem":
                                    TORTEZA.SysMessagingItems.AppointmentItem item1 = (TORTEZA.SysMessagingItems.AppointmentItem)objAttachment.EmbeddedMessage;
                                    objAttachment.FileSize = item1.Size;
                                    break;
                                case "noteitem":
                                    TORTEZA.SysMessagingItems.NoteItem item2 = (TORTEZA.SysMessagingItems.NoteItem)objAttachment.EmbeddedMessage;
                                    objAttachment.FileSize = item2.Size;
                                    break;
                                case "journalitem":
                                    TORTEZA.SysMessagingItems.JournalItem item3 = (TORTEZA.SysMessagingItems.JournalItem)objAttachment.EmbeddedMessage;
                                    objAttachment.FileSize = item3.Size;
                                    break;
                                case "taskitem":
                                    TaskItem item4 = (TaskItem)objAttachment.EmbeddedMessage;
                                    objAttachment.FileSize = item4.Size;
                                    break;
                                case "mail":
                                    {
                                        Mail item5 = (Mail)objAttachment.EmbeddedMessage;
                                        objAttachment.FileSize = item5.Size;
                                    }
                                    break;
                            }
                        }
                        AttachmentID pObjAttachmentId = new AttachmentID();
                        // The row's Uid column becomes the attachment ID. If that column is
                        // missing, the indexer throws, the catch below swallows the exception and
                        // this attachment is not added.
                        pObjAttachmentId.m_strAttachmentID = dr["Uid"].ToString();
                        objAttachment.Attachment_ID = pObjAttachmentId;
                        p_objGenericMsgItem.Attachments.Add(objAttachment);
                    }
                }
                catch (Exception ex)
                {
                }
            }
            return true;
        }

        /// <summary>
        /// Removes control characters from the start of the string only. For example,
        /// "\r\n\tHi\r\n" becomes "Hi\r\n". A null input comes back as null, and a string made only
        /// of control characters becomes empty.
        /// </summary>
        internal string StripLeadingControls(string p_sBody)
        {
            int i = 0;
            char[] charBody = null;
            string cleanBody;
            try
            {
                if (p_sBody != null)
                {
                   
                    charBody = p_sBody.ToCharArray();
                    while (i < charBody.Length)
                    {
                        if (!Char.IsControl(charBody[i]))
                        {
                            break;
                        }
                        i++;
                    }
                    // The remaining characters are shifted to the front in place. The first Length
                    // - i of them then form the result.
                    if (i < charBody.Length)
                        Array.Copy(charBody, i, charBody, 0, charBody.Length - i);
                    cleanBody= new string(charBody, 0, charBody.Length - i);
                }
                else
                    cleanBody = p_sBody;
            }
            catch (Exception)
            {
                // On any exception the input is returned unchanged.
                cleanBody = p_sBody;
            }
            return cleanBody;
        }


        /// <summary>
        /// Adds the e-mail addresses of the item's recipients to the
        /// matching names in a recipient string
        /// </summary>
        /// <param name="p_objGeneric">GenericObject</param>
        /// <param name="p_strToUpdate">Recipient names separated by ';'</param>
        /// <returns></returns>
        protected string getEmailAddrFrmRecipientNames(TORTEZA.SysMessagingItems.GenericMessageItem p_objGeneric, string p_strToUpdate)
        {
           
            // Each name is trimmed and compared exactly with every recipient's trimmed Name. The
            // first recipient whose EmailID also contains '@' supplies the address. Recipients
            // must already be filled, as readRecipients does.
            string[] strRecepts = p_strToUpdate.Split(';');
            StringBuilder decodedNames = new StringBuilder();
            for (int i = 0; i < strRecepts.Length; i++)
            {
                try
                {
                    string TempDec = strRecepts[i].Trim();
                    bool found = false;
                    for (int j = 0; j < p_objGeneric.Recipients.Count; j++)
                    {
                        // An exception while testing one recipient is swallowed, and the next
                        // recipient is tried.
                        try
                        {
                            string RecName = null;
                            string RecMailAdr = null;
                            if (p_objGeneric.Recipients[j] != null)
                            {
                                if (!String.IsNullOrEmpty(((DistListEntry)p_objGeneric.Recipients[j]).Name))
                                    RecName = ((DistListEntry)p_objGeneric.Recipients[j]).Name.Trim();
                                if (!String.IsNullOrEmpty(((DistListEntry)p_objGeneric.Recipients[j]).EmailID))
                                    RecMailAdr = ((DistListEntry)p_objGeneric.Recipients[j]).EmailID;
                            }
                            if (RecName == TempDec && RecMailAdr.IndexOf("@") != -1)
                            {
                                // A matched plain name is written as Name <EmailID>; for example,
                                // Ann with EmailID X gives "Ann <X>". A matched name that already
                                // contains '@' is copied, followed by "; ".
                                decodedNames.Append(TempDec);
                                if (TempDec.IndexOf("@") == -1)
                                    decodedNames.Append(" <" + ((DistListEntry)p_objGeneric.Recipients[j]).EmailID + ">");
                                else
                                    decodedNames.Append("; ");
                                found = true;
                                break;
                            }
                        }
                        catch
                        {
                        }
                    }
                    // An unmatched name is kept as written, followed by "; ".
                    if (!found)
                        decodedNames.Append(TempDec + "; ");
                }
                catch
                {
                }
            }
            // The rebuilt string replaces the input only if it is longer. If every name failed
            // inside the outer catch, for example because Recipients is null, the builder stays
            // empty and the input is returned as it was.
            if (decodedNames.Length > p_strToUpdate.Length)
                p_strToUpdate = decodedNames.ToString();
            return p_strToUpdate;

        }

    }
}

/*
 * Converts one DataRow of attachment properties into a new SysMessagingItems Attachment, handing
 * the result back through the constructor's ref parameter. The constructor first resets every
 * attachment property to a default. It then walks the row's columns, reading each column name as a
 * comma-separated property type and status, and parses the value into the matching property. A
 * second pass settles the hidden flag and, for an embedded item, names the attachment after the
 * item's subject with leading control characters removed. It ends by filling a missing display
 * name from the file name and a missing extension from the file name's last dot; parse and cast
 * failures are swallowed, so a bad column leaves its property at the default.
 */
using System;
using System.Data;
using TORTEZA.SysMessagingItems;

#region XML Documentation
/// <summary>
///  Class for mapping DataRow Attachments to SysMessagingItems Attachment
/// </summary>
#endregion
namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// The class holds no fields; callers use it only for the Attachment its constructor writes
    /// into the ref argument.
    /// </summary>
    [Serializable]
    public class SysMessagingAttachmentMapper
    {
        /// <summary>
        /// Counts the leading control characters, shifts the rest of the array left over them, and
        /// builds a string from the shortened length. For example, two control characters followed
        /// by "Re: x" give i = 2 and return "Re: x". A string made only of control characters
        /// returns an empty string, and null is returned as null.
        /// </summary>
        internal string StripLeadingControlChars(string o)
        {
            int i = 0;
            char[] cs = null;
            try
            {
                if (o != null)
                {
                    cs = o.ToCharArray();
                    // Stops at the first non-control character, leaving i as the number of
                    // characters to drop.
                    for (; i < cs.Length; )
                    {
                        if (!char.IsControl(cs[i]))
                        {
                            break;
                        }
                        i++;
                    }
                    // When every character is a control character, i equals the length, so nothing
                    // is copied and the next line builds a zero-length string.
                    if (i < cs.Length)
                        Array.Copy(cs, i, cs, 0, cs.Length - i);
                    return new string(cs, 0, cs.Length - i);
                }
                return o;
            }
            catch (Exception ex)
            {
                // Any failure returns the input unchanged.
                return o;
            }
        }
        #region Constructor

        /// <summary>
        /// The argument passed by ref is replaced, so any Attachment the caller passes in is
        /// discarded and never read.
        /// </summary>
        internal SysMessagingAttachmentMapper(ref TORTEZA.SysMessagingItems.Attachment p_objAttach, DataRow p_attach)
        {
            p_objAttach = new TORTEZA.SysMessagingItems.Attachment();
            // Gives a known baseline, so a column that is absent, null or fails to parse leaves
            // its property at these defaults.
            InitializeAttachment(p_objAttach);

            DataColumn dc;
            string sCol = string.Empty;
            string[] sArr;
            string sType = null;
            string sStatus = null;
            for (int i = 0; i < p_attach.Table.Columns.Count; i++)
            {
                // Each column has its own try, so one bad value skips only that column and the
                // loop goes on.
                try
                {
                    dc = p_attach.Table.Columns[i];
                    sCol = dc.ColumnName; sArr = null; sType = null; sStatus = null;

                    // Null values are skipped, keeping the default for that property.
                    if (p_attach[sCol] == DBNull.Value)
                        continue;

                    // A column named "A,B" yields type "A" and status "B"; parts after the second
                    // are ignored, and a name without a comma is skipped.
                    sArr = sCol.Split(',');
                    if (sArr != null && sArr.Length >= 2)
                    {
                        sType = sArr[0];
                        sStatus = sArr[1];
                    }
                    else
                        continue;
                    // Several cases write the same property (FileName from the short and long
                    // file-name types, Flags from two flag types), so the column that comes later
                    // in table order wins.
                    switch (sType)
                    {
                        case MAPI_PROPERTY_TYPE.PR_ATTACH_SIZE_STRING:
                            // The value must already be a string for the cast; a non-string or
                            // unparsable value throws and is caught, leaving FileSize at 0.
                            p_objAttach.FileSize = Int32.Parse((string)p_attach[dc]);
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACH_NUM_STRING:
                            p_objAttach.AttachmentNo = int.Parse((string)p_attach[dc]);
                            break;
                        case MAPI_PROPERTY_TYPE.PR_DISPLAY_NAME_STRING:
                            p_objAttach.DisplayName = (string)p_attach[dc];
                            break;
                        case MAPI_PROPERTY_TYPE.PR_CREATION_TIME_STRING:
                            p_objAttach.CreationTime = DateTime.Parse((string)p_attach[dc]);
                            break;
                        case MAPI_PROPERTY_TYPE.PR_LAST_MODIFICATION_TIME_STRING:
                            p_objAttach.LastModificationTime = DateTime.Parse((string)p_attach[dc]);
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACH_METHOD_STRING:
                            // The status decides the OLE flag: PR_VALUE means false, PR_ERROR
                            // means true, and any other status keeps the default false.
                            if (sStatus == MAPI_PROPERTY_STATUS.PR_VALUE)
                                p_objAttach.IsOLEObject = false;
                            else if (sStatus == MAPI_PROPERTY_STATUS.PR_ERROR)
                                p_objAttach.IsOLEObject = true;
                            // PR_VALUE and PR_ERROR values are taken as raw bytes, the four listed
                            // name-related statuses are turned from string to ASCII bytes, and any
                            // other status leaves AsArray null.
                            if (sStatus == MAPI_PROPERTY_STATUS.PR_VALUE || sStatus == MAPI_PROPERTY_STATUS.PR_ERROR)
                                p_objAttach.AsArray = (byte[])p_attach[dc];
                            else if (sStatus == MAPI_PROPERTY_STATUS.PR_MAPPED_PROPERTY || sStatus == MAPI_PROPERTY_STATUS.PR_UNRESOLVED_NAMED_PROP
                                || sStatus == MAPI_PROPERTY_STATUS.PR_UNSPECIFIED || sStatus == MAPI_PROPERTY_STATUS.PR_UNRESOLVED_UNDEFINED_PROPERTY)
                                p_objAttach.AsArray = System.Text.Encoding.ASCII.GetBytes((string)p_attach[dc]);
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACH_EXTENSION_STRING:
                            p_objAttach.Extension = (string)p_attach[dc];
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACH_FILENAME_STRING:
                            p_objAttach.FileName = (string)p_attach[dc];
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACH_DATA_ENCODING_STRING:
                            p_objAttach.Type = int.Parse((string)p_attach[dc]);
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACH_LONG_FILENAME_STRING:
                            // The long file name also overwrites FileName, replacing a short name
                            // only if this column comes later.
                            p_objAttach.FileName = (string)p_attach[dc];
                            p_objAttach.FileNameLong = (string)p_attach[dc];
                            break;
                        case MAPI_PROPERTY_TYPE.PR_RENDERING_POSITION_STRING:
                            p_objAttach.Position = Int32.Parse((string)p_attach[dc]);
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACH_LONG_PATHNAME_STRING:
                            p_objAttach.PathNameLong = (string)p_attach[dc];
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACH_MIME_TAG_STRING:
                            p_objAttach.MIMEEncoding = (string)p_attach[dc];
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACH_ADDITIONAL_INFO_STRING:
                            p_objAttach.AdditionalInfo = (byte[])p_attach[dc];
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACH_MIME_SEQUENCE_STRING:
                            p_objAttach.MIMESeq = int.Parse((string)p_attach[dc]);
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACH_CONTENT_BASE_STRING:
                            p_objAttach.ContentBase = (string)p_attach[dc];
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACH_CONTENT_ID_STRING:
                            p_objAttach.ContentID = (string)p_attach[dc];
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACH_CONTENT_LOCATION_STRING:
                            p_objAttach.ContentLocation = (string)p_attach[dc];
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACHMENT_FLAGS_STRING:
                            p_objAttach.Flags = long.Parse((string)p_attach[dc]);
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACHMENT_LINKID_STRING:
                            p_objAttach.AttachmentLinkID = int.Parse((string)p_attach[dc]);
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACH_FLAGS_STRING:
                            p_objAttach.Flags = long.Parse((string)p_attach[dc]);
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACHMENT_CONTACTPHOTO_STRING:
                            // Any nonzero integer becomes true, so "0" is false and "5" is true.
                            p_objAttach.AttachmentContactPhoto = (int.Parse((string)p_attach[dc]) == 0 ? false : true);
                            break;
                        case MAPI_PROPERTY_TYPE.PR_EXCEPTION_STARTTIME_STRING:
                            p_objAttach.ExceptionStartTime = DateTime.Parse((string)p_attach[dc]);
                            break;
                        case MAPI_PROPERTY_TYPE.PR_EXCEPTION_ENDTIME_STRING:
                            p_objAttach.ExceptionEndTime = DateTime.Parse((string)p_attach[dc]);
                            break;
                        case MAPI_PROPERTY_TYPE.PR_ATTACH_HIDDEN_STRING:
                            p_objAttach.Hidden = (int.Parse((string)p_attach[dc]) == 0 ? false : true);
                            break;
                        case MAPI_PROPERTY_TYPE.PR_EMBEDDED_STRING:
                            // This value and the next one are cast directly, not parsed, so the
                            // column must already hold a bool or an int.
                            p_objAttach.IsEmbeded = ((bool)p_attach[dc]);
                            break;
                        case MAPI_PROPERTY_TYPE.PR_EMBEDDED_MESSAGE_TYPE_STRING:
                            p_objAttach.EmbeddedMessageType = (int)p_attach[dc];
                            break;
                        case MAPI_PROPERTY_TYPE.PR_EMBEDDED_MESSAGE_STRING:
                            // Stored as an untyped object; the embedded-message pass below reads
                            // the item from the row again rather than from this property.
                            p_objAttach.EmbeddedMessage = p_attach[dc];
                            break;
                    }
                }
                catch (Exception ex) { }
            }

            #region EmbeddedMessage Handling
            // A single try covers the whole pass, so any exception here ends it and skips the
            // embedded-name step.
            try
            {
                string s = null;
                s = MAPI_PROPERTY_TYPE.PR_ATTACH_HIDDEN_STRING;
                // Looks the column up by its exact name, which can also overwrite the Hidden value
                // set in the loop. The attach-hidden column is preferred, and the general hidden
                // column is used only when the first is missing or null.
                if (p_attach.Table.Columns.Contains(s) && p_attach[s] != DBNull.Value)
                {
                    p_objAttach.Hidden = (int.Parse((string)p_attach[s]) == 0 ? false : true);
                }
                else
                {
                    s = MAPI_PROPERTY_TYPE.PR_HIDDEN_STRING;
                    if (p_attach.Table.Columns.Contains(s) && p_attach[s] != DBNull.Value)
                    {
                        p_objAttach.Hidden = (int.Parse((string)p_attach[s]) == 0 ? false : true);
                    }
                }

                s = MAPI_PROPERTY_TYPE.PR_EMBEDDED_MESSAGE_STRING;
                foreach (DataColumn col in p_attach.Table.Columns)
                {
                    // Picks the first non-null column whose name is the embedded-message type
                    // followed by a comma; if none matches, s stays the bare type string.
                    if (col.ColumnName.StartsWith(MAPI_PROPERTY_TYPE.PR_EMBEDDED_MESSAGE_STRING + ",") && p_attach[col] != DBNull.Value)
                    {
                        s = col.ColumnName;
                        break;
                    }
                }
                // The type comes from the loop above; with no type column it keeps whatever
                // default the new Attachment holds.
                switch (p_objAttach.EmbeddedMessageType)
                {
                    case TORTEZA.SysMessagingItems.Attachment.EmbeddedMessageTypeEnum.EmailItem:
                        // The row is read before the Contains test, so when s names no column the
                        // read throws and the catch ends the pass. A value of another type also
                        // fails the cast the same way.
                        Mail m = (Mail)p_attach[s];
                        if (p_attach.Table.Columns.Contains(s))
                        {
                            if (!string.IsNullOrEmpty(m.Subject))
                                p_objAttach.FileName = StripLeadingControlChars(m.Subject);
                            else
                                p_objAttach.FileName = "Unknown Mail";
                        }
                        // Only embedded email items get an extension here; other item types rely
                        // on the file-name fallback at the end.
                        p_objAttach.Extension = ".MSG";
                        break;
                    case TORTEZA.SysMessagingItems.Attachment.EmbeddedMessageTypeEnum.Contact:
                        TORTEZA.SysMessagingItems.ContactItem c = (TORTEZA.SysMessagingItems.ContactItem)p_attach[s];
                        if (p_attach.Table.Columns.Contains(s))
                        {
                            if (!string.IsNullOrEmpty(c.Subject))
                                p_objAttach.FileName = StripLeadingControlChars(c.Subject);
                            else
                                p_objAttach.FileName = "Unknown Mail";
                        }
                        break;
                    case TORTEZA.SysMessagingItems.Attachment.EmbeddedMessageTypeEnum.Appointment:
                        TORTEZA.SysMessagingItems.AppointmentItem a = (TORTEZA.SysMessagingItems.AppointmentItem)p_attach[s];
                        if (p_attach.Table.Columns.Contains(s))
                        {
                            if (!string.IsNullOrEmpty(a.Subject))
                                p_objAttach.FileName = StripLeadingControlChars(a.Subject);
                            else
                                p_objAttach.FileName = "Unknown Mail";
                        }
                        break;
                    case TORTEZA.SysMessagingItems.Attachment.EmbeddedMessageTypeEnum.PostItem:
                        // Post items are not read, so their FileName stays as set by the columns.
                        break;
                    case TORTEZA.SysMessagingItems.Attachment.EmbeddedMessageTypeEnum.Note:
                        TORTEZA.SysMessagingItems.NoteItem n = (TORTEZA.SysMessagingItems.NoteItem)p_attach[s];
                        if (p_attach.Table.Columns.Contains(s))
                        {
                            if (!string.IsNullOrEmpty(n.Subject))
                                p_objAttach.FileName = StripLeadingControlChars(n.Subject);
                            else
                                p_objAttach.FileName = "Unknown Mail";
                        }
                        break;
                    case TORTEZA.SysMessagingItems.Attachment.EmbeddedMessageTypeEnum.Task:
                        TaskItem t = (TaskItem)p_attach[s];
                        if (p_attach.Table.Columns.Contains(s))
                        {
                            if (!string.IsNullOrEmpty(t.Subject))
                                p_objAttach.FileName = StripLeadingControlChars(t.Subject);
                            else
                                p_objAttach.FileName = "Unknown Mail";
                        }
                        break;
                    case TORTEZA.SysMessagingItems.Attachment.EmbeddedMessageTypeEnum.Journal:
                        TORTEZA.SysMessagingItems.JournalItem j = (TORTEZA.SysMessagingItems.JournalItem)p_attach[s];
                        if (p_attach.Table.Columns.Contains(s))
                        {
                            if (!string.IsNullOrEmpty(j.Subject))
                                p_objAttach.FileName = StripLeadingControlChars(j.Subject);
                            else
                                p_objAttach.FileName = "Unknown Mail";
                        }
                        break;
                }
            }
            catch (Exception ex) { }
            #endregion

            // Runs after the embedded pass, so an item subject used as FileName can also become
            // the display name.
            if (string.IsNullOrEmpty(p_objAttach.DisplayName) && !string.IsNullOrEmpty(p_objAttach.FileName))
                p_objAttach.DisplayName = p_objAttach.FileName;
            if (string.IsNullOrEmpty(p_objAttach.Extension))
            {
                int intIdx = -1;
                // Takes the text from the last dot, dot included: "report.final.pdf" gives ".pdf".
                // A name without a dot leaves Extension empty.
                if (!string.IsNullOrEmpty(p_objAttach.FileName) && -1 != (intIdx = p_objAttach.FileName.LastIndexOf('.')))
                {
                    p_objAttach.Extension = p_objAttach.FileName.Substring(intIdx);
                }
            }

        }
        /// <summary>
        /// Sets every property the mapper uses to a neutral value: false for flags, 0 for numbers,
        /// null for strings and arrays.
        /// </summary>
        private void InitializeAttachment(TORTEZA.SysMessagingItems.Attachment o)
        {
            o.IsEmbeded = false;
            o.EmbeddedMessage = null;
            o.FileSize = 0;
            o.Position = 0;
            o.Type = 0;
            o.AttachmentNo = 0;
            o.MIMESeq = 0;
            o.AttachmentLinkID = 0;
            o.Flags = 0;
            o.Hidden = false;
            o.AttachmentContactPhoto = false;
            o.IsOLEObject = false;
            o.AsArray = null;
            o.AdditionalInfo = null;

            o.DisplayName = null;
            o.FileName = null;
            o.FileNameLong = null;
            o.MIMEEncoding = null;
            o.PathName = null;
            o.PathNameLong = null;
            o.ContentID = null;
            o.ContentBase = null;
            o.ContentLocation = null;
            o.Extension = null;

            // DateTime.MinValue stands for "not set", since the loop only replaces a time when its
            // column parses.
            o.CreationTime = DateTime.MinValue;
            o.LastModificationTime = DateTime.MinValue;
            o.ExceptionEndTime = DateTime.MinValue;
            o.ExceptionStartTime = DateTime.MinValue;
        }
        #endregion

    }

}

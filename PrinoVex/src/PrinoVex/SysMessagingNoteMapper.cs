/*
 * Builds a note item from one source data row. The constructor creates a new NoteItem on the
 * passed MailRecordSet, resets every property it maps to a default, copies values from the row's
 * columns, then hands the note and the set's FirstTable to readAttachments. Defaults are set
 * first, so any column that is absent, DBNull or empty leaves a known value such as null, 0, false
 * or DateTime.MinValue. Mapping walks the row's columns and picks a target by column name, with
 * each column in its own try block, so one bad value is logged and skipped while the rest still
 * map. The caller reads the result from the set's Note property; nothing is returned.
 */
using System;
using System.Text;
using System.Data;
using TORTEZA.SysMessagingItems;
using ItemMapping;
using System.Runtime.CompilerServices;

namespace PrinoVex
{
    namespace Recovery
    {
        namespace Email
        {
            /// <summary>
            /// Fills a NoteItem from a source row; ConvertToInt, TryDecodeBody,
            /// StripLeadingControls and readAttachments are not defined in this class and are
            /// inherited through SysMessagingMapper.
            /// </summary>
            [Serializable]
            //class /*for internal use only */ to map items to SysMessaging Note item type.
            public class SysMessagingNoteMapper : SysMessagingMapper
            {
                /// <summary>
                /// Order matters: initNoteItem must run before mapNoteItem, because mapping writes
                /// only the columns that hold data and relies on the defaults for the rest, and
                /// attachments are read last onto the already mapped note. p_oSysParams must be
                /// non-null, and its Note is replaced by a fresh item on every construction.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal /*for internal use only */ SysMessagingNoteMapper(MailRecordSet p_oSysParams)
                {
                    // Assigning to Note first makes the new item the result the caller reads after
                    // construction.
                    p_oSysParams.Note = new TORTEZA.SysMessagingItems.NoteItem();

                    this.initNoteItem(p_oSysParams.Note as TORTEZA.SysMessagingItems.NoteItem);

                    // mapNoteItem returns false for a null SourceRow and the result is not
                    // checked, so a null row yields a note holding only the defaults before
                    // attachments are read.
                    this.mapNoteItem(p_oSysParams.Note as TORTEZA.SysMessagingItems.NoteItem, p_oSysParams.SourceRow);

                    // Attachments come from the set's FirstTable and are attached to the same Note
                    // object the row was mapped onto.
                    this.readAttachments(p_oSysParams.Note, p_oSysParams.FirstTable);
                }

                /// <summary>
                /// Resets the note to a fixed baseline: strings to null, numbers to 0, flags to
                /// false and times to DateTime.MinValue, which stands for no time. Flags,
                /// Importance and Priority take 1 instead of 0, and the two class fields mark the
                /// item as a note. Contacts and IsDeleted are not set here, so they keep what the
                /// NoteItem constructor gave them unless a column maps them.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                private void initNoteItem(TORTEZA.SysMessagingItems.NoteItem o)
                {
                    o._Reserved4 = 0;
                    o._Reserved5 = 0;
                    o.AlternateRecipientAllowed = false;
                    o.AutoForwarded = false;
                    o.BCC = null;
                    o.BillingInformation = null;
                    o.Body = null;
                    o.BodyFormat = 0;
                    o.Categories = null;
                    o.CC = null;
                    o.Color = 0;
                    o.Companies = null;
                    o.ConversationIndex = null;
                    o.ConversationTopic = null;
                    o.CreationTime = DateTime.MinValue;
                    o.DeferredDeliveryTime = DateTime.MinValue;
                    o.DeleteAfterSubmit = false;
                    o.DownloadPictures = false;
                    o.EntryID = null;
                    o.ExpiryTime = DateTime.MinValue;
                    // Replaced only when the sent/unread column is present, and then it holds just
                    // bits 0x0001 and 0x0008 of that column's value.
                    o.Flags = 1;
                    o.FlagDueBy = DateTime.MinValue;
                    o.FlagIcon = 0;
                    o.FlagRequest = null;
                    o.FlagStatus = 0;
                    o.Height = 0;
                    o.HidePaperClip = false;
                    o.HTMLBody = null;
                    // Kept when the importance column holds a value other than 0, 1 or 2.
                    o.Importance = 1;
                    // Default message class; a message class column overwrites this string but
                    // leaves m_objIPMClassType as Note.
                    o.IPMClass = _Resources.MessageClass_Note;
                    o.m_objIPMClassType = IPMClassType.Note;
                    o.InternetCodepage = 0;
                    o.LastModificationTime = DateTime.MinValue;
                    o.Left = 0;
                    o.Mileage = null;
                    o.Modified = false;
                    o.NoAging = false;
                    o.OriginatorDeliveryReportRequested = false;
                    o.OutlookInternalVersion = 0;
                    o.OutlookVersion = null;
                    o.ReadReceiptRequested = false;
                    o.ReceivedByEntryID = null;
                    o.ReceivedByName = null;
                    o.ReceivedOnBehalfOfEntryID = null;
                    o.ReceivedOnBehalfOfName = null;
                    o.ReceivedTime = DateTime.MinValue;
                    o.RecipientReassignmentProhibited = false;
                    o.ReminderOverrideDefault = false;
                    o.ReminderPlaySound = false;
                    o.ReminderSet = false;
                    o.ReminderSoundFile = null;
                    o.ReminderTime = DateTime.MinValue;
                    o.ReplyRecipientNames = null;
                    o.RTFBody = null;
                    o.SenderEmailAddress = null;
                    o.SenderEmailType = null;
                    o.SenderEntryID = null;
                    o.SenderName = null;
                    // Kept when the sensitivity column holds a value outside 0 to 3.
                    o.Sensitivity = 0;
                    o.Sent = false;
                    o.SentOn = DateTime.MinValue;
                    o.SentOnBehalfOfEmailAddress = null;
                    o.SentOnBehalfOfEmailType = null;
                    o.SentOnBehalfOfEntryID = null;
                    o.SentOnBehalfOfName = null;
                    o.Size = 0;
                    o.Subject = null;
                    o.Submitted = false;
                    o.To = null;
                    o.Top = 0;
                    o.UnRead = false;
                    o.VotingOptions = null;
                    o.VotingResponse = null;
                    o.Width = 0;
                    o.TaskMode = 0;
                    // Overwritten by int.Parse of the task state column when that column holds
                    // parsable text.
                    o.Priority = 1;
                    o.HasAttachment = false;
                }

                /// <summary>
                /// Copies each non-empty column of s onto o, choosing the target by exact column
                /// name match against the _Resources constants; columns whose names match no case
                /// are ignored. Returns false only for a null row and true otherwise, even if some
                /// columns failed and were logged.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                private bool mapNoteItem(TORTEZA.SysMessagingItems.NoteItem o, DataRow s)
                {
                    string strTemp = string.Empty;
                    string temp = string.Empty;

                    // Checked before s.Table is read, which would throw a NullReferenceException
                    // on a null row.
                    if (s == null)
                        return false;

                    o.m_objIPMClassType = IPMClassType.Note;

                    // Columns are visited in table order; each assignment overwrites the default
                    // from initNoteItem, and a column that throws leaves that default in place.
                    foreach (DataColumn column in s.Table.Columns)
                    {
                        // The try sits inside the loop, so a cast or parse failure in one column
                        // is logged and the loop moves on to the next column.
                        try
                        {
                            //this check is to ensure that only columns with data will be processed.
                            if (s[column] == System.DBNull.Value || string.IsNullOrEmpty(s[column].ToString()))
                            {
                                // Skipped columns keep their initNoteItem defaults; a numeric 0 or
                                // a false bool renders as non-empty text, so those values still
                                // map.
                                continue;
                            }

                            // C# case labels must be compile-time constants, so each
                            // _Resources.DB_COL_ member is a const string; matching on strings is
                            // exact and case sensitive.
                            switch (column.ColumnName)
                            {
                                #region Common Properties

                                case _Resources.DB_COL_DELETED:
                                    {
                                        // Unboxes directly to bool, so the column must hold a
                                        // bool; any other type throws InvalidCastException, which
                                        // is logged and leaves IsDeleted unchanged.
                                        o.IsDeleted = ((bool)s[column]);
                                    }
                                    break;

                                case _Resources.DB_COL_AlternateRecipientAllowed:
                                    {
                                        // Text boolean: only text equal to _Resources.True gives
                                        // true, and any other text, including different casing,
                                        // gives false. Every other column compared with
                                        // _Resources.True below follows the same rule.
                                        o.AlternateRecipientAllowed = (s[column].ToString() == _Resources.True) ? true : false;
                                    }
                                    break;

                                case _Resources.DB_COL_BCC:
                                    {
                                        // Plain text columns are stored as the value's ToString
                                        // text with no trimming or conversion.
                                        o.BCC = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_BILLING:
                                    {
                                        o.BillingInformation = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_BODY:
                                    {
                                        o.Body = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_BodyFormat:
                                    {
                                        // Any exception ConvertToInt throws is caught below, and
                                        // BodyFormat then stays 0.
                                        o.BodyFormat = ConvertToInt(s, column);
                                    }
                                    break;

                                case _Resources.DB_COL_CATEGORIES:
                                    {
                                        o.Categories = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_CC:
                                    {
                                        o.CC = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_COLOR:
                                    {
                                        o.Color = ConvertToInt(s, column);
                                        // Values outside 0 to 4 are replaced by 3: for example, 7
                                        // and -1 both become 3, while 0 and 4 are kept.
                                        if (o.Color < 0 || o.Color > 4)
                                            o.Color = 3;
                                    }
                                    break;

                                case _Resources.DB_COL_COMPANIES:
                                    {
                                        o.Companies = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_CONTACTS:
                                    {
                                        o.Contacts = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_CONVERSATION_INDEX:
                                    {
                                        o.ConversationIndex = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_CONVERSATION_TOPIC:
                                    {
                                        o.ConversationTopic = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_CreationTime:
                                    {
                                        // DateTime.Parse uses the current culture and throws
                                        // FormatException on text it cannot read; the catch then
                                        // leaves CreationTime at DateTime.MinValue. The other time
                                        // columns below behave the same way.
                                        if (s[column] != System.DBNull.Value && s[column].ToString() != "")
                                            o.CreationTime = DateTime.Parse(s[column].ToString());
                                    }
                                    break;

                                case _Resources.DB_COL_FLAGS_DUE_BY:
                                    {
                                        if (s[column] != System.DBNull.Value && s[column].ToString() != "")
                                            o.FlagDueBy = DateTime.Parse(s[column].ToString());
                                    }
                                    break;

                                case _Resources.DB_COL_FLAG_ICON:
                                    {
                                        o.FlagIcon = ConvertToInt(s, column);
                                    }
                                    break;

                                case _Resources.DB_COL_FLAG_REQUEST:
                                    {
                                        o.FlagRequest = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_SENT_UNREAD:
                                    {
                                        // Worked example: iTemp 9 (0x0009) has both bits, so Flags
                                        // is 9, UnRead false and Sent false; iTemp 4 has neither,
                                        // so Flags is 0, UnRead true and Sent true. Bits other
                                        // than 0x0001 and 0x0008 are not carried into Flags.
                                        int iTemp = ConvertToInt(s, column);
                                        int iFlag = 0;
                                        //Name: PidTagMessageFlags Canonical name: PR_MESSAGE_FLAGS Description: A 32-bit unsigned integer (long type) property that contains flag bits.
                                        //read bit
                                        iFlag = ((iTemp & 0x0001) == 0x0001) ? (iFlag | 0x0001) : iFlag;
                                        // A set 0x0001 bit marks the message as read, so UnRead is
                                        // its inverse.
                                        o.UnRead = ((iTemp & 0x0001) == 0x0001) ? false : true;
                                        //sent bit
                                        iFlag = ((iTemp & 0x0008) == 0x0008) ? (iFlag | 0x0008) : iFlag;
                                        // In PR_MESSAGE_FLAGS, bit 0x0008 is the unsent flag, so
                                        // Sent is true only when that bit is clear.
                                        o.Sent = ((iTemp & 0x0008) == 0x0008) ? false : true;
                                        o.Flags = iFlag;
                                    }
                                    break;

                                case _Resources.DB_COL_HEIGHT:
                                    {
                                        o.Height = ConvertToInt(s, column);
                                    }
                                    break;

                                case _Resources.DB_COL_HIDE_PAPERCLIP:
                                    {
                                        o.HidePaperClip = (s[column].ToString() == _Resources.True) ? true : false;
                                    }
                                    break;

                                case _Resources.DB_COL_HTML:
                                    {
                                        // Reads the column as raw bytes, converts them from the
                                        // code page named by _Resources.ENCODE_WIN1252 to UTF-8
                                        // bytes, then decodes those bytes into a string. A value
                                        // that is not byte[] throws InvalidCastException, which is
                                        // logged, and HTMLBody stays null.
                                        o.HTMLBody = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding(_Resources.ENCODE_WIN1252), Encoding.UTF8, ((byte[])s[column])));
                                    }
                                    break;

                                case _Resources.DB_COL_IMPORTANCE:
                                    {
                                        int iTemp = ConvertToInt(s, column);
                                        // For example, 5 is ignored and the default Importance of
                                        // 1 stays.
                                        if (iTemp == 2 || iTemp == 1 || iTemp == 0)
                                            o.Importance = iTemp;
                                    }
                                    break;

                                case _Resources.DB_COL_LCID:
                                    {
                                        o.InternetCodepage = ConvertToInt(s, column);
                                    }
                                    break;

                                case _Resources.DB_COL_LastModificationTime:
                                    {
                                        if (s[column] != System.DBNull.Value && s[column].ToString() != "")
                                            o.LastModificationTime = DateTime.Parse(s[column].ToString());
                                    }
                                    break;

                                case _Resources.DB_COL_LEFT:
                                    {
                                        o.Left = ConvertToInt(s, column);
                                    }
                                    break;

                                case _Resources.DB_COL_MESSAGE_CLASS:
                                    {
                                        // Changes only the message class text; m_objIPMClassType
                                        // stays Note.
                                        o.IPMClass = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_MILEAGE:
                                    {
                                        o.Mileage = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_NoAging:
                                    {
                                        o.NoAging = (s[column].ToString() == _Resources.True) ? true : false;
                                    }
                                    break;

                                case _Resources.DB_COL_ORIGINATOR_DELIVERY_REPORT_REQUESTED:
                                    {
                                        o.OriginatorDeliveryReportRequested = (s[column].ToString() == _Resources.True) ? true : false;
                                    }
                                    break;

                                case _Resources.DB_COL_MSG_STAT:
                                    {
                                        o.OutlookInternalVersion = ConvertToInt(s, column);
                                    }
                                    break;

                                case _Resources.DB_COL_OUTLOOK_VERSION:
                                    {
                                        o.OutlookVersion = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_READ_RECEIPT_REQUESTED:
                                    {
                                        o.ReadReceiptRequested = (s[column].ToString() == _Resources.True) ? true : false;
                                    }
                                    break;

                                case _Resources.DB_COL_MessageDeliveryTime:
                                    {
                                        if (s[column] != System.DBNull.Value && s[column].ToString() != "")
                                            o.ReceivedTime = DateTime.Parse(s[column].ToString());
                                    }
                                    break;

                                case _Resources.DB_COL_BLOCK_STATUS:
                                    {
                                        o.RecipientReassignmentProhibited = (s[column].ToString() == _Resources.True) ? true : false;
                                    }
                                    break;

                                case _Resources.DB_COL_ICON_INDEX:
                                    {
                                        o.ReminderSet = (s[column].ToString() == _Resources.True) ? true : false;    
                                    }
                                    break;

                                case _Resources.DB_COL_DISPLAY_BCC:
                                    {
                                        if (s[column] != System.DBNull.Value && s[column].ToString() != "")
                                            o.ReminderTime = DateTime.Parse(s[column].ToString());
                                    }
                                    break;

                                case _Resources.DB_COL_COMPRESSED_RTF:
                                    {
                                        string rtfString;
                                        // RTFBody takes whatever TryDecodeBody writes to its out
                                        // parameter, since the returned flag is not consulted.
                                        TryDecodeBody((byte[])s[column], out rtfString);
                                        o.RTFBody = rtfString;
                                    }
                                    break;

                                case _Resources.DB_COL_SENDER_EMAIL_ADDRESS:
                                    {
                                        o.SenderEmailAddress = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_SENDER_ADDRTYPE:
                                    {
                                        o.SenderEmailType = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_SENDER_ENTRYID:
                                    {
                                        // BitConverter.ToString renders each byte as two hex
                                        // digits joined by hyphens, so {0x0A, 0xFF} gives "0A-FF";
                                        // removing _Resources.STR_DASH then yields one continuous
                                        // string. A value that is not byte[] throws
                                        // InvalidCastException and is logged.
                                        o.SenderEntryID = ((byte[])s[column] != null) ? BitConverter.ToString((byte[])s[column]).Replace(_Resources.STR_DASH,"") : "";
                                    }
                                    break;

                                case _Resources.DB_COL_SENDER_NAME:
                                    {
                                        o.SenderName = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_SENSITIVITY:
                                    {
                                        int iTemp = ConvertToInt(s, column);
                                        // Values outside 0 to 3 leave the default Sensitivity of
                                        // 0.
                                        if (iTemp == 3 || iTemp == 0 || iTemp == 1 || iTemp == 2)
                                            o.Sensitivity = iTemp;
                                    }
                                    break;

                                case _Resources.DB_COL_MessageSubmissionTime:
                                    {
                                        if (s[column] != System.DBNull.Value && s[column].ToString() != "")
                                            o.SentOn = DateTime.Parse(s[column].ToString());
                                    }
                                    break;

                                case _Resources.DB_COL_SENTREPRESENTING_EMAIL_ADDRESS:
                                    {
                                        o.SentOnBehalfOfEmailAddress = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_SENTREPRESENTING_ADDRTYPE:
                                    {
                                        o.SentOnBehalfOfEmailType = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_SENTREPRESENTING_ENTRYID:
                                    {
                                        // Same hex rendering as SenderEntryID above, applied to
                                        // the sent-representing entry id bytes.
                                        o.SentOnBehalfOfEntryID = ((byte[])s[column] != null) ? BitConverter.ToString((byte[])s[column]).Replace(_Resources.STR_DASH,"") : "";
                                    }
                                    break;

                                case _Resources.DB_COL_SENTREPRESENTING_NAME:
                                    {
                                        o.SentOnBehalfOfName = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_MESSAGE_SIZE:
                                    {
                                        o.Size = ConvertToInt(s, column);
                                    }
                                    break;

                                case _Resources.DB_COL_DISPLAY_SUBJECT:
                                    {
                                        o.Subject = StripLeadingControls(s[column].ToString());
                                    }
                                    break;

                                case _Resources.DB_COL_DISPLAY_TO:
                                    {
                                        o.To = s[column].ToString();
                                    }
                                    break;

                                case _Resources.DB_COL_TOP:
                                    {
                                        o.Top = ConvertToInt(s, column);
                                    }
                                    break;

                                case _Resources.DB_COL_WIDTH:
                                    {
                                        o.Width = ConvertToInt(s, column);
                                    }
                                    break;

                                case _Resources.DB_COL_TASK_MODE:
                                    {
                                        // The explicit string cast needs a string column, so a
                                        // numeric column throws InvalidCastException and
                                        // non-numeric text throws FormatException. Both are caught
                                        // and logged, and TaskMode stays 0.
                                        o.TaskMode = int.Parse((string)s[column]);
                                    }
                                    break;

                                case _Resources.DB_COL_TASK_STATE:
                                    {
                                        // Same string cast and parse rule as TaskMode; on failure
                                        // Priority keeps its default 1.
                                        o.Priority = int.Parse((string)s[column]);
                                    }
                                    break;

                                case _Resources.DB_COL_TRANSPORT_MESSAGE_HEADER:
                                    {
                                        o.HasAttachment = (s[column].ToString() == _Resources.True) ? true : false;
                                    }
                                    break;

                                #endregion
                            }
                        }
                        catch (Exception ex)
                        {
                            //log exception to log system and continue processing rest of the columns.

                            PSTReaderManager.Logger.Fatal("Unable to parse item from pst column: " + column.ColumnName);
                            // Message and stack trace follow the column name line, so each failure
                            // can be tied to the column that caused it; processing then carries on
                            // with the next column.
                            PSTReaderManager.Logger.Fatal(ex.Message);
                            PSTReaderManager.Logger.Fatal(ex.StackTrace);
                        }
                    }

                    // True is returned even when some columns failed; those failures show only in
                    // the log.
                    return true;
                }
            }
        }
    }
}

/*
 * Builds a JournalItem from one recovered mail record. The constructor stores a new item on the
 * passed MailRecordSet, resets each listed field to a fixed default, fills fields from the columns
 * of SourceRow, and finally passes the item and FirstTable to readAttachments. Columns are matched
 * by name and converted by kind: flags by their text, times by parsing, integers through
 * ConvertToInt and binary IDs to hex. A column that fails is logged and skipped. Because the
 * defaults are set first, any field the row omits or leaves empty keeps its default.
 */
using System;
using TORTEZA.SysMessagingItems;
using System.Text;
using System.Data;
using TORTEZA.SysReader2Helper;
using System.Diagnostics;
using TORTEZA.MessagingHelper;
using ItemMapping;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// All of the mapping happens in the constructor, so creating an instance is what fills
    /// p_oSysParams.Journal. The class declares no fields of its own.
    /// </summary>
    [Serializable]
    public class SysMessagingJournalMapper : SysMessagingMapper
    {
        /// <summary>
        /// Order matters here. The item must be on p_oSysParams before the calls, and
        /// InitGenericItemLite must run before writeContent, or the defaults would overwrite the
        /// row's values. Attachments are read last, after the content. A null SourceRow makes
        /// writeContent return false at once, and the item then holds only the defaults.
        /// </summary>
        internal SysMessagingJournalMapper(MailRecordSet p_oSysParams)
        {
            p_oSysParams.Journal = new TORTEZA.SysMessagingItems.JournalItem();
            InitGenericItemLite(p_oSysParams.Journal);
            writeContent(p_oSysParams.Journal, p_oSysParams.SourceRow);
            readAttachments(p_oSysParams.Journal, p_oSysParams.FirstTable);
        }

        /// <summary>
        /// Gives each listed property a known starting value: null for text and IDs, false for
        /// flags, DateTime.MinValue for times and 0 for numbers, with the exceptions noted below.
        /// IsDeleted and Contacts are not touched here even though writeContent can set them, so
        /// unless the row supplies them they keep whatever a new JournalItem starts with.
        /// </summary>
        private void InitGenericItemLite(TORTEZA.SysMessagingItems.JournalItem o)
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
            o.Companies = null;
            o.ContactNames = null;
            o.ConversationIndex = null;
            o.ConversationTopic = null;
            o.CreationTime = DateTime.MinValue;
            o.DeferredDeliveryTime = DateTime.MinValue;
            o.DeleteAfterSubmit = false;
            o.DocPosted = false;
            o.DocPrinted = false;
            o.DocRouted = false;
            o.DocSaved = false;
            o.DownloadPictures = false;
            o.Duration = 0;
            o.End = DateTime.MinValue;
            o.EntryID = null;
            o.ExpiryTime = DateTime.MinValue;
            // Flags and Importance start at 1 rather than 0. writeContent replaces Importance only
            // with 0, 1 or 2, so a row value outside that range leaves this 1 in place.
            o.Flags = 1;
            o.FlagDueBy = DateTime.MinValue;
            o.FlagIcon = 0;
            o.FlagRequest = null;
            o.FlagStatus = 0;
            o.HidePaperClip = false;
            o.HTMLBody = null;
            o.Importance = 1;
            // IPMClass starts as "IPM.Activity" while the class type is ipmNote. An IPMClass
            // column in the row replaces the string but never the type.
            o.IPMClass = "IPM.Activity";
            o.m_objIPMClassType = IPMClassType.ipmNote;
            o.InternetCodepage = 0;
            o.LastModificationTime = DateTime.MinValue;
            o.MessageClass = null;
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
            // Stays 0 unless the row holds a Sensitivity of 0 to 3.
            o.Sensitivity = 0;
            o.SentOn = DateTime.MinValue;
            o.SentOnBehalfOfEmailAddress = null;
            o.SentOnBehalfOfEmailType = null;
            o.SentOnBehalfOfEntryID = null;
            o.SentOnBehalfOfName = null;
            o.Size = 0;
            o.Start = DateTime.MinValue;
            o.Subject = null;
            o.Submitted = false;
            o.To = null;
            o.Type = null;
            o.UnRead = false;
            o.VotingOptions = null;
            o.VotingResponse = null;
            o.ReminderMinutesBeforeStart = 0;
            o.Private = false;
            o.CommonStart = DateTime.MinValue;
            o.CommonEnd = DateTime.MinValue;
            o.TaskMode = 0;
            o.TypeDescription = null;
            o.LogFlags = 0;
            o.Priority = 0;          
        }

        /// <summary>
        /// Walks every column of the row's table in table order and sets the matching JournalItem
        /// property; column names with no case are ignored. Returns false only for a null row and
        /// true otherwise, even if some columns failed. Several cases write BodyFormat, so the last
        /// such column in table order decides it. For example, columns Body then HTMLBody give 2,
        /// while a BodyFormat column placed after HTMLBody replaces the 2 with its own value.
        /// </summary>
        private bool writeContent(TORTEZA.SysMessagingItems.JournalItem o, DataRow s)
        {
            string wordVersion = string.Empty;
            string rtfPath = string.Empty;
            if (s == null) return false;
            o.m_objIPMClassType = IPMClassType.ipmNote;
            foreach (DataColumn c in s.Table.Columns)
            {
                // Each column has its own try, so a bad cast or parse affects only that property.
                // The property keeps its default, the error is logged, and the loop moves on to
                // the next column.
                try
                {
                    // DBNull values and values whose text is empty are skipped before the switch.
                    // This keeps the defaults and stops DateTime.Parse and the casts from ever
                    // seeing an empty value, so an empty column can never clear a field.
                    if (s[c] == DBNull.Value || string.IsNullOrEmpty(s[c].ToString())) { continue; }
                    switch (c.ColumnName)
                    {
                        case "IsDeleted":
                            // Unlike the other flags, IsDeleted is unboxed directly, so the column
                            // must hold a real bool. Any other type throws and is logged.
                            o.IsDeleted = (bool)s[c];
                            break;
                        case "AlternateRecipientAllowed":
                            // Text flags are true only when the value's text is exactly "True",
                            // which is how a boxed bool prints. Values such as "true", "1" or
                            // "Yes" all give false.
                            o.AlternateRecipientAllowed = (s[c].ToString() == "True") ? true : false;
                            break;
                        case "BCC":
                            o.BCC = s[c].ToString();
                            break;
                        case "BillingInformation":
                            o.BillingInformation = s[c].ToString();
                            break;
                        case "Body":
                            o.Body = s[c].ToString();
                            // A plain Body sets format 0, but a later HTMLBody, RTFBody or
                            // BodyFormat column can replace it.
                            o.BodyFormat = 0;
                            break;
                        case "BodyFormat":
                            o.BodyFormat = ConvertToInt(s, c);
                            break;
                        case "Categories":
                            o.Categories = s[c].ToString();
                            break;
                        case "CC":
                            o.CC = s[c].ToString();
                            break;
                        case "Companies":
                            o.Companies = s[c].ToString();
                            break;
                        case "Contacts":
                            o.Contacts = s[c].ToString();
                            break;
                        case "ConversationIndex":
                            o.ConversationIndex = s[c].ToString();
                            break;
                        case "ConversationTopic":
                            o.ConversationTopic = s[c].ToString();
                            break;
                        case "CreationTime":
                            // DateTime.Parse reads the text with the current culture. Text it
                            // cannot read throws, and the field stays at DateTime.MinValue.
                            if (s[c] != DBNull.Value && s[c].ToString() != "") o.CreationTime = DateTime.Parse(s[c].ToString());
                            break;
                        case "DocPosted":
                            o.DocPosted = (s[c].ToString() == "True") ? true : false;
                            break;
                        case "DocPrinted":
                            o.DocPrinted = (s[c].ToString() == "True") ? true : false;
                            break;
                        case "DocRouted":
                            o.DocRouted = (s[c].ToString() == "True") ? true : false;
                            break;
                        case "DocSaved":
                            o.DocSaved = (s[c].ToString() == "True") ? true : false;
                            break;
                        case "Duration":
                            o.Duration = ConvertToInt(s, c);
                            break;
                        case "End":
                            if (s[c] != DBNull.Value && s[c].ToString() != "") o.End = DateTime.Parse(s[c].ToString());
                            break;
                        case "FlagDueBy":
                            if (s[c] != DBNull.Value && s[c].ToString() != "") o.FlagDueBy = DateTime.Parse(s[c].ToString());
                            break;
                        case "FlagIcon":
                            o.FlagIcon = ConvertToInt(s, c);
                            break;
                        case "FlagRequest":
                            o.FlagRequest = s[c].ToString();
                            break;
                        case "Flags":
                            // Only bit 1 is read to set UnRead. For 9 (binary 1001) the bit is
                            // set, so UnRead becomes false. For 8 it is clear, so UnRead becomes
                            // true. In both cases the whole value, 9 or 8, is stored in Flags
                            // unchanged.
                            int nFlag = ConvertToInt(s, c);
                            int nFlag2 = 0;
                            if ((nFlag & 1) == 1)
                                nFlag2 = nFlag2 | 1;//MessageFlags.MSGFLAG_READ;
                            o.UnRead = ((nFlag & 1) == 1) ? false : true;
                            if ((nFlag & 8) == 8)
                                nFlag2 = nFlag2 | 8;
                            o.Flags = nFlag;
                            break;
                        case "HidePaperClip":
                            o.HidePaperClip = (s[c].ToString() == "True") ? true : false;
                            break;
                        case "HTMLBody":

                            // The column must hold raw bytes. They are read as GB2312 text,
                            // re-encoded to UTF-8 and decoded back into a string, and then
                            // BodyFormat is set to 2. A non-byte value throws at the cast, which
                            // leaves HTMLBody null and BodyFormat unchanged.
                            o.HTMLBody = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding("gb2312"), Encoding.UTF8, ((byte[])s[c])));
                            o.BodyFormat = 2;
                            break;
                        case "Importance":
                            int nImport = ConvertToInt(s, c);
                            // Values other than 0, 1 or 2 are dropped and the default of 1 is
                            // kept; for example, 5 leaves Importance at 1.
                            if (nImport == 2 || nImport == 1 || nImport == 0)
                                o.Importance = nImport;
                            break;
                        case "InternetCodepage":
                            o.InternetCodepage = ConvertToInt(s, c);
                            break;
                        case "LastModificationTime":
                            if (s[c] != DBNull.Value && s[c].ToString() != "") o.LastModificationTime = DateTime.Parse(s[c].ToString());
                            break;
                        case "IPMClass":
                            o.IPMClass = s[c].ToString();
                            break;
                        case "Mileage":
                            o.Mileage = s[c].ToString();
                            break;
                        case "NoAging":
                            o.NoAging = (s[c].ToString() == "True") ? true : false;
                            break;
                        case "OriginatorDeliveryReportRequested":
                            o.OriginatorDeliveryReportRequested = (s[c].ToString() == "True") ? true : false;
                            break;
                        case "OutlookInternalVersion":
                            o.OutlookInternalVersion = ConvertToInt(s, c);
                            break;
                        case "OutlookVersion":
                            o.OutlookVersion = s[c].ToString();
                            break;
                        case "ReadReceiptRequested":
                            o.ReadReceiptRequested = (s[c].ToString() == "True") ? true : false;
                            break;
                        case "ReceivedByName":
                            o.ReceivedByName = s[c].ToString();
                            break;
                        case "ReceivedTime":
                            if (s[c] != DBNull.Value && s[c].ToString() != "") o.ReceivedTime = DateTime.Parse(s[c].ToString());
                            break;
                        case "RecipientReassignmentProhibited":
                            o.RecipientReassignmentProhibited = (s[c].ToString() == "True") ? true : false;
                            break;
                        case "ReminderSet":
                            o.ReminderSet = (s[c].ToString() == "True") ? true : false;
                            break;
                        case "ReminderTime":
                            if (s[c] != DBNull.Value && s[c].ToString() != "") o.ReminderTime = DateTime.Parse(s[c].ToString());
                            break;
                        case "RTFBody":
                            string path;
                            // TryDecodeBody turns the RTF bytes into a path, and the item stores
                            // that path rather than the RTF text, then marks format 3. The result
                            // of TryDecodeBody is not looked at, so whatever it writes to path is
                            // stored.
                            TryDecodeBody((byte[])s[c], out path);
                            o.RTFBody = path;
                            o.BodyFormat = 3;
                            break;
                        case "SenderEmailAddress":
                            o.SenderEmailAddress = s[c].ToString();
                            break;
                        case "SenderEmailType":
                            o.SenderEmailType = s[c].ToString();
                            break;
                        case "SenderEntryID":
                            // Binary entry IDs become upper-case hex with no separators. For
                            // example, bytes 0x0A and 0xFF give "0A-FF" from BitConverter and
                            // "0AFF" after the replace.
                            o.SenderEntryID = ((byte[])s[c]) != null ? BitConverter.ToString((byte[])s[c]).Replace("-", "") : "";
                            break;
                        case "SenderName":
                            o.SenderName = s[c].ToString();
                            break;
                        case "Sensitivity":
                            int nSens = ConvertToInt(s, c);
                            // Only 0 to 3 are accepted; for example, 4 is dropped and Sensitivity
                            // stays 0.
                            if (nSens == 0 || nSens == 1 || nSens == 2 || nSens == 3)
                                o.Sensitivity = nSens;
                            break;
                        case "SentOn":
                            if (s[c] != DBNull.Value && s[c].ToString() != "") o.SentOn = DateTime.Parse(s[c].ToString());
                            break;
                        case "SentOnBehalfOfEmailAddress":
                            o.SentOnBehalfOfEmailAddress = s[c].ToString();
                            break;
                        case "SentOnBehalfOfEmailType":
                            o.SentOnBehalfOfEmailType = s[c].ToString();
                            break;
                        case "SentOnBehalfOfEntryID":
                            o.SentOnBehalfOfEntryID = ((byte[])s[c]) != null ? BitConverter.ToString((byte[])s[c]).Replace("-", "") : "";
                            break;
                        case "SentOnBehalfOfName":
                            o.SentOnBehalfOfName = s[c].ToString();
                            break;
                        case "Size":
                            o.Size = ConvertToInt(s, c);
                            break;
                        case "Start":
                            if (s[c] != DBNull.Value && s[c].ToString() != "") o.Start = DateTime.Parse(s[c].ToString());
                            break;
                        case "Subject":
                            // The subject passes through StripLeadingControls before it is stored.
                            o.Subject = StripLeadingControls(s[c].ToString());
                            break;
                        case "To":
                            o.To = s[c].ToString();
                            break;
                        case "Type":
                            o.Type = s[c].ToString();
                            break;
                        case "ReminderMinutesBeforeStart":
                            o.ReminderMinutesBeforeStart = ConvertToInt(s, c);
                            break;
                        case "Private":
                            o.Private = (s[c].ToString() == "True") ? true : false;
                            break;
                        case "CommonStart":
                            // These two have no guard of their own. They rely on the empty check
                            // above, and text that cannot be parsed throws into the catch.
                            o.CommonStart = DateTime.Parse(s[c].ToString());
                            break;
                        case "CommonEnd":
                            o.CommonEnd = DateTime.Parse(s[c].ToString());
                            break;
                        case "TaskMode":
                            o.TaskMode = ConvertToInt(s, c);
                            break;
                        case "TypeDescription":
                            o.TypeDescription = s[c].ToString();
                            break;
                        case "LogFlags":
                            o.LogFlags = ConvertToInt(s, c);
                            break;
                        case "Priority":
                            o.Priority = ConvertToInt(s, c);
                            break;
                    };
                }
                catch (Exception ex)
                {
                    // Each failure writes three Fatal entries (the column name, the message and
                    // the stack trace) and does not stop the loop.
                    PSTReaderManager.Logger.Fatal("Unable to fix column " + c.ColumnName);
                    PSTReaderManager.Logger.Fatal(ex.Message);
                    PSTReaderManager.Logger.Fatal(ex.StackTrace);
                }
            }
            // Also reached when some columns failed, so true means only that a row was present.
            return true;
        }
    }
}

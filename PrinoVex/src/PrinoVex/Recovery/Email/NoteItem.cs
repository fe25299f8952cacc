/*
 * Builds one recovered mail-note object from a single DataRow of message columns plus a table of
 * attachment rows. The constructor first resets every field to a fixed default, stores the message
 * id and attachment table in base-class fields, and only then lets LoadMsgProperties overwrite
 * fields from the row's columns. After that it hands the attachment table to readAttachments in
 * the base class. Each public property is a plain get/set over one backing field, so a value read
 * later is either the default from SetDefault, a value parsed from the row, or whatever a caller
 * assigned afterwards.
 */
using System;
using System.Text;
using System.Data;
using PrinoVex.Recovery.Email;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Serializable so that the object, with all the fields below and those inherited from
    /// GenericMessageItem, can go through .NET runtime serialization; only the internal constructor
    /// builds it from row data.
    /// </summary>
    [Serializable]
    public class NoteItem : GenericMessageItem
    {
        /// <summary>
        /// Backing fields for the public properties; SetDefault gives each of them a starting
        /// value, except m_Contacts, which keeps the CLR default of null until a "Contacts" column
        /// supplies text.
        /// </summary>
        private int m_Reserved4; private int m_Reserved5; private bool m_AlternateRecipientAllowed; private bool m_AutoForwarded; private string m_BCC; private string m_BillingInformation; private string m_Body; private int m_BodyFormat; private string m_Categories; private string m_CC; private int m_Color; private string m_Companies; private string m_Contacts; private string m_ConversationIndex; private string m_ConversationTopic; private System.DateTime m_CreationTime; private System.DateTime m_DeferredDeliveryTime; private bool m_DeleteAfterSubmit; private bool m_DownloadPictures; private string m_EntryID; private System.DateTime m_ExpiryTime; private int m_Flags; private System.DateTime m_FlagDueBy; private int m_FlagIcon; private string m_FlagRequest; private int m_FlagStatus; private int m_Height; private bool m_HidePaperClip; private string m_HTMLBody; private int m_Importance; private int m_InternetCodepage; private System.DateTime m_LastModificationTime; private int m_Left; private string m_Mileage; private bool m_Modified; private bool m_NoAging; private bool m_OriginatorDeliveryReportRequested; private int m_OutlookInternalVersion; private string m_OutlookVersion; private bool m_Read; private bool m_ReadReceiptRequested; private string m_ReceivedByEntryID; private string m_ReceivedByName; private string m_ReceivedOnBehalfOfEntryID; private string m_ReceivedOnBehalfOfName; private System.DateTime m_ReceivedTime; private bool m_RecipientReassignmentProhibited; private bool m_ReminderOverrideDefault; private bool m_ReminderPlaySound; private bool m_ReminderSet; private string m_ReminderSoundFile; private System.DateTime m_ReminderTime; private string m_ReplyRecipientNames; private string m_RTFBody; private string m_SenderEmailAddress; private string m_SenderEmailType; private string m_SenderEntryID; private string m_SenderName; private int m_Sensitivity; private bool m_Sent; private System.DateTime m_SentOn; private string m_SentOnBehalfOfEmailAddress; private string m_SentOnBehalfOfEmailType; private string m_SentOnBehalfOfEntryID; private string m_SentOnBehalfOfName; private int m_Size; private string m_Subject; private bool m_Submitted; private string m_To; private int m_Top; private bool m_UnRead; private string m_VotingOptions; private string m_VotingResponse; private int m_Width;
        /// <summary>
        /// Extra state beyond the field block above; SetDefault starts m_Priority at 1 and the
        /// other two at 0 and false.
        /// </summary>
        private int m_TaskMode; private int m_Priority; private bool m_HasAttachment;
        /// <summary>
        /// Exposed under a leading-underscore name while the field itself has the m_ prefix; starts
        /// at 0 and no column in LoadMsgProperties writes it, so only a caller can change it.
        /// </summary>
        public int _Reserved4 { get { return this.m_Reserved4; } set { this.m_Reserved4 = value; } }
        public int _Reserved5 { get { return this.m_Reserved5; } set { this.m_Reserved5 = value; } }

        public bool AlternateRecipientAllowed { get { return this.m_AlternateRecipientAllowed; } set { this.m_AlternateRecipientAllowed = value; } }
        public bool AutoForwarded { get { return this.m_AutoForwarded; } set { this.m_AutoForwarded = value; } }
        public string BCC { get { return this.m_BCC; } set { this.m_BCC = value; } }
        public string BillingInformation { get { return this.m_BillingInformation; } set { this.m_BillingInformation = value; } }
        public string Body { get { return this.m_Body; } set { this.m_Body = value; } }
        public int BodyFormat { get { return this.m_BodyFormat; } set { this.m_BodyFormat = value; } }
        public string Categories { get { return this.m_Categories; } set { this.m_Categories = value; } }
        public string CC { get { return this.m_CC; } set { this.m_CC = value; } }
        public int Color { get { return this.m_Color; } set { this.m_Color = value; } }
        public string Companies { get { return this.m_Companies; } set { this.m_Companies = value; } }
        public string Contacts { get { return this.m_Contacts; } set { this.m_Contacts = value; } }
        public string ConversationIndex { get { return this.m_ConversationIndex; } set { this.m_ConversationIndex = value; } }
        public string ConversationTopic { get { return this.m_ConversationTopic; } set { this.m_ConversationTopic = value; } }
        public System.DateTime CreationTime { get { return this.m_CreationTime; } set { this.m_CreationTime = value; } }
        public System.DateTime DeferredDeliveryTime { get { return this.m_DeferredDeliveryTime; } set { this.m_DeferredDeliveryTime = value; } }
        public bool DeleteAfterSubmit { get { return this.m_DeleteAfterSubmit; } set { this.m_DeleteAfterSubmit = value; } }
        public bool DownloadPictures { get { return this.m_DownloadPictures; } set { this.m_DownloadPictures = value; } }
        public string EntryID { get { return this.m_EntryID; } set { this.m_EntryID = value; } }
        public System.DateTime ExpiryTime { get { return this.m_ExpiryTime; } set { this.m_ExpiryTime = value; } }
        public int Flags { get { return this.m_Flags; } set { this.m_Flags = value; } }
        public System.DateTime FlagDueBy { get { return this.m_FlagDueBy; } set { this.m_FlagDueBy = value; } }
        public int FlagIcon { get { return this.m_FlagIcon; } set { this.m_FlagIcon = value; } }
        public string FlagRequest { get { return this.m_FlagRequest; } set { this.m_FlagRequest = value; } }
        public int FlagStatus { get { return this.m_FlagStatus; } set { this.m_FlagStatus = value; } }
        public int Height { get { return this.m_Height; } set { this.m_Height = value; } }
        public bool HidePaperClip { get { return this.m_HidePaperClip; } set { this.m_HidePaperClip = value; } }
        public string HTMLBody { get { return this.m_HTMLBody; } set { this.m_HTMLBody = value; } }
        public int Importance { get { return this.m_Importance; } set { this.m_Importance = value; } }
        public int InternetCodepage { get { return this.m_InternetCodepage; } set { this.m_InternetCodepage = value; } }
        public System.DateTime LastModificationTime { get { return this.m_LastModificationTime; } set { this.m_LastModificationTime = value; } }
        public int Left { get { return this.m_Left; } set { this.m_Left = value; } }
        /// <summary>
        /// Has no field of its own: reads and writes the inherited m_IPMClass, which SetDefault
        /// sets to "IPM.Note" and a "MessageClass" column may replace.
        /// </summary>
        public string MessageClass { get { return this.m_IPMClass; } set { this.m_IPMClass = value; } }
        public string Mileage { get { return this.m_Mileage; } set { this.m_Mileage = value; } }
        public bool Modified { get { return this.m_Modified; } set { this.m_Modified = value; } }
        public bool NoAging { get { return this.m_NoAging; } set { this.m_NoAging = value; } }
        public bool OriginatorDeliveryReportRequested { get { return this.m_OriginatorDeliveryReportRequested; } set { this.m_OriginatorDeliveryReportRequested = value; } }
        public int OutlookInternalVersion { get { return this.m_OutlookInternalVersion; } set { this.m_OutlookInternalVersion = value; } }
        public string OutlookVersion { get { return this.m_OutlookVersion; } set { this.m_OutlookVersion = value; } }
        public bool Read { get { return this.m_Read; } set { this.m_Read = value; } }
        public bool ReadReceiptRequested { get { return this.m_ReadReceiptRequested; } set { this.m_ReadReceiptRequested = value; } }
        public string ReceivedByEntryID { get { return this.m_ReceivedByEntryID; } set { this.m_ReceivedByEntryID = value; } }
        public string ReceivedByName { get { return this.m_ReceivedByName; } set { this.m_ReceivedByName = value; } }
        public string ReceivedOnBehalfOfEntryID { get { return this.m_ReceivedOnBehalfOfEntryID; } set { this.m_ReceivedOnBehalfOfEntryID = value; } }
        public string ReceivedOnBehalfOfName { get { return this.m_ReceivedOnBehalfOfName; } set { this.m_ReceivedOnBehalfOfName = value; } }
        public System.DateTime ReceivedTime { get { return this.m_ReceivedTime; } set { this.m_ReceivedTime = value; } }
        public bool RecipientReassignmentProhibited { get { return this.m_RecipientReassignmentProhibited; } set { this.m_RecipientReassignmentProhibited = value; } }
        public bool ReminderOverrideDefault { get { return this.m_ReminderOverrideDefault; } set { this.m_ReminderOverrideDefault = value; } }
        public bool ReminderPlaySound { get { return this.m_ReminderPlaySound; } set { this.m_ReminderPlaySound = value; } }
        public bool ReminderSet { get { return this.m_ReminderSet; } set { this.m_ReminderSet = value; } }
        public string ReminderSoundFile { get { return this.m_ReminderSoundFile; } set { this.m_ReminderSoundFile = value; } }
        public System.DateTime ReminderTime { get { return this.m_ReminderTime; } set { this.m_ReminderTime = value; } }
        public string ReplyRecipientNames { get { return this.m_ReplyRecipientNames; } set { this.m_ReplyRecipientNames = value; } }
        public string RTFBody { get { return this.m_RTFBody; } set { this.m_RTFBody = value; } }
        public string SenderEmailAddress { get { return this.m_SenderEmailAddress; } set { this.m_SenderEmailAddress = value; } }
        public string SenderEmailType { get { return this.m_SenderEmailType; } set { this.m_SenderEmailType = value; } }
        public string SenderEntryID { get { return this.m_SenderEntryID; } set { this.m_SenderEntryID = value; } }
        public string SenderName { get { return this.m_SenderName; } set { this.m_SenderName = value; } }
        public int Sensitivity { get { return this.m_Sensitivity; } set { this.m_Sensitivity = value; } }
        public bool Sent { get { return this.m_Sent; } set { this.m_Sent = value; } }
        public System.DateTime SentOn { get { return this.m_SentOn; } set { this.m_SentOn = value; } }
        public string SentOnBehalfOfEmailAddress { get { return this.m_SentOnBehalfOfEmailAddress; } set { this.m_SentOnBehalfOfEmailAddress = value; } }
        public string SentOnBehalfOfEmailType { get { return this.m_SentOnBehalfOfEmailType; } set { this.m_SentOnBehalfOfEmailType = value; } }
        public string SentOnBehalfOfEntryID { get { return this.m_SentOnBehalfOfEntryID; } set { this.m_SentOnBehalfOfEntryID = value; } }
        public string SentOnBehalfOfName { get { return this.m_SentOnBehalfOfName; } set { this.m_SentOnBehalfOfName = value; } }
        public int Size { get { return this.m_Size; } set { this.m_Size = value; } }
        public string Subject { get { return this.m_Subject; } set { this.m_Subject = value; } }
        public bool Submitted { get { return this.m_Submitted; } set { this.m_Submitted = value; } }
        public string To { get { return this.m_To; } set { this.m_To = value; } }
        public int Top { get { return this.m_Top; } set { this.m_Top = value; } }
        public bool UnRead { get { return this.m_UnRead; } set { this.m_UnRead = value; } }
        public string VotingOptions { get { return this.m_VotingOptions; } set { this.m_VotingOptions = value; } }
        public string VotingResponse { get { return this.m_VotingResponse; } set { this.m_VotingResponse = value; } }
        public int Width { get { return this.m_Width; } set { this.m_Width = value; } }
        public int TaskMode { get { return this.m_TaskMode; } set { this.m_TaskMode = value; } }
        /// <summary>
        /// Defaults to 1; LoadMsgProperties sets it only when the "Priority" column's value is a
        /// string holding a whole number.
        /// </summary>
        public int Priority
        {
            get
            {
                return this.m_Priority;
            }
            set
            {
                this.m_Priority = value;
            }
        }
        /// <summary>
        /// Starts false and becomes true only when the row's "PST2010MessageHasAttachments" column
        /// renders as the exact text "True"; it is set independently of the attachment table passed
        /// to the constructor.
        /// </summary>
        public bool HasAttachment
        {
            get
            {
                return this.m_HasAttachment;
            }
            set
            {
                this.m_HasAttachment = value;
            }
        }
        /// <summary>
        /// Internal, so only code in the same assembly builds notes. Row columns that are missing,
        /// null or unparsable never make construction fail; the affected fields keep their
        /// defaults.
        /// </summary>
        internal NoteItem(Int64 p_msgID, DataRow p_objDataRow, DataTable p_Attachments)
        {
            // Defaults must be written before LoadMsgProperties runs, so that row values replace
            // them rather than the other way round.
            SetDefault();
            // Constructor
            base.m_IsDeleted = true;
            // The id and attachment table are stored in base-class fields before any parsing, so
            // they are in place when readAttachments runs below.
            base.m_msgID = p_msgID;
            base.m_msgAttachments = p_Attachments;
            base.m_IsDeleted = false;

            // The bool result is discarded; a null row just leaves every field at its default.
            LoadMsgProperties(p_objDataRow);
            // Runs after the row is parsed; it takes the same table that was stored in
            // m_msgAttachments two lines up.
            readAttachments(p_Attachments);

        }

        /// <summary>
        /// Puts every field into a known state: nulls for text, 0 or false for most numbers and
        /// flags, DateTime.MinValue for creation, modification, receive and send times, and a fixed
        /// far date for deferred delivery, expiry, flag due and reminder times.
        /// </summary>
        void SetDefault()
        {

            this.m_Reserved4 = 0;
            this.m_Reserved5 = 0;

            this.m_AlternateRecipientAllowed = false;
            this.m_AutoForwarded = false;
            this.m_BCC = null;
            this.m_BillingInformation = null;
            this.m_Body = null;
            this.m_BodyFormat = 0;
            this.m_Categories = null;
            this.m_CC = null;
            this.m_Color = 0;
            this.m_Companies = null;
            this.m_ConversationIndex = null;
            this.m_ConversationTopic = null;
            this.m_CreationTime = System.DateTime.MinValue;
            // Day and month are both 01, so day-first and month-first cultures parse this string
            // to the same date; the value stays unless a column overwrites it, and no case in
            // LoadMsgProperties writes m_DeferredDeliveryTime.
            this.m_DeferredDeliveryTime = DateTime.Parse("01/01/4501 00:00:00");
            this.m_DeleteAfterSubmit = false;
            this.m_DownloadPictures = false;
            this.m_EntryID = null;
            this.m_ExpiryTime = DateTime.Parse("01/01/4501 00:00:00");
            // Starts with the low bit set; an "MFlags" column rebuilds this value from scratch,
            // keeping only bits 1 and 8.
            this.m_Flags = 1;
            this.m_FlagDueBy = DateTime.Parse("01/01/4501 00:00:00");
            this.m_FlagIcon = 0;
            this.m_FlagRequest = null;
            this.m_FlagStatus = 0;
            this.m_Height = 0;
            this.m_HidePaperClip = false;
            this.m_HTMLBody = null;
            // Default of 1 is also what survives when the "Importance" column holds anything other
            // than 0, 1 or 2.
            this.m_Importance = 1;
            // Inherited field behind MessageClass; a row without a usable "MessageClass" column
            // leaves "IPM.Note".
            this.m_IPMClass = "IPM.Note";
            this.m_InternetCodepage = 0;
            this.m_LastModificationTime = System.DateTime.MinValue;
            this.m_Left = 0;
            this.m_Mileage = null;
            this.m_Modified = false;
            this.m_NoAging = false;
            this.m_OriginatorDeliveryReportRequested = false;
            this.m_OutlookInternalVersion = 0;
            this.m_OutlookVersion = null;
            // Starts true; an "MFlags" column whose low bit is clear turns it false.
            this.m_Read = true;
            this.m_ReadReceiptRequested = false;
            this.m_ReceivedByEntryID = null;
            this.m_ReceivedByName = null;
            this.m_ReceivedOnBehalfOfEntryID = null;
            this.m_ReceivedOnBehalfOfName = null;
            this.m_ReceivedTime = System.DateTime.MinValue;
            this.m_RecipientReassignmentProhibited = false;
            this.m_ReminderOverrideDefault = false;
            this.m_ReminderPlaySound = false;
            this.m_ReminderSet = false;
            this.m_ReminderSoundFile = null;
            this.m_ReminderTime = DateTime.Parse("01/01/4501 00:00:00");
            this.m_ReplyRecipientNames = null;
            this.m_RTFBody = null;
            this.m_SenderEmailAddress = null;
            this.m_SenderEmailType = null;
            this.m_SenderEntryID = null;
            this.m_SenderName = null;
            this.m_Sensitivity = 0;
            this.m_Sent = false;
            this.m_SentOn = DateTime.MinValue;
            this.m_SentOnBehalfOfEmailAddress = null;
            this.m_SentOnBehalfOfEmailType = null;
            this.m_SentOnBehalfOfEntryID = null;
            this.m_SentOnBehalfOfName = null;
            this.m_Size = 0;
            this.m_Subject = null;
            this.m_Submitted = false;
            this.m_To = null;
            this.m_Top = 0;
            // Independent of m_Read; no column writes m_UnRead, so it stays false unless a caller
            // sets it.
            this.m_UnRead = false;
            this.m_VotingOptions = null;
            this.m_VotingResponse = null;
            this.m_Width = 0;
            this.m_TaskMode = 0;
            // Matches the Priority default described above; an unparsable "Priority" value leaves
            // this 1.
            this.m_Priority = 1;
            this.m_HasAttachment = false;
        }

        /// <summary>
        /// Walks the row's columns in table order and copies each recognized column into one field,
        /// converting text to int, bool, DateTime or hex as the case needs. Returns false only for
        /// a null row, otherwise true, even when some columns failed to parse.
        /// </summary>
        private bool LoadMsgProperties(DataRow o)
        {
            // Receives the decompressed text from TryDecompress; starting empty means a failed
            // decompress leaves an empty string rather than null.
            string chkrsstr = string.Empty;
            if (o == null)
                return false;
            string NAME = null;
            // Columns with names not listed in the switch are skipped silently, so extra columns
            // in the source table have no effect.
            foreach (DataColumn dc in o.Table.Columns)
            {
                // Scratch values reused by the numeric cases; declared per column so nothing
                // carries over between columns.
                int temp; int value; int icon;
                try
                {
                    // Null and empty cells are skipped before the switch, so a column that exists
                    // but has no value never overwrites a default.
                    if (o[dc] == System.DBNull.Value || string.IsNullOrEmpty(o[dc].ToString()))
                    {
                        continue;
                    }
                    NAME = dc.ColumnName;
                    // String switch matching is ordinal and case-sensitive, so "Body" and "body"
                    // are different columns and go to different fields.
                    switch (NAME)
                    {
                        case "MessageFlags":
                            this.m_AlternateRecipientAllowed = (o[dc].ToString() == "True");
                            break;
                        case "BCC":
                            this.m_BCC = o[dc].ToString();
                            break;
                        case "BillingInformation":
                            this.m_BillingInformation = o[dc].ToString();
                            break;
                        case "Body":
                            this.m_Body = o[dc].ToString();
                            break;
                        case "BodyFormat":
                            // Int32.Parse throws on text like "2.5" or "abc"; the catch at the
                            // bottom swallows it and the field keeps its previous value.
                            this.m_BodyFormat = Int32.Parse(o[dc].ToString());
                            break;
                        case "Categories":
                            this.m_Categories = o[dc].ToString();
                            break;
                        case "CC":
                            this.m_CC = o[dc].ToString();
                            break;
                        case "Color":
                            this.m_Color = Int32.Parse(o[dc].ToString());
                            // Values outside 0 to 4 are clamped to 3, not rejected: a stored 7
                            // becomes 3, a stored 2 stays 2.
                            if (this.m_Color < 0 || this.m_Color > 4)
                                this.m_Color = 3;
                            break;
                        case "Companies":
                            this.m_Companies = o[dc].ToString();
                            break;
                        case "Contacts":
                            this.m_Contacts = o[dc].ToString();
                            break;
                        case "ConversationIndex":
                            this.m_ConversationIndex = o[dc].ToString();
                            break;
                        case "ConversationTopic":
                            this.m_ConversationTopic = o[dc].ToString();
                            break;
                        case "CreationTime":
                            if (o[dc] != System.DBNull.Value && o[dc].ToString() != "")
                                this.m_CreationTime = DateTime.Parse(o[dc].ToString());
                            break;
                        case "FlagDueBy":
                            if (o[dc] != System.DBNull.Value && o[dc].ToString() != "")
                                this.m_FlagDueBy = DateTime.Parse(o[dc].ToString());
                            break;
                        case "FlagIcon":
                            this.m_FlagIcon = Int32.Parse(o[dc].ToString());
                            break;
                        case "FlagRequest":
                            this.m_FlagRequest = o[dc].ToString();
                            break;
                        case "MFlags":
                            // Only bits 1 and 8 of the stored number are kept in m_Flags and read
                            // into m_Read and m_Sent. Example: value 9 gives temp 9, Read true,
                            // Sent false; value 2 gives temp 0, Read false, Sent true.
                            value = Int32.Parse(o[dc].ToString());
                            temp = 0;
                            temp = ((value & 1) == 1) ? temp | 1 : temp;
                            this.m_Read = ((value & 1) == 1) ? true : false;
                            temp = ((value & 8) == 8) ? temp | 8 : temp;
                            this.m_Sent = ((value & 8) == 8) ? false : true;
                            this.m_Flags = temp;
                            break;
                        case "Height":
                            this.m_Height = Int32.Parse(o[dc].ToString());
                            break;
                        case "HidePaperClip":
                            // Bool columns are compared against the exact text "True", which is
                            // what bool.ToString returns; any other text, including "true" or "1",
                            // gives false.
                            this.m_HidePaperClip = (o[dc].ToString() == "True");
                            break;
                        case "body":
                            // The cell must be a byte array or the cast throws and is swallowed.
                            // The bytes are converted from code page 1252 to UTF-8 and then
                            // decoded as UTF-8, which yields the same text as decoding them
                            // directly as 1252.
                            this.m_HTMLBody = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.Convert(System.Text.Encoding.GetEncoding(1252), System.Text.Encoding.UTF8, (byte[])o[dc]));
                            break;
                        case "Importance":
                            // Only 0, 1 and 2 are accepted; any other number, say 5, leaves
                            // m_Importance at its default of 1 without an error.
                            icon = Int32.Parse(o[dc].ToString());
                            if (icon == 2 || icon == 1 || icon == 0)
                                this.m_Importance = icon;
                            break;
                        case "InternetCodepage":
                            this.m_InternetCodepage = Int32.Parse(o[dc].ToString());
                            break;
                        case "LastModificationTime":
                            if (o[dc] != System.DBNull.Value && o[dc].ToString() != "")
                                this.m_LastModificationTime = DateTime.Parse(o[dc].ToString());
                            break;
                        case "Left":
                            this.m_Left = Int32.Parse(o[dc].ToString());
                            break;
                        case "MessageClass":
                            // Writes the inherited field directly, replacing the "IPM.Note"
                            // default.
                            m_IPMClass = o[dc].ToString();
                            break;
                        case "Mileage":
                            this.m_Mileage = o[dc].ToString();
                            break;
                        case "NoAging":
                            this.m_NoAging = (o[dc].ToString() == "True");
                            break;
                        case "ReadReceiptRequestedFlag":
                            this.m_OriginatorDeliveryReportRequested = (o[dc].ToString() == "True");
                            break;
                        case "OutlookInternalVersion":
                            this.m_OutlookInternalVersion = Int32.Parse(o[dc].ToString());
                            break;
                        case "OutlookVersion":
                            this.m_OutlookVersion = o[dc].ToString();
                            break;
                        case "ReadReceiptRequested":
                            this.m_ReadReceiptRequested = (o[dc].ToString() == "True");
                            break;
                        case "ReceivedByEntryID":
                            if (o[dc] != System.DBNull.Value && o[dc].ToString() != "")
                                this.m_ReceivedTime = DateTime.Parse(o[dc].ToString());
                            break;
                        case "ReminderOverrideDefault":
                            this.m_RecipientReassignmentProhibited = (o[dc].ToString() == "True");
                            break;
                        case "ReminderSet":
                            this.m_ReminderSet = (o[dc].ToString() == "True");
                            break;
                        case "ReminderTime":
                            if (o[dc] != System.DBNull.Value && o[dc].ToString() != "")
                                this.m_ReminderTime = DateTime.Parse(o[dc].ToString());
                            break;
                        case "Subject":
                            GenericMessageItem.TryDecompress((byte[])o[dc], out chkrsstr);
                            this.m_RTFBody = chkrsstr;
                            break;
                        case "SenderEmailAddress":
                            this.m_SenderEmailAddress = o[dc].ToString();
                            break;
                        case "SenderEmailType":
                            this.m_SenderEmailType = o[dc].ToString();
                            break;
                        case "SenderEntryID":
                            // Entry ids are stored as uppercase hex with no separators: bytes 0x0A
                            // and 0x1B give "0A-1B" from BitConverter, then "0A1B" after the
                            // dashes are removed. A cell that is not a byte array throws on the
                            // cast and leaves the field null.
                            this.m_SenderEntryID = (byte[])o[dc] != null ? BitConverter.ToString((byte[])o[dc]).Replace("-", "") : "";
                            break;
                        case "SenderName":
                            this.m_SenderName = o[dc].ToString();
                            break;
                        case "Sensitivity":
                            // Only 0 to 3 are accepted; any other number, such as 7, leaves
                            // m_Sensitivity at 0, because the inner switch has no default branch.
                            value = Int32.Parse(o[dc].ToString());
                            switch (value)
                            {
                                case 3: case 0: case 1: case 2: this.m_Sensitivity = value; break;
                            }
                            break;
                        case "DeliverTime":
                            // The "DeliverTime" column fills SentOn; DateTime.Parse uses the
                            // current culture, so the same stored text can read differently on
                            // machines with different date settings.
                            if (o[dc] != System.DBNull.Value && o[dc].ToString() != "")
                                this.m_SentOn = DateTime.Parse(o[dc].ToString());
                            break;
                        case "SentOnBehalfOfEmailAddress":
                            this.m_SentOnBehalfOfEmailAddress = o[dc].ToString();
                            break;
                        case "SentOnBehalfOfEmailType":
                            this.m_SentOnBehalfOfEmailType = o[dc].ToString();
                            break;
                        case "SentOnBehalfOfEntryID":
                            // Same hex conversion as SenderEntryID: each byte becomes two
                            // uppercase hex digits with no separators.
                            this.m_SentOnBehalfOfEntryID = (byte[])o[dc] != null ? BitConverter.ToString((byte[])o[dc]).Replace("-", "") : "";
                            break;
                        case "SentOnBehalfOfName":
                            this.m_SentOnBehalfOfName = o[dc].ToString();
                            break;
                        case "MessageSize":
                            // Int32.Parse fails for sizes beyond int range; the catch then leaves
                            // m_Size at 0.
                            this.m_Size = Int32.Parse(o[dc].ToString());
                            break;
                        case "Tortibs":
                            this.m_Subject = o[dc].ToString();
                            break;
                        case "DisplayTo":
                            this.m_To = o[dc].ToString();
                            break;
                        case "Top":
                            this.m_Top = Int32.Parse(o[dc].ToString());
                            break;
                        case "Width":
                            this.m_Width = Int32.Parse(o[dc].ToString());
                            break;
                        case "Priority":
                            // Unlike the other numeric cases, this casts the cell to string, so a
                            // column typed as a number throws InvalidCastException and Priority
                            // stays at 1.
                            this.m_Priority = Int32.Parse((string)o[dc]);
                            break;
                        case "TaskMode":
                            // Same string cast as Priority; a non-string cell leaves m_TaskMode at
                            // 0.
                            this.m_TaskMode = Int32.Parse((string)o[dc]);
                            break;
                        case "PST2010MessageHasAttachments":
                            this.m_HasAttachment = (o[dc].ToString() == "True");
                            break;
                    }
                }
                catch (System.Exception) { }
            }
            // Reached for any non-null row, whether or not individual columns were applied.
            return true;
        }
    }
}

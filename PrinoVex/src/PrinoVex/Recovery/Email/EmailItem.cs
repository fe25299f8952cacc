/*
 * Builds one email record from a row of a DataTable, plus separate attachment and recipient
 * tables, and exposes each value through plain get/set properties. The internal constructor resets
 * fields to defaults, marks the item deleted and stores the source tables in inherited fields. It
 * then reads recipients, then the row's columns, then attachments. ReadProperties visits every
 * column of the row and compares its name with strings returned by
 * CryptoLoader.DecodeResourceString. It converts each matching cell into one field, and a failure
 * in any single cell only leaves that field at its default. Fields that no column matches keep the
 * values InitializeDefaults gave them, and the setters afterwards only overwrite single fields
 * with no cross-checks.
 */
using System;
using System.Data;
using Cryptography.Loader;

namespace PrinoVex.Recovery.Email
{

    /// <summary>
    /// Serializable email record derived from GenericMessageItem. It also uses inherited fields
    /// (m_IPMClass, m_Recipients, m_IsDeleted, m_msgID, m_msgAttachments, m_msgRecipients) that the
    /// constructor and two properties read or write. Instances can only be built inside the
    /// assembly, because the constructor is internal and takes a DataRow and DataTables.
    /// </summary>
    [Serializable()]
    public class EmailItem : GenericMessageItem
    {
        /// <summary>
        /// Zeroed by InitializeDefaults. No column in ReadProperties writes it, so it changes only
        /// through the _Reserved4 setter.
        /// </summary>
        private int m_Reserved4;
        /// <summary>
        /// Same as m_Reserved4: zero after construction and written only by the _Reserved5 setter.
        /// </summary>
        private int m_Reserved5;
        /// <summary>
        /// Filled by ReadProperties by comparing the cell text with the string from
        /// DecodeResourceString(3308). The match is case-sensitive and ordinal, so any other text,
        /// including a differently cased form, gives false.
        /// </summary>
        private bool m_AlternateRecipientAllowed;
        /// <summary>
        /// No column in ReadProperties writes this flag, so it is false unless the AutoForwarded
        /// setter is used.
        /// </summary>
        private bool m_AutoForwarded;
        /// <summary>
        /// Cell text taken with ToString. It stays null when its column is missing, holds DBNull or
        /// converts to empty text.
        /// </summary>
        private string m_BCC;
        private string m_BillingInformation;
        /// <summary>
        /// Plain-text body as stored in the row. It is independent of m_HTMLBody and m_RTFBody, and
        /// nothing here keeps the three in step.
        /// </summary>
        private string m_Body;
        /// <summary>
        /// InitializeDefaults does not assign this field, so it starts at the CLR default null and
        /// only a matching column fills it.
        /// </summary>
        private string m_BodyPrefix;
        /// <summary>
        /// Parsed with int.Parse. Text that is not a whole number throws inside the per-column try,
        /// so the field keeps 0.
        /// </summary>
        private int m_BodyFormat;
        private string m_Categories;
        private string m_CC;
        private string m_Companies;
        /// <summary>
        /// Like m_BodyPrefix, InitializeDefaults skips this field, so it relies on the CLR default
        /// null when no column fills it.
        /// </summary>
        private string m_Contacts;
        private string m_ConversationIndex;
        private string m_ConversationTopic;
        /// <summary>
        /// DateTime.MinValue after InitializeDefaults, which lets callers tell "no usable date in
        /// the row" from a real date. DateTime.Parse uses the current culture, so the same text can
        /// give different dates on differently configured machines.
        /// </summary>
        private DateTime m_CreationTime;
        /// <summary>
        /// No column writes this, so it stays DateTime.MinValue unless the setter is used.
        /// </summary>
        private DateTime m_DeferredDeliveryTime;
        private bool m_DeleteAfterSubmit;
        private bool m_DownloadPictures;
        private string m_EntryID;
        /// <summary>
        /// Starts as the date parsed from DecodeResourceString(1212). ReadProperties never
        /// overwrites it.
        /// </summary>
        private DateTime m_ExpiryTime;
        /// <summary>
        /// Starts at 1. When the status column is present it is replaced by that column's value
        /// masked down to bits 1 and 8.
        /// </summary>
        private int m_Flags;
        /// <summary>
        /// Shares its default with m_ExpiryTime and m_ReminderTime: all three are parsed from the
        /// same resource string in InitializeDefaults.
        /// </summary>
        private DateTime m_FlagDueBy;
        private int m_FlagIcon;
        private string m_FlagRequest;
        /// <summary>
        /// Zeroed by InitializeDefaults and never written by ReadProperties. The status column
        /// feeds m_Flags, m_UnRead and m_Sent instead.
        /// </summary>
        private int m_FlagStatus;
        private bool m_HidePaperClip;
        /// <summary>
        /// Text produced by converting m_ByteArrHtmlBody from a fixed source encoding into UTF-8. A
        /// matching column sets the two fields together, but the public setters change them
        /// separately.
        /// </summary>
        private string m_HTMLBody;
        /// <summary>
        /// The byte array taken straight from the row by a cast, with no copy. The row and this
        /// item hold the same array object.
        /// </summary>
        private byte[] m_ByteArrHtmlBody;
        /// <summary>
        /// Defaults to 1. ReadProperties only replaces it with 0, 1 or 2 and ignores any other
        /// number.
        /// </summary>
        private int m_Importance;
        /// <summary>
        /// Read from its own column. The HTML conversion in ReadProperties does not use it; it
        /// takes its source encoding from a resource string.
        /// </summary>
        private int m_InternetCodepage;
        private DateTime m_LastModificationTime;
        private string m_Mileage;
        /// <summary>
        /// Never set during construction, so it is false until the Modified setter is called.
        /// </summary>
        private bool m_Modified;
        private bool m_NoAging;
        private bool m_OriginatorDeliveryReportRequested;
        private int m_OutlookInternalVersion;
        private string m_OutlookVersion;
        private string m_Parent;
        /// <summary>
        /// Not derived from the row. The status column fills m_UnRead instead, so Read and UnRead
        /// can disagree.
        /// </summary>
        private bool m_Read;
        private bool m_ReadReceiptRequested;
        private string m_ReceivedByEntryID;
        private string m_ReceivedByName;
        private string m_ReceivedOnBehalfOfEntryID;
        private string m_ReceivedOnBehalfOfName;
        /// <summary>
        /// DateTime.MinValue unless a non-empty cell parses as a date.
        /// </summary>
        private DateTime m_ReceivedTime;
        private bool m_RecipientReassignmentProhibited;
        private bool m_ReminderOverrideDefault;
        private bool m_ReminderPlaySound;
        private bool m_ReminderSet;
        private string m_ReminderSoundFile;
        private DateTime m_ReminderTime;
        private string m_ReplyRecipientNames;
        /// <summary>
        /// Whatever string GenericMessageItem.TryDecompress writes to its out parameter for the
        /// column's bytes. The call's return value is not checked.
        /// </summary>
        private string m_RTFBody;
        private string m_SenderEmailAddress;
        private string m_SenderEmailType;
        /// <summary>
        /// Hex text of the raw entry bytes, built with BitConverter.ToString and then stripped of
        /// every occurrence of the string from DecodeResourceString(3314).
        /// </summary>
        private string m_SenderEntryID;
        private string m_SenderName;
        /// <summary>
        /// Defaults to 0. ReadProperties only accepts 0 to 3.
        /// </summary>
        private int m_Sensitivity;
        /// <summary>
        /// Defaults to true. The status column sets it to false when bit 8 of the cell value is
        /// set.
        /// </summary>
        private bool m_Sent;
        private DateTime m_SentOn;
        private string m_SentOnBehalfOfEmailAddress;
        private string m_SentOnBehalfOfEmailType;
        private string m_SentOnBehalfOfEntryID;
        private string m_SentOnBehalfOfName;
        /// <summary>
        /// int.Parse of the cell text. A number beyond int range throws OverflowException, which
        /// the per-column catch absorbs, leaving 0.
        /// </summary>
        private int m_Size;
        private string m_Subject;
        /// <summary>
        /// No column writes this, so it stays null unless set through the property.
        /// </summary>
        private string m_Submitted;
        private string m_To;
        /// <summary>
        /// False after InitializeDefaults. Once the status column is read it becomes true whenever
        /// bit 1 is clear, so "no status column" and "status with bit 1 clear" give opposite
        /// values.
        /// </summary>
        private bool m_UnRead;
        /// <summary>
        /// Neither voting field is read from the row. Both stay null unless their setters are used.
        /// </summary>
        private string m_VotingOptions;
        private string m_VotingResponse;
        private string m_InetAcctID;
        private string m_InetAcctName;
        /// <summary>
        /// Hex text of the cell's bytes, built like m_SenderEntryID but without the null test on
        /// the cast result.
        /// </summary>
        private string m_RemoteEID;
        private string m_XMailer;
        private string m_NextSendAcct;
        private string m_PrimarySentAcct;
        /// <summary>
        /// Whole header text from the row, stored as is with no parsing into parts.
        /// </summary>
        private string m_TransportMessageHeader;
        private string m_InternetMessageID;
        /// <summary>
        /// The last field that ReadProperties fills; it copies the cell text unchanged.
        /// </summary>
        private string m_ListUnsubscribe;

        /// <summary>
        /// Exposes a field that construction only zeroes. Whatever a caller stores here is kept as
        /// is.
        /// </summary>
        public int _Reserved4
        {
            // MethodImplOptions.NoInlining stops the JIT from inlining this accessor, so each get
            // or set stays a real call. The same attribute is on every accessor and method in the
            // class.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Reserved4; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Reserved4 = value; }
        }
        public int _Reserved5
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Reserved5; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Reserved5 = value; }
        }
        /// <summary>
        /// Reflects the row only if the matching cell text equals the resource string exactly.
        /// Otherwise it is false.
        /// </summary>
        public bool AlternateRecipientAllowed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_AlternateRecipientAllowed; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_AlternateRecipientAllowed = value; }
        }
        public bool AutoForwarded
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_AutoForwarded; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_AutoForwarded = value; }
        }
        public string BCC
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_BCC; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_BCC = value; }
        }
        public string BillingInformation
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_BillingInformation; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_BillingInformation = value; }
        }
        /// <summary>
        /// Returns the plain-text body. Setting it does not touch HTMLBody or RTFBody.
        /// </summary>
        public string Body
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Body; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Body = value; }
        }
        public string BodyPrefix
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_BodyPrefix; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_BodyPrefix = value; }
        }
        /// <summary>
        /// Holds the parsed integer with no range check in the setter. ReadProperties itself does
        /// no range check on this column either.
        /// </summary>
        public int BodyFormat
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_BodyFormat; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_BodyFormat = value; }
        }
        public string Categories
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Categories; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Categories = value; }
        }
        public string CC
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_CC; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_CC = value; }
        }
        public string Companies
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Companies; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Companies = value; }
        }
        public string Contacts
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Contacts; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Contacts = value; }
        }
        public string ConversationIndex
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ConversationIndex; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ConversationIndex = value; }
        }
        public string ConversationTopic
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ConversationTopic; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ConversationTopic = value; }
        }
        /// <summary>
        /// Returns DateTime.MinValue when the row had no parsable creation date.
        /// </summary>
        public DateTime CreationTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_CreationTime; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_CreationTime = value; }
        }
        public DateTime DeferredDeliveryTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_DeferredDeliveryTime; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_DeferredDeliveryTime = value; }
        }
        public bool DeleteAfterSubmit
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_DeleteAfterSubmit; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_DeleteAfterSubmit = value; }
        }
        public bool DownloadPictures
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_DownloadPictures; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_DownloadPictures = value; }
        }
        /// <summary>
        /// Returns the cell text as stored. Unlike SenderEntryID, no hex conversion is applied.
        /// </summary>
        public string EntryID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_EntryID; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_EntryID = value; }
        }
        /// <summary>
        /// Returns the date parsed from the resource default. ReadProperties never takes it from
        /// the row.
        /// </summary>
        public DateTime ExpiryTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ExpiryTime; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ExpiryTime = value; }
        }
        /// <summary>
        /// For a row with the status column, this returns only bits 1 and 8 of the stored value: 9
        /// stays 9, while 6 becomes 0.
        /// </summary>
        public int Flags
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Flags; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Flags = value; }
        }
        public DateTime FlagDueBy
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_FlagDueBy; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_FlagDueBy = value; }
        }
        public int FlagIcon
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_FlagIcon; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_FlagIcon = value; }
        }
        public string FlagRequest
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_FlagRequest; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_FlagRequest = value; }
        }
        /// <summary>
        /// Independent of Flags. Construction always leaves this at 0.
        /// </summary>
        public int FlagStatus
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_FlagStatus; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_FlagStatus = value; }
        }
        public bool HidePaperClip
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_HidePaperClip; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_HidePaperClip = value; }
        }
        /// <summary>
        /// Setting this does not update ByteArrHtmlBody, and setting that does not update this, so
        /// after either setter the two can describe different content.
        /// </summary>
        public string HTMLBody
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_HTMLBody; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_HTMLBody = value; }
        }
        /// <summary>
        /// Returns the array reference itself. Writing into the returned array changes the item's
        /// stored bytes, and the row's cell if the array came from it.
        /// </summary>
        public byte[] ByteArrHtmlBody
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ByteArrHtmlBody; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ByteArrHtmlBody = value; }
        }
        /// <summary>
        /// The setter accepts any int, so values outside the 0 to 2 range that ReadProperties
        /// enforces can still be stored here.
        /// </summary>
        public int Importance
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Importance; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Importance = value; }
        }
        /// <summary>
        /// Reports the code page read from the row. It does not affect how HTMLBody was decoded.
        /// </summary>
        public int InternetCodepage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_InternetCodepage; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_InternetCodepage = value; }
        }
        public DateTime LastModificationTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_LastModificationTime; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_LastModificationTime = value; }
        }
        /// <summary>
        /// Backed by the inherited m_IPMClass, not a field of this class. It defaults to the string
        /// from DecodeResourceString(3320), and a matching column overwrites it.
        /// </summary>
        public string MessageClass
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_IPMClass; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_IPMClass = value; }
        }
        public string Mileage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Mileage; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Mileage = value; }
        }
        /// <summary>
        /// Never derived from the row. It is false until set and is not raised when other setters
        /// run.
        /// </summary>
        public bool Modified
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Modified; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Modified = value; }
        }
        public bool NoAging
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_NoAging; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_NoAging = value; }
        }
        public bool OriginatorDeliveryReportRequested
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_OriginatorDeliveryReportRequested; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_OriginatorDeliveryReportRequested = value; }
        }
        public int OutlookInternalVersion
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_OutlookInternalVersion; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_OutlookInternalVersion = value; }
        }
        public string OutlookVersion
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_OutlookVersion; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_OutlookVersion = value; }
        }
        /// <summary>
        /// No column fills this during construction, so it is null until set.
        /// </summary>
        public string Parent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Parent; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Parent = value; }
        }
        /// <summary>
        /// Independent of UnRead. Construction leaves it false whatever the status column says.
        /// </summary>
        public bool Read
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Read; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Read = value; }
        }
        public bool ReadReceiptRequested
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ReadReceiptRequested; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ReadReceiptRequested = value; }
        }
        public string ReceivedByEntryID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ReceivedByEntryID; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ReceivedByEntryID = value; }
        }
        public string ReceivedByName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ReceivedByName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ReceivedByName = value; }
        }
        public string ReceivedOnBehalfOfEntryID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ReceivedOnBehalfOfEntryID; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ReceivedOnBehalfOfEntryID = value; }
        }
        public string ReceivedOnBehalfOfName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ReceivedOnBehalfOfName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ReceivedOnBehalfOfName = value; }
        }
        /// <summary>
        /// DateTime.MinValue means the row gave no usable received date.
        /// </summary>
        public DateTime ReceivedTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ReceivedTime; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ReceivedTime = value; }
        }
        public bool RecipientReassignmentProhibited
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_RecipientReassignmentProhibited; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_RecipientReassignmentProhibited = value; }
        }
        /// <summary>
        /// Backed by the inherited m_Recipients list. The getter hands out the same ArrayList
        /// object, so changes through it alter this item's recipients.
        /// </summary>
        public System.Collections.ArrayList Recipients
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Recipients; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Recipients = value; }
        }
        public bool ReminderOverrideDefault
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ReminderOverrideDefault; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ReminderOverrideDefault = value; }
        }
        public bool ReminderPlaySound
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ReminderPlaySound; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ReminderPlaySound = value; }
        }
        public bool ReminderSet
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ReminderSet; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ReminderSet = value; }
        }
        public string ReminderSoundFile
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ReminderSoundFile; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ReminderSoundFile = value; }
        }
        /// <summary>
        /// Defaults to the same parsed resource date as ExpiryTime and FlagDueBy. A parsable
        /// reminder column overwrites it.
        /// </summary>
        public DateTime ReminderTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ReminderTime; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ReminderTime = value; }
        }
        public string ReplyRecipientNames
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ReplyRecipientNames; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ReplyRecipientNames = value; }
        }
        /// <summary>
        /// Returns the text TryDecompress produced. The setter stores a string as given and applies
        /// no compression.
        /// </summary>
        public string RTFBody
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_RTFBody; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_RTFBody = value; }
        }
        public string SenderEmailAddress
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_SenderEmailAddress; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_SenderEmailAddress = value; }
        }
        public string SenderEmailType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_SenderEmailType; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_SenderEmailType = value; }
        }
        /// <summary>
        /// Holds entry bytes as hex text, e.g. bytes 0x0A and 0xFF become "0A-FF" from BitConverter
        /// before the resource-string removal.
        /// </summary>
        public string SenderEntryID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_SenderEntryID; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_SenderEntryID = value; }
        }
        public string SenderName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_SenderName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_SenderName = value; }
        }
        /// <summary>
        /// Like Importance, the setter has no range check. Only ReadProperties limits this value,
        /// to 0 to 3.
        /// </summary>
        public int Sensitivity
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Sensitivity; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Sensitivity = value; }
        }
        /// <summary>
        /// True by default. It is false only when the status column had bit 8 set.
        /// </summary>
        public bool Sent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Sent; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Sent = value; }
        }
        public DateTime SentOn
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_SentOn; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_SentOn = value; }
        }
        public string SentOnBehalfOfEmailAddress
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_SentOnBehalfOfEmailAddress; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_SentOnBehalfOfEmailAddress = value; }
        }
        public string SentOnBehalfOfEmailType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_SentOnBehalfOfEmailType; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_SentOnBehalfOfEmailType = value; }
        }
        public string SentOnBehalfOfEntryID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_SentOnBehalfOfEntryID; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_SentOnBehalfOfEntryID = value; }
        }
        public string SentOnBehalfOfName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_SentOnBehalfOfName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_SentOnBehalfOfName = value; }
        }
        /// <summary>
        /// Parsed from the row with int.Parse. It is 0 when the column is missing or not a number.
        /// </summary>
        public int Size
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Size; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Size = value; }
        }
        public string Subject
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Subject; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Subject = value; }
        }
        /// <summary>
        /// Not read from the row. It stays null unless a caller sets it.
        /// </summary>
        public string Submitted
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Submitted; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Submitted = value; }
        }
        public string To
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_To; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_To = value; }
        }
        /// <summary>
        /// See m_UnRead: its value depends on whether the status column was present, not only on
        /// its bits.
        /// </summary>
        public bool UnRead
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_UnRead; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_UnRead = value; }
        }
        public string VotingOptions
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_VotingOptions; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_VotingOptions = value; }
        }
        public string VotingResponse
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_VotingResponse; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_VotingResponse = value; }
        }
        public string InetAcctID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_InetAcctID; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_InetAcctID = value; }
        }
        public string InetAcctName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_InetAcctName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_InetAcctName = value; }
        }
        /// <summary>
        /// Hex text of the remote entry bytes, formatted the same way as SenderEntryID.
        /// </summary>
        public string RemoteEID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_RemoteEID; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_RemoteEID = value; }
        }
        public string XMailer
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_XMailer; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_XMailer = value; }
        }
        public string NextSendAcct
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_NextSendAcct; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_NextSendAcct = value; }
        }
        public string PrimarySentAcct
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_PrimarySentAcct; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_PrimarySentAcct = value; }
        }
        /// <summary>
        /// Full header block exactly as it appeared in the row.
        /// </summary>
        public string TransportMessageHeader
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_TransportMessageHeader; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_TransportMessageHeader = value; }
        }
        public string InternetMessageID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_InternetMessageID; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_InternetMessageID = value; }
        }
        /// <summary>
        /// The last mapped column. Cell text is copied with no parsing.
        /// </summary>
        public string ListUnsubscribe
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ListUnsubscribe; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ListUnsubscribe = value; }
        }

        #region Method
        /// <summary>
        /// Builds the item from one row and its related tables. Defaults go in first, so values
        /// parsed afterwards are not overwritten. Recipients are read before the row's properties,
        /// and attachments are read last.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal EmailItem(long p_msgID, DataRow p_objDataRow, DataTable p_Attachments, System.Data.DataTable p_Recipients)
        {
            // Must come first. Running it after ReadProperties would reset parsed values such as
            // m_Importance, m_Sent and m_IPMClass. It also throws if the resource date string at
            // 1212 fails DateTime.Parse, which aborts construction.
            InitializeDefaults();
            // The item is flagged as deleted no matter what the row contains.
            m_IsDeleted = true;
            m_msgID = p_msgID;
            // The attachment and recipient tables are kept in inherited fields as well as being
            // passed to the read methods below.
            m_msgAttachments = p_Attachments;
            m_msgRecipients = p_Recipients;
            m_IsDeleted = true;
            // Recipient reading runs before the row's columns are processed.
            readRecipients(p_Recipients);
            // The return value is ignored. ReadProperties returns true on every path, so there is
            // nothing to check.
            ReadProperties(p_objDataRow);
            // Attachments are processed last, once every property field from the row is in place.
            readAttachments(p_Attachments);
        }

        /// <summary>
        /// Copies every recognised column of the row into its field. Each cell is converted
        /// according to its target type: text, int.Parse, DateTime.Parse, a "true" string test, bit
        /// masks, byte-array decoding or hex formatting. Each column runs in its own try, so a bad
        /// cell only leaves its own field unchanged. Columns whose names match no branch are
        /// skipped silently.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReadProperties(DataRow o)
        {
            // Columns are visited in table order. A later column never undoes an earlier one,
            // because each branch writes different fields, except that the status branch shares
            // m_UnRead and m_Sent with nothing else.
            foreach (DataColumn col in o.Table.Columns)
            {
                // Any exception here, whether a parse failure, a wrong cast or an unknown
                // encoding, is caught below. Processing continues with the next column.
                try
                {
                    // Skips DBNull cells and cells whose ToString is empty. A byte-array cell
                    // passes this test even when the array is empty, because ToString on an array
                    // gives its type name, not its contents.
                    if (o[col.ColumnName] != System.DBNull.Value && o[col.ColumnName].ToString() != null && o[col.ColumnName].ToString() != string.Empty)
                    {
                        // The name is compared with the decoded strings one branch at a time. A
                        // column matched late, or not at all, triggers a DecodeResourceString call
                        // for every earlier branch.
                        string columnName = col.ColumnName;
                        if (columnName == CryptoLoader.DecodeResourceString(1256))
                        {
                            // Gives true only for an exact match with the string from
                            // DecodeResourceString(3308). The same test is used for every boolean
                            // column below.
                            m_AlternateRecipientAllowed = (CryptoLoader.DecodeResourceString(3308) == o[col].ToString()) ? true : false;
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1318))
                        {
                            // Copies the cell's text with no parsing. An earlier BCC value in the
                            // item is replaced.
                            m_BCC = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1348))
                        {
                            m_BillingInformation = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1390))
                        {
                            // Plain-text body copied as is. No length limit or trimming is
                            // applied.
                            m_Body = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1436))
                        {
                            m_BodyPrefix = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1462))
                        {
                            // An integer string is required. For example "2" gives 2, while "2.0"
                            // or "abc" throws and leaves 0.
                            m_BodyFormat = int.Parse(o[col].ToString());
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1488))
                        {
                            m_Categories = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1508))
                        {
                            m_CC = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1536))
                        {
                            m_Companies = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1568))
                        {
                            m_Contacts = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1588))
                        {
                            // Stored via ToString without hex conversion, unlike the entry-ID
                            // columns further down.
                            m_ConversationIndex = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1628))
                        {
                            m_ConversationTopic = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1668))
                        {
                            // The outer guard already excludes DBNull and empty text, so any
                            // non-empty cell reaches DateTime.Parse. Text it rejects throws, and
                            // the field keeps DateTime.MinValue.
                            if (o[col] != System.DBNull.Value && o[col].ToString() != "")
                                m_CreationTime = DateTime.Parse(o[col].ToString());
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1698))
                        {
                            // Stored via ToString. The hex formatting used for SenderEntryID and
                            // RemoteEID is not applied here.
                            m_EntryID = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1722))
                        {
                            // Same pattern as the creation time. A cell that does not parse leaves
                            // the default parsed from resource string 1212 in place.
                            if (o[col] != System.DBNull.Value && o[col].ToString() != "")
                                m_FlagDueBy = DateTime.Parse(o[col].ToString());
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1776))
                        {
                            // int.Parse with no range check. Any int is accepted.
                            m_FlagIcon = int.Parse(o[col].ToString());
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1804))
                        {
                            m_FlagRequest = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1824))
                        {
                            // Worked example: cell "9" (binary 1001) sets bit 1, so flagStatus
                            // becomes 1 and m_UnRead becomes false. It also sets bit 8, so
                            // flagStatus becomes 9 and m_Sent becomes false, and m_Flags ends at
                            // 9. Cell "2" matches neither bit, so m_Flags is 0, m_UnRead is true
                            // and m_Sent is true. In each ternary, the false branch ORs flagStatus
                            // with itself and leaves it unchanged.
                            int dueProperty = int.Parse(o[col].ToString());
                            int flagStatus = 0;
                            flagStatus |= ((dueProperty & 1) == 1) ? 1 : flagStatus;
                            m_UnRead = ((dueProperty & 1) == 1) ? false : true;
                            flagStatus |= ((dueProperty & 8) == 8) ? 8 : flagStatus;
                            m_Sent = ((dueProperty & 8) == 8) ? false : true;
                            // Only bits 1 and 8 survive into m_Flags. Any other bits in the cell,
                            // such as 2, 4 or 16, are dropped.
                            m_Flags = flagStatus;
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1838))
                        {
                            // Same exact-string test as the other boolean columns. Anything else
                            // leaves the paperclip flag false.
                            m_HidePaperClip = (CryptoLoader.DecodeResourceString(3308) == o[col].ToString()) ? true : false;
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1874))
                        {
                            // The cast throws if the cell is not a byte array, and then neither
                            // HTML field changes. If only the next line throws, this field already
                            // holds the bytes while m_HTMLBody stays null.
                            m_ByteArrHtmlBody = (byte[])o[col];
                            // Encoding.Convert re-encodes the bytes from the encoding named by
                            // DecodeResourceString(476) into UTF-8, and GetString then decodes
                            // that UTF-8. The net result is the text of the original bytes read in
                            // the source encoding. An unknown encoding name makes GetEncoding
                            // throw.
                            m_HTMLBody = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.Convert(System.Text.Encoding.GetEncoding(CryptoLoader.DecodeResourceString(476)), System.Text.Encoding.UTF8, (byte[])o[col]));
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1908))
                        {
                            // Only 0, 1 or 2 is stored. For example a cell of "5" parses but is
                            // ignored, so m_Importance keeps its default of 1.
                            int importance = int.Parse(o[col].ToString());
                            if (importance == 1 || importance == 2 || importance == 0)
                                m_Importance = importance;
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1944))
                        {
                            // Stored for callers only. The HTML decoding above does not read it.
                            m_InternetCodepage = int.Parse(o[col].ToString());
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(1984))
                        {
                            // Parsed the same way as the other dates. A bad value leaves
                            // DateTime.MinValue.
                            if (o[col] != System.DBNull.Value && o[col].ToString() != "")
                                m_LastModificationTime = DateTime.Parse(o[col].ToString());
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2022))
                        {
                            // Overwrites the inherited message-class default that
                            // InitializeDefaults took from resource string 3320.
                            m_IPMClass = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2044))
                        {
                            m_Mileage = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2062))
                        {
                            // Exact-string boolean test, the same as the other flag columns.
                            m_NoAging = (CryptoLoader.DecodeResourceString(3308) == o[col].ToString()) ? true : false;
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2082))
                        {
                            m_OriginatorDeliveryReportRequested = (CryptoLoader.DecodeResourceString(3308) == o[col].ToString()) ? true : false;
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2130))
                        {
                            // int.Parse of the cell text. Non-numeric text leaves 0.
                            m_OutlookInternalVersion = int.Parse(o[col].ToString());
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2182))
                        {
                            m_OutlookVersion = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2216))
                        {
                            m_ReadReceiptRequested = (CryptoLoader.DecodeResourceString(3308) == o[col].ToString()) ? true : false;
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2244))
                        {
                            m_ReceivedByName = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2312))
                        {
                            // DateTime.Parse in the current culture. Unparsable text keeps
                            // DateTime.MinValue.
                            if (o[col] != System.DBNull.Value && o[col].ToString() != "")
                                m_ReceivedTime = DateTime.Parse(o[col].ToString());
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2324))
                        {
                            m_RecipientReassignmentProhibited = (CryptoLoader.DecodeResourceString(3308) == o[col].ToString()) ? true : false;
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2374))
                        {
                            // Set only by the exact-string test. Setting a reminder time below
                            // does not change this flag.
                            m_ReminderSet = (CryptoLoader.DecodeResourceString(3308) == o[col].ToString()) ? true : false;
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2406))
                        {
                            // A parsable value replaces the resource-string default, and the outer
                            // try absorbs parse failures.
                            if (o[col] != System.DBNull.Value && o[col].ToString() != "")
                                m_ReminderTime = DateTime.Parse(o[col].ToString());
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2436))
                        {
                            string s2;
                            // The boolean result of TryDecompress is not used. Whatever it writes
                            // to s2 becomes the RTF body, even on a failed decompression.
                            GenericMessageItem.TryDecompress((byte[])o[col], out s2);
                            m_RTFBody = s2;
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2478))
                        {
                            m_SenderEmailAddress = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2524))
                        {
                            m_SenderEmailType = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2582))
                        {
                            // DBNull is already filtered out, so the cast either yields an array
                            // or throws InvalidCastException into the catch. Example: bytes 0x01
                            // and 0xAB give "01-AB" from BitConverter before the resource string
                            // is stripped from it.
                            m_SenderEntryID = ((byte[])o[col]) != null ? System.BitConverter.ToString((byte[])o[col]).Replace(CryptoLoader.DecodeResourceString(3314), "") : "";
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2632))
                        {
                            m_SenderName = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2692))
                        {
                            int sensitivity = int.Parse(o[col].ToString());
                            // Accepts 0 to 3 only. For example "4" parses but is discarded, so
                            // m_Sensitivity stays 0.
                            if (sensitivity == 3 || sensitivity == 0 || sensitivity == 1 || sensitivity == 2)
                                m_Sensitivity = sensitivity;
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2718))
                        {
                            // Same guard-and-parse pattern as the other dates. Failure keeps
                            // DateTime.MinValue.
                            if (o[col] != System.DBNull.Value && o[col].ToString() != "")
                                m_SentOn = DateTime.Parse(o[col].ToString());
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2744))
                        {
                            m_SentOnBehalfOfEmailAddress = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2776))
                        {
                            m_SentOnBehalfOfEmailType = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2820))
                        {
                            // Same byte-to-hex conversion as the sender entry ID, applied to the
                            // on-behalf-of entry bytes.
                            m_SentOnBehalfOfEntryID = ((byte[])o[col]) != null ? System.BitConverter.ToString((byte[])o[col]).Replace(CryptoLoader.DecodeResourceString(3314), "") : "";
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2856))
                        {
                            m_SentOnBehalfOfName = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2902))
                        {
                            // A value over int.MaxValue, e.g. "3000000000", throws
                            // OverflowException, and m_Size stays 0.
                            m_Size = int.Parse(o[col].ToString());
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2930))
                        {
                            m_Subject = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2960))
                        {
                            m_To = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(2994))
                        {
                            m_InetAcctID = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(3030))
                        {
                            m_InetAcctName = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(3070))
                        {
                            // No null test on the cast, unlike the two entry-ID branches above.
                            // The outer guard has already removed DBNull cells, and a non-array
                            // cell throws into the catch.
                            m_RemoteEID = System.BitConverter.ToString((byte[])o[col]).Replace(CryptoLoader.DecodeResourceString(3314), "");
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(3104))
                        {
                            m_XMailer = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(3124))
                        {
                            m_NextSendAcct = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(3164))
                        {
                            m_PrimarySentAcct = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(3210))
                        {
                            // Header text kept whole, exactly as stored in the row.
                            m_TransportMessageHeader = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(3238))
                        {
                            m_InternetMessageID = o[col].ToString();
                        }
                        else if (columnName == CryptoLoader.DecodeResourceString(3262))
                        {
                            // Last recognised column. Any later unmatched names fall through every
                            // branch and are ignored.
                            m_ListUnsubscribe = o[col].ToString();
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }
            // Returns true whatever happened, since every per-column exception is caught inside
            // the loop. Callers cannot tell from this value whether any field was filled.
            return true;
        }

        /// <summary>
        /// Puts every field that ReadProperties might fill into a known starting state. It also
        /// sets non-zero defaults for m_Flags, m_Importance, m_Sent, m_IPMClass and three dates,
        /// and it runs before any row data is read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeDefaults()
        {
            // new int() is 0 and new bool() is false, so these lines give the same values as the
            // CLR defaults.
            m_Reserved4 = new int();
            m_Reserved5 = new int();
            m_AlternateRecipientAllowed = new bool();
            m_AutoForwarded = new bool();
            m_BCC = null;
            m_BillingInformation = null;
            m_Body = null;

            m_BodyFormat = new int();
            m_Categories = null;
            m_CC = null;
            m_Companies = null;
            m_ConversationIndex = null;
            m_ConversationTopic = null;
            // DateTime.MinValue marks "no date" for the creation, deferred, modification, received
            // and sent times.
            m_CreationTime = DateTime.MinValue;
            m_DeferredDeliveryTime = DateTime.MinValue;
            m_DeleteAfterSubmit = new bool();
            m_DownloadPictures = new bool();
            m_EntryID = null;
            // ExpiryTime, FlagDueBy and ReminderTime each parse the same resource string
            // separately. There is no try here, so a string DateTime.Parse rejects makes the
            // constructor throw.
            m_ExpiryTime = DateTime.Parse(CryptoLoader.DecodeResourceString(1212));
            // Starts at 1. If the status column is present, ReadProperties replaces this with the
            // masked cell value, which may be 0.
            m_Flags = 1;
            m_FlagDueBy = DateTime.Parse(CryptoLoader.DecodeResourceString(1212));
            m_FlagIcon = new int();
            m_FlagRequest = null;
            m_FlagStatus = new int();

            m_HidePaperClip = new bool();
            m_HTMLBody = null;

            // The default of 1 is within the 0 to 2 range that ReadProperties accepts, so a
            // rejected cell value still leaves a value from that range.
            m_Importance = 1;
            // Sets the inherited message class to the string from resource 3320. A matching column
            // in the row replaces it.
            m_IPMClass = CryptoLoader.DecodeResourceString(3320);
            m_InternetCodepage = new int();
            m_LastModificationTime = DateTime.MinValue;
            m_Mileage = null;
            m_Modified = new bool();
            m_NoAging = new bool();
            m_OriginatorDeliveryReportRequested = new bool();
            m_OutlookInternalVersion = new int();

            m_OutlookVersion = null;
            m_Parent = null;
            m_Read = new bool();
            m_ReadReceiptRequested = new bool();
            m_ReceivedByEntryID = null;
            m_ReceivedByName = null;
            m_ReceivedOnBehalfOfEntryID = null;
            m_ReceivedOnBehalfOfName = null;
            m_ReceivedTime = DateTime.MinValue;
            m_RecipientReassignmentProhibited = new bool();
            m_ReminderOverrideDefault = new bool();
            m_ReminderPlaySound = new bool();
            m_ReminderSet = new bool();
            m_ReminderSoundFile = null;
            // Third use of the resource date string. It is overwritten only if the reminder-time
            // column parses.
            m_ReminderTime = DateTime.Parse(CryptoLoader.DecodeResourceString(1212));
            m_ReplyRecipientNames = null;
            m_RTFBody = null;
            m_SenderEmailAddress = null;
            m_SenderEmailType = null;
            m_SenderEntryID = null;
            m_SenderName = null;
            // 0 is inside the 0 to 3 range ReadProperties accepts for sensitivity.
            m_Sensitivity = 0;
            // True matches what ReadProperties assigns when bit 8 of the status value is clear. A
            // row without that column reads as sent.
            m_Sent = true;
            m_SentOn = DateTime.MinValue;
            m_SentOnBehalfOfEmailAddress = null;
            m_SentOnBehalfOfEmailType = null;
            m_SentOnBehalfOfEntryID = null;
            m_SentOnBehalfOfName = null;
            m_Size = new int();
            m_Subject = null;
            m_Submitted = null;
            m_To = null;
            // False here, yet a status column with bit 1 clear sets it to true. The result
            // therefore depends on whether the column exists.
            m_UnRead = new bool();
            m_VotingOptions = null;
            m_VotingResponse = null;
            m_InetAcctID = null;
            m_InetAcctName = null;
            m_RemoteEID = null;
            m_XMailer = null;
            m_NextSendAcct = null;
            m_PrimarySentAcct = null;
            m_TransportMessageHeader = null;
            m_InternetMessageID = null;
            // Last reset. Fields that InitializeDefaults does not list keep their CLR defaults,
            // such as m_BodyPrefix, m_Contacts and m_ByteArrHtmlBody at null.
            m_ListUnsubscribe = null;
        }
        #endregion
    }
}

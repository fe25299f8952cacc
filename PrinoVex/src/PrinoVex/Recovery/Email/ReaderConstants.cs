using Cryptography.Loader;

namespace PrinoVex.Recovery.Email
{
    // Constants of the reader and its mappers. A column-name constant holds the name the reader gives
    // that property (PSTReader64Bit.getItemNameFrmItemType); one the reader has no name for keeps its own name.
    internal static class CommonData
    {
        /// <summary>
        /// Each extension keeps its leading dot, which is the form Path.GetExtension returns.
        /// </summary>
        public const string PST_FILE_EXT = ".pst";
        public const string OST_FILE_EXT = ".ost";
        public const string PAB_FILE_EXT = ".pab";
        public const string DD_FILE_EXT = ".dd";
        /// <summary>
        /// Unlike the other extensions this one is upper case, so an ordinal, case-sensitive
        /// comparison would not match ".e01".
        /// </summary>
        public const string E01_FILE_EXT = ".E01";
        public const string UNICODE_FILE_FORMAT = "UNICODE";
        /// <summary>
        /// This is a full type name held as text, so renaming or moving that type leaves the string
        /// unchanged.
        /// </summary>
        public const string CONTACT_ID_TYPE = "TORTEZA.SysMessagingItems.ContactID";
        /// <summary>
        /// This is a full type name held as text, so renaming or moving that type leaves the string
        /// unchanged.
        /// </summary>
        public const string DIST_LIST_ID_TYPE = "TORTEZA.SysMessagingItems.DistributionListID";
        /// <summary>
        /// The trailing space is part of the prefix, so text can be appended directly after it.
        /// </summary>
        public const string AT_LOCATION_STR_FIRST = "At offset ";
        public const string FOLDER_PATH_START = "Top of Personal Folders";
        /// <summary>
        /// The escaped literal is a single backslash character.
        /// </summary>
        public const string FOLDER_NODE_SEP_STR = "\\";
        /// <summary>
        /// The trailing space is part of the prefix, so the exception text can be appended directly
        /// after it.
        /// </summary>
        public const string LOG_EXCEPTION_STR_FIRST = "Exception: ";
    }

    internal static class ParserConstants { public const string EDB_EXCHANGE_2010 = "EDB_EXCHANGE_2010"; }

    internal static class CmnConst { public const string EMPTY_STRING = ""; }

    internal static class Repair { public const string PREF_RCVR_ERROR_INVALID_DESC_BLK = "Invalid descriptor block"; }

    /// <summary>Item codes of recoverItem, as MessageClass and ReaderType name them.</summary>
    internal enum MessageClass { IPM_CONTACT = 1, IPM_APPOINTMENT = 2, IPM_DISTLIST = 3, IPM_MAIL = 4, IPM_NOTE = 5, IPM_TASK = 6, IPM_JOURNAL = 13 }

    /// <summary>
    /// These must stay equal value for value to MessageClass, because both enums name the same
    /// recoverItem codes. Both leave 7 to 12 unassigned, so a cast from an int in that gap gives an
    /// unnamed value.
    /// </summary>
    internal enum ReaderType { Type_Contact = 1, Type_Calender = 2, Type_Distribution = 3, Type_Mail = 4, Type_Note = 5, Type_Task = 6, Type_Journal = 13 }

    internal static class SysAppConstant
    {
        internal static class AppConstant
        {
            internal static class ArrayMessageClass
            {
                /// <summary>
                /// This single shared instance is reached as
                /// SysAppConstant.AppConstant.ArrayMessageClass.MessageClass[id]. Inside this
                /// nesting the name hides the MessageClass enum, so a bare reference to the enum
                /// must be qualified with the namespace.
                /// </summary>
                internal static readonly HiddenStrings MessageClass = new HiddenStrings();
            }
        }

        /// <summary>
        /// A stateless indexer wrapper, so callers can index resource ids with array-style syntax.
        /// </summary>
        internal class HiddenStrings
        {
            /// <summary>
            /// Every read runs CryptoLoader.DecodeResourceString again, because no decoded text is
            /// cached here. The int is a resource id, not a position in a collection.
            /// </summary>
            public string this[int p_iId] { get { return CryptoLoader.DecodeResourceString(p_iId); } }
        }
    }

    internal static class StringConstants
    {
        public const string APPOINTMENT_RECUR = "APPOINTMENT_RECUR";
        /// <summary>
        /// This is the exact message-class text. A string comparison against it is exact, so a
        /// change in case or spelling stops the match.
        /// </summary>
        public const string AppointmentIPMClass = "IPM.Appointment";
        /// <summary>
        /// This equals typeof(byte[]).FullName, so it matches a type-name string for a binary
        /// value. Any change to this text breaks that match.
        /// </summary>
        public const string BIN_BLOB_TYPE = "System.Byte[]";
        public const string PR_APPOINTMENT_PROPOSAL = "PR_APPOINTMENT_PROPOSAL";
        public const string PR_APPOINTMENT_RECUR = "PR_APPOINTMENT_RECUR";
        public const string PR_APPOINTMENT_SEQUENCE = "PR_APPOINTMENT_SEQUENCE";
        public const string PR_APPOINTMENT_STATE_FLAGS = "PR_APPOINTMENT_STATE_FLAGS";
        public const string PR_APPT_AUX_FLAGS = "PR_APPT_AUX_FLAGS";
        public const string PR_APPT_COLOR = "PR_APPT_COLOR";
        public const string PR_APPT_PROPOSAL_NUMBER = "PR_APPT_PROPOSAL_NUMBER";
        public const string PR_APPT_PROPOSED_DURATION = "PR_APPT_PROPOSED_DURATION";
        public const string PR_APPT_UNSENDABLE_RECIPS = "PR_APPT_UNSENDABLE_RECIPS";
        public const string PR_AUTO_RESPONSE_SUPPRESS = "PR_AUTO_RESPONSE_SUPPRESS";
        public const string PR_AUTO_START_CHECK = "PR_AUTO_START_CHECK";
        public const string PR_BILLING_INFORMATION = "PR_BILLING_INFORMATION";
        public const string PR_BODY = "PR_BODY";
        public const string PR_BUSY_STATUS = "PR_BUSY_STATUS";
        public const string PR_CATEGORIES = "PR_CATEGORIES";
        public const string PR_CLIP_END = "PR_CLIP_END";
        public const string PR_CLIP_START = "PR_CLIP_START";
        public const string PR_COMMON_END = "PR_COMMON_END";
        public const string PR_COMMON_START = "PR_COMMON_START";
        public const string PR_COMPANIES = "PR_COMPANIES";
        public const string PR_CONFERENCE_SERVER_ALLOW_EXTERNAL = "PR_CONFERENCE_SERVER_ALLOW_EXTERNAL";
        public const string PR_CONFERENCE_SERVER_PASSWORD = "PR_CONFERENCE_SERVER_PASSWORD";
        public const string PR_CONVERSATION_INDEX = "PR_CONVERSATION_INDEX";
        public const string PR_CONVERSATION_TOPIC = "PR_CONVERSATION_TOPIC";
        public const string PR_CREATION_TIME = "PR_CREATION_TIME";
        public const string PR_DATAFILE_SIZE = "PR_DATAFILE_SIZE";
        public const string PR_DELETED_OPTION = "PR_DELETED_OPTION";
        public const string PR_DISPLAY_TO = "PR_DISPLAY_TO";
        public const string PR_DURATION = "PR_DURATION";
        public const string PR_END_DATE = "PR_END_DATE";
        public const string PR_FLAG_DUE_BY = "PR_FLAG_DUE_BY";
        public const string PR_FLAG_ICON = "PR_FLAG_ICON";
        public const string PR_FLAG_REQUEST = "PR_FLAG_REQUEST";
        public const string PR_FLAG_STATUS = "PR_FLAG_STATUS";
        /// <summary>
        /// This differs from PropagPropertySet.PR_HIDE_ATTACH, so the two names are distinct keys.
        /// </summary>
        public const string PR_HIDE_ATTACHMENTS = "PR_HIDE_ATTACHMENTS";
        public const string PR_HTML = "PR_HTML";
        public const string PR_ICON_INDEX = "PR_ICON_INDEX";
        public const string PR_IMPORTANCE = "PR_IMPORTANCE";
        public const string PR_INTERNET_CPID = "PR_INTERNET_CPID";
        public const string PR_IS_ONLINE_MEETING = "PR_IS_ONLINE_MEETING";
        public const string PR_LAST_MODIFICATION_TIME = "PR_LAST_MODIFICATION_TIME";
        public const string PR_LOCATION = "PR_LOCATION";
        public const string PR_MEETING_REQUEST_WAS_SENT = "PR_MEETING_REQUEST_WAS_SENT";
        public const string PR_MEETING_STATUS = "PR_MEETING_STATUS";
        public const string PR_MESSAGE_DELIVERY_TIME = "PR_MESSAGE_DELIVERY_TIME";
        public const string PR_MILEAGE = "PR_MILEAGE";
        /// <summary>
        /// The member name is mixed case, but the value is upper case. It equals
        /// DB_COL_MESSAGE_CLASS and PropagPropertySet.PR_MESSAGE_CLASS, so a lookup through any of
        /// the three reaches the same entry.
        /// </summary>
        public const string PR_Message_Class = "PR_MESSAGE_CLASS";
        public const string PR_NATIVE_BODY_INFO = "PR_NATIVE_BODY_INFO";
        public const string PR_NET_MEETING_AUTOSTART = "PR_NET_MEETING_AUTOSTART";
        public const string PR_NET_MEETING_DOCUMENT_PATH = "PR_NET_MEETING_DOCUMENT_PATH";
        public const string PR_NET_MEETING_ORGANIZER = "PR_NET_MEETING_ORGANIZER";
        public const string PR_NET_MEETING_SERVER = "PR_NET_MEETING_SERVER";
        public const string PR_NET_MEETING_TYPE = "PR_NET_MEETING_TYPE";
        public const string PR_NET_SHOW_URL = "PR_NET_SHOW_URL";
        public const string PR_NEVER_AGE = "PR_NEVER_AGE";
        public const string PR_NICKNAME = "PR_NICKNAME";
        public const string PR_OPTIONAL_ATTENDEES = "PR_OPTIONAL_ATTENDEES";
        public const string PR_ORIGINATOR_NOT_NONRECEIPT_REPORT_REQUESTED = "PR_ORIGINATOR_NOT_NONRECEIPT_REPORT_REQUESTED";
        public const string PR_OUTLOOK_INTERNAL_VERSION = "PR_OUTLOOK_INTERNAL_VERSION";
        public const string PR_OUTLOOK_VERSION = "PR_OUTLOOK_VERSION";
        public const string PR_READ_RECEIPT_NAME = "PR_READ_RECEIPT_NAME";
        public const string PR_READ_RECEIPT_REQUESTED = "PR_READ_RECEIPT_REQUESTED";
        public const string PR_RECEIPT_TIME = "PR_RECEIPT_TIME";
        public const string PR_RECEIVED_BY_EMAIL = "PR_RECEIVED_BY_EMAIL";
        public const string PR_RECIPIENT_REASSIGNMENT_PROHIBITED = "PR_RECIPIENT_REASSIGNMENT_PROHIBITED";
        public const string PR_RECURRING_TYPE = "PR_RECURRING_TYPE";
        public const string PR_REMINDER_DELTA = "PR_REMINDER_DELTA";
        public const string PR_REMINDER_SET = "PR_REMINDER_SET";
        public const string PR_REMINDER_TIME = "PR_REMINDER_TIME";
        public const string PR_REPLY_REQUESTED = "PR_REPLY_REQUESTED";
        public const string PR_REPLY_TIME = "PR_REPLY_TIME";
        public const string PR_REQUESTED_OTHERS = "PR_REQUESTED_OTHERS";
        public const string PR_RESPONSE_STATUS = "PR_RESPONSE_STATUS";
        public const string PR_RTF_COMPRESSED = "PR_RTF_COMPRESSED";
        /// <summary>
        /// The value keeps the member's mixed case, so an ordinal lookup with
        /// "PR_RESPONSE_REQUESTED" would not find it.
        /// </summary>
        public const string PR_Response_requested = "PR_Response_requested";
        public const string PR_SENDER_ADDRTYPE = "PR_SENDER_ADDRTYPE";
        public const string PR_SENDER_EMAIL_ADDRESS = "PR_SENDER_EMAIL_ADDRESS";
        public const string PR_SENDER_ENTRYID = "PR_SENDER_ENTRYID";
        public const string PR_SENDER_NAME = "PR_SENDER_NAME";
        public const string PR_SENSITIVITY = "PR_SENSITIVITY";
        /// <summary>
        /// This key is separate from PR_SENSITIVITY, so the two values never share an entry.
        /// </summary>
        public const string PR_SENSITIVITY_EMAIL = "PR_SENSITIVITY_EMAIL";
        public const string PR_SENT_REPRESENTING_ADDRTYPE = "PR_SENT_REPRESENTING_ADDRTYPE";
        public const string PR_SENT_REPRESENTING_EMAIL_ADDRESS = "PR_SENT_REPRESENTING_EMAIL_ADDRESS";
        public const string PR_SENT_REPRESENTING_ENTRYID = "PR_SENT_REPRESENTING_ENTRYID";
        public const string PR_SENT_REPRESENTING_NAME = "PR_SENT_REPRESENTING_NAME";
        public const string PR_START_DATE = "PR_START_DATE";
        public const string PR_SUBJECT = "PR_SUBJECT";
        public const string PR_SUBMIT_FLAGS = "PR_SUBMIT_FLAGS";
        public const string PR_TASK_MODE = "PR_TASK_MODE";
        public const string PR_TIMEZONE_DESC = "PR_TIMEZONE_DESC";
        public const string PR_UCE = "PR_UCE";
        public const string SEMI_COLON = ";";
    }

    internal static class SysConstants
    {
        internal static class PropagPropertySet
        {
            public const string IsOutlookDeleted = "IsOutlookDeleted";
            public const string PR_ACTUAL_WORK = "PR_ACTUAL_WORK";
            public const string PR_ADDRESS_BOOK_MAILUSER_FAX_PRIMARY_TELEPHONE_NUMBER = "PR_ADDRESS_BOOK_MAILUSER_FAX_PRIMARY_TELEPHONE_NUMBER";
            public const string PR_ALTERNATE_RECIPIENT_ALLOWED = "PR_ALTERNATE_RECIPIENT_ALLOWED";
            public const string PR_BCC_DISPLAY_NAME = "PR_BCC_DISPLAY_NAME";
            public const string PR_BILLING_INFORMATION = "PR_BILLING_INFORMATION";
            public const string PR_BODY = "PR_BODY";
            public const string PR_CLIENT_SUBMIT_TIME = "PR_CLIENT_SUBMIT_TIME";
            public const string PR_COMPLETE_TIME = "PR_COMPLETE_TIME";
            public const string PR_CONVERSATION_INDEX = "PR_CONVERSATION_INDEX";
            public const string PR_CONVERSATION_TOPIC = "PR_CONVERSATION_TOPIC";
            public const string PR_CREATION_TIME = "PR_CREATION_TIME";
            public const string PR_DELEGATOR_NAME = "PR_DELEGATOR_NAME";
            public const string PR_DISPLAY_CC = "PR_DISPLAY_CC";
            public const string PR_DISPLAY_TO = "PR_DISPLAY_TO";
            public const string PR_DUE_DATE_1 = "PR_DUE_DATE_1";
            public const string PR_FLAG_COMPLETE = "PR_FLAG_COMPLETE";
            public const string PR_FLAG_DUE_BY = "PR_FLAG_DUE_BY";
            public const string PR_FLAG_ICON = "PR_FLAG_ICON";
            public const string PR_FLAG_STATUS = "PR_FLAG_STATUS";
            /// <summary>
            /// This differs from StringConstants.PR_HIDE_ATTACHMENTS, so the two names are distinct
            /// keys.
            /// </summary>
            public const string PR_HIDE_ATTACH = "PR_HIDE_ATTACH";
            public const string PR_HTML = "PR_HTML";
            public const string PR_IMPORTANCE = "PR_IMPORTANCE";
            public const string PR_INTERNET_CPID = "PR_INTERNET_CPID";
            public const string PR_LAST_MODIFICATION_TIME = "PR_LAST_MODIFICATION_TIME";
            public const string PR_LAST_MODIFIER_NAME = "PR_LAST_MODIFIER_NAME";
            public const string PR_LAST_UPDATE_TIME = "PR_LAST_UPDATE_TIME";
            public const string PR_MESSAGE_CLASS = "PR_MESSAGE_CLASS";
            public const string PR_MESSAGE_DELIVERY_TIME = "PR_MESSAGE_DELIVERY_TIME";
            public const string PR_MESSAGE_FLAGS = "PR_MESSAGE_FLAGS";
            public const string PR_MESSAGE_SIZE = "PR_MESSAGE_SIZE";
            public const string PR_MSG_EDITOR_FORMAT = "PR_MSG_EDITOR_FORMAT";
            public const string PR_NON_RECEIPT_NOTIFICATION_REQUESTED = "PR_NON_RECEIPT_NOTIFICATION_REQUESTED";
            public const string PR_ORDINAL_MOST = "PR_ORDINAL_MOST";
            public const string PR_ORIGINATOR_DELIVERY_REPORT_REQUESTED = "PR_ORIGINATOR_DELIVERY_REPORT_REQUESTED";
            public const string PR_OUTLOOK_VERSION = "PR_OUTLOOK_VERSION";
            public const string PR_PRIORITY = "PR_PRIORITY";
            public const string PR_PROCESSED = "PR_PROCESSED";
            public const string PR_READ_RECEIPT_REQUESTED = "PR_READ_RECEIPT_REQUESTED";
            public const string PR_RECIPIENT_REASSIGNMENT_PROHIBITED = "PR_RECIPIENT_REASSIGNMENT_PROHIBITED";
            public const string PR_RECURRING = "PR_RECURRING";
            public const string PR_REMINDER_DELTA = "PR_REMINDER_DELTA";
            public const string PR_REMINDER_SET = "PR_REMINDER_SET";
            public const string PR_REMINDER_TIME = "PR_REMINDER_TIME";
            public const string PR_RTF_COMPRESSED = "PR_RTF_COMPRESSED";
            public const string PR_SENDER_ADDRTYPE = "PR_SENDER_ADDRTYPE";
            public const string PR_SENDER_EMAIL_ADDRESS = "PR_SENDER_EMAIL_ADDRESS";
            public const string PR_SENDER_ENTRYID = "PR_SENDER_ENTRYID";
            public const string PR_SENDER_NAME = "PR_SENDER_NAME";
            public const string PR_SENSITIVITY = "PR_SENSITIVITY";
            public const string PR_SENT_REPRESENTING_ADDRTYPE = "PR_SENT_REPRESENTING_ADDRTYPE";
            public const string PR_SENT_REPRESENTING_EMAIL_ADDRESS = "PR_SENT_REPRESENTING_EMAIL_ADDRESS";
            public const string PR_SENT_REPRESENTING_ENTRYID = "PR_SENT_REPRESENTING_ENTRYID";
            public const string PR_SENT_REPRESENTING_NAME = "PR_SENT_REPRESENTING_NAME";
            public const string PR_START_DATE = "PR_START_DATE";
            public const string PR_START_DATE_1 = "PR_START_DATE_1";
            public const string PR_SUBJECT = "PR_SUBJECT";
            public const string PR_TASK_ACCEPTANCE_STATE = "PR_TASK_ACCEPTANCE_STATE";
            public const string PR_TASK_ACCEPTED = "PR_TASK_ACCEPTED";
            public const string PR_TASK_ASSIGNER = "PR_TASK_ASSIGNER";
            public const string PR_TASK_COMPLETE = "PR_TASK_COMPLETE";
            public const string PR_TASK_DEAD_OCCURRENCE = "PR_TASK_DEAD_OCCURRENCE";
            public const string PR_TASK_DUE_DATE = "PR_TASK_DUE_DATE";
            public const string PR_TASK_ESTIMATED_EFFORT = "PR_TASK_ESTIMATED_EFFORT";
            public const string PR_TASK_FCREATOR = "PR_TASK_FCREATOR";
            public const string PR_TASK_FC_NODATA = "PR_TASK_FC_NODATA";
            public const string PR_TASK_FFIXOFFLINE = "PR_TASK_FFIXOFFLINE";
            public const string PR_TASK_HISTORY = "PR_TASK_HISTORY";
            public const string PR_TASK_MODE = "PR_TASK_MODE";
            public const string PR_TASK_NUM_REVISIONS = "PR_TASK_NUM_REVISIONS";
            public const string PR_TASK_OWNERSHIP = "PR_TASK_OWNERSHIP";
            public const string PR_TASK_RCRSET = "PR_TASK_RCRSET";
            public const string PR_TASK_RESET_REMINDER = "PR_TASK_RESET_REMINDER";
            public const string PR_TASK_STATES = "PR_TASK_STATES";
            public const string PR_TASK_STATUS = "PR_TASK_STATUS";
            public const string PR_TASK_VERSION = "PR_TASK_VERSION";
            public const string std_Categories = "std_Categories";
            public const string std_Companies = "std_Companies";
            public const string std_Contacts = "std_Contacts";
            public const string std_Private = "std_Private";
            public const string std_Role = "std_Role";
        }
    }

    internal static class _Resources
    {
        /// <summary>
        /// Constants whose value starts with "PR_" carry the reader's property names, and a renamed
        /// value no longer meets the reader's column. The DB_COL_ values are the column's own
        /// names.
        /// </summary>
        public const string DB_COL_AlternateRecipientAllowed = "DB_COL_AlternateRecipientAllowed";
        public const string DB_COL_BCC = "DB_COL_BCC";
        public const string DB_COL_BILLING = "DB_COL_BILLING";
        public const string DB_COL_BLOCK_STATUS = "DB_COL_BLOCK_STATUS";
        /// <summary>
        /// This shares its value with StringConstants.PR_BODY and PropagPropertySet.PR_BODY, so all
        /// three address one column.
        /// </summary>
        public const string DB_COL_BODY = "PR_BODY";
        public const string DB_COL_BodyFormat = "DB_COL_BodyFormat";
        public const string DB_COL_CATEGORIES = "DB_COL_CATEGORIES";
        public const string DB_COL_CC = "DB_COL_CC";
        public const string DB_COL_COLOR = "DB_COL_COLOR";
        public const string DB_COL_COMPANIES = "DB_COL_COMPANIES";
        public const string DB_COL_COMPRESSED_RTF = "DB_COL_COMPRESSED_RTF";
        public const string DB_COL_CONTACTS = "DB_COL_CONTACTS";
        public const string DB_COL_CONVERSATION_INDEX = "DB_COL_CONVERSATION_INDEX";
        public const string DB_COL_CONVERSATION_TOPIC = "DB_COL_CONVERSATION_TOPIC";
        public const string DB_COL_CreationTime = "DB_COL_CreationTime";
        public const string DB_COL_DELETED = "DB_COL_DELETED";
        /// <summary>
        /// This is the reader's name, not a DB_COL_ name, unlike its neighbours. Editing it to
        /// match them would break the column match.
        /// </summary>
        public const string DB_COL_DISPLAY_BCC = "PR_DISPLAY_BCC";
        public const string DB_COL_DISPLAY_SUBJECT = "DB_COL_DISPLAY_SUBJECT";
        /// <summary>
        /// This shares its value with PR_DISPLAY_TO in StringConstants and PropagPropertySet, so
        /// all three address one column.
        /// </summary>
        public const string DB_COL_DISPLAY_TO = "PR_DISPLAY_TO";
        public const string DB_COL_FLAGS_DUE_BY = "DB_COL_FLAGS_DUE_BY";
        public const string DB_COL_FLAG_ICON = "DB_COL_FLAG_ICON";
        public const string DB_COL_FLAG_REQUEST = "DB_COL_FLAG_REQUEST";
        public const string DB_COL_HEIGHT = "DB_COL_HEIGHT";
        public const string DB_COL_HIDE_PAPERCLIP = "DB_COL_HIDE_PAPERCLIP";
        public const string DB_COL_HTML = "DB_COL_HTML";
        public const string DB_COL_ICON_INDEX = "DB_COL_ICON_INDEX";
        /// <summary>
        /// This shares its value with PR_IMPORTANCE in StringConstants and PropagPropertySet, so
        /// all three address one column.
        /// </summary>
        public const string DB_COL_IMPORTANCE = "PR_IMPORTANCE";
        public const string DB_COL_LCID = "DB_COL_LCID";
        public const string DB_COL_LEFT = "DB_COL_LEFT";
        public const string DB_COL_LastModificationTime = "DB_COL_LastModificationTime";
        /// <summary>
        /// This shares its value with PR_MESSAGE_CLASS in PropagPropertySet and with
        /// StringConstants.PR_Message_Class.
        /// </summary>
        public const string DB_COL_MESSAGE_CLASS = "PR_MESSAGE_CLASS";
        public const string DB_COL_MESSAGE_SIZE = "DB_COL_MESSAGE_SIZE";
        public const string DB_COL_MILEAGE = "DB_COL_MILEAGE";
        public const string DB_COL_MSG_STAT = "DB_COL_MSG_STAT";
        public const string DB_COL_MessageDeliveryTime = "DB_COL_MessageDeliveryTime";
        public const string DB_COL_MessageSubmissionTime = "DB_COL_MessageSubmissionTime";
        public const string DB_COL_NoAging = "DB_COL_NoAging";
        /// <summary>
        /// This shares its value with PropagPropertySet.PR_ORIGINATOR_DELIVERY_REPORT_REQUESTED, so
        /// both address one column.
        /// </summary>
        public const string DB_COL_ORIGINATOR_DELIVERY_REPORT_REQUESTED = "PR_ORIGINATOR_DELIVERY_REPORT_REQUESTED";
        public const string DB_COL_OUTLOOK_VERSION = "DB_COL_OUTLOOK_VERSION";
        /// <summary>
        /// This shares its value with PR_READ_RECEIPT_REQUESTED in StringConstants and
        /// PropagPropertySet, so all three address one column.
        /// </summary>
        public const string DB_COL_READ_RECEIPT_REQUESTED = "PR_READ_RECEIPT_REQUESTED";
        public const string DB_COL_SENDER_ADDRTYPE = "DB_COL_SENDER_ADDRTYPE";
        public const string DB_COL_SENDER_EMAIL_ADDRESS = "DB_COL_SENDER_EMAIL_ADDRESS";
        public const string DB_COL_SENDER_ENTRYID = "DB_COL_SENDER_ENTRYID";
        public const string DB_COL_SENDER_NAME = "DB_COL_SENDER_NAME";
        public const string DB_COL_SENSITIVITY = "DB_COL_SENSITIVITY";
        public const string DB_COL_SENTREPRESENTING_ADDRTYPE = "DB_COL_SENTREPRESENTING_ADDRTYPE";
        public const string DB_COL_SENTREPRESENTING_EMAIL_ADDRESS = "DB_COL_SENTREPRESENTING_EMAIL_ADDRESS";
        public const string DB_COL_SENTREPRESENTING_ENTRYID = "DB_COL_SENTREPRESENTING_ENTRYID";
        public const string DB_COL_SENTREPRESENTING_NAME = "DB_COL_SENTREPRESENTING_NAME";
        public const string DB_COL_SENT_UNREAD = "DB_COL_SENT_UNREAD";
        public const string DB_COL_TASK_MODE = "DB_COL_TASK_MODE";
        public const string DB_COL_TASK_STATE = "DB_COL_TASK_STATE";
        public const string DB_COL_TOP = "DB_COL_TOP";
        public const string DB_COL_TRANSPORT_MESSAGE_HEADER = "DB_COL_TRANSPORT_MESSAGE_HEADER";
        public const string DB_COL_WIDTH = "DB_COL_WIDTH";
        /// <summary>
        /// On .NET Core and later, Encoding.GetEncoding resolves this name only after
        /// CodePagesEncodingProvider has been registered. On .NET Framework it resolves without
        /// that step.
        /// </summary>
        public const string ENCODE_WIN1252 = "Windows-1252";
        /// <summary>
        /// This is the exact message-class text for sticky notes. It is a string, unrelated to the
        /// numeric IPM_NOTE code.
        /// </summary>
        public const string MessageClass_Note = "IPM.StickyNote";
        public const string STR_DASH = "-";
        /// <summary>
        /// This matches true.ToString(), so a boolean turned into text compares equal with an
        /// ordinal comparison. The lower-case "true" does not.
        /// </summary>
        public const string True = "True";
    }
}

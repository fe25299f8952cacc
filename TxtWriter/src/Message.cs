/*
 * Holds the logger and constants shared by the text writer. These include item class identifiers,
 * mail field labels, property names matched against reflected item properties, file extensions,
 * the issue folder name and error identifiers. JournalTxt uses PropertyName to select the body and
 * attachment entries and MailPropertyName for the "From:" and "Attachments:" labels. It uses the
 * extension fields when building and converting files, and IssueFileFolderName when moving
 * overlong paths. Several members are static fields rather than const, so they can be reassigned
 * at run time, and every reader sees the new value.
 */
namespace TxtWriter
{
    using log4net;

    /// <summary>
    /// This class will declare the various error and debug messages used in the application.
    /// </summary>
    static class Message
    {
        /// <summary>
        /// Also serves as the logger name passed to LogManager.GetLogger, so log configuration
        /// addresses this logger by that name.
        /// </summary>
        public const string CLASS_NAME = "Message";

        public const string UseOffice_RegKey = "10043747500";
        
        #region Logger Instantiation
        /// <summary>
        /// Created by the static initializer when Message is first accessed. JournalTxt logs all
        /// its errors through this one instance, so entries carry the logger name "Message";
        /// callers therefore prefix their own class and method names to each entry.
        /// </summary>
        internal static ILog m_objLogger = LogManager.GetLogger(Message.CLASS_NAME);
        #endregion

        #region Messages declaration
        /// <summary>
        /// Values are lowercase fully qualified type names. A type's ToString() result matches them
        /// only after lowercasing. JournalTxt's embedded-mail check compares the exact-case type
        /// name and does not use these constants.
        /// </summary>
        internal static class IPMClassConstants
        {
            public const string Calendar = "torteza.sysmessagingitems.appointmentitem";
            public const string Contact = "torteza.sysmessagingitems.contactitem";
            public const string Task = "torteza.sysmessagingitems.taskitem";
            public const string Journal = "torteza.sysmessagingitems.journalitem";
            public const string StickyNote = "torteza.sysmessagingitems.noteitem";
            public const string Mail = "torteza.sysmessagingitems.mail";            
        };

        /// <summary>
        /// Labels ending in a colon that are used as the first column of the output. Through the
        /// format "{0,-12} {1,-46}" they are padded to 12 characters, so "Attachments:" exactly
        /// fills that width.
        /// </summary>
        internal static class MailPropertyName
        {
            public const string Subject = "Subject:";
            public const string From = "From:";
            public const string SentOn = "SentOn:";
            public const string To = "To:";
            public const string Cc = "Cc:";
            public const string Bcc = "Bcc:";
            public const string Importance = "Importance:";
            public const string FollowUp = "FollowUp:";
            public const string Attachments = "Attachments:";
            public const string HTMLBody = "HTMLBody:";
            public const string Body = "Body:";
            public const string RTFBody = "RTFBody:";
        }

        /// <summary>
        /// Each value equals its member name. The values are compared with == against the names in
        /// the helper's journal list and used for case-sensitive reflection lookups, so a value
        /// that differs from the real property name makes that property's read fail.
        /// getJournalFormattedTxt ignores such failures.
        /// </summary>
        internal static class PropertyName
        {
            #region Mail Property

            public const string Status = "Status";
            public const string ActualWork = "ActualWork";
            public const string Mileage = "Mileage";
            public const string AllDayEvent = "AllDayEvent";
            public const string BCC = "BCC";
            public const string BillingInformation = "BillingInformation";
            /// <summary>
            /// Body, Attachments, HTMLBody and RTFBody get special handling in
            /// getJournalFormattedTxt and are never printed as ordinary name/value lines.
            /// </summary>
            public const string Body = "Body";
            public const string Attachments = "Attachments";
            public const string BusyStatus = "BusyStatus";
            public const string Categories = "Categories";
            public const string CC = "CC";
            public const string ClipEnd = "ClipEnd";
            public const string ClipStart = "ClipStart";
            public const string Companies = "Companies";
            public const string Contacts = "Contacts";
            public const string CreationTime = "CreationTime";
            public const string Duration = "Duration";
            public const string End = "End";
            public const string EndTimeZone = "EndTimeZone";
            public const string ExpiryTime = "ExpiryTime";
            public const string FlagDueBy = "FlagDueBy";
            /// <summary>
            /// HTMLBody and RTFBody values are converted to text by the helper before output. Body
            /// is written as it is.
            /// </summary>
            public const string HTMLBody = "HTMLBody";
            public const string Importance = "Importance";
            public const string IsRecurring = "IsRecurring";
            public const string LastModificationTime = "LastModificationTime";
            public const string Location = "Location";
            public const string MeetingWorkspaceURL = "MeetingWorkspaceURL";
            public const string Organizer = "Organizer";
            public const string ReceivedOnBehalfOfName = "ReceivedOnBehalfOfName";
            public const string ReceivedTime = "ReceivedTime";
            public const string RecurrenceState = "RecurrenceState";
            public const string RecurrenceString = "RecurrenceString";
            public const string RecurrenceType = "RecurrenceType";
            public const string ReminderTime = "ReminderTime";
            public const string ReplyRecipientNames = "ReplyRecipientNames";
            public const string ReplyRequested = "ReplyRequested";
            public const string ReplyTime = "ReplyTime";
            public const string RequiredAttendees = "RequiredAttendees";
            public const string RTFBody = "RTFBody";
            /// <summary>
            /// The only property printed under a different label, "From:" from MailPropertyName.
            /// </summary>
            public const string SenderEmailAddress = "SenderEmailAddress";
            public const string SenderEmailType = "SenderEmailType";
            public const string SenderName = "SenderName";
            public const string Sent = "Sent";
            public const string SentOn = "SentOn";
            public const string SentOnBehalfOfEmailAddress = "SentOnBehalfOfEmailAddress";
            public const string SentOnBehalfOfEmailType = "SentOnBehalfOfEmailType";
            public const string SentOnBehalfOfEntryID = "SentOnBehalfOfEntryID";
            public const string SentOnBehalfOfName = "SentOnBehalfOfName";
            public const string Start = "Start";
            public const string StartTimeZone = "StartTimeZone";
            public const string Subject = "Subject";
            public const string TimeZone = "TimeZone";
            public const string To = "To";
            public const string UnRead = "UnRead";

            #endregion

            #region Contact Properties
            /// <summary>
            /// Contact field names follow the same rule: a name is printed only when the item has a
            /// property of exactly that name with a non-null value.
            /// </summary>
            public const string AddressCountryCode = "AddressCountryCode";
            public const string Anniversary = "Anniversary";
            public const string AssistantName = "AssistantName";
            public const string AssistantTelephoneNumber = "AssistantTelephoneNumber";
            public const string Birthday = "Birthday";
            public const string Business2TelephoneNumber = "Business2TelephoneNumber";
            public const string BusinessAddress = "BusinessAddress";
            public const string BusinessAddressCity = "BusinessAddressCity";
            public const string BusinessAddressCountry = "BusinessAddressCountry";
            public const string BusinessAddressPostalCode = "BusinessAddressPostalCode";
            public const string BusinessAddressPostOfficeBox = "BusinessAddressPostOfficeBox";
            public const string BusinessAddressState = "BusinessAddressState";
            public const string BusinessAddressStreet = "BusinessAddressStreet";
            public const string BusinessFaxNumber = "BusinessFaxNumber";
            public const string BusinessHomePage = "BusinessHomePage";
            public const string BusinessTelephoneNumber = "BusinessTelephoneNumber";
            public const string CallbackTelephoneNumber = "CallbackTelephoneNumber";
            public const string CarTelephoneNumber = "CarTelephoneNumber";
            public const string Children = "Children";
            public const string CompanyAndFullName = "CompanyAndFullName";
            public const string CompanyName = "CompanyName";
            public const string ConversationTopic = "ConversationTopic";
            public const string Department = "Department";
            public const string Email1Address = "Email1Address";
            public const string Email1AddressDescription = "Email1AddressDescription";
            public const string Email1AddressType = "Email1AddressType";
            public const string Email1DisplayName = "Email1DisplayName";
            public const string Email1EntryID = "Email1EntryID";
            public const string Email2Address = "Email2Address";
            public const string Email2AddressType = "Email2AddressType";
            public const string Email2DisplayName = "Email2DisplayName";
            public const string Email2EntryID = "Email2EntryID";
            public const string Email3Address = "Email3Address";
            public const string Email3AddressType = "Email3AddressType";
            public const string Email3DisplayName = "Email3DisplayName";
            public const string Email3EntryID = "Email3EntryID";
            public const string Fax1AddrType = "Fax1AddrType";
            public const string Fax1EmailAddress = "Fax1EmailAddress";
            public const string Fax1OriginalDisplayName = "Fax1OriginalDisplayName";
            public const string Fax2AddrType = "Fax2AddrType";
            public const string Fax2EmailAddress = "Fax2EmailAddress";
            public const string Fax2OriginalDisplayName = "Fax2OriginalDisplayName";
            public const string Fax3AddrType = "Fax3AddrType";
            public const string Fax3EmailAddress = "Fax3EmailAddress";
            public const string Fax3OriginalDisplayName = "Fax3OriginalDisplayName";
            public const string FileAs = "FileAs";
            public const string FirstName = "FirstName";
            public const string FullName = "FullName";
            public const string FullNameAndCompany = "FullNameAndCompany";
            public const string GovernmentIDNumber = "GovernmentIDNumber";
            public const string Hobby = "Hobby";
            public const string Home2TelephoneNumber = "Home2TelephoneNumber";
            public const string HomeAddress = "HomeAddress";
            public const string HomeAddressCity = "HomeAddressCity";
            public const string HomeAddressCountry = "HomeAddressCountry";
            public const string HomeAddressCountryCode = "HomeAddressCountryCode";
            public const string HomeAddressPostalCode = "HomeAddressPostalCode";
            public const string HomeAddressPostOfficeBox = "HomeAddressPostOfficeBox";
            public const string HomeAddressState = "HomeAddressState";
            public const string HomeAddressStreet = "HomeAddressStreet";
            public const string HomeFaxNumber = "HomeFaxNumber";
            public const string HomeTelephoneNumber = "HomeTelephoneNumber";
            public const string IMAddress = "IMAddress";
            public const string StringernetFreeBusyAddress = "StringernetFreeBusyAddress";
            public const string IRCNick = "IRCNick";
            public const string ISDNNumber = "ISDNNumber";
            public const string JobTitle = "JobTitle";
            public const string Language = "Language";
            public const string LastFirstAndSuffix = "LastFirstAndSuffix";
            public const string LastFirstNoSpace = "LastFirstNoSpace";
            public const string LastFirstNoSpaceAndSuffix = "LastFirstNoSpaceAndSuffix";
            public const string LastFirstNoSpaceCompany = "LastFirstNoSpaceCompany";
            public const string LastFirstSpaceOnly = "LastFirstSpaceOnly";
            public const string LastFirstSpaceOnlyCompany = "LastFirstSpaceOnlyCompany";
            public const string LastName = "LastName";
            public const string LastNameAndFirstName = "LastNameAndFirstName";
            public const string MailingAddress = "MailingAddress";
            public const string MailingAddressCity = "MailingAddressCity";
            public const string MailingAddressCountry = "MailingAddressCountry";
            public const string MailingAddressPostalCode = "MailingAddressPostalCode";
            public const string MailingAddressPostOfficeBox = "MailingAddressPostOfficeBox";
            public const string MailingAddressState = "MailingAddressState";
            public const string MailingAddressStreet = "MailingAddressStreet";
            public const string ManagerName = "ManagerName";
            public const string MiddleName = "MiddleName";
            public const string MobileTelephoneNumber = "MobileTelephoneNumber";
            public const string NickName = "NickName";
            public const string Notes = "Notes";
            public const string OfficeLocation = "OfficeLocation";
            public const string OrganizationalIDNumber = "OrganizationalIDNumber";
            public const string OtherAddress = "OtherAddress";
            public const string OtherAddressCity = "OtherAddressCity";
            public const string OtherAddressCountry = "OtherAddressCountry";
            public const string OtherAddressCountryCode = "OtherAddressCountryCode";
            public const string OtherAddressPostalCode = "OtherAddressPostalCode";
            public const string OtherAddressPostOfficeBox = "OtherAddressPostOfficeBox";
            public const string OtherAddressState = "OtherAddressState";
            public const string OtherAddressStreet = "OtherAddressStreet";
            public const string OtherFaxNumber = "OtherFaxNumber";
            public const string OtherTelephoneNumber = "OtherTelephoneNumber";
            public const string PersonalHomePage = "PersonalHomePage";
            public const string PreferredByName = "PreferredByName";
            public const string PrimaryTelephoneNumber = "PrimaryTelephoneNumber";
            public const string Priority = "Priority";
            public const string Profession = "Profession";
            public const string RadioTelephoneNumber = "RadioTelephoneNumber";
            public const string ReceivedByName = "ReceivedByName";
            public const string School = "School";
            public const string Skype = "Skype";
            public const string Spouse = "Spouse";
            public const string Suffix = "Suffix";
            public const string TelexNumber = "TelexNumber";
            public const string Title = "Title";
            public const string TTYTDDTelephoneNumber = "TTYTDDTelephoneNumber";
            public const string WebPage = "WebPage";
            public const string WorkAddressCountryCode = "WorkAddressCountryCode";
            public const string Yahoo = "Yahoo";
            public const string YomiCompanyName = "YomiCompanyName";
            public const string YomiFirstName = "YomiFirstName";
            public const string YomiLastName = "YomiLastName";
            #endregion

            #region Calendar Properties
            /// <summary>
            /// Calendar-specific names, matched like the other property names.
            /// </summary>
            public const string CommonEnd = "CommonEnd";
            public const string CommonStart = "CommonStart";
            #endregion

            #region Common 
            /// <summary>
            /// Names shared across item kinds.
            /// </summary>
            public const string ContactNames = "ContactNames";
            public const string ConversationIndex = "ConversationIndex";
            public const string DocPosted = "DocPosted";
            #endregion

            #region Task Properties
            /// <summary>
            /// Task field names, matched by the same reflection lookup when they appear in the
            /// property list.
            /// </summary>
            public const string Complete = "Complete";
            public const string DueDate = "DueDate";
            public const string EndDate = "EndDate";
            public const string Owner = "Owner";
            public const string Ownership = "Ownership";
            public const string PercentComplete = "PercentComplete";
            public const string Recurrence = "Recurrence";
            public const string SchedulePlusPriority = "SchedulePlusPriority";
            public const string StartDate = "StartDate";
            public const string StatusOnCompletionRecipients = "StatusOnCompletionRecipients";
            public const string StatusUpdateRecipients = "StatusUpdateRecipients";
            public const string TaskAccepted = "TaskAccepted";
            public const string TaskDeadOccur = "TaskDeadOccur";
            public const string TaskFCreator = "TaskFCreator";
            public const string TaskFFixOffline = "TaskFFixOffline";
            public const string TaskHistory = "TaskHistory";
            public const string TaskNoCompute = "TaskNoCompute";
            public const string TaskResetReminder = "TaskResetReminder";
            public const string TaskSOC = "TaskSOC";
            public const string TaskUpdates = "TaskUpdates";
            public const string TotalWork = "TotalWork";
            #endregion

            /// <summary>
            /// Kept outside the regions, with values equal to their member names like the rest.
            /// </summary>
            public const string Type = "Type";
            public const string TypeDescription = "TypeDescription";
        };

        /// <summary>
        /// Appended directly after the sanitized file name in SaveJournal, so it must include the
        /// leading dot.
        /// </summary>
        internal static string FileExtension = ".txt";
        /// <summary>
        /// Passed to the helper when converting an HTML body to text.
        /// </summary>
        internal static string HtmlFileExtension = ".html";
        /// <summary>
        /// Passed to the same helper when converting an RTF body.
        /// </summary>
        internal static string RtfFileExtension = ".rtf";

        /// <summary>
        /// Name of the subfolder created under the short folder path when an export path is too
        /// long. GetShortFilePathIfExceedsLongPath creates it on demand and reports it through
        /// eExportFileNameChanged.
        /// </summary>
        internal static string IssueFileFolderName = "BRASATRO";
        #endregion

        /// <summary>
        /// Error identifiers stored as strings equal to their own names. Being static fields, they
        /// can be reassigned at run time.
        /// </summary>
        internal static string Folder_Object_Is_Null = "Folder_Object_Is_Null";
        internal static string ErrMsg_FolderPath_Is_Null = "ErrMsg_FolderPath_Is_Null";
        internal static string ErrMsg_FolderCreation_Failed = "ErrMsg_FolderCreation_Failed";
    }
}

using System;
using System.Collections;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Under binary serialization these [Serializable] classes store auto-property backing fields
    /// by name, so renaming or retyping a property stops data saved under the old field from
    /// loading into it.
    /// </summary>
    [Serializable]
    public class GenericEntity
    {
    }

    /// <summary>
    /// This class is abstract, so only the item kinds below are made; the fields every kind shares
    /// live here.
    /// </summary>
    [Serializable]
    public abstract class GenericMessageItem : GenericEntity
    {
        /// <summary>
        /// This is an untyped list that may be null; AttachmentCount reads 0 for both null and
        /// empty.
        /// </summary>
        public ArrayList Attachments { get; set; }
        /// <summary>
        /// This list is untyped; nothing here checks what is added to it.
        /// </summary>
        public ArrayList Recipients { get; set; }
        public int AttachmentCount { get { return Attachments?.Count ?? 0; } }
        /// <summary>
        /// The string IPMClass and m_objIPMClassType are set separately, and nothing here keeps
        /// them in step. The enum starts at 0, which names no kind.
        /// </summary>
        public string IPMClass { get; set; }
        public bool IsDeleted { get; set; }
        public IPMClassType m_objIPMClassType { get; set; }
        public string FolderPath { get; set; }
        public string BCC { get; set; }
        public string BillingInformation { get; set; }
        /// <summary>
        /// Body, HTMLBody and RTFBody are independent; none is derived from another here, and Mail
        /// adds ByteArrHtmlBody beside them.
        /// </summary>
        public string Body { get; set; }
        public string Categories { get; set; }
        public string CC { get; set; }
        public string Companies { get; set; }
        public string Contacts { get; set; }
        public string ConversationIndex { get; set; }
        public string ConversationTopic { get; set; }
        public string EntryID { get; set; }
        public string FlagRequest { get; set; }
        public string HTMLBody { get; set; }
        public string Mileage { get; set; }
        public string OutlookVersion { get; set; }
        public string ReceivedByEntryID { get; set; }
        public string ReceivedByName { get; set; }
        public string ReceivedOnBehalfOfEntryID { get; set; }
        public string ReceivedOnBehalfOfName { get; set; }
        public string ReminderSoundFile { get; set; }
        public string ReplyRecipientNames { get; set; }
        public string RTFBody { get; set; }
        public string SenderEmailAddress { get; set; }
        public string SenderEmailType { get; set; }
        public string SenderEntryID { get; set; }
        public string SenderName { get; set; }
        public string SentOnBehalfOfEmailAddress { get; set; }
        public string SentOnBehalfOfEmailType { get; set; }
        public string SentOnBehalfOfEntryID { get; set; }
        public string SentOnBehalfOfName { get; set; }
        public string Subject { get; set; }
        public string To { get; set; }
        public string VotingOptions { get; set; }
        public string VotingResponse { get; set; }
        public bool AlternateRecipientAllowed { get; set; }
        public bool AutoForwarded { get; set; }
        public bool DeleteAfterSubmit { get; set; }
        public bool DownloadPictures { get; set; }
        public bool HidePaperClip { get; set; }
        public bool Modified { get; set; }
        public bool NoAging { get; set; }
        public bool OriginatorDeliveryReportRequested { get; set; }
        public bool ReadReceiptRequested { get; set; }
        public bool RecipientReassignmentProhibited { get; set; }
        public bool ReminderOverrideDefault { get; set; }
        public bool ReminderPlaySound { get; set; }
        public bool ReminderSet { get; set; }
        public bool UnRead { get; set; }
        /// <summary>
        /// This starts true, so an item counts as sent unless a reader clears it.
        /// </summary>
        public bool Sent { get; set; } = true;
        public int _Reserved4 { get; set; }
        public int _Reserved5 { get; set; }
        public int BodyFormat { get; set; }
        public int FlagIcon { get; set; }
        public int Flags { get; set; } = 1;
        public int FlagStatus { get; set; }
        /// <summary>
        /// This starts at 1, which is Importance.olImportanceNormal; it is an int, so convert to
        /// the enum by casting.
        /// </summary>
        public int Importance { get; set; } = 1;
        public int InternetCodepage { get; set; }
        public int OutlookInternalVersion { get; set; }
        /// <summary>
        /// 0 is Sensitivity.olNormal.
        /// </summary>
        public int Sensitivity { get; set; }
        public int Size { get; set; }
        public long TaskMode { get; set; }
        public long ReminderMinutesBeforeStart { get; set; }
        /// <summary>
        /// DateTime cannot be null, so a date a reader never sets stays at DateTime.MinValue, the
        /// only sign here that it is absent.
        /// </summary>
        public DateTime CreationTime { get; set; }
        public DateTime DeferredDeliveryTime { get; set; }
        public DateTime ExpiryTime { get; set; }
        public DateTime FlagDueBy { get; set; }
        public DateTime LastModificationTime { get; set; }
        public DateTime ReminderTime { get; set; }
        public DateTime SentOn { get; set; }
        public DateTime ReceivedTime { get; set; }
    }

    [Serializable]
    public class Mail : GenericMessageItem
    {
        public MailID m_objMail_ID { get; set; }
        /// <summary>
        /// This is another name for m_objMail_ID with no storage of its own, so it adds nothing to
        /// serialized data.
        /// </summary>
        public MailID m_objMailID { get { return m_objMail_ID; } set { m_objMail_ID = value; } }
        /// <summary>
        /// This is another name for the base FolderPath.
        /// </summary>
        public string m_strFolderPath { get { return FolderPath; } set { FolderPath = value; } }
        public string BodyPrefix { get; set; }
        public byte[] ByteArrHtmlBody { get; set; }
        /// <summary>
        /// FlagCompleted and FlagStartBy sit beside the base FlagDueBy, and all three stay MinValue
        /// when unset.
        /// </summary>
        public DateTime FlagCompleted { get; set; }
        public DateTime FlagStartBy { get; set; }
        public string InetAcctID { get; set; }
        public string InetAcctName { get; set; }
        public string InternetMessageID { get; set; }
        public string ListUnsubscribe { get; set; }
        public string m_strEMLFilePath { get; set; }
        /// <summary>
        /// MD5 and SHA1 are plain strings; nothing here computes or checks them.
        /// </summary>
        public string MD5 { get; set; }
        public string MessageClass { get; set; }
        public string NextSendAcct { get; set; }
        public string Parent { get; set; }
        public string PrimarySentAcct { get; set; }
        /// <summary>
        /// This is separate from the base ReceivedTime; nothing copies one to the other.
        /// </summary>
        public DateTime ReceivedDateTime { get; set; }
        public string RemoteEID { get; set; }
        public DateTime ReplyTime { get; set; }
        public string SHA1 { get; set; }
        /// <summary>
        /// This is a string here, though every other item kind declares Submitted as bool.
        /// </summary>
        public string Submitted { get; set; }
        public string SwappedToDOData { get; set; }
        public string TransportMessageHeader { get; set; }
        public string XMailer { get; set; }
    }

    [Serializable]
    public class ContactItem : GenericMessageItem
    {
        /// <summary>
        /// This is another name for the base FolderPath.
        /// </summary>
        public string FoldePath { get { return FolderPath; } set { FolderPath = value; } }
        public string AddressCountryCode { get; set; }
        /// <summary>
        /// Anniversary and Birthday stay DateTime.MinValue when unknown.
        /// </summary>
        public DateTime Anniversary { get; set; }
        public string AssistantName { get; set; }
        public string AssistantTelephoneNumber { get; set; }
        public DateTime Birthday { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string BusinessAddress { get; set; }
        public string BusinessAddressCity { get; set; }
        public string BusinessAddressCountry { get; set; }
        public string BusinessAddressPostalCode { get; set; }
        public string BusinessAddressPostOfficeBox { get; set; }
        public string BusinessAddressState { get; set; }
        public string BusinessAddressStreet { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string BusinessHomePage { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string CallbackTelephoneNumber { get; set; }
        public string CarTelephoneNumber { get; set; }
        public string Children { get; set; }
        public string CompanyAndFullName { get; set; }
        public string CompanyLastFirstNoSpace { get; set; }
        public string CompanyLastFirstSpaceOnly { get; set; }
        public string CompanyMainTelephoneNumber { get; set; }
        public string CompanyName { get; set; }
        public string ComputerNetworkName { get; set; }
        public long ConfDefServerIndex { get; set; }
        public string ConfServerNames { get; set; }
        /// <summary>
        /// This is separate from the base EntryID. Each kind keeps its own ID property:
        /// Appointment_ID, Task_ID, Note_ID, Journal_ID, DistList_ID.
        /// </summary>
        public ContactID Contact_ID { get; set; }
        public string ContactAccount { get; set; }
        public long ContactCharSet { get; set; }
        public string ContactItemData { get; set; }
        public string CustomerID { get; set; }
        public string Department { get; set; }
        public string Email1Address { get; set; }
        public string Email1AddressType { get; set; }
        public string Email1DisplayName { get; set; }
        public string Email1EntryID { get; set; }
        public string Email2Address { get; set; }
        public string Email2AddressType { get; set; }
        public string Email2DisplayName { get; set; }
        public string Email2EntryID { get; set; }
        public string Email3Address { get; set; }
        public string Email3AddressType { get; set; }
        public string Email3DisplayName { get; set; }
        public string Email3EntryID { get; set; }
        public string Fax1AddrType { get; set; }
        public string Fax1EmailAddress { get; set; }
        public string Fax1OriginalDisplayName { get; set; }
        public string Fax2AddrType { get; set; }
        public string Fax2EmailAddress { get; set; }
        public string Fax2OriginalDisplayName { get; set; }
        public string Fax3AddrType { get; set; }
        public string Fax3EmailAddress { get; set; }
        public string Fax3OriginalDisplayName { get; set; }
        public string FileAs { get; set; }
        /// <summary>
        /// This is a long here, but an int on DistListItem.
        /// </summary>
        public long FileUnderId { get; set; }
        public string FirstName { get; set; }
        public string FTPSite { get; set; }
        public string FullName { get; set; }
        public string FullNameAndCompany { get; set; }
        public int Gender { get; set; }
        public string GovernmentIDNumber { get; set; }
        public bool HasPicture { get; set; }
        public string Hobby { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string HomeAddress { get; set; }
        public string HomeAddressCity { get; set; }
        public string HomeAddressCountry { get; set; }
        public string HomeAddressCountryCode { get; set; }
        public string HomeAddressPostalCode { get; set; }
        public string HomeAddressPostOfficeBox { get; set; }
        public string HomeAddressState { get; set; }
        public string HomeAddressStreet { get; set; }
        public string HomeFaxNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string IMAddress { get; set; }
        public string Initials { get; set; }
        public string InternetFreeBusyAddress { get; set; }
        public string ISDNNumber { get; set; }
        public string JobTitle { get; set; }
        public bool Journal { get; set; }
        public string Language { get; set; }
        public string LastFirstAndSuffix { get; set; }
        public string LastFirstNoSpace { get; set; }
        public string LastFirstNoSpaceAndSuffix { get; set; }
        public string LastFirstNoSpaceCompany { get; set; }
        public string LastFirstSpaceOnly { get; set; }
        public string LastFirstSpaceOnlyCompany { get; set; }
        public string LastName { get; set; }
        public string LastNameAndFirstName { get; set; }
        public string Location { get; set; }
        public string MailingAddress { get; set; }
        public string MailingAddressCity { get; set; }
        public string MailingAddressCountry { get; set; }
        public string MailingAddressPostalCode { get; set; }
        public string MailingAddressPostOfficeBox { get; set; }
        public string MailingAddressState { get; set; }
        public string MailingAddressStreet { get; set; }
        public string ManagerName { get; set; }
        public string MiddleName { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string NetMeetingAlias { get; set; }
        public string NetMeetingServer { get; set; }
        public string NickName { get; set; }
        public string OfficeLocation { get; set; }
        public string OrganizationalIDNumber { get; set; }
        public string OtherAddress { get; set; }
        public string OtherAddressCity { get; set; }
        public string OtherAddressCountry { get; set; }
        public string OtherAddressCountryCode { get; set; }
        public string OtherAddressPostalCode { get; set; }
        public string OtherAddressPostOfficeBox { get; set; }
        public string OtherAddressState { get; set; }
        public string OtherAddressStreet { get; set; }
        public string OtherFaxNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
        public string PagerNumber { get; set; }
        public string PersonalHomePage { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string Profession { get; set; }
        public string RadioTelephoneNumber { get; set; }
        public string ReferredBy { get; set; }
        public string ReferredBy2 { get; set; }
        public bool ReplyRequested { get; set; }
        public bool ResponseRequested { get; set; }
        public int SelectedMailingAddress { get; set; }
        public string Spouse { get; set; }
        public bool Submitted { get; set; }
        public string Suffix { get; set; }
        public string TelexNumber { get; set; }
        public string Title { get; set; }
        public string TTYTDDTelephoneNumber { get; set; }
        public string User1 { get; set; }
        public string User2 { get; set; }
        public string User3 { get; set; }
        public string User4 { get; set; }
        public string UserCertificate { get; set; }
        public string UserDefined { get; set; }
        /// <summary>
        /// This list is untyped and null until set.
        /// </summary>
        public ArrayList UserProperties { get; set; }
        public string WebPage { get; set; }
        public string WorkAddressCountryCode { get; set; }
        public string YomiCompanyName { get; set; }
        public string YomiFirstName { get; set; }
        public string YomiLastName { get; set; }
    }

    [Serializable]
    public class AppointmentItem : GenericMessageItem
    {
        public bool AllDayEvent { get; set; }
        public bool AllowNewTimeProposal { get; set; }
        public AppointmentID Appointment_ID { get; set; }
        public int AppointmentSequenceNumber { get; set; }
        public int ApptAuxFlags { get; set; }
        public int ApptColor { get; set; }
        public bool ApptCounterProposal { get; set; }
        public int ApptCounterProposalDuration { get; set; }
        public int ApptProposalNum { get; set; }
        public int ApptUnsendableRecips { get; set; }
        public int AutoStartWhen { get; set; }
        public int BusyStatus { get; set; }
        public DateTime ClipEnd { get; set; }
        public DateTime ClipStart { get; set; }
        public DateTime CommonEnd { get; set; }
        public DateTime CommonStart { get; set; }
        public bool ConferenceServerAllowExternal { get; set; }
        public string ConferenceServerPassword { get; set; }
        /// <summary>
        /// Duration is stored, not computed from Start and End, so the three can disagree.
        /// </summary>
        public int Duration { get; set; }
        /// <summary>
        /// End, EndUTC and EndInEndTimeZone are set apart, and nothing here converts between them;
        /// Start has the same three forms.
        /// </summary>
        public DateTime End { get; set; }
        public DateTime EndInEndTimeZone { get; set; }
        public DateTime EndUTC { get; set; }
        public bool ForceUpdateToAllAttendees { get; set; }
        public string GlobalAppointmentID { get; set; }
        public string ICSPath { get; set; }
        public int IntendedBusyStatus { get; set; }
        public bool IsOnlineMeeting { get; set; }
        public bool IsPrivate { get; set; }
        /// <summary>
        /// IsRecurring and RecurrenceObject are separate; nothing here ties the flag to whether the
        /// object is set.
        /// </summary>
        public bool IsRecurring { get; set; }
        public string Location { get; set; }
        public string MD5 { get; set; }
        public bool MeetingRequestWasSent { get; set; }
        public int MeetingStatus { get; set; }
        public string MeetingWorkspaceURL { get; set; }
        public bool NetMeetingAutoStart { get; set; }
        public string NetMeetingDocPathName { get; set; }
        public string NetMeetingOrganizerAlias { get; set; }
        public string NetMeetingServer { get; set; }
        public int NetMeetingType { get; set; }
        public string NetShowURL { get; set; }
        public string OptionalAttendees { get; set; }
        public string Organizer { get; set; }
        public Recurrence RecurrenceObject { get; set; }
        public string RecurrenceState { get; set; }
        public string RecurrenceString { get; set; }
        public int RecurrenceType { get; set; }
        public bool ReplyRequested { get; set; }
        public DateTime ReplyTime { get; set; }
        public string RequiredAttendees { get; set; }
        public string Resources { get; set; }
        public bool ResponseRequested { get; set; }
        public int ResponseStatus { get; set; }
        public bool SendAsICal { get; set; }
        public string SHA1 { get; set; }
        public DateTime Start { get; set; }
        public DateTime StartInStartTimeZone { get; set; }
        public DateTime StartUTC { get; set; }
        public bool Submitted { get; set; }
        public string TimeZone { get; set; }
    }

    [Serializable]
    public class TaskItem : GenericMessageItem
    {
        public int ActualWork { get; set; }
        public string CardData { get; set; }
        public int ChangeCount { get; set; }
        public DateTime CommonEnd { get; set; }
        public DateTime CommonStart { get; set; }
        public bool Complete { get; set; }
        public string ContactNames { get; set; }
        public DateTime DateCompleted { get; set; }
        public int DelegationState { get; set; }
        public string Delegator { get; set; }
        public DateTime DueDate { get; set; }
        public bool IsRecurring { get; set; }
        public int Ordinal { get; set; }
        public string Owner { get; set; }
        public int Ownership { get; set; }
        /// <summary>
        /// Any int is accepted; nothing here holds it to 0 to 100.
        /// </summary>
        public int PercentComplete { get; set; }
        /// <summary>
        /// This is an int, not the Priority enum, whose values run from -1 to 1.
        /// </summary>
        public int Priority { get; set; }
        public bool Private { get; set; }
        public Recurrence Recurrence { get; set; }
        public string RecurrenceState { get; set; }
        public string Role { get; set; }
        public string SchedulePlusPriority { get; set; }
        public DateTime StartDate { get; set; }
        /// <summary>
        /// This starts at olTaskNotStarted, the enum's 0 value.
        /// </summary>
        public Status Status { get; set; }
        public string StatusOnCompletionRecipients { get; set; }
        public string StatusUpdateRecipients { get; set; }
        public bool Submitted { get; set; }
        public TaskID Task_ID { get; set; }
        public bool TaskAccepted { get; set; }
        public bool TaskDeadOccur { get; set; }
        public bool TaskFCreator { get; set; }
        public bool TaskFFixOffline { get; set; }
        public int TaskHistory { get; set; }
        public bool TaskNoCompute { get; set; }
        public bool TaskResetReminder { get; set; }
        public bool TaskSOC { get; set; }
        public int TaskState { get; set; }
        public bool TaskUpdates { get; set; }
        public bool TeamTask { get; set; }
        public int TotalWork { get; set; }
    }

    [Serializable]
    public class NoteItem : GenericMessageItem
    {
        public int Color { get; set; }
        /// <summary>
        /// This is set on its own, not derived from AttachmentCount, so the two can differ.
        /// </summary>
        public bool HasAttachment { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// Left, Top, Width and Height are plain ints with no range check here.
        /// </summary>
        public int Left { get; set; }
        public NoteID Note_ID { get; set; }
        public int Priority { get; set; }
        public bool Submitted { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
    }

    [Serializable]
    public class JournalItem : GenericMessageItem
    {
        public DateTime CommonEnd { get; set; }
        public DateTime CommonStart { get; set; }
        public string ContactNames { get; set; }
        public bool DocPosted { get; set; }
        public bool DocPrinted { get; set; }
        public bool DocRouted { get; set; }
        public bool DocSaved { get; set; }
        public int Duration { get; set; }
        public DateTime End { get; set; }
        public JournalID Journal_ID { get; set; }
        public int LogFlags { get; set; }
        public string MessageClass { get; set; }
        public int Priority { get; set; }
        public bool Private { get; set; }
        public DateTime Start { get; set; }
        public bool Submitted { get; set; }
        /// <summary>
        /// This is free text, not ItemType.
        /// </summary>
        public string Type { get; set; }
        public string TypeDescription { get; set; }
    }

    [Serializable]
    public class DistListItem : GenericMessageItem
    {
        public int ABPArrayType { get; set; }
        public string AddressCountryCode { get; set; }
        public string BusinessCity { get; set; }
        public string BusinessCountry { get; set; }
        public string BusinessState { get; set; }
        /// <summary>
        /// This is stored as given; nothing here computes it.
        /// </summary>
        public int CheckSum { get; set; }
        public string Company { get; set; }
        public string Department { get; set; }
        public string DepartmentName { get; set; }
        public string DisplayNamePrefix { get; set; }
        public DistributionListID DistList_ID { get; set; }
        public string DLName { get; set; }
        public string FileAs { get; set; }
        public int FileUnderId { get; set; }
        public string IMAddress { get; set; }
        public bool Journal { get; set; }
        public string Keyword2 { get; set; }
        public string Language { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// This is null until set.
        /// </summary>
        public Hashtable m_objCustomPropertiesHash { get; set; }
        /// <summary>
        /// This is stored apart from Members; nothing keeps it equal to Members.Count.
        /// </summary>
        public int MemberCount { get; set; }
        /// <summary>
        /// This list is untyped and may be null.
        /// </summary>
        public ArrayList Members { get; set; }
        /// <summary>
        /// This is separate from the base IPMClass; Mail and JournalItem also carry their own
        /// MessageClass.
        /// </summary>
        public string MessageClass { get; set; }
        public int Priority { get; set; }
        public bool Private { get; set; }
        public string ReferredBy { get; set; }
        public bool ReplyRequested { get; set; }
        public bool ResponseRequested { get; set; }
        public string SubjectPrefix { get; set; }
        public bool Submitted { get; set; }
        public string Title { get; set; }
    }
}

/*
 * Builds an appointment record from one row of a data table, together with tables of recipients
 * and attachments. The internal constructor sets the properties to fixed defaults, reads the
 * recipients, walks the row's columns copying each recognised non-empty value into a property, and
 * then reads the attachments. Values are converted by simple rules: the text "1" means true,
 * integers and dates are parsed from text, and binary columns become hex strings or decoded
 * bodies. A failed conversion leaves the default in place. Read, Sent and Flags are worked out
 * from one bit field, and Organizer and RequiredAttendees from the destination list checked
 * against the recipient entries.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using TORTEZA.SysMessagingItems;
namespace PrinoVex.Recovery.Email
{
	/// <summary>
	/// Appointment filled from a data row. Its properties are plain auto-properties except
	/// MessageClass and Recipients, which forward to the inherited fields m_IPMClass and
	/// m_Recipients. The type is marked serializable, so its fields, including the inherited ones,
	/// take part in binary serialization.
	/// </summary>
	[Serializable()]	
	public class AppointmentItem : GenericMessageItem
	{		
        /// <summary>
        /// Bit masks tested against the integer in the "Message Flags" column (read and unsent
        /// bits) and against each recipient entry's flags (sent bit) when the organizer is chosen.
        /// </summary>
        private const int MessageFlagRead = 0x0001;
        private const int MessageFlagUnsent = 0x0008;
        private const int RecipientFlagSent = 0x0002;

		#region ================================================== Public Variables
        /// <summary>
        /// Values below are set to defaults by initializeVariables() and may then be overwritten
        /// from the row. A property whose column is missing, empty or fails to convert keeps its
        /// default.
        /// </summary>
        public int _Reserved4{ get; set; }
        public int _Reserved5{ get; set; }
        public bool AllDayEvent{ get; set; }
        public bool AlternateRecipientAllowed{ get; set; }
        public bool AutoForwarded{ get; set; }
        public string BCC{ get; set; }
        public string BillingInformation{ get; set; }
        public string Body{ get; set; }
        public int BodyFormat{ get; set; }
        public string Categories{ get; set; }
        public string CC{ get; set; }
        public string Companies{ get; set; }
        public bool ConferenceServerAllowExternal{ get; set; }
        public string ConferenceServerPassword{ get; set; }
        public string Contacts{ get; set; }
        public string ConversationIndex{ get; set; }
        public string ConversationTopic{ get; set; }
        public DateTime CreationTime{ get; set; }
        public DateTime DeferredDeliveryTime{ get; set; }
        public bool DeleteAfterSubmit{ get; set; }
        public bool DownloadPictures{ get; set; }
        public int Duration{ get; set; }
        public DateTime End{ get; set; }
        public DateTime EndInEndTimeZone{ get; set; }
        public DateTime EndUTC{ get; set; }
        public string EntryID{ get; set; }
        public DateTime ExpiryTime{ get; set; }
        /// <summary>
        /// Holds only the read and unsent bits copied out of the "Message Flags" column; every
        /// other bit of that column is dropped.
        /// </summary>
        public int Flags{ get; set; }
        public DateTime FlagDueBy{ get; set; }
        public int FlagIcon{ get; set; }
        public string FlagRequest{ get; set; }
        public int FlagStatus{ get; set; }
        public bool ForceUpdateToAllAttendees{ get; set; }
        public string GlobalAppointmentID{ get; set; }
        public bool HidePaperClip{ get; set; }
        public string HTMLBody{ get; set; }
        public int Importance{ get; set; }
        public int InternetCodepage{ get; set; }
        public bool IsOnlineMeeting{ get; set; }
        public bool IsRecurring{ get; set; }
        public DateTime LastModificationTime{ get; set; }
        public string Location{ get; set; }
        public string MeetingWorkspaceURL{ get; set; }
        /// <summary>
        /// Reads and writes the inherited m_IPMClass field, so setting it here and the "__MsGClA"
        /// column case change the same value.
        /// </summary>
        public string MessageClass{ get { return m_IPMClass; } set { m_IPMClass = value; } }
        public string Mileage{ get; set; }
        public bool Modified{ get; set; }
        public bool NetMeetingAutoStart{ get; set; }
        public string NetMeetingDocPathName{ get; set; }
        public string NetMeetingOrganizerAlias{ get; set; }
        public string NetMeetingServer{ get; set; }
        public string NetShowURL{ get; set; }
        public bool NoAging{ get; set; }
        public string OptionalAttendees{ get; set; }
        public string Organizer{ get; set; }
        public bool OriginatorDeliveryReportRequested{ get; set; }
        public int OutlookInternalVersion{ get; set; }
        public string OutlookVersion{ get; set; }
        public bool Read{ get; set; }
        public bool ReadReceiptRequested{ get; set; }
        public string ReceivedByEntryID{ get; set; }
        public string ReceivedByName{ get; set; }
        public string ReceivedOnBehalfOfEntryID{ get; set; }
        public string ReceivedOnBehalfOfName{ get; set; }
        public DateTime ReceivedTime{ get; set; }
        /// <summary>
        /// Exposes the inherited m_Recipients list. The DestEmail case reads it as DistListEntry
        /// objects to find the organizer.
        /// </summary>
        public ArrayList Recipients{ get { return m_Recipients; } set { m_Recipients = value; } }
        public bool RecipientReassignmentProhibited{ get; set; }
        public int ReminderMinutesBeforeStart{ get; set; }
        public bool ReminderOverrideDefault{ get; set; }
        public bool ReminderPlaySound{ get; set; }
        public bool ReminderSet{ get; set; }
        public string ReminderSoundFile{ get; set; }
        public DateTime ReminderTime{ get; set; }
        public string ReplyRecipientNames{ get; set; }
        public DateTime ReplyTime{ get; set; }
        /// <summary>
        /// Not read from a column of the same name; it is built by the DestEmail case from the
        /// destination list, leaving out the organizer.
        /// </summary>
        public string RequiredAttendees{ get; set; }
        public string Resources{ get; set; }
        public bool ResponseRequested{ get; set; }
        public string RTFBody{ get; set; }
        public bool SendAsICal{ get; set; }
        public string SenderEmailAddress{ get; set; }
        public string SenderEmailType{ get; set; }
        public string SenderEntryID{ get; set; }
        public string SenderName{ get; set; }
        public int Sensitivity{ get; set; }
        public bool Sent{ get; set; }
        public DateTime SentOn{ get; set; }
        public string SentOnBehalfOfEmailAddress{ get; set; }
        public string SentOnBehalfOfEmailType{ get; set; }
        public string SentOnBehalfOfEntryID{ get; set; }
        public string SentOnBehalfOfName{ get; set; }
        public int Size{ get; set; }
        public DateTime Start{ get; set; }
        public DateTime StartInStartTimeZone{ get; set; }
        public DateTime StartUTC{ get; set; }
        public string Subject{ get; set; }
        public bool Submitted{ get; set; }
        public string To{ get; set; }
        public bool UnRead{ get; set; }
        public string VotingOptions{ get; set; }
        public string VotingResponse{ get; set; }
        public int BusyStatus{ get; set; }
        public int MeetingStatus{ get; set; }
        public int NetMeetingType{ get; set; }
        public int ResponseStatus{ get; set; }
        public bool MeetingRequestWasSent{ get; set; }
        public int ApptColor{ get; set; }
        public int IntendedBusyStatus{ get; set; }
        public int ApptCounterProposalDuration{ get; set; }
        public int ApptAuxFlags{ get; set; }
        public bool ApptCounterProposal{ get; set; }
        public int ApptProposalNum{ get; set; }
        public bool AllowNewTimeProposal{ get; set; }
        public int RecurrenceType{ get; set; }
        public string RecurrencePattern{ get; set; }
        public string RecurrenceState{ get; set; }
        public string TimeZone{ get; set; }
        public DateTime ClipStart{ get; set; }
        public DateTime ClipEnd{ get; set; }
        public int ApptUnsendableRecips{ get; set; }
        public int AutoStartWhen{ get; set; }
        public int AppointmentSequenceNumber{ get; set; }
        public DateTime CommonStart{ get; set; }
        public DateTime CommonEnd{ get; set; }
        public int TaskMode{ get; set; }
        public bool ReplyRequested{ get; set; }

		#endregion ================================================== Public Variables

        #region ================================================== Initialisations
        /// <summary>
        /// Sets defaults first, so any column the row lacks falls back to a known value.
        /// readRecipients runs before the row is parsed, because the DestEmail case walks
        /// m_Recipients to choose the Organizer. The bool returned by initializeVariables(DataRow)
        /// is ignored, so a null row still yields an object holding only defaults and whatever the
        /// recipient and attachment readers set.
        /// </summary>
        internal AppointmentItem(long p_msgID,DataRow p_objDataRow,DataTable p_Attachments,DataTable p_Recipients)
        :base()
        {
            initializeVariables();
            m_IsDeleted=true;
            m_msgID=p_msgID;
            // The attachment table is kept on the object and also passed to readAttachments, which
            // runs last, after the row's properties are in place.
            m_msgAttachments = p_Attachments;
            m_IsDeleted= false;
            readRecipients(p_Recipients);
            initializeVariables(p_objDataRow);
            readAttachments(p_Attachments);
        }
        #endregion ================================================== Initialisations	

        #region =========================================== Object Member Functions
        /// <summary>
        /// Gives every property listed here its starting value. Text properties start as null,
        /// counts as 0, and most flags as false; Read and Sent start as true.
        /// </summary>
        private void initializeVariables()
        {
            #region variable initialisation
            _Reserved4 = 0;
	        _Reserved5 = 0;
	        AllDayEvent = false;
	        AlternateRecipientAllowed = false;
	        AutoForwarded = false;
	        BCC = null;
	        BillingInformation = null;
	        Body = null;
	        BodyFormat =0;
	        BusyStatus=0;
	        Categories = null;
	        CC = null;
	        Companies = null;
	        ConferenceServerAllowExternal = false;
	        ConferenceServerPassword = null;
	        ConversationIndex = null;
	        ConversationTopic = null;
	        // Unset dates use two different defaults. CreationTime, LastModificationTime,
	        // ReceivedTime, SentOn and StartUTC use DateTime.MinValue, and the others use the date
	        // parsed from the literal string, so code checking for "no date" must test the right
	        // value for each property.
	        CreationTime = DateTime.MinValue;
	        DeferredDeliveryTime = DateTime.Parse("1/1/1601");
	        DeleteAfterSubmit = false;
	        DownloadPictures = false;
	        Duration = 0;
	        End = DateTime.Parse("1/1/1601");
	        EndInEndTimeZone = DateTime.Parse("1/1/1601");
	        EndUTC = DateTime.Parse("1/1/1601");
	        EntryID = null;
	        ExpiryTime = DateTime.Parse("1/1/1601");
	        // Flags 1 matches the starting Read = true and Sent = true: the read bit is set and
	        // the unsent bit is clear.
	        Flags = 1;
	        FlagDueBy = DateTime.Parse("1/1/1601");
	        FlagIcon = 0;
	        FlagRequest = null;
	        FlagStatus = 0;
	        ForceUpdateToAllAttendees = false;
	        GlobalAppointmentID = null;
	        HidePaperClip = false;
	        HTMLBody = null;
	        // Importance starts at 1 and is only replaced by a column value of 0, 1 or 2.
	        Importance = 1;
	        // Default class text. It is overwritten only when the row has a non-empty "__MsGClA"
	        // column.
	        MessageClass = "IPM.Appointment";
	        InternetCodepage = 0;
	        IsOnlineMeeting = false;
	        IsRecurring = false;
	        LastModificationTime = DateTime.MinValue;
	        Location = null;
	        MeetingStatus = 0;
	        MeetingWorkspaceURL = null;
	        Mileage = null;
	        Modified = false;
	        NetMeetingAutoStart = false;
	        NetMeetingDocPathName = null;
	        NetMeetingOrganizerAlias = null;
	        NetMeetingServer = null;
	        NetMeetingType = 0;
	        NetShowURL = null;
	        NoAging = false;
	        OptionalAttendees = null;
	        Organizer = null;
	        OriginatorDeliveryReportRequested = false;
	        OutlookInternalVersion = 0;
	        OutlookVersion = null;
	        Read = true;
	        ReadReceiptRequested = false;
	        ReceivedByEntryID = null;
	        ReceivedByName = null;
	        ReceivedOnBehalfOfEntryID = null;
	        ReceivedOnBehalfOfName = null;
	        ReceivedTime = DateTime.MinValue;
	        RecipientReassignmentProhibited = false;
	        ReminderMinutesBeforeStart = 0;
	        ReminderOverrideDefault = false;
	        ReminderPlaySound = false;
	        ReminderSet = false;
	        ReminderSoundFile = null;
	        ReminderTime = DateTime.Parse("1/1/1601");
	        ReplyRecipientNames = null;
	        ReplyTime = DateTime.Parse("1/1/1601");
	        RequiredAttendees = null;
	        Resources = null;
	        ResponseRequested = false;
	        ResponseStatus = 0;
	        RTFBody = null;
	        SendAsICal = false;
	        SenderEmailAddress = null;
	        SenderEmailType = null;
	        SenderEntryID  = null;
	        SenderName = null;
	        Sensitivity = 0;
	        Sent = true;
	        SentOn = DateTime.MinValue;
	        SentOnBehalfOfEmailAddress = null;
	        SentOnBehalfOfEmailType = null;
	        SentOnBehalfOfEntryID = null;
	        SentOnBehalfOfName = null;
	        Size = 0;
	        Start = DateTime.Parse("1/1/1601");
	        StartInStartTimeZone = DateTime.Parse("1/1/1601");
	        StartUTC = DateTime.MinValue;
	        Subject = null;
	        Submitted = false;
	        To = null;
	        UnRead = false;
	        VotingOptions = null;
	        VotingResponse = null;
	        MeetingRequestWasSent = false;
	        ApptColor = 0;
	        IntendedBusyStatus = 0;
	        ApptCounterProposalDuration = 0;
	        ApptAuxFlags = 0;
	        ApptCounterProposal = false;
	        ApptProposalNum = 0;
	        AllowNewTimeProposal = false;
	        RecurrenceType = 0;
	        RecurrencePattern = null;
	        RecurrenceState = null;
	        TimeZone = null;
	        ClipStart = DateTime.Parse("1/1/1601");
	        ClipEnd = DateTime.Parse("1/1/1601");
	        ApptUnsendableRecips = 0;
	        AutoStartWhen = 0;
	        AppointmentSequenceNumber = 0;
	        CommonStart = DateTime.Parse("1/1/1601");
	        CommonEnd = DateTime.Parse("1/1/1601");
	        TaskMode = 0;
            ReplyRequested = false;

	        #endregion variable initialisation	
        }
        /// <summary>
        /// Copies row values into properties, choosing the target by exact column name. Returns
        /// false only for a null row; otherwise it returns true even when every column failed to
        /// convert. Each column is converted inside its own try block, so one bad value never stops
        /// the remaining columns from being read.
        /// </summary>
        private bool initializeVariables(DataRow o)
        {
            // Holds the DestEmail text for splitting into attendees; it stays empty unless that
            // column is present.
            string strHeaderBytes=string.Empty;
            if (o == null)
                return false;
            else
            {
                // Columns are visited in table order. No case reads a property set by another
                // case, so the order does not change the result.
                foreach (DataColumn column in o.Table.Columns)
                {
                    try
                    {
                        // Skips DBNull and empty text so those properties keep their defaults. A
                        // byte array's ToString is its type name, which is not empty, so binary
                        // columns pass this test.
                        if (o[column] == System.DBNull.Value || string.IsNullOrEmpty(o[column].ToString()))
                        {
                            continue;
                        }

                        // Matching is case-sensitive and exact. A column whose name matches no
                        // case is ignored without error.
                        switch (column.ColumnName)
                        {
                            case "AllDayEvent":
                                // Boolean columns here and below are true only when the text is
                                // exactly "1"; "0", "True" or "-1" all give false.
                                AllDayEvent = o[column].ToString() == "1" ? true : false;
                                break;

                            case "AlternateRecipientAllowed":
                                AlternateRecipientAllowed = o[column].ToString() == "1" ? true : false;
                                break;

                            // The "BusinessRoles" column is stored in BillingInformation.
                            case "BusinessRoles":
                                BillingInformation = o[column].ToString();
                                break;

                            case "NPCM":
                                Body = o[column].ToString();
                                break;

                            case "GCF":
                                // int.Parse throws on text such as "1.5" or "abc"; the catch below
                                // swallows it, so the property keeps its default of 0.
                                BodyFormat = int.Parse(o[column].ToString());
                                break;

                            case "CCMF":
                                BusyStatus = int.Parse(o[column].ToString());
                                break;

                            case "CCMT":
                                Categories = o[column].ToString();
                                break;

                            case "Companies":
                                Companies = o[column].ToString();
                                break;

                            case "ConferenceServerAllowExternal":
                                ConferenceServerAllowExternal = o[column].ToString() == "1" ? true : false;
                                break;

                            case "ConferenceServerPassword":
                                ConferenceServerPassword = o[column].ToString();
                                break;

                            case "Contacts":
                                Contacts = o[column].ToString();
                                break;

                            case "Conversation":
                                ConversationIndex = o[column].ToString();
                                break;

                            case "CSLT":
                                ConversationTopic = o[column].ToString();
                                break;

                            case "IRKT":
                                // The column was already checked for DBNull and empty text above,
                                // so this parse runs for any value that reached the case. A string
                                // DateTime.Parse cannot read leaves CreationTime at
                                // DateTime.MinValue.
                                if (o[column] != System.DBNull.Value && o[column].ToString() != "")
                                    CreationTime = DateTime.Parse(o[column].ToString());
                                break;

                            case "DNMLFFPSS":
                                Duration = int.Parse(o[column].ToString());
                                break;

                            case "CCMED":
                                // DateTime.Parse uses the current culture, so the same text can
                                // give different dates on machines with different regional
                                // settings.
                                End = DateTime.Parse(o[column].ToString());
                                break;

                            case "FKDBBD":
                                if (o[column] != System.DBNull.Value && o[column].ToString() != "")
                                    FlagDueBy = DateTime.Parse(o[column].ToString());
                                break;

                            case "ILPA":
                                FlagIcon = int.Parse(o[column].ToString());
                                break;

                            case "siPkDwSHxk":
                                FlagRequest = o[column].ToString();
                                break;

                            case "FUTAA":
                                // The "FUTAA" column sets HidePaperClip.
                                HidePaperClip = o[column].ToString() == "1" ? true : false;
                                break;

                            case "ISMC_bodyhtmlmv1":
                                // The column must hold a byte array, otherwise the cast throws and
                                // HTMLBody stays null. The bytes are converted from Windows-1252
                                // to UTF-8 and then decoded as UTF-8 into the string.
                                HTMLBody = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding("Windows-1252"), Encoding.UTF8, (byte[])o[column]));
                                break;

                            case "IMPORTANCE":
                                int iImportance = int.Parse(o[column].ToString());
                                // Only 0, 1 and 2 are taken; a value such as 5 falls through, and
                                // Importance keeps its default of 1.
                                switch (iImportance)
                                {
                                    case 0:
                                    case 1:
                                    case 2:
                                        Importance = iImportance;
                                        break;
                                }
                                break;

                            case "PSTMD":
                                InternetCodepage = int.Parse(o[column].ToString());
                                break;

                            case "DRO":
                                IsOnlineMeeting = o[column].ToString() == "1" ? true : false;
                                break;

                            case "METI_DP":
                                IsRecurring = o[column].ToString() == "1" ? true : false;
                                break;

                            case "LMT":
                                if (o[column] != System.DBNull.Value && o[column].ToString() != "")
                                    LastModificationTime = DateTime.Parse(o[column].ToString());
                                break;

                            case "ILCTT":
                                Location = o[column].ToString();
                                break;

                            case "TBGF":
                                MeetingStatus = int.Parse(o[column].ToString());
                                break;

                            case "__MsGClA":
                                // Writes the backing field directly, which has the same effect as
                                // setting MessageClass.
                                m_IPMClass = o[column].ToString();
                                break;

                            case "BLTMLC":
                                Mileage = o[column].ToString();
                                break;

                            case "NMASA":
                                NetMeetingAutoStart = o[column].ToString() == "1" ? true : false;
                                break;

                            case "DMRPN":
                                NetMeetingDocPathName = o[column].ToString();
                                break;

                            case "NMOAL":
                                NetMeetingOrganizerAlias = o[column].ToString();
                                break;

                            case "NHS":
                                NetMeetingServer = o[column].ToString();
                                break;

                            case "RUFV":
                                NetMeetingType = int.Parse(o[column].ToString());
                                break;

                            case "NSURL":
                                NetShowURL = o[column].ToString();
                                break;

                            case "PIDNN":
                                NoAging = o[column].ToString() == "1" ? true : false;
                                break;

                            case "OptionalAttendees":
                                OptionalAttendees = o[column].ToString();
                                // The same text fills both OptionalAttendees and CC.
                                CC = o[column].ToString();
                                break;

                            case "ORDR":
                                OriginatorDeliveryReportRequested = o[column].ToString() == "1" ? true : false;
                                break;

                            case "OutlookInternalVersion":
                                OutlookInternalVersion = int.Parse(o[column].ToString());
                                break;

                            case "_NcsP":
                                OutlookVersion = o[column].ToString();
                                break;

                            case "Message Flags":
                                // Worked example: 9 (0x9) has the read and unsent bits, giving
                                // Read = true, Sent = false and Flags = 9. For 19 (0x13) only the
                                // read bit of the two counts, so Read = true, Sent = true and
                                // Flags = 1; the 0x2 and 0x10 bits are dropped.
                                int iTemp = int.Parse(o[column].ToString());
                                int iTemp2 = 0;

                                #region  MessageFlag Codes_
                                /*  
                                * The following table lists MSGSTS values. 
                                * Each value is given a symbolic name that indicates its meaning.
                                * If more than one lower-order bit is set in the value
                                * of MSGSTS, such conditions might lead to undefined behaviors.

                                * Symbolic name		value		Meaning
                                * --------------		---------	-------
                                * messageFlagRead		0x00001		If set, the message is marked as "read". Clients do not need to check this bit, as the Message store informs the client when the message is actually read.
                                * messageFlagUnmodified	0x00002		Always set.
                                * messageFlagUnsent		0x00008		Clear in a message in the Inbox.  It is implementation specific whether this flag is set in sent messages.
                                * messageFlagHasAttach	0x00010		Set if the message has one or more attachments.
                                * messageFlagFromMe		0x00020		If set, the message was originally sent by this user.
                                * messageFlagAssociated	0x00040		If set, the message has been tagged as one of the ACLs specified for the folder, EntryIDs of which are given by the PR_CONTAINER_CONTENTS or PR_FOLDER_ASSOCIATED_CONTENTS.
                                * messageFlagResent		0x00080		Set if the client marked this message for resending.
                                * messageFlagNotify		0x00100		Set if a delivery or non-delivery report is pending for the message.
                                * messageFlagEvaluate		0x01000		Set if a read receipt acknowledgment is pending for the message.
                                */
                                #endregion

                                if ((iTemp & MessageFlagRead) ==
                                MessageFlagRead)
                                {
                                    // Each bit found is recorded in iTemp2, so Flags ends up
                                    // holding only the bits this class understands.
                                    Read = true;
                                    iTemp2 |= MessageFlagRead;
                                }
                                else
                                    Read = false;
                                if ((iTemp & MessageFlagUnsent) ==
                                MessageFlagUnsent)
                                {
                                    // Unsent bit set means not sent; when it is clear, Sent is set
                                    // to true.
                                    Sent = false;
                                    iTemp2 |= MessageFlagUnsent;
                                }
                                else
                                    Sent = true;

                                //Flags  property: Microsoft Outlook provides the following initial values:

                                //olUnreadFlag (0) = The message or post is not read. 
                                //olReadFlag (1) = The message or post is marked as read. 
                                //olSentFlag (8) = The message or post has been marked as sent. 
                                //By default, Microsoft Outlook clears the olSentFlag (8) bit in the Flags property
                                //(as represented by the value of 0) for messages in the Inbox.
                                
                                Flags = iTemp2;
                                break;

                            case "OFR":
                                ReadReceiptRequested = o[column].ToString() == "1" ? true : false;
                                break;

                            case "CCTT":
                                ReceivedByName = o[column].ToString();
                                break;

                            case "BBMLFFS":
                                if (o[column] != System.DBNull.Value && o[column].ToString() != "")
                                    ReceivedTime = DateTime.Parse(o[column].ToString());
                                break;
                                
                            case "SRMO":
                                RecipientReassignmentProhibited = o[column].ToString() == "1" ? true : false;
                                break;

                            case "LBS":
                                // Binary value becomes uppercase hex without separators: bytes
                                // 0x0A, 0xFF give "0AFF". A value that is not a byte array throws
                                // on the cast and RecurrenceState stays null.
                                RecurrenceState = (byte[])o[column] != null ? System.BitConverter.ToString((byte[])o[column]).Replace("-", "") : "";
                                break;

                            case "MSMB":
                                ReminderMinutesBeforeStart = int.Parse(o[column].ToString());
                                break;

                            case "AttributeHidden":
                                ReminderSet = o[column].ToString() == "1" ? true : false;
                                break;

                            case "ReminderTime":
                                if (o[column] != System.DBNull.Value && o[column].ToString() != "")
                                    ReminderTime = DateTime.Parse(o[column].ToString());
                                break;

                            case "RequiredAttendees":
                                // The "RequiredAttendees" column fills Resources and BCC, not the
                                // RequiredAttendees property.
                                Resources = o[column].ToString();
                                BCC = o[column].ToString();
                                break;

                            case "AttributeReadOnly":
                                ResponseRequested = o[column].ToString() == "1" ? true : false;
                                break;

                            case "BRTI":
                                string sRTFString;
                                // Whatever string TryDecompress returns through its out parameter
                                // becomes RTFBody; its return value is not checked here.
                                GenericMessageItem.TryDecompress((byte[])o[column], out sRTFString);
                                RTFBody = sRTFString;
                                break;

                            case "CLOCORUES":
                                SendAsICal = o[column].ToString() == "1" ? true : false;
                                break;

                            case "CREES":
                                SenderEmailAddress = o[column].ToString();
                                break;

                            case "ESNK":
                                SenderEmailType = o[column].ToString();
                                break;

                            case "SenderEntryId":
                                // Same hex encoding as RecurrenceState: bytes 0x01, 0x2B give
                                // "012B".
                                SenderEntryID = (byte[])o[column] != null ? System.BitConverter.ToString((byte[])o[column]).Replace("-", "") : "";
                                break;

                            case "SenderName":
                                SenderName = o[column].ToString();
                                break;

                            case "Sensitivity":
                                int iSensitivity = int.Parse(o[column].ToString());
                                // Only 0 to 3 are taken; any other number leaves Sensitivity at 0.
                                switch (iSensitivity)
                                {
                                    case 0:
                                    case 1:
                                    case 2:
                                    case 3:
                                        Sensitivity = iSensitivity;
                                        break;
                                }
                                break;

                            case "MTSO":
                                SentOn = DateTime.Parse(o[column].ToString());
                                break;

                            case "OBON2T":
                                SentOnBehalfOfEmailAddress = o[column].ToString();
                                break;
                            case "KSOLDC":
                                SentOnBehalfOfEmailType = o[column].ToString();
                                break;
                            case "SITBCC":
                                // Same hex encoding as SenderEntryID, stored in
                                // SentOnBehalfOfEntryID.
                                SentOnBehalfOfEntryID = (byte[])o[column] != null ? System.BitConverter.ToString((byte[])o[column]).Replace("-", "") : "";
                                break;
                            case "OBON2N":
                                SentOnBehalfOfName = o[column].ToString();
                                break;
                            case "DataSize":
                                Size = int.Parse(o[column].ToString());
                                break;

                            case "DTSS":
                                Start = DateTime.Parse(o[column].ToString());
                                break;
                            case "M.SUB":
                                Subject = o[column].ToString();
                                break;

                            // To takes the whole text before any splitting. If a later step in
                            // this case throws, To is kept while Organizer and RequiredAttendees
                            // stay unset.
                            case "DestEmail":
                                To = o[column].ToString();
                                strHeaderBytes = o[column].ToString();
                                // The organizer is the first recipient entry whose flags have the
                                // sent bit. For example, flags "3" gives 3 & 2 = 2, a match, while
                                // "1" gives 0, no match. Flags text that is not an integer throws
                                // and ends this case.
                                for (int iCnt = 0; iCnt < m_Recipients.Count; iCnt++)
                                {
                                    DistListEntry objDLEntry = (DistListEntry)m_Recipients[iCnt];
                                    int iTemp1 = int.Parse(objDLEntry.flags);
                                    if ((iTemp1 & RecipientFlagSent) ==
                                        RecipientFlagSent)
                                    {
                                        Organizer = objDLEntry.Name;
                                        break;
                                    }
                                }

                                // Worked example: To "A;B;C" with Organizer "B" gives "A;" after
                                // the first entry, skips "B", and adds "C" without a separator as
                                // the last entry, giving "A;C".
                                string[] strAttendees = strHeaderBytes.Split(';');
                                int iRecipientCount;
                                // With no organizer found, RequiredAttendees is not built and
                                // keeps its default.
                                if (strAttendees.Length > 0 && Organizer != null)
                                {
                                    for (iRecipientCount = 0; iRecipientCount < strAttendees.Length; iRecipientCount++)
                                    {
                                        // CompareTo must return 0 for the entry to be skipped, so
                                        // an entry that differs from Organizer in case or
                                        // surrounding spaces stays in the list.
                                        if (strAttendees[iRecipientCount].CompareTo(Organizer) != 0)
                                        {
                                            // Appends to the current value; null plus a string in
                                            // C# concatenates as if null were empty, so the first
                                            // entry starts the list cleanly.
                                            if (iRecipientCount + 1 < strAttendees.Length)
                                                RequiredAttendees += strAttendees[iRecipientCount] + ";";
                                            else
                                                RequiredAttendees += strAttendees[iRecipientCount];
                                        }
                                    }
                                }
                                break;

                            case "ORTI":
                                ResponseStatus = int.Parse(o[column].ToString());
                                break;
                            // Same "1"-means-true rule as the other boolean columns.
                            case "MeetingRequestWasSent":
                                MeetingRequestWasSent = o[column].ToString() == "1" ? true : false;
                                break;
                            case "ApptColor":
                                ApptColor = int.Parse(o[column].ToString());
                                break;
                            case "IntendedBusyStatus":
                                IntendedBusyStatus = int.Parse(o[column].ToString());
                                break;
                            case "ApptCounterProposalDuration":
                                ApptCounterProposalDuration = int.Parse(o[column].ToString());
                                break;
                            case "ApptAuxFlags":
                                ApptAuxFlags = int.Parse(o[column].ToString());
                                break;
                            case "ApptCounterProposal":
                                ApptCounterProposal = o[column].ToString() == "1" ? true : false;
                                break;
                            case "ApptProposalNum":
                                ApptProposalNum = int.Parse(o[column].ToString());
                                break;
                            case "AllowNewTimeProposal":
                                AllowNewTimeProposal = o[column].ToString() == "1" ? true : false;
                                break;
                            // RecurrenceType and the integer columns that follow use int.Parse, so
                            // non-integer text leaves a default of 0.
                            case "RecurrenceType":
                                RecurrenceType = int.Parse(o[column].ToString());
                                break;
                            case "RecurrencePattern":
                                RecurrencePattern = o[column].ToString();
                                break;
                            case "TimeZone":
                                TimeZone = o[column].ToString();
                                break;
                            // ClipStart and ClipEnd fall back to the literal-string default date
                            // when parsing fails.
                            case "ClipStart":
                                ClipStart = DateTime.Parse(o[column].ToString());
                                break;
                            case "ClipEnd":
                                ClipEnd = DateTime.Parse(o[column].ToString());
                                break;
                            case "ApptUnsendableRecips":
                                ApptUnsendableRecips = int.Parse(o[column].ToString());
                                break;
                            case "AutoStartWhen":
                                AutoStartWhen = int.Parse(o[column].ToString());
                                break;
                            case "AppointmentSequenceNumber":
                                AppointmentSequenceNumber = int.Parse(o[column].ToString());
                                break;
                            // CommonStart and CommonEnd follow the same culture-dependent parse
                            // and fallback as ClipStart.
                            case "CommonStart":
                                CommonStart = DateTime.Parse(o[column].ToString());
                                break;
                            case "CommonEnd":
                                CommonEnd = DateTime.Parse(o[column].ToString());
                                break;
                            case "TaskMode":
                                TaskMode = int.Parse(o[column].ToString());
                                break;
                            case "ReplyRequested":
                                // ReplyRequested is true only for the text "1".
                                ReplyRequested = o[column].ToString() == "1" ? true : false;
                                break;
                        }
                    }
                    catch (Exception) { }
                }
                // Reached for any non-null row, whether or not any column was recognised or
                // converted.
                return true;
            }
        }
		#endregion =========================================== Object Member Functions
    }
}

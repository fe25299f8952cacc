/*
 * Builds one appointment item from a MailRecordSet. The constructor creates a fresh
 * AppointmentItem, stores it in p_oSysParams.Appointment, and fills it in a fixed order.
 * initMessage sets every field to a baseline, readRecipients reads SecondTable, and readProperty
 * reads SourceRow. The SysReader2CommanMethods helper then applies recurrence and time zone, and
 * readAttachments reads FirstTable. readProperty walks each column of the source row, copies known
 * column names onto item properties, and afterwards decodes any binary HTML body and derives
 * BodyFormat and IsRecurring from what it read. A failure in one column is logged and that column
 * skipped, so the remaining columns are still read.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using System.Text;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;
using ItemMapping;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Builds one AppointmentItem from the rows of a MailRecordSet and stores it back into
    /// p_oSysParams.Appointment. All the work happens in the constructor.
    /// </summary>
    [Serializable]
    public class SysAppointmentMapper : SysMessagingMapper
    {
        /// <summary>
        /// Constructor which Maps a Temperory Appointment Message onto a Generic Meassage Message
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SysAppointmentMapper( MailRecordSet p_oSysParams)
        {
            // One helper instance serves both the recurrence step and the time zone step below; it
            // is not used anywhere else in this class.
            SysReader2CommanMethods _readMthds = new SysReader2CommanMethods();
            // A new item replaces whatever Appointment the record set held before, so each
            // construction starts from an empty appointment rather than merging into an old one.
            p_oSysParams.Appointment = new TORTEZA.SysMessagingItems.AppointmentItem();

            // initMessage must run before readProperty. readProperty only writes a property when
            // its column holds a non-empty value, so every property whose column is absent or
            // empty keeps the baseline set here.
            this.initMessage(p_oSysParams.Appointment);
            // readProperty consults oMessage.Recipients while handling the display-to column to
            // pick the organizer, so its result depends on what this call leaves in Recipients.
            // Keep this call ahead of readProperty.
            this.readRecipients(p_oSysParams.Appointment, p_oSysParams.SecondTable); 
            // The boolean result is ignored. A null SourceRow leaves the item with only its
            // initMessage baseline and whatever readRecipients added.
            this.readProperty(p_oSysParams.Appointment, p_oSysParams.SourceRow);

            // setRecuurence takes the base GenericMessageItem, but setTimeZone takes the
            // appointment by ref, so it may replace the instance held in Appointment.
            _readMthds.setRecuurence(p_oSysParams.Appointment);
            _readMthds.setTimeZone(ref p_oSysParams.Appointment);
            // Reads p_oSysParams.Appointment again after setTimeZone. Because setTimeZone takes it
            // by ref, attachments go onto whichever instance that call left in the field.
            readAttachments(p_oSysParams.Appointment, p_oSysParams.FirstTable);

             _readMthds = null;

        }
        /// <summary>
        /// Puts every property into a known starting state. Most values are null, false, zero or
        /// DateTime.MinValue, but Flags and Importance start at 1, Sent starts true, and IPMClass
        /// and m_objIPMClassType are set for an appointment. These non-zero values survive unless
        /// readProperty finds a usable column for them. readProperty's range checks for Importance
        /// and Sensitivity fall back to these values when the source value is rejected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void initMessage(TORTEZA.SysMessagingItems.AppointmentItem p_oMessage)
        {
           p_oMessage._Reserved4 = 0;
            p_oMessage._Reserved5 = 0;
            p_oMessage.AllDayEvent = false;
            p_oMessage.AlternateRecipientAllowed = false;
            p_oMessage.AutoForwarded = false;
            p_oMessage.BCC = null;
            p_oMessage.BillingInformation = null;
            p_oMessage.Body = null;
            p_oMessage.BodyFormat = 0;
            p_oMessage.BusyStatus = 0;
            p_oMessage.Categories = null;
            p_oMessage.CC = null;
            p_oMessage.Companies = null;
            p_oMessage.ConferenceServerAllowExternal = false;
            p_oMessage.ConferenceServerPassword = null;
            p_oMessage.ConversationIndex = null;
            p_oMessage.ConversationTopic = null;
            p_oMessage.CreationTime = DateTime.MinValue;
            p_oMessage.DeferredDeliveryTime = DateTime.MinValue;
            p_oMessage.DeleteAfterSubmit = false;
            p_oMessage.DownloadPictures = false;
            p_oMessage.Duration = 0;
            p_oMessage.End = DateTime.MinValue;
            p_oMessage.EndInEndTimeZone = DateTime.MinValue;
            p_oMessage.EndUTC = DateTime.MinValue;
            p_oMessage.EntryID = null;
            p_oMessage.ExpiryTime = DateTime.MinValue;
            // Baseline of 1 rather than 0. A PR_FLAG_STATUS column later overwrites Flags with the
            // full integer it reads.
            p_oMessage.Flags = 1;
            p_oMessage.FlagDueBy = DateTime.MinValue;
            p_oMessage.FlagIcon = 0;
            p_oMessage.FlagRequest = null;
            p_oMessage.FlagStatus = 0;
            p_oMessage.ForceUpdateToAllAttendees = false;
            p_oMessage.GlobalAppointmentID = null;
            p_oMessage.HidePaperClip = false;
            p_oMessage.HTMLBody = null;
            // If the source importance is outside 0 to 2, readProperty leaves this value in place.
            // For example, a column value of 5 still yields Importance 1.
            p_oMessage.Importance = 1;
            p_oMessage.IPMClass = StringConstants.AppointmentIPMClass;
            p_oMessage.m_objIPMClassType = IPMClassType.APPOINTMENT;
            p_oMessage.InternetCodepage = 0;
            p_oMessage.IsOnlineMeeting = false;
            p_oMessage.IsRecurring = false;
            p_oMessage.LastModificationTime = DateTime.MinValue;
            p_oMessage.Location = null;
            p_oMessage.MeetingStatus = 0;
            p_oMessage.MeetingWorkspaceURL = null;
            p_oMessage.Mileage = null;
            p_oMessage.Modified = false;
            p_oMessage.NetMeetingAutoStart = false;
            p_oMessage.NetMeetingDocPathName = null;
            p_oMessage.NetMeetingOrganizerAlias = null;
            p_oMessage.NetMeetingServer = null;
            p_oMessage.NetMeetingType = 0;
            p_oMessage.NetShowURL = null;
            p_oMessage.NoAging = false;
            p_oMessage.OptionalAttendees = null;
            p_oMessage.Organizer = null;
            p_oMessage.OriginatorDeliveryReportRequested = false;
            p_oMessage.OutlookInternalVersion = 0;
            p_oMessage.OutlookVersion = null;
            p_oMessage.ReadReceiptRequested = false;
            p_oMessage.ReceivedByEntryID = null;
            p_oMessage.ReceivedByName = null;
            p_oMessage.ReceivedOnBehalfOfEntryID = null;
            p_oMessage.ReceivedOnBehalfOfName = null;
            p_oMessage.ReceivedTime = DateTime.MinValue;
            p_oMessage.RecipientReassignmentProhibited = false;
            p_oMessage.ReminderMinutesBeforeStart = 0;
            p_oMessage.ReminderOverrideDefault = false;
            p_oMessage.ReminderPlaySound = false;
            p_oMessage.ReminderSet = false;
            p_oMessage.ReminderSoundFile = null;
            p_oMessage.ReminderTime = DateTime.MinValue;
            p_oMessage.ReplyRecipientNames = null;
            p_oMessage.ReplyTime = DateTime.MinValue;
            p_oMessage.RequiredAttendees = null;
            p_oMessage.Resources = null;
            p_oMessage.ResponseRequested = false;
            p_oMessage.ResponseStatus = 0;
            p_oMessage.RTFBody = null;
            p_oMessage.SendAsICal = false;
            p_oMessage.SenderEmailAddress = null;
            p_oMessage.SenderEmailType = null;
            p_oMessage.SenderEntryID = null;
            p_oMessage.SenderName = null;
            p_oMessage.Sensitivity = 0;
            // The item counts as sent unless something later changes Sent; readProperty has no
            // column that writes it.
            p_oMessage.Sent = true;
            p_oMessage.SentOn = DateTime.MinValue;
            p_oMessage.SentOnBehalfOfEmailAddress = null;
            p_oMessage.SentOnBehalfOfEmailType = null;
            p_oMessage.SentOnBehalfOfEntryID = null;
            p_oMessage.SentOnBehalfOfName = null;
            p_oMessage.Size = 0;
            p_oMessage.Start = DateTime.MinValue;
            p_oMessage.StartInStartTimeZone = DateTime.MinValue;
            p_oMessage.StartUTC = DateTime.MinValue;
            p_oMessage.Subject = null;
            p_oMessage.Submitted = false;
            p_oMessage.To = null;
            p_oMessage.UnRead = false;
            p_oMessage.VotingOptions = null;
            p_oMessage.VotingResponse = null;
            p_oMessage.MeetingRequestWasSent = false;
            p_oMessage.ApptColor = 0;
            p_oMessage.IntendedBusyStatus = 0;
            p_oMessage.ApptCounterProposalDuration = 0;
            p_oMessage.ApptAuxFlags = 0;
            p_oMessage.ApptCounterProposal = false;
            p_oMessage.ApptProposalNum = 0;
            p_oMessage.AllowNewTimeProposal = false;
            p_oMessage.RecurrenceType = 0;
            p_oMessage.RecurrenceState = null;
            p_oMessage.TimeZone = null;
            p_oMessage.ApptUnsendableRecips = 0;
            p_oMessage.AutoStartWhen = 0;
            p_oMessage.AppointmentSequenceNumber = 0;
            p_oMessage.CommonStart = DateTime.MinValue;
            p_oMessage.CommonEnd = DateTime.MinValue;
            p_oMessage.TaskMode = 0;
            p_oMessage.ReplyRequested = false;
        }
        /// <summary>
        /// Maps one DataRow onto the appointment by switching on each column name. Unknown column
        /// names fall through the switch and are ignored. Binary HTML is only collected during the
        /// loop and decoded afterwards, because the code page it needs may come from a column read
        /// later. After the loop, BodyFormat and IsRecurring are derived from the bodies and
        /// recurrence state. Returns false only when propRow is null; otherwise it returns true,
        /// even if some columns failed and were logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool readProperty(TORTEZA.SysMessagingItems.AppointmentItem oMessage, DataRow propRow)
        {
            string strFile = string.Empty;
            // Holds the raw HTML bytes between the column loop and the decoding step after it. It
            // stays null when the HTML column is missing or arrives as a string.
            byte[] bHTMLBody = null;

            if (propRow != null)
            {
                // Set again here so the class type stays APPOINTMENT even if a message-class
                // column later replaces the IPMClass string.
                oMessage.m_objIPMClassType = IPMClassType.APPOINTMENT;
                // Column order in the table decides which write wins when two columns map to the
                // same property. For example, the IsRecurring value set from PR_ICON_INDEX is
                // always overwritten after the loop.
                foreach (DataColumn dc in propRow.Table.Columns)
                {
                    // Each column gets its own try. A failed cast or parse is logged below, and
                    // the loop moves on to the next column instead of abandoning the whole row.
                    try
                    {
                        // DBNull and values whose text is empty are skipped, so the baseline from
                        // initMessage stays. An empty byte array is not skipped here, because its
                        // ToString text is the type name, not an empty string.
                        if (propRow[dc] == DBNull.Value || string.IsNullOrEmpty(propRow[dc].ToString()))
                        {
                            continue;
                        }
                        // Case labels are StringConstants members, which must be compile-time
                        // constant strings for this switch. Matching is exact and case-sensitive
                        // on the column name.
                        switch (dc.ColumnName)
                        {
                          
                            case StringConstants.PR_REPLY_TIME: 
                                if (propRow[dc] != DBNull.Value && propRow[dc].ToString() != "")
                                    oMessage.ReplyTime = DateTime.Parse(propRow[dc].ToString());
                                break;
                            case StringConstants.PR_SENSITIVITY_EMAIL:
                                // Like the other flag columns below that compare against "2", this
                                // maps only the exact text "2" to true. Any other non-empty text,
                                // such as "1" or "True", yields false.
                                oMessage.IsPrivate = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.PR_DELETED_OPTION:
                                // A direct unboxing cast: the column must hold a boxed bool. Any
                                // other type throws, and the catch below logs it without setting
                                // IsDeleted.
                                oMessage.IsDeleted = (bool)propRow[dc];
                                break;
                            case StringConstants.PR_AUTO_RESPONSE_SUPPRESS:
                                oMessage.AllDayEvent = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.PR_Response_requested:
                                oMessage.AlternateRecipientAllowed = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.PR_BILLING_INFORMATION:
                                oMessage.BillingInformation = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_BODY:
                                oMessage.Body = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_NATIVE_BODY_INFO: 
                                // BodyFormat read here is only kept when no body text is found.
                                // The checks after the loop overwrite it whenever RTF, HTML or
                                // plain body text is present.
                                oMessage.BodyFormat = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_BUSY_STATUS:
                                oMessage.BusyStatus = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_CATEGORIES:
                                oMessage.Categories = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_COMPANIES:
                                oMessage.Companies = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_CONFERENCE_SERVER_ALLOW_EXTERNAL:
                                oMessage.ConferenceServerAllowExternal = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.PR_CONFERENCE_SERVER_PASSWORD:
                                oMessage.ConferenceServerPassword = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_NICKNAME:
                                oMessage.Contacts = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_CONVERSATION_INDEX: 
                                try
                                {
                                    // Only a value whose runtime type name matches BIN_BLOB_TYPE,
                                    // ignoring case, is converted. It becomes uppercase hex with
                                    // the dashes removed, so bytes 0x0A, 0xFF give "0AFF".
                                    // Anything else, or any exception inside the inner try, leaves
                                    // ConversationIndex unchanged without logging.
                                    if (propRow[dc].GetType().ToString().Equals(StringConstants.BIN_BLOB_TYPE, StringComparison.OrdinalIgnoreCase))
                                        oMessage.ConversationIndex = BitConverter.ToString((byte[])propRow[dc]).Replace("-", "");
                                }
                                catch
                                {
                                }
                                break;
                            case StringConstants.PR_CONVERSATION_TOPIC:
                                oMessage.ConversationTopic = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_CREATION_TIME:
                                if (propRow[dc] != DBNull.Value && propRow[dc].ToString() != "")
                                    oMessage.CreationTime = DateTime.Parse(propRow[dc].ToString());
                                break;
                            case StringConstants.PR_DURATION:
                                oMessage.Duration = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_END_DATE:
                                // Unlike the time columns above, there is no extra check before
                                // parsing; the empty check at the top of the loop already applies.
                                // DateTime.Parse uses the current culture, and text it cannot
                                // parse throws into the logging catch, leaving End at
                                // DateTime.MinValue.
                                oMessage.End = DateTime.Parse(propRow[dc].ToString());
                                break;
                            case StringConstants.PR_FLAG_DUE_BY:
                                if (propRow[dc] != DBNull.Value && propRow[dc].ToString() != "")
                                    oMessage.FlagDueBy = DateTime.Parse(propRow[dc].ToString());
                                break;
                            case StringConstants.PR_FLAG_ICON:
                                oMessage.FlagIcon = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_FLAG_REQUEST:
                                oMessage.FlagRequest = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_FLAG_STATUS:
                                {
                                    // One integer feeds two properties: Flags keeps the full
                                    // value, and UnRead is derived from its lowest bit.
                                    int iFlagStatus = ConvertToInt(propRow, dc);
                                    // UnRead is true when bit 0 is clear. For example, 1 gives
                                    // UnRead false, while 0 or 2 give UnRead true.
                                    oMessage.UnRead = ((iFlagStatus & 1) == 1 ? false : true);
                                    oMessage.Flags = iFlagStatus;
                                }
                                break;
                            case StringConstants.PR_HIDE_ATTACHMENTS:
                                oMessage.HidePaperClip = (propRow[dc].ToString() == "2") ? true : false;

                                break;
                            case StringConstants.PR_HTML:
                                // A byte array is kept for decoding after the loop, once
                                // InternetCodepage is known. A string is used as-is. Any other
                                // type leaves HTMLBody untouched.
                                if (propRow[dc] is byte[])
                                    bHTMLBody = ((byte[])propRow[dc]);
                                else if (propRow[dc] is string)
                                    oMessage.HTMLBody = Convert.ToString(propRow[dc]);

                                break;
                            case StringConstants.PR_IMPORTANCE:
                                {
                                    int iSentImpo = ConvertToInt(propRow, dc);
                                    // Values outside 0 to 2 are dropped silently, leaving the
                                    // baseline Importance of 1.
                                    if (iSentImpo == 0 || iSentImpo == 1 || iSentImpo == 2)
                                        oMessage.Importance = iSentImpo;
                                }
                                break;


                            case StringConstants.PR_INTERNET_CPID:
                                oMessage.InternetCodepage = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_IS_ONLINE_MEETING:
                                oMessage.IsOnlineMeeting = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.PR_ICON_INDEX:
                                oMessage.IsRecurring = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.PR_LAST_MODIFICATION_TIME:
                                if (propRow[dc] != DBNull.Value && propRow[dc].ToString() != "")
                                    oMessage.LastModificationTime = DateTime.Parse(propRow[dc].ToString());
                                break;
                            case StringConstants.PR_LOCATION:
                                oMessage.Location = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_MEETING_STATUS:
                                oMessage.MeetingStatus = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_Message_Class:
                                oMessage.IPMClass = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_MILEAGE:
                                oMessage.Mileage = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_NET_MEETING_AUTOSTART:
                                oMessage.NetMeetingAutoStart = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.PR_NET_MEETING_DOCUMENT_PATH:
                                oMessage.NetMeetingDocPathName = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_NET_MEETING_ORGANIZER:
                                oMessage.NetMeetingOrganizerAlias = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_NET_MEETING_SERVER:
                                oMessage.NetMeetingServer = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_NET_MEETING_TYPE:
                                oMessage.NetMeetingType = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_NET_SHOW_URL:
                                oMessage.NetShowURL = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_NEVER_AGE:
                                oMessage.NoAging = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.PR_OPTIONAL_ATTENDEES:
                                oMessage.OptionalAttendees = propRow[dc].ToString();
                                // The same text is written to both OptionalAttendees and CC.
                                oMessage.CC = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_RECEIPT_TIME:
                                oMessage.OriginatorDeliveryReportRequested = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.PR_OUTLOOK_INTERNAL_VERSION:
                                oMessage.OutlookInternalVersion = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_OUTLOOK_VERSION:
                                oMessage.OutlookVersion = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_READ_RECEIPT_REQUESTED:
                                oMessage.ReadReceiptRequested = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.PR_READ_RECEIPT_NAME:
                                oMessage.ReceivedByName = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_RECEIVED_BY_EMAIL:
                                if (propRow[dc] != DBNull.Value && propRow[dc].ToString() != "")
                                    oMessage.ReceivedTime = DateTime.Parse(propRow[dc].ToString());
                                break;
                            case StringConstants.PR_RECIPIENT_REASSIGNMENT_PROHIBITED:
                                oMessage.RecipientReassignmentProhibited = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.APPOINTMENT_RECUR: 
                                // A byte array becomes uppercase hex without dashes; an empty
                                // array gives "". A non-empty string is copied unchanged. Either
                                // way RecurrenceState becomes non-null, which later makes
                                // IsRecurring true.
                                if (propRow[dc].GetType() == typeof(byte[]))
                                    oMessage.RecurrenceState = (byte[])(propRow[dc]) != null ? BitConverter.ToString((byte[])(propRow[dc])).Replace("-", "") : "";
                                else if (propRow[dc].GetType() == typeof(string) && !string.IsNullOrEmpty((string)propRow[dc]))
                                    oMessage.RecurrenceState = (string)propRow[dc];
                                break;
                            case StringConstants.PR_REMINDER_DELTA:
                                oMessage.ReminderMinutesBeforeStart = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_REMINDER_SET:
                                oMessage.ReminderSet = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.PR_REMINDER_TIME:
                                if (propRow[dc] != DBNull.Value && propRow[dc].ToString() != "")
                                    oMessage.ReminderTime = DateTime.Parse(propRow[dc].ToString());
                                break;
                            case StringConstants.PR_DISPLAY_TO:
                                oMessage.To = propRow[dc].ToString();
                                int i = 0;

                                // Organizer and RequiredAttendees are only derived when Recipients
                                // exists at the moment this column is read. Otherwise only To is
                                // set.
                                if (oMessage.Recipients != null)
                                {
                                    // The first recipient whose flags text parses to an integer
                                    // with bit 2 set becomes the organizer. The loop stops there,
                                    // so later matching recipients are ignored.
                                    for (i = 0; i < oMessage.Recipients.Count; i++)
                                    {
                                        DistListEntry _o = (DistListEntry)oMessage.Recipients[i];
                                        int iFlag = 0;
                                        // If flags is not numeric, TryParse leaves iFlag at 0, so
                                        // that recipient can never be chosen as organizer.
                                        int.TryParse(_o.flags, out iFlag);
                                        if ((iFlag & 2) == 2)
                                        {
                                            oMessage.Organizer = _o.Name;
                                            break;
                                        }
                                    }

                                    // Split does not trim. An entry like " B" after a "A; B" split
                                    // does not equal the organizer name "B", so it stays in the
                                    // attendee list.
                                    string[] strAttendees = oMessage.To.Split(';');
                                    i = 0;

                                    // Without a detected organizer nothing is appended, and
                                    // RequiredAttendees keeps whatever value it already had.
                                    if (strAttendees.Length > 0 && oMessage.Organizer != null)
                                    {
                                        while (i < strAttendees.Length)
                                        {
                                            // Every entry except those equal to the organizer is
                                            // appended, with a separator after each one except the
                                            // last. For example, To "A;B;C" with organizer "B"
                                            // yields "A;C". The += works from a null start because
                                            // string concatenation treats null as empty.
                                            if (strAttendees[i].CompareTo(oMessage.Organizer) != 0)
                                            {
                                                if ((i + 1) < strAttendees.Length)
                                                    oMessage.RequiredAttendees += strAttendees[i] + StringConstants.SEMI_COLON;
                                                else
                                                    oMessage.RequiredAttendees += strAttendees[i];
                                            }
                                            i++;
                                        }
                                    }
                                }

                                break;
                            case StringConstants.PR_SUBMIT_FLAGS:
                                oMessage.Resources = propRow[dc].ToString();
                                // The same text is written to both Resources and BCC.
                                oMessage.BCC = propRow[dc].ToString();
                                break;


                            case StringConstants.PR_ORIGINATOR_NOT_NONRECEIPT_REPORT_REQUESTED:
                                oMessage.ResponseRequested = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.PR_RESPONSE_STATUS:
                                oMessage.ResponseStatus = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_RTF_COMPRESSED:
                                // The return value of TryDecodeBody is not checked; whatever
                                // strFile holds afterwards becomes RTFBody. A non-byte[] value
                                // throws on the cast and is logged by the catch.
                                TryDecodeBody((byte[])propRow[dc], out strFile);
                                oMessage.RTFBody = strFile;
                                break;
                            case StringConstants.PR_UCE:
                                oMessage.SendAsICal = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.PR_SENDER_EMAIL_ADDRESS:
                                oMessage.SenderEmailAddress = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_SENDER_ADDRTYPE:
                                oMessage.SenderEmailType = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_SENDER_ENTRYID:
                                // The cast requires a byte array; any other type throws and is
                                // logged. The bytes are stored as uppercase hex with dashes
                                // removed. The same pattern is used for SentOnBehalfOfEntryID
                                // below.
                                oMessage.SenderEntryID = (byte[])propRow[dc] != null ? BitConverter.ToString((byte[])propRow[dc]).Replace("-", "") : "";
                                break;
                            case StringConstants.PR_SENDER_NAME:
                                oMessage.SenderName = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_SENSITIVITY:
                                {
                                    // Only 0 to 3 are accepted. Anything else keeps the baseline
                                    // Sensitivity of 0 from initMessage.
                                    int i1 = ConvertToInt(propRow, dc);
                                    if (i1 == 2 || i1 == 1 || i1 == 0 || i1 == 3)
                                        oMessage.Sensitivity = i1;
                                }
                                break;
                            case StringConstants.PR_MESSAGE_DELIVERY_TIME:
                                if (propRow[dc] != DBNull.Value && propRow[dc].ToString() != "")
                                    oMessage.SentOn = DateTime.Parse(propRow[dc].ToString());
                                break;
                            case StringConstants.PR_SENT_REPRESENTING_EMAIL_ADDRESS:
                                oMessage.SentOnBehalfOfEmailAddress = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_SENT_REPRESENTING_ADDRTYPE:
                                oMessage.SentOnBehalfOfEmailType = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_SENT_REPRESENTING_ENTRYID:
                                oMessage.SentOnBehalfOfEntryID = (byte[])propRow[dc] != null ? BitConverter.ToString((byte[])propRow[dc]).Replace("-", "") : "";
                                break;
                            case StringConstants.PR_SENT_REPRESENTING_NAME:
                                oMessage.SentOnBehalfOfName = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_DATAFILE_SIZE:
                                oMessage.Size = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_START_DATE:
                                // As with End, a failed culture-dependent parse is logged and
                                // Start stays at DateTime.MinValue.
                                oMessage.Start = DateTime.Parse(propRow[dc].ToString());
                                break;
                            case StringConstants.PR_SUBJECT:
                                oMessage.Subject = StripLeadingControls(propRow[dc].ToString());
                                break;
                            case StringConstants.PR_MEETING_REQUEST_WAS_SENT:
                                oMessage.MeetingRequestWasSent = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.PR_APPT_COLOR:
                                oMessage.ApptColor = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_REPLY_REQUESTED:
                                oMessage.IntendedBusyStatus = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_APPT_PROPOSED_DURATION:
                                oMessage.ApptCounterProposalDuration = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_APPT_AUX_FLAGS:
                                oMessage.ApptAuxFlags = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_APPOINTMENT_PROPOSAL:
                                oMessage.ApptCounterProposal = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.PR_APPT_PROPOSAL_NUMBER:
                                oMessage.ApptProposalNum = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_APPOINTMENT_STATE_FLAGS:
                                oMessage.AllowNewTimeProposal = (propRow[dc].ToString() == "2") ? true : false;
                                break;
                            case StringConstants.PR_RECURRING_TYPE:
                                oMessage.RecurrenceType = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_APPOINTMENT_RECUR:
                                // RecurrenceString is set from this column's text. The IsRecurring
                                // decision after the loop looks only at RecurrenceState, not at
                                // this value.
                                oMessage.RecurrenceString = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_TIMEZONE_DESC:
                                oMessage.TimeZone = propRow[dc].ToString();
                                break;
                            case StringConstants.PR_CLIP_START:
                                oMessage.ClipStart = DateTime.Parse(propRow[dc].ToString());
                                break;
                            case StringConstants.PR_CLIP_END:
                                oMessage.ClipEnd = DateTime.Parse(propRow[dc].ToString());
                                break;
                            case StringConstants.PR_APPT_UNSENDABLE_RECIPS:
                                oMessage.ApptUnsendableRecips = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_AUTO_START_CHECK:
                                oMessage.AutoStartWhen = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_APPOINTMENT_SEQUENCE:
                                oMessage.AppointmentSequenceNumber = ConvertToInt(propRow, dc);
                                break;
          
                            case StringConstants.PR_COMMON_START:
                                oMessage.CommonStart = DateTime.Parse(propRow[dc].ToString());
                                break;
                            case StringConstants.PR_COMMON_END:
                                oMessage.CommonEnd = DateTime.Parse(propRow[dc].ToString());
                                break;
                            case StringConstants.PR_TASK_MODE:
                                oMessage.TaskMode = ConvertToInt(propRow, dc);
                                break;
                            case StringConstants.PR_REQUESTED_OTHERS:
                                oMessage.ReplyRequested = (propRow[dc].ToString() == "2") ? true : false;
                                break;
            
                        }
                    }
                    catch (Exception expCAtch)
                    {
                        // Three entries are written for each failed column: the column name, the
                        // exception message and its stack trace. The loop then continues with the
                        // next column.
                        PSTReaderManager.Logger.Fatal("Fail: At Column Name :" + dc.ColumnName);
                        PSTReaderManager.Logger.Fatal(expCAtch.Message);
                        PSTReaderManager.Logger.Fatal(expCAtch.StackTrace);
                    }
                }
                // Runs after all columns so the code page from PR_INTERNET_CPID is available
                // whatever the column order. This decoding is outside the per-column try, so an
                // exception here, such as an unknown code page, goes to the caller of
                // readProperty.
                if (bHTMLBody != null && bHTMLBody.Length != 0)
                {
                    // A code page of -1 makes the bytes be treated as code page 28591 instead; any
                    // other value, including the baseline 0, is passed to Encoding.GetEncoding as
                    // it is.
                    if (oMessage.InternetCodepage != -1)
                    {
                        // Converts the bytes from the item's code page to UTF-8, then decodes them
                        // as UTF-8. This has the same effect as decoding them with the code page
                        // directly.
                        oMessage.HTMLBody = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding(oMessage.InternetCodepage), Encoding.UTF8, bHTMLBody));
                        // NUL characters at positions 1 and 3 suggest two-byte little-endian text
                        // decoded one byte at a time. For example, bytes 3C 00 68 00 decode here
                        // to "<\0h\0", and the Unicode decode below then gives "<h".
                        if (oMessage.HTMLBody.Length > 3 && oMessage.HTMLBody[1] == 0 && oMessage.HTMLBody[3] == 0)
                        {
                            oMessage.HTMLBody = Encoding.Unicode.GetString(bHTMLBody);
                            // If the Unicode decode still shows NULs at positions 1 and 3, the
                            // code-page result is restored, so the final text is one of these two
                            // decodings.
                            if (oMessage.HTMLBody.Length > 3 && oMessage.HTMLBody[1] == 0 && oMessage.HTMLBody[3] == 0)
                            {
                                oMessage.HTMLBody = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding(oMessage.InternetCodepage), Encoding.UTF8, bHTMLBody));
                            }
                        }
                    }
                    else
                        oMessage.HTMLBody = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding(28591), Encoding.UTF8, bHTMLBody));
                }
                // Body text, when present, decides BodyFormat in priority order: RTF gives 3, HTML
                // gives 2 and plain text gives 1. When none is present, the value read from
                // PR_NATIVE_BODY_INFO, or the baseline 0, remains.
                if (!string.IsNullOrEmpty(oMessage.RTFBody))
                    oMessage.BodyFormat = 3;
                else if (!string.IsNullOrEmpty(oMessage.HTMLBody))
                    oMessage.BodyFormat = 2;
                else if (!string.IsNullOrEmpty(oMessage.Body))
                    oMessage.BodyFormat = 1;
                // IsRecurring depends only on whether RecurrenceState was set from the
                // APPOINTMENT_RECUR column. This replaces any value written from PR_ICON_INDEX
                // during the loop.
                if (oMessage != null && oMessage.RecurrenceState != null)
                    oMessage.IsRecurring = true;
                else
                    oMessage.IsRecurring = false;
                // True only means the row was present. Columns that failed during the loop have
                // been logged but are not reported through this result.
                return true;
            }
            else
                return false;

        }
    }
}

/*
 * Builds a task item from one source data row. The constructor creates a new TaskItem on the
 * MailRecordSet it is given and resets the item's properties to defaults. It then copies each
 * recognized, non-empty column of SourceRow onto the item and passes the item to a recurrence
 * helper and to readAttachments with FirstTable. Columns are matched by name against property-set
 * constants and converted per column: the string "1" becomes true, numbers go through
 * ConvertToInt, dates through DateTime.Parse, binary IDs become hex strings, and enumerated values
 * are kept only when they match a listed member. A failure in one column is logged and skipped, so
 * that property keeps its default and the remaining columns are still mapped.
 */
using System;
using System.Text;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Marked serializable so a mapper instance can be written by the .NET binary and SOAP
    /// formatters; any field added to this class or its base must also be serializable, or
    /// serialization fails at run time.
    /// </summary>
    [Serializable]
    public class SysMessagingTaskMapper : SysMessagingMapper
    {
        /// <summary>
        /// All the mapping happens during construction, and the result goes to p_oSysParams.Task
        /// rather than to the mapper. The order of steps matters: defaults first, then row values
        /// over them, then recurrence and attachments on the finished item.
        /// </summary>
        internal SysMessagingTaskMapper(ItemMapping.MailRecordSet p_oSysParams)
        {
            // A new helper instance is made for each mapping and is used only for the recurrence
            // step below.
            TORTEZA.SysReader2Helper.SysReader2CommanMethods sys = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();

            // The new TaskItem is stored on the parameter object at once, so the caller reads the
            // mapped task through p_oSysParams.Task once construction returns.
            p_oSysParams.Task = new TORTEZA.SysMessagingItems.TaskItem();
            // Defaults must come before the row values. SetRemainingDetails_Task skips empty and
            // DBNull columns, so any property without a usable column keeps the value set here.
            setDefaultProps_Task(p_oSysParams.Task);
            // The boolean result is ignored. With a null SourceRow the method returns false at
            // once, and the task keeps only its defaults.
            SetRemainingDetails_Task(p_oSysParams.Task, p_oSysParams.SourceRow);
            // Runs after the row mapping, so the task it receives already carries the row's
            // values, including RecurrenceState and the IsRecurring value chosen at the end of
            // SetRemainingDetails_Task.
            sys.setRecuurence(p_oSysParams.Task);

            // Attachments are read last, from FirstTable on the same parameter object, into the
            // task that is now fully populated.
            readAttachments(p_oSysParams.Task, p_oSysParams.FirstTable);
        }


        /// <summary>
        /// Puts every listed property into a known empty state. Numbers become 0, references null,
        /// flags false, and dates DateTime.MinValue, which serves as the "not set" marker for
        /// dates. The exceptions are Flags, Importance, IPMClass, the class type and Status, which
        /// get meaningful starting values. IsDeleted, Contacts and RecurrenceState are not assigned
        /// here.
        /// </summary>
        private void setDefaultProps_Task(TORTEZA.SysMessagingItems.TaskItem o)
        {
            o._Reserved4 = 0;
            o._Reserved5 = 0;

            o.ActualWork = 0;
            o.AlternateRecipientAllowed = false;
            o.AutoForwarded = false;
            o.BCC = null;
            o.BillingInformation = null;
            o.Body = null;
            o.BodyFormat = 0;
            o.CardData = null;
            o.Categories = null;
            o.CC = null;
            o.Companies = null;
            o.Complete = false;
            o.ContactNames = null;
            o.ConversationIndex = null;
            o.ConversationTopic = null;
            o.CreationTime = DateTime.MinValue;
            o.DateCompleted = DateTime.MinValue;
            o.DeferredDeliveryTime = DateTime.MinValue;
            o.DelegationState = 0;
            o.Delegator = null;
            o.DeleteAfterSubmit = false;
            o.DownloadPictures = false;
            o.DueDate = DateTime.MinValue;
            o.EntryID = null;
            o.ExpiryTime = DateTime.MinValue;
            // A default of 1 agrees with UnRead = false below: the PR_MESSAGE_FLAGS mapping also
            // treats bit 1 set as read, so a row without that column stays consistent.
            o.Flags = 1;
            o.FlagDueBy = DateTime.MinValue;
            o.FlagIcon = 0;
            o.FlagRequest = null;
            o.FlagStatus = 0;
            o.HidePaperClip = false;
            o.HTMLBody = null;
            // Importance starts at normal. The PR_IMPORTANCE case replaces it only for the high,
            // normal or low value, so any other number leaves it normal.
            o.Importance = (int)TORTEZA.SysMessagingItems.Importance.olImportanceNormal;


            // The default message class comes from a fixed entry of the shared constant table. A
            // non-empty PR_MESSAGE_CLASS column in the row overwrites it.
            o.IPMClass = SysAppConstant.AppConstant.ArrayMessageClass.MessageClass[10912];
            // The class type is set again at the start of SetRemainingDetails_Task, so it is
            // olTasks whichever of the two methods runs.
            o.m_objIPMClassType = TORTEZA.SysMessagingItems.IPMClassType.olTasks;
            o.InternetCodepage = 0;
            o.IsRecurring = false;
            o.LastModificationTime = DateTime.MinValue;
            o.Mileage = null;
            o.Modified = false;
            o.NoAging = false;
            o.Ordinal = 0;
            o.OriginatorDeliveryReportRequested = false;
            o.OutlookInternalVersion = 0;
            o.OutlookVersion = null;
            o.Owner = null;
            o.Ownership = 0;
            o.PercentComplete = 0;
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
            o.Role = null;
            o.RTFBody = null;
            o.SchedulePlusPriority = null;
            o.SenderEmailAddress = null;
            o.SenderEmailType = null;
            o.SenderEntryID = null;
            o.SenderName = null;
            o.Sensitivity = 0;
            o.SentOn = DateTime.MinValue;
            o.SentOnBehalfOfEmailAddress = null;
            o.SentOnBehalfOfEmailType = null;
            o.SentOnBehalfOfEntryID = null;
            o.SentOnBehalfOfName = null;
            o.Size = 0;
            o.StartDate = DateTime.MinValue;
            // Status starts as not started. The PR_TASK_STATUS case replaces it only for one of
            // its five listed values.
            o.Status = TORTEZA.SysMessagingItems.Status.olTaskNotStarted;
            o.StatusOnCompletionRecipients = null;
            o.StatusUpdateRecipients = null;
            o.Subject = null;
            o.Submitted = false;
            o.TeamTask = false;
            o.To = null;
            o.TotalWork = 0;
            o.UnRead = false;
            o.VotingOptions = null;
            o.VotingResponse = null;
            o.ReminderMinutesBeforeStart = 0;
            o.Private = false;
            o.CommonStart = DateTime.MinValue;
            o.CommonEnd = DateTime.MinValue;
            o.TaskMode = 0;
            o.TaskState = 0;
            o.TaskUpdates = false;
            o.TaskSOC = false;
            o.TaskNoCompute = false;
            o.TaskFFixOffline = false;
            o.ChangeCount = 0;
            o.Priority = 0;
            o.TaskFCreator = false;
            // RecurrenceState is not reset alongside Recurrence. It is only assigned from the
            // PR_TASK_RCRSET column, and whether it is null at the end of SetRemainingDetails_Task
            // decides IsRecurring.
            o.Recurrence = null;
            o.TaskHistory = 0;
            o.TaskDeadOccur = false;
            o.TaskResetReminder = false;
            o.TaskAccepted = false;
        }

        /// <summary>
        /// Walks every column of the row's table and copies values whose column name matches a case
        /// below. Names that match no case are ignored. It returns false only for a null row and
        /// true otherwise, even when some columns failed and were logged.
        /// </summary>
        private bool SetRemainingDetails_Task(TORTEZA.SysMessagingItems.TaskItem o, System.Data.DataRow s)
        {
            string subject = String.Empty, body = String.Empty;
            // A null row maps nothing. The item keeps whatever setDefaultProps_Task gave it.
            if (s == null)
                return false;
            o.m_objIPMClassType = TORTEZA.SysMessagingItems.IPMClassType.olTasks;
            // Columns are visited in table order. Each name maps to at most one property, so the
            // order only matters for a property that a later step overwrites, which IsRecurring
            // is, after the loop.
            foreach (System.Data.DataColumn col in s.Table.Columns)
            {
                // Each column has its own try block. A bad cast or an unparseable number or date
                // in one column is logged by the catch below, and mapping carries on with the next
                // column.
                try
                {
                    // Because of this check, every case below sees a value that is neither DBNull
                    // nor an empty string. The DBNull and "" tests repeated inside some cases
                    // therefore always pass at that point.
                    if (s[col] == DBNull.Value || string.IsNullOrEmpty(s[col].ToString()))
                    {
                        continue;
                    }

                    switch (col.ColumnName)
                    {
                        // A direct cast, so the column must actually hold a bool. A value of any
                        // other type throws InvalidCastException, which is logged, and IsDeleted
                        // is left unset.
                        case SysConstants.PropagPropertySet.IsOutlookDeleted:
                            //To Determine msg IsDeleted or not.
                            o.IsDeleted = (bool)s[col];
                            break;
                        case SysConstants.PropagPropertySet.PR_ACTUAL_WORK:
                            o.ActualWork = ConvertToInt(s, col);
                            break;
                        case SysConstants.PropagPropertySet.PR_ALTERNATE_RECIPIENT_ALLOWED:
                            // Flag-style columns follow one rule throughout this switch: only the
                            // exact text "1" gives true. For example, "0", "2" or "yes" all give
                            // false.
                            o.AlternateRecipientAllowed = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_BCC_DISPLAY_NAME:
                            o.BCC = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_BILLING_INFORMATION:
                            o.BillingInformation = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_BODY:
                            o.Body = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_MSG_EDITOR_FORMAT:
                            o.BodyFormat = ConvertToInt(s, col);
                            break;
                        case SysConstants.PropagPropertySet.std_Categories:
                            o.Categories = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_DISPLAY_CC:
                            o.CC = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.std_Companies:
                            o.Companies = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_FLAG_COMPLETE:
                            o.Complete = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.std_Contacts:
                            o.Contacts = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_CONVERSATION_INDEX:
                            o.ConversationIndex = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_CONVERSATION_TOPIC:
                            o.ConversationTopic = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_CREATION_TIME:
                            // DateTime.Parse reads the text with the current culture. Text it
                            // cannot read throws FormatException, which the per-column catch logs,
                            // and CreationTime keeps DateTime.MinValue. The same applies to every
                            // date case below.
                            if (s[col] != DBNull.Value && s[col].ToString() != "")
                                o.CreationTime = DateTime.Parse(s[col].ToString());
                            break;
                        case SysConstants.PropagPropertySet.PR_COMPLETE_TIME:
                            if (s[col] != DBNull.Value && s[col].ToString() != "")
                                o.DateCompleted = DateTime.Parse(s[col].ToString());
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_ACCEPTANCE_STATE:
                            o.DelegationState = ConvertToInt(s, col);
                            break;
                        case SysConstants.PropagPropertySet.PR_DELEGATOR_NAME:
                            o.Delegator = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_DUE_DATE:
                            if (s[col] != DBNull.Value && s[col].ToString() != "")
                                o.DueDate = DateTime.Parse(s[col].ToString());
                            break;
                        case SysConstants.PropagPropertySet.PR_FLAG_DUE_BY:
                            if (s[col] != DBNull.Value && s[col].ToString() != "")
                                o.FlagDueBy = DateTime.Parse(s[col].ToString());
                            break;
                        case SysConstants.PropagPropertySet.PR_FLAG_ICON:
                            o.FlagIcon = ConvertToInt(s, col);
                            break;
                        case SysConstants.PropagPropertySet.PR_FLAG_STATUS:
                            o.FlagRequest = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_MESSAGE_FLAGS:
                            // Only bits 1 and 8 of the raw value are interpreted, and the full
                            // value is kept in Flags. For example, flags = 9 sets both bits, so
                            // UnRead = false and Sent = false. Flags = 0 gives UnRead = true and
                            // Sent = true.
                            int flags = ConvertToInt(s, col);
                            int savFlags = 0;
                            if ((flags & 1) == 1)
                                savFlags = savFlags | 1;
                            o.UnRead = ((flags & 1) == 1) ? false : true;
                            if ((flags & 8) == 8)
                                savFlags = savFlags | 8;
                            o.Sent = ((flags & 8) == 8) ? false : true;
                            o.Flags = flags;
                            break;
                        case SysConstants.PropagPropertySet.PR_HIDE_ATTACH:
                            o.HidePaperClip = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_HTML:
                            // The bytes are decoded as ISO-8859-1, re-encoded as UTF-8 and decoded
                            // again as UTF-8. The net effect is that each byte becomes the
                            // character with the same code: byte 0xE9 becomes 'é'. A column that
                            // does not hold byte[] throws on the cast and is logged.
                            o.HTMLBody = Encoding.UTF8.GetString(System.Text.Encoding.Convert(Encoding.GetEncoding("iso-8859-1"), Encoding.UTF8, (byte[])s[col]));
                            break;
                        case SysConstants.PropagPropertySet.PR_IMPORTANCE:
                            // Only the three listed importance values are stored. Any other
                            // number, such as 7, leaves the normal default from
                            // setDefaultProps_Task.
                            int importance = ConvertToInt(s, col);
                            switch (importance)
                            {
                                case (int)TORTEZA.SysMessagingItems.Importance.olImportanceHigh:
                                case (int)TORTEZA.SysMessagingItems.Importance.olImportanceNormal:
                                case (int)TORTEZA.SysMessagingItems.Importance.olImportanceLow:
                                    o.Importance = importance;
                                    break;
                            }
                            break;
                        case SysConstants.PropagPropertySet.PR_INTERNET_CPID:
                            o.InternetCodepage = ConvertToInt(s, col);
                            break;
                        case SysConstants.PropagPropertySet.PR_RECURRING:
                            o.IsRecurring = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_LAST_MODIFICATION_TIME:
                            if (s[col] != DBNull.Value && s[col].ToString() != "")
                                o.LastModificationTime = DateTime.Parse(s[col].ToString());
                            break;
                        case SysConstants.PropagPropertySet.PR_MESSAGE_CLASS:
                            // The row's message class replaces the table default set in
                            // setDefaultProps_Task.
                            o.IPMClass = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_ADDRESS_BOOK_MAILUSER_FAX_PRIMARY_TELEPHONE_NUMBER:
                            o.Mileage = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_NON_RECEIPT_NOTIFICATION_REQUESTED:
                            o.NoAging = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_ORDINAL_MOST:
                            o.Ordinal = ConvertToInt(s, col);
                            break;
                        case SysConstants.PropagPropertySet.PR_ORIGINATOR_DELIVERY_REPORT_REQUESTED:
                            o.OriginatorDeliveryReportRequested = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_OUTLOOK_VERSION:
                            o.OutlookInternalVersion = ConvertToInt(s, col);
                            break;
                        case SysConstants.PropagPropertySet.PR_PROCESSED:
                            o.OutlookVersion = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_LAST_MODIFIER_NAME:
                            o.Owner = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_OWNERSHIP:
                            o.Ownership = ConvertToInt(s, col);
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_COMPLETE:
                            // The column holds a fraction, which becomes a whole percentage. For
                            // example, "0.75" becomes 75. The int cast drops any fractional part
                            // rather than rounding it. float.Parse uses the current culture, so
                            // the decimal separator in the text must match it.
                            float percComp = float.Parse(s[col].ToString());
                            o.PercentComplete = (int)((percComp) * 100);
                            break;
                        case SysConstants.PropagPropertySet.PR_READ_RECEIPT_REQUESTED:
                            o.ReadReceiptRequested = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_MESSAGE_DELIVERY_TIME:
                            if (s[col] != DBNull.Value && s[col].ToString() != "")
                                o.ReceivedTime = DateTime.Parse(s[col].ToString());
                            break;
                        case SysConstants.PropagPropertySet.PR_RECIPIENT_REASSIGNMENT_PROHIBITED:
                            o.RecipientReassignmentProhibited = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_REMINDER_SET:
                            o.ReminderSet = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_REMINDER_TIME:
                            if (s[col] != DBNull.Value && s[col].ToString() != "")
                                o.ReminderTime = DateTime.Parse(s[col].ToString());
                            break;
                        case SysConstants.PropagPropertySet.std_Role:
                            o.Role = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_RTF_COMPRESSED:
                            string val1;
                            // The return value of TryDecodeBody is not checked. RTFBody receives
                            // whatever the call wrote to val1.
                            TryDecodeBody((byte[])s[col], out val1);
                            o.RTFBody = val1;
                            break;
                        case SysConstants.PropagPropertySet.PR_SENDER_EMAIL_ADDRESS:
                            o.SenderEmailAddress = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_SENDER_ADDRTYPE:
                            o.SenderEmailType = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_SENDER_ENTRYID:
                            // Entry IDs are stored as upper-case hex without separators. For
                            // example, bytes {0x0A, 0xFF} give "0A-FF" from BitConverter and
                            // "0AFF" once the dashes are removed. The same conversion is used for
                            // SentOnBehalfOfEntryID and RecurrenceState.
                            o.SenderEntryID = ((byte[])s[col]) != null ? BitConverter.ToString((byte[])s[col]).Replace("-", "") : "";
                            break;
                        case SysConstants.PropagPropertySet.PR_SENDER_NAME:
                            o.SenderName = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_SENSITIVITY:
                            int sensitivity = ConvertToInt(s, col);
                            // Only the four listed sensitivity values are stored. Any other number
                            // leaves Sensitivity at its default of 0.
                            switch (sensitivity)
                            {
                                case (int)TORTEZA.SysMessagingItems.Sensitivity.olPersonal:
                                case (int)TORTEZA.SysMessagingItems.Sensitivity.olCompanyConfidential:
                                case (int)TORTEZA.SysMessagingItems.Sensitivity.olNormal:
                                case (int)TORTEZA.SysMessagingItems.Sensitivity.olPrivate:
                                    o.Sensitivity = sensitivity;
                                    break;
                            }
                            break;
                        case SysConstants.PropagPropertySet.PR_CLIENT_SUBMIT_TIME:
                            if (s[col] != DBNull.Value && s[col].ToString() != "")
                                o.SentOn = DateTime.Parse(s[col].ToString());
                            break;
                        case SysConstants.PropagPropertySet.PR_SENT_REPRESENTING_EMAIL_ADDRESS:
                            o.SentOnBehalfOfEmailAddress = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_SENT_REPRESENTING_ADDRTYPE:
                            o.SentOnBehalfOfEmailType = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_SENT_REPRESENTING_ENTRYID:
                            o.SentOnBehalfOfEntryID = ((byte[])s[col]) != null ? BitConverter.ToString((byte[])s[col]).Replace("-", "") : "";
                            break;
                        case SysConstants.PropagPropertySet.PR_SENT_REPRESENTING_NAME:
                            o.SentOnBehalfOfName = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_MESSAGE_SIZE:
                            o.Size = ConvertToInt(s, col);
                            break;
                        case SysConstants.PropagPropertySet.PR_START_DATE:
                            if (s[col] != DBNull.Value && s[col].ToString() != "")
                                o.StartDate = DateTime.Parse(s[col].ToString());
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_STATUS:
                            // The outer switch admits only the five status values. The inner block
                            // reads the column again and maps the number onto the matching Status
                            // member. A value outside the five leaves Status as not started.
                            switch (ConvertToInt(s, col))
                            {
                                case (int)TORTEZA.SysMessagingItems.Status.olTaskNotStarted:
                                case (int)TORTEZA.SysMessagingItems.Status.olTaskInProgress:
                                case (int)TORTEZA.SysMessagingItems.Status.olTaskComplete:
                                case (int)TORTEZA.SysMessagingItems.Status.olTaskWaiting:
                                case (int)TORTEZA.SysMessagingItems.Status.olTaskDeferred:
                                    {
                                        int val;
                                        // Exceptions in this inner block are caught and discarded
                                        // here without logging, unlike the per-column catch below,
                                        // so the column loop simply goes on.
                                        try
                                        {
                                            val = ConvertToInt(s, col);
                                            switch (val)
                                            {
                                                case (int)TORTEZA.SysMessagingItems.Status.olTaskNotStarted:
                                                    o.Status = TORTEZA.SysMessagingItems.Status.olTaskNotStarted;
                                                    break;
                                                case (int)TORTEZA.SysMessagingItems.Status.olTaskInProgress:
                                                    o.Status = TORTEZA.SysMessagingItems.Status.olTaskInProgress;
                                                    break;
                                                case (int)TORTEZA.SysMessagingItems.Status.olTaskComplete:
                                                    o.Status = TORTEZA.SysMessagingItems.Status.olTaskComplete;
                                                    break;
                                                case (int)TORTEZA.SysMessagingItems.Status.olTaskWaiting:
                                                    o.Status = TORTEZA.SysMessagingItems.Status.olTaskWaiting;
                                                    break;
                                                case (int)TORTEZA.SysMessagingItems.Status.olTaskDeferred:
                                                    o.Status = TORTEZA.SysMessagingItems.Status.olTaskDeferred;
                                                    break;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                        }
                                    }
                                    break;
                            }
                            break;
                        case SysConstants.PropagPropertySet.PR_SUBJECT:
                            o.Subject = StripLeadingControls(s[col].ToString());
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_ASSIGNER:
                            o.TeamTask = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_DISPLAY_TO:
                            o.To = s[col].ToString();
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_ESTIMATED_EFFORT:
                            o.TotalWork = ConvertToInt(s, col);
                            break;
                        case SysConstants.PropagPropertySet.PR_REMINDER_DELTA:
                            o.ReminderMinutesBeforeStart = ConvertToInt(s, col);
                            break;
                        case SysConstants.PropagPropertySet.std_Private:
                            o.Private = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_START_DATE_1:
                            // Unlike the other date cases this one has no inline guard, but the
                            // check at the top of the loop has already ruled out DBNull and "". A
                            // parse failure is logged by the per-column catch.
                            o.CommonStart = DateTime.Parse(s[col].ToString());
                            break;
                        case SysConstants.PropagPropertySet.PR_DUE_DATE_1:
                            o.CommonEnd = DateTime.Parse(s[col].ToString());
                            break;
                        //Task Tab
                        case SysConstants.PropagPropertySet.PR_TASK_MODE:
                            o.TaskMode = ConvertToInt(s, col);
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_STATES:
                            o.TaskState = ConvertToInt(s, col);
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_VERSION:
                            o.TaskUpdates = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_LAST_UPDATE_TIME:
                            o.TaskSOC = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_FC_NODATA:
                            o.TaskNoCompute = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_FFIXOFFLINE:
                            o.TaskFFixOffline = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_NUM_REVISIONS:
                            o.ChangeCount = ConvertToInt(s, col);
                            break;
                        case SysConstants.PropagPropertySet.PR_PRIORITY:
                            // Unlike importance, an unrecognized priority is replaced with normal
                            // rather than left alone. For example, 5 stores the normal priority
                            // value.
                            switch (ConvertToInt(s, col))
                            {
                                case (int)TORTEZA.SysMessagingItems.Priority.olPriorityNormal:
                                    o.Priority = (int)TORTEZA.SysMessagingItems.Priority.olPriorityNormal;
                                    break;
                                case (int)TORTEZA.SysMessagingItems.Priority.olPriorityLow:
                                    o.Priority = (int)TORTEZA.SysMessagingItems.Priority.olPriorityLow;
                                    break;
                                case (int)TORTEZA.SysMessagingItems.Priority.olPriorityUrgent:
                                    o.Priority = (int)TORTEZA.SysMessagingItems.Priority.olPriorityUrgent;
                                    break;
                                default:
                                    o.Priority = (int)TORTEZA.SysMessagingItems.Priority.olPriorityNormal;
                                    break;
                            }
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_ACCEPTED:
                            o.TaskAccepted = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_RESET_REMINDER:
                            o.TaskResetReminder = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_DEAD_OCCURRENCE:
                            o.TaskDeadOccur = (s[col].ToString() == "1") ? true : false;
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_HISTORY:
                            o.TaskHistory = ConvertToInt(s, col);
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_RCRSET:
                            // The raw recurrence bytes are kept as a hex string. A non-null
                            // RecurrenceState here makes IsRecurring true once the loop ends.
                            o.RecurrenceState = ((byte[])s[col]) != null ? BitConverter.ToString((byte[])s[col]).Replace("-", "") : "";
                            break;
                        case SysConstants.PropagPropertySet.PR_TASK_FCREATOR:
                            // The top-of-loop check has already excluded DBNull, so only the "1"
                            // test decides the value.
                            if (s[col] != DBNull.Value)
                            {
                                o.TaskFCreator = (s[col].ToString() == "1") ? true : false;
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Three Fatal entries are written per failing column: the column name, the
                    // exception message and the stack trace. The property for that column keeps
                    // its earlier value.
                    PSTReaderManager.Logger.Fatal("Error@SysMessaging.SysMessagingTaskDetailMapper.SetRemainingDetails_Task<column>: " + col.ColumnName);
                    PSTReaderManager.Logger.Fatal(ex.Message);
                    PSTReaderManager.Logger.Fatal(ex.StackTrace);
                    // Moves on to the next column, so one failure never stops the remaining
                    // columns from being mapped.
                    continue;
                }
            }

            // This runs after all columns and overrides any value set from PR_RECURRING. For
            // example, a row with PR_RECURRING = "1" and no PR_TASK_RCRSET column ends with
            // IsRecurring false while RecurrenceState is still null.
            if (o != null && o.RecurrenceState != null)
                o.IsRecurring = true;
            else
                o.IsRecurring = false;

            // True means only that a row was present. It does not say whether every column mapped
            // without error.
            return true;
        }
    }
}

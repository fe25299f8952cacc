/*
 * Serves the reader interfaces by turning arrays of item ids into retrieved items handed to
 * subscribers. Each list method loops over its ids and calls a matching single-item getter. That
 * getter fills a MailFoundParams with the id, item type and search options, runs
 * GetObjectFromObjectID or GetMessageFromMessageID, and reads the typed result back. The list
 * method then invokes the matching event delegate and counts the item. The IsCancelled flag is
 * shared by all these paths, and some getters clear it while others leave it set. Separate helpers
 * build folder rows in a message DataTable and keep descriptorOffsets supplied with the tag values
 * those rows rely on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using TORTEZA.Reader;
using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;
using Blocks.Extended;
using PstIndex;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Class to Read PST file
    /// It contain all functions required to read MS Outlook data file (PST file)
    /// Inherit this class to read PST/PAB/OST File
    /// </summary>
    public abstract partial class PSTReaderManager : TORTEZA.Reader.Reader2.IReader2, TORTEZA.Reader.IReader
    {
        #region Delegates to pass the mail item to UI
        /// <summary>
        /// Event to signal calendar item found
        /// </summary>
        public event TORTEZA.Reader.Reader2.CalendarFound eventCalendarFound
        {
            // Handlers are stored in the calendarFound delegate field, which GetCalendarList
            // invokes once per appointment it retrieves; with no handler attached, that method
            // fetches items but counts none.
            add
            {
                calendarFound += value;
            }
            remove
            {
                calendarFound -= value;
            }
        }
        /// <summary>
        /// Event to signal contact item found
        /// </summary>
        public event TORTEZA.Reader.Reader2.ContactFound eventContactFound
        {
            // Subscriptions go to contactFound, the delegate GetContactList checks before raising
            // each contact and counting it.
            add
            {
                contactFound += value;
            }
            remove
            {
                contactFound -= value;
            }
        }
        /// <summary>
        /// Event to signal task item found
        /// </summary>
        public event TORTEZA.Reader.Reader2.TaskFound eventTaskFound
        {
            // Backed by the taskFound delegate that GetTaskList invokes for every task it
            // retrieves.
            add
            {
                taskFound += value;
            }
            remove
            {
                taskFound -= value;
            }
        }
        /// <summary>
        /// Event to signal note item found
        /// </summary>
        public event TORTEZA.Reader.Reader2.NoteFound eventNoteFound
        {
            // Backed by noteFound; GetNoteList raises and counts a note only while this delegate
            // is non-null.
            add
            {
                noteFound += value;
            }
            remove
            {
                noteFound -= value;
            }
        }
        /// <summary>
        /// Event to signal journal item found
        /// </summary>
        public event TORTEZA.Reader.Reader2.JournalFound eventJournalFound
        {
            // Backed by journalFound, which GetJournalList invokes once per retrieved journal
            // item.
            add
            {
                journalFound += value;
            }
            remove
            {
                journalFound -= value;
            }
        }
        /// <summary>
        /// Event to signal Distribution list found
        /// </summary>
        public event TORTEZA.Reader.Reader2.DistributionListFound eventDistListFound
        {
            // Backed by distListFound, which GetDistributionItemsList invokes for each
            // distribution list it retrieves.
            add
            {
                distListFound += value;
            }
            remove
            {
                distListFound -= value;
            }
        }
        #endregion

        #region Public Interface Functions
        /// <summary>
        /// Is get Contact List
        /// </summary>
        /// <param name="p_objGetParams">GetParams object</param>
        /// <param name="p_objContactIDs">Array of Contact Ids</param>
        /// <returns>no of Contact IDs returns</returns>
        public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            TORTEZA.SysMessagingItems.ContactItem objContact = null;
            // Counts only contacts actually handed to a contactFound handler; with no subscriber
            // every contact is still fetched, but 0 is returned.
            uint iCount = 0;
            try
            {
                foreach (ContactID objContactID in p_objContactIDs)
                {
                    // Once IsCancelled is set, GetContact returns null without clearing the flag,
                    // so the loop runs through the remaining ids without raising anything rather
                    // than breaking.
                    objContact = GetContact(p_objGetParams, objContactID);
                    if (null != objContact && IsInitialized)
                    {
                        if (null != contactFound)
                        {
                            // Reached only if cancellation is flagged after a contact was fetched,
                            // and then 0 is returned instead of the count reached so far.
                            if (IsCancelled == true)
                            {
                                return 0;
                            }
                            contactFound(objContact);
                            iCount++;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // An exception ends the loop silently, and the number of contacts already raised is
            // still returned.
            return iCount;
        }

        /// <summary>
        /// Is Get Distribution List
        /// </summary>
        /// <param name="p_objGetParams">GetParams object</param>
        /// <param name="p_objDistListIDs">Array of Distribution list Ids</param>
        /// <returns>no of Distribution list returns</returns>
        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objDistListIDs)
        {
            DistListItem objDistList = null;
            uint iCount = 0;
            try
            {
                // Neither this loop nor GetDistributionList checks IsCancelled, so every id is
                // fetched even after cancellation.
                foreach (DistributionListID objDistListID in p_objDistListIDs)
                {
                    objDistList = GetDistributionList(p_objGetParams, objDistListID);
                    if (null != objDistList && IsInitialized)
                    {
                        if (null != distListFound)
                        {
                            distListFound(objDistList);
                            iCount++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here are logged at Error level instead of being discarded, and the
                // partial count is still returned.
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
            return iCount;
        }

        /// <summary>
        /// Is Get Calendar List
        /// </summary>
        /// <param name="p_objGetParams">GetParams object</param>
        /// <param name="p_objCalendarIDs">Array of calendar Ids</param>
        /// <returns>no of calendars returns</returns>
        public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            TORTEZA.SysMessagingItems.AppointmentItem objCalendar = null;
            uint iCount = 0;
            try
            {
                foreach (AppointmentID objCalendarID in p_objCalendarIDs)
                {
                    // Checked before each fetch. Breaking here leaves IsCancelled set, whereas
                    // GetCalendar would clear it and return null for one id only.
                    if (IsCancelled)
                        break;
                    objCalendar = GetCalendar(p_objGetParams, objCalendarID);
                    if (null != objCalendar && IsInitialized)
                    {
                        if (null != calendarFound)
                        {
                            calendarFound(objCalendar);
                            iCount++;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return iCount;
        }

        /// <summary>
        /// Is Get Note List
        /// </summary>
        /// <param name="p_objGetParams">GetParams object</param>
        /// <param name="p_objNotesIDs">Array of NOte IDs</param>
        /// <returns>no of Notes</returns>
        public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            TORTEZA.SysMessagingItems.NoteItem objNote = null;
            uint iCount = 0;
            try
            {
                foreach (NoteID objNoteID in p_objNotesIDs)
                {
                    // Breaking before GetNote keeps the flag set for the caller, because GetNote
                    // itself would consume it and let the next id proceed.
                    if (IsCancelled)
                        break;
                    objNote = null;
                    objNote = GetNote(p_objGetParams, objNoteID);
                    if ((null != objNote) && IsInitialized)
                    {
                        if (null != noteFound)
                        {
                            noteFound(objNote);
                            iCount++;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return iCount;
        }

        /// <summary>
        /// Is Get Task List
        /// </summary>
        /// <param name="p_objGetParams">GetParams object</param>
        /// <param name="p_objTaskIDs">Array of Task IDs</param>
        /// <returns>no of Task</returns>
        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            TaskItem objTask = null;
            uint iCount = 0;
            try
            {
                foreach (TaskID objTaskID in p_objTaskIDs)
                {
                    // Same pre-fetch cancellation check as the other list loops; tasks already
                    // raised stay counted.
                    if (IsCancelled)
                        break;
                    objTask = null;
                    objTask = GetTask(p_objGetParams, objTaskID);
                    if (null != objTask && IsInitialized)
                    {
                        if (null != taskFound)
                        {
                            taskFound(objTask);
                            iCount++;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return iCount;
        }

        /// <summary>
        /// Is Get Journal List
        /// </summary>
        /// <param name="p_objGetParams">GetParams object</param>
        /// <param name="p_objJournalIDs">Array of Journal IDs</param>
        /// <returns>no of Journal</returns>
        public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            TORTEZA.SysMessagingItems.JournalItem objJournal = null;
            uint iCount = 0;
            try
            {
                foreach (JournalID objJournalID in p_objJournalIDs)
                {
                    // Stops before fetching, so GetJournal's reset of IsCancelled is not triggered
                    // by this loop.
                    if (IsCancelled)
                        break;
                    objJournal = null;
                    objJournal = GetJournal(p_objGetParams, objJournalID);
                    if (null != objJournal && IsInitialized)
                    {
                        if (null != journalFound)
                        {
                            journalFound(objJournal);
                            iCount++;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return iCount;
        }

        /// <summary>
        /// Is Get Mail List
        /// </summary>
        /// <param name="p_objGetParams">GetParams object</param>
        /// <param name="p_objMailId">Array of mail Ids</param>
        /// <returns>no of mails returns</returns>
        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
        {
            //--------------------------
            //To break exporting immediately
            if (IsCancelled) return 0;
            //--------------------------
            uint iCount = 0;
            try
            {
                // IsCancelled is checked only on entry. Once the loop starts, every id is fetched,
                // because GetMail has no cancellation check of its own.
                foreach (MailID objMailID in p_objMailId)
                {
                    // The Mail returned by GetMail is held as object and passed to mailFound in
                    // that form.
                    object objMail = GetMail(p_objGetParams, objMailID);
                    if (null != objMail && IsInitialized)
                    {
                        if (null != mailFound)
                        {
                            mailFound(objMail);
                            iCount++;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return iCount;
        }
        /// <summary>
        /// Is Get Folder Items.
        /// </summary>
        /// <returns>no of mails in folder.</returns>
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            //--------------------------
            //To break exporting immediately
            if (IsCancelled) return 0;
            //--------------------------
            int iCount = 0;
            try
            {
                // CurrentFolderId is updated before the lookup and stays set even when no folder
                // object is found for the id.
                string strFolderID = p_objFolderIds.m_strFolderID;
                CurrentFolderId = strFolderID;
                Folder objFolder = null;
                if (GetFolderObject(out objFolder, strFolderID))
                {
                    // Items are enumerated only when the folder reports recoverable emails.
                    // Otherwise iCount stays 0 and the completion is still raised with zero.
                    if (objFolder.TotalRecoverableEmails > 0)
                        FolderItemsFound(objFolder, out iCount, false, p_objGetParams);
                    // Raised for every folder that was found, after enumeration, so listeners
                    // receive the final count.
                    RaiseFolderCompletion(objFolder, iCount);
                }
                //Clearing the garbage
                GC.Collect();
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);
            }
            // iCount is an int filled through FolderItemsFound's out parameter, cast to uint for
            // the interface return.
            return (uint)iCount;
        }
        #endregion
        #region Object Interface to UI
        /// <summary>
        /// Is Get Journal
        /// </summary>
        /// <param name="p_objGetParams">GetParams object</param>
        /// <returns>Journal and pass through eventJournalFound</returns>
        public TORTEZA.SysMessagingItems.JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID)
        {
            //--------------------------
            //To break exporting immediately
            if (IsCancelled)
            {
                // The flag is consumed here: this call returns null, and the next call proceeds
                // normally unless the flag is set again.
                IsCancelled = false;
                return null;
            }
            //--------------------------
            bool bSpecialHandling = false;
            // The same MailFoundParams carries the request in (ExtraData holds the id, plus
            // ItemType, SearchOptions and RaiseEvents set false) and the result out in its Journal
            // property.
            MailFoundParams objMailFound = new MailFoundParams();
            try
            {
                objMailFound.RaiseEvents = bSpecialHandling;
                objMailFound.ExtraData = p_objJournalID;
                objMailFound.ItemType = MailItemType.Journal;
                objMailFound.SearchOptions = p_objGetParams;
                GetObjectFromObjectID(ref objMailFound);
            }
            catch (Exception oError)
            {
                Logger.Fatal(oError.Message);
                Logger.Fatal(oError.StackTrace);
            }

            // Null when the lookup found nothing or threw, since exceptions are logged at Fatal
            // level and swallowed.
            return objMailFound.Journal;
        }

        /// <summary>
        /// Is Get Note
        /// </summary>
        /// <param name="p_objGetParams">GetParams object</param>
        /// <returns>Note item and pass through eventNoteFound</returns>
        public TORTEZA.SysMessagingItems.NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
        {
            //--------------------------
            //To break exporting immediately
            if (IsCancelled)
            {
                // Clears the cancellation flag as GetJournal does, so only this one note is
                // skipped.
                IsCancelled = false;
                return null;
            }
            //--------------------------
            bool bSpecialHandling = false;
            MailFoundParams objMailFound = new MailFoundParams();
            try
            {
                objMailFound.RaiseEvents = bSpecialHandling;
                objMailFound.ExtraData = p_objNoteID;
                // Notes are requested with the StickyNote item type, and the result is read from
                // the Note property.
                objMailFound.ItemType = MailItemType.StickyNote;
                objMailFound.SearchOptions = p_objGetParams;
                GetObjectFromObjectID(ref objMailFound);
            }
            catch (Exception oError)
            {
                Logger.Fatal(oError.Message);
                Logger.Fatal(oError.StackTrace);
            }

            // return the found note.
            return objMailFound.Note;
        }

        /// <summary>
        /// Is Get Task
        /// </summary>
        /// <param name="p_objGetParams">GetParams object</param>
        /// <returns>Task item and pass through eventTaskFound</returns>
        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
        {
            //--------------------------
            //To break exporting immediately
            if (IsCancelled)
            {
                // Consumes the cancellation flag and returns null for this task only.
                IsCancelled = false;
                return null;
            }
            //--------------------------
            bool bSpecialHandling = false;
            MailFoundParams objMailFound = new MailFoundParams();
            try
            {
                objMailFound.RaiseEvents = bSpecialHandling;
                objMailFound.ExtraData = p_objTaskID;
                // The id travels in ExtraData, and the task comes back in the Task property, which
                // is null on failure.
                objMailFound.ItemType = MailItemType.Task;
                objMailFound.SearchOptions = p_objGetParams;
                GetObjectFromObjectID(ref objMailFound);
            }
            catch (Exception oError)
            {
                Logger.Fatal(oError.Message + " : ");
                Logger.Fatal(oError.StackTrace);
            }

            // return the found task.
            return objMailFound.Task;
        }

        /// <summary>
        /// Is Get Contact
        /// </summary>
        /// <param name="p_objGetParams">GetParams object</param>
        /// <returns>Contact item and pass through eventContactFound</returns>
        public TORTEZA.SysMessagingItems.ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
        {
            //--------------------------
            //To break exporting immediately
            if (IsCancelled)
            {
                // Unlike the journal, note, task and calendar getters, this leaves IsCancelled
                // set, so every later contact call also returns null.
                return null;
            }
            //--------------------------
            MailFoundParams objMailFound = new MailFoundParams();
            try
            {
                bool bSpecialHandling = false;
                objMailFound.RaiseEvents = bSpecialHandling;
                objMailFound.ExtraData = p_objContactID;
                objMailFound.ItemType = MailItemType.Contact;
                objMailFound.SearchOptions = p_objGetParams;

                GetObjectFromObjectID(ref objMailFound);
            }
            catch (Exception oError)
            {
                Logger.Fatal(oError.Message);
                Logger.Fatal(oError.StackTrace);
            }

            // return the found contact.
            return objMailFound.Contact;
        }

        /// <summary>
        /// Is Get Distribution List
        /// </summary>
        /// <param name="p_objGetParams">GetParams object</param>
        /// <returns>Distribution List item</returns>
        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistListID)
        {
            // Has no cancellation check. The lookup runs with MailItemType.Contact and the
            // distribution list id in ExtraData, and the result is read from DistList.
            bool bSpecialHandling = false;
            MailFoundParams objMailFound = new MailFoundParams();
            try
            {
                objMailFound.RaiseEvents = bSpecialHandling;
                objMailFound.ExtraData = p_objDistListID;
                objMailFound.ItemType = MailItemType.Contact;
                objMailFound.SearchOptions = p_objGetParams;

                GetObjectFromObjectID(ref objMailFound);
            }
            catch (Exception oError)
            {
                Logger.Fatal(oError.Message);
                Logger.Fatal(oError.StackTrace);
            }

            // return the found distribution list.
            return objMailFound.DistList;
        }

        /// <summary>
        /// Is Get Calendar
        /// </summary>
        /// <param name="p_objGetParams">GetParams object</param>
        /// <returns>Calendar item and pass through eventCalendarFound</returns>
        public TORTEZA.SysMessagingItems.AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            //--------------------------
            //To break exporting immediately
            if (IsCancelled)
            {
                // Consumes the cancellation flag, so a following call fetches normally.
                IsCancelled = false;
                return null;
            }
            //--------------------------
            bool bSpecialHandling = false;
            MailFoundParams objMailFound = new MailFoundParams();
            try
            {
                objMailFound.RaiseEvents = bSpecialHandling;
                objMailFound.ExtraData = p_objCalendarID;
                // Requested as an Appointment item type, and the result is read from the
                // Appointment property.
                objMailFound.ItemType = MailItemType.Appointment;
                objMailFound.SearchOptions = p_objGetParams;
                GetObjectFromObjectID(ref objMailFound);
            }
            catch (Exception oError)
            {
                Logger.Fatal(oError.Message);
                Logger.Fatal(oError.StackTrace);
            }

            // return the found appointment.
            return objMailFound.Appointment;
        }
        #endregion

        #region public function to get object
        /// <summary>
        /// Check for mail objects filter
        /// </summary>
        /// <param name="objFilterItems">Parameter to check filter mail item</param>
        /// <param name="iItemType">Parameter to hold item type</param>
        /// <returns>returns true if item type not to be extracted or else false</returns>
        private bool IsItemTypeFiltered(GetParams objFilterItems, int iItemType)
        {
            // Defaults to false. A null filter, ObjectFilter or ObjChkItemType, or an item type
            // code not listed below, means the item is extracted.
            var bNotRequired = false;

            if (objFilterItems != null)
            {
                if (objFilterItems.ObjectFilter != null)
                {
                    if (objFilterItems.ObjectFilter.ObjChkItemType != null)
                    {
                        TORTEZA.MailExaminerCommon.CheckItemType objCheck = objFilterItems.ObjectFilter.ObjChkItemType;
                        // Each code is tied to one checkbox: 4 mail, 1 contact, 6 task, 2
                        // calendar, 5 note, 13 journal, 3 distribution list, with bChkAll
                        // overriding all of them. For example, code 6 with bChkAll false and
                        // bCkhTask false gives true, so tasks are skipped.
                        switch (iItemType)
                        {
                            case 4:
                                if (!objCheck.bChkAll && !objCheck.bCkhMail)
                                    bNotRequired = true;
                                break;
                            case 1:
                                if (!objCheck.bChkAll && !objCheck.bCkhContact)
                                    bNotRequired = true;
                                break;
                            case 6:
                                if (!objCheck.bChkAll && !objCheck.bCkhTask)
                                    bNotRequired = true;
                                break;
                            case 2:
                                if (!objCheck.bChkAll && !objCheck.bCkhCalendar)
                                    bNotRequired = true;
                                break;
                            case 5:
                                if (!objCheck.bChkAll && !objCheck.bCkhNote)
                                    bNotRequired = true;
                                break;
                            case 13:
                                if (!objCheck.bChkAll && !objCheck.bCkhJournal)
                                    return true;
                                break;
                            case 3:
                                if (!objCheck.bChkAll && !objCheck.bCkhDistList)
                                    bNotRequired = true;
                                break;
                        }
                    }
                }
            }
            return bNotRequired;
        }

        #endregion
        #region private GetThe Mail Object Function

        /// <summary>
        /// Locates the mail for the given mail id
        /// </summary>
        /// <param name="p_objGetParams">GetParams object</param>
        /// <param name="p_objMailId">Mail id to locate</param>
        /// <returns>the found mail</returns>
        public TORTEZA.SysMessagingItems.Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            MailFoundParams objMailFound = null;

            // create an object data structure that will be populated during the search
            objMailFound = new MailFoundParams();
            try
            {
                // No events are requested from the lookup; the Mail is read from the Message
                // property afterwards.
                objMailFound.RaiseEvents = false;
                // ItemId is the MailID passed in, and its generic id field is filled from
                // m_strMailID before the search.
                objMailFound.ItemId = p_objMailId;
                objMailFound.ItemId.m_strGenericID = p_objMailId.m_strMailID;
                // HasMatch stays true when no parameters are given. With parameters it is true
                // only when EnumMode equals Mode.TranferComplete; any other mode sets it false.
                objMailFound.HasMatch = true;
                if (p_objGetParams != null)

                {
                    if (Mode.TranferComplete.Equals(p_objGetParams.EnumMode))
                        objMailFound.HasMatch = true;
                    else
                        objMailFound.HasMatch = false;
                }
                objMailFound.SearchOptions = p_objGetParams;
                int iItemType = 0;

                // The search runs with the same GetParams also stored in SearchOptions, and
                // iItemType starts at 0, passed by ref.
                GetMessageFromMessageID(ref objMailFound, ref iItemType, p_objGetParams);
            }
            catch (Exception oError)
            {
                Logger.Fatal(oError.Message);
                Logger.Fatal(oError.StackTrace);
            }

            // Null when the lookup throws or produces no message.
            return objMailFound.Message;
        }
        #endregion
        internal void ProcessObjectRecord(long lObjectID, RecordBase recover)
        {
            try
            {
                // Looks up the page id, then merges the block for lObjectID into recover. An
                // exception from either call is logged at Fatal level and not rethrown, so callers
                // get no failure signal.
                long lFileOffsetNBD = GetPageId(lObjectID);
                MergePageBlock(lObjectID, recover);
            }
            catch (Exception oError)
            {
                Logger.Fatal(oError.Message);
                Logger.Fatal(oError.StackTrace);
            }
        }

        /// <summary>
        /// Keeps the JIT from inlining this method, so it remains its own frame on the call stack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddMessageRow(long uliFolderMessageTableTag, ref DataTable dtMsgList)
        {
            ExtendedBlockHeader oMessageEntry;
            // The row is created up front but added only at the end, so an early return or any
            // exception leaves it out of the table.
            DataRow dr = dtMsgList.NewRow();
            try
            {
                // Columns are added on first use, so an empty DataTable passed by the caller gains
                // its schema across calls.
                if (!dtMsgList.Columns.Contains("lObjectTag"))
                    dtMsgList.Columns.Add("lObjectTag", typeof(String));
                if (dtMsgList.Columns.Contains("lObjectTag"))
                    dr["lObjectTag"] = uliFolderMessageTableTag.ToString();
                if (!dtMsgList.Columns.Contains("sMessageClass"))
                    dtMsgList.Columns.Add("sMessageClass", typeof(String));
                // When a record exists for the tag, it is kept only if its Version lies in
                // 290..2097188. It is then named IPM.Folder plus recoveryCount, post-incremented:
                // recoveryCount 0 gives IPM.Folder0 and leaves 1.
                if (TryGetRecord(uliFolderMessageTableTag, out oMessageEntry))
                {
                    if (oMessageEntry.Version < 290 || oMessageEntry.Version > 2097188)
                        return;
                    if (dtMsgList.Columns.Contains("sMessageClass"))
                        dr["sMessageClass"] = "IPM.Folder" + recoveryCount++;
                }
                else
                {
                    // With no record, the name comes from deletedCount, and a synthetic header for
                    // the tag is built below and stored.
                    if (dtMsgList.Columns.Contains("sMessageClass"))
                        dr["sMessageClass"] = "IPM.Folder" + deletedCount++;

                    // Default Version for the synthetic header, which the branches replace for
                    // four specific tags and two record checks. Each branch that gives a NoName
                    // label also undoes the deletedCount increment. For example, deletedCount 3
                    // with tag 8354 yields NoNameSearchFolder, Version 290, and deletedCount back
                    // at 3.
                    int iMessageClassTag = 32802;
                    if (uliFolderMessageTableTag == 290)
                    {
                        iMessageClassTag = 290;
                        deletedCount--;
                        if (dtMsgList.Columns.Contains("sMessageClass"))
                            dr["sMessageClass"] = "NoNameFolder";
                    }
                    else if (uliFolderMessageTableTag == 8354)
                    {
                        iMessageClassTag = 290;
                        deletedCount--;
                        if (dtMsgList.Columns.Contains("sMessageClass"))
                            dr["sMessageClass"] = "NoNameSearchFolder";
                    }
                    else if (uliFolderMessageTableTag == 8514)
                    {
                        iMessageClassTag = 8354;
                        deletedCount--;
                        if (dtMsgList.Columns.Contains("sMessageClass"))
                            dr["sMessageClass"] = "NoNameEmailSearchFolder";
                    }
                    else if (uliFolderMessageTableTag == 32802)
                    {
                        // Tag 32802 keeps its IPM.Folder name and counter, with Version 8514, when
                        // a record exists for 8514 or 8354. Otherwise it becomes NoNameFolder with
                        // Version 290.
                        if (TryGetRecord(8514, out oMessageEntry) || TryGetRecord(8354, out oMessageEntry))
                        {
                            iMessageClassTag = 8514;
                        }
                        else
                        {
                            iMessageClassTag = 290;
                            deletedCount--;
                            if (dtMsgList.Columns.Contains("sMessageClass"))
                                dr["sMessageClass"] = "NoNameFolder";
                        }
                    }
                    else if (TryGetRecord(8514, out oMessageEntry) && oMessageEntry.Version == 8354)
                    {
                        iMessageClassTag = 8514;
                    }
                    else if (TryGetRecord(32802, out oMessageEntry) && oMessageEntry.Version == 290)
                    {
                        iMessageClassTag = 32802;
                    }
                    // Checksum holds the tag itself and both ids are zero. The entry is added to
                    // leafByRecordId keyed by the tag, so a repeat call for that tag can take the
                    // found-record path.
                    ExtendedBlockHeader objEntry = new ExtendedBlockHeader();
                    objEntry.Checksum = uliFolderMessageTableTag;
                    objEntry.FirstId = 0;
                    objEntry.LastId = 0;
                    objEntry.Version = iMessageClassTag;
                    leafByRecordId.Add(uliFolderMessageTableTag, objEntry);
                }
                dtMsgList.Rows.Add(dr);
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes sure descriptorOffsets holds 290 and 32802, and adds 8354 and 8514 together only
        /// when one of them is already present, so after the call that pair is either complete or
        /// absent. For example, a list holding only 8514 ends with 8514, 290, 32802 and 8354.
        /// </summary>
        internal void EnsureTypeKeys()
        {
            if (!descriptorOffsets.Contains(290))
                descriptorOffsets.Add(290);
            if (!descriptorOffsets.Contains(32802))
                descriptorOffsets.Add(32802);
            if (descriptorOffsets.Contains(8354) ||
                descriptorOffsets.Contains(8514))
            {
                if (!descriptorOffsets.Contains(8354))
                    descriptorOffsets.Add(8354);
                if (!descriptorOffsets.Contains(8514))
                    descriptorOffsets.Add(8514);
            }
        }
    }
}

/*
 * Implements the reader interfaces for a PST-style source by turning requests for mailboxes,
 * folders, mails and attachments into lookups on the partition's folder and record structures, and
 * passing results to subscribers through the events declared here. Scan stores the scan options
 * and scan state, then opens the source file in optimized or quick mode; the fetch methods need
 * the folders that scan or deserialization has loaded. Shared flags such as IsCancelled,
 * IsInitialized and IsScanning gate or record progress across calls. CreateItem maps a message row
 * to a typed item by numeric type code, and AddMissingParentIds extends the descriptor offset set
 * with referenced ids that are not yet in it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Blocks.Extended;
using TORTEZA.DDStreamReader;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.Reader;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;
using ItemMapping;
using log4net;

namespace PrinoVex.Recovery.Email
{
    public abstract partial class PSTReaderManager : TORTEZA.Reader.Reader2.IReader2, TORTEZA.Reader.IReader
    {
        #region Abstract Methods

        /// <summary>
        /// Supplied by the concrete reader: reads the attachment at the given index from a
        /// message's descriptor leaf node and returns true when it was produced. The public
        /// GetAttachment below calls it after resolving the folder and message.
        /// </summary>
        internal abstract bool GetAttachment(int p_iAttachmentIndex, ExtendedBlockHeader p_DescLeafNode, out TORTEZA.SysMessagingItems.Attachment p_objAttach);
                
        #endregion

        #region Message Process
        #region New Format

        /// <summary>
        /// Each event stores its handlers in a private delegate field, and the fetch methods below
        /// test that field for null before invoking it, so an event with no subscriber is never
        /// raised and its items are not counted.
        /// </summary>
        public event AttachmentFound eGetAttachment
        {
            add { attachmentFound += value; }
            remove { attachmentFound -= value; }
        }

        public event FolderFound eGetFolder
        {
            add { folderFound += value; }
            remove { folderFound -= value; }
        }

        public event MailFound eGetMail
        {
            add { mailFound += value; }
            remove { mailFound -= value; }
        }

        public event MailboxFound eGetMailbox
        {
            add { mailboxFound += value; }
            remove { mailboxFound -= value; }
        }

        public event UpdatePercentage eGetPercentage
        {
            add { percentageUpdated += value; }
            remove { percentageUpdated -= value; }
        }

        public event FolderItemsCompletion eFolderItemsCompletion
        {
            add { folderItemsCompletion += value; }
            remove { folderItemsCompletion -= value; }
        }
        #endregion
        #endregion

        #region Function To SingleDB Processing

        /// <summary>
        /// Read the Folder Objects used by the partition....
        /// </summary>
        private void LoadFolders(ref System.IO.FileStream file, ref System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bfn)
        {
            // Reads the next object from the stream's current position, so the caller must
            // position the stream at the folder array; the cast throws if the next object is not a
            // Folder array.
            m_FolderObj = (Folder[])bfn.Deserialize(file);
            
            for (int iLoop = 0; iLoop < m_FolderObj.Length; iLoop++)
            {
                // Each folder and its direct subfolders get this instance as their reader; only
                // one level of subfolders is walked here, so deeper levels keep whatever reader
                // they already had.
                m_FolderObj[iLoop].reader = this;
                if (m_FolderObj[iLoop].subFolderArray != null &&
                    m_FolderObj[iLoop].subFolderArray.Length > 0)
                {
                    for (int subLoop = 0; subLoop < m_FolderObj[iLoop].subFolderArray.Length; subLoop++)
                        m_FolderObj[iLoop].subFolderArray[subLoop].reader = this;
                }
            }
        }


        /// <summary>
        /// Fetches the Item from the MessageList Table
        /// </summary>
        /// <param name="MessageID"></param>
        /// <returns></returns>
        internal object CreateItem(ExtendedBlockHeader MessageID, DataTable dtTable, DataTable dtMessageList, DataRow dRow, int iType, ref object objitem)
        {

            // The record set is built from the row and both tables before the switch and serves as
            // the data source for every mapper branch.
            var folderCtxDataExtract = new MailRecordSet(dRow, dtTable, dtMessageList);
            // Type codes follow the region labels: 4 mail, 1 contact, 2 calendar, 5 note, 6 task,
            // 13 journal, 3 distribution list. Any other code leaves objitem as the caller passed
            // it, and that value is returned.
            switch (iType)
            {
                    #region MAIL
                case 4:
                    if (IsInitialized)
                    {
                        // The mapper instance is not kept; the item is read from the record set's
                        // matching property on the next line once the mapper has been constructed
                        // over it.
                        var messageMapper = new SysMessagingMailMapper(folderCtxDataExtract);
                        objitem = folderCtxDataExtract.MailItem;
                    }
                    else
                    {
                        EmailItem emailObj = null;
                        // Without initialization the item is built directly from the row and
                        // tables and keyed by the message header's Checksum.
                        emailObj = new EmailItem(MessageID.Checksum, dRow, dtTable, dtMessageList);
                        objitem = emailObj;
                    }
                    break;
                    #endregion

                    #region CONTACTS
                case 1://CONTACTS
                    if (IsInitialized)
                    {
                        var contactMapper = new SysMessagingContactMapper(folderCtxDataExtract);
                        objitem = folderCtxDataExtract.Contact;
                    }
                    else
                    {
                        ContactItem contactObj = null;
                        contactObj = new ContactItem(MessageID.Checksum, dRow, dtTable);
                        objitem = contactObj;
                    }
                    break;
                    #endregion

                    #region CALENDAR
                case 2://CALENDAR
                    if (IsInitialized)
                    {
                        var appointmentMapper = new SysAppointmentMapper(folderCtxDataExtract);
                        objitem = folderCtxDataExtract.Appointment;
                    }
                    else
                    {
                        AppointmentItem apptObj = null;
                        apptObj = new AppointmentItem(MessageID.Checksum, dRow, dtTable, dtMessageList);
                        objitem = apptObj;
                    }
                    break;
                    #endregion

                    #region NOTE
                case 5://NOTE
                    if (IsInitialized)
                    {
                        var noteMapper = new SysMessagingNoteMapper(folderCtxDataExtract);
                        objitem = folderCtxDataExtract.Note;
                    }
                    else
                    {
                        NoteItem noteObj = null;
                        noteObj = new NoteItem(MessageID.Checksum, dRow, dtTable);
                        objitem = noteObj;
                    }
                    break;
                    #endregion

                    #region TASK
                case 6://TASK
                    if (IsInitialized)
                    {
                        var taskMapper = new SysMessagingTaskMapper(folderCtxDataExtract);
                        objitem = folderCtxDataExtract.Task;
                    }
                    else
                    {
                        TaskItem taskObj = null;
                        // Task items take the mapper path in both branches, so the result here
                        // does not depend on IsInitialized.
                        new SysMessagingTaskMapper(folderCtxDataExtract);
                        taskObj = folderCtxDataExtract.Task;
                        objitem = taskObj;
                    }
                    break;
                    #endregion

                    #region JOURNAL
                case 13://JOURNAL
                    if (IsInitialized)
                    {
                        var journalMapper = new SysMessagingJournalMapper(folderCtxDataExtract);
                        objitem = folderCtxDataExtract.Journal;
                    }
                    else
                    {
                        JournalItem journalObj = null;
                        journalObj = new JournalItem(MessageID.Checksum, dRow, dtTable);
                        objitem = journalObj;
                    }
                    break;
                    #endregion

                    #region DISTRIBUTIONLIST
                case 3://DISTRIBUTIONLIST
                    if (IsInitialized)
                    {
                        var distlistMapper = new SysMessagingDistListMapper(folderCtxDataExtract);
                        objitem = folderCtxDataExtract.DistList;
                    }
                    else
                    {
                        DistListItem distListObj = null;
                        // Distribution lists, like tasks, use the mapper in both branches.
                        new SysMessagingDistListMapper(folderCtxDataExtract);
                        distListObj = folderCtxDataExtract.DistList;
                        objitem = distListObj;
                    }
                    break;
                    #endregion
            }
            return objitem;
        }
        #endregion

        #region Messaging To Components Using Events

        /// <summary>
        /// Explicit interface implementation, reachable only through an IReader reference; it reads
        /// and writes the temporary folder path field.
        /// </summary>
        string IReader.m_strDestFolderPath
        {
            get { return (m_strTempFolderPath); }
            set { m_strTempFolderPath = value; }
        }

        public Guid m_ReaderGuid
        {
            get { return (m_objInstanceGuid); }
            set { m_objInstanceGuid = value; }
        }
        #endregion

        #region Wrapper (without extra processing) Methods Object Model APIs 

        // Get the Attachments from the Attachment IDs..

        /// <summary>
        /// Gets the attachment for the given attachment id.
        /// </summary>
        /// <param name="p_objAttachmentID">Id of the attachment.</param>
        /// <returns>The attachment found.</returns>
        public TORTEZA.SysMessagingItems.Attachment GetAttachment(TORTEZA.SysMessagingItems.AttachmentID p_objAttachmentID)
        {
            // Both parameter objects are used only as holders here; with RaiseEvents set false,
            // neither is meant to trigger events.
            MailFoundParams objMailFoundParams = new MailFoundParams();
            AttachFoundParams objAttachmentParams = new AttachFoundParams();
            try
            {
                objMailFoundParams.RaiseEvents = objAttachmentParams.RaiseEvents = false;
                objMailFoundParams.ItemId = p_objAttachmentID.m_objItemID;
                // ParentEntryId carries the attachment id string, which is parsed as the
                // attachment index further down.
                objMailFoundParams.ParentEntryId = p_objAttachmentID.m_strAttachmentID;
                // The id hierarchy is walked from item to folder to mailbox; the folder id string
                // selects the folder and the generic item id selects the message.
                TORTEZA.SysMessagingItems.FolderID objMailBoxFolderID = objMailFoundParams.ItemId.m_objFolderID;
                TORTEZA.SysMessagingItems.MailboxID objMailBufferID = objMailBoxFolderID.m_objMailboxId;
                string strItemMessageID = objMailFoundParams.ItemId.m_strGenericID;
                string strFolderID = objMailBoxFolderID.m_strFolderID;
                string strReaderClass = objMailBufferID.m_strReaderID;
                Folder objFolder = null;
                // The message id must be a decimal integer string; a FormatException goes to the
                // catch and the method returns whatever AttachmentRecord holds at that point.
                int iMessageID = Int32.Parse(strItemMessageID);
                ExtendedBlockHeader p_DescLeafNode = null;

                // Both lookups must succeed: the folder by id, then the message's descriptor leaf
                // node inside it. If either fails, no attachment is read.
                if (GetFolderObject(out objFolder, strFolderID) &&
                    objFolder.TryGetEmail(iMessageID, out p_DescLeafNode))
                {
                    int iAttachmentId = Int32.Parse(objMailFoundParams.ParentEntryId);
                    // The caller's AttachmentID is attached to the record only when the concrete
                    // reader reports success.
                    if (GetAttachment(iAttachmentId, p_DescLeafNode, out objAttachmentParams.AttachmentRecord))
                        objAttachmentParams.AttachmentRecord.Attachment_ID = p_objAttachmentID;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
            return objAttachmentParams.AttachmentRecord;
        }

        /// <summary>
        /// Returns the number of attachments handed to the attachmentFound subscriber, not the
        /// number requested.
        /// </summary>
        public uint GetAttachmentsFromAttachmentIds(TORTEZA.SysMessagingItems.AttachmentID[] p_objAttachmentIds)
        {
            uint uiCount = 0;
            try
            {
                for (int iLoop = 0; iLoop < p_objAttachmentIds.Length; iLoop++)
                {
                    var oAttachment = GetAttachment(p_objAttachmentIds[iLoop]);

                    // An attachment is counted only when it is non-null, the reader is initialized
                    // and a handler is attached; with no subscriber the result is 0 even if every
                    // attachment was read.
                    if (oAttachment != null && IsInitialized)
                        if (attachmentFound != null)
                        {
                            attachmentFound(oAttachment);
                            uiCount++;
                        }
                }
                return uiCount;
            }
            catch (Exception)
            {
            }
            // Any exception, including one thrown by a handler, stops the loop and the count
            // delivered so far is returned.
            return uiCount;
        }

         ///<summary>
         ///Method to read the items inside a folder.
         ///</summary>
         ///<param name="p_objFolderId"> Contains the id of the folder.</param>
        public uint GetFolderItems(TORTEZA.SysMessagingItems.FolderID p_objFolderId)
        {
            // A pending cancellation returns 0 before any folder lookup.
            if (IsCancelled)
                return 0;
            int iItemCnt = 0;
            try
            {
                string strFolderID = p_objFolderId.m_strFolderID;
                // Records the folder being processed as CurrentFolderId before the lookup, so it
                // is set even when the folder is not found.
                CurrentFolderId = strFolderID;
                    Folder objFolder = null;
                    if (GetFolderObject(out objFolder, strFolderID))
                    {
                        // Items are enumerated only when the folder has recoverable emails;
                        // otherwise iItemCnt stays 0 and a completion with count 0 is still raised
                        // on the next line.
                        if (objFolder.TotalRecoverableEmails > 0)
                            FolderItemsFound(objFolder, out iItemCnt,false,null);                  
                        RaiseFolderCompletion(objFolder, iItemCnt);
                    }
                    // Forces a collection after each folder; it runs whether or not the folder was
                    // found.
                    System.GC.Collect();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }

            // The count filled in by FolderItemsFound is returned as unsigned; it is 0 when the
            // folder was missing, empty or an exception occurred.
            return (uint)iItemCnt;
            
        }

        private void RaiseFolderCompletion(Folder objFolder,int iFolderItemCnt)
        {
            try
            {
                // Nothing is raised without a subscriber or a folder.
                if (folderItemsCompletion != null && objFolder != null)
                {
                    ClsFolderCompletion clsCompletion = new ClsFolderCompletion();
                    // A public folder object is built only to obtain its FolderID for the
                    // completion record.
                    TORTEZA.SysMessagingItems.Folder objFolderID = this.CreateFolderObject(objFolder);
                    clsCompletion.m_objFolderID = objFolderID.m_objFolderID;
                    clsCompletion.m_uiFolderItemsCnt = (uint)iFolderItemCnt;
                    // Exceptions from building or delivering the completion are swallowed, so they
                    // never change the count that GetFolderItems returns.
                    folderItemsCompletion(clsCompletion);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// GetMessageList
        /// </summary>
        /// <param name="p_objMailIDs"></param>
        /// <returns></returns>
        public uint GetMailList(MailID[] p_objMailIDs)
        {
            // Counts mails delivered to the mailFound handler; the rules match
            // GetAttachmentsFromAttachmentIds: non-null, initialized and subscribed.
            uint iItemCnt = 0;
            try
            {
                foreach (MailID objMailID in p_objMailIDs)
                {
                    object objMailObj = GetMail(objMailID);
                    if (objMailObj != null)
                    {
                        if (IsInitialized)
                            if (mailFound != null)
                            {
                                mailFound(objMailObj);
                                iItemCnt++;
                            }
                    }
                    if (objMailObj != null)
                        objMailObj = null;
                }
            }
            catch (Exception)
            {
            }
            // An exception ends the loop early and the count reached so far is returned.
            return iItemCnt;
        }


        /// <summary>
        /// Reads the mail of the given mail id.
        /// </summary>
        /// <param name="p_objMailID"></param>
        /// <returns></returns>
        public TORTEZA.SysMessagingItems.Mail GetMail(MailID p_objMailID)
        {
            MailFoundParams objMailParam = new MailFoundParams();
            try
            {
                // Event raising is turned off and HasMatch is set true before the lookup; the mail
                // id string is placed in the generic id field that the message lookup reads.
                objMailParam.RaiseEvents = false;
                objMailParam.ItemId = p_objMailID;
                objMailParam.ItemId.m_strGenericID = p_objMailID.m_strMailID;
                objMailParam.HasMatch = true;
                int iFolderID = 0;
                // iFolderID is passed by reference but its value is not used afterwards.
                GetMessageFromMessageID(ref objMailParam, ref iFolderID);
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            // Returns the Message filled in by the lookup; it stays at its initial value when the
            // id is not found or an exception was logged.
            return objMailParam.Message;
        }

        public Guid GetReaderGuid()
        {
            return m_objInstanceGuid;
        }

        /// <summary>
        /// Starts the quick or optimized scan of the source file.
        /// </summary>
        /// <param name="p_objScanParams">holds the options of the scan.</param>
        /// <returns>returns the result of the scan.</returns>
        public bool Scan(ScanParams p_objScanParams)
        {
            if (p_objScanParams == null && IsCancelled)
                return false;
            bool bResult = false;
            try
            {
                // System folder names are added before the scan options are stored and before the
                // source file is opened.
                AddSystemFolderNames();
                IsScanning = true;
                this.scanOptions = p_objScanParams;
                SysReader2CommanMethods objSysReader2CommanMethods = null;
                scanObject oscanobj = null;
                try
                {
                    objSysReader2CommanMethods = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                    oscanobj = new TORTEZA.SysReader2Helper.scanObject();
                    // Fills the scan object from the options' scan object list and keeps it as
                    // ScanState. A failure here is swallowed and leaves ScanState unchanged; the
                    // finally clears only the local references.
                    objSysReader2CommanMethods.GetScanObject(scanOptions.m_ObjScanObjectList, ref oscanobj);
                    ScanState = oscanobj;
                }
                catch (Exception)
                {
                }
                finally
                {
                    objSysReader2CommanMethods = null;
                    oscanobj = null;
                }
                DateTime dtStartTime = System.DateTime.Now;
                Logger.Debug("========================================");
                Logger.Debug("Parsing Started : " + dtStartTime.ToString());
                // Optimized calls Open and Quick calls QuickOpen, both with the same flag
                // arguments. Any other scan type opens nothing and the result stays false.
                switch (scanOptions.m_objScanType)
                {
                    case TORTEZA.MailExaminerCommon.ScanType.Optimized: //Medium
                        Logger.Debug("=====================Optimized==================================");
                        bResult = this.Open(m_strSrcFilePath, false, true);
                        System.GC.Collect();
                        break;
                    case TORTEZA.MailExaminerCommon.ScanType.Quick:
                        Logger.Debug("=====================Quick================================");
                        bResult = this.QuickOpen(m_strSrcFilePath, false, true);
                        break;
                }
                Logger.Debug("Parsing Stopped : " + System.DateTime.Now.ToString());
                Logger.Debug("Total Time for Parsing : " + (System.DateTime.Now - dtStartTime).ToString());
                Logger.Debug("========================================");
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.Message);
            }
            finally
            {
                // IsScanning is cleared on every exit path, including after a logged exception.
                IsScanning = false;
            }
            return bResult;
        }
        #endregion

        #region GetAllMailBoxes

        public uint GetAllMailBoxes()
        {
            // Clears any earlier cancellation so a new enumeration can run.
            IsCancelled = false;
            uint uiCnt = 0;
            try
            {
                this.RaiseMailBoxFoundEvent();
                // A single mailbox event is raised, so the result is 1 unless raising it throws,
                // in which case 0 is returned.
                uiCnt++;
            }
            catch (Exception)
            {
            }
            return uiCnt;
        }
        #endregion


        #region GetAllFolders

        public uint GetAllFolders(TORTEZA.SysMessagingItems.MailboxID p_objMailBoxId)
        {
            IsCancelled = false;
            uint uiCnt = 0;
            try
            {
                // Both scanMode branches make the same call with the same arguments, so the
                // returned folder count does not depend on scanMode.
                if (1 == scanMode)
                {
                    uiCnt = this.raiseAllFolderEvents(false, false);
                }
                else
                    uiCnt = this.raiseAllFolderEvents(false, false);
            }
            catch (Exception)
            {
            }
            return uiCnt;
        }


        #endregion

        #region SubFunctions For Threading


        /// <summary>
        /// Called To Find out the Reader's type.
        /// </summary>
        /// <returns></returns>
        public string GetReaderSubType()
        {
            string strOption = null;
            try
            {
                // ANSI maps to "1", and UNICODE and UNICODE4K both map to "2". Any other value,
                // including null, falls through and null is returned.
                switch (this.m_StrFileFormat)
                {
                    case "ANSI":
                        strOption = "1";
                        break;
                    case "UNICODE":
                        strOption = "2";
                        break;
                    case "UNICODE4K":
                        strOption = "2";
                        break;
                }

            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }

            return strOption;
        }

        #region Serialization and DeSerialization

        /// <summary>
        /// Deserialize the saved partition structure
        /// </summary>
        /// <returns>Deserialization was successfull or not.</returns>
        public bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            bool b = false;
            try
            {
                // isDeserialized is set whenever DeSerilizeData returns without throwing, even if
                // it returned false; the return value itself reports success.
                b = this.DeSerilizeData(p_strDeSerialiseFilePath);
                isDeserialized = true;
            }
            catch (Exception)
            {
            }
            return b;
        }

        /// <summary>
        /// Serialize the partition structure
        /// </summary>
        /// <returns>Serialization was successfull or not.</returns>
        public bool Serialize(string p_strSerialiseFilePath)
        {
            bool b = false;
            try
            {
                // Any exception during serialization results in false.
                b = this.SerilizeData(p_strSerialiseFilePath);
            }
            catch (Exception)
            {
            }
            return b;
        }


        /// <summary>
        /// Stops the current scanning or fetching process.
        /// </summary>
        /// <returns>returns true or false based on operation performed successfully or not.</returns>
        public bool StopProcess()
        {
            // Only sets the flag, so the result is always true; GetFolderItems checks the flag,
            // while GetAllMailBoxes, GetAllFolders and Reset clear it.
            IsCancelled = true;
            return IsCancelled;
        }
        public void Reset()
        {
            IsCancelled = false;
        }
        /// <summary>
        /// Collects every Version value referenced by a record and adds it to descriptorOffsets
        /// once, unless it is already there. Example: descriptorOffsets {100, 200}, record 200 has
        /// Version 50, and childLeafMap holds headers with Versions 50 and 300; then 50 and 300 are
        /// appended, each once.
        /// </summary>
        internal void AddMissingParentIds()
        {
            ExtendedBlockHeader objPFF = null;
            List<int> lstMessageID = new List<int>();
            try
            {
                // New ids are gathered in lstMessageID and appended only after all three loops,
                // because adding to descriptorOffsets while enumerating it would invalidate the
                // enumeration.
                foreach (long lId in descriptorOffsets)
                {
                    // Ids are cast from long to int for the record lookup, so values outside the
                    // int range are truncated.
                    int iMessageID = (int)lId;
                    objPFF = null;

                    // Ids without a record are skipped; only a found record contributes its
                    // Version.
                    if (TryGetRecord(iMessageID, out objPFF))
                    {
                        if (!descriptorOffsets.Contains(objPFF.Version))
                        {
                            if (!lstMessageID.Contains(objPFF.Version))
                            {
                                lstMessageID.Add(objPFF.Version);
                            }
                        }
                    }
                }
                // extraIds get the same treatment, so parents of ids outside descriptorOffsets are
                // also added.
                foreach (long lId in extraIds)
                {
                    int iMessageID = (int)lId;
                    objPFF = null;

                    if (TryGetRecord(iMessageID, out objPFF))
                    {
                        if (!descriptorOffsets.Contains(objPFF.Version))
                        {
                            if (!lstMessageID.Contains(objPFF.Version))
                            {
                                lstMessageID.Add(objPFF.Version);
                            }
                        }
                    }
                }
                // Child headers are read directly from the map without a record lookup, and their
                // Version values are checked in the same way.
                foreach (long lKey in childLeafMap.Keys)
                {
                    objPFF = null;
                    List<ExtendedBlockHeader> lstPFF = childLeafMap[lKey];
                    foreach (ExtendedBlockHeader objPff in lstPFF)
                    {
                        if (!descriptorOffsets.Contains(objPff.Version))
                        {
                            if (!lstMessageID.Contains(objPff.Version))
                            {
                                lstMessageID.Add(objPff.Version);
                            }
                        }
                    }
                }

                // Appending after the loops means an added id is not itself checked for a missing
                // parent during this call.
                foreach (int Id in lstMessageID)
                {
                    descriptorOffsets.Add(Id);
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            finally
            {
                // The temporary list is cleared even when an exception was logged, and any ids not
                // yet appended at that point are dropped.
                lstMessageID.Clear();
                lstMessageID = null;
            }
        }
        #endregion

        #endregion
    }
}

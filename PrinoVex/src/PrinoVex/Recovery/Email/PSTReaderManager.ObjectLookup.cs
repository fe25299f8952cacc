/*
 * Reads items, folder paths and raw block data from a PST-style mail store for an abstract reader
 * manager that the concrete format readers derive from. CreateReader picks the concrete reader in
 * up to three steps: the 32-bit reader's own check, then a scan for a marker whose version field
 * selects a 32-bit, 64-bit or 2013 reader, then a node-based fallback. Once a reader exists,
 * GetObjectFromObjectID turns a caller's item ID into a folder lookup and passes the typed item to
 * event or processing methods. Byte reads go through ReadRange or ReadRangeInto, which choose the
 * shared SourceStream, a DD stream reader or segment reads by file extension. DecryptRawData and
 * DecompressWithSize inflate blocks that begin with a two-byte marker, and ReadBlock and
 * ReadFromStream share pageLock and a lazily created DataStreamReader.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.IO.Compression;
using System.Diagnostics;


using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;
using TORTEZA.DDStreamReader;
using TORTEZA.MailExaminerCommon;

using log4net;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;

using PstBlocks;
using PstIndex;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// The reader manager class that should be inherited by all versions of the PST reader class
    /// </summary>
    public abstract partial class PSTReaderManager : IReader2, IReader
    {
        #region Protected Methods

   
        /// <summary>
        /// Given a Object ID, this method gets the Items Object by calling the
        /// appropriate Items readers
        /// </summary>
        /// <param name="p_objParams">Parameters holding the item id to look up</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected bool GetObjectFromObjectID(ref MailFoundParams p_objParams)
        {
            // Resolves one item by its ID in three stages. The ExtraData ID object yields the
            // reader, folder and item-index strings. The folder is then fetched and asked for the
            // item and its numeric type code. Finally the item is wrapped in a fresh
            // MailFoundParams, passed to the matching event or process method, and copied back
            // onto p_objParams. Returns true only when that last stage reports success; any
            // exception, including a failed cast or parse, is logged and yields false.
            bool bSuccess = false;
            FolderID objFolderID = null;
            MailboxID objMailboxID = null;
            string strReaderID = null;
            string strFolderID = null;
            string strAssocName = null;
            MailFoundParams p_objMailAttachPrms = null;
            AttachFilterOptions objAttachFilterOption = null;
            try
            {
                if (IsInitialized)
                {
                    if (IsCancelled)
                    {
                        return false;
                    }
                    // SearchOptions may be null; the attachment filter then stays null and is
                    // passed to GetItem as it is.
                    if (null != p_objParams.SearchOptions)
                        objAttachFilterOption = p_objParams.SearchOptions.AttachFilter;

                    // Each case casts ExtraData to the ID class for the requested item type, so
                    // ItemType and the runtime type of ExtraData must agree; a mismatch throws
                    // InvalidCastException, which the outer catch turns into a false result.
                    switch (p_objParams.ItemType)
                    {
                        case MailItemType.Appointment:
                            {
                                AppointmentID objApptID = (AppointmentID)p_objParams.ExtraData;
                                objFolderID = objApptID.m_objFolderID;
                                objMailboxID = objFolderID.m_objMailboxId;
                                strReaderID = objMailboxID.m_strReaderID;
                                strFolderID = objFolderID.m_strFolderID;
                                strAssocName = objApptID.strCalendarID;
                                break;
                            }
                        case MailItemType.Contact:
                            {
                                // Contacts may arrive with either a ContactID or a
                                // DistributionListID, so the runtime type name is compared with
                                // two constants before casting; if neither matches, all the IDs
                                // stay null.
                                string strIDType = p_objParams.ExtraData.GetType().ToString();

                                if (strIDType.Equals(CommonData.CONTACT_ID_TYPE, StringComparison.OrdinalIgnoreCase))
                                {
                                    ContactID objContactID = (ContactID)p_objParams.ExtraData;
                                    objFolderID = objContactID.m_objFolderID;
                                    objMailboxID = objFolderID.m_objMailboxId;
                                    strReaderID = objMailboxID.m_strReaderID;
                                    strFolderID = objFolderID.m_strFolderID;
                                    strAssocName = objContactID.strContactID;
                                }
                                else if (strIDType.Equals(CommonData.DIST_LIST_ID_TYPE, StringComparison.OrdinalIgnoreCase))
                                {
                                    DistributionListID objDLID = (DistributionListID)p_objParams.ExtraData;
                                    objFolderID = objDLID.m_objFolderID;
                                    objMailboxID = objFolderID.m_objMailboxId;
                                    strReaderID = objMailboxID.m_strReaderID;
                                    strFolderID = objFolderID.m_strFolderID;
                                    strAssocName = objDLID.strDistributionListID;
                                }

                                break;
                            }
                        case MailItemType.DistList:
                            {
                                DistributionListID objDLID = (DistributionListID)p_objParams.ExtraData;
                                objFolderID = objDLID.m_objFolderID;
                                objMailboxID = objFolderID.m_objMailboxId;
                                strReaderID = objMailboxID.m_strReaderID;
                                strFolderID = objFolderID.m_strFolderID;
                                strAssocName = objDLID.strDistributionListID;
                                break;
                            }
                        case MailItemType.Task:
                            {
                                TaskID objTaskID = (TaskID)p_objParams.ExtraData;
                                objFolderID = objTaskID.m_objFolderID;
                                objMailboxID = objFolderID.m_objMailboxId;
                                strReaderID = objMailboxID.m_strReaderID;
                                strFolderID = objFolderID.m_strFolderID;
                                strAssocName = objTaskID.strTaskID;
                                break;
                            }
                        case MailItemType.StickyNote:
                            {
                                NoteID objNoteID = (NoteID)p_objParams.ExtraData;
                                objFolderID = objNoteID.m_objFolderID;
                                objMailboxID = objFolderID.m_objMailboxId;
                                strReaderID = objMailboxID.m_strReaderID;
                                strFolderID = objFolderID.m_strFolderID;
                                strAssocName = objNoteID.strNoteID;
                                break;
                            }
                        case MailItemType.Journal:
                            {
                                JournalID objJournalID = (JournalID)p_objParams.ExtraData;
                                objFolderID = objJournalID.m_objFolderID;
                                objMailboxID = objFolderID.m_objMailboxId;
                                strReaderID = objMailboxID.m_strReaderID;
                                strFolderID = objFolderID.m_strFolderID;
                                strAssocName = objJournalID.strJournalID;
                                break;
                            }

                        // Note items extract no IDs here, so reader, folder and item strings all
                        // stay null.
                        case MailItemType.Note:
                            break;
                    } //end switch

                    // The ID must belong to this reader instance; an ID whose reader string
                    // differs from m_strReaderID is not looked up, and the method returns false.
                    if (strReaderID.CompareTo(m_strReaderID) == 0)
                    {
                        Folder objFolder = null;
                        if (GetFolderObject(out objFolder, strFolderID))
                        {                 
                            int type = 0; 
                            // The associated name holds the item's numeric index inside the
                            // folder, so "42" becomes 42; a non-numeric value throws
                            // FormatException, which the outer catch handles.
                            int iAssociatedMessageID = int.Parse(strAssocName);
                            object objItem = null;
                            // GetItem fills objItem and sets type to a numeric item-type code; a
                            // false result or a null item leaves bSuccess false.
                            if (!objFolder.GetItem(iAssociatedMessageID, out objItem, ref type, objAttachFilterOption) || objItem == null)
                                bSuccess = false;
                            else
                            {
                                int iTargetType = type;
                                // Items whose type the search options exclude are dropped here;
                                // returning from inside the try still runs the finally block.
                                if (IsItemTypeFiltered(p_objParams.SearchOptions, iTargetType))
                                    return false;

                                // The codes match the casts below: 2 appointment, 1 contact, 3
                                // distribution list, 6 task, 5 note and 13 journal. Code 4 and any
                                // other value do nothing and leave bSuccess false.
                                switch (iTargetType)
                                {
                                    case 2:
                                        // An exception while casting or processing the appointment
                                        // is caught here, so bSuccess keeps its earlier value of
                                        // false and the outer handler never sees it.
                                        try
                                        {
                                            // Each branch builds a new MailFoundParams instead of
                                            // reusing p_objParams, copying RaiseEvents, the
                                            // folder's ID and absolute path, and the item index
                                            // into MessageCount.
                                            p_objMailAttachPrms = new MailFoundParams();
                                            p_objMailAttachPrms.RaiseEvents = p_objParams.RaiseEvents;
                                            p_objMailAttachPrms.Appointment = (TORTEZA.SysMessagingItems.AppointmentItem)objItem;
                                            p_objMailAttachPrms.FolderId = objFolder.FolderID;
                                            p_objMailAttachPrms.FolderPath = objFolder.AbsolutePath;
                                            p_objMailAttachPrms.MessageCount = iAssociatedMessageID;
                                            p_objMailAttachPrms.SearchOptions = p_objParams.SearchOptions;

                                            // For appointments the result comes from
                                            // processCalendar, which gets the search options both
                                            // directly and on the params; the appointment is then
                                            // read back, so the caller gets whatever processing
                                            // left in the params.
                                            bSuccess = processCalendar(p_objParams.SearchOptions, p_objMailAttachPrms);
                                            p_objParams.Appointment = p_objMailAttachPrms.Appointment;
                                        }
                                        catch (System.Exception ex)
                                        {
                                        }
                                        finally
                                        {
                                            p_objMailAttachPrms = null;
                                        }
                                        break;

                                    case 1:
                                        p_objMailAttachPrms = new MailFoundParams();
                                        p_objMailAttachPrms.RaiseEvents = p_objParams.RaiseEvents;
                                        p_objMailAttachPrms.Contact = (TORTEZA.SysMessagingItems.ContactItem)objItem;
                                        p_objMailAttachPrms.FolderId = objFolder.FolderID;
                                        p_objMailAttachPrms.FolderPath = objFolder.AbsolutePath;
                                        p_objMailAttachPrms.MessageCount = iAssociatedMessageID;

                                        // Contacts go through the found event only, and bSuccess
                                        // is set to true whatever the event does; the params are
                                        // passed by ref, so the contact is read back from whatever
                                        // object the call leaves there.
                                        raiseContactFoundEvent(ref p_objMailAttachPrms);
                                        p_objParams.Contact = p_objMailAttachPrms.Contact;
                                        bSuccess = true;
                                        p_objMailAttachPrms = null;
                                        break;

                                    case 3:
                                        try
                                        {
                                            p_objMailAttachPrms = new MailFoundParams();
                                            p_objMailAttachPrms.RaiseEvents = p_objParams.RaiseEvents;
                                            p_objMailAttachPrms.DistList = (DistListItem)objItem;
                                            p_objMailAttachPrms.FolderId = objFolder.FolderID;
                                            p_objMailAttachPrms.FolderPath = objFolder.AbsolutePath;
                                            p_objMailAttachPrms.MessageCount = iAssociatedMessageID;
                                            p_objMailAttachPrms.SearchOptions = p_objParams.SearchOptions;

                                            // Distribution lists also carry the search options on
                                            // the params before the event is raised; an exception
                                            // in the cast or the event is caught locally and
                                            // leaves bSuccess false.
                                            raiseDistListFoundEvent(ref p_objMailAttachPrms);
                                            p_objParams.DistList = p_objMailAttachPrms.DistList;
                                            bSuccess = true;
                                            p_objMailAttachPrms = null;
                                        }
                                        catch (System.Exception ex)
                                        {
                                        }
                                        finally
                                        {
                                            p_objMailAttachPrms = null;
                                        }
                                        break;

                                    case 6:
                                        p_objMailAttachPrms = new MailFoundParams();
                                        p_objMailAttachPrms.RaiseEvents = p_objParams.RaiseEvents;
                                        p_objMailAttachPrms.Task = (TaskItem)objItem;
                                        p_objMailAttachPrms.FolderId = objFolder.FolderID;
                                        p_objMailAttachPrms.FolderPath = objFolder.AbsolutePath;
                                        p_objMailAttachPrms.MessageCount = iAssociatedMessageID;
                                        // Tasks, like appointments, take their success from a
                                        // process method instead of counting as found
                                        // unconditionally.
                                        bSuccess = processTask(p_objParams.SearchOptions, p_objMailAttachPrms);
                                        p_objParams.Task = p_objMailAttachPrms.Task;
                                        p_objMailAttachPrms = null;
                                        break;

                                    case 5:
                                        p_objMailAttachPrms = new MailFoundParams();
                                        p_objMailAttachPrms.RaiseEvents = p_objParams.RaiseEvents;
                                        p_objMailAttachPrms.Note = (TORTEZA.SysMessagingItems.NoteItem)objItem;
                                        p_objMailAttachPrms.FolderId = objFolder.FolderID;
                                        p_objMailAttachPrms.FolderPath = objFolder.AbsolutePath;
                                        p_objMailAttachPrms.MessageCount = iAssociatedMessageID;
                                        // Notes, and journals below, are raised through their
                                        // event and count as success once the cast has worked.
                                        raiseNoteFoundEvent(ref p_objMailAttachPrms);
                                        p_objParams.Note = p_objMailAttachPrms.Note;
                                        bSuccess = true;
                                        break;

                                    case 13:
                                        p_objMailAttachPrms = new MailFoundParams();
                                        p_objMailAttachPrms.RaiseEvents = p_objParams.RaiseEvents;
                                        p_objMailAttachPrms.Journal = (TORTEZA.SysMessagingItems.JournalItem)objItem;
                                        p_objMailAttachPrms.FolderId = objFolder.FolderID;
                                        p_objMailAttachPrms.FolderPath = objFolder.AbsolutePath;
                                        p_objMailAttachPrms.MessageCount = iAssociatedMessageID;
                                        raiseJournalFoundEvent(ref p_objMailAttachPrms);
                                        p_objParams.Journal = p_objMailAttachPrms.Journal;
                                        bSuccess = true;
                                        break;

                                    case 4:
                                        break;

                                } //end switch
                            }
                        } //end if else prm false
                    } //end outer if
                } //end close if
                else
                    bSuccess = false;
            }
            catch (Exception ex)
            {
                // Every failure inside the lookup ends here with bSuccess still false, including
                // bad casts and indexes that cannot be parsed.
                Logger.Fatal(CommonData.LOG_EXCEPTION_STR_FIRST + ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            finally
            {
                objFolderID = null;
                objMailboxID = null;
                strReaderID = null;
                strFolderID = null;
                strAssocName = null;
                p_objMailAttachPrms = null;
            }
            return bSuccess;
        }

        
        /// <summary>
        /// This method returns a unique folder id
        /// </summary>
        /// <param name="p_lObjectID">Object ID</param>
        /// <returns>Unique Folder id</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected string getGenericFolderID(long p_lObjectID)
        {
            // Makes an ID that is unique across reader instances by prefixing the object ID with
            // this instance's GUID and a hyphen, so object ID 8226 gives "<instance guid>-8226".
            // Returns null when the reader is not initialized.
            string strFolderID = null;

            const string strHyphen = "-";

            try
            {
                if (IsInitialized)
                {
                    strFolderID = m_objInstanceGuid.ToString() + strHyphen + p_lObjectID.ToString();
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return strFolderID;
        }
        
        /// <summary>
        /// Replaces the invalid file name characters in the given string, if present.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private string SanitizeFileName(string p_strMessageClass)
        {
            try
            {
                // Each character that Path.GetInvalidFileNameChars reports for the running
                // platform is replaced by an underscore, so "a/b" becomes "a_b"; null or empty
                // input returns null, not an empty string.
                char[] invalidPathChars = Path.GetInvalidFileNameChars();
                if (String.IsNullOrEmpty(p_strMessageClass))
                    return null;

                StringBuilder objSB = new StringBuilder(p_strMessageClass);
                foreach (char InvChr in invalidPathChars)
                {
                    // StringBuilder.Replace rewrites every occurrence of the character, so one
                    // call per invalid character is enough.
                    objSB = objSB.Replace(InvChr, '_');
                }
                return objSB.ToString();
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Sorts to namedproperty indices using a data table over the specified column
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void SortIndexTable(ref DataTable p_dTbl, string p_colToSortUpon)
        {
            // p_dTbl is passed by ref because sorting produces a new DataTable that replaces the
            // caller's; a null or empty table is left untouched.
            if (null == p_dTbl)
                return;
            if (p_dTbl.Rows.Count > 0)
            {
                DataView dv = p_dTbl.DefaultView;
                // The column name is used as a DataView sort expression, so it may also carry ASC
                // or DESC; an unknown column makes the setter throw, and with no catch here the
                // exception reaches the caller.
                dv.Sort = p_colToSortUpon;
                p_dTbl = dv.ToTable();
            }
        }

        /// <summary>
        /// Check whether the folder is a sub folder of Top of the PST
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal bool checkIfSubFolder(Folder f, out string strPath,Folder[] objFolder)
        {
            // Rebuilds a folder path by walking parent links and reports whether that path starts
            // with FOLDER_PATH_START. A folder whose AbsolutePath already starts with it is not
            // walked, leaves strPath empty and returns false.
            strPath = String.Empty;
            bool bReturn = false;
            try
            {
                if (!f.AbsolutePath.StartsWith(CommonData.FOLDER_PATH_START))
                {
                    System.Collections.ArrayList arrName = new System.Collections.ArrayList();
                    arrName.Add(f.Name);

                    Folder parentFolder = null;
                    f.GetParentFolder(out parentFolder);
                    // A folder with no parent, or one that is its own parent, is not walked, so
                    // strPath stays empty.
                    if (null != parentFolder && !(f.FolderID == parentFolder.FolderID))
                    {
                        do
                        {
                            // Parent links may not be set yet, so the folder array is linked on
                            // demand before the parent is requested.
                            if (f.parentFolder == null)
                                f.LinkSubFolders(ref objFolder);
                            if (f.GetParentFolder(out parentFolder))
                            {
                                // Names are collected from the leaf upward. The walk stops after
                                // adding the folder whose ID is 290, or when a parent cannot be
                                // obtained.
                                arrName.Add(parentFolder.Name);
                                f = parentFolder;
                            }
                            else
                            {
                                break;
                            }

                        } while (parentFolder.FolderID != 290);

                        if (arrName != null && arrName.Count > 0)
                        {
                            // Walking the list backwards puts the root first: collected names [C,
                            // B, A] join as A, separator, B, separator, C, with no separator after
                            // the last name.
                            for (int rCounter = arrName.Count - 1; rCounter >= 0; rCounter--)
                            {
                                strPath = strPath + (string)arrName[rCounter];
                                if (rCounter > 0)
                                    strPath = strPath + CommonData.FOLDER_NODE_SEP_STR;
                            }
                            arrName.Clear();
                            arrName = null;
                        }
                    }
                }
                // Only a non-empty rebuilt path with the expected start counts as a subfolder; an
                // exception during the walk is logged and returns false.
                if ((!String.IsNullOrEmpty(strPath)) && (strPath.StartsWith(CommonData.FOLDER_PATH_START)))
                    bReturn = true;
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return bReturn;
        }

        /// <summary>
        /// Get the character Set from Html body of the HTML message.
        /// </summary>
        /// <param name="p_strHtmlBody"></param>
        /// <returns>String defining the charSet</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected string getCharSet(string p_strHtmlBody)
        {
            // Returns the text between "charset=" and the next delimiter, or an empty string when
            // the body is null, has no charset, or nothing follows it.
            string strCharSet = string.Empty;

            const string strCharSetHTML = "charset=";
            
            try
            {
                if (null != p_strHtmlBody)
                {
                    // The match ignores case, and only the first occurrence in the body is used.
                    int iStart = p_strHtmlBody.IndexOf(strCharSetHTML, StringComparison.OrdinalIgnoreCase);

                    int iEnd = -1;
                    int iCount = 0;

                    if (iStart != -1)
                    {
                        iStart = iStart + strCharSetHTML.Length;
                        //pick everything till " or ; or >
                        iEnd = p_strHtmlBody.IndexOf(@"""", iStart + 1);

                        // Delimiters are tried in a fixed order: a double quote first, then a
                        // semicolon, then a closing angle bracket, each searched from one
                        // character past the value start. For <meta content="text/html;
                        // charset=utf-8"> the quote after utf-8 is found first, and the result is
                        // "utf-8".
                        if (iEnd == -1)
                            iEnd = p_strHtmlBody.IndexOf(";", iStart + 1);

                        if (iEnd == -1)
                            iEnd = p_strHtmlBody.IndexOf(">", iStart + 1);


                        // A delimiter that is not after the start leaves the count at zero, so no
                        // substring is taken.
                        if ((iEnd != -1) && (iEnd > iStart))
                            iCount = iEnd - iStart;

                        if (iCount > 0)
                            strCharSet = p_strHtmlBody.Substring(iStart, iCount);
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return strCharSet;
        }
        
        #endregion //end of protected functions

        /// <summary>
        /// Creates the reader manager for a mail store file, trying up to three detection paths in
        /// turn and returning the chosen reader through p_objReaderMgr.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal static bool CreateReader(string p_strPSTFilePath, out PSTReaderManager p_objReaderMgr, 
            bool p_bRecoverDeletedItems, string p_strReaderID, string p_strReaderName, TORTEZA.MailExaminerCommon.CreateParam CreateParam)
        {
            // bResult starts true, so success through either of the first two detection paths
            // returns true; only the node-based fallback or an exception can make it false.
            bool bResult = true;

            p_objReaderMgr = null;

            // A 32-bit reader is built first as a probe; its methods do the detection and produce
            // the reader returned through p_objReaderMgr.
            PSTReader32Bit pstReader = new PSTReader32Bit(p_strReaderName);


            try
            {
                pstReader.FilePath = p_strPSTFilePath;
                pstReader.fileSize = new FileInfo(p_strPSTFilePath).Length;
                // Demo mode is set on a static member here, so it applies to every reader manager
                // and not only to the one being created.
                IsDemoMode = CreateParam.m_IsDemoVersion;
                //First check with 32 Bit reader
                if (!(pstReader.CreateReader(ref p_objReaderMgr, p_bRecoverDeletedItems, p_strReaderID, p_strReaderName, CreateParam)))
                {
                    //Now check with other versions of PST reader
                    if (!(pstReader.DetectReaderVersion(ref p_objReaderMgr, p_bRecoverDeletedItems, p_strReaderID, p_strReaderName, CreateParam)))
                    {
                        // The fallback steps run in order, and each runs only if the one before
                        // succeeded: locate the objects marker, validate it, then build a reader
                        // from nodes.
                        if (bResult)
                            if (!pstReader.findObjectsMarker())
                                bResult = false;
                        if (bResult)
                            if (!pstReader.validateObjectMarker())
                                bResult = false;
                        if (bResult)
                            if (!pstReader.CreateReaderFromNodes(ref p_objReaderMgr, p_bRecoverDeletedItems, p_strReaderID, p_strReaderName))
                                bResult = false;

                        // A reader made on the fallback path is given the source path and file
                        // size here, since CreateReaderFromNodes receives neither.
                        if (p_objReaderMgr != null)
                        {
                            p_objReaderMgr.m_strSrcFilePath = p_strPSTFilePath;
                            p_objReaderMgr.FilePath = p_strPSTFilePath;
                            p_objReaderMgr.fileSize = new FileInfo(p_strPSTFilePath).Length;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and make the method return false; a missing file, for
                // example, throws when its length is read.
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Scans the file for a four-byte marker value, then reads a version number at a fixed
        /// offset after it to choose the concrete reader class. Returns true only when a known
        /// version is found.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool DetectReaderVersion(ref PSTReaderManager p_objPSTReaderMgr, bool p_bRecoverDeletedItems, String p_strReaderInstanceId, String p_strReaderInstanceName, TORTEZA.MailExaminerCommon.CreateParam CreateParam)
        {
            bool bResult = false;
            FileStream objFileStream = null;
            BinaryReader objBinaryReader = null;
            byte[] objBuffer = null;
            MemoryStream objMemStream = null;
            BinaryReader byteReaderFromBuffer = null;

            // The marker is compared as a little-endian 32-bit integer, as BinaryReader reads it.
            int FORMAT_MAJIC_VALUE = 1313096225;
            // The file is examined in chunks of 5 MiB (5,242,880 bytes).
            int BUFFER_LENGTH = 5 * 1024 * 1024;
            uint file_version = 0;
            bool bMajicVersionFlag = false;

            try
            {
                objFileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                objBinaryReader = new BinaryReader(objFileStream);
                objBuffer = objBinaryReader.ReadBytes(BUFFER_LENGTH);
                // The loop runs until a marker is found or the stream position passes the size
                // stored in fileSize.
                while (objFileStream.Position <= fileSize)
                {
                    objMemStream = new MemoryStream(objBuffer);
                    byteReaderFromBuffer = new BinaryReader(objMemStream);

                    // Each chunk is read as consecutive 4-byte integers from offset 0, so only
                    // markers at offsets that are multiples of four within the chunk can match.
                    for (int iMake4BytCount = 0; iMake4BytCount < ((objBuffer.Length / 4) - 1); iMake4BytCount++)
                    {
                        int ppp = byteReaderFromBuffer.ReadInt32();
                        if (FORMAT_MAJIC_VALUE == ppp)
                        {
                            //Calculate the format version
                            byteReaderFromBuffer.BaseStream.Position += 6;
                            // After the marker, six bytes are skipped and the next two form the
                            // version; with the marker at chunk offset 0, the version comes from
                            // bytes 10 and 11.
                            file_version = byteReaderFromBuffer.ReadUInt16();  // 14 for 32 bit 21 for 64 bit.
                            Logger.Debug("Version is :: Strange  :: " + file_version.ToString());
                            // Version pairs select the reader: 14 or 15 give the 32-bit reader, 21
                            // or 23 the 64-bit reader, and 35 or 36 the 2013 reader. Each receives
                            // this instance's BlockOffsets and FileSizes.
                            if ((14 == file_version) || (15 == file_version))
                            {
                                Logger.Debug("CorrectVersion is 14/15.So going to instantiate PSTReader32Bit.");
                                p_objPSTReaderMgr = new PSTReader32Bit(p_bRecoverDeletedItems, p_strReaderInstanceId, p_strReaderInstanceName, BlockOffsets, FileSizes);
                                bResult = true;
                            }
                            else if ((21 == file_version) || (23 == file_version))
                            {
                                Logger.Debug("CorrectVersion is 21/23.So going to instantiate PSTReader64Bit.");
                                p_objPSTReaderMgr = new PSTReader64Bit(p_bRecoverDeletedItems, p_strReaderInstanceId, p_strReaderInstanceName, BlockOffsets, FileSizes);
                                bResult = true;
                            }
                            else if (36 == file_version || 35 == file_version)
                            {
                                Logger.Debug("CorrectVersion is 36/35.So going to instantiate PSTReader2013.");
                                p_objPSTReaderMgr = new PSTReader2013(p_bRecoverDeletedItems, p_strReaderInstanceId, p_strReaderInstanceName, BlockOffsets, FileSizes);
                                bResult = true;
                            }
                            // The first marker ends the scan even when its version is unknown;
                            // bResult then stays false and p_objPSTReaderMgr is left unchanged.
                            bMajicVersionFlag = true;
                            break;
                        }
                    }
                    if (!(bMajicVersionFlag))
                    {
                        // Without a match, the stream position is moved and the next chunk is
                        // read; near the end of the file ReadBytes returns fewer bytes or none.
                        objFileStream.Position = objFileStream.Position + BUFFER_LENGTH;
                        objBuffer = null;
                        objBuffer = objBinaryReader.ReadBytes(BUFFER_LENGTH);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
                bResult = false;
            }
            finally
            {
                // Only the FileStream is disposed, which releases the file handle; the
                // BinaryReader wrapping it is just dereferenced.
                if (null != objBinaryReader)
                    objBinaryReader = null;
                if (null != objFileStream)
                {
                    objFileStream.Dispose();
                    objFileStream = null;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Method to return the data from the given list of block records
        /// </summary>
        /// <param name="p_arrBBTblockEntryRecord">Block records to read</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal bool ReadChunks(out byte[] p_bDataBytes, long p_lRecordPos, int p_iRecordSize, out long p_lLocalReadPosition, ArrayList p_arrBBTblockEntryRecord)
        {
            // Concatenates the blocks named by the records into p_bDataBytes, using each record's
            // Offset2 as the position and its Kind as the size.
            bool bBlockSuccess = false;
            byte[] bRBData = null;
            int iArrRBPostion = 0;
            p_lLocalReadPosition = 0;
            p_bDataBytes = null;
            foreach (ExtendedRecord objBBTblockEntryRecord in p_arrBBTblockEntryRecord)
            {
                // Each block is first tried as a compressed chunk, and its output is appended
                // after the bytes already gathered; blocks yielding 100 and 60 bytes produce a
                // 160-byte array, with the second copied at offset 100.
                if (ReadCompressedChunk(objBBTblockEntryRecord.Offset2, objBBTblockEntryRecord.Kind, out bRBData))
                {
                    if (p_bDataBytes == null || p_bDataBytes.Length == 0)
                        p_bDataBytes = new byte[bRBData.Length];
                    else
                        Array.Resize(ref p_bDataBytes, p_bDataBytes.Length + bRBData.Length);
                    Array.Copy(bRBData, 0, p_bDataBytes, iArrRBPostion, bRBData.Length);
                    iArrRBPostion = iArrRBPostion + (int)bRBData.Length;
                }
                else
                {
                    // If the compressed read fails, the buffer is resized to the record's Kind and
                    // ReadData replaces p_bDataBytes with that block's bytes; only this branch
                    // sets the return value to true.
                    Array.Resize(ref p_bDataBytes, (int)objBBTblockEntryRecord.Kind);
                    iArrRBPostion = iArrRBPostion + (int)objBBTblockEntryRecord.Kind;
                    if (ReadData(objBBTblockEntryRecord.Offset2, objBBTblockEntryRecord.Kind, out p_bDataBytes))
                        bBlockSuccess = true;
                }
            }

            return bBlockSuccess;
        }

        /// <summary>
        /// Reads p_iRecordSize bytes at p_lRecordPos into a new array, choosing the source by the
        /// file path's extension; an unrecognised extension returns false with RBData null.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal bool ReadRange(FileStream p_objFileStream, long p_lRecordPos, int p_iRecordSize, out byte[] RBData)
        {
            bool bBlockSuccess = false;
            RBData = null;
            try
            {
                if (FilePath.EndsWith(CommonData.PST_FILE_EXT, StringComparison.OrdinalIgnoreCase) ||
                    FilePath.EndsWith(CommonData.OST_FILE_EXT, StringComparison.OrdinalIgnoreCase) ||
                    FilePath.EndsWith(CommonData.PAB_FILE_EXT, StringComparison.OrdinalIgnoreCase))
                {
                    RBData = new byte[p_iRecordSize];
                    // SourceStream is shared, so positioning and reading happen under its lock;
                    // this stops another thread from moving the position between the two calls.
                    lock (SourceStream)
                    {
                        SourceStream.Position = p_lRecordPos;
                        // Any positive byte count counts as success, so a read cut short near the
                        // end of the stream still returns true, with the rest of the array left
                        // zero.
                        if (SourceStream.Read(RBData, 0, p_iRecordSize) > 0)
                        {
                            bBlockSuccess = true;
                        }
                    }
                }
                else if (FilePath.EndsWith(CommonData.DD_FILE_EXT, StringComparison.OrdinalIgnoreCase))
                {
                    // DD images go through ReadFromStream, which supplies RBData itself and sets
                    // the success flag by reference.
                    ReadFromStream(p_lRecordPos, ref p_iRecordSize, ref RBData, ref bBlockSuccess);
                }
                else if (FilePath.EndsWith(CommonData.E01_FILE_EXT, StringComparison.OrdinalIgnoreCase))
                {
                    // E01 images are read through ReadFromSegments, and its result becomes the
                    // return value.
                    bBlockSuccess = ReadFromSegments(p_lRecordPos, p_iRecordSize, out RBData);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);

                // On a network-name error, a new FileStream is opened and the read is retried by
                // calling this method again; any other exception returns false.
                if (IsNetworkNameError(ex))
                {
                    p_objFileStream = null;
                    p_objFileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    RBData = null;
                    bBlockSuccess = ReadRange(p_objFileStream, p_lRecordPos, p_iRecordSize, out RBData);
                }
            }
            return bBlockSuccess;
        }

        /// <summary>
        /// Works like ReadRange, but the caller's array is reused when it already has exactly
        /// p_iRecordSize bytes, so repeated reads of one size avoid new allocations.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal bool ReadRangeInto(FileStream p_objFileStream, long p_lRecordPos, int p_iRecordSize, ref byte[] RBData)
        {
            bool bBlockSuccess = false;
            try
            {
                if (FilePath.EndsWith(CommonData.PST_FILE_EXT, StringComparison.OrdinalIgnoreCase) ||
                    FilePath.EndsWith(CommonData.OST_FILE_EXT, StringComparison.OrdinalIgnoreCase) ||
                    FilePath.EndsWith(CommonData.PAB_FILE_EXT, StringComparison.OrdinalIgnoreCase))
                {
                    if ((null == RBData) || (RBData.Length != p_iRecordSize))
                        RBData = new byte[p_iRecordSize];

                    lock (SourceStream)
                    {
                        SourceStream.Position = p_lRecordPos;
                        if (SourceStream.Read(RBData, 0, p_iRecordSize) > 0)
                        {
                            bBlockSuccess = true;
                        }
                    }
                }
                else if (FilePath.EndsWith(CommonData.DD_FILE_EXT, StringComparison.OrdinalIgnoreCase))
                {
                    ReadFromStream(p_lRecordPos, ref p_iRecordSize, ref RBData, ref bBlockSuccess);
                }
                else if (FilePath.EndsWith(CommonData.E01_FILE_EXT, StringComparison.OrdinalIgnoreCase))
                {
                    // The segment read always supplies an array through its out parameter, which
                    // replaces the caller's buffer.
                    bBlockSuccess = ReadFromSegments(p_lRecordPos, p_iRecordSize, out RBData);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);

                // The retry after a network-name error goes through ReadRange, so RBData ends up
                // pointing at a newly allocated array.
                if (IsNetworkNameError(ex))
                {
                    p_objFileStream = null;
                    p_objFileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    RBData = null;
                    bBlockSuccess = ReadRange(p_objFileStream, p_lRecordPos, p_iRecordSize, out RBData);
                }
            }
            return bBlockSuccess;
        }


        /// <summary>
        /// Inflates a block only in the Unicode file format when the data is longer than two bytes
        /// and begins with 0x78 0x9c; any other input is returned unchanged.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal byte[] DecryptRawData(RecordBase oHNPage, byte[] p_bDataBytes)
        {
            if ((!string.IsNullOrEmpty(m_StrFileFormat)) &&
                m_StrFileFormat.Equals(CommonData.UNICODE_FILE_FORMAT) &&
                p_bDataBytes != null && p_bDataBytes.Length > 2 && p_bDataBytes[0] == 0x78 && p_bDataBytes[1] == 0x9c)
            {
                // The work buffer is the larger of the record's Kind and the data length,
                // zero-padded: Kind 8192 with 300 data bytes gives an 8192-byte buffer holding the
                // data at its start.
                int iSize = (int)oHNPage.Kind;
                if (iSize < p_bDataBytes.Length)
                    iSize = p_bDataBytes.Length;
                byte[] eData = new byte[iSize];
                Array.Copy(p_bDataBytes, eData, p_bDataBytes.Length);
                Decompress(eData, out p_bDataBytes);
                // If the output again begins with the same two bytes, it is inflated once more; at
                // most two passes are made.
                if (p_bDataBytes != null && p_bDataBytes.Length > 0 && p_bDataBytes[0] == 0x78 && p_bDataBytes[1] == 0x9c)
                    Decompress(p_bDataBytes, out p_bDataBytes);
            }
            return p_bDataBytes;
        }

        /// <summary>
        /// Works the same as DecryptRawData, except the buffer size is passed in directly instead
        /// of taken from a record.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal byte[] DecompressWithSize(int iSize, byte[] p_bDataBytes)
        {
            if ((!string.IsNullOrEmpty(m_StrFileFormat))  &&
                m_StrFileFormat.Equals(CommonData.UNICODE_FILE_FORMAT) &&
                p_bDataBytes != null && p_bDataBytes.Length > 2 && p_bDataBytes[0] == 0x78 && p_bDataBytes[1] == 0x9c)
            {
                if (iSize < p_bDataBytes.Length)
                    iSize = p_bDataBytes.Length;
                byte[] eData = new byte[iSize];
                Array.Copy(p_bDataBytes, eData, p_bDataBytes.Length);
                Decompress(eData, out p_bDataBytes);
                if (p_bDataBytes != null && p_bDataBytes.Length > 0 && p_bDataBytes[0] == 0x78 && p_bDataBytes[1] == 0x9c)
                    Decompress(p_bDataBytes, out p_bDataBytes);
            }
            return p_bDataBytes;
        }
       
        /// <summary>
        /// Reads p_iAllocate bytes at p_DataPos from a DD image and inflates the block when it
        /// starts with the marker the decompress helpers test for.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void ReadBlock(long p_DataPos, int p_iAllocate, ref byte[] RBData, ref bool p_bSuccess)
        {
            try
            {
                // pageLock serialises use of the shared DataStreamReader, which is created on
                // first use from the first entry of BlockOffsets.
                lock (pageLock)
                {
                    p_bSuccess = false;
                    long lDataReadSize = 0;
                    if (DataStreamReader == null)
                        DataStreamReader = new DDStreamReader(FilePath, BlockOffsets[0]);
                    ((DDStreamReader)DataStreamReader).Read(out RBData, p_DataPos, p_iAllocate);
                    // When the first read of a Unicode file shows the marker, AlignToBlock
                    // recomputes the size, the block is read again at that size, and the result is
                    // inflated.
                    if ((!string.IsNullOrEmpty(m_StrFileFormat)) && m_StrFileFormat.Equals(CommonData.UNICODE_FILE_FORMAT)
                        && RBData != null && RBData.Length > 2 && RBData[0] == 0x78 && RBData[1] == 0x9c)
                    {
                        //Check if we have compressible data
                        lDataReadSize = AlignToBlock(RBData.Length, 24, 0x200);
                        RBData = null;
                        ((DDStreamReader)DataStreamReader).Read(out RBData, p_DataPos, (int)lDataReadSize);
                        RBData = DecompressWithSize((int)lDataReadSize, RBData);
                    }
                    // The success flag is set only after all reads finish; an exception leaves it
                    // false and logs the position, the requested size and the first entry of
                    // FileSizes.
                    p_bSuccess = true;
                }
            }
            catch (Exception objEx)
            {
                Logger.Error(CommonData.AT_LOCATION_STR_FIRST + p_DataPos + ReadDDStreamReaderError1 + p_iAllocate + ReadDDStreamReaderError2 + FileSizes[0]);
                Logger.Error(objEx.Message);
                Logger.Error(objEx.StackTrace);
            }
            finally
            {

            }
        }
        
        /// <summary>
        /// To Read data for OST D.D
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ReadFromStream(long p_DataPos, ref int p_iAllocate, ref byte[] RBData, ref bool p_bSuccess)
        {
           
            try
            {
                // Reads a DD stream under pageLock with no decompression; p_iAllocate is passed by
                // reference but is not changed here.
                lock (pageLock)
                {
                    p_bSuccess = false;
                    if (DataStreamReader == null)
                        DataStreamReader = new DDStreamReader(FilePath, BlockOffsets[0]);                    
                    ((DDStreamReader)DataStreamReader).Read(out RBData, p_DataPos, p_iAllocate);
                    p_bSuccess = true;
                }
            }
            catch (Exception objEx)
            {
                Logger.Error(CommonData.AT_LOCATION_STR_FIRST + p_DataPos + ReadDDStreamReaderError1 + p_iAllocate + ReadDDStreamReaderError2 + FileSizes[0]);
                Logger.Error(objEx.Message);
                Logger.Error(objEx.StackTrace);
            }
            finally
            {

            }
        }

        /// <summary>
        /// Rounds the given size plus offset up to a multiple of 512 bytes
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal long AlignToSectorSize(long p_lDataReadSize, long p_lOffset)
        {
            // Returns 0 for a zero size; otherwise returns the size plus offset rounded up to the
            // next multiple of 512, and never less than 512.
            long lSize = 512;
            long s = 0;
            if (p_lDataReadSize != 0)
            {
                long totalSize = p_lDataReadSize + p_lOffset;
                if (totalSize <= lSize)
                    s = lSize;
                else
                {
                    // For size 700 and offset 24, the total is 724, the remainder 212, and the
                    // result 724 - 212 + 512 = 1024; a total of 1024 is returned as it is, and a
                    // total of 300 becomes 512.
                    long rm = totalSize % lSize;
                    if (rm == 0)
                        s = totalSize;
                    else
                        s = totalSize - rm + lSize;
                }
            }
            return s;
        }

    }


}

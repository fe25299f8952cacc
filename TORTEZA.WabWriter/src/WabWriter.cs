/*
 * Exports contact items into a single WAB address-book file through the WABLib COM component.
 * AddFolder must be called first. Its first successful call creates the destination folder if
 * needed and an empty, timestamped .wab file, and every later AddItem call writes to that file.
 * For each contact, AddItem opens the file, builds a display name and a unique e-mail address,
 * creates an entry, and copies the contact's fields in with SetValue. It then closes the file and
 * raises a success or failure event. Two per-instance counters number placeholder names and
 * e-mails across calls, and they are rolled back when the entry count shows nothing was added.
 */
#region NameSpaces Included
using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using System.Collections;
using WABLib;
using System.IO;
using System.Runtime.InteropServices;

#endregion //End Of Section

namespace TORTEZA.WabWriter
{
    #region Class WabWriter
    /// <summary>
    /// WabWriter class is responsible to create export WAB file
    /// </summary>
    internal class WabWriter : IWriter
    {
        /// <summary>
        /// Contains the UId of the WabWriter object
        /// </summary>
        private Guid m_guid = new Guid();

        /// <summary>
        /// Destination Folder Path
        /// </summary>
        private String m_DestinationFolderPath;

        /// <summary>
        /// Destination file path
        /// </summary>
        private String m_DestinationFilePath;

        /// <summary>
        /// Flag to signify AddFolder is called once.
        /// </summary>
        private Boolean m_FolderAdded = false;
        /// <summary>
        /// Per-instance counters for placeholder e-mail addresses and names. They start at zero and
        /// are pre-incremented, so the first placeholders end in 1, and they carry over between
        /// AddItem calls on the same writer.
        /// </summary>
        int Emailcounter;
        int NameCounter;
        #region Constructor

        /// <summary>
        /// Constructor for WabWriter class
        /// </summary>
        public WabWriter(String p_DestinationFolderPath)
        {
            //Creates a new GUID and store it in member variable
            m_guid = Guid.NewGuid();
            //Store the destination path in member variable
            m_DestinationFolderPath = p_DestinationFolderPath;
        }//End Of Constructor() [WabWriter Class]
        #endregion// End Of Constructor

        #region Events
        /// <summary>
        /// Event raised when Export Drive is full
        /// </summary>
        public event ExportDriveFull OnExportDriveFull;
        /// <summary>
        /// Event raised when Export Fails
        /// </summary>
        public event ExportFailure OnExportFailure;
        /// <summary>
        /// Event raised when Export Succeed
        /// </summary>
        public event ExportSuccess OnExportSuccess;
        public event ExportFileNameChanged onExportFileNameChanged;

        /// <summary>
        /// Kept for the interface; this writer does not stop on a full drive.
        /// </summary>
        public bool DiskFullContinue { get; set; }
        #endregion//End of Events section

        #region Functions Supported By WabWriter

        #region AddFolder
        /// <summary>
        /// Add Folder to destination export location
        /// </summary>
        /// <param name="p_objFolder">Class containing Folder related information</param>
        /// <returns>returns true on success false otherwise</returns>
        public bool AddFolder(Folder p_objFolder)
        {
            try
            {

                // Only the first successful call creates the output file. Later calls, for any
                // folder, return without touching disk, so contacts from every folder land in the
                // one file.
                if (!m_FolderAdded)
                {
                    // CreateDirectory also creates any missing parent directories of the
                    // destination path.
                    if (!Directory.Exists(m_DestinationFolderPath))
                    {
                        Directory.CreateDirectory(m_DestinationFolderPath);
                    }
                    try
                    {
                        string date = "";
                        // The hh field is 12-hour with no AM/PM marker, so a morning run and an
                        // afternoon run can produce the same name; the existence check below
                        // handles that. Replacing the space gives names of the form
                        // OutlookContacts-dd-MM-yyyy-hh-mm-ss.wab.
                        date += DateTime.Now.ToString("dd-MM-yyyy hh-mm-ss");
                        date = date.Replace(" ", "-");

                        m_DestinationFilePath = m_DestinationFolderPath + "\\OutlookContacts-" + date + ".wab";
                        if (File.Exists(m_DestinationFilePath))
                        {
                            int count = 1;
                            // count++ tests the current number and then advances it, so the loop
                            // exits one past the first free suffix and the decrement below steps
                            // back. Example: the base name and (1) exist and (2) is free. The loop
                            // checks (1), with count going to 2, then (2), with count going to 3,
                            // and exits; --count gives (2).
                            while (File.Exists(m_DestinationFolderPath + "\\OutlookContacts-" +
                                                  date + "(" + count++ + ").wab"))
                            {
                            }


                            m_DestinationFilePath = m_DestinationFolderPath + "\\OutlookContacts-" + date + "(" + (--count) + ").wab";
                        }
                        // File.Create leaves a zero-length file. The stream is closed at once, so
                        // this process holds no handle on it when WABLib later opens the file by
                        // path.
                        FileStream FileStrem = File.Create(m_DestinationFilePath);
                        if (FileStrem != null)
                        {
                            FileStrem.Close();
                        }
                        FileStrem = null;
                        // Set only after the file exists. If any step above throws, the flag stays
                        // false and the next AddFolder call tries again with a fresh timestamp.
                        m_FolderAdded = true;
                    }
                    catch (Exception exp)
                    {
                        // Failures here are only logged; the method's return value does not change
                        // because of them.
                        MessageClass.ObjLogger.Error("WabWriter->AddFolder :: " + exp.Message);
                        MessageClass.ObjLogger.Error("WabWriter->AddFolder :: " + exp.StackTrace);
                    }
                }
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("WabWriter->AddFolder :: " + exp.Message);
                MessageClass.ObjLogger.Error("WabWriter->AddFolder :: " + exp.StackTrace);
            }
            return true;
        }//End Of AddFolder()

        #endregion//End Of AddFolder

        #region AddFolderItems
        /// <summary>
        /// Add folder items to destination export location
        /// </summary>
        /// <param name="p_objFolder">Class containing Folder related information</param>
        /// <param name="p_objParams">Class containing item related information</param>
        /// <returns>returns true on success false otherwise</returns>
        public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotImplementedException();
        }//End Of AddFolderItems()

        /// <summary>
        /// Add folder items to destination export location
        /// </summary>
        /// <param name="p_objFolder">Class containing Folder related information</param>
        /// <param name="p_objItems">Class containing item related information</param>
        /// <returns>returns true on success false otherwise</returns>
        public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            throw new NotImplementedException();
        }//End Of AddFolderItems()

        #endregion//End Of AddFolderItems

        #region AddItem
        /// <summary>
        /// Exports a contact item into the WAB file
        /// </summary>
        /// <param name="p_objFolder"></param>
        /// <param name="p_objParams"></param>
        /// <returns></returns>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            // A new COM object is created on every call and opens the file by path, so no WAB
            // object is kept between calls.
            WABLib.wjwabClass wabObj = null;
            bool isSuccess = false;
           
            try
            {
                // Non-contact items are passed over: isSuccess stays false, and because the event
                // block at the end tests the same type, no event is raised for them.
                if (p_objParams.objGenericMsgItem is ContactItem)
                {
                    wabObj = new WABLib.wjwabClass();
                    // m_DestinationFilePath is set only by AddFolder, so AddFolder must have run
                    // before any AddItem. A return of 0 from Open is treated as failure: the path
                    // and FileAs are logged, and a failure event follows.
                    if (wabObj.Open(m_DestinationFilePath) == 0)
                    {MessageClass.ObjLogger.Error(m_DestinationFilePath);
                        MessageClass.ObjLogger.Error("File Openning Fail." + ((ContactItem)p_objParams.objGenericMsgItem).FileAs);
                        isSuccess = false;
                    }
                    else
                    {
                        // Entry count before this contact is added. It bounds the CreateNew
                        // retries, and comparing it with the count at the end shows whether an
                        // entry was really created.
                        short oldcount = wabObj.GetCount();
                        ContactItem contactitem = p_objParams.objGenericMsgItem as ContactItem;
                        string Displayname = "";

                        // Non-empty name parts are joined with single spaces. First F and Last L
                        // give "F L"; with no first name, Last L alone gives " L" with a leading
                        // space.
                        if (!string.IsNullOrEmpty(contactitem.FirstName))
                            Displayname += contactitem.FirstName;
                        if (!string.IsNullOrEmpty(contactitem.MiddleName))
                            Displayname += " " + contactitem.MiddleName;
                        if (!string.IsNullOrEmpty(contactitem.LastName))
                            Displayname += " " + contactitem.LastName;
                        // FileAs is the fallback only when all three name parts are empty.
                        if (Displayname == "")
                        {
                            Displayname = contactitem.FileAs;
                        }
                        // Only a null address is replaced, not an empty one. The placeholder, such
                        // as UnknownE-mail1 for the first such contact on this writer, is written
                        // back into the caller's ContactItem.
                        if (contactitem.Email1Address == null)
                        {
                            contactitem.Email1Address = "UnknownE-mail" + (++Emailcounter);
                        }
                        // If FileAs was empty too, a numbered placeholder such as UnknownName1 is
                        // used.
                        if (Displayname == "")
                        {
                            Displayname = "UnknownName" + (++NameCounter);
                        }
                        // The duplicate e-mail check runs only when the book already has entries.
                        // A return of 1 from SelectByEmail is taken to mean the address is already
                        // present.
                        if (wabObj.GetCount() > 0)
                        {
                            wabObj.SelectByEmail(contactitem.Email1Address.ToString());
                            if (wabObj.SelectByEmail(contactitem.Email1Address.ToString()) == 1)
                            {
                                
                                int count = 0;
                                // ++count tries (1) first and stops at the first suffix not found.
                                // For example, if x@y and x@y(1) are present and x@y(2) is free,
                                // the result is x@y(2). The suffixed address replaces
                                // Email1Address on the caller's ContactItem.
                                while (wabObj.SelectByEmail(contactitem.Email1Address.ToString() + "(" + ++count + ")") == 1)
                                {
                                }
                                contactitem.Email1Address = contactitem.Email1Address.ToString() + "(" + count + ")";
                            }
                        }


                        try
                        {
                            // If CreateNew returns 0, the name gets a growing "(n)" suffix until
                            // creation succeeds. At most one more suffix than existing entries is tried.
                            if (wabObj.CreateNew(Displayname, contactitem.Email1Address.ToString()) == 0)
                            {
                                int counter = 0;
                                // With oldcount 2, counter 0 tries (1), counter 1 tries (2) and
                                // counter 2 tries (3). Counter 3 then fails the bound, so at most
                                // three suffixed names are tried.
                                while (counter <= oldcount && wabObj.CreateNew(Displayname + "(" + ++counter + ")", contactitem.Email1Address.ToString()) == 0)
                                {
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        // isSuccess becomes true here whether CreateNew succeeded, returned 0
                        // every time or threw, since that exception is discarded above. From here
                        // the method returns true, because exceptions while setting properties are
                        // caught by the inner handler and only logged.
                        isSuccess = true;
                        try
                        {
                            // Each text field is written only when non-empty, so an empty source
                            // field leaves its key unset. Keys are WABLib property names and do
                            // not always match the source field: LastName goes to Surname,
                            // JobTitle to Title and Title to Initial.
                            if (!string.IsNullOrEmpty(contactitem.FirstName))
                                wabObj.SetValue("FirstName", contactitem.FirstName.ToString());
                            if (!string.IsNullOrEmpty(contactitem.MiddleName))
                                wabObj.SetValue("MiddleName", contactitem.MiddleName.ToString());
                            if (!string.IsNullOrEmpty(contactitem.LastName))
                                wabObj.SetValue("Surname", contactitem.LastName.ToString());
                            if (!string.IsNullOrEmpty(contactitem.NickName))
                                wabObj.SetValue("NickName", contactitem.NickName.ToString());
                            // DisplayName here comes from FileAs, not from the Displayname built
                            // above that named the entry in CreateNew.
                            if (!string.IsNullOrEmpty(contactitem.FileAs))
                                wabObj.SetValue("DisplayName", contactitem.FileAs.ToString());
                            if (!string.IsNullOrEmpty(contactitem.CompanyName))
                                wabObj.SetValue("CompanyName", contactitem.CompanyName.ToString());
                            if (!string.IsNullOrEmpty(contactitem.Title))
                                wabObj.SetValue("Initial", contactitem.Title.ToString());
                            if (!string.IsNullOrEmpty(contactitem.Spouse))
                                wabObj.SetValue("Spouse", contactitem.Spouse.ToString());
                            if (!string.IsNullOrEmpty(contactitem.JobTitle))
                                wabObj.SetValue("Title", contactitem.JobTitle.ToString());
                            // Gender, IsDeleted and AlternateRecipientAllowed are written as their
                            // ToString text with no emptiness check.
                            wabObj.SetValue("Gender", contactitem.Gender.ToString());
                            if (!string.IsNullOrEmpty(contactitem.Department))
                                wabObj.SetValue("Department", contactitem.Department.ToString());
                            if (!string.IsNullOrEmpty(contactitem.HomeTelephoneNumber))
                                wabObj.SetValue("HomePhone", contactitem.HomeTelephoneNumber.ToString());
                            if (!string.IsNullOrEmpty(contactitem.HomeFaxNumber))
                                wabObj.SetValue("HomeFax", contactitem.HomeFaxNumber.ToString());
                            if (!string.IsNullOrEmpty(contactitem.BusinessTelephoneNumber))
                                wabObj.SetValue("BusinessPhone", contactitem.BusinessTelephoneNumber.ToString());
                            if (!string.IsNullOrEmpty(contactitem.BusinessFaxNumber))
                                wabObj.SetValue("BusinessFax", contactitem.BusinessFaxNumber.ToString());
                            if (!string.IsNullOrEmpty(contactitem.MobileTelephoneNumber))
                                wabObj.SetValue("CellPhone", contactitem.MobileTelephoneNumber.ToString());
                            if (!string.IsNullOrEmpty(contactitem.PagerNumber))
                                wabObj.SetValue("Pager", contactitem.PagerNumber.ToString());
                            if (!string.IsNullOrEmpty(contactitem.HomeAddress))
                                wabObj.SetValue("HomeAddress", contactitem.HomeAddress.ToString());
                            if (!string.IsNullOrEmpty(contactitem.HomeAddressCity))
                                wabObj.SetValue("HomeCity", contactitem.HomeAddressCity.ToString());
                            if (!string.IsNullOrEmpty(contactitem.HomeAddressState))
                                wabObj.SetValue("HomeState", contactitem.HomeAddressState.ToString());
                            if (!string.IsNullOrEmpty(contactitem.HomeAddressCountry))
                                wabObj.SetValue("HomeCountry", contactitem.HomeAddressCountry.ToString());
                            if (!string.IsNullOrEmpty(contactitem.HomeAddressPostalCode))
                                wabObj.SetValue("HomePostal", contactitem.HomeAddressPostalCode.ToString());
                            if (!string.IsNullOrEmpty(contactitem.BusinessAddress))
                                wabObj.SetValue("BusinessAddress", contactitem.BusinessAddress.ToString());
                            if (!string.IsNullOrEmpty(contactitem.BusinessAddressCity))
                                wabObj.SetValue("BusinessCity", contactitem.BusinessAddressCity.ToString());
                            if (!string.IsNullOrEmpty(contactitem.BusinessAddressCity))
                                wabObj.SetValue("BusinessCity", contactitem.BusinessAddressCity.ToString());
                            if (!string.IsNullOrEmpty(contactitem.BusinessAddressState))
                                wabObj.SetValue("BusinessState", contactitem.BusinessAddressState.ToString());
                            if (!string.IsNullOrEmpty(contactitem.BusinessAddressCountry))
                                wabObj.SetValue("BusinessCountry", contactitem.BusinessAddressCountry.ToString());
                            if (!string.IsNullOrEmpty(contactitem.BusinessAddressPostalCode))
                                wabObj.SetValue("BusinessPostal", contactitem.BusinessAddressPostalCode.ToString());
                            if (!string.IsNullOrEmpty(contactitem.OfficeLocation))
                                wabObj.SetValue("OfficeLocation", contactitem.OfficeLocation.ToString());
                            // By now Email1Address may be a placeholder or carry a (n) suffix from
                            // the duplicate check, and that form is what gets stored.
                            if (!string.IsNullOrEmpty(contactitem.Email1Address))
                                wabObj.SetValue("Email1Address", contactitem.Email1Address.ToString());
                            // Several source fields go to the same key ("EmailAddress" and,
                            // below, "Comment"). When more than one is set,
                            // the last write decides what is stored.
                            if (!string.IsNullOrEmpty(contactitem.Email2Address))
                                wabObj.SetValue("EmailAddress", contactitem.Email2Address.ToString());
                            if (!string.IsNullOrEmpty(contactitem.Email3Address))
                                wabObj.SetValue("EmailAddress", contactitem.Email3Address.ToString());
                            if (!string.IsNullOrEmpty(contactitem.Fax1EmailAddress))
                                wabObj.SetValue("EmailAddress", contactitem.Fax1EmailAddress.ToString());
                            if (!string.IsNullOrEmpty(contactitem.Fax2EmailAddress))
                                wabObj.SetValue("EmailAddress", contactitem.Fax2EmailAddress.ToString());
                            if (!string.IsNullOrEmpty(contactitem.Fax3EmailAddress))
                                wabObj.SetValue("EmailAddress", contactitem.Fax3EmailAddress.ToString());
                            if (!string.IsNullOrEmpty(contactitem.WebPage))
                                wabObj.SetValue("WebPage", contactitem.WebPage.ToString());
                            if (!string.IsNullOrEmpty(contactitem.PersonalHomePage))
                                wabObj.SetValue("PersonalPage", contactitem.PersonalHomePage.ToString());
                            if (!string.IsNullOrEmpty(contactitem.BusinessHomePage))
                                wabObj.SetValue("CompanyURL", contactitem.BusinessHomePage.ToString());
                            if (!string.IsNullOrEmpty(contactitem.EntryID))
                                wabObj.SetValue("EntryID", contactitem.EntryID.ToString());
                           
                            if (!string.IsNullOrEmpty(contactitem.HTMLBody))
                                wabObj.SetValue("Comment", contactitem.HTMLBody.ToString());
                            wabObj.SetValue("IsDeleted", contactitem.IsDeleted.ToString());
                            if (!string.IsNullOrEmpty(contactitem.Companies))
                                wabObj.SetValue("Companies", contactitem.Companies.ToString());
                            if (!string.IsNullOrEmpty(contactitem.OrganizationalIDNumber))
                                wabObj.SetValue("OrganizationalIDNumber", contactitem.OrganizationalIDNumber.ToString());
                            if (!string.IsNullOrEmpty(contactitem.NetMeetingAlias))
                                wabObj.SetValue("NetMeetingAlias", contactitem.NetMeetingAlias.ToString());
                            if (!string.IsNullOrEmpty(contactitem.NetMeetingServer))
                                wabObj.SetValue("NetMeetingServer", contactitem.NetMeetingServer.ToString());
                            if (!string.IsNullOrEmpty(contactitem.ReceivedByEntryID))
                                wabObj.SetValue("ReceivedByEntryID", contactitem.ReceivedByEntryID.ToString());
                            if (!string.IsNullOrEmpty(contactitem.ReferredBy))
                                wabObj.SetValue("ReferredBy", contactitem.ReferredBy.ToString());
                            if (!string.IsNullOrEmpty(contactitem.ReplyRecipientNames))
                                wabObj.SetValue("ReplyRecipientNames", contactitem.ReplyRecipientNames.ToString());
                            // Written after HTMLBody, so when both bodies are set, Comment keeps
                            // the RTF text.
                            if (!string.IsNullOrEmpty(contactitem.RTFBody))
                                wabObj.SetValue("Comment", contactitem.RTFBody.ToString());
                            if (!string.IsNullOrEmpty(contactitem.SenderEmailType))
                                wabObj.SetValue("SenderEmailType", contactitem.SenderEmailType.ToString());
                            if (!string.IsNullOrEmpty(contactitem.SenderEntryID))
                                wabObj.SetValue("SenderEntryID", contactitem.SenderEntryID.ToString());
                            if (!string.IsNullOrEmpty(contactitem.SenderName))
                                wabObj.SetValue("SenderName", contactitem.SenderName.ToString());
                            if (!string.IsNullOrEmpty(contactitem.SentOnBehalfOfEmailAddress))
                                wabObj.SetValue("SentOnBehalfOfEmailAddress", contactitem.SentOnBehalfOfEmailAddress.ToString());
                            if (!string.IsNullOrEmpty(contactitem.SentOnBehalfOfEmailType))
                                wabObj.SetValue("SentOnBehalfOfEmailType", contactitem.SentOnBehalfOfEmailType.ToString());
                            if (!string.IsNullOrEmpty(contactitem.SentOnBehalfOfEntryID))
                                wabObj.SetValue("SentOnBehalfOfEntryID", contactitem.SentOnBehalfOfEntryID.ToString());
                            if (!string.IsNullOrEmpty(contactitem.SentOnBehalfOfName))
                                wabObj.SetValue("SentOnBehalfOfName", contactitem.SentOnBehalfOfName.ToString());
                            if (!string.IsNullOrEmpty(contactitem.UserCertificate))
                                wabObj.SetValue("UserCertificate", contactitem.UserCertificate.ToString());
                            if (!string.IsNullOrEmpty(contactitem.UserDefined))
                                wabObj.SetValue("UserDefined", contactitem.UserDefined.ToString());
                            wabObj.SetValue("AlternateRecipientAllowed", contactitem.AlternateRecipientAllowed.ToString());
                            if (!string.IsNullOrEmpty(contactitem.CustomerID))
                                wabObj.SetValue("CustomerID", contactitem.CustomerID.ToString());
                            if (!string.IsNullOrEmpty(contactitem.Contacts))
                                wabObj.SetValue("Contacts", contactitem.Contacts.ToString());
                            if (!string.IsNullOrEmpty(contactitem.Language))
                                wabObj.SetValue("Language", contactitem.Language.ToString());
                            // Each user property is stored as its ToString text under a one-based
                            // key, so three entries become user1, user2 and user3.
                            if (contactitem.UserProperties != null)
                            {
                                ArrayList userpro = contactitem.UserProperties;
                                for (int i = 0; i < userpro.Count; i++)
                                {
                                    wabObj.SetValue("user" + (i + 1), userpro[i].ToString());
                                }
                            }
                            // Both dates are written as two-digit day, two-digit month and
                            // four-digit year, separated by colons.
                            wabObj.SetValue("Birthday", contactitem.Birthday.ToString("dd:MM:yyyy"));
                            wabObj.SetValue("Anniversary", contactitem.Anniversary.ToString("dd:MM:yyyy"));

                            short newcount = wabObj.GetCount();
                            // An unchanged count means no entry was added, so any placeholder
                            // numbers used for this contact are handed back and the next contact
                            // reuses the same UnknownE-mailN or UnknownNameN. The e-mail test
                            // reads the same ContactItem that was updated above.
                            if (oldcount == newcount)
                            {
                                if (((ContactItem)p_objParams.objGenericMsgItem).Email1Address.StartsWith("UnknownE-mail"))
                                {
                                    Emailcounter--;
                                }
                                if (Displayname.StartsWith("UnknownName"))
                                {
                                    NameCounter--;
                                }
                            }
                            // Close, followed by ReleaseComObject, drops the runtime wrapper's
                            // reference to the COM object without waiting for garbage collection.
                            // Both sit inside the inner try, so they run only when every SetValue
                            // call above returned normally.
                            wabObj.Close();
                            if (wabObj != null)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(wabObj);
                                wabObj = null;
                            }

                        }
                        catch (Exception exp)
                        {
                            // A failure while setting properties is logged but leaves isSuccess
                            // true, so a success event is still raised for the contact.
                            MessageClass.ObjLogger.Error("WabWriter->AddItem :: set properties" + exp.Message);
                        }
                    }
                }
                else
                {
                    isSuccess = false;
                }
            }
            catch (Exception exp)
            {
                // Errors outside the inner handlers, such as a null p_objParams or an exception
                // from Open, are logged here and leave isSuccess false.
                MessageClass.ObjLogger.Error("WabWriter->AddItem :: " + exp.Message);
                MessageClass.ObjLogger.Error("WabWriter->AddItem :: " + exp.StackTrace);
            }

            // Each contact's outcome is reported, as the other writers report their items.
            if (p_objParams?.objGenericMsgItem is ContactItem)
            {
                // SavedFilePath is the same shared file for every contact this writer exports.
                ItemInfo objInfo = new ItemInfo { Subject = p_objParams.objGenericMsgItem.Subject, Type = ItemType.Contact, SavedFilePath = m_DestinationFilePath };
                if (isSuccess)
                    RaiseOnExportSuccess(objInfo);
                else
                    RaiseOnExportFailure(objInfo);
            }
            return isSuccess;
        }

        #endregion//End Of AddItem

        #region GetWriterID
        /// <summary>
        /// Returns the Unique Id of the Writer
        /// </summary>
        /// <returns></returns>
        public Guid GetWriterID()
        {
            // The value is fixed for the life of the instance: the constructor replaces the empty
            // initial GUID with a new random one.
            return m_guid;
        }//End Of GetWriterID()

        #endregion//End Of GetWriterID()

        #region RaiseOnExportDriveFull
        /// <summary>
        /// Method Invoked When OnExportDriveFull Event is raised
        /// </summary>
        public void RaiseOnExportDriveFull()
        {
            // The null check skips raising the event when no handler is subscribed; the other
            // Raise methods follow the same pattern.
            if (OnExportDriveFull != null)
                OnExportDriveFull();
        }//End Of RaiseOnExportDriveFull()

        #endregion//End Of RaiseOnExportDriveFull

        #region RaiseOnExportFailure
        /// <summary>
        /// Method invoked when OnExportFailure Event is raised
        /// </summary>
        /// <param name="p_Info"></param>
        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
                OnExportFailure(p_Info);
        }//End Of RaiseOnExportFailure()

        #endregion//End Of RaiseOnExportFailure

        #region RaiseOnExportSuccess
        /// <summary>
        /// Method Invoked when OnExportSuccess Event is raised
        /// </summary>
        /// <param name="p_Info"></param>
        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
                OnExportSuccess(p_Info);
        }//End Of RaiseOnExportSuccess()

        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            // Raises onExportFileNameChanged with the given file info whenever a caller invokes
            // it.
            if (onExportFileNameChanged != null)
                onExportFileNameChanged(p_objEptFileInfo);
        }

        #endregion//End Of RaiseOnExportSuccess

        #region Release
        /// <summary>
        /// release objects
        /// </summary>
        public void Release()
        {

        }//End Of Release()

        #endregion//End Of Release

        #endregion//End Of Functions section

    }//End Of class WabWriter
    #endregion //End Of Class WabWriter

}//End Of namespace TORTEZA.WabWriter

/*
 * Exports messaging items as text files under a destination folder and reports each outcome
 * through events. AddFolder rebuilds a source folder path beneath the destination one level at a
 * time, calling CreateFolder for each level. AddItem picks a type-specific text writer from the
 * item's runtime type name and saves through it, then builds an ItemInfo and raises either a
 * success or a failure event. All item writers created by one instance share a single Helper, and
 * while a save runs their drive-full and file-name-changed notifications are relayed to this
 * writer's own events. The DiskFullContinue flag supplies the stop argument for each save and
 * decides whether a failed save is tried a second time.
 */
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using log4net;
using System;
using System.IO;

namespace TxtWriter
{
    /// <summary>
    /// Instances come from TxtWriterFactory.CreateInstance; AddFolder and AddItem catch and log
    /// their own exceptions, so callers learn of failure through return values and events rather
    /// than thrown exceptions.
    /// </summary>
    class TxtWriter : IWriter
    {
        //Logger for this writer
        internal static ILog m_objLogger = LogManager.GetLogger(CLASS_NAME);

        #region Constructor

        /// <summary>
        /// Parametrized Constructor - 
        /// Creates new instance with given creation parameters
        /// </summary>
        /// <param name="p_ObjCreateParam">
        /// This object holds the destination path for the export
        /// </param>                        
        public TxtWriter(CreateWriterParams p_ObjCreateParam)
        {
            // Reads the log4net configuration from the application config file on every
            // construction, before this instance logs anything.
            log4net.Config.XmlConfigurator.Configure();
            // A fresh GUID for each instance; GetWriterID returns it, so the caller can tell
            // writers apart.
            m_WriterId = System.Guid.NewGuid();
            m_objCreateParam = p_ObjCreateParam;
            // A null create-params object throws here; TxtWriterFactory catches that exception and
            // returns null instead of a writer.
            m_DestinationFolderPath = p_ObjCreateParam.p_strPath;

            // This one Helper is passed to every item writer that AddItem creates, and AddFolder
            // also uses it to clean folder names.
            m_objHelper = new Helper();
        }

        #endregion

        #region Private variables
                
        public const string CLASS_NAME = "TxtWriter";
        private Guid m_WriterId;
        /// <summary>
        /// Root under which AddFolder builds folder levels; it is public, so it can be changed
        /// after construction.
        /// </summary>
        public string m_DestinationFolderPath;
        Helper m_objHelper;        
        internal CreateWriterParams m_objCreateParam;
        /// <summary>
        /// Backing field for DiskFullContinue; it starts false, and while it is false AddItem tries
        /// a failed save a second time.
        /// </summary>
        public bool m_blDiskFullContinue;

        #endregion

        #region Public Events for Writer

        /// <summary>
        /// Raised through the private relay handlers while an item writer is saving; each Raise
        /// method checks for subscribers and does nothing when there are none.
        /// </summary>
        public event TORTEZA.Writer.ExportDriveFull OnExportDriveFull;
        public event TORTEZA.Writer.ExportFailure OnExportFailure;
        public event TORTEZA.Writer.ExportSuccess OnExportSuccess;
        public event TORTEZA.Writer.ExportFileNameChanged onExportFileNameChanged;


        #endregion

        #region Methods

        /// <summary>
        /// This Method creates the folder hierarchy of the given folder in the destination folder.
        /// </summary>
        /// <param name="p_objFolder">
        /// accepts Folder object
        /// </param>   
        /// <returns>
        /// Returns false if the folder could not be created
        /// </returns>
        public bool AddFolder(TORTEZA.SysMessagingItems.Folder p_objFolder)
        {            
            string METHOD_NAME = "AddFolder";
            bool blnFolderCreated = false;
            string[] folders = null;
            string sPath = null;

            try
            {
                // A null folder is logged and reported as false without touching the disk.
                if (null == p_objFolder)
                {
                    Message.m_objLogger.Error("TxtWriter->" + METHOD_NAME + " :: " + Message.Folder_Object_Is_Null);
                    return blnFolderCreated;
                }

                try
                {
                    // A null or empty folder path is also logged and reported as false.
                    if (!string.IsNullOrEmpty(p_objFolder.m_folderPath))
                    {
                        // Leading and trailing backslashes are dropped so the split yields no
                        // empty first or last level; "\Inbox\Sub\" becomes "Inbox\Sub" and then
                        // the levels Inbox and Sub.
                        sPath = p_objFolder.m_folderPath.Trim('\\');

                        //n-lvl folders
                        folders = sPath.Split('\\');
                        string p_FullFolderPath = m_DestinationFolderPath;
                        // A trailing backslash is removed because CreateFolder inserts its own
                        // separator; with destination "D:\Export\" this gives "D:\Export", so the
                        // levels above produce D:\Export\Inbox and then D:\Export\Inbox\Sub.
                        p_FullFolderPath = p_FullFolderPath.TrimEnd('\\');

                        // The segment count comes from the untrimmed destination: a value with no
                        // backslash at all, such as "D:", has one segment and gets a separator
                        // appended, while "D:\" splits into two segments and gets none.
                        string[] pathSegments = m_DestinationFolderPath.Split('\\');
                        //checking for root
                        if (pathSegments.Length == 1)
                            p_FullFolderPath = p_FullFolderPath + Path.DirectorySeparatorChar;

                        // Each pass appends one cleaned level to the path returned by the previous
                        // pass, so every level is created inside its parent; blnFolderCreated ends
                        // up holding the result for the last level that CreateFolder handled.
                        for (int i = 0; i < folders.Length; i ++ )
                        {
                            try
                            {
                                // Each level name goes through the Helper's
                                // RemoveInvalidCharsFromFileName before it is joined onto the
                                // path.
                                string FolderNameWithoutInvalidChars = m_objHelper.RemoveInvalidCharsFromFileName(folders[i]);
                                // If a level fails, CreateFolder returns null and the later levels
                                // are skipped.
                                p_FullFolderPath = CreateFolder(p_FullFolderPath, FolderNameWithoutInvalidChars, out blnFolderCreated);
                                if (null == p_FullFolderPath)
                                    break;
                            }
                            catch (Exception ex)
                            {
                                // An exception at one level is logged and the loop moves on to the
                                // next level, building on the path as it stood before the failing
                                // level.
                                Message.m_objLogger.Error("TxtWriter->" + METHOD_NAME + " :: " + Message.ErrMsg_FolderCreation_Failed);
                            }
                        }
                    }
                    else
                    {
                        Message.m_objLogger.Error("TxtWriter->" + METHOD_NAME + " :: " + Message.ErrMsg_FolderPath_Is_Null);
                        return blnFolderCreated;
                    }
                }
                catch (Exception ex)
                {
                    // Errors outside the per-level loop end up here and leave blnFolderCreated at
                    // whatever the last completed level set.
                    Message.m_objLogger.Error("TxtWriter->" + METHOD_NAME + " :: " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error("TxtWriter->" + METHOD_NAME + " :: " + ex.Message);
                Message.m_objLogger.Error("StackTrace :: " + ex.Message);
            }
            finally
            {
                p_objFolder = null;
                folders = null;
                sPath = null;

            }
            // True means the last level processed exists on disk, whether it was created now or
            // was already present.
            return blnFolderCreated;
        }


        /// <summary>
        /// This Method creates a folder with the given name in the given path.
        /// </summary>
        /// <param name="PathToCreateFolderIn">
        /// the parent path
        /// </param>   
        /// <param name="FolderName">
        /// the name of the folder
        /// </param>   
        /// <returns>
        /// Returns the path of the folder
        /// </returns>
        internal string CreateFolder(string PathToCreateFolderIn, string FolderName, out bool FolderCreated)
        {
            string FolderCreationString = null;
            // FolderCreated starts false, so an exception leaves the caller with false and a null
            // path.
            FolderCreated = false;
            try
            {
                // Always joins with a backslash, whatever Path.DirectorySeparatorChar is.
                string strNewDestinationPath = PathToCreateFolderIn + @"\" + FolderName;
                //Create the folder only if it does not exist
                if (!Directory.Exists(strNewDestinationPath) && strNewDestinationPath.Length < 245)
                {
                    // Directory.CreateDirectory also creates any missing parent folders of the
                    // path.
                    Directory.CreateDirectory(strNewDestinationPath);
                    FolderCreationString = strNewDestinationPath;
                    FolderCreated = true;
                }
                else
                {
                    FolderCreationString = strNewDestinationPath;
                    // An existing folder counts as success, so calling AddFolder again for the
                    // same folder still returns true.
                    FolderCreated = Directory.Exists(strNewDestinationPath);
                }
            }
            catch (Exception ex)
            {
                // On an exception FolderCreationString stays null, which makes AddFolder stop at
                // this level.
                Message.m_objLogger.Error("TxtWriter->CreateFolder :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                PathToCreateFolderIn = null;
                FolderName = null;
            }
            return FolderCreationString;
        }

        /// <summary>
        /// This Method writes the item to a text file.
        /// </summary>
        /// <param name="p_objFolder">
        /// accepts Folder object
        /// </param>   
        /// <param name="p_objParams">
        /// CreateParams Object passed
        /// </param>   
        /// <returns>
        /// Returns false if there were failure in creating the file
        /// </returns>
        public bool AddItem(TORTEZA.SysMessagingItems.Folder p_objFolder, CreateParams p_objParams)
        {
            //accepted message object being either Mail or IPM.NOTE.MAP
            string strThisSavedFilePath = null;
            bool blnFileNameChanged;
            // Holds the path the file would have had before any renaming; getOriginalDestPath
            // fills it from the CreateParams.
            string OriginalFilePath = null;
            bool blnItemCreated = false;
            ItemInfo f_ObjInfo = null;

            EmailTxt objMailToTxt = null;
            AppointmentTxt objCalendarToTxt = null;
            ContactTxt objContactToTxt = null;
            JournalTxt objJournalToTxt = null;
            StickyNotesTxt objStickyNotesToTxt = null;
            TaskTxt objTaskToTxt = null;
            //this variable holds whether to stop the process on disk full.
            //if true - stops
            //if false - continue writing to this drive
            bool blStopProcessing = DiskFullContinue; 

            try
            {
                // Dispatch uses the exact runtime type name in lower case, so a subclass of one of
                // these item types has a different name and falls to the default case; a null
                // CreateParams or item throws here and is caught below, returning false without
                // raising any event.
                switch (p_objParams.objGenericMsgItem.GetType().ToString().ToLower())
                {
                    case "torteza.sysmessagingitems.mail":
                        // OriginalFilePath is still null at this point, so the result is either
                        // the composed path or null.
                        OriginalFilePath = getOriginalDestPath(p_objParams, OriginalFilePath);

                        // Each item gets a new text writer that shares this instance's Helper.
                        objMailToTxt = new EmailTxt(m_objHelper);
                        // Both notifications are relayed to this writer's own events for as long
                        // as the save runs; every item type below uses the same two handlers.
                        objMailToTxt.eExportFileNameChanged += new EmailTxt.ExportFileNameChanged(f_objMailToTxt_eExportFileNameChanged);
                        objMailToTxt.eExportDriveFull += new EmailTxt.ExportDriveFull(f_objMailToTxt_eExportDriveFull);

                        blnItemCreated = objMailToTxt.SaveMail(p_objParams, out strThisSavedFilePath, out blnFileNameChanged, blStopProcessing);

                        // This check reads DiskFullContinue again rather than the captured flag,
                        // so a change made while the first save ran is seen; when the flag is
                        // false, the failed save runs once more with the same arguments, and the
                        // second result is the one reported.
                        if (!blnItemCreated && !DiskFullContinue)
                        {
                            blnItemCreated = objMailToTxt.SaveMail(p_objParams, out strThisSavedFilePath, out blnFileNameChanged, blStopProcessing);
                        }

                        // Removing with new delegate instances works because C# delegates compare
                        // equal by target and method, so this detaches the handlers added above.
                        objMailToTxt.eExportFileNameChanged -= new EmailTxt.ExportFileNameChanged(f_objMailToTxt_eExportFileNameChanged);
                        objMailToTxt.eExportDriveFull -= new EmailTxt.ExportDriveFull(f_objMailToTxt_eExportDriveFull);

                        objMailToTxt = null;

                        // The ItemInfo records the saved path and whether the file name changed,
                        // alongside the planned path, so subscribers can tell a renamed export
                        // from the planned one.
                        f_ObjInfo = getItemInfoValue(p_objParams, strThisSavedFilePath, blnFileNameChanged, OriginalFilePath);
                        // One of OnExportSuccess or OnExportFailure is raised for this item,
                        // depending on the final save result.
                        passObjectwithSuccessOrFailureReport(f_ObjInfo, blnItemCreated);

                        break;
                    case "torteza.sysmessagingitems.appointmentitem":
                        OriginalFilePath = getOriginalDestPath(p_objParams, OriginalFilePath);

                        // Same sequence as the mail case, using SaveCalendar for appointments.
                        objCalendarToTxt = new AppointmentTxt(m_objHelper);                        
                        objCalendarToTxt.eExportDriveFull += new AppointmentTxt.ExportDriveFull(f_objMailToTxt_eExportDriveFull);
                        objCalendarToTxt.eExportFileNameChanged += new AppointmentTxt.ExportFileNameChanged(f_objMailToTxt_eExportFileNameChanged);

                        blnItemCreated = objCalendarToTxt.SaveCalendar(p_objParams, out strThisSavedFilePath, out blnFileNameChanged, blStopProcessing);

                        if (!blnItemCreated && !DiskFullContinue)
                        {
                            blnItemCreated = objCalendarToTxt.SaveCalendar(p_objParams, out strThisSavedFilePath, out blnFileNameChanged, blStopProcessing);
                        }

                        objCalendarToTxt.eExportDriveFull -= new AppointmentTxt.ExportDriveFull(f_objMailToTxt_eExportDriveFull);
                        objCalendarToTxt.eExportFileNameChanged -= new AppointmentTxt.ExportFileNameChanged(f_objMailToTxt_eExportFileNameChanged);
                        objCalendarToTxt = null;

                        f_ObjInfo = getItemInfoValue(p_objParams, strThisSavedFilePath, blnFileNameChanged, OriginalFilePath);
                        passObjectwithSuccessOrFailureReport(f_ObjInfo, blnItemCreated);

                        break;
                    case "torteza.sysmessagingitems.contactitem":
                        OriginalFilePath = getOriginalDestPath(p_objParams, OriginalFilePath);

                        // Same sequence with SaveContact; the ItemInfo built for contacts carries
                        // no hashes and no entry ID.
                        objContactToTxt = new ContactTxt(m_objHelper);
                        objContactToTxt.eExportDriveFull += new ContactTxt.ExportDriveFull(f_objMailToTxt_eExportDriveFull);
                        objContactToTxt.eExportFileNameChanged += new ContactTxt.ExportFileNameChanged(f_objMailToTxt_eExportFileNameChanged);

                        blnItemCreated = objContactToTxt.SaveContact(p_objParams, out strThisSavedFilePath, out blnFileNameChanged, blStopProcessing);

                        if (!blnItemCreated && !DiskFullContinue)
                        {
                            blnItemCreated = objContactToTxt.SaveContact(p_objParams, out strThisSavedFilePath, out blnFileNameChanged, blStopProcessing);
                        }

                        objContactToTxt.eExportDriveFull -= new ContactTxt.ExportDriveFull(f_objMailToTxt_eExportDriveFull);
                        objContactToTxt.eExportFileNameChanged -= new ContactTxt.ExportFileNameChanged(f_objMailToTxt_eExportFileNameChanged);
                        objContactToTxt = null;

                        f_ObjInfo = getItemInfoValue(p_objParams, strThisSavedFilePath, blnFileNameChanged, OriginalFilePath);
                        passObjectwithSuccessOrFailureReport(f_ObjInfo, blnItemCreated);
                        break;

                    case "torteza.sysmessagingitems.journalitem":
                        OriginalFilePath = getOriginalDestPath(p_objParams, OriginalFilePath);

                        // Same sequence with SaveJournal for journal entries.
                        objJournalToTxt = new JournalTxt(m_objHelper);
                        objJournalToTxt.eExportDriveFull += new JournalTxt.ExportDriveFull(f_objMailToTxt_eExportDriveFull);
                        objJournalToTxt.eExportFileNameChanged += new JournalTxt.ExportFileNameChanged(f_objMailToTxt_eExportFileNameChanged);

                        blnItemCreated = objJournalToTxt.SaveJournal(p_objParams, out strThisSavedFilePath, out blnFileNameChanged, blStopProcessing);
                        if (!blnItemCreated && !DiskFullContinue)
                        {
                            blnItemCreated = objJournalToTxt.SaveJournal(p_objParams, out strThisSavedFilePath, out blnFileNameChanged, blStopProcessing);
                        }

                        objJournalToTxt.eExportDriveFull -= new JournalTxt.ExportDriveFull(f_objMailToTxt_eExportDriveFull);
                        objJournalToTxt.eExportFileNameChanged -= new JournalTxt.ExportFileNameChanged(f_objMailToTxt_eExportFileNameChanged);
                        objJournalToTxt = null;

                        f_ObjInfo = getItemInfoValue(p_objParams, strThisSavedFilePath, blnFileNameChanged, OriginalFilePath);
                        passObjectwithSuccessOrFailureReport(f_ObjInfo, blnItemCreated);
                        break;

                    case "torteza.sysmessagingitems.noteitem":
                        OriginalFilePath = getOriginalDestPath(p_objParams, OriginalFilePath);

                        // Same sequence with SaveNote for note items.
                        objStickyNotesToTxt = new StickyNotesTxt(m_objHelper);
                        objStickyNotesToTxt.eExportDriveFull += new StickyNotesTxt.ExportDriveFull(f_objMailToTxt_eExportDriveFull);
                        objStickyNotesToTxt.eExportFileNameChanged += new StickyNotesTxt.ExportFileNameChanged(f_objMailToTxt_eExportFileNameChanged);

                        blnItemCreated = objStickyNotesToTxt.SaveNote(p_objParams, out strThisSavedFilePath, out blnFileNameChanged, blStopProcessing);
                        if (!blnItemCreated && !DiskFullContinue)
                        {
                            blnItemCreated = objStickyNotesToTxt.SaveNote(p_objParams, out strThisSavedFilePath, out blnFileNameChanged, blStopProcessing);
                        }

                        objStickyNotesToTxt.eExportDriveFull -= new StickyNotesTxt.ExportDriveFull(f_objMailToTxt_eExportDriveFull);
                        objStickyNotesToTxt.eExportFileNameChanged -= new StickyNotesTxt.ExportFileNameChanged(f_objMailToTxt_eExportFileNameChanged);
                        objStickyNotesToTxt = null;

                        f_ObjInfo = getItemInfoValue(p_objParams, strThisSavedFilePath, blnFileNameChanged, OriginalFilePath);
                        passObjectwithSuccessOrFailureReport(f_ObjInfo, blnItemCreated);
                        break;

                    case "torteza.sysmessagingitems.taskitem":
                        OriginalFilePath = getOriginalDestPath(p_objParams, OriginalFilePath);

                        // Same sequence with SaveTask for task items.
                        objTaskToTxt = new TaskTxt(m_objHelper);
                        objTaskToTxt.eExportDriveFull += new TaskTxt.ExportDriveFull(f_objMailToTxt_eExportDriveFull);
                        objTaskToTxt.eExportFileNameChanged += new TaskTxt.ExportFileNameChanged(f_objMailToTxt_eExportFileNameChanged);

                        blnItemCreated = objTaskToTxt.SaveTask(p_objParams, out strThisSavedFilePath, out blnFileNameChanged, blStopProcessing);
                        if (!blnItemCreated && !DiskFullContinue)
                        {
                            blnItemCreated = objTaskToTxt.SaveTask(p_objParams, out strThisSavedFilePath, out blnFileNameChanged, blStopProcessing);
                        }

                        objTaskToTxt.eExportDriveFull -= new TaskTxt.ExportDriveFull(f_objMailToTxt_eExportDriveFull);
                        objTaskToTxt.eExportFileNameChanged -= new TaskTxt.ExportFileNameChanged(f_objMailToTxt_eExportFileNameChanged);
                        objTaskToTxt = null;

                        f_ObjInfo = getItemInfoValue(p_objParams, strThisSavedFilePath, blnFileNameChanged, OriginalFilePath);
                        passObjectwithSuccessOrFailureReport(f_ObjInfo, blnItemCreated);
                        break;
                    default:
                        // An unrecognised type returns false and raises neither event, so
                        // subscribers hear nothing about that item.
                        blnItemCreated = false;
                        Message.m_objLogger.Error("TxtWriter->Add :: ErrMsg_Invalid_GenericItem");
                        break;
                }
                f_ObjInfo = null;
            }   //end-try
            catch (Exception ex)
            {
                // An exception ends the call with whatever blnItemCreated held when it was thrown,
                // and the success or failure event may not have been raised.
                Message.m_objLogger.Error("TxtWriter->Add :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return blnItemCreated;
        }//end-function


        /// <summary>
        /// Handles the drive full notification of the item writers
        /// </summary>
        private void f_objMailToTxt_eExportDriveFull()
        {
            // Subscribed for all six item writers, not only mail, and forwards the notification
            // with no arguments.
            RaiseOnExportDriveFull();
        }


        /// <summary>
        /// Handles the file name changed notification of the item writers
        /// </summary>
        private void f_objMailToTxt_eExportFileNameChanged(ExportFileInfo p_ObjFileInfo)
        {
            // Passes the item writer's file info through unchanged.
            RaiseOnFileNameChanged(p_ObjFileInfo);
        }


        /// <summary>
        /// This Method from the interface will fire the events onExportDriveFull
        /// </summary>        
        /// <returns>
        /// None
        /// </returns>
        public void RaiseOnExportDriveFull()
        {
            //to pass it on to the Manager , which will decide what to do
            if (null != OnExportDriveFull)
            {
                // Subscribers run synchronously on the caller's thread, and anything they throw
                // propagates out of this call.
                OnExportDriveFull();
            }
        }//end-function


        /// <summary>
        /// This Method from the interface will fire the events onExportFailure
        /// </summary>        
        /// <returns>
        /// None
        /// </returns>
        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            // Within this class it is raised only through passObjectwithSuccessOrFailureReport,
            // which catches subscriber exceptions.
            if (null != OnExportFailure)
            {
                OnExportFailure(p_Info);
            }
        }//end-function


        /// <summary>
        /// This Method from the interface will fire the events onExportSuccess
        /// </summary>        
        /// <returns>
        /// None
        /// </returns>
        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (null != OnExportSuccess)
            {
                // Receives the ItemInfo built by getItemInfoValue for the item just saved.
                OnExportSuccess(p_Info);
            }
        }//end-function


        /// <summary>
        /// This Method from the interface will fire the events onFileNameChanged
        /// </summary>        
        /// <returns>
        /// None
        /// </returns>
        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {

            if (null != onExportFileNameChanged)
            {
                // The ExportFileInfo comes unchanged from the item writer through the relay
                // handler.
                onExportFileNameChanged(p_objEptFileInfo);
            }
        }//end-function


        /// <summary>
        /// This Method from the interface will return the ID for the writer to identify itself.
        /// </summary>
        /// <returns>
        /// Returns Writer ID
        /// </returns>
        public Guid GetWriterID()
        {
            // Stays the same for the life of the instance.
            return m_WriterId;
        }


        /// <summary>
        /// Release is not supported by this writer
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        public void Release()
        {
            throw new NotImplementedException();
        }

        public bool AddFolderItems(TORTEZA.SysMessagingItems.Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotImplementedException();
        }

        public bool AddFolderItems(TORTEZA.SysMessagingItems.Folder p_objFolder, TORTEZA.SysMessagingItems.GenericMessageItem[] p_objItems)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This Method will pass a callback upon export failure or export success
        /// </summary>
        private void passObjectwithSuccessOrFailureReport(ItemInfo f_ObjInfo, bool itemCreated)
        {
            // An exception thrown by a subscriber is logged here and never reaches AddItem, so
            // AddItem still returns the save result.
            try
            {
                if (itemCreated)
                {
                    RaiseOnExportSuccess(f_ObjInfo);
                }
                else
                {
                    RaiseOnExportFailure(f_ObjInfo);
                }
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error("TxtWriter->passObjectwithSuccessOrFailureReport :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }

        }//function



        /// <summary>
        /// Returns the incoming OriginalFilePath unchanged unless the params, folder and file name
        /// are all present; folder "C:\Out\" and name "Report" give "C:\Out\Report" followed by
        /// Message.FileExtension.
        /// </summary>
        static string getOriginalDestPath(CreateParams p_objParams, string OriginalFilePath)
        {
            try
            {

                if (null != p_objParams
                    && !string.IsNullOrEmpty(p_objParams.DestinationFolderPath)
                    && !string.IsNullOrEmpty(p_objParams.DestinationFileNameWithoutExtension)
                    )
                {
                    // TrimEnd prevents a doubled separator when the folder already ends in a
                    // backslash.
                    OriginalFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + @"\" + p_objParams.DestinationFileNameWithoutExtension + Message.FileExtension;
                }

            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error("TxtWriter->getOriginalDestPath :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            // After a logged exception the incoming value is returned unchanged.
            return OriginalFilePath;
        }



        /// <summary>
        /// This Method return ItemInfo class containing the Properties used in EPT
        /// </summary>
        private ItemInfo getItemInfoValue(CreateParams p_objParams, string SavedFilePath, bool FileNameChanged, string OriginalFilePath)
        {

            ItemInfo retInfo = null;
            Mail msg = null;
            AppointmentItem cal = null;
            ContactItem cnt = null;
            JournalItem jn = null;
            NoteItem note = null;
            TaskItem tsk = null;
            try
            {
                // The ItemInfo is created before the switch, so an unknown type or a failure
                // partway through yields an empty or partly filled object rather than null.
                retInfo = new ItemInfo();

                // Uses the same type-name dispatch as AddItem; both switches need a matching case
                // for any new item type.
                switch (p_objParams.objGenericMsgItem.GetType().ToString().ToLower())
                {
                    case "torteza.sysmessagingitems.mail":
                        msg = (Mail)p_objParams.objGenericMsgItem;
                        retInfo.Subject = msg.Subject;
                        retInfo.Type = ItemType.SES_ITEM_MESSAGE;
                        // Only mail records an EML path.
                        retInfo.EmlPath = msg.m_strEMLFilePath;
                        retInfo.SavedFilePath = SavedFilePath;
                        retInfo.ReaderID = msg.m_objMail_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        retInfo.FileNameChanged = FileNameChanged;
                        retInfo.OriginalFilePath = OriginalFilePath;
                        // Hashes and ExportedEntryID are filled only for mail and appointments;
                        // the other types leave them at ItemInfo's defaults.
                        retInfo.MD5 = msg.MD5;
                        retInfo.SHA1 = msg.SHA1;
                        retInfo.ExportedEntryID = msg.m_objMailID.GetUniqueID();
                        break;

                    case "torteza.sysmessagingitems.appointmentitem":
                        cal = (AppointmentItem)p_objParams.objGenericMsgItem;
                        retInfo.Subject = cal.Subject;
                        retInfo.Type = ItemType.SES_ITEM_APPOINTMENT;
                        retInfo.SavedFilePath = SavedFilePath;
                        retInfo.ReaderID = cal.Appointment_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        retInfo.FileNameChanged = FileNameChanged;
                        retInfo.OriginalFilePath = OriginalFilePath;
                        retInfo.MD5 = cal.MD5;
                        retInfo.SHA1 = cal.SHA1;
                        retInfo.ExportedEntryID = cal.Appointment_ID.GetUniqueID();
                        break;

                    case "torteza.sysmessagingitems.contactitem":
                        // Contact, journal, note and task items fill the same six fields: subject,
                        // type, saved path, reader ID, rename flag and planned path.
                        cnt = (ContactItem)p_objParams.objGenericMsgItem;
                        retInfo.Subject = cnt.Subject;
                        retInfo.Type = ItemType.SES_ITEM_CONTACT;
                        retInfo.SavedFilePath = SavedFilePath;
                        retInfo.ReaderID = cnt.Contact_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        retInfo.FileNameChanged = FileNameChanged;
                        retInfo.OriginalFilePath = OriginalFilePath;
                        break;

                    case "torteza.sysmessagingitems.journalitem":
                        jn = (JournalItem)p_objParams.objGenericMsgItem;
                        retInfo.Subject = jn.Subject;
                        retInfo.Type = ItemType.SES_ITEM_JOURNAL;
                        retInfo.SavedFilePath = SavedFilePath;
                        retInfo.ReaderID = jn.Journal_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        retInfo.FileNameChanged = FileNameChanged;
                        retInfo.OriginalFilePath = OriginalFilePath;
                        break;

                    case "torteza.sysmessagingitems.noteitem":
                        note = (NoteItem)p_objParams.objGenericMsgItem;
                        retInfo.Subject = note.Subject;
                        retInfo.Type = ItemType.SES_ITEM_NOTE;
                        retInfo.SavedFilePath = SavedFilePath;
                        retInfo.ReaderID = note.Note_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        retInfo.FileNameChanged = FileNameChanged;
                        retInfo.OriginalFilePath = OriginalFilePath;
                        break;

                    case "torteza.sysmessagingitems.taskitem":
                        tsk = (TaskItem)p_objParams.objGenericMsgItem;
                        retInfo.Subject = tsk.Subject;
                        retInfo.Type = ItemType.SES_ITEM_TASK;
                        retInfo.SavedFilePath = SavedFilePath;
                        retInfo.ReaderID = tsk.Task_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        retInfo.FileNameChanged = FileNameChanged;
                        retInfo.OriginalFilePath = OriginalFilePath;
                        break;


                    // An unrecognised type leaves the new ItemInfo empty.
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                msg = null;
                cal = null;
                cnt = null;
                jn = null;
                note = null;
                tsk = null;
            }
            // Never null unless the ItemInfo constructor itself throws; exceptions inside the
            // switch, such as a null link in the ReaderID chain, are discarded without logging and
            // the fields already set are kept.
            return retInfo;
        }


        //This property will help the AddItem Method to determine whether to keep writing onto a drive, if it was previously full.
        //If true, continue writing , if false , skip creating an item and stop processing

        public bool DiskFullContinue
        {
            // AddItem reads this twice per item: once on entry to get the stop argument for the
            // saves, and again after a failed first save to decide on a second attempt.
            get { return m_blDiskFullContinue; }
            set { m_blDiskFullContinue = value; }
        }

        #endregion
    }
}

/*
 * Turns contact items into rows of a comma-separated contacts file with a fixed 55-column header,
 * and reports each contact's outcome through the writer events. The factory builds one writer per
 * destination folder. On the first contact, AddItem has CreateCSVFile pick a file name that is not
 * already taken and write the header. Each contact then becomes one row that is appended to that
 * file. The file path and the created flag are the state shared between these two methods. A
 * failure to create the file is logged, and creation is tried again on the next contact.
 */
using System;
using System.Text;

using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.SysMessagingItems;
using log4net;
using System.IO;

namespace TORTEZA.YahooCSVWriter
{
    /// <summary>
    /// Writer that handles only contact items. Other item kinds are accepted by AddItem but write
    /// nothing and return false. Folder calls write nothing, because the output is one flat file
    /// per writer instance rather than one per folder.
    /// </summary>
    class YahooCSVWriter : IWriter
    {

        #region Member declaration

        /// <summary>
        /// Identifier created once per instance and returned by GetWriterID, so each writer has its
        /// own id even when two share the same folder.
        /// </summary>
        private Guid m_guid;
        /// <summary>
        /// Destination Folder Path
        /// </summary>
        private String m_DestinationFolderPath;

        /// <summary>
        /// Destination File Path
        /// </summary>
        private String m_DestinationFilePath;

        /// <summary>
        /// Logger instance declaration
        /// </summary>
        internal static ILog m_ObjLogger;

        /// <summary>
        /// CSV file created
        /// </summary>
        private Boolean m_CSVFileCreated = false;

        #endregion


        #region Constructors

        /// <summary>
        /// Constructor for create writer instance
        /// </summary>
        public YahooCSVWriter()
        {
            m_guid = System.Guid.NewGuid();
            // The logger field is static, so every instance and every constructor call shares it
            // and assigns it again.
            m_ObjLogger = LogManager.GetLogger("");
        }

        /// <summary>
        /// Constructor for create writer instance
        /// </summary>
        public YahooCSVWriter(String p_DestinationFolderPath)
        {
            // The parameterless constructor leaves this folder null. CreateCSVFile's string
            // concatenation then treats it as empty, giving a path that starts with the backslash.
            m_DestinationFolderPath = p_DestinationFolderPath;
            m_guid = System.Guid.NewGuid();
            m_ObjLogger = LogManager.GetLogger("");
        }

        #endregion


        #region IWriter Members

        /// <summary>
        /// Implements OnExportDriveFull Event
        /// </summary>
        public event ExportDriveFull OnExportDriveFull;

        /// <summary>
        /// Implements OnExportFailure Event
        /// </summary>
        public event ExportFailure OnExportFailure;

        /// <summary>
        /// Implements OnExportSuccess Event
        /// </summary>
        public event ExportSuccess OnExportSuccess;

        public event ExportFileNameChanged onExportFileNameChanged;

        /// <summary>
        /// Kept for the interface; this writer does not stop on a full drive.
        /// </summary>
        public bool DiskFullContinue { get; set; }

        /// <summary>
        /// Add folder
        /// </summary>
        /// <param name="p_objFolder">Folder object</param>
        /// <returns>True/False</returns>
        public bool AddFolder(Folder p_objFolder)
        {
            // Returns true without doing anything. Contacts from every folder go into the same
            // file, so there is nothing to prepare per folder.
            return true;
        }

        /// <summary>
        /// Add Folder Items
        /// </summary>
        /// <param name="p_objFolder">Folder</param>
        /// <param name="p_objParams">CreateParams</param>
        /// <returns>bool</returns>
        public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Add Folder Items
        /// </summary>
        /// <param name="p_objFolder">Folder</param>
        /// <param name="p_objItems">GenericMessageItem array</param>
        /// <returns>bool</returns>
        public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Add GenericMessageItem
        /// </summary>
        /// <param name="p_objFolder">Folder</param>
        /// <param name="p_objParams">CreateParams</param>
        /// <returns>bool</returns>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            // Starts as false, so anything that is not a contact, or any failure before the write
            // completes, returns false.
            Boolean eRetVal = false;
            // The row is built here field by field, each field followed by a comma. strTemp holds
            // the field or group of fields currently being formatted.
            String strAddToCSVFile = "";
            String strTemp = "";
            try
            {

                // Only contacts are written. Any other item type skips the whole block, raises no
                // event and returns false.
                if (p_objParams.objGenericMsgItem is ContactItem)
                {

                    // The file is created lazily on the first contact, so a writer that never gets
                    // a contact leaves no file behind. After success the flag keeps the header
                    // from being written again.
                    if (!m_CSVFileCreated)
                    {
                        CreateCSVFile();
                    }

                    ContactItem objContact = p_objParams.objGenericMsgItem as ContactItem;

                    //First
                    if (!String.IsNullOrEmpty(objContact.FirstName))
                    {
                        // A non-empty value is wrapped in double quotes so that commas and line
                        // breaks inside it stay in one field. Any quote inside it becomes a space,
                        // so no escaping is needed. For example, Ann "Jo" becomes "Ann  Jo ", with
                        // spaces where the quotes were.
                        strTemp = "\"" + objContact.FirstName.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }

                    // An empty or null value still adds a lone comma. This keeps every later value
                    // under its own header column.
                    strAddToCSVFile = strAddToCSVFile + strTemp;


                    //Middle
                    if (!String.IsNullOrEmpty(objContact.MiddleName))
                    {
                        strTemp = "\"" + objContact.MiddleName.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }

                    strAddToCSVFile = strAddToCSVFile + strTemp;


                    //Last
                    if (!String.IsNullOrEmpty(objContact.LastName))
                    {
                        strTemp = "\"" + objContact.LastName.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;


                    //Nickname
                    if (!String.IsNullOrEmpty(objContact.NickName))
                    {
                        strTemp = "\"" + objContact.NickName.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;


                    //Email
                    if (!String.IsNullOrEmpty(objContact.Email1Address))
                    {
                        strTemp = "\"" + objContact.Email1Address.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;

                    //Category, Distribution Lists,Messenger ID
                    strAddToCSVFile = strAddToCSVFile + ",,,";

                    //Home
                    if (!String.IsNullOrEmpty(objContact.HomeTelephoneNumber))
                    {
                        strTemp = "\"" + objContact.HomeTelephoneNumber.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;

                    //Work
                    if (!String.IsNullOrEmpty(objContact.BusinessTelephoneNumber))
                    {
                        strTemp = "\"" + objContact.BusinessTelephoneNumber.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;

                    //Pager
                    if (!String.IsNullOrEmpty(objContact.PagerNumber))
                    {
                        strTemp = "\"" + objContact.PagerNumber.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;

                    //Fax
                    if (!String.IsNullOrEmpty(objContact.BusinessFaxNumber))
                    {
                        // The single Fax column takes the first non-empty number in the order
                        // business, home, other. For example, a contact with only a home fax and
                        // an other fax gets the home fax.
                        strTemp = "\"" + objContact.BusinessFaxNumber.Replace("\"", " ") + "\"" + ",";
                    }
                    else if (!String.IsNullOrEmpty(objContact.HomeFaxNumber))
                    {
                        strTemp = "\"" + objContact.HomeFaxNumber.Replace("\"", " ") + "\"" + ",";
                    }
                    else if (!String.IsNullOrEmpty(objContact.OtherFaxNumber))
                    {
                        strTemp = "\"" + objContact.OtherFaxNumber.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;

                    //Mobile
                    if (!String.IsNullOrEmpty(objContact.MobileTelephoneNumber))
                    {
                        strTemp = "\"" + objContact.MobileTelephoneNumber.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;

                    //Other
                    if (!String.IsNullOrEmpty(objContact.OtherTelephoneNumber))
                    {
                        strTemp = "\"" + objContact.OtherTelephoneNumber.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;

                    //Yahoo Phone
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";


                    //Primary
                    if (!String.IsNullOrEmpty(objContact.PrimaryTelephoneNumber))
                    {
                        // Primary, then the second and third e-mail addresses, fill the Primary
                        // and Alternate Email 1 and 2 columns, in that order.
                        strTemp = "\"" + objContact.PrimaryTelephoneNumber.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;


                    //Alternate Email 1
                    if (!String.IsNullOrEmpty(objContact.Email2Address))
                    {
                        strTemp = "\"" + objContact.Email2Address.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;

                    //Alternate Email 2
                    if (!String.IsNullOrEmpty(objContact.Email3Address))
                    {
                        strTemp = "\"" + objContact.Email3Address.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;


                    //Personal Website
                    if (!String.IsNullOrEmpty(objContact.WebPage))
                    {
                        // The contact's single web page goes to Personal Website. The Business
                        // Website column after it is always empty.
                        strTemp = "\"" + objContact.WebPage.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;

                    //Business Website
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";

                    //Title
                    if (!String.IsNullOrEmpty(objContact.JobTitle))
                    {
                        strTemp = "\"" + objContact.JobTitle.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;


                    //Company
                    if (!String.IsNullOrEmpty(objContact.CompanyName))
                    {
                        strTemp = "\"" + objContact.CompanyName.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;


                    //Work Address
                    if (!String.IsNullOrEmpty(objContact.BusinessAddress))
                    {
                        // This assignment replaces, rather than appends to, the previous field in
                        // strTemp. The four lines after it append city, state, ZIP and country,
                        // and the whole five-field group is added to the row in one step below.
                        strTemp = "\"" + objContact.BusinessAddress.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
              

                    //Work City
                    if (!String.IsNullOrEmpty(objContact.BusinessAddressCity))
                    {
                        // Adds to strTemp, not to the row, so the address group stays together
                        // until it is added.
                        strTemp = strTemp + "\"" + objContact.BusinessAddressCity.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = strTemp + "" + "" + "" + ","; }
                

                    //Work State
                    if (!String.IsNullOrEmpty(objContact.BusinessAddressState))
                    {
                        strTemp = strTemp + "\"" + objContact.BusinessAddressState.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = strTemp + "" + "" + "" + ","; }


                    //Work Zip
                    if (!String.IsNullOrEmpty(objContact.BusinessAddressPostalCode))
                    {
                        strTemp = strTemp + "\"" + objContact.BusinessAddressPostalCode.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = strTemp + "" + "" + "" + ","; }


                    //Work Country
                    if (!String.IsNullOrEmpty(objContact.BusinessAddressCountry))
                    {
                        strTemp = strTemp + "\"" + objContact.BusinessAddressCountry.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = strTemp + "" + "" + "" + ","; }
                    
                    // Adds all five work-address fields at once. Dropping this line would lose the
                    // whole group and shift every later column left by five.
                    strAddToCSVFile = strAddToCSVFile + strTemp;


                    //Home Address
                    if (!String.IsNullOrEmpty(objContact.HomeAddress))
                    {
                        // Starts the home-address group the same way as the work address: reset
                        // here, four appends after it, added once when complete.
                        strTemp = "\"" + objContact.HomeAddress.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }


                    //Home City
                    if (!String.IsNullOrEmpty(objContact.HomeAddressCity))
                    {
                        strTemp = strTemp + "\"" + objContact.HomeAddressCity.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = strTemp + "" + "" + "" + ","; }


                    //Home State
                    if (!String.IsNullOrEmpty(objContact.HomeAddressState))
                    {
                        strTemp = strTemp + "\"" + objContact.HomeAddressState.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = strTemp + "" + "" + "" + ","; }


                    //Home Zip
                    if (!String.IsNullOrEmpty(objContact.HomeAddressPostalCode))
                    {
                        strTemp = strTemp + "\"" + objContact.HomeAddressPostalCode.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = strTemp + "" + "" + "" + ","; }


                    //Home Country
                    if (!String.IsNullOrEmpty(objContact.HomeAddressCountry))
                    {
                        strTemp = strTemp + "\"" + objContact.HomeAddressCountry.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = strTemp + "" + "" + "" + ","; }

                    // Adds the five home-address fields, which fill the Home Address through Home
                    // Country columns.
                    strAddToCSVFile = strAddToCSVFile + strTemp;


                    //Birthday
                    if (objContact.Birthday != null)
                    {
                        // The default date is detected by value, whatever the culture, and is
                        // written as an empty field.
                        if (objContact.Birthday != DateTime.MinValue)
                        {
                            // Dates are written without quotes as month/day/year, with no zero
                            // padding, built from the numeric parts. For example, 7 March 1985
                            // becomes 3/7/1985.
                            strTemp = objContact.Birthday.Month.ToString() + "/";
                            strTemp = strTemp + objContact.Birthday.Day.ToString() + "/";
                            strTemp = strTemp + objContact.Birthday.Year.ToString() + ",";

                        }
                        else
                        {
                            strTemp = "" + "" + "" + ",";
                        }
                    }


                    // Adds the Birthday field, either the date or an empty field.
                    strAddToCSVFile = strAddToCSVFile + strTemp;

                    //Anniversary
                    if (objContact.Anniversary != null)
                    {
                        // Same default-date test as for Birthday.
                        if (objContact.Anniversary != DateTime.MinValue)
                        {
                            // Uses the same unpadded month/day/year form as Birthday.
                            strTemp = objContact.Anniversary.Month.ToString() + "/";
                            strTemp = strTemp + objContact.Anniversary.Day.ToString() + "/";
                            strTemp = strTemp + objContact.Anniversary.Year.ToString() + ",";
                        }
                        else
                        {
                            strTemp = "" + "" + "" + ",";
                        }
                    }

                    // Adds the Anniversary field.
                    strAddToCSVFile = strAddToCSVFile + strTemp;

                    //User1
                    if (!String.IsNullOrEmpty(objContact.User1))
                    {
                        // The four user fields fill the Custom 1 to Custom 4 columns, in order.
                        strTemp = "\"" + objContact.User1.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;

                    //User2
                    if (!String.IsNullOrEmpty(objContact.User2))
                    {
                        strTemp = "\"" + objContact.User2.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;

                    //User3
                    if (!String.IsNullOrEmpty(objContact.User3))
                    {
                        strTemp = "\"" + objContact.User3.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;

                    //User4
                    if (!String.IsNullOrEmpty(objContact.User4))
                    {
                        strTemp = "\"" + objContact.User4.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }
                    strAddToCSVFile = strAddToCSVFile + strTemp;

                    //Comments
                    if (!String.IsNullOrEmpty(objContact.Body))
                    {
                        // The body goes into the Comments column. Because of the quoting, any line
                        // breaks in it stay inside this one field.
                        strTemp = "\"" + objContact.Body.Replace("\"", " ") + "\"" + ",";
                    }
                    else
                    { strTemp = "" + "" + "" + ","; }


                    // After Comments, 39 of the 55 columns have been written.
                    strAddToCSVFile = strAddToCSVFile + strTemp;

                    // These sixteen empty fields fill Messenger ID1 through QQ ID, making 55
                    // fields so each row matches the header. Every field, the last one included,
                    // ends with a comma.
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";
                    strAddToCSVFile = strAddToCSVFile + "" + "" + "" + ",";

                    // The file is opened in append mode for every contact, so no handle stays open
                    // between calls. Each finished row becomes one line. The UTF-8 preamble comes
                    // from the header write, since StreamWriter does not write it again when
                    // appending to a file that is not empty.
                    using (StreamWriter objStreamWriter = new StreamWriter(m_DestinationFilePath, true, Encoding.UTF8))
                    {
                        // If CreateCSVFile failed and the path is still null, opening the file
                        // throws. The catch below then turns that into false.
                        objStreamWriter.WriteLine(strAddToCSVFile);
                    }

                    // Set only after the line has been written and the file closed, so true means
                    // the row is in the file.
                    eRetVal = true;
                }

            }
            catch (Exception ex)
            {
                // All errors, including a missing file path or a full disk, become false here and
                // are reported as a failure below.
                eRetVal = false;
                // Logs the message and then the stack trace. The caller sees only the false result
                // and the failure event.
                m_ObjLogger.Error("YahooCSVWriter->AddItem :: " + ex.Message);
                m_ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }

            // Each contact's outcome is reported, as the other writers report their items.
            if (p_objParams?.objGenericMsgItem is ContactItem)
            {
                // SavedFilePath is whatever path is current, even on failure. It is null if the
                // file was never created.
                ItemInfo objInfo = new ItemInfo { Subject = p_objParams.objGenericMsgItem.Subject, Type = ItemType.Contact, SavedFilePath = m_DestinationFilePath };
                if (eRetVal)
                    RaiseOnExportSuccess(objInfo);
                else
                    RaiseOnExportFailure(objInfo);
            }
            return eRetVal;
        }

        /// <summary>
        /// Gets WriterID
        /// </summary>
        /// <returns></returns>
        public Guid GetWriterID()
        {
            // Returns the id made in the constructor. It stays the same for the life of this
            // writer.
            return m_guid;
        }

        /// <summary>
        /// Raise OnExportDriveFull Event
        /// </summary>
        public void RaiseOnExportDriveFull()
        {
            // Events are raised only when something subscribes.
            if (OnExportDriveFull != null)
            {
                OnExportDriveFull();
            }
        }

        /// <summary>
        /// Raise OnExportFailure Event
        /// </summary>
        /// <param name="p_Info">ItemInfo p_Info</param>
        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
            {
                // Hands the item info to every handler subscribed to the failure event.
                OnExportFailure(p_Info);
            }
        }

        /// <summary>
        /// Raise OnExportSuccess Event
        /// </summary>
        /// <param name="p_Info">ItemInfo p_Info</param>
        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
            {
                // Hands the item info to every handler subscribed to the success event.
                OnExportSuccess(p_Info);
            }
        }

        /// <summary>
        /// Passes the given file information on to subscribers. AddItem and CreateCSVFile do not
        /// call this method.
        /// </summary>
        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            if (onExportFileNameChanged != null)
            {
                onExportFileNameChanged(p_objEptFileInfo);
            }
        }

        /// <summary>
        /// Release all the resource
        /// </summary>
        public void Release()
        {
            //Do Nothing
        }

        #endregion


        /// <summary>
        /// Create CSV file
        /// </summary>
        private void CreateCSVFile()
        {
            // Any exception here is only logged. The created flag then stays false, so the next
            // contact calls this method again.
            try
            {

                String strFileName = "YahooContacts";
                String strExt = ".csv";

                // There are 55 header columns. AddItem writes its fields in exactly this order, so
                // adding, removing or moving a column here means changing AddItem in the same way.
                String strFirstLine = "First,Middle,Last,Nickname,Email,Category,Distribution Lists,Messenger ID,Home,Work,Pager,Fax,Mobile,Other,Yahoo Phone,Primary,Alternate Email 1,Alternate Email 2,Personal Website,Business Website,Title,Company,Work Address,Work City,Work State,Work ZIP,Work Country,Home Address,Home City,	Home State,	Home ZIP,Home Country,Birthday,Anniversary,Custom 1,Custom 2,Custom 3,Custom 4,Comments,Messenger ID1,Messenger ID2,Messenger ID3,	Messenger ID4,Messenger ID5,Messenger ID6,Messenger ID7,Messenger ID8,Messenger ID9,Skype ID,IRC ID,ICQ ID,Google ID,MSN ID,AIM ID,QQ ID";
                // The path is joined with a backslash, not with Path.Combine, so the folder must
                // be given without a trailing separator to avoid a doubled one.
                String strPath = m_DestinationFolderPath + @"\" + strFileName + strExt;

                int intIndex;
                int intFileIndex;
                // If the base name is taken, the loop tries (1), (2) and so on, and stops at the
                // first number with no file. For example, if YahooContacts.csv and
                // YahooContacts(1).csv exist, index 1 is found and index 2 is free, so
                // YahooContacts(2).csv is used.
                if (File.Exists(strPath))
                {
                    intIndex = 1;
                    do
                    {
                        intFileIndex = intIndex;
                        intIndex++;
                    } while (File.Exists(m_DestinationFolderPath + @"\" + strFileName + '(' + intFileIndex + ')' + strExt));

                    strPath = m_DestinationFolderPath + @"\" + strFileName + '(' + intFileIndex + ')' + strExt;
                }

                // Stored before the header write, so AddItem appends to the same file that was
                // chosen here.
                m_DestinationFilePath = strPath;

                // Opens with append set to false, so the header is the first line of a new file.
                using (StreamWriter objStreamWriter = new StreamWriter(strPath, false, Encoding.UTF8))
                {
                    objStreamWriter.WriteLine(strFirstLine);
                }

                // Set only after the header has been written. An exception before this line leaves
                // the flag false, and creation is retried on the next contact.
                m_CSVFileCreated = true;
            }
            catch (Exception ex)
            {
                m_ObjLogger.Error("YahooCSVWriter->CreateCSVFile :: " + ex.Message);
                m_ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }


        }

    }

}

/*
 * Writes contact items to a CSV file in a destination folder, one row per contact, under a fixed
 * header of contact-export columns. AddItem is the entry point. On the first contact it calls
 * CreateCSVFile, which picks a free file name, writes the header, and sets m_DestinationFilePath
 * and m_CSVFileCreated. Every contact, the first included, is then formatted into one row and
 * appended to that path. Those two fields are the only state the methods share, so the header is
 * written once per writer instance, unless creation fails and the next contact tries again. After
 * each contact, AddItem raises either the success or the failure event with the contact's subject
 * and the file path.
 */
using System;
using System.Text;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;
using System.IO;
using log4net;

namespace TORTEZA.GoogleCSV
{
    /// <summary>
    /// Holds one output file for its whole lifetime: the first contact creates it and later
    /// contacts append to it. Each append opens and closes the file on its own, so no handle is
    /// kept between calls.
    /// </summary>
    internal class GoogleCSVWriter : IWriter
    {
        #region "Private variable(s)"
        /// <summary>
        /// Identity returned by GetWriterID; each instance gets its own Guid, so two writers on the
        /// same folder still report distinct IDs.
        /// </summary>
        private Guid m_guid;
        /// <summary>
        /// Folder given to the second constructor; CreateCSVFile joins it to the base file name
        /// with a backslash. The parameterless constructor leaves it unset.
        /// </summary>
        string m_DestinationFolderPath;
        /// <summary>
        /// Full path chosen by CreateCSVFile; AddItem appends every row here and copies it into
        /// each ItemInfo it reports. It stays null until CreateCSVFile reaches its name-choosing
        /// step.
        /// </summary>
        string m_DestinationFilePath;
        /// <summary>
        /// Static, so it is shared by all instances, and each constructor overwrites it;
        /// CreateCSVFile and AddItem both log their caught exceptions through it.
        /// </summary>
        internal static ILog m_ObjLogger;
        /// <summary>
        /// False until the header line has been written. AddItem checks it before every contact, so
        /// a failed CreateCSVFile leaves it false and the next contact retries creation.
        /// </summary>
        bool m_CSVFileCreated ;
        #endregion 

        #region "Public delegates"
        /// <summary>
        /// Only the success and failure events are raised inside this class, once per contact in
        /// AddItem; the other two fire only if outside code calls their Raise methods.
        /// </summary>
        public event ExportDriveFull OnExportDriveFull;
        public event ExportFailure OnExportFailure;
        public event ExportSuccess OnExportSuccess;
        public event ExportFileNameChanged onExportFileNameChanged;

        /// <summary>
        /// Kept for the interface; this writer does not stop on a full drive.
        /// </summary>
        public bool DiskFullContinue { get; set; }
        #endregion 

        #region Constructors
        public GoogleCSVWriter()
        {
            m_guid = Guid.NewGuid();
            // Overwrites the shared static logger each time any instance is constructed.
            m_ObjLogger = LogManager.GetLogger("");
        }
        public GoogleCSVWriter(string p_DestinationFolderPath)
        {
            // Stored as given, with no existence check here; a missing folder only shows up as a
            // logged error when the first contact creates the file.
            m_DestinationFolderPath = p_DestinationFolderPath;
            m_guid = Guid.NewGuid();
            m_ObjLogger = LogManager.GetLogger("");
        }
        #endregion 

        /// <summary>
        /// Folders produce no output of their own in this format, so the call is accepted and
        /// reported as successful without touching the file.
        /// </summary>
        public bool AddFolder(Folder p_objFolder)
        {
            return true;
        }
        /// <summary>
        /// Chooses a file name that does not exist yet, writes the header row to it and marks the
        /// file as created. It is called lazily from AddItem on the first contact rather than from
        /// a constructor, so a run with no contacts leaves no file behind.
        /// </summary>
        void CreateCSVFile()
        {
            // Any failure, such as a missing folder or denied access, is logged and swallowed. The
            // caller learns of it only when its own later append fails.
            try
            {
                // Base name and extension are kept apart so a number in parentheses can be
                // inserted between them when the plain name is taken.
                string reportNameBase = "GoogleContacts";
                string reportNameExt = ".csv";
                string strColumnHeader = null;
                // This column order is the contract AddItem's row building must follow cell by
                // cell. It has 121 columns: Type/Value pairs for e-mail, phone, relation, website,
                // calendar link and event, a Type/Service/Value triple for IM, and a nine-column
                // group for each of three addresses.
                strColumnHeader = "Name,Given Name,Additional Name,Family Name,Yomi Name,Given Name Yomi,Additional Name Yomi,Family Name Yomi,Name Prefix,Name Suffix,Initials,Nickname,Short Name,Maiden Name,Birthday,Gender,Location,Billing Information,Directory Server,Mileage,Occupation,	Hobby,	Sensitivity,Priority,Subject,Notes,Group Membership,E-mail 1 - Type,E-mail 1 - Value,E-mail 2 - Type,E-mail 2 - Value,IM 1 - Type,IM 1 - Service,IM 1 - Value,Phone 1 - Type,Phone 1 - Value,Phone 2 - Type,Phone 2 - Value,Phone 3 - Type,Phone 3 - Value,Phone 4 - Type,	Phone 4 - Value,Phone 5 - Type,	Phone 5 - Value,Phone 6 - Type,Phone 6 - Value,Phone 7 - Type,Phone 7 - Value,Phone 8 - Type,Phone 8 - Value,Phone 9 - Type,Phone 9 - Value,Phone 10 - Type,Phone 10 - Value,Phone 11 - Type,Phone 11 - Value,Phone 12 - Type,Phone 12 - Value,Phone 13 - Type,Phone 13 - Value,Phone 14 - Type,Phone 14 - Value,Phone 15 - Type,Phone 15 - Value,Phone 16 - Type,Phone 16 - Value,Phone 17 - Type,Phone 17 - Value,Phone 18 - Type,Phone 18 - Value,Address 1 - Type,Address 1 - Formatted,Address 1 - Street,Address 1 - City,Address 1 - PO Box,Address 1 - Region,Address 1 - Postal Code,Address 1 - Country,Address 1 - Extended Address,Address 2 - Type,Address 2 - Formatted,Address 2 - Street,Address 2 - City,Address 2 - PO Box,Address 2 - Region,Address 2 - Postal Code,Address 2 - Country,Address 2 - Extended Address,Address 3 - Type,Address 3 - Formatted,Address 3 - Street,Address 3 - City,Address 3 - PO Box,Address 3 - Region,Address 3 - Postal Code,Address 3 - Country,Address 3 - Extended Address,Organization 1 - Type,Organization 1 - Name,Organization 1 - Yomi Name,Organization 1 - Title,Organization 1 - Department,Organization 1 - Symbol,Organization 1 - Location,Organization 1 - Job Description,Relation 1 - Type,Relation 1 - Value,Relation 2 - Type,Relation 2 - Value,Relation 3 - Type,Relation 3 - Value,Website 1 - Type,Website 1 - Value,Website 2 - Type,Website 2 - Value,Website 3 - Type,Website 3 - Value,Calendar Link 1 - Type,Calendar Link 1 - Value,Event 1 - Type,Event 1 - Value";
                string reportPath = m_DestinationFolderPath + @"\" + reportNameBase + reportNameExt;

                // An existing export is never chosen again: when the plain name is taken, numbered
                // names are probed starting at (1).
                if (File.Exists(reportPath))
                {
                    // The probe loop post-increments i on every test, so when it stops i is one
                    // past the free number, and the decrement below brings it back. For example,
                    // if GoogleContacts(1).csv exists and GoogleContacts(2).csv does not, the
                    // tests run with 1 and 2, i ends at 3, and the chosen name is
                    // GoogleContacts(2).csv.
                    int i = 1;
                    while (File.Exists(m_DestinationFolderPath + @"\" + reportNameBase + "(" + i++ + ")" + reportNameExt)) ;
                    // Rebuilds the path with the free number, because the loop only tested names
                    // and kept none.
                    reportPath = m_DestinationFolderPath + @"\" + reportNameBase + "(" + (--i) + ")" + reportNameExt;
                }
                // Recorded before the header is written, so if writing fails the path is still set
                // and AddItem's append targets it.
                m_DestinationFilePath = reportPath;
                // Append set to false creates the file, truncating it if it appeared since the
                // check. Encoding.UTF8 puts a byte-order mark at the start of the new file; the
                // later appends open a non-empty file and add no further mark.
                using (var writer = new StreamWriter(reportPath, false, Encoding.UTF8))
                    writer.WriteLine(strColumnHeader);

                // Set only after the header has been written and the writer closed by its using
                // block; an exception before this point leaves it false.
                m_CSVFileCreated = true;
                
            }
            catch (Exception ex)
            {
                // Only the message and stack trace are logged; the exception does not reach
                // AddItem.
                m_ObjLogger.Error("GoogleCSVWriter->CreateCSVFile :: " + ex.Message);
                m_ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Formats one item as a CSV row that matches the header and appends it to the output file,
        /// returning whether it was written. Distribution lists return false with no log and no
        /// event; any other non-contact item is logged and returns false. Each cell is either a
        /// double-quoted value or empty. Double quotes inside values become spaces, so commas or
        /// line breaks stay inside their quoted cell and no value can close its quotes early.
        /// </summary>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            // Starts false, so every path that does not reach the final append returns false.
            bool m_IsItemAdded = false;
            // The whole row is built in memory and written in one WriteLine at the end, so a
            // contact that throws part way leaves no partial row in the file.
            string strBuildString = "";
            try
            {
                string rowCol = "";
                // A null p_objParams throws here. The catch logs it and the method returns false,
                // and the null-conditional test after the catch skips event reporting.
                if (p_objParams.objGenericMsgItem is ContactItem)
                {
                    // Lazy creation on the first contact; later contacts find the flag set and
                    // reuse m_DestinationFilePath.
                    if (!m_CSVFileCreated)
                    {
                        //create the csv file
                        CreateCSVFile();
                    }
                    // The as-cast cannot yield null here because the type was just tested.
                    ContactItem objContact = (p_objParams.objGenericMsgItem as ContactItem);

                    // Name column: each non-empty part from Title to Suffix is added with a
                    // trailing space, and quotes are replaced afterwards. Example: Title "Dr",
                    // FirstName "Ann" and LastName "Lee", with the rest empty, give "Dr Ann Lee "
                    // with its trailing space kept.
                    if (!String.IsNullOrEmpty(objContact.Title))
                        rowCol = objContact.Title + " ";
                    if (!String.IsNullOrEmpty(objContact.FirstName))
                        rowCol = rowCol + objContact.FirstName + " ";
                    if (!String.IsNullOrEmpty(objContact.MiddleName))
                        rowCol = rowCol + objContact.MiddleName + " ";
                    if (!String.IsNullOrEmpty(objContact.LastName))
                        rowCol = rowCol + objContact.LastName + " ";
                    if (!String.IsNullOrEmpty(objContact.Suffix))
                        rowCol = rowCol + objContact.Suffix + " ";
                    // The Name cell is always quoted, even when all parts are empty, unlike the
                    // other columns, which become a bare comma when their source value is empty.
                    strBuildString = "\"" + rowCol.Replace("\"", " ") + "\",";

                    // Given Name, Additional Name and Family Name come from FirstName, MiddleName
                    // and LastName. An empty value writes only the separating comma, so later
                    // columns keep their positions.
                    if (!String.IsNullOrEmpty(objContact.FirstName))
                        rowCol = "\"" + objContact.FirstName.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;
                    
                    if (!String.IsNullOrEmpty(objContact.MiddleName))
                        rowCol = "\"" + objContact.MiddleName.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.LastName))
                        rowCol = "\"" + objContact.LastName.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;

                    // The reset is needed because rowCol still holds the Family Name cell. Yomi
                    // Name joins YomiFirstName and YomiLastName with a space, so "A" and "B" give
                    // "A B", and YomiFirstName alone keeps a trailing space.
                    rowCol = "";
                    if (!String.IsNullOrEmpty(objContact.YomiFirstName))
                        rowCol = objContact.YomiFirstName.Replace("\"", " ") + " ";
                    if (!String.IsNullOrEmpty(objContact.YomiLastName))
                        rowCol = rowCol + objContact.YomiLastName.Replace("\"", " ");
                    strBuildString = strBuildString + "\"" + rowCol + "\",";

                    if (!String.IsNullOrEmpty(objContact.YomiFirstName))
                        rowCol = "\"" + objContact.YomiFirstName.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;

                    // This bare comma is the empty Additional Name Yomi column, between the Given
                    // Name Yomi and Family Name Yomi cells.
                    strBuildString = strBuildString + ",";
                    if (!String.IsNullOrEmpty(objContact.YomiLastName))
                        rowCol = "\"" + objContact.YomiLastName.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;

                    // Title fills Name Prefix and Suffix fills Name Suffix, besides their use in
                    // the combined Name column.
                    if (!String.IsNullOrEmpty(objContact.Title))
                        rowCol = "\"" + objContact.Title.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;
                    
                    if (!String.IsNullOrEmpty(objContact.Suffix))
                        rowCol = "\"" + objContact.Suffix.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.Initials))
                        rowCol = "\"" + objContact.Initials.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.NickName))
                        rowCol = "\"" + objContact.NickName.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;

                    // ReferredBy takes the column position after Nickname, and the bare comma that
                    // follows leaves the next column empty before Birthday.
                    if (!String.IsNullOrEmpty(objContact.ReferredBy))
                        rowCol = "\"" + objContact.ReferredBy.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;
                    strBuildString = strBuildString + ",";   //short name
                    // DateTime.MinValue marks an unset birthday. It is detected by comparing the
                    // value directly, independent of the current culture's date format.
                    if (objContact.Birthday != DateTime.MinValue)
                    {
                        // ToShortDateString formats with the current culture's short date pattern,
                        // so this cell's text depends on the machine's culture settings;
                        // Anniversary below is built in a fixed order instead.
                        rowCol = objContact.Birthday.Date.ToShortDateString() + ",";
                    }
                    else
                        rowCol = ",";

                    strBuildString = strBuildString + rowCol;
                    // Gender code 1 writes Female and 2 writes Male; 0 or any other value leaves
                    // the column empty.
                    if (objContact.Gender == 1)
                    {
                        rowCol = "Female,";
                    }
                    else if (objContact.Gender == 2)
                    {
                        rowCol = "Male,";
                    }
                    else
                        rowCol = ",";

                    strBuildString = strBuildString + rowCol;

                    // Location is written here as its own column and again inside the organization
                    // block.
                    if (!String.IsNullOrEmpty(objContact.Location))
                        rowCol = "\"" + objContact.Location.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.BillingInformation))
                        rowCol = "\"" + objContact.BillingInformation.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;

                    // After the empty Directory Server cell, Mileage follows, then JobTitle in the
                    // Occupation column.
                    strBuildString = strBuildString + ",";      //Directory
                    if (!String.IsNullOrEmpty(objContact.Mileage))
                        rowCol = "\"" + objContact.Mileage.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;

                    // JobTitle is used twice: here for Occupation, and later for the organization
                    // Title column.
                    if (!String.IsNullOrEmpty(objContact.JobTitle))
                        rowCol = "\"" + objContact.JobTitle.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.Hobby))
                        rowCol = "\"" + objContact.Hobby.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;

                    // Importance goes into Priority only when it is greater than zero, written as
                    // its number in quotes; 0 or a negative value leaves the column empty.
                    strBuildString = strBuildString + ",";  //sensitivty
                    if (objContact.Importance > 0)
                        rowCol = "\"" + objContact.Importance.ToString().Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;

                    // Subject fills the Subject column and is also the text reported in ItemInfo
                    // for this contact.
                    if (!String.IsNullOrEmpty(objContact.Subject))
                        rowCol = "\"" + objContact.Subject.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;

                    // Body fills Notes. Because it is quoted, its line breaks stay inside the cell
                    // for CSV readers that honour quoted fields, although the row then spans
                    // several physical lines in the file.
                    if (!String.IsNullOrEmpty(objContact.Body))
                        rowCol = "\"" + objContact.Body.Replace("\"", " ") + "\",";
                    else
                        rowCol = ",";
                    strBuildString = strBuildString + rowCol;
                    
                    // Bare comma for the empty Group Membership column. Both e-mail pairs are
                    // typed Other, and each missing address writes two commas to keep the Type and
                    // Value columns aligned.
                    strBuildString = strBuildString + ",";
                    rowCol = "";
                    if (!String.IsNullOrEmpty(objContact.Email1Address))
                    {
                        rowCol = "Other,\"" + objContact.Email1Address.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    if (!String.IsNullOrEmpty(objContact.Email2Address))
                    {
                        rowCol = rowCol + "Other,\"" + objContact.Email2Address.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",,";
                    strBuildString = strBuildString + rowCol;
                    // The IM triple is Type, Service, Value. A non-empty IMAddress writes type
                    // MSN, an empty Service and the address; an empty one writes three commas.
                    if (!String.IsNullOrEmpty(objContact.IMAddress))
                    {
                        rowCol = "MSN,,\"" + objContact.IMAddress.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,,";
                    strBuildString = strBuildString + rowCol;
                    // Eighteen phone pairs follow in fixed order, each a type label and a quoted
                    // number, or two commas when the number is empty. This fills the eighteen
                    // Phone Type/Value pairs by position, whichever numbers exist.
                    if (!String.IsNullOrEmpty(objContact.PagerNumber))
                    {
                        rowCol = "Pager,\"" + objContact.PagerNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;
                    
                    // Home and Home2 both carry the label Home, as the two business numbers both
                    // carry Work; the numbers are told apart only by position.
                    if (!String.IsNullOrEmpty(objContact.HomeTelephoneNumber))
                    {
                        rowCol = "Home,\"" + objContact.HomeTelephoneNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.Home2TelephoneNumber))
                    {
                        rowCol = "Home,\"" + objContact.Home2TelephoneNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.HomeFaxNumber))
                    {
                        rowCol = "Home Fax,\"" + objContact.HomeFaxNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.OtherTelephoneNumber))
                    {
                        rowCol = "Other,\"" + objContact.OtherTelephoneNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;
                    
                    if (!String.IsNullOrEmpty(objContact.AssistantTelephoneNumber))
                    {
                        rowCol = "Assistant,\"" + objContact.AssistantTelephoneNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.BusinessTelephoneNumber))
                    {
                        rowCol = "Work,\"" + objContact.BusinessTelephoneNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.Business2TelephoneNumber))
                    {
                        rowCol = "Work,\"" + objContact.Business2TelephoneNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.TTYTDDTelephoneNumber))
                    {
                        rowCol = "TTY/TDD,\"" + objContact.TTYTDDTelephoneNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.CarTelephoneNumber))
                    {
                        rowCol = "Car,\"" + objContact.CarTelephoneNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.PrimaryTelephoneNumber))
                    {
                        rowCol = "Main,\"" + objContact.PrimaryTelephoneNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.CompanyMainTelephoneNumber))
                    {
                        rowCol = "Company Main,\"" + objContact.CompanyMainTelephoneNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.CallbackTelephoneNumber))
                    {
                        rowCol = "Callback,\"" + objContact.CallbackTelephoneNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.MobileTelephoneNumber))
                    {
                        rowCol = "Mobile,\"" + objContact.MobileTelephoneNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.TelexNumber))
                    {
                        rowCol = "Telex,\"" + objContact.TelexNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.OtherFaxNumber))
                    {
                        // Only this number has trailing NUL characters trimmed before the quote
                        // replacement; other fields are written as they arrive.
                        rowCol = "Other Fax,\"" + objContact.OtherFaxNumber.TrimEnd(new Char[] {'\0'}).Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.RadioTelephoneNumber))
                    {
                        rowCol = "Radio,\"" + objContact.RadioTelephoneNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;

                    if (!String.IsNullOrEmpty(objContact.ISDNNumber))
                    {
                        rowCol = "ISDN,\"" + objContact.ISDNNumber.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = ",,";
                    strBuildString = strBuildString + rowCol;

                    // Each address fills nine columns. These are a type label, the street copied
                    // into both Formatted and Street, then City, PO Box, Region, Postal Code and
                    // Country, and finally the full address text in Extended Address. The label is
                    // written even when every part is empty.
                    if (!String.IsNullOrEmpty(objContact.BusinessAddressStreet))
                    {
                        rowCol = "Work,\"" + objContact.BusinessAddressStreet.Replace("\"", " ") + "\",\"" +objContact.BusinessAddressStreet.Replace("\"", " ") +"\",";
                    }
                    else
                        rowCol = "Work,,,";

                    if (!String.IsNullOrEmpty(objContact.BusinessAddressCity))
                    {
                        rowCol = rowCol + "\"" + objContact.BusinessAddressCity.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";

                    if (!String.IsNullOrEmpty(objContact.BusinessAddressPostOfficeBox))
                    {
                        rowCol = rowCol + "\"" + objContact.BusinessAddressPostOfficeBox.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";

                    if (!String.IsNullOrEmpty(objContact.BusinessAddressState))
                    {
                        rowCol = rowCol + "\"" + objContact.BusinessAddressState.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";

                    if (!String.IsNullOrEmpty(objContact.BusinessAddressPostalCode))
                    {
                        rowCol = rowCol + "\"" + objContact.BusinessAddressPostalCode.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";

                    if (!String.IsNullOrEmpty(objContact.BusinessAddressCountry))
                    {
                        rowCol = rowCol + "\"" + objContact.BusinessAddressCountry.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";

                    if (!String.IsNullOrEmpty(objContact.BusinessAddress))
                    {
                        rowCol = rowCol + "\"" + objContact.BusinessAddress.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";
                        // Although it is indented under the else, this statement is outside it, so
                        // the business address block is appended for every contact.
                        strBuildString = strBuildString + rowCol;

                    // Same nine-column layout with the label Home, filling the Address 2 columns.
                    if (!String.IsNullOrEmpty(objContact.HomeAddressStreet))
                    {
                        rowCol = "Home,\"" + objContact.HomeAddressStreet.Replace("\"", " ") + "\",\"" + objContact.HomeAddressStreet.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = "Home,,,";

                    if (!String.IsNullOrEmpty(objContact.HomeAddressCity))
                    {
                        rowCol = rowCol + "\"" + objContact.HomeAddressCity.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";

                    if (!String.IsNullOrEmpty(objContact.HomeAddressPostOfficeBox))
                    {
                        rowCol = rowCol + "\"" + objContact.HomeAddressPostOfficeBox.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";

                    if (!String.IsNullOrEmpty(objContact.HomeAddressState))
                    {
                        rowCol = rowCol + "\"" + objContact.HomeAddressState.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";

                    if (!String.IsNullOrEmpty(objContact.HomeAddressPostalCode))
                    {
                        rowCol = rowCol + "\"" + objContact.HomeAddressPostalCode.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";

                    if (!String.IsNullOrEmpty(objContact.HomeAddressCountry))
                    {
                        rowCol = rowCol + "\"" + objContact.HomeAddressCountry.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";

                    if (!String.IsNullOrEmpty(objContact.HomeAddress))
                    {
                        rowCol = rowCol + "\"" + objContact.HomeAddress.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";
                    strBuildString = strBuildString + rowCol;

                    // Same layout with the label Other, filling the Address 3 columns.
                    if (!String.IsNullOrEmpty(objContact.OtherAddressStreet))
                    {
                        rowCol = "Other,\"" + objContact.OtherAddressStreet.Replace("\"", " ") + "\",\"" + objContact.OtherAddressStreet.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = "Other,,,";

                    if (!String.IsNullOrEmpty(objContact.OtherAddressCity))
                    {
                        rowCol = rowCol + "\"" + objContact.OtherAddressCity.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";

                    if (!String.IsNullOrEmpty(objContact.OtherAddressPostOfficeBox))
                    {
                        rowCol = rowCol + "\"" + objContact.OtherAddressPostOfficeBox.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";

                    if (!String.IsNullOrEmpty(objContact.OtherAddressState))
                    {
                        rowCol = rowCol + "\"" + objContact.OtherAddressState.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";

                    if (!String.IsNullOrEmpty(objContact.OtherAddressPostalCode))
                    {
                        rowCol = rowCol + "\"" + objContact.OtherAddressPostalCode.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";

                    if (!String.IsNullOrEmpty(objContact.OtherAddressCountry))
                    {
                        rowCol = rowCol + "\"" + objContact.OtherAddressCountry.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";

                    if (!String.IsNullOrEmpty(objContact.OtherAddress))
                    {
                        rowCol = rowCol + "\"" + objContact.OtherAddress.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + ",";
                        // As with the business block, this runs for every contact whatever its
                        // indentation suggests.
                        strBuildString = strBuildString + rowCol;
                    
                    // Organization columns: Type stays empty, CompanyName fills Name and Yomi Name
                    // stays empty, followed by Title and Department, eight columns in all.
                    if (!String.IsNullOrEmpty(objContact.CompanyName))
                    {
                        rowCol = ",\"" + objContact.CompanyName.Replace("\"", " ") + "\",,";
                    }
                    else
                        rowCol = ",,,";

                    if (!String.IsNullOrEmpty(objContact.JobTitle))
                        rowCol = rowCol + "\"" + objContact.JobTitle.Replace("\"", " ") + "\",";
                    else
                        rowCol = rowCol + ",";

                    if (!String.IsNullOrEmpty(objContact.Department))
                        rowCol = rowCol + "\"" + objContact.Department.Replace("\"", " ") + "\",";
                    else
                        rowCol = rowCol + ",";

                    // Location repeats the value already written to the earlier Location column.
                    // The commas around it supply the empty Symbol and Job Description columns.
                    if (!String.IsNullOrEmpty(objContact.Location))
                        rowCol = rowCol + ",\"" + objContact.Location.Replace("\"", " ") + "\",,";
                    else
                        rowCol = rowCol + ",,,";
                    strBuildString = strBuildString + rowCol;

                    // The three relation pairs always carry their labels Manager, Assistant and
                    // Spouse, with an empty Value when the name is missing.
                    if (!String.IsNullOrEmpty(objContact.ManagerName))
                    {
                        rowCol = "Manager,\"" + objContact.ManagerName.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = "Manager,,";

                    if (!String.IsNullOrEmpty(objContact.AssistantName))
                    {
                        rowCol = rowCol + "Assistant,\"" + objContact.AssistantName.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + "Assistant,,";
                    if (!String.IsNullOrEmpty(objContact.Spouse))
                    {
                        rowCol = rowCol + "Spouse,\"" + objContact.Spouse.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = rowCol + "Spouse,,";
                    strBuildString = strBuildString + rowCol;

                    // Website 1 is labelled Work even when WebPage is empty.
                    if (!String.IsNullOrEmpty(objContact.WebPage))
                    {
                        rowCol = "Work,\"" + objContact.WebPage.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = "Work,,";
                    strBuildString = strBuildString + rowCol;

                    // The Free Busy pair fills the second website Type/Value columns. The four
                    // bare commas after it leave the third website pair and the calendar link pair
                    // empty.
                    if (!String.IsNullOrEmpty(objContact.InternetFreeBusyAddress))
                    {
                        rowCol = "Free Busy,\"" + objContact.InternetFreeBusyAddress.Replace("\"", " ") + "\",";
                    }
                    else
                        rowCol = "Free Busy,,";

                    strBuildString = strBuildString + rowCol + ",,,,";

                    // The same MinValue test as for Birthday. The date itself is
                    // built explicitly as M/D/YYYY without zero padding; for example, 5 March 2010
                    // becomes 3/5/2010.
                    if (objContact.Anniversary != DateTime.MinValue)
                    {
                        // Fills the single Event Type/Value pair, with the label written even when
                        // no date is set. Every row therefore ends with a comma after its last
                        // cell.
                        rowCol = "Anniversary,";
                        rowCol = rowCol + objContact.Anniversary.Month.ToString() + "/";
                        rowCol = rowCol + objContact.Anniversary.Day.ToString() + "/";
                        rowCol = rowCol + objContact.Anniversary.Year.ToString() + ",";
                    }
                    else
                        rowCol = "Anniversary,,";
                    strBuildString = strBuildString + rowCol;

                    // Each contact reopens the file in append mode and closes it when the using
                    // block ends, so the row is on disk when AddItem returns. If
                    // m_DestinationFilePath is still unset because creation failed early, this
                    // constructor throws and the contact is reported as failed.
                    using (var writer = new StreamWriter(m_DestinationFilePath, true, Encoding.UTF8))
                        writer.WriteLine(strBuildString);

                    // Set only after the write completes, so the return value and the event below
                    // show whether the row reached the file.
                    m_IsItemAdded = true;
                }
                else if (p_objParams.objGenericMsgItem is DistListItem)
                {
                }
                else
                {
                    // No event is raised for these items, because the reporting below tests for
                    // ContactItem.
                    m_ObjLogger.Error("Exporting item is not Contact or Group Contact.");
                    m_IsItemAdded = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception from formatting, file creation or the append lands here. The
                // contact is then reported as a failure below, and nothing is rethrown.
                m_IsItemAdded = false;
                m_ObjLogger.Error("GoogleCSVWriter->AddItem :: " + ex.Message);
                m_ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            // Each contact's outcome is reported, as the other writers report their items.
            if (p_objParams?.objGenericMsgItem is ContactItem)
            {
                // SavedFilePath may be null when the file was never created.
                ItemInfo objInfo = new ItemInfo { Subject = p_objParams.objGenericMsgItem.Subject, Type = ItemType.Contact, SavedFilePath = m_DestinationFilePath };
                // Exactly one of the two events is raised per contact, and it reaches handlers
                // only if one is attached.
                if (m_IsItemAdded)
                    RaiseOnExportSuccess(objInfo);
                else
                    RaiseOnExportFailure(objInfo);
            }
            return m_IsItemAdded;
        }

        public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotImplementedException();
        }

        public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the Guid fixed at construction, the same value on every call to this instance.
        /// </summary>
        public Guid GetWriterID()
        {
            return m_guid;
        }

        /// <summary>
        /// Each Raise helper checks for subscribers before invoking, so raising with no handler
        /// attached does nothing.
        /// </summary>
        public void RaiseOnExportDriveFull()
        {
            if (OnExportDriveFull != null)
            {
                OnExportDriveFull();
            }
        }

        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
            {
                OnExportFailure(p_Info);
            }
        }

        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
            {
                OnExportSuccess(p_Info);
            }
        }

        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            if (onExportFileNameChanged != null)
            {
                onExportFileNameChanged(p_objEptFileInfo);
            }
        }

        /// <summary>
        /// Nothing is held between calls: every StreamWriter in this class is closed by its using
        /// block, so there is no open file left to release.
        /// </summary>
        public void Release()
        {
        }
    }
}

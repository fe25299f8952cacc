/*
 * Exports one contact item as a plain-text file and copies its attachments into a folder beside it
 * that is named after the text file. SaveContact runs the steps in order: it cleans the file name,
 * builds the text by reading the contact's properties through reflection, moves or shortens the
 * target path when it is too long or already taken, writes the text, and then saves the
 * attachments. The shared Helper supplies the property order, name cleaning, HTML/RTF-to-text
 * conversion and unique file names. Two events report a relocated path and a full disk. Failures
 * are logged through Message.m_objLogger instead of being thrown.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.MessagingHelper;

namespace TxtWriter
{
    internal class ContactTxt
    {
        /// <summary>
        /// Used as the class prefix in every log entry this class writes.
        /// </summary>
        public string CLASS_NAME = "ContactTxt";
        /// <summary>
        /// Shared helper that supplies the ordered contact property list, file-name cleaning, body
        /// conversion and unique-name generation. It must be non-null before any save method runs.
        /// </summary>
        Helper m_objHelper = null;
        public ContactTxt(Helper p_objHelper)
        {
            this.m_objHelper = p_objHelper;
        }

        /// <summary>
        /// Returns only the result of writing the text file; attachments are saved afterwards
        /// whether or not that write succeeded, and their result is ignored. SavedFilePath returns
        /// the final path, which may have been moved or renamed, and FileNameChanged is true only
        /// when the path was over the length limit. When f_diskFullInfo is false, nothing is
        /// written and the method returns false.
        /// </summary>
        internal bool SaveContact(CreateParams p_objParams, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            string METHOD_NAME = "SaveContact";
            bool blnSuccess = false;
            SavedFilePath = string.Empty;
            FileNameChanged = false;
            string p_contacts = string.Empty;
            bool ExceedsLongPath = false;
            string tmpCntFileName = String.Empty;
            try
            {
                tmpCntFileName = (m_objHelper.RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension));
                // Trailing backslashes are trimmed so that exactly one separator joins the folder
                // and the name; "C:\out\" plus "Bob" gives "C:\out\Bob.txt".
                SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + @"\" + tmpCntFileName + ".txt";
                p_contacts = getContatcsFormattedTxt(p_objParams);
                // Must run after the path is built and before writing, because it can swap an
                // existing or over-long path for a new one through the ref argument.
                ExceedsLongPath = GetShortFilePathIfExceedsLongPath(p_objParams.ShortFolderPath, ref SavedFilePath);
                FileNameChanged = ExceedsLongPath;
                blnSuccess = writeFileToDisk(SavedFilePath, f_diskFullInfo, p_contacts);
                saveAttachmentToDisk(SavedFilePath, p_objParams.objGenericMsgItem, f_diskFullInfo);
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + METHOD_NAME + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return blnSuccess;
        }

        /// <summary>
        /// Builds the text in the order of m_objHelper.m_ObjContactList and reads each named
        /// property by reflection. Each line is written as a padded label followed by its value.
        /// Only one body section is output.
        /// </summary>
        private string getContatcsFormattedTxt(CreateParams p_objParams)
        {
            string METHOD_NAME = "getContatcsFormattedTxt";
            StringBuilder sbBody = null;
            string propertyName = string.Empty;
            object objValue = null;
            ContactItem objCntItem = null;
            PropertyInfo[] oListProps = null;
            // Starts true and becomes false once any body is written. Whichever of HTMLBody,
            // RTFBody or Body first has a value in the list order is the only body included.
            bool htmlPrior = true;
            try
            {
                objCntItem = p_objParams.objGenericMsgItem as ContactItem;
                oListProps = objCntItem.GetType().GetProperties();

                sbBody = new StringBuilder();
                foreach (string str in m_objHelper.m_ObjContactList)
                {
                    propertyName = str;
                    try
                    {
                        // A name with no matching property makes GetProperty return null, so the
                        // call throws and the catch below swallows the error.
                        objValue = objCntItem.GetType().GetProperty(propertyName).GetValue(objCntItem);
                    }
                    catch(Exception ex)
                    {

                    }
                    if (propertyName == "HTMLBody" && objValue != null && htmlPrior)
                    {
                        sbBody.AppendLine().AppendLine();
                        // The HTML is converted to text by the helper, which is given the temp
                        // storage folder and the HTML extension.
                        sbBody.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(objValue.ToString(), p_objParams.TempStorageFolderPath, Message.HtmlFileExtension)).AppendLine();
                        htmlPrior = false;
                    }
                    if (propertyName == "RTFBody" && objValue != null && htmlPrior)
                    {
                        sbBody.AppendLine().AppendLine();
                        // RTF goes through the same helper converter, but with the RTF extension.
                        sbBody.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(objValue.ToString(), p_objParams.TempStorageFolderPath, Message.RtfFileExtension)).AppendLine();
                        htmlPrior = false;
                    }
                    if (propertyName == "Body" && objValue != null && htmlPrior)
                    {
                        sbBody.AppendLine().AppendLine();
                        sbBody.AppendFormat("{0,-12}", objValue.ToString()).AppendLine();
                        htmlPrior = false;
                    }

                    // The attachment line comes from the message item's attachment collection
                    // itself, not from the reflected value, and is written only when there is at
                    // least one attachment.
                    if (propertyName == "Attachments")
                        if (p_objParams.objGenericMsgItem.Attachments != null && p_objParams.objGenericMsgItem.Attachments.Count > 0)
                            sbBody.AppendFormat(getFormattedValue(), "Attachments:", m_objHelper.getAttchmentName(p_objParams.objGenericMsgItem)).AppendLine().AppendLine().AppendLine();

                    // Body and attachment names are excluded here because they were handled above;
                    // any other non-null property becomes one "Name:" line.
                    if (objValue != null && (propertyName != "HTMLBody" && propertyName != "RTFBody" && propertyName != "Body" && propertyName != "Attachments"))
                    {
                        // The sender address is labelled "From:" instead of using its property
                        // name.
                        if (propertyName == "SenderEmailAddress")
                            sbBody.AppendFormat(getFormattedValue(), "From:", objValue.ToString()).AppendLine();
                        else
                            sbBody.AppendFormat(getFormattedValue(), propertyName + ConcatenateColon(), objValue.ToString()).AppendLine();
                    }
                }
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + METHOD_NAME + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                oListProps = null;
            }
            return sbBody.ToString();
        }

        private string ConcatenateColon()
        {
            string colon =  ":";
            return colon;
        }

        /// <summary>
        /// The while loop runs its body at most once, only when p_diskFullInfo is true; otherwise
        /// it returns false without writing anything.
        /// </summary>
        private bool writeFileToDisk(string SavedFilePath, bool p_diskFullInfo, string p_strContactsContent)
        {
            bool blWriteFile = false;
            while (p_diskFullInfo)
            {
                try
                {
                    File.WriteAllText(SavedFilePath, p_strContactsContent);
                    blWriteFile = true;
                }
                catch (Exception ex)
                {
                    Message.m_objLogger.Error(CLASS_NAME + "->writeFileToDisk :: ", ex);
                    Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);

                    // A full disk is detected by matching the exception message text. It raises
                    // eExportDriveFull so subscribers can react, and the method returns false.
                    if (ex.Message.Contains("There is not enough space on the disk"))
                    {
                        raiseEvent();
                        blWriteFile = false;
                        break;
                    }
                    else
                    {
                        blWriteFile = false;
                    }
                }
                break;
            }
            return blWriteFile;
        }

        /// <summary>
        /// Writes each attachment into a folder named after the text file; "C:\out\Bob.txt" gives
        /// the folder "C:\out\Bob". Embedded Mail items are converted to EML or MSG, and other
        /// attachments are written as raw bytes. Returns true unless a full disk or another outer
        /// error stops the work.
        /// </summary>
        public bool saveAttachmentToDisk(string p_savePath, GenericMessageItem p_GenericMessageItem, bool p_blDiskFullInfo)
        {
            string METHOD_NAME = "saveAttachmentToDisk";
            bool returnVal = false;
            bool status = false;
            FileStream fs = null;
            // Counts duplicate names across all attachments in this call, so the suffixes go 0, 1,
            // 2 in the order the attachments are processed.
            int cntr = 0;
            try
            {
                    //set up new dir path to save resources
                    string fName = Path.GetFileNameWithoutExtension(p_savePath);
                    string path = Path.GetDirectoryName(p_savePath);
                    string attDirPath = path + Path.DirectorySeparatorChar + fName;
                    //create directory
                    while (p_blDiskFullInfo)
                    {
                        try
                        {
                            // With no attachments, no folder is created and status still becomes
                            // true.
                            if (p_GenericMessageItem.Attachments != null && p_GenericMessageItem.Attachments.Count > 0)
                            {
                                if (!Directory.Exists(attDirPath))
                                    Directory.CreateDirectory(attDirPath);

                                foreach (Attachment oAttachment in p_GenericMessageItem.Attachments)
                                {
                                    try
                                    {
                                    // The display name is reduced to its last path segment, so the
                                    // file always lands inside attDirPath.
                                    string fileName = attDirPath + Path.DirectorySeparatorChar + GetAttachmentFileName(oAttachment.DisplayName);
                                    if (!string.IsNullOrEmpty(oAttachment.Extension))
                                    {
                                        // Appends the extension when the name lacks it;
                                        // DisplayName "report" with Extension ".pdf" gives
                                        // "report.pdf".
                                        if (!fileName.EndsWith(oAttachment.Extension))
                                            fileName = fileName + GetAttachmentFileName(oAttachment.Extension);
                                    }

                                    // The embedded item is recognised by comparing its runtime
                                    // type name as a string.
                                    if (oAttachment.IsEmbeded && oAttachment.EmbeddedMessage != null && oAttachment.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
                                    {
                                        MailManipulator mailManipulator = new MailManipulator();
                                        // An empty or ".eml" extension produces EML and ".msg"
                                        // produces MSG. An embedded mail with any other extension
                                        // writes no file.
                                        if (string.IsNullOrEmpty(oAttachment.Extension) || oAttachment.Extension.ToLower() == ".eml")
                                        {
                                            Mail item = (Mail)oAttachment.EmbeddedMessage;
                                            mailManipulator.convertEmailItemToEml(ref item, fileName, fileName);
                                        }
                                        else if (string.IsNullOrEmpty(oAttachment.Extension) || oAttachment.Extension.ToLower() == ".msg")
                                        {
                                            Mail item = (Mail)oAttachment.EmbeddedMessage;
                                            mailManipulator.convertEmailItemToMsg(ref item, fileName, fileName);
                                        }
                                        mailManipulator = null;
                                    }
                                    else
                                    {
                                        if (oAttachment.AsArray != null)
                                        {
                                            if (!Directory.Exists(attDirPath))
                                                Directory.CreateDirectory(attDirPath);
                                            // A file with the same name from an earlier attachment
                                            // makes the else branch add the counter.
                                            if (!File.Exists(fileName))
                                            {
                                                using (fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
                                                {
                                                    fs.Write(oAttachment.AsArray, 0, oAttachment.AsArray.Length);
                                                }
                                            }
                                            else
                                            {
                                                // The counter is added to the bare display name, not
                                                // to the extension-adjusted name; a second "a.pdf"
                                                // becomes "a.pdf0". FileMode.Create replaces any
                                                // file that already has that numbered name.
                                                fileName = attDirPath + Path.DirectorySeparatorChar + GetAttachmentFileName(oAttachment.DisplayName) + cntr++;

                                                using (fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
                                                {
                                                    fs.Write(oAttachment.AsArray, 0, oAttachment.AsArray.Length);
                                                }
                                            }
                                        }
                                    }
                                    }
                                    catch (Exception exAtt)
                                    {
                                        // Disk-full errors are rethrown so that the outer handler
                                        // stops the whole loop; any other error is logged, and the
                                        // next attachment is still tried.
                                        if (exAtt.Message.Contains("There is not enough space on the disk"))
                                            throw;
                                        Message.m_objLogger.Error(CLASS_NAME + "->" + METHOD_NAME + " :: ", exAtt);
                                    }
                                }
                            }
                            status = true;
                        }
                        catch (Exception ex1)
                        {
                            // Raises eExportDriveFull and returns false for a full disk; other
                            // errors from outside the per-attachment block are logged and also
                            // return false.
                            if (ex1.Message.Contains("There is not enough space on the disk"))
                            {
                                raiseEvent();
                                status = false;
                                break;
                            }
                            Message.m_objLogger.Error(CLASS_NAME + "->" + METHOD_NAME + " :: ", ex1);
                            status = false;
                            break;
                        }                        

                        break;
                    }
                    returnVal = status;
            }
            catch (Exception ex)
            {
                returnVal = false;
                Message.m_objLogger.Error(CLASS_NAME + "->" + METHOD_NAME + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return returnVal;
        }

        /// <summary>
        /// Keeps only the text after the last '\', '/' or ':'. For example, "C:\tmp\a.pdf" gives
        /// "a.pdf" and ".pdf" stays ".pdf". A name of "." or ".." becomes "_" or "__". Null or
        /// empty input is returned unchanged.
        /// </summary>
        private static string GetAttachmentFileName(string p_displayName)
        {
            if (string.IsNullOrEmpty(p_displayName))
                return p_displayName;
            string name = p_displayName.Substring(p_displayName.LastIndexOfAny(new char[] { '\\', '/', ':' }) + 1);
            if (name == "." || name == "..")
                name = name.Replace('.', '_');
            return name;
        }

        /// <summary>
        /// Invokes the drive-full handlers only when at least one is subscribed.
        /// </summary>
        private void raiseEvent() 
        {
            if (m_ExportDriveFull != null)
            {
                m_ExportDriveFull();
            }
        }

        /// <summary>
        /// The label is left-aligned in 12 characters and the value in 46, with one space between
        /// them. For example, "From:" fills 5 characters and gets 7 spaces of padding.
        /// </summary>
        private static string getFormattedValue()
        {
            return "{0,-12} {1,-46}";
        }

        public delegate void ExportFileNameChanged(ExportFileInfo p_ObjFileInfo);
        /// <summary>
        /// Backing delegates for the two events below; the custom add/remove accessors combine
        /// handlers into these fields.
        /// </summary>
        private ExportFileNameChanged m_ExportFileNameChanged = null;
        public delegate void ExportDriveFull();
        private ExportDriveFull m_ExportDriveFull = null;

        public event ExportFileNameChanged eExportFileNameChanged
        {
            add { m_ExportFileNameChanged += value; }
            remove { m_ExportFileNameChanged -= value; }
        }

        public event ExportDriveFull eExportDriveFull
        {
            add { m_ExportDriveFull += value; }
            remove { m_ExportDriveFull -= value; }
        }

        /// <summary>
        /// Returns true when the path, after any rename for an existing file, is longer than 242
        /// characters. The ref argument always receives the final path, whether that is the
        /// original one, a uniquely renamed one, or a shortened one in another folder.
        /// </summary>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            bool boolVal = false;

            string SavedFilePath = DestinationFilePath;
            string fileName = null;
            string fileExtension = null;
            try
            {
                if (!string.IsNullOrEmpty(SavedFilePath))
                {
                    // An existing file is never overwritten: the helper supplies a new name, and
                    // that name is the one measured.
                    if (File.Exists(SavedFilePath))
                    {
                        DestinationFilePath = m_objHelper.CreateNewFileIfFileExistAlready(SavedFilePath);
                        SavedFilePath = DestinationFilePath;
                    }
                    fileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf(@"\") + 1);
                    try
                    {
                        // A name without '.' makes LastIndexOf return -1, so Substring throws and
                        // the catch keeps the whole name with a null extension, which adds nothing
                        // when concatenated.
                        fileName = fileName.Substring(0, fileName.LastIndexOf('.'));
                        fileExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception ex)
                    {

                    }
                    if (DestinationFilePath.Length > 242)
                        boolVal = true;

                    if (boolVal)
                    {
                        // With no short folder given, the path is shortened in its current folder
                        // and no rename event is raised.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf(@"\"));
                        else
                        {
                            // Both branches move the target into the IssueFileFolderName subfolder
                            // and report the original path with the new folder; they differ only
                            // in creating that folder first.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName;

                                ExportFileInfo objFileInfo = new ExportFileInfo();
                                objFileInfo.OriginalFileName = SavedFilePath;
                                objFileInfo.ChangedFileName = ShortFolderPath;
                                if (m_ExportFileNameChanged != null)
                                    m_ExportFileNameChanged(objFileInfo);
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName;

                                ExportFileInfo objFileInfo = new ExportFileInfo();
                                objFileInfo.OriginalFileName = SavedFilePath;
                                objFileInfo.ChangedFileName = ShortFolderPath;
                                if (m_ExportFileNameChanged != null)
                                    m_ExportFileNameChanged(objFileInfo);
                            }
                        }

                        // Only the folder and the bare name are measured here; the extension is
                        // added after trimming.
                        SavedFilePath = ShortFolderPath.TrimEnd('\\') + @"\" + fileName;
                        int intLenghtFileName = fileName.Length;

                        if (SavedFilePath.Length > 242)
                        {
                            // Drops one character from the end of the name per pass. For example,
                            // a 230-character folder and a 20-character name give 251, so the name
                            // is cut to 11 characters for exactly 242. The loop stops at one
                            // character even if the path is still too long.
                            while (SavedFilePath.Length > 242)
                            {
                                if (intLenghtFileName == 1)
                                {
                                    break;
                                }
                                SavedFilePath = ShortFolderPath.TrimEnd('\\') + @"\" + fileName.Substring(0, intLenghtFileName - 1);
                                intLenghtFileName--;
                            }
                        }
                        else
                            DestinationFilePath = SavedFilePath + fileExtension;

                        string tempSavedFilePath = SavedFilePath + fileExtension;

                        // The shortened name can match an existing file, so the helper makes it
                        // unique again before it is returned.
                        if (File.Exists(tempSavedFilePath))
                        {
                            tempSavedFilePath = m_objHelper.CreateNewFileIfFileExistAlready(tempSavedFilePath);
                            SavedFilePath = tempSavedFilePath;
                        }
                        else
                            SavedFilePath = SavedFilePath + fileExtension;
                    }
                    else
                    {
                        SavedFilePath = DestinationFilePath;
                    }
                }
                DestinationFilePath = SavedFilePath;

            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }

            return boolVal;
        }
    }
}

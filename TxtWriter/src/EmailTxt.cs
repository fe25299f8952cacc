/*
 * Writes an email message as a labelled plain-text .txt file and saves its attachments into a
 * folder beside that file, named after it. SaveMail cleans the name and builds the header-and-body
 * text with generateEmailTxtWithMailObject. It then lets GetShortFilePathIfExceedsLongPath settle
 * a non-clashing, shortened path, and only after that do writeFileToDisk and saveAttachmentToDisk
 * run against the final path. The injected Helper does the name cleaning, body conversion and
 * renaming of clashing files. Two events report outcomes to the caller: eExportFileNameChanged
 * when a long path is moved to a shorter folder, and eExportDriveFull when a write fails for lack
 * of disk space.
 */
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using log4net;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace TxtWriter
{
    internal class EmailTxt
    {
        public const string CLASS_NAME = "EmailTxt";
        /// <summary>
        /// Raised by GetShortFilePathIfExceedsLongPath with the path as it was before shortening
        /// and the folder the file was moved to.
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_ObjFileInfo);
        public event ExportFileNameChanged eExportFileNameChanged;
        /// <summary>
        /// Raised through raiseEvent when a text or attachment write fails with the disk-space
        /// message; the write is then abandoned, not retried.
        /// </summary>
        public delegate void ExportDriveFull();
        public event ExportDriveFull eExportDriveFull;
        /// <summary>
        /// Local instance of Helper Class
        /// </summary>
        Helper m_objHelper = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_objHelper"></param>
        public EmailTxt(Helper p_objHelper)
        {
            m_objHelper = p_objHelper;
        }
        /// <summary>
        /// Save the Email in .txt format at specified disk location
        /// </summary>
        /// <param name="p_objParams">Parameter to get the message type, path where mail is to be saved etc</param>
        /// <param name="SavedFilePath">Path where mail is saved</param>
        /// <param name="FileNameChanged">whether the mail file path is changed. This parameter specify whether the file is subsequently saved with name changed due to the path(s) too long</param>
        /// <returns>Save status</returns>
        internal bool SaveMail(TORTEZA.Writer.CreateParams p_objParams, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            bool status = false;
            SavedFilePath = null;
            FileNameChanged = false;
            string fileExt = string.Empty;
            string FilePath = string.Empty;
            string FileName = string.Empty;
            bool Changed = false;
            string strMailString = string.Empty;
            try
            {
                // The helper's sanitiser is used here, while attachment and collision naming use
                // the local RemoveInvalidCharsFromFileName. Example: folder C:\out\ and name Mail1
                // give C:\out\Mail1.txt, the trailing backslash being trimmed so it is not
                // doubled.
                FileName = m_objHelper.RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                FilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + @"\" + FileName + ".txt";
                // Content is built before the path is resolved because it does not depend on where
                // the file ends up.
                strMailString = generateEmailTxtWithMailObject(p_objParams, f_diskFullInfo);

                // May change FilePath by renaming a clash or moving it to a shorter folder. The
                // out values are set before writing, so the caller gets the final path even when
                // the write fails.
                Changed = GetShortFilePathIfExceedsLongPath(p_objParams.ShortFolderPath, ref FilePath);
                SavedFilePath = FilePath;
                FileNameChanged = Changed;

                // Only the text write decides the result; the status returned by
                // saveAttachmentToDisk is not used. Attachments are placed by the final .txt path,
                // so they follow any rename.
                status = writeFileToDisk(FilePath, f_diskFullInfo, strMailString);
                saveAttachmentToDisk(FilePath, p_objParams.objGenericMsgItem, f_diskFullInfo);
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error("EmailTxt->SaveMail :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);

            }
            // False when an exception was caught above, or when the disk-full flag is false, since
            // both writers then do nothing.
            return status;
        }
        /// <summary>
        /// Remove Invalid characters from file name
        /// </summary>
        /// <param name="filename">parameter filename</param>
        /// <returns>File name without invalid characters</returns>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            // Every character the platform rejects in file names becomes '_', so 'Re: a/b' becomes
            // 'Re_ a_b'. A null filename throws inside the loop, the exception is swallowed, and
            // null is returned.
            string sanitisedNameFull = filename;
            try
            {
                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                {
                    sanitisedNameFull = sanitisedNameFull.Replace(c, '_');
                }
            }
            catch (Exception)
            {
            }
            return sanitisedNameFull;
        }

        /// <summary>
        /// Get the file name if file exists already
        /// </summary>
        /// <param name="p_filepath">Orignal absolute file path</param>
        /// <returns>New file path</returns>
        private string GetFileNameifAlreadyExists(string p_filepath)
        {
            // Stays null for a null or empty path, and also when an exception is caught.
            string newFile = null;
            int num = 0;
            string fileDrive = string.Empty;
            string fileName = string.Empty;
            string fileExt = string.Empty;
            string newFileName = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(p_filepath))
                {
                    // The parent directory is created here, which is how attachment subfolders
                    // come into being before any attachment is written.
                    fileDrive = Path.GetDirectoryName(p_filepath);
                    if (!System.IO.Directory.Exists(fileDrive))
                        System.IO.Directory.CreateDirectory(fileDrive);

                    fileName = Path.GetFileNameWithoutExtension(p_filepath);

                    fileName = RemoveInvalidCharsFromFileName(fileName);

                    fileExt = Path.GetExtension(p_filepath);

                    newFileName = fileName;
                    newFile = fileName;
                    // Counts up from 1 until a free name is found: if report.pdf and report(1).pdf
                    // exist, the loop stops at report(2).pdf. The suffix goes onto the already
                    // cleaned name.
                    while (System.IO.File.Exists(fileDrive.TrimEnd('\\') + @"\" + newFileName + fileExt))
                    {
                        num++;
                        newFileName = fileName + "(" + num + ")";
                    }

                    newFile = fileDrive + Path.DirectorySeparatorChar + newFileName + fileExt;
                }
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error("EmailTxt->GetFileNameifAlreadyExists :: ", ex);
            }
            return newFile;
        }

        /// <summary>
        /// Save the attachments of the message to disk
        /// </summary>
        /// <param name="p_savePath">Sve Path where attachment is to be saved</param>
        /// <param name="p_GenericMessageItem">Inbox item to get attachment</param>
        public bool saveAttachmentToDisk(string p_savePath, GenericMessageItem p_GenericMessageItem, bool p_blDiskFullInfo)
        {
            string FunctionName = "saveAttachmentToDisk";
            FileStream fs = null;
            int count = 0;

            bool blstatus = false;
            try
            {
                string fileName = Path.GetFileNameWithoutExtension(p_savePath);
                string p_fileDrive = Path.GetDirectoryName(p_savePath);
                // Attachments go into a folder beside the .txt file that carries its name:
                // C:\out\Mail1.txt gives C:\out\Mail1.
                string p_subFolder = p_fileDrive + Path.DirectorySeparatorChar + fileName;

                // Acts as a guarded block rather than a loop. Every path ends in break, so the
                // body runs at most once, and not at all when the flag is false, which leaves the
                // result false.
                while(p_blDiskFullInfo)
                {
                    try
                    {
                        if (p_GenericMessageItem.Attachments != null && p_GenericMessageItem.Attachments.Count > 0)
                        {
                            foreach (TORTEZA.SysMessagingItems.Attachment attachment in p_GenericMessageItem.Attachments)
                            {
                                // The display name is cleaned, then the extension is appended
                                // unless the name already ends with it, so a.pdf with extension
                                // .pdf stays a.pdf.
                                string attachmentName = RemoveInvalidCharsFromFileName(attachment.DisplayName);
                                string file = p_subFolder + Path.DirectorySeparatorChar + attachmentName;
                                if (!string.IsNullOrEmpty(attachment.Extension))
                                {
                                    if (!file.EndsWith(attachment.Extension))
                                        file = file + attachment.Extension;
                                }

                                // Picks a free name and also creates the subfolder, so the later
                                // directory-existence checks normally find it present.
                                file = GetFileNameifAlreadyExists(file);
                                // Embedded messages are recognised by their exact runtime type
                                // name, so only items whose type is exactly Mail take this branch.
                                if (attachment.IsEmbeded && attachment.EmbeddedMessage != null && attachment.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
                                {
                                    if (!System.IO.Directory.Exists(p_subFolder))
                                        System.IO.Directory.CreateDirectory(p_subFolder);

                                    MailManipulator MailMgr = new MailManipulator();
                                    // An empty or .eml extension produces an EML file and .msg
                                    // produces an MSG file; with any other extension nothing is
                                    // saved for this attachment.
                                    if (string.IsNullOrEmpty(attachment.Extension) || attachment.Extension.ToLower() == ".eml")
                                    {
                                        Mail mailItem = (Mail)attachment.EmbeddedMessage;
                                        MailMgr.convertEmailItemToEml(ref mailItem, file, file);
                                    }
                                    else if (string.IsNullOrEmpty(attachment.Extension) || attachment.Extension.ToLower() == ".msg")
                                    {
                                        if (!System.IO.Directory.Exists(p_subFolder))
                                            System.IO.Directory.CreateDirectory(p_subFolder);

                                        Mail mailItem = (Mail)attachment.EmbeddedMessage;
                                        MailMgr.convertEmailItemToMsg(ref mailItem, file, file);
                                    }
                                    MailMgr = null;
                                }
                                else if (attachment.AsArray != null)
                                {
                                    if (!System.IO.Directory.Exists(p_subFolder))
                                        System.IO.Directory.CreateDirectory(p_subFolder);

                                    // The name from GetFileNameifAlreadyExists is normally free.
                                    // If a file exists there anyway, the running counter is
                                    // appended to the cleaned display name without the extension
                                    // step, for example name0 and then name1 for the next clash in
                                    // this call.
                                    if (!System.IO.File.Exists(file))
                                    { 
                                        using (fs = new FileStream(file, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Write))
                                        {
                                            fs.Write(attachment.AsArray, 0, attachment.AsArray.Length);
                                        }
                                    }
                                    else
                                    {
                                        file = p_subFolder + Path.DirectorySeparatorChar + attachmentName + count++;
                                        using (fs = new FileStream(file, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Write))
                                        {
                                            fs.Write(attachment.AsArray, 0, attachment.AsArray.Length);
                                        }
                                    }
                                }
                            }
                        }
                        // Reached only when every attachment was handled, including the case where
                        // there are none.
                        blstatus = true;
                    }
                    catch(Exception e)
                    {
                        // The disk-full test matches message text, as in writeFileToDisk. Any
                        // other failure is logged and sets the status to false.
                        if (e.Message.Contains("There is not enough space on the disk"))
                        {
                            raiseEvent();
                            blstatus = false;
                            break;
                        }

                        Message.m_objLogger.Error("EmailTxt->" + FunctionName + " :: ", e);
                        Message.m_objLogger.Error("StackTrace :: " + e.StackTrace);
                        blstatus = false;
                    }

                    break;
                }
            }
            catch (Exception ex)
            {
                blstatus = false;
                Message.m_objLogger.Error("EmailTxt->" + FunctionName + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return blstatus;
        }
        /// <summary>
        /// Get the File content with headers
        /// </summary>
        /// <param name="p_CreateParam"> specifying the Message Item</param>
        /// <returns>Labeled File Content</returns>
        private string generateEmailTxtWithMailObject(TORTEZA.Writer.CreateParams p_CreateParam, bool p_DiskFullInfo)
        {
            StringBuilder content = null;
            Mail m_mailItem = null;

            try
            {
                // A non-Mail item gives null here. The first property access then throws, the
                // error is logged, and an empty string is returned, because content already
                // exists.
                m_mailItem = p_CreateParam.objGenericMsgItem as Mail;
                content = new StringBuilder();

                // Each header line is the label padded to 12 characters, a space, then the value
                // padded to at least 46. For example, "To:" is followed by nine spaces before the
                // address. Empty headers are left out.
                if (!string.IsNullOrEmpty(m_mailItem.SenderName))
                    content.AppendFormat(getFormattedValue(), "From:", m_mailItem.SenderName).AppendLine();

                if (!string.IsNullOrEmpty(m_mailItem.SentOn.ToString()))
                    content.AppendFormat(getFormattedValue(), "SentOn:", m_mailItem.SentOn.ToString()).AppendLine();

                if (!string.IsNullOrEmpty(m_mailItem.To))
                    content.AppendFormat(getFormattedValue(), "To:", m_mailItem.To).AppendLine();

                if (!string.IsNullOrEmpty(m_mailItem.CC))
                    content.AppendFormat(getFormattedValue(), "Cc:", m_mailItem.CC).AppendLine();

                if (!string.IsNullOrEmpty(m_mailItem.BCC))
                    content.AppendFormat(getFormattedValue(), "Bcc:", m_mailItem.BCC).AppendLine();

                if (!string.IsNullOrEmpty(m_mailItem.Subject))
                    content.AppendFormat(getFormattedValue(), "Subject:", m_mailItem.Subject).AppendLine();

                if (!string.IsNullOrEmpty(m_mailItem.Importance.ToString()))
                    content.AppendFormat(getFormattedValue(), "Importance:", m_objHelper.getImportance(m_mailItem.Importance.ToString())).AppendLine();

                // The three AppendLine calls end the attachment line and then add two blank lines
                // that separate the headers from the body.
                if (p_CreateParam.objGenericMsgItem.Attachments != null && p_CreateParam.objGenericMsgItem.Attachments.Count > 0)
                    content.AppendFormat(getFormattedValue(), "Attachments:", m_objHelper.getAttchmentName(p_CreateParam.objGenericMsgItem)).AppendLine().AppendLine().AppendLine();

                // Only one body is written, in order of preference HTML, then RTF, then plain
                // text. HTML and RTF are turned into text by the helper, using the temp folder and
                // the matching file extension. The {0,-12} format only pads bodies shorter than 12
                // characters.
                if (!string.IsNullOrEmpty(m_mailItem.HTMLBody))
                    content.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(m_mailItem.HTMLBody, p_CreateParam.TempStorageFolderPath,Message.HtmlFileExtension)).AppendLine();

                if (string.IsNullOrEmpty(m_mailItem.HTMLBody) && !string.IsNullOrEmpty(m_mailItem.RTFBody))
                    content.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(m_mailItem.RTFBody, p_CreateParam.TempStorageFolderPath,Message.RtfFileExtension)).AppendLine();

                if (string.IsNullOrEmpty(m_mailItem.HTMLBody) && string.IsNullOrEmpty(m_mailItem.RTFBody) && !string.IsNullOrEmpty(m_mailItem.Body))
                    content.AppendFormat("{0,-12}", m_mailItem.Body).AppendLine();

            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error("EmailTxt->generateEmailTxtWithMailObject :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
            }
            return content.ToString();
        }

        /// <summary>
        /// Write the file to disk
        /// </summary>
        /// <param name="SavedFilePath">Path where file is to be saved</param>
        /// <returns>Operation Status</returns>
        private bool writeFileToDisk(string SavedFilePath, bool p_diskFullInfo, string p_strMailContent)
        {
            // Same single-pass guard as saveAttachmentToDisk: a false flag skips the write and
            // returns false.
            bool status = false;
            while(p_diskFullInfo)
            { 
                try
                { 
                    // Replaces any existing file at this path and writes UTF-8 without a
                    // byte-order mark. The path was already checked for clashes by
                    // GetShortFilePathIfExceedsLongPath.
                    File.WriteAllText(SavedFilePath, p_strMailContent);
                    status = true;
                }
                catch (Exception e)
                {
                    Message.m_objLogger.Error("EmailTxt->writeFileToDisk :: ", e);
                    Message.m_objLogger.Error("StackTrace :: " + e.StackTrace);
                    // Disk-full is recognised only by this exact message text; a failure with any
                    // other message is logged and returns false without raising the event.
                    if (e.Message.Contains("There is not enough space on the disk"))
                    {
                        raiseEvent();
                        status = false;
                        break;
                    }
                    status = false;
                }
                break;
            }
            
            return status;
        }

        private void raiseEvent()
        {
            // Does nothing when no handler is attached.
            if (this.eExportDriveFull != null)
                eExportDriveFull();
        }

        /// <summary>
        /// Get the formated value for file lebel
        /// </summary>
        /// <returns>String format</returns>
        private static string getFormattedValue()
        {
            // Both alignment values are negative, so the label and the value are left-aligned and
            // padded on the right.
            return "{0,-12} {1,-46}";
        }

        /// <summary>
        /// Get Short file path if exceeds max characters of 260
        /// </summary>
        /// <param name="DestinationFilePath"></param>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            // Returns true only when the path was longer than 242 characters; renaming a clash on
            // its own leaves it false.
            bool blStatus = false;
            string FinalFilepath = DestinationFilePath;
            string strFileName = null;
            string strTemp = null;
            string strExtn = null;
            try
            {
                if (!string.IsNullOrEmpty(FinalFilepath))
                {
                    // When a file already exists at the requested path, the helper supplies a
                    // replacement path, and that path is the one measured and shortened below.
                    if (System.IO.File.Exists(FinalFilepath))
                    {
                        DestinationFilePath = m_objHelper.CreateNewFileIfFileExistAlready(FinalFilepath);
                        FinalFilepath = DestinationFilePath;
                    }
                    // Splits out the name and extension at the last backslash and the last dot. If
                    // the name has no dot, Substring throws, the error is ignored, and the whole
                    // name is kept with a null extension, which later concatenates as nothing.
                    strFileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        strFileName = strFileName.Substring(0, strFileName.LastIndexOf('.'));
                        strExtn = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception ex) { }

                    // For example, a 250-character path is moved and shortened, while a path of
                    // exactly 242 characters is left as it is.
                    if (DestinationFilePath.Length > 242)
                        blStatus = true;

                    if (blStatus)
                    {
                        strTemp = FinalFilepath;

                        // When no short folder is given, the file stays in its own folder, only
                        // the name is truncated, and no event is raised.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        else
                        {
                            // Three cases pick the target folder. If neither folder exists, the
                            // issue subfolder is created under the given one. If the given folder
                            // already names the issue folder, it is used with a trailing
                            // backslash. Otherwise the issue subfolder is appended. Each case
                            // raises eExportFileNameChanged with the old path and the new folder,
                            // not the new file name.
                            if (!System.IO.Directory.Exists(ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName) && !System.IO.Directory.Exists(ShortFolderPath.TrimEnd('\\') + @"\"))
                            {
                                System.IO.Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName);

                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName;

                                ExportFileInfo objFileInfo = new ExportFileInfo();
                                objFileInfo.OriginalFileName = strTemp;
                                objFileInfo.ChangedFileName = ShortFolderPath;
                                if (this.eExportFileNameChanged != null)
                                    eExportFileNameChanged(objFileInfo);
                            }
                            else if (ShortFolderPath.TrimEnd('\\').Contains(Message.IssueFileFolderName))
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + @"\";
                                if (!System.IO.Directory.Exists(ShortFolderPath))
                                {
                                    System.IO.Directory.CreateDirectory(ShortFolderPath);
                                }
                                ExportFileInfo objFileInfo = new ExportFileInfo();
                                objFileInfo.OriginalFileName = strTemp;
                                objFileInfo.ChangedFileName = ShortFolderPath;
                                if (this.eExportFileNameChanged != null)
                                    eExportFileNameChanged(objFileInfo);
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName;
                                if (!System.IO.Directory.Exists(ShortFolderPath))
                                {
                                    System.IO.Directory.CreateDirectory(ShortFolderPath);
                                }

                                ExportFileInfo objFileInfo = new ExportFileInfo();
                                objFileInfo.OriginalFileName = strTemp;
                                objFileInfo.ChangedFileName = ShortFolderPath;
                                if (this.eExportFileNameChanged != null)
                                    eExportFileNameChanged(objFileInfo);
                            }

                        }

                        // Truncation measures the path without its extension. With a 245-character
                        // candidate, the name loses one character at a time until the path is 242
                        // characters or the name is one character long. The extension is added
                        // after that, so the final path can exceed 242 by the extension's length.
                        FinalFilepath = ShortFolderPath.TrimEnd('\\') + @"\" + strFileName;
                        int index1 = strFileName.Length;

                        if (FinalFilepath.Length > 242)
                        {
                            while (FinalFilepath.Length > 242)
                            {
                                if (index1 == 1)
                                {
                                    break;
                                }

                                FinalFilepath = ShortFolderPath.TrimEnd('\\') + @"\" + strFileName.Substring(0, index1 - 1);
                                index1--;
                            }
                        }
                        else
                            DestinationFilePath = FinalFilepath + strExtn;

                        string newFile = FinalFilepath + strExtn;
                        // A clash at the shortened path is resolved by the helper, and its
                        // returned path is used unchanged.
                        if (System.IO.File.Exists(newFile))
                        {
                            newFile = m_objHelper.CreateNewFileIfFileExistAlready(newFile);
                            FinalFilepath = newFile;
                        }
                        else
                            FinalFilepath += strExtn;

                    }
                    else
                    {
                        FinalFilepath = DestinationFilePath;
                    }
                }
                // Also runs when the input is null or empty, in which case the path is left
                // unchanged.
                DestinationFilePath = FinalFilepath;

            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error("EmailTxt->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return blStatus;
        }

    }
}

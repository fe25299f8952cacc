/*
 * Exports a journal item as a plain-text file and writes its attachments into a folder beside it
 * that is named after the text file. SaveJournal builds the destination path from the sanitized
 * file name and formats the item's properties into text with getJournalFormattedTxt. It then lets
 * GetShortFilePathIfExceedsLongPath rename the path or move it to a shorter folder, writes the
 * text, and finally writes the attachments. Callers learn of a relocated path through
 * eExportFileNameChanged and of a full disk through eExportDriveFull. Exceptions are caught and
 * logged through Message.m_objLogger, and in most places become a false return instead of
 * propagating.
 */
namespace TxtWriter
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using TORTEZA.MessagingHelper;
    using TORTEZA.Writer;
    using TORTEZA.SysMessagingItems;

    /// <summary>
    /// This is the class called when the journal has to be saved as Txt format.
    /// </summary>
    class JournalTxt
    {
        /// <summary>
        /// Prefix for every log entry this class writes. It is assigned in the constructor rather
        /// than declared const.
        /// </summary>
        private string CLASS_NAME;

        /// <summary>
        /// Character limit that GetShortFilePathIfExceedsLongPath applies to the full destination
        /// path. For example, a 250-character path exceeds 242 and is treated as too long.
        /// </summary>
        private const int MAX_FILE_PATH_LENGTH = 242;

        /// <summary>
        /// Delegate used to notify the calling class that truncation has occoured while exporting the file.
        /// This allows the calling module to take action based on the same.
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_ObjFileInfo);
        /// <summary>
        /// Raised only when an overlong path is moved into the issue folder under a supplied short
        /// folder path. The argument carries the original path and the new folder.
        /// </summary>
        public event ExportFileNameChanged eExportFileNameChanged;

        public delegate void ExportDriveFull();
        /// <summary>
        /// Raised through raiseEvent when a write fails with an out-of-space message. It has no
        /// arguments, so a handler cannot tell which file failed.
        /// </summary>
        public event ExportDriveFull eExportDriveFull;
        #region Variables and Properties

        /// <summary>
        /// Supplies file-name sanitizing, duplicate-name resolution, body conversion, attachment
        /// naming and the ordered list of journal property names. It must be non-null before any
        /// save.
        /// </summary>
        Helper m_objHelper = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor to initialize the object.
        /// </summary>
        public JournalTxt(Helper p_objHelper)
        {
            CLASS_NAME = "JournalTxt";
            m_objHelper = p_objHelper;
        }

        #endregion        
        /// <summary>
        /// Returns whether the text file was written. SavedFilePath receives the final path, which
        /// may be renamed or shortened, and FileNameChanged is true only when the path exceeded the
        /// length limit. f_diskFullInfo must be true for anything to be written; when it is false,
        /// both write helpers skip their loops and the result stays false.
        /// </summary>
        internal bool SaveJournal(CreateParams p_objParams, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            bool result = false;
            SavedFilePath = string.Empty;
            FileNameChanged = false;
            string strJournalContent = string.Empty, sanitizedFileName = string.Empty;

            bool ApplyLongPathSupport = false;
            
            try
            {
                sanitizedFileName = m_objHelper.RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);

                // Trailing backslashes are trimmed so the separator is never doubled. For example,
                // folder "C:\Out\" and name "Notes" give "C:\Out\Notes.txt".
                SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" + sanitizedFileName + Message.FileExtension;

                strJournalContent = getJournalFormattedTxt(p_objParams);

                // This call may rewrite SavedFilePath both for an already existing file and for an
                // overlong path. Only the overlong case is reported through FileNameChanged.
                ApplyLongPathSupport = GetShortFilePathIfExceedsLongPath(p_objParams.ShortFolderPath, ref SavedFilePath);                                
                FileNameChanged = ApplyLongPathSupport;

                result = writeFileToDisk(SavedFilePath, f_diskFullInfo, strJournalContent);

                // Attachments are attempted even if the text write failed, and their outcome does
                // not affect the returned value. They go into a folder derived from the final,
                // possibly changed, path.
                saveAttachmentToDisk(SavedFilePath, p_objParams.objGenericMsgItem, f_diskFullInfo);
            }
            catch (Exception exp)
            {
                // On an exception the result stays false, and SavedFilePath keeps whatever value
                // it had reached.
                Message.m_objLogger.Error(CLASS_NAME + "->" + "SaveJournal" + " :: ", exp);
                Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// This function retrieives the mail message body of journal message item class.
        /// </summary>
		private string getJournalFormattedTxt(CreateParams p_objParams)
        {
            // Walks m_objHelper.m_ObjJournalList in order and reads each named property by
            // reflection, so that list decides which fields appear and in what order. Only the
            // first non-null body variant met in the list is written, preceded by two blank lines.
            // Attachments produce a name line when the item has any. Every other non-null property
            // becomes a "Name:" line, with SenderEmailAddress labelled "From:".
            string METHOD_NAME = "getJournalFormattedTxt";

            StringBuilder strBuilder = null;
            string strProperty = string.Empty;
            object value = null;
            JournalItem objAppItem = null;
            PropertyInfo[] properties = null;
            bool saveOnlyOnce = true;
            try
            {
                // If the item is not a JournalItem, objAppItem is null and the next line throws
                // before strBuilder exists. The final ToString then throws to SaveJournal, which
                // logs the error.
                objAppItem = p_objParams.objGenericMsgItem as JournalItem;
                properties = objAppItem.GetType().GetProperties();
                strBuilder = new StringBuilder();

                foreach (string jounalPropertyName in m_objHelper.m_ObjJournalList)
                {
                    strProperty = jounalPropertyName;
                    try
                    {
                        // A name with no matching property, or a getter that throws, raises an
                        // exception here. It is swallowed so the loop moves on to the next name.
                        value = objAppItem.GetType().GetProperty(strProperty).GetValue(objAppItem);
                    }
                    catch (Exception)
                    { }

                    // saveOnlyOnce lets the first body found win. For example, if the list has
                    // HTMLBody before Body and both are set, only the converted HTML text appears.
                    if (strProperty == Message.PropertyName.HTMLBody && value != null && saveOnlyOnce == true)
                    {
                        strBuilder.AppendLine().AppendLine();
                        // The helper converts the HTML to text, using the temporary folder and the
                        // .html extension. "{0,-12}" only pads bodies shorter than 12 characters.
                        strBuilder.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(value.ToString(), p_objParams.TempStorageFolderPath, Message.HtmlFileExtension)).AppendLine();
                        saveOnlyOnce = false;
                    }
                    if (strProperty == Message.PropertyName.RTFBody && value != null && saveOnlyOnce == true)
                    {
                        strBuilder.AppendLine().AppendLine();
                        // RTF bodies go through the same conversion helper with the .rtf
                        // extension.
                        strBuilder.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(value.ToString(), p_objParams.TempStorageFolderPath, Message.RtfFileExtension)).AppendLine();
                        saveOnlyOnce = false;
                    }
                    if (strProperty == Message.PropertyName.Body && value != null && saveOnlyOnce == true)
                    {
                        strBuilder.AppendLine().AppendLine();
                        strBuilder.AppendFormat("{0,-12}", value.ToString()).AppendLine();
                        saveOnlyOnce = false;
                    }

                    // This line depends on the item's Attachments collection rather than the
                    // reflected value. It is followed by three line breaks.
                    if (strProperty == Message.PropertyName.Attachments && (p_objParams.objGenericMsgItem.Attachments != null && p_objParams.objGenericMsgItem.Attachments.Count > 0))
                        strBuilder.AppendFormat(getFormattedValue(), Message.MailPropertyName.Attachments, m_objHelper.getAttchmentName(p_objParams.objGenericMsgItem)).AppendLine().AppendLine().AppendLine();

                    // Body variants and Attachments are excluded here so they are never printed a
                    // second time as ordinary name/value lines.
                    if (value != null && (strProperty != Message.PropertyName.HTMLBody && strProperty != Message.PropertyName.RTFBody &&
                        strProperty != Message.PropertyName.Body && strProperty != Message.PropertyName.Attachments))
                    {
                        // For example, "Subject" with value "Weekly" becomes "Subject:" padded to
                        // 12 characters, a space, then "Weekly" padded to 46.
                        if (strProperty == Message.PropertyName.SenderEmailAddress)
                            strBuilder.AppendFormat(getFormattedValue(), Message.MailPropertyName.From, value.ToString()).AppendLine();
                        else
                            strBuilder.AppendFormat(getFormattedValue(), strProperty + ConcatenateColon(), value.ToString()).AppendLine();
                    }

                }
            }
            catch (Exception exp)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + METHOD_NAME + " :: ", exp);
                Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            finally
            {
                properties = null;
            }
            // Returns whatever text was built before any exception occurred.
            return strBuilder.ToString();
        }

        /// <summary>
        /// Supplies the separator appended to property names in getJournalFormattedTxt.
        /// </summary>
        private string ConcatenateColon()
        {
            return ":";
        }

        /// <summary>
        /// This function writes the text to the disk
        /// </summary>
        private bool writeFileToDisk(string SavedFilePath, bool p_diskFullInfo, string p_strJournalContent)
        {
            bool result = false;

            // Runs at most once, because every path through the body ends in a break. Its only
            // effect is that nothing is written when p_diskFullInfo is false.
            while (p_diskFullInfo)
            {
                try
                {
                    // Creates the file or overwrites an existing one. WriteAllText with no
                    // encoding argument writes UTF-8.
                    File.WriteAllText(SavedFilePath, p_strJournalContent);
                    result = true;
                }
                catch (Exception exp)
                {
                    Message.m_objLogger.Error(CLASS_NAME + "->" + "writeFileToDisk" + " :: ", exp);
                    Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
                    // Out-of-space is recognized only by matching the exception message text.
                    // Other failures are logged and return false without raising an event.
                    if (exp.Message.Contains("There is not enough space on the disk"))
                    {
                        raiseEvent();
                        result = false;
                        break;
                    }
                    result = false;
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// This function saves the attachments of the message item into a folder beside the specified path.
        /// </summary>
        public bool saveAttachmentToDisk(string p_savePath, GenericMessageItem p_GenericMessageItem, bool p_blDiskFullInfo)
        {
            // Returns true when the pass finishes without an exception, including when there are
            // no attachments. It returns false on any failure or when p_blDiskFullInfo is false.
            string METHOD_NAME = "saveAttachmentToDisk";

            FileStream destStream = null;
            string strFilePath = string.Empty;
            bool result = false;
            string fileName, fileLocation, folderPath;

            try
            {
                fileName = Path.GetFileNameWithoutExtension(p_savePath);
                fileLocation = Path.GetDirectoryName(p_savePath);
                // For example, "C:\Out\Notes.txt" gives the attachment folder "C:\Out\Notes".
                folderPath = fileLocation + Path.DirectorySeparatorChar + fileName;

                // Runs at most once, because both the success and the failure branches break.
                while (p_blDiskFullInfo)
                {
                    try
                    {
                        if (p_GenericMessageItem.Attachments != null && p_GenericMessageItem.Attachments.Count > 0)
                        {
                            // The folder is created only when at least one attachment exists.
                            if (!Directory.Exists(folderPath))
                                Directory.CreateDirectory(folderPath);

                            foreach (Attachment attach in p_GenericMessageItem.Attachments)
                            {
                                // Path.GetFileName keeps only the last segment of the sanitized
                                // display name.
                                string attachName = Path.GetFileName(m_objHelper.RemoveInvalidCharsFromFileName(attach.DisplayName));
                                strFilePath = folderPath + Path.DirectorySeparatorChar + attachName;
                                if (!string.IsNullOrEmpty(attach.Extension))
                                {
                                    // The extension is appended only when the name doesn't already
                                    // end with it; EndsWith here is case-sensitive. For example,
                                    // "report" plus ".pdf" gives "report.pdf", "report.pdf" stays
                                    // unchanged, and "report.PDF" becomes "report.PDF.pdf".
                                    if (!strFilePath.EndsWith(attach.Extension))
                                        strFilePath += attach.Extension;
                                }

                                // An attachment whose resolved path lies outside the attachment
                                // folder is logged and skipped, and the remaining attachments are
                                // still processed.
                                if (!IsPathInsideFolder(folderPath, strFilePath))
                                {
                                    Message.m_objLogger.Error(CLASS_NAME + "->" + METHOD_NAME + " :: attachment path outside export folder skipped: " + strFilePath);
                                    continue;
                                }

                                // An existing file is not overwritten; the helper supplies a
                                // different name first.
                                if (File.Exists(strFilePath))
                                    strFilePath = m_objHelper.CreateNewFileIfFileExistAlready(strFilePath);
                                // Embedded mail is detected by its exact runtime type name and
                                // converted through MailManipulator instead of being written as
                                // raw bytes.
                                if (attach.IsEmbeded && attach.EmbeddedMessage != null && attach.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
                                {
                                    var objMailManipulator = new MailManipulator();

                                    // An empty extension or ".eml", compared in lowercase,
                                    // produces an EML file. ".msg" produces an MSG file.
                                    if (string.IsNullOrEmpty(attach.Extension) || attach.Extension.ToLower() == ".eml")
                                    {
                                        var objAppItem = (Mail)attach.EmbeddedMessage;
                                        objMailManipulator.convertEmailItemToEml(ref objAppItem, strFilePath, strFilePath);
                                    }
                                    else if (string.IsNullOrEmpty(attach.Extension) || attach.Extension.ToLower() == ".msg")
                                    {
                                        var objAppItem = (Mail)attach.EmbeddedMessage;
                                        objMailManipulator.convertEmailItemToMsg(ref objAppItem, strFilePath, strFilePath);
                                    }
                                    objMailManipulator = null;
                                }
                                else
                                {
                                    // FileMode.Create truncates any file already at that path. A
                                    // null AsArray leaves an empty file.
                                    using (destStream = new FileStream(strFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
                                    {                                        
                                        if (attach.AsArray != null)
                                            destStream.Write(attach.AsArray, 0, attach.AsArray.Length);
                                    }
                                }
                            }
                        }
                        result = true;
                        break;
                    }
                    catch (Exception exp)
                    {
                        Message.m_objLogger.Error(CLASS_NAME + "->" + METHOD_NAME + " :: ", exp);
                        Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
                        // Any exception stops the remaining attachments. Only an out-of-space
                        // message also raises eExportDriveFull.
                        if (exp.Message.Contains("There is not enough space on the disk"))
                        {
                            raiseEvent();
                            result = false;
                            break;
                        }
                        result = false;
                        break;
                    }
                }
            }
            catch (Exception exp)
            {
                // Catches failures from the initial path parsing, which happens outside the loop.
                result = false;
                Message.m_objLogger.Error(CLASS_NAME + "->" + METHOD_NAME + " :: ", exp);
                Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Returns true when the file path resolves to a location inside the given folder.
        /// </summary>
        private static bool IsPathInsideFolder(string p_folderPath, string p_filePath)
        {
            // GetFullPath resolves both paths, so ".." segments are collapsed before comparing.
            // The root gets exactly one trailing separator, so "C:\Out\Notes" does not match
            // "C:\Out\NotesOld\a.bin". The comparison ignores case.
            string root = Path.GetFullPath(p_folderPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(p_filePath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// This function raises event that would be dealt with by the caller.
        /// </summary>
        void raiseEvent()
        {
            // Does nothing when no handler is subscribed.
            if (eExportDriveFull != null)
                eExportDriveFull();
        }

        /// <summary>
        /// Left-aligns the label in 12 characters, adds a space, then left-aligns the value in 46.
        /// Longer values are not cut.
        /// </summary>
        static string getFormattedValue()
        {
            return "{0,-12} {1,-46}";
        }

        /// <summary>
        /// This function shortens the destination file path when it exceeds the supported length.
        /// Returns true when the path was too long.
        /// </summary>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            // First replaces an existing file's path with a new name. If the path then exceeds
            // MAX_FILE_PATH_LENGTH, it rebuilds the path in a shorter folder and trims the file
            // name until it fits. The return value reports only the length case, but
            // DestinationFilePath is updated in both cases.
            bool isLongPath = false;
            string strFilePath = DestinationFilePath;
            string strFileName = null;
            string strExtension = null;

            try
            {
                if (!string.IsNullOrEmpty(strFilePath))
                {
                    if (File.Exists(strFilePath))
                    {
                        DestinationFilePath = m_objHelper.CreateNewFileIfFileExistAlready(strFilePath);
                        strFilePath = DestinationFilePath;
                    }

                    // Splits on backslashes. When the name has no dot, LastIndexOf returns -1 and
                    // Substring throws. strFileName then stays whole and strExtension stays null.
                    strFileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        strFileName = strFileName.Substring(0, strFileName.LastIndexOf('.'));
                        strExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception)
                    { }

                    if (DestinationFilePath.Length > MAX_FILE_PATH_LENGTH)
                        isLongPath = true;

                    if (isLongPath)
                    {
                        // When no short folder is supplied, the path's own folder is kept and only
                        // the name shrinks. No event is raised in this case.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        else
                        {
                            // When a short folder is supplied, the file goes into a
                            // Message.IssueFileFolderName subfolder under it, created if needed.
                            // The change is reported with the original path and that folder.
                            string issueFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                            if (!Directory.Exists(issueFolderPath))
                                Directory.CreateDirectory(issueFolderPath);

                            ShortFolderPath = issueFolderPath;

                            ExportFileInfo objFileInfo = new ExportFileInfo();
                            objFileInfo.OriginalFileName = strFilePath;
                            objFileInfo.ChangedFileName = ShortFolderPath;
                            if (eExportFileNameChanged != null)
                                eExportFileNameChanged(objFileInfo);
                        }

                        strFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + strFileName;
                        int nameLength = strFileName.Length;

                        if (strFilePath.Length > MAX_FILE_PATH_LENGTH)
                        {
                            // Removes one character per pass and stops at a one-character name
                            // even if the path is still too long. For example, a 230-character
                            // folder plus a separator and a 20-character name gives 251
                            // characters; nine passes leave an 11-character name and 242
                            // characters.
                            while (strFilePath.Length > MAX_FILE_PATH_LENGTH && nameLength != 1)
                            {
                                strFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + strFileName.Substring(0, nameLength - 1);
                                nameLength--;
                            }
                        }
                        else
                            DestinationFilePath = strFilePath + strExtension;

                        // The extension is added back. If that file already exists, the helper
                        // supplies another name.
                        string strNewFilePath = strFilePath + strExtension;
                        if (File.Exists(strNewFilePath))
                            strFilePath = m_objHelper.CreateNewFileIfFileExistAlready(strNewFilePath);
                        else
                            strFilePath += strExtension;
                    }
                    else
                    {
                        // Paths within the limit pass through unchanged, including a name already
                        // renamed for an existing file.
                        strFilePath = DestinationFilePath;
                    }
                }
                // Null or empty input is written back as it was.
                DestinationFilePath = strFilePath;
            }
            catch (Exception exp)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + "GetShortFilePathIfExceedsLongPath" + " :: ", exp);
                Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            // If an exception occurs, DestinationFilePath may already hold a renamed path.
            return isLongPath;
        }
    }
}

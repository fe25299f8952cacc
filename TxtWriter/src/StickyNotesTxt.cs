/// <summary>
/// Defines the <see cref="StickyNotesTxt" />.
/// </summary>
using TORTEZA.MessagingHelper;
using TORTEZA.Writer;
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace TxtWriter
{
    /// <summary>
    /// Defines the <see cref="StickyNotesTxt" />.
    /// </summary>
    internal class StickyNotesTxt
    {
        /// <summary>
        /// Prefix for the error log entries this class writes; it is set in the constructor.
        /// </summary>
        private string CLASS_NAME;
        /// <summary>
        /// Declare event.... event is a delegate that points to a method
        /// </summary>
        public event ExportFileNameChanged eExportFileNameChanged;
        /// <summary>
        /// Raised through raiseEvent, with no arguments, when writing the note text or its
        /// attachments fails with the out-of-space message.
        /// </summary>
        public event ExportDriveFull eExportDriveFull;
        /// <summary>
        /// Supplies file name cleanup, the ordered list of note properties to print, body
        /// conversion, attachment name text and unique file names. It is assigned once, in the
        /// constructor.
        /// </summary>
        private Helper m_objHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNotesTxt"/> class.
        /// </summary>
        /// <param name="p_objHelper">The p_obj helper<see cref="Helper"/></param>
        public StickyNotesTxt(Helper p_objHelper)
        {
            CLASS_NAME = "StickyNotesTxt";
            m_objHelper = null;
            // The helper is not checked for null. If it is null, SaveNote's first call on it
            // throws, and SaveNote logs the error and returns false.
            m_objHelper = p_objHelper;
        }

        /// <summary>
        /// this function intended to Save a note in .txt format along with its attachments
        /// </summary>
        /// <param name="p_objParams">The p_obj params<see cref="CreateParams"/></param>
        /// <param name="SavedFilePath">The SavedFilePath<see cref="string"/></param>
        /// <param name="FileNameChanged">The FileNameChanged<see cref="bool"/></param>
        /// <param name="f_diskFullInfo">The f_diskFullInfo<see cref="bool"/></param>
        /// <returns>The <see cref="bool"/></returns>
        internal bool SaveNote(CreateParams p_objParams, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            // The result reflects only the write of the note text. The value returned by
            // saveAttachmentToDisk is not used.
            bool blReturn = default(bool);
            SavedFilePath = string.Empty;
            FileNameChanged = false;
            string strNoteContent = string.Empty;
            bool blFileNameLongPath = default(bool);
            string validFileName = string.Empty;
            try
            {
                validFileName = m_objHelper.RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + @"\" + validFileName + ".txt";

                // The text is built before the path is adjusted, so renaming or shortening the
                // file does not affect its content.
                strNoteContent = getNotesFormattedTxt(p_objParams);
                // This may replace SavedFilePath with a unique or shortened path. The returned
                // flag is set only by the length rule, so a rename caused only by a name collision
                // leaves FileNameChanged false.
                blFileNameLongPath = GetShortFilePathIfExceedsLongPath(p_objParams.ShortFolderPath, ref SavedFilePath);
                FileNameChanged = blFileNameLongPath;
                // When f_diskFullInfo is false, nothing is written and the result is false.
                blReturn=writeFileToDisk(SavedFilePath,f_diskFullInfo, strNoteContent);
                
                // Attachments go into a folder named after the final note file without its
                // extension. That is why this call uses the already adjusted SavedFilePath.
                saveAttachmentToDisk(SavedFilePath, p_objParams.objGenericMsgItem, f_diskFullInfo);
            }
            catch (Exception ex)
            {
                // An exception is logged and swallowed. The out values keep whatever they held
                // when it was thrown.
                Message.m_objLogger.Error(CLASS_NAME + "->SaveNote :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return blReturn;
        }

        /// <summary>
        /// this function intended to fetch Notee and provide formatted Txt value
        /// </summary>
        /// <param name="p_objParams">The p_obj params<see cref="CreateParams"/></param>
        /// <returns>The <see cref="string"/></returns>
        private string getNotesFormattedTxt(CreateParams p_objParams)
        {
            // This is the method name used in the log entry, not part of the output.
            string notesFormattedTxt = "getNotesFormattedTxt";
            string notesTxtFormat = ConcatenateColon();
            StringBuilder stbNoteContent = null;

            string checkPropertyName = string.Empty;
            object checkPropertyNameValue = null;

            TORTEZA.SysMessagingItems.NoteItem objNoteItem = null;

            PropertyInfo[] objNotesProperties = null;

            bool blBodyFormat = true;

            try
            {
                objNoteItem = p_objParams.objGenericMsgItem as TORTEZA.SysMessagingItems.NoteItem;
                objNotesProperties = objNoteItem.GetType().GetProperties();

                stbNoteContent = new StringBuilder();

                // The helper's list fixes both which properties are printed and their order. Each
                // entry is turned into a property name with ToString.
                foreach (var item in m_objHelper.m_ObjNotesList)
                {
                    checkPropertyName = item.ToString();
                    checkPropertyNameValue = null;
                    try
                    {
                        // If the name is not a property of the note, GetProperty returns null and
                        // GetValue throws. The empty catch then leaves the value null, so the
                        // entry prints nothing, except for "Attachments", which reads the item's
                        // Attachments directly.
                        checkPropertyNameValue = objNoteItem.GetType().GetProperty(checkPropertyName).GetValue(objNoteItem);
                    }
                    catch (Exception ex)
                    {

                    }

                    // blBodyFormat lets only the first non-null body in list order be printed. For
                    // example, if "Body" comes before "HTMLBody" in the list and both are set,
                    // only the plain Body text is written.
                    if (checkPropertyName == "HTMLBody" && checkPropertyNameValue != null && blBodyFormat == true)
                    {
                        stbNoteContent.AppendLine().AppendLine();
                        // HTML is converted to text by the helper, using the temp folder. The
                        // {0,-12} only pads text shorter than 12 characters with spaces on the
                        // right.
                        stbNoteContent.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(checkPropertyNameValue.ToString(), p_objParams.TempStorageFolderPath, Message.HtmlFileExtension)).AppendLine();
                        blBodyFormat = false;
                    }
                    if (checkPropertyName == "RTFBody" && checkPropertyNameValue != null && blBodyFormat == true)
                    {
                        stbNoteContent.AppendLine().AppendLine();
                        // RTF goes through the same helper call as HTML; only the extension
                        // argument differs.
                        stbNoteContent.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(checkPropertyNameValue.ToString(), p_objParams.TempStorageFolderPath, Message.RtfFileExtension)).AppendLine();
                        blBodyFormat = false;
                    }

                    if (checkPropertyName == "Body" && checkPropertyNameValue != null && blBodyFormat == true)
                    {
                        stbNoteContent.AppendLine().AppendLine();
                        // The plain body is written unchanged after two blank lines.
                        stbNoteContent.AppendFormat("{0,-12}", checkPropertyNameValue.ToString()).AppendLine();
                        blBodyFormat = false;
                    }

                    // The attachments row uses the helper's name text for the item and is followed
                    // by three line breaks. It is skipped when the collection is null or empty.
                    if (checkPropertyName == "Attachments"
                       && p_objParams.objGenericMsgItem.Attachments != null && p_objParams.objGenericMsgItem.Attachments.Count > 0)
                        stbNoteContent.AppendFormat(getFormattedValue(), "Attachments:", m_objHelper.getAttchmentName(p_objParams.objGenericMsgItem)).AppendLine().AppendLine().AppendLine();

                    // Any other non-null property becomes a label/value row. For example,
                    // "Subject" with value "Call" gives "Subject:" padded to 12 characters, then a
                    // space, then "Call" padded to 46.
                    if (checkPropertyNameValue != null && checkPropertyName != "HTMLBody" && checkPropertyName != "RTFBody" 
                        && checkPropertyName != "Body" && checkPropertyName != "Attachments")
                    {
                        // The sender's address is labelled "From:" instead of with its property
                        // name.
                        if (checkPropertyName == "SenderEmailAddress")
                            stbNoteContent.AppendFormat(getFormattedValue(), "From:", checkPropertyNameValue.ToString()).AppendLine();
                        else
                            stbNoteContent.AppendFormat(getFormattedValue(), checkPropertyName + notesTxtFormat, checkPropertyNameValue.ToString()).AppendLine();
                    }

                }
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + notesFormattedTxt + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                // The finally block clears the reflected property array whether or not formatting
                // succeeded.
                objNotesProperties = null;
            }
            // Rows appended before any exception are still returned.
            return stbNoteContent.ToString();
        }

        /// <summary>
        /// this function intended to provide colon char
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        private string ConcatenateColon()
        {
            // Appended to property names to form row labels, e.g. "Subject" becomes "Subject:".
            return ":";
        }

        /// <summary>
        /// Saves Notes To Disk through String
        /// </summary>
        /// <param name="SavedFilePath"></param>

        /// <param name="p_diskFullInfo">Boolean Variable to control System.IO Operation in case of No Space on Disk</param>
        private bool writeFileToDisk(string SavedFilePath, bool p_diskFullInfo, string p_strNoteContent)
        {
            // The while loop runs at most once, because of the break at its end. A false flag
            // skips writing altogether and returns false.
            bool isSaved = false;

            while (p_diskFullInfo)
            {
                try
                {
                    // WriteAllText creates the file or overwrites an existing one. It writes UTF-8
                    // text.
                    System.IO.File.WriteAllText(SavedFilePath, p_strNoteContent);
                    isSaved = true;
                }
                catch (Exception ex)
                {
                    Message.m_objLogger.Error(CLASS_NAME + "->writeFileToDisk :: ", ex);
                    Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);

                    // A full disk is recognised by matching this message text, and subscribers are
                    // notified. Other failures are only logged, and the method returns false.
                    if (ex.Message.Contains("There is not enough space on the disk"))
                    {
                        raiseEvent();
                        isSaved = false;
                        break;
                    }
                    else
                    {
                        isSaved = false;
                    }
                }
                // This break ends the loop after a single attempt, whether it succeeded or failed.
                break;
            }
            return isSaved;
        }

        public bool saveAttachmentToDisk(string p_savePath, TORTEZA.SysMessagingItems.GenericMessageItem p_GenericMessageItem, bool p_blDiskFullInfo)
        {
            string methodName = "saveAttachmentToDisk";
            FileStream objFileStream = null;
            bool blFlag = false;
            try
            {
                string strFileName = System.IO.Path.GetFileNameWithoutExtension(p_savePath);
                string strSaveCompletePath = System.IO.Path.GetDirectoryName(p_savePath);
                char strFolderSplit = System.IO.Path.DirectorySeparatorChar;
                string fnFolderPath = strSaveCompletePath + strFolderSplit + strFileName;
                // The loop makes a single pass guarded by the flag. When the flag is false,
                // nothing is saved and the result is false.
                while (p_blDiskFullInfo)
                {
                    try
                    {
                        // The folder is created only when there are attachments to save.
                        if (p_GenericMessageItem.Attachments != null && p_GenericMessageItem.Attachments.Count > 0)
                        {
                            if (!System.IO.Directory.Exists(fnFolderPath))
                                System.IO.Directory.CreateDirectory(fnFolderPath);

                            foreach (TORTEZA.SysMessagingItems.Attachment objAttch in p_GenericMessageItem.Attachments)
                            {
                                // GetFileName keeps only the last part of the display name, so
                                // "..\x.doc" becomes "x.doc".
                                string strSaveAtt = fnFolderPath + strFolderSplit + System.IO.Path.GetFileName(objAttch.DisplayName);
                                // A missing extension is appended, and the check is
                                // case-sensitive. For example, "report" with ".pdf" becomes
                                // "report.pdf", while "report.pdf" stays unchanged.
                                if (!String.IsNullOrEmpty(objAttch.Extension))
                                {
                                    if (!strSaveAtt.EndsWith(objAttch.Extension))
                                        strSaveAtt = strSaveAtt + objAttch.Extension;
                                }
                                // After resolving to a full path, the attachment is kept only if
                                // its parent directory equals the attachment folder, compared
                                // case-insensitively. Otherwise it is skipped silently.
                                if (!String.Equals(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(strSaveAtt)),
                                    System.IO.Path.GetFullPath(fnFolderPath).TrimEnd(strFolderSplit), StringComparison.OrdinalIgnoreCase))
                                    continue;
                                // If a file with this name already exists, the helper supplies a
                                // different path, so the existing file is not overwritten.
                                if (File.Exists(strSaveAtt))
                                    strSaveAtt = m_objHelper.CreateNewFileIfFileExistAlready(strSaveAtt);
                                // An embedded message is detected by its runtime type name. An
                                // empty or ".eml" extension produces an EML file and ".msg"
                                // produces an MSG file; any other extension writes nothing for
                                // this attachment.
                                if (objAttch.IsEmbeded && objAttch.EmbeddedMessage != null && objAttch.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
                                {
                                    MailManipulator objMailManipulator = new MailManipulator();
                                    if (String.IsNullOrEmpty(objAttch.Extension) || objAttch.Extension.ToLower() == ".eml")
                                    {
                                        TORTEZA.SysMessagingItems.Mail objEmailItem = (TORTEZA.SysMessagingItems.Mail)objAttch.EmbeddedMessage;
                                        objMailManipulator.convertEmailItemToEml(ref objEmailItem, strSaveAtt, strSaveAtt);
                                    }
                                    else if (String.IsNullOrEmpty(objAttch.Extension) || objAttch.Extension.ToLower() == ".msg")
                                    {
                                        TORTEZA.SysMessagingItems.Mail objEmailItem = (TORTEZA.SysMessagingItems.Mail)objAttch.EmbeddedMessage;
                                        objMailManipulator.convertEmailItemToMsg(ref objEmailItem, strSaveAtt, strSaveAtt);
                                    }
                                    objMailManipulator = null;
                                }
                                else
                                {
                                    // FileMode.Create creates the file or truncates an existing
                                    // one. If AsArray is null, the result is an empty file.
                                    using (objFileStream = new FileStream(strSaveAtt, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Write))
                                    {
                                        if (objAttch.AsArray != null)
                                            objFileStream.Write(objAttch.AsArray, 0, objAttch.AsArray.Length);
                                    }
                                }
                            }
                        }
                        // The result is true even when there were no attachments to save.
                        blFlag = true;
                    }
                    catch (Exception ex)
                    {
                        // Any exception leaves the foreach, so one failure stops the remaining
                        // attachments. A full disk raises the drive-full event and is not logged;
                        // other errors are logged.
                        if (ex.Message.Contains("There is not enough space on the disk"))
                        {
                            raiseEvent();
                            blFlag = false;
                            break;
                        }
                        Message.m_objLogger.Error(CLASS_NAME + "->" + methodName + " :: ", ex);
                        Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
                        blFlag = false;
                    }
                    // This break limits the loop to one pass, as in writeFileToDisk.
                    break;
                }
            }
            catch (Exception ex)
            {
                // The outer catch covers failures while computing the folder path, before the loop
                // starts.
                blFlag = false;
                Message.m_objLogger.Error(CLASS_NAME + "->" + methodName + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return blFlag;
        }

        /// <summary>
        /// The null check avoids invoking the event when it has no subscribers.
        /// </summary>
        private void raiseEvent()
        {
            if (eExportDriveFull != null)
                eExportDriveFull();
        }

        /// <summary>
        /// this function intended to provide formated values
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        private static string getFormattedValue()
        {
            // The row layout is a label left-aligned in 12 characters, a space, then a value
            // left-aligned in 46 characters.
            return "{0,-12} {1,-46}";
        }

        /// <summary>
        /// this function intended to Get Short File Path If Exceeds LongPath
        /// </summary>
        /// <param name="ShortFolderPath">The ShortFolderPath<see cref="string"/></param>
        /// <param name="DestinationFilePath">The DestinationFilePath<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            // Returns true only when the path exceeded 242 characters. The adjusted path is handed
            // back through the ref parameter.
            bool blFileNameChanged = false;

            string DestinationFile = DestinationFilePath;

            string strOldFileName = null;

            string strFileExt = null;

            try
            {
                if (!String.IsNullOrEmpty(DestinationFile))
                {
                    // A name collision is resolved first, so the length check measures the name
                    // that will actually be used.
                    if (File.Exists(DestinationFile))
                    {
                        DestinationFilePath = m_objHelper.CreateNewFileIfFileExistAlready(DestinationFile);
                        DestinationFile = DestinationFilePath;
                    }

                    strOldFileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);

                    try
                    {
                        strOldFileName = strOldFileName.Substring(0, strOldFileName.LastIndexOf('.'));
                        strFileExt = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception ex)
                    {

                    }

                    // The 242-character limit applies to the full path, including the extension.
                    if (DestinationFilePath.Length > 242)
                        blFileNameChanged = true;

                    if (blFileNameChanged == true)
                    {
                        // With no short folder given, the file stays in its own folder and only
                        // its name is shortened.
                        if (String.IsNullOrEmpty(ShortFolderPath))
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));

                        else
                        {
                            // Otherwise the file moves to the IssueFileFolderName subfolder, which
                            // is created if it is missing. Subscribers receive the original path
                            // and this folder, not the final file name.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName;
                                ExportFileInfo objReturn = new ExportFileInfo();
                                objReturn.OriginalFileName = DestinationFile;
                                objReturn.ChangedFileName = ShortFolderPath;
                                if (eExportFileNameChanged != null)
                                    eExportFileNameChanged(objReturn);
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName;
                                ExportFileInfo objReturn = new ExportFileInfo();
                                objReturn.OriginalFileName = DestinationFile;
                                objReturn.ChangedFileName = ShortFolderPath;
                                if (eExportFileNameChanged != null)
                                    eExportFileNameChanged(objReturn);
                            }
                        }

                        // The file name without its extension is placed in the new folder.
                        DestinationFile = ShortFolderPath.TrimEnd('\\') + @"\" + strOldFileName;
                        int iLeghtOldFileName = strOldFileName.Length;

                        if (DestinationFile.Length > 242)
                        {
                            // Characters are removed one at a time until the path fits or one
                            // character remains. For example, folder "C:\S" plus a 250-character
                            // name is 255 characters, so 13 characters are cut to reach 242.
                            while (DestinationFile.Length > 242)
                            {
                                if (iLeghtOldFileName == 1)
                                {
                                    break;
                                }
                                else
                                {
                                    DestinationFile = ShortFolderPath.TrimEnd('\\') + @"\" + strOldFileName.Substring(0, iLeghtOldFileName - 1);
                                    iLeghtOldFileName = iLeghtOldFileName - 1;
                                }
                            }
                        }
                        else
                            DestinationFilePath = DestinationFile + strFileExt;

                        // The extension is added back after trimming, so the final path can exceed
                        // 242 by the extension's length.
                        var f = DestinationFile + strFileExt;

                        // The shortened name may collide with an existing file, so the helper is
                        // asked for a unique one.
                        if (File.Exists(f))
                        {
                            f = m_objHelper.CreateNewFileIfFileExistAlready(f);
                            DestinationFile = f;

                        }
                        else
                            DestinationFile = DestinationFile + strFileExt;
                    }
                    else
                    {
                        // Paths within the limit are kept as they are.
                        DestinationFile = DestinationFilePath;
                    }
                }
                // The result is written back through ref. An empty input path is returned
                // unchanged.
                DestinationFilePath = DestinationFile;
            }
            catch (Exception ex)
            {
                // When an exception occurs, DestinationFilePath keeps whatever value was assigned
                // before it, and the flag keeps its current value.
                Message.m_objLogger.Error(CLASS_NAME + "->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return blFileNameChanged;
        }

        /// <summary>
        /// Declare a delegate.... delegates enables us to create CallBack functions
        /// </summary>
        /// <param name="p_ObjFileInfo">The p_ObjFileInfo<see cref="ExportFileInfo"/></param>
        public delegate void ExportFileNameChanged(ExportFileInfo p_ObjFileInfo);
        /// <summary>
        /// The drive-full notification carries no data; handlers only learn that the disk is full.
        /// </summary>
        public delegate void ExportDriveFull();

    }
}

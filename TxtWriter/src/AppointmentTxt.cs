/*
 * Renders an appointment message item as a plain-text file and saves its attachments in a folder
 * next to it. SaveCalendar is the entry point: it cleans the file name, builds the target path,
 * and has getAppointmentTxt render the item's properties in the order of the helper's appointment
 * key list. It then passes the path through GetShortFilePathIfExceedsLongPath, writes the text
 * with writeFileToDisk and hands the final path to saveAttachmentToDisk. Listeners learn of a
 * long-path redirect through eExportFileNameChanged and of a disk-full write failure through
 * eExportDriveFull. Exceptions are caught and logged through Message.m_objLogger instead of
 * reaching the caller.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;
using TORTEZA.Writer;

namespace TxtWriter
{
    /// <summary>
    /// Holds no state between exports except the injected Helper and the event subscriptions, so
    /// one instance can serve successive SaveCalendar calls.
    /// </summary>
    class AppointmentTxt
    {
        /// <summary>
        /// Receives the original destination path and the folder the file was redirected to when
        /// the destination path is too long.
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_ObjFileInfo);
        public event ExportFileNameChanged eExportFileNameChanged;

        /// <summary>
        /// Raised with no arguments when a text or attachment write fails with the not-enough-space
        /// message.
        /// </summary>
        public delegate void ExportDriveFull();
        public event ExportDriveFull eExportDriveFull;

        public const string CLASS_NAME = "AppointmentTxt";
        /// <summary>
        /// Supplies file-name cleaning, the ordered list of appointment keys, body conversion,
        /// importance text, attachment names and unique-name generation.
        /// </summary>
        private Helper m_objHelper = null;

        public AppointmentTxt(Helper p_objHelper)
        {
            m_objHelper = p_objHelper;
        }

        /// <summary>
        /// Returns only whether the text file was written; the attachment result is ignored.
        /// SavedFilePath receives the final path, which can differ from the requested one, and
        /// FileNameChanged is true when the path was shortened. Nothing is written unless
        /// f_diskFullInfo is true.
        /// </summary>
        internal bool SaveCalendar(CreateParams p_objParams, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            bool _WriteSuccess = false;
            SavedFilePath = string.Empty;
            FileNameChanged = false;
            string _AppointmentTxt = string.Empty;
            bool _WasFileNameLongForLongPath = false;
            string _DestinationFileNameWithoutExtension = null;

            try
            {
                _DestinationFileNameWithoutExtension = m_objHelper.RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                // TrimEnd stops a doubled separator, so folder "C:\Out\" and name "Meeting" give
                // "C:\Out\Meeting.txt".
                SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" + _DestinationFileNameWithoutExtension + ".txt";

                _AppointmentTxt = getAppointmentTxt(p_objParams);

                // Runs after the name is built because it may rename the file through the ref
                // argument, either to avoid an existing file or to fit under 242 characters.
                _WasFileNameLongForLongPath = GetShortFilePathIfExceedsLongPath(p_objParams.ShortFolderPath, ref SavedFilePath);
                FileNameChanged = _WasFileNameLongForLongPath;
                _WriteSuccess = writeFileToDisk(SavedFilePath, f_diskFullInfo, _AppointmentTxt);

                // Uses the final SavedFilePath, so the attachment folder follows any renaming, and
                // it runs even when the text write failed.
                saveAttachmentToDisk(SavedFilePath, p_objParams.objGenericMsgItem, f_diskFullInfo);
            }
            catch (Exception Ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + "SaveCalendar" + " :: ", Ex);
                Message.m_objLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            return _WriteSuccess;
        }

        /// <summary>
        /// Builds the text by reading each key in m_ObjAppointmentList as a property of the item
        /// through reflection. Only the first non-null body among HTMLBody, RTFBody and Body, in
        /// list order, is written. If an exception occurs, whatever was appended so far is
        /// returned.
        /// </summary>
        private string getAppointmentTxt(CreateParams p_objParams)
        {
            string FUNCTION = "getAppointmentTxt";
            StringBuilder _sbAppoTxtBody = null;
            string _AppointmentKeyName = string.Empty;
            object _objAppointmentItem = null;
            AppointmentItem _objAppointmentMsgItem = null;
            PropertyInfo[] _objApptProp = null;
            bool _bFirstTime = true;
            try
            {
                _objAppointmentMsgItem = p_objParams.objGenericMsgItem as AppointmentItem;
                _objApptProp = _objAppointmentMsgItem.GetType().GetProperties();
                _sbAppoTxtBody = new StringBuilder();
                foreach (string _strAppoKeyName in m_objHelper.m_ObjAppointmentList)
                {
                    _AppointmentKeyName = _strAppoKeyName;
                    _objAppointmentItem = null;
                    try
                    {
                        // A key with no matching property makes GetProperty return null, and the
                        // resulting exception is swallowed, so the value stays null and the key is
                        // skipped.
                        _objAppointmentItem = _objAppointmentMsgItem.GetType().GetProperty(_AppointmentKeyName).GetValue(_objAppointmentMsgItem, null);
                    }
                    catch (Exception ex)
                    {
                    }

                    #region HTML Body

                    // HTML content is converted to text by the helper using the temp storage
                    // folder and the HTML file extension.
                    if (_AppointmentKeyName == "HTMLBody" && _objAppointmentItem != null && _bFirstTime == true)
                    {
                        _sbAppoTxtBody.AppendLine().AppendLine();
                        // The {0,-12} format only left-aligns and pads to at least 12 characters,
                        // so a longer body is written whole.
                        _sbAppoTxtBody.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(_objAppointmentItem.ToString(), p_objParams.TempStorageFolderPath, Message.HtmlFileExtension)).AppendLine();
                        _bFirstTime = false;
                    }
                    #endregion
                    #region RTF Body

                    // RTF content goes through the same helper conversion as HTML, but with the
                    // RTF extension.
                    if (_AppointmentKeyName == "RTFBody" && _objAppointmentItem != null && _bFirstTime == true)
                    {
                        _sbAppoTxtBody.AppendLine().AppendLine();
                        _sbAppoTxtBody.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(_objAppointmentItem.ToString(), p_objParams.TempStorageFolderPath, Message.RtfFileExtension)).AppendLine();
                        _bFirstTime = false;
                    }
                    #endregion
                    #region .TXT Body
                    // A plain-text body is written as-is without conversion.
                    if (_AppointmentKeyName == "Body" && _objAppointmentItem != null && _bFirstTime == true)
                    {
                        _sbAppoTxtBody.AppendLine().AppendLine();
                        _sbAppoTxtBody.AppendFormat("{0,-12}", _objAppointmentItem.ToString()).AppendLine();
                        _bFirstTime = false;
                    }
                    #endregion
                    #region Attachment
                    // Attachment names come from the generic item, not from the reflected value,
                    // and three line breaks separate them from what follows.
                    if (_AppointmentKeyName == "Attachments" && p_objParams.objGenericMsgItem.Attachments != null && p_objParams.objGenericMsgItem.Attachments.Count > 0)
                        _sbAppoTxtBody.AppendFormat(getFormattedValue(), "Attachments:", m_objHelper.getAttchmentName(p_objParams.objGenericMsgItem)).AppendLine().AppendLine().AppendLine();
                    #endregion
                    // Every other non-null key becomes one "label: value" line; for example
                    // "Subject" with "Review" gives "Subject:" padded to 12 characters, a space,
                    // then "Review" padded to 46.
                    if (_objAppointmentItem != null && _AppointmentKeyName != "HTMLBody" && _AppointmentKeyName != "RTFBody" && _AppointmentKeyName != "Body" && _AppointmentKeyName != "Attachments")
                    {
                        // The sender address is labelled "From:" instead of with its key name.
                        if (_AppointmentKeyName == "SenderEmailAddress")
                            _sbAppoTxtBody.AppendFormat(getFormattedValue(), "From:", _objAppointmentItem.ToString()).AppendLine();
                        else if (_AppointmentKeyName == "Importance")
                            _sbAppoTxtBody.AppendFormat(getFormattedValue(), _AppointmentKeyName + ConcatenateColon(), m_objHelper.getImportance(_objAppointmentItem.ToString())).AppendLine();
                        else
                            _sbAppoTxtBody.AppendFormat(getFormattedValue(), _AppointmentKeyName + ConcatenateColon(), _objAppointmentItem.ToString()).AppendLine();
                    }
                }
            }
            catch (Exception Ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + FUNCTION + " :: ", Ex);
                Message.m_objLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                _objApptProp = null;
            }
            return _sbAppoTxtBody.ToString();
        }

        private string ConcatenateColon()
        {
            return ":";
        }

        /// <summary>
        /// Writes only when p_diskFullInfo is true; otherwise it returns false without touching the
        /// disk. File.WriteAllText replaces any existing file at the path.
        /// </summary>
        private bool writeFileToDisk(string SavedFilePath, bool p_diskFullInfo, string p_strAppointmentContent)
        {
            bool isWriteSuccess = false;
            if (p_diskFullInfo)
            {
                try
                {
                    File.WriteAllText(SavedFilePath, p_strAppointmentContent);
                    isWriteSuccess = true;
                }
                catch (Exception Ex)
                {
                    Message.m_objLogger.Error(CLASS_NAME + "->" + "writeFileToDisk" + " :: ", Ex);
                    Message.m_objLogger.Error("StackTrace :: " + Ex.StackTrace);
                    // Disk-full detection relies on the exception message containing this exact
                    // English text; any other failure is only logged.
                    if (Ex.Message.Contains("There is not enough space on the disk"))
                    {
                        raiseEvent();
                    }
                    isWriteSuccess = false;
                }
            }
            return isWriteSuccess;
        }

        /// <summary>
        /// Saves each attachment into a folder named after the saved text file without its
        /// extension, so "C:\Out\Meeting.txt" yields "C:\Out\Meeting". Returns true after the loop
        /// even when there are no attachments, and false when p_blDiskFullInfo is false.
        /// </summary>
        public bool saveAttachmentToDisk(string p_savePath, GenericMessageItem p_GenericMessageItem, bool p_blDiskFullInfo)
        {
            string FUNCTION = "saveAttachmentToDisk";
            FileStream _Stream = null;
            // One counter is shared by all attachments in the call, so successive name collisions
            // get suffixes 0, 1, 2 and so on.
            int _counter = 0;

            bool _operationSuccesful = false;
            bool _blIsDiskFull = false;
            try
            {
                string _strNewFilePath = null;
                string _strFileNameWithoutExtension = Path.GetFileNameWithoutExtension(p_savePath);
                string _strPathWithoutExtension = Path.GetDirectoryName(p_savePath);
                string _strAttachementFolderPath = _strPathWithoutExtension + Path.DirectorySeparatorChar + _strFileNameWithoutExtension;
                if (p_blDiskFullInfo)
                {
                    try
                    {
                        if (p_GenericMessageItem.Attachments != null && p_GenericMessageItem.Attachments.Count > 0)
                        {
                            if (!Directory.Exists(_strAttachementFolderPath))
                                Directory.CreateDirectory(_strAttachementFolderPath);

                            foreach (Attachment attachment in p_GenericMessageItem.Attachments)
                            {
                                string _strAttachmentName = m_objHelper.RemoveInvalidCharsFromFileName(attachment.DisplayName);
                                _strNewFilePath = _strAttachementFolderPath + Path.DirectorySeparatorChar + _strAttachmentName;
                                // The extension is appended unless the cleaned display name
                                // already ends with it, so "Notes" with ".docx" becomes
                                // "Notes.docx".
                                if (!string.IsNullOrEmpty(attachment.Extension))
                                {
                                    if (!_strNewFilePath.EndsWith(attachment.Extension))
                                        _strNewFilePath = _strNewFilePath + attachment.Extension;
                                }
                                // A name that resolves outside the attachment folder after
                                // full-path expansion is skipped.
                                if (!isPathInsideFolder(_strAttachementFolderPath, _strNewFilePath))
                                    continue;

                                // Embedded mail is recognised by its runtime type name and written
                                // by MailManipulator: an empty or ".eml" extension produces an EML
                                // file, ".msg" produces an MSG file, and any other extension
                                // writes nothing for that attachment.
                                if (attachment.IsEmbeded && attachment.EmbeddedMessage != null && attachment.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
                                {
                                    MailManipulator MailManipulatorObj = new MailManipulator();
                                    if (string.IsNullOrEmpty(attachment.Extension) || attachment.Extension.ToLower() == ".eml")
                                    {
                                        Mail _TempObjectMessage = (Mail)attachment.EmbeddedMessage;
                                        MailManipulatorObj.convertEmailItemToEml(ref _TempObjectMessage, _strNewFilePath, _strNewFilePath);
                                    }
                                    else if (string.IsNullOrEmpty(attachment.Extension) || attachment.Extension.ToLower() == ".msg")
                                    {
                                        Mail _TempObjectMessage = (Mail)attachment.EmbeddedMessage;
                                        MailManipulatorObj.convertEmailItemToMsg(ref _TempObjectMessage, _strNewFilePath, _strNewFilePath);
                                    }
                                    MailManipulatorObj = null;
                                }
                                else
                                {
                                    // Attachments without byte content are skipped.
                                    if (attachment.AsArray != null)
                                    {
                                        if (!Directory.Exists(_strAttachementFolderPath))
                                            Directory.CreateDirectory(_strAttachementFolderPath);

                                        // An existing file is not overwritten; the attachment goes
                                        // to a name with the counter appended instead.
                                        if (!File.Exists(_strNewFilePath))
                                        {
                                            using (_Stream = new FileStream(_strNewFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
                                            {
                                                _Stream.Write(attachment.AsArray, 0, attachment.AsArray.Length);
                                            }
                                        }
                                        else
                                        {
                                            // The suffix is added to the cleaned display name
                                            // without the appended extension, so "report" with
                                            // ".pdf" collides as "report0", while a display name
                                            // of "report.pdf" gives "report.pdf0".
                                            _strNewFilePath = _strAttachementFolderPath + Path.DirectorySeparatorChar + _strAttachmentName + _counter++;
                                            // The suffixed path is checked against the folder
                                            // again because it was rebuilt.
                                            if (!isPathInsideFolder(_strAttachementFolderPath, _strNewFilePath))
                                                continue;
                                            using (_Stream = new FileStream(_strNewFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
                                            {
                                                _Stream.Write(attachment.AsArray, 0, attachment.AsArray.Length);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        _operationSuccesful = true;
                    }
                    catch (Exception Ex)
                    {
                        // A full disk is reported to listeners here and not logged. Other errors
                        // at this level are logged.
                        if (Ex.Message.Contains("There is not enough space on the disk"))
                        {
                            raiseEvent();
                        }
                        else
                        {
                            Message.m_objLogger.Error(CLASS_NAME + "->" + FUNCTION + " :: ", Ex);
                            Message.m_objLogger.Error("StackTrace :: " + Ex.StackTrace);
                        }
                        _operationSuccesful = false;
                    }
                }
            }
            catch (Exception Ex)
            {
                _operationSuccesful = false;
                Message.m_objLogger.Error(CLASS_NAME + "->" + FUNCTION + " :: ", Ex);
                Message.m_objLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            return _operationSuccesful;
        }

        private void raiseEvent()
        {
            if (eExportDriveFull != null)
                eExportDriveFull();
        }

        /// <summary>
        /// Adding the trailing separator stops a sibling such as "C:\Out\Meeting2\x" from matching
        /// folder "C:\Out\Meeting". The comparison ignores case.
        /// </summary>
        private static bool isPathInsideFolder(string p_strFolderPath, string p_strFilePath)
        {
            string _strFolder = Path.GetFullPath(p_strFolderPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(p_strFilePath).StartsWith(_strFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The label column is left-aligned to 12 characters and the value column to 46, separated
        /// by one space.
        /// </summary>
        private static string getFormattedValue()
        {
            return "{0,-12} {1,-46}";
        }

        /// <summary>
        /// Returns true when the destination path, after any rename that avoids an existing file,
        /// is longer than 242 characters, and then rewrites DestinationFilePath to a shorter path.
        /// Otherwise the path is returned unchanged apart from that rename.
        /// </summary>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            bool _WasFileNameLongForLongPath = false;
            string Message_FilePath = DestinationFilePath;
            string _strFileNameinPath = null;
            string _strExtension = null;
            try
            {
                if (!string.IsNullOrEmpty(Message_FilePath))
                {
                    if (File.Exists(Message_FilePath))
                    {
                        DestinationFilePath = m_objHelper.CreateNewFileIfFileExistAlready(Message_FilePath);
                        Message_FilePath = DestinationFilePath;
                    }
                    // Takes the part after the last backslash and then splits off the extension; a
                    // name without a dot makes Substring throw, which leaves the whole name and a
                    // null extension.
                    _strFileNameinPath = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        _strFileNameinPath = _strFileNameinPath.Substring(0, _strFileNameinPath.LastIndexOf('.'));
                        _strExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception ex)
                    {
                    }
                    if (DestinationFilePath.Length > 242)
                        _WasFileNameLongForLongPath = true;
                    if (_WasFileNameLongForLongPath)
                    {
                        // With no short folder given, the file stays in its own folder and only
                        // its name is shortened.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        else
                        {
                            // Otherwise the issue subfolder under the short folder is created if
                            // needed, and listeners get the original path and the new folder;
                            // ChangedFileName holds that folder, not a file name.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName;
                                ExportFileInfo objexportFileInfo = new ExportFileInfo();
                                objexportFileInfo.OriginalFileName = Message_FilePath;
                                objexportFileInfo.ChangedFileName = ShortFolderPath;
                                if (eExportFileNameChanged != null)
                                    eExportFileNameChanged(objexportFileInfo);
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName;
                                ExportFileInfo objexportFileInfo = new ExportFileInfo();
                                objexportFileInfo.OriginalFileName = Message_FilePath;
                                objexportFileInfo.ChangedFileName = ShortFolderPath;
                                if (eExportFileNameChanged != null)
                                    eExportFileNameChanged(objexportFileInfo);
                            }
                        }
                        // The 242 limit is measured without the extension, which is added back
                        // afterwards.
                        Message_FilePath = ShortFolderPath.TrimEnd('\\') + @"\" + _strFileNameinPath;

                        int _strShortFileLength = _strFileNameinPath.Length;

                        if (Message_FilePath.Length > 242)
                        {
                            // Drops one character from the end of the name per pass until the path
                            // fits or one character is left. For a 200-character folder and a
                            // 50-character name, 251 characters shrink to 242 after nine passes.
                            while (Message_FilePath.Length > 242)
                            {
                                if (_strShortFileLength == 1)//Unlikely such situation will ever occur but still a safe gaurd is placed.
                                {
                                    break;
                                }
                                Message_FilePath = ShortFolderPath.TrimEnd('\\') + @"\" + _strFileNameinPath.Substring(0, _strShortFileLength - 1);
                                _strShortFileLength = _strShortFileLength - 1;
                            }
                        }
                        else
                            DestinationFilePath = Message_FilePath + _strExtension;

                        string _strDestinationPath = Message_FilePath + _strExtension;

                        // The shortened name may already exist, so the helper supplies a unique
                        // one.
                        if (File.Exists(_strDestinationPath))
                        {
                            _strDestinationPath = m_objHelper.CreateNewFileIfFileExistAlready(_strDestinationPath);
                            Message_FilePath = _strDestinationPath;
                        }
                        else
                            Message_FilePath = Message_FilePath + _strExtension;
                    }
                    else
                    {
                        Message_FilePath = DestinationFilePath;
                    }
                }
                // Writes the result back through the ref parameter; in the short-path case this is
                // the unchanged path.
                DestinationFilePath = Message_FilePath;
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + "GetShortFilePathIfExceedsLongPath" + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return _WasFileNameLongForLongPath;
        }
    }
}

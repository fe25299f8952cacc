/*
 * Turns a task item into a plain-text .txt file and writes its attachments into a folder beside
 * it. SaveTask drives the flow: it cleans the file name, builds the text through
 * getTasksFormattedTxt, and passes the path through GetShortFilePathIfExceedsLongPath to avoid
 * name clashes and over-long paths. It then calls writeFileToDisk and saveAttachmentToDisk. The
 * Helper given to the constructor is shared by every step and supplies the property list, body
 * conversion, priority text and unique file names. A disk-full failure raises eExportDriveFull,
 * and a move to the issue folder raises eExportFileNameChanged; errors are logged through
 * Message.m_objLogger rather than thrown to the caller.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using TORTEZA.MessagingHelper;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;

namespace TxtWriter
{
    /// <summary>
    /// Keeps no state between calls apart from the helper and the event subscribers, so subscribers
    /// should be attached before SaveTask is called if they are to hear about full drives or
    /// relocated paths.
    /// </summary>
    class TaskTxt
    {
        /// <summary>
        /// Name of the class
        /// </summary>
        private string CLASS_NAME = "TaskTxt";
        /// <summary>
        /// When ExportFileNameChanges
        /// </summary>
        public event ExportFileNameChanged eExportFileNameChanged;
        /// <summary>
        /// When ExportDriveIsFull
        /// </summary>
        public event ExportDriveFull eExportDriveFull;
        /// <summary>
        /// Private helper object
        /// </summary>
        private Helper m_objHelper = null;

        /// <summary>
        /// Raised when the export drive is full
        /// </summary>
        public delegate void ExportDriveFull();

        /// <summary>
        /// Raised when the export file name is changed
        /// </summary>
        /// <param name="p_ObjFileInfo"></param>
        public delegate void ExportFileNameChanged(ExportFileInfo p_ObjFileInfo);

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="p_objHelper"></param>
        public TaskTxt(Helper p_objHelper)
        {
            // Every later step calls into this helper, so the instance is only usable once it has
            // been supplied here.
            m_objHelper = p_objHelper;
        }

        /// <summary>
        /// Will save the task to Disk
        /// </summary>
        /// <param name="p_objParams"></param>
        /// <param name="SavedFilePath"></param>
        /// <returns></returns>
        internal Boolean SaveTask(CreateParams p_objParams, out String SavedFilePath, out Boolean FileNameChanged, bool f_diskFullInfo)
        {
            // The out parameters are assigned before the try because C# requires them to be set on
            // every path, including the one through the catch; if a later step throws,
            // SavedFilePath keeps whatever value it had reached by then.
            Boolean blReturnValue = false;
            SavedFilePath = String.Empty;
            FileNameChanged = false;
            String m_strTaskContent = String.Empty;
            Boolean blfileNameChanged = false;
            String m_strTaskSubject = String.Empty;       
            try
            {
                //remove the invalid chars from the destination file name, since it may cause problems while disk writing/reading
                m_strTaskSubject = m_objHelper.RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);

                //set the file name
                SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + @"\" + m_strTaskSubject + ".txt";

                //get the formatted task content
                m_strTaskContent = getTasksFormattedTxt(p_objParams);

                // convert path > 260 to < 260
                blfileNameChanged = GetShortFilePathIfExceedsLongPath(p_objParams.ShortFolderPath, ref SavedFilePath);
                // Path resolution must come before the write, because it may rename the file to
                // avoid overwriting an existing one or move and shorten it; SavedFilePath is
                // passed by ref, so the caller receives the final path.
                FileNameChanged = blfileNameChanged;

                //save the task to disk and raise event it display message is failed
                blReturnValue = writeFileToDisk(SavedFilePath, f_diskFullInfo, m_strTaskContent);

                // The attachment folder is named after the final text file, so this runs only
                // after the path is settled; its result is ignored, so SaveTask's return value
                // reflects only the text write.
                saveAttachmentToDisk(SavedFilePath, p_objParams.objGenericMsgItem, f_diskFullInfo);

            }
            catch (Exception ex)
            {
                // Exceptions are logged, not rethrown, and the method returns whatever
                // blReturnValue held at that moment, which is false if the write had not
                // completed.
                Message.m_objLogger.Error(CLASS_NAME + "->" + "SaveTask" + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return blReturnValue;

        }
        #region All private Functions
        /// <summary>
        /// Will combine all the properties from task item to write it in txt file
        /// </summary>
        /// <param name="p_objParams"></param>
        /// <returns></returns>
        private string getTasksFormattedTxt(CreateParams p_objParams)
        {
            String strMethodName = "getTasksFormattedTxt";
            StringBuilder sbTxtContent = null;
            string strPropertyName = string.Empty;
            Object objProperyValue = null;
            PropertyInfo[] arrEmailPropeties = null;
            TORTEZA.SysMessagingItems.TaskItem objtask = null;
            bool blFoundBody = true;
            try
            {
                objtask = p_objParams.objGenericMsgItem as TORTEZA.SysMessagingItems.TaskItem;
                arrEmailPropeties = objtask.GetType().GetProperties();
                sbTxtContent = new StringBuilder();

                // Lines are emitted in the order of the helper's m_ObjTaskList, not in the order
                // the properties are declared on the task type.
                foreach (String objproperty in m_objHelper.m_ObjTaskList)
                {
                    strPropertyName = objproperty;
                    try
                    {
                        // A listed name with no matching property makes GetProperty return null,
                        // so GetValue throws; the empty catch lets the loop continue with the next
                        // name.
                        objProperyValue = objtask.GetType().GetProperty(strPropertyName).GetValue(objtask);
                    }
                    catch (Exception ex)
                    {
                    }

                    //get the formatted content of htmlbody
                    if (strPropertyName == "HTMLBody" && objProperyValue != null && blFoundBody)
                    {
                        sbTxtContent.AppendLine().AppendLine();
                        // The HTML is converted to text by the helper, which is given the temp
                        // folder and the HTML extension; the -12 alignment pads only bodies
                        // shorter than 12 characters.
                        sbTxtContent.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat((objProperyValue).ToString(), p_objParams.TempStorageFolderPath, Message.HtmlFileExtension)).AppendLine();
                        blFoundBody = false;
                    }

                    //get the formatted content of rtfbody
                    if (strPropertyName == "RTFBody" && objProperyValue != null && blFoundBody)
                    {
                        sbTxtContent.AppendLine().AppendLine();
                        // The RTF body goes through the same helper conversion, distinguished only
                        // by the RTF file extension passed in.
                        sbTxtContent.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat((objProperyValue).ToString(), p_objParams.TempStorageFolderPath, Message.RtfFileExtension)).AppendLine();
                        blFoundBody = false;
                    }

                    //get the formatted content of body
                    if (strPropertyName == "Body" && objProperyValue != null && blFoundBody)
                    {
                        sbTxtContent.AppendLine().AppendLine();
                        sbTxtContent.AppendFormat("{0,-12}", (objProperyValue).ToString()).AppendLine();
                        blFoundBody = false;
                    }

                    //get the formatted data for any attachemnts
                   if (strPropertyName == "Attachments" && p_objParams.objGenericMsgItem.Attachments != null && p_objParams.objGenericMsgItem.Attachments.Count > 0)
                        sbTxtContent.AppendFormat(getFormattedValue(), "Attachments:", m_objHelper.getAttchmentName(p_objParams.objGenericMsgItem)).AppendLine().AppendLine().AppendLine();

                    //now add all other properties other then attchment, htmlbody and body
                    if (objProperyValue != null && strPropertyName != "HTMLBody" && strPropertyName != "RTFBody" && strPropertyName != "Body" && strPropertyName != "Attachments")
                    {
                        if (strPropertyName == "SenderEmailAddress")
                            sbTxtContent.AppendFormat(getFormattedValue(), "From:", objProperyValue.ToString()).AppendLine();
                        else if (strPropertyName == "Priority")
                            sbTxtContent.AppendFormat(getFormattedValue(), strPropertyName + ConcatenateColon(), m_objHelper.getPriority(objProperyValue.ToString())).AppendLine();
                        else
                            sbTxtContent.AppendFormat(getFormattedValue(), strPropertyName + ConcatenateColon(), objProperyValue.ToString()).AppendLine();
                    }
                }
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + strMethodName + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                arrEmailPropeties = null;
            }
            // If an exception stops the loop part-way, the text built up to that point is still
            // returned.
            return sbTxtContent.ToString();
        }
        /// <summary>
        /// Will concatenate with colon at the end
        /// </summary>
        /// <returns></returns>
        private string ConcatenateColon()
        {
            return ":";
        }

        /// <summary>
        /// Save the task content to file on the disk
        /// </summary>
        /// <param name="SavedFilePath"></param>
        /// <param name="p_strTaskContent"></param>
        /// <returns></returns>
        private Boolean writeFileToDisk(String SavedFilePath, bool p_diskFullInfo, String p_strTaskContent)
        {
            Boolean blReturnValue = false;
            // The loop body runs at most once, because every path through it ends in break; when
            // p_diskFullInfo is false nothing is written and false is returned.
            while (p_diskFullInfo)
            {
                try
                {
                    //save task content to disk
                    File.WriteAllText(SavedFilePath, p_strTaskContent);
                    blReturnValue = true;
                }
                catch (Exception ex)
                {
                    Message.m_objLogger.Error(CLASS_NAME + "->" + "writeFileToDisk" + " :: ", ex);
                    Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
                    // A full disk is recognised only by this text in the exception message; it
                    // raises eExportDriveFull, while any other failure just returns false.
                    if (ex.Message.Contains("There is not enough space on the disk"))
                    {
                        raiseEvent();
                        blReturnValue = false;
                        break;
                    }
                    else
                        blReturnValue = false;
                }
                break;
            }
            return blReturnValue;
        }

        /// <summary>
        /// will save all the attachment to the disk
        /// </summary>
        /// <param name="p_savePath"></param>
        /// <param name="p_GenericMessageItem"></param>
        /// <returns></returns>
        public Boolean saveAttachmentToDisk(String p_savePath, GenericMessageItem p_GenericMessageItem, bool p_blDiskFullInfo)
        {
            String strMethodName = "saveAttachmentToDisk";
            FileStream attachFileStream = null;
            int i = 0;
            Boolean IsSucess = false;
            try
            {
                // For "C:\Out\Call.txt" the attachments go into the folder "C:\Out\Call", which
                // sits next to the text file.
                String fileName = Path.GetFileNameWithoutExtension(p_savePath);
                string folderPath = Path.GetDirectoryName(p_savePath);
                string folder = folderPath + Path.DirectorySeparatorChar + fileName;

                // Like writeFileToDisk, this loop makes a single pass; when p_blDiskFullInfo is
                // false no attachments are written and the method returns false.
                while (p_blDiskFullInfo)
                {
                    try
                    {
                        // An item with no attachments still counts as success and creates no
                        // folder.
                        if (p_GenericMessageItem.Attachments != null && p_GenericMessageItem.Attachments.Count > 0)
                        {
                            if (!Directory.Exists(folder))
                                Directory.CreateDirectory(folder);

                            foreach (Attachment attachment in p_GenericMessageItem.Attachments)
                            {
                                // GetFileName drops any folder part from DisplayName, which keeps
                                // the attachment inside the folder. Two attachments with the same
                                // display name are given distinct file names.
                                string attachmentPath = folder + Path.DirectorySeparatorChar + Path.GetFileName(attachment.DisplayName);
                                
                                // The extension is appended only when the name does not already
                                // end with it, using a case-sensitive comparison: "report" with
                                // ".pdf" gives "report.pdf", but "report.PDF" gives
                                // "report.PDF.pdf".
                                if (!String.IsNullOrEmpty(attachment.Extension))
                                {
                                    if (!attachmentPath.EndsWith(attachment.Extension))
                                        attachmentPath += attachment.Extension;
                                }
                                if (File.Exists(attachmentPath))
                                    attachmentPath = m_objHelper.CreateNewFileIfFileExistAlready(attachmentPath);
                                // Embedded mail is detected by comparing the runtime type name and
                                // is converted through MailManipulator instead of being written as
                                // raw bytes; an embedded mail whose extension is neither empty,
                                // ".eml" nor ".msg" produces no file.
                                if (attachment.IsEmbeded && attachment.EmbeddedMessage != null && attachment.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
                                {
                                    MailManipulator objMailUtil = new MailManipulator();
                                    if (String.IsNullOrEmpty(attachment.Extension) || attachment.Extension.ToLower() == ".eml")
                                    {
                                        //convert the eml attachment
                                        Mail mailItem = (Mail)attachment.EmbeddedMessage;
                                        objMailUtil.convertEmailItemToEml(ref mailItem, attachmentPath, attachmentPath);
                                    }
                                    else if (String.IsNullOrEmpty(attachment.Extension) || attachment.Extension.ToLower() == ".msg")
                                    {
                                        //convert the msg attachment
                                        Mail mailItem = (Mail)attachment.EmbeddedMessage;
                                        objMailUtil.convertEmailItemToMsg(ref mailItem, attachmentPath, attachmentPath);
                                    }
                                }
                                else
                                {
                                    // FileMode.Create truncates any existing file, and when
                                    // AsArray is null an empty file is left in its place.
                                    using (attachFileStream = new FileStream(attachmentPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
                                    {
                                        if (attachment.AsArray != null)
                                            attachFileStream.Write(attachment.AsArray, 0, attachment.AsArray.Length);
                                    }
                                }
                            }
                        }
                        // Success is set only after every attachment has been written; an
                        // exception on one attachment skips the rest.
                        IsSucess = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.m_objLogger.Error(CLASS_NAME + "->" + strMethodName + " :: ", ex);
                        Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
                        // Disk-full detection works the same way as in writeFileToDisk, raising
                        // eExportDriveFull before returning false.
                        if (ex.Message.Contains("There is not enough space on the disk"))
                        {
                            raiseEvent();
                            IsSucess = false;
                            break;
                        }
                        else
                            IsSucess = false;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The outer catch handles failures in the path-splitting calls above, which run
                // before the write loop.
                IsSucess = false;
                Message.m_objLogger.Error(CLASS_NAME + "->" + strMethodName + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return IsSucess;
        }

        /// <summary>
        /// raise Export Drive Full event
        /// </summary>
        private void raiseEvent()
        {
            // The null check means that when no handler is attached, a full drive is only logged.
            if (eExportDriveFull != null)
                eExportDriveFull();
        }

        /// <summary>
        /// Get the formatted value
        /// Add here format parameter if we require to change the format
        /// </summary>
        /// <returns></returns>
        private static string getFormattedValue()
        {
            // With "Subject:" and "Call", this produces "Subject:" padded to 12 characters, a
            // space, then "Call" padded to 46 characters.
            return "{0,-12} {1,-46}";
        }

        /// <summary>
        /// If path exceeds 260 then move to new folder "Issue Files"
        /// </summary>
        /// <param name="ShortFolderPath"></param>
        /// <param name="DestinationFilePath"></param>
        /// <returns></returns>
        public Boolean GetShortFilePathIfExceedsLongPath(String ShortFolderPath, ref String DestinationFilePath)
        {
            Boolean blnFileNameChanged = false;
            String m_OutlookMsgFullPath = DestinationFilePath;

            String extension = null;
            String strpath = null;

            try
            {
                // An empty path skips every step, so DestinationFilePath is returned unchanged
                // with false.
                if (!String.IsNullOrEmpty(m_OutlookMsgFullPath))
                {
                    //append the digit if filename already exist
                    if (File.Exists(m_OutlookMsgFullPath))
                    {
                        // The clash check runs before the length check, so the numbered name is
                        // the one that gets measured and possibly shortened.
                        DestinationFilePath = m_objHelper.CreateNewFileIfFileExistAlready(m_OutlookMsgFullPath);
                        m_OutlookMsgFullPath = DestinationFilePath;
                    }

                    //calculate the new path of the file
                    strpath = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);// get the file name along with extension.
                    try
                    {
                        // If the name has no dot, Substring(0, -1) throws and the empty catch
                        // leaves strpath as the whole name with extension null, so the name is
                        // later rebuilt without an extension.
                        strpath = strpath.Substring(0, strpath.LastIndexOf('.'));// get the file name without extension.
                        extension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.')); // get the extension of the attachment
                    }
                    catch (Exception ex)
                    { }
                    //check if the path has greater than 260 characers
                    if (DestinationFilePath.Length > 242)
                        blnFileNameChanged = true;

                    if (blnFileNameChanged)
                    {
                        //shorten the path to < 260 characters
                        ExportFileInfo objFileInfo;
                        // Without a short folder, the file stays in its own folder, only its name
                        // is trimmed, and no rename event is raised.
                        if (String.IsNullOrEmpty(ShortFolderPath))
                        {
                            //use the folder of the destination file
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        }
                        else
                        {
                            // With a short folder, the issue subfolder is created if missing; both
                            // branches then point at that subfolder and raise the event, whose
                            // ChangedFileName holds the new folder rather than a full file path.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;

                                //raise event with changed file name
                                objFileInfo = new ExportFileInfo();
                                objFileInfo.OriginalFileName = m_OutlookMsgFullPath;
                                objFileInfo.ChangedFileName = ShortFolderPath;

                                if (eExportFileNameChanged != null)
                                    eExportFileNameChanged(objFileInfo);
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;

                                //raise event with changed file name
                                objFileInfo = new ExportFileInfo();
                                objFileInfo.OriginalFileName = m_OutlookMsgFullPath;
                                objFileInfo.ChangedFileName = ShortFolderPath;

                                if (eExportFileNameChanged != null)
                                    eExportFileNameChanged(objFileInfo);
                            }
                        }



                        // The path is rebuilt from the chosen folder and the extension-less name;
                        // the extension is added back only at the end.
                        m_OutlookMsgFullPath = ShortFolderPath.TrimEnd('\\') + "\\" + strpath;
                        int strlength = strpath.Length;
                        if (m_OutlookMsgFullPath.Length > 242)
                        {
                            // One character is dropped from the end of the name on each pass until
                            // the path fits or one character remains: a 200-character folder, a
                            // separator and a 60-character name give 261 characters, and after 19
                            // passes a 41-character name gives 242.
                            while (m_OutlookMsgFullPath.Length > 242)
                            {
                                if (strlength == 1)
                                {
                                    break;
                                }
                                m_OutlookMsgFullPath = ShortFolderPath.TrimEnd('\\') + "\\" + strpath.Substring(0, strlength - 1);
                                strlength = strlength - 1;
                            }
                        }
                        else
                            DestinationFilePath = m_OutlookMsgFullPath + extension;

                        // The shortened name can collide with an existing file, so the clash check
                        // is repeated on the final path.
                        string path = m_OutlookMsgFullPath + extension;
                        if (File.Exists(path))
                        {
                            path = m_objHelper.CreateNewFileIfFileExistAlready(path);
                            m_OutlookMsgFullPath = path;
                        }
                        else
                            m_OutlookMsgFullPath = m_OutlookMsgFullPath + extension;
                    }
                    else
                    {
                        m_OutlookMsgFullPath = DestinationFilePath;
                    }
                }
                // DestinationFilePath receives the final path here; if an exception occurs
                // earlier, it keeps any clash renaming already applied.
                DestinationFilePath = m_OutlookMsgFullPath;
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + "GetShortFilePathIfExceedsLongPath" + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }

            // True means the path was relocated or shortened; a rename made only to avoid a clash
            // returns false, and SaveTask passes this value on as FileNameChanged.
            return blnFileNameChanged;
        }
        #endregion
    }
}

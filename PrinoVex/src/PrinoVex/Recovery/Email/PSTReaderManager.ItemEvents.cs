/*
 * Turns items read from a mailbox store (mails, appointments, contacts and distribution lists)
 * into identified items and hands each one to subscribers through the found callbacks. Each raise
 * method gives its item an ID built from the reader id, mailbox id, folder id and message count,
 * sets the folder path, and calls ProcessAttachments before firing the item callback, so an item's
 * attachments reach subscribers before the item itself. Contacts can be dropped as duplicates by
 * an MD5 key kept in the instance-wide pendingItems list. Further helpers decrypt S/MIME bodies
 * and attachments through temporary GUID-named files, convert RTF or HTML bodies to plain text and
 * strip angle brackets from address lists. Each public-facing step logs and swallows its own
 * exceptions, returning false or a fallback value rather than throwing.
 */
using log4net;
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Threading;
using System.Runtime.CompilerServices;                      
using System.Collections;

namespace PrinoVex.Recovery.Email
{
    public abstract partial class PSTReaderManager : TORTEZA.Reader.Reader2.IReader2, TORTEZA.Reader.IReader
    {
        /// <summary>
        /// Returns true once the appointment has been identified, its attachments passed on and, if
        /// asked, the calendar event raised. Any exception, including a null Appointment
        /// dereferenced on the first line, is logged and turns into a false result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool raiseCalendarFoundEvent(ref MailFoundParams p_objParams)
        {
            bool result = false;
            try
            {
                // The ID parts are the reader and mailbox ids plus the folder id and message count
                // as strings. Items that share all four values get equal IDs.
                p_objParams.Appointment.Appointment_ID = new TORTEZA.SysMessagingItems.AppointmentID(m_strReaderID, m_strMailBoxID, p_objParams.FolderId.ToString(), p_objParams.MessageCount.ToString());
                p_objParams.Appointment.Appointment_ID.m_objFolderID.m_FolderType = p_objParams.FolderType;
                p_objParams.Appointment.FolderPath = BuildFolderPath(p_objParams.FolderPath);
                p_objParams.Appointment.m_objIPMClassType = TORTEZA.SysMessagingItems.IPMClassType.Appointment;

                // The mode starts as SIMPLE. NORMAL scans take it from the search options when
                // they are present, RESCAN scans take the scan options' own mode, and any other
                // scan type keeps SIMPLE.
                TORTEZA.MailExaminerCommon.Mode mode = TORTEZA.MailExaminerCommon.Mode.SIMPLE;
                switch (scanOptions.m_objScanType)
                {
                    case TORTEZA.MailExaminerCommon.ScanType.NORMAL:
                        if (null != p_objParams.SearchOptions)
                        {
                            mode = p_objParams.SearchOptions.EnumMode;
                        }
                        break;
                    case TORTEZA.MailExaminerCommon.ScanType.RESCAN:
                        mode = scanOptions.m_objMode;
                        break;
                    default:
                        break;
                }

                // Attachments are linked to this appointment's ID and type before the appointment
                // event fires.
                if (p_objParams.Appointment != null && p_objParams.Appointment.Attachments != null && p_objParams.Appointment.Attachments.Count > 0)
                {
                    ProcessAttachments(p_objParams.Appointment.Appointment_ID.strCalendarID, p_objParams.Appointment.Attachments, System.Convert.ToString(p_objParams.FolderId), p_objParams.RaiseEvents, TORTEZA.SysMessagingItems.IPMClassType.Appointment, p_objParams.Appointment.Appointment_ID);
                }

                // Unlike the contact, distribution list and mail paths, this one has no
                // IsCancelled check before firing.
                if (p_objParams.RaiseEvents && calendarFound != null)
                {
                    calendarFound(p_objParams.Appointment);
                    // Interlocked keeps the count exact if events are raised from several threads
                    // at once.
                    Interlocked.Increment(ref calendarFoundCount);
                }
                result = true;
            }
            catch (Exception ex)
            {
                Logger.Fatal("PSTReaderManager: raiseCalendarFoundEvent() : exception :" + ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Follows the same steps as the calendar path, plus optional duplicate suppression. It
        /// returns true even when a duplicate contact is silently dropped. It returns false only on
        /// cancellation or an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool raiseContactFoundEvent(ref MailFoundParams p_objParams)
        {
            bool result = false;
            try
            {
                p_objParams.Contact.Contact_ID = new TORTEZA.SysMessagingItems.ContactID(m_strReaderID, m_strMailBoxID, p_objParams.FolderId.ToString(), p_objParams.MessageCount.ToString());
                p_objParams.Contact.Contact_ID.m_objFolderID.m_FolderType = p_objParams.FolderType;
                p_objParams.Contact.FoldePath = BuildFolderPath(p_objParams.FolderPath);

                if (p_objParams.Contact != null && p_objParams.Contact.Attachments != null && p_objParams.Contact.Attachments.Count > 0)
                {
                    ProcessAttachments(p_objParams.Contact.Contact_ID.strContactID, p_objParams.Contact.Attachments, System.Convert.ToString(p_objParams.FolderId), p_objParams.RaiseEvents, TORTEZA.SysMessagingItems.IPMClassType.Contact, p_objParams.Contact.Contact_ID);
                }

                if (p_objParams.RaiseEvents && contactFound != null)
                {
                    // Cancellation is checked only after the attachments were processed, so a
                    // cancelled contact's attachments may already have been reported.
                    if (IsCancelled)
                    {
                        return false;
                    }

                    // Duplicate exclusion runs only when the search options carry an object filter
                    // with bIsExcludeDupContacts set. Otherwise every contact is raised.
                    if (p_objParams != null && p_objParams.SearchOptions != null && p_objParams.SearchOptions.ObjectFilter != null && p_objParams.SearchOptions.ObjectFilter.bIsExcludeDupContacts)
                    {
                        // pendingItems is a field, so keys persist across every call on this
                        // instance. A contact is then suppressed if any earlier contact on this
                        // reader produced the same key, whatever its folder.
                        if (null == pendingItems)
                            pendingItems = new ArrayList();

                        // For example, with DupContactFields set to FullName and ContactEmail1,
                        // two contacts with the same name and first email address give the same
                        // hash. The second one is not raised.
                        string strContactMD5 = BuildDuplicateKey(p_objParams.Contact, p_objParams.SearchOptions.ObjectFilter);

                        // An empty key means none of the chosen fields had content, or hashing
                        // failed. Such contacts are always raised and never recorded, so they
                        // can't be matched.
                        if (!String.IsNullOrEmpty(strContactMD5))
                        {
                            // ArrayList.Contains is a linear scan, so each check costs time in
                            // proportion to the number of keys already stored.
                            if (!pendingItems.Contains(strContactMD5))
                            {
                                pendingItems.Add(strContactMD5);
                                if (contactFound != null)
                                    contactFound(p_objParams.Contact);
                            }
                        }
                        else
                        {
                            if (contactFound != null)
                                contactFound(p_objParams.Contact);
                        }
                    }
                    else
                    {
                        contactFound(p_objParams.Contact);
                    }
                }
                result = true;
            }
            catch (Exception ex)
            {
                Logger.Fatal("PSTReaderManager: raiseContactFoundEvent() : exception :" + ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Concatenates the values of the chosen fields, in the order DupContactFields lists them,
        /// with no separator, then returns the lowercase hex MD5 of the UTF-8 text. If no content
        /// is found or an exception occurs, it returns an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string BuildDuplicateKey(TORTEZA.SysMessagingItems.ContactItem contact, TORTEZA.MailExaminerCommon.FilterOption filter)
        {
            string content = string.Empty;
            string hashPrint = string.Empty;
            try
            {
                // Because there is no separator, the order of the field names matters. Values
                // "ab"+"c" and "a"+"bc" also produce the same content and so the same key.
                foreach (string item in filter.DupContactFields)
                {
                    // Null or empty field names are skipped, and names that match no case fall to
                    // the default and add nothing.
                    if (!String.IsNullOrEmpty(item))
                    {
                        switch (item)
                        {
                            case "FullName":
                                content += contact.FullName;
                                break;
                            case "ContactEmail1":
                                content += contact.Email1Address;
                                break;
                            case "Mobile":
                                content += contact.MobileTelephoneNumber;
                                break;
                            case "JobTitle":
                                content += contact.JobTitle;
                                break;
                            case "WorkAddress":
                                content += contact.BusinessAddress;
                                break;
                            case "HomePhone":
                                content += contact.HomeTelephoneNumber;
                                break;
                            case "Location":
                                content += contact.Location;
                                break;
                            case "Category":
                                content += contact.Categories;
                                break;
                            case "Company":
                                content += contact.CompanyName;
                                break;
                            // An unset birthday (DateTime.MinValue) adds nothing. Otherwise
                            // DateTime.ToString uses the current culture, so the same contact can
                            // give different keys under different cultures.
                            case "Birthday":
                                if (contact.Birthday != DateTime.MinValue)
                                    content += contact.Birthday.ToString();
                                break;
                            case "WorkFax":
                                content += contact.BusinessFaxNumber;
                                break;
                            case "HomeFax":
                                content += contact.HomeFaxNumber;
                                break;
                            case "WorkPhone":
                                content += contact.BusinessTelephoneNumber;
                                break;
                            default:
                                break;
                        }
                    }
                }

                // With no content there is no hash, and the empty return tells the caller not to
                // de-duplicate this contact.
                if (!string.IsNullOrEmpty(content))
                {
                    var md5Hasher = System.Security.Cryptography.MD5.Create();
                    var data = md5Hasher.ComputeHash(System.Text.Encoding.UTF8.GetBytes(content));
                    var sBuilder = new System.Text.StringBuilder();
                    for (int i = 0; i < data.Length; i++)
                    {
                        // The "x2" format gives two lowercase hex digits per byte, so the 16-byte
                        // MD5 becomes a 32-character string.
                        sBuilder.Append(data[i].ToString("x2"));
                    }
                    hashPrint = sBuilder.ToString();
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.StackTrace);
            }
            return hashPrint;
        }

        /// <summary>
        /// Identifies the distribution list, links its attachments to it and raises distListFound
        /// unless the run is cancelled. Cancellation returns false after the attachments have
        /// already been processed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool raiseDistListFoundEvent(ref MailFoundParams p_objParams)
        {
            bool result = false;
            try
            {
                p_objParams.DistList.DistList_ID = new TORTEZA.SysMessagingItems.DistributionListID(m_strReaderID, m_strMailBoxID, p_objParams.FolderId.ToString(), p_objParams.MessageCount.ToString());
                p_objParams.DistList.DistList_ID.m_objFolderID.m_FolderType = p_objParams.FolderType;
                p_objParams.DistList.FolderPath = BuildFolderPath(p_objParams.FolderPath);

                if (p_objParams.DistList != null && p_objParams.DistList.Attachments != null && p_objParams.DistList.Attachments.Count > 0)
                {
                    ProcessAttachments(p_objParams.DistList.DistList_ID.strDistributionListID, p_objParams.DistList.Attachments, System.Convert.ToString(p_objParams.FolderId), p_objParams.RaiseEvents, TORTEZA.SysMessagingItems.IPMClassType.DistributionList, p_objParams.DistList.DistList_ID);
                }

                if (p_objParams.RaiseEvents && distListFound != null)
                {
                    if (IsCancelled)
                    {
                        return false;
                    }

                    distListFound(p_objParams.DistList);
                }
                result = true;
            }
            catch (Exception ex)
            {
                Logger.Fatal("PSTReaderManager: raiseContactFoundEvent() : exception :" + ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Stamps each attachment with the owning item's ID and item type, then raises
        /// attachmentFound for it when raiseEvents is set and a handler exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ProcessAttachments(string itemId, ArrayList attachments, string folderId, bool raiseEvents, TORTEZA.SysMessagingItems.IPMClassType itemType, TORTEZA.SysMessagingItems.GenericItemID genericItemId)
        {
            TORTEZA.SysMessagingItems.Attachment attachment = null;
            String szAttachmentID = String.Empty;
            try
            {
                // Each element is cast to Attachment. An element of another type throws, the loop
                // stops, and later attachments are neither stamped nor reported. The exception is
                // only logged, so the calling raise method carries on normally.
                for (int i = 0; i < attachments.Count; i++)
                {
                    attachment = (TORTEZA.SysMessagingItems.Attachment)attachments[i];
                    attachment.Attachment_ID.m_objItemID = genericItemId;
                    attachment.Attachment_ID.m_objItemType = itemType;

                    if (raiseEvents && attachmentFound != null)
                        attachmentFound((TORTEZA.SysMessagingItems.Attachment)attachment);

                    attachment = null;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
            finally
            {
                szAttachmentID = null;
            }
        }

        /// <summary>
        /// Casts the generic item to Mail, identifies it, optionally runs ExtractEml, passes
        /// attachments on and raises mailFound. A GenericItem that is not a Mail throws on the
        /// cast, which the catch turns into false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool RaiseMailFoundEvent(ref MailFoundParams p_objParams, bool p_bExtractEml)
        {
           bool rtnValue = false;
            try
            {
                p_objParams.Message = (TORTEZA.SysMessagingItems.Mail)p_objParams.GenericItem;

                p_objParams.Message.m_objMail_ID = new TORTEZA.SysMessagingItems.MailID(m_strReaderID, m_strMailBoxID, p_objParams.FolderId.ToString(), p_objParams.MessageCount.ToString());
                p_objParams.Message.m_objMail_ID.m_objFolderID.m_FolderType = p_objParams.FolderType;
                p_objParams.Message.m_strFolderPath = BuildFolderPath(p_objParams.FolderPath);

                // When p_bExtractEml is true and the first attachment also matches the test below,
                // ExtractEml runs twice for the same mail.
                if (p_bExtractEml)
                {
                    ExtractEml(ref p_objParams);
                }

                // Message is checked again because ExtractEml receives the parameters by reference
                // and runs in between.
                if (p_objParams.Message != null && p_objParams.Message.Attachments != null && p_objParams.Message.Attachments.Count > 0)
                {
                    // Only the first attachment is examined. A display name of "untitled" or an
                    // ".eml" extension, in any letter case, triggers EML extraction.
                    TORTEZA.SysMessagingItems.Attachment objImmidiateAttachment = (TORTEZA.SysMessagingItems.Attachment)p_objParams.Message.Attachments[0];
                    if ((!string.IsNullOrEmpty(objImmidiateAttachment.DisplayName)
                        && objImmidiateAttachment.DisplayName.ToUpper() == "UNTITLED")
                    || (!string.IsNullOrEmpty(objImmidiateAttachment.Extension)
                        && objImmidiateAttachment.Extension.ToUpper() == ".EML"))
                        this.ExtractEml(ref p_objParams);

                    ProcessAttachments(p_objParams.Message.m_objMail_ID.m_strMailID, p_objParams.Message.Attachments, System.Convert.ToString(p_objParams.FolderId), p_objParams.RaiseEvents, TORTEZA.SysMessagingItems.IPMClassType.Mail, p_objParams.Message.m_objMail_ID);
                }

                if (p_objParams.RaiseEvents && mailFound != null)
                {
                    if(IsCancelled)
                    {
                        return false;
                    }

                    mailFound(p_objParams.Message);
                    // lastOffset counts mails actually raised. Interlocked keeps the increment
                    // atomic across threads.
                    Interlocked.Increment(ref lastOffset);
                }

                rtnValue= true;
            }
            catch (Exception Exp)
            {
                Logger.Error(Exp.Message);
                Logger.Error(Exp.StackTrace);
            }

            return rtnValue;
        }


        /// <summary>
        /// Tries each SMIME key entry in list order and returns true at the first successful
        /// decryption. It returns false when none succeeds or when any attempt throws, which also
        /// stops the remaining keys from being tried.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryDecryptWithKeyFiles(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, ref TORTEZA.SysMessagingItems.Mail p_objMail, string p_strContent, string p_strContext)
        {
            try
            {
                foreach (TORTEZA.MailExaminerCommon.decryptionParams param in p_objGetParams.m_List_decryptoinParams)
                {
                    if (param._enum_encryptoinmethod == TORTEZA.MailExaminerCommon.EncryptionMethods.SMIME)
                    {
                        // Here the content string itself is passed with the flag set to true. The
                        // attachment path in DecryptMailBody passes file paths with the flag set
                        // to false.
                        Decryption.DecryptParam param1 = new Decryption.DecryptParam(p_strContent, param._string_KeyFilePath, param._string_Password, null, true, TORTEZA.MailExaminerCommon.EncryptionMethods.SMIME);
                        Decryption.Decrypt decrypt = new Decryption.Decrypt();
                        Decryption.DecryptReturnParam param2 = decrypt.DecryptContent(param1);
                        if (param2.m_isDecrypted)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception while Decrypting SMIME : " + ex.Message);
                return false;
            }
            return false;
        }

        /// <summary>
        /// For each SMIME_1 key entry, tries to decrypt the body and, after a body success, every
        /// attachment in place. It returns whether the body was decrypted. An exception anywhere
        /// returns false, even though Body may already hold decrypted text by then.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DecryptMailBody( TORTEZA.MailExaminerCommon.GetParams p_objGetParams, ref TORTEZA.SysMessagingItems.Mail p_objMail)
        {
            bool isEncryptedsmime_1 = false;
            try
            {
                foreach (TORTEZA.MailExaminerCommon.decryptionParams param in p_objGetParams.m_List_decryptoinParams)
                {
                    if (param._enum_encryptoinmethod == TORTEZA.MailExaminerCommon.EncryptionMethods.SMIME_1)
                    {
                        // Decrypting Body
                        if (!string.IsNullOrEmpty(p_objMail.Body))
                        {
                            Decryption.DecryptParam param1 = new Decryption.DecryptParam(p_objMail.Body, param._string_KeyFilePath, param._string_Password, null, true, TORTEZA.MailExaminerCommon.EncryptionMethods.SMIME_1);
                            Decryption.Decrypt decrypt = new Decryption.Decrypt();
                            Decryption.DecryptReturnParam param2 = decrypt.DecryptContent(param1);
                            if (param2.m_isDecrypted)
                            {
                                // HTML and RTF bodies are cleared so the decrypted plain text
                                // becomes the only body left on the mail.
                                p_objMail.Body = param2.m_decryptedData;
                                p_objMail.HTMLBody = null;
                                p_objMail.RTFBody = null;

                                isEncryptedsmime_1 = true;
                            }
                            else
                            {
                                isEncryptedsmime_1 = false;
                            }
                        }

                        // Decrypting Attachments
                        if (isEncryptedsmime_1 && p_objMail.Attachments != null)
                        {
                            string tempFilePath = m_strTempFolderPath;
                            for (int index = 0; index < p_objMail.Attachments.Count; index++)
                            {
                                TORTEZA.SysMessagingItems.Attachment attachment = (TORTEZA.SysMessagingItems.Attachment)p_objMail.Attachments[index];
                                byte[] bValue = attachment.AsArray;
                                // Each attachment round-trips through two GUID-named files in the
                                // temp folder: one holds the encrypted bytes, and the decrypter
                                // writes the plain bytes to the other.
                                string sourcePath = WriteTempAttachmentFile(bValue, tempFilePath);
                                string destinationPath = BuildTempFilePath(tempFilePath);
                                Decryption.DecryptParam param1 = new Decryption.DecryptParam(sourcePath, param._string_KeyFilePath, param._string_Password, destinationPath, false, TORTEZA.MailExaminerCommon.EncryptionMethods.SMIME_1);
                                Decryption.Decrypt decrypt = new Decryption.Decrypt();
                                Decryption.DecryptReturnParam param2 = decrypt.DecryptContent(param1);
                                if (param2.m_isDecrypted)
                                {
                                    string strAttachmentName = null;

                                    // DisplayName is preferred over FileName as the source of the
                                    // new name. When both are null, only the bytes are replaced
                                    // and the names stay as they were.
                                    if (attachment.DisplayName != null)
                                        strAttachmentName = attachment.DisplayName;
                                    else if (attachment.FileName != null)
                                        strAttachmentName = attachment.FileName;

                                    attachment.AsArray = System.IO.File.ReadAllBytes(destinationPath);

                                    if (strAttachmentName != null)
                                    {
                                        attachment.Attachment_Path = BuildAttachmentPath(m_strTempFolderPath, strAttachmentName);
                                        // The display name keeps only the text before the last
                                        // ".SYS". A name without ".SYS" is kept whole.
                                        int sysIndex = strAttachmentName.LastIndexOf(".SYS");
                                        // For example, "report.pdf.SYS" becomes DisplayName
                                        // "report.pdf", Extension ".pdf", and the path temp folder
                                        // plus "report.pdf".
                                        attachment.DisplayName = sysIndex >= 0 ? strAttachmentName.Substring(0, sysIndex) : strAttachmentName;
                                        attachment.Extension = System.IO.Path.GetExtension(attachment.DisplayName);
                                        attachment.FileName = attachment.DisplayName;
                                        attachment.FileNameLong = attachment.DisplayName;
                                    }
                                }
                                else
                                {
                                    Logger.Error("Attachment " + attachment.DisplayName + " is not in smim_1 format.");
                                }
                                // Both temp files are removed after every attachment, whether or
                                // not decryption succeeded. Delete errors are ignored so that one
                                // locked file does not abort the remaining attachments.
                                try
                                {
                                    DeleteFileIfExists(sourcePath);
                                    DeleteFileIfExists(destinationPath);
                                }
                                catch { }

                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception while Decrypting smime-1 : " + ex.Message);
                return false;
            }
            return isEncryptedsmime_1;
        }
        /// <summary>
        /// Appends "_EMLX_" to the base path, so "C:\tmp\box" gives the sibling folder
        /// "C:\tmp\box_EMLX_" rather than a subfolder. It creates the folder if needed and returns
        /// the path even when creation failed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CreateTempFolder(string basePath)
        {
            string folderPath = null;
            try
            {
                folderPath = basePath + "_EMLX_";
                if (!System.IO.Directory.Exists(folderPath))
                    System.IO.Directory.CreateDirectory(folderPath);
            }
            catch (System.Exception excep)
            {
                Logger.Error("Exception accured while TORTEZASystemEmlx File : " + excep.Message);
                return folderPath;
            }
            return folderPath;
        }

        //////////////// File.Delete Usage is used to delete a file
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteFileIfExists(string filePath)
        {
            // Exceptions from File.Delete reach the caller. The attachment loop above wraps its
            // calls in an empty catch for that reason.
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
        }

        //////////////// Directory.Delete Usage is used to delete a Folder
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteFolderIfExists(string folderPath)
        {
            // Directory.Delete without the recursive flag throws if the folder still holds files
            // or subfolders, and that exception reaches the caller.
            if (System.IO.Directory.Exists(folderPath))
            {
                System.IO.Directory.Delete(folderPath);
            }
        }

        /// <summary>
        /// Writes the bytes to a new GUID-named file with no extension and returns its path. On
        /// failure it logs and still returns the path, which may point to a missing file. It
        /// returns null if the path could not be built.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string WriteTempAttachmentFile(byte[] content, string folderPath)
        {
            string filePath = null;
            try
            {
                Guid fileNameGuid = System.Guid.NewGuid();
                filePath = System.IO.Path.Combine(folderPath, fileNameGuid.ToString());
                System.IO.File.WriteAllBytes(filePath, content);
                System.IO.FileInfo fileinfo = new System.IO.FileInfo(filePath);

                // A zero-length file is only logged. The path is still returned and the decrypter
                // will receive an empty source.
                if (fileinfo.Length <= 0)
                {
                    Logger.Error("Attachment content written to the location but size is 0.");
                }
            }
            catch (Exception Exp)
            {
                Logger.Error("Exception thrown while decrypting SMIME messages. Error message - " + Exp.Message);
            }
            return filePath;
        }
        /// <summary>
        /// Only builds a fresh GUID path and creates no file. Path.Combine returns its second
        /// argument when that argument is rooted, so an absolute folderPath gives folderPath\guid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string BuildTempFilePath(string folderPath)
        {
            Guid fileNameGuid = System.Guid.NewGuid();
            string sfileNameGuid = System.IO.Path.Combine(folderPath, fileNameGuid.ToString());
            return System.IO.Path.Combine(folderPath, sfileNameGuid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string BuildAttachmentPath(string folderPath, string fileName)
        {
            // Only a trailing ".SYS" is removed: "x.SYS" gives "x", while "x.SYS.txt" is left
            // unchanged. A null or empty name is passed to Path.Combine as it is.
            if (!string.IsNullOrEmpty(fileName))
                if (fileName.EndsWith(".SYS"))
                {
                    fileName = fileName.Substring(0, fileName.LastIndexOf(".SYS"));
                }
            return System.IO.Path.Combine(folderPath, fileName);
        }
        /// <summary>
        /// Converts RTF to HTML, then HTML to plain text. Any exception in the RTF step returns
        /// null, not the original RTF.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ConvertRTFToPlain(string p_RTfBody)
        {
            string strAtMethodName = "MailItem::ConvertRTFToPlain";
            string strReturnPlain = null;
            string strHtml = null;
            TORTEZA.MessagingHelper.MailManipulator objMailManipulator = null;
            try
            {
                objMailManipulator = new TORTEZA.MessagingHelper.MailManipulator();
                strHtml = objMailManipulator.convertRTF_To_HTML(p_RTfBody);

                strReturnPlain = ConvertHtmlToPlain(strHtml);
                objMailManipulator = null;
            }
            catch (System.Exception exp)
            {
                Logger.Error(" Error: in " + strAtMethodName + " : " + exp.Message);
                objMailManipulator = null;
            }
            return strReturnPlain;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string RemoveAlternativeLines(string p_Paragraph)
        {
            string strAtMethodName = "MailItem::RemoveAlternativeLines";
            string strReturnValue = null;
            try
            {
                // Every occurrence of this fixed literal is removed. A null paragraph throws
                // inside the try and is returned unchanged, so the result is null.
                strReturnValue = p_Paragraph.Replace("(em deerallerim\" href=\"mailtomail.com\")", "");

                //To return the new value.
                return strReturnValue;
            }
            catch (System.Exception exp)
            {
                strReturnValue = p_Paragraph;
                Logger.Error(" Error: in " + strAtMethodName + " : " + exp.Message);
            }

            //To return original value.
            return strReturnValue;
        }

        /// <summary>
        /// Strips markup, then removes the fixed literal. strOutPut starts as the input, so a
        /// failure in StripHTML returns the original HTML.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ConvertHtmlToPlain(string p_HtmlBody)
        {
            string strAtMethodName = "MailItem::ConvertHtmlToPlain";
            string strOutPut = p_HtmlBody;
            TORTEZA.MessagingHelper.MailManipulator objMailManipulator = new TORTEZA.MessagingHelper.MailManipulator();
            try
            {
                strOutPut = objMailManipulator.StripHTML(p_HtmlBody);
                strOutPut = RemoveAlternativeLines(strOutPut);
                objMailManipulator = null;
            }
            catch (System.Exception exp)
            {
                Logger.Error(" Error: in " + strAtMethodName + " : " + exp.Message);
                objMailManipulator = null;
            }
            return strOutPut;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string RemoveUnwantedChar(string strEmailAddress)
        {
            string strAtMethodName = "MailItem::RemoveUnwantedChar";
            // The split runs outside the try, so a null address throws to the caller instead of
            // being logged.
            string[] arrValues = strEmailAddress.Split(new string[] { "," }, StringSplitOptions.None);
            string strOutPut = "";

            try
            {
                // The Int16 counter reaches at most 32767. With more parts it wraps negative, the
                // array access throws, and the catch returns the original string.
                for (Int16 i = 0; i < arrValues.Length; i++)
                {
                    if (!arrValues[i].Contains("?=") && !arrValues[i].Contains("?UTF-8?") && (arrValues[i].Contains("<") || arrValues[i].Contains(">")))
                    {
                        arrValues[i] = arrValues[i].Replace("<", "");
                        arrValues[i] = arrValues[i].Replace(">", "");
                    }
                }
                strOutPut = string.Join(",", arrValues);
            }
            catch (System.Exception exp)
            {
                Logger.Error(" Error: in " + strAtMethodName + " : " + exp.Message);
                return strEmailAddress;
            }
            return strOutPut;
        }
    }
}

/*
 * Turns items stored in a PST reader into found events and temporary EML files.
 * GetMessageFromMessageID resolves an item ID to a folder and a numeric index, fetches the item,
 * applies the email filter and the item-type filter, and then raises the found event that matches
 * the item type. ExtractEml writes one message to an EML file in m_strTempFolderPath, named by
 * getGenericEMLName, and takes a separate route for each encryption type that
 * Decrypt.DetectEncrypt reports. RaiseMailBoxFoundEvent derives the mailbox ID and display name
 * from FilePath and announces the mailbox. Most methods catch and log their exceptions, so callers
 * see false, a partial name or an unchanged message instead of an exception.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;
using Decryption;

/// @file
/// @brief Base class for pst reader type
namespace PrinoVex.Recovery.Email 
{
    public abstract partial class PSTReaderManager : IReader2, IReader
    {
        #region Public Methods
        /// <summary>
        /// Tests whether a byte array starts with a fixed 8-byte signature. BitConverter reads the
        /// first eight bytes as one Int64, which is then compared with the constant below. A null
        /// array, or one shorter than eight bytes, makes BitConverter throw. The catch logs that
        /// and returns false, so such input never counts as a match. ExtractEml uses the result to
        /// decide whether to skip a 54-byte prefix.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool isSMIMEEncoded(byte[] p_attachmentBytes)
        {
            string _strMethodName = "136e2994-0af3-4084-98ce-1f9cc86d48bc";
            // The comparison is on a signed 64-bit value read in the host's byte order, so the
            // matching byte sequence depends on BitConverter.IsLittleEndian.
            long encryptedContentIDPartOne = -8770612759205871568;
            try
            {
                if (BitConverter.ToInt64(p_attachmentBytes, 0) == encryptedContentIDPartOne)
                    return true;
            }
            catch (Exception ex)
            {
                Logger.Error(_strMethodName + ex.Message);
                return false;
            }
            return false;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Writes the message in p_objMailFoundParams to a temporary EML file and records its path
        /// in Message.m_strEMLFilePath. The route depends on the encryption type. An encryption
        /// value not listed in the switch writes no file and leaves the path unchanged. Each branch
        /// has its own try/catch, so a failure in one branch is logged and the path is not updated.
        /// Message is passed by ref to the helpers, and objMail1 keeps the mail object taken on
        /// entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExtractEml(ref MailFoundParams p_objMailFoundParams)
        {
            string _strMethodName = "7c659eb4-32c3-438b-a4c7-1562167b9c2a";
            try
            {
                Mail objMail1 = p_objMailFoundParams.Message;

                GetParams objArgExtractEml = p_objMailFoundParams.SearchOptions;
                // For example, reader ID "R1", folder ID "F7" and MessageCount 12 give
                // "R1_F7_12.eml". MessageCount is the item index that GetMessageFromMessageID
                // stored.
                string strEmlFile = getGenericEMLName(p_objMailFoundParams.Message.m_objMailID, p_objMailFoundParams.MessageCount);
                #region smime and pgp encrypted headers different way
                String strTemp = Path.Combine(m_strTempFolderPath, strEmlFile);
                //Check if this is an encrypted mail or not for item type mail
                detectAlogrithmParams detectAlgoParams = new detectAlogrithmParams();
                detectAlgoParams.object_item = p_objMailFoundParams.Message;
                Decrypt objDecrypt = new Decrypt();
                // The detection works on the mail object itself, before anything has been written
                // to disk.
                EncryptionMethods encryptionType = objDecrypt.DetectEncrypt(detectAlgoParams);


                switch (encryptionType)
                {
                    case EncryptionMethods.None:
                        try
                        {
                            // The fallback runs only when there is no plain body. RTF is converted
                            // first and HTML second, so when both exist the plain text taken from
                            // HTML wins. Each source field is also overwritten with the converted
                            // plain text.
                            if (objMail1.Body == null)
                            {
                                if (objMail1.RTFBody != null)
                                {
                                    objMail1.Body = ConvertRTFToPlain(objMail1.RTFBody);
                                    objMail1.RTFBody = objMail1.Body;
                                }
                                if (objMail1.HTMLBody != null)
                                {
                                    objMail1.Body = ConvertHtmlToPlain(objMail1.HTMLBody);
                                    objMail1.HTMLBody = objMail1.Body;
                                }
                            }
                            // The body is decrypted before conversion, so the EML receives the
                            // decrypted body.
                            DecryptMailBody(objArgExtractEml, ref p_objMailFoundParams.Message);
                            MailManipulator objMailManOrdinary = new MailManipulator();
                            // The manipulator's mail takes the same MailID as the source mail
                            // before conversion.
                            objMailManOrdinary.m_objMail.m_objMailID = p_objMailFoundParams.Message.m_objMailID;
                            objMailManOrdinary.convertEmailItemToEml(ref p_objMailFoundParams.Message, strTemp, m_strTempFolderPath);
                            objMailManOrdinary = null;
                            // The path is recorded only when the conversion returned without
                            // throwing.
                            p_objMailFoundParams.Message.m_strEMLFilePath = strTemp;
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(_strMethodName + ":" + ex.Message);
                        }
                        break;
                    case EncryptionMethods.SMIME://smime emails
                        try
                        {
                            MailManipulator objMailManOrdinary = new MailManipulator();
                            objMailManOrdinary.m_objMail.m_objMailID = p_objMailFoundParams.Message.m_objMailID;
                            #region drop a single no_handler.p7m attachment of at least 25 mb
                            try
                            {
                                // A null or empty attachment list throws here. The empty catch
                                // swallows that, and conversion goes on with the attachments
                                // unchanged.
                                TORTEZA.SysMessagingItems.Attachment objAttach = (TORTEZA.SysMessagingItems.Attachment)objMail1.Attachments[0];
                                if (objAttach != null)
                                    if (objAttach.AsArray != null)
                                        if (objAttach.AsArray.Length >= 25000000)
                                        {
                                            if (objMail1.Attachments.Count == 1)
                                                if (objAttach.DisplayName != null)
                                                    if (objAttach.DisplayName.ToLower() == "no_handler.p7m")
                                                        objMail1.Attachments = null;
                                        }
                                objAttach = null;
                            }
                            catch
                            {
                            }
                            #endregion
                            // This call passes an extra true argument that the plain and PGP
                            // routes do not pass. TryDecryptWithKeyFiles then works on the file
                            // just written at strTemp.
                            objMailManOrdinary.convertEmailItemToEml(ref p_objMailFoundParams.Message, strTemp, m_strTempFolderPath, true);
                            TryDecryptWithKeyFiles(objArgExtractEml, ref p_objMailFoundParams.Message, strTemp, m_strTempFolderPath);
                            #region copy mapped headers, bodies and attachments back to the mail
                            // The mapping reads strTemp back into the manipulator's mail. A
                            // failure is only logged. The copies below still run and overwrite the
                            // message's bodies and attachments with whatever the manipulator's
                            // mail holds.
                            if (!objMailManOrdinary.MailHeaderPropertiesMapping(strTemp, null, m_strTempFolderPath, null))
                            {
                                Logger.Error(" Method=>" + _strMethodName + "<=" + " Msg ==>" + "MailHeaderPropertiesMapping failed");

                            }
                            objMailManOrdinary.m_objMail.FolderPath = p_objMailFoundParams.Message.FolderPath;
                            p_objMailFoundParams.Message.Body = objMailManOrdinary.m_objMail.Body;
                            p_objMailFoundParams.Message.HTMLBody = objMailManOrdinary.m_objMail.HTMLBody;
                            p_objMailFoundParams.Message.RTFBody = objMailManOrdinary.m_objMail.RTFBody;
                            p_objMailFoundParams.Message.ByteArrHtmlBody = objMailManOrdinary.m_objMail.ByteArrHtmlBody;
                            p_objMailFoundParams.Message.Attachments = objMailManOrdinary.m_objMail.Attachments;
                            // The transport header comes from objMail1, the mail object held on
                            // entry, and not from the manipulator.
                            p_objMailFoundParams.Message.TransportMessageHeader = objMail1.TransportMessageHeader;
                            #endregion
                            objMailManOrdinary = null;
                            p_objMailFoundParams.Message.m_strEMLFilePath = strTemp;
                            // To and CC pass through RemoveUnwantedChar only when they are
                            // non-empty. Null or empty values stay as they are.
                            if (!string.IsNullOrEmpty(p_objMailFoundParams.Message.To)) p_objMailFoundParams.Message.To = RemoveUnwantedChar(p_objMailFoundParams.Message.To);
                            if (!string.IsNullOrEmpty(p_objMailFoundParams.Message.CC)) p_objMailFoundParams.Message.CC = RemoveUnwantedChar(p_objMailFoundParams.Message.CC);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(_strMethodName + "Exception while extracting eml file, exception message is : " + ex.Message);
                        }
                        break;
                    // PGP mail is written as it is. No decryption or header mapping happens in
                    // this route.
                    case EncryptionMethods.PGP:
                        try
                        {
                            MailManipulator objMailManOrdinary = new MailManipulator();
                            objMailManOrdinary.m_objMail.m_objMailID = p_objMailFoundParams.Message.m_objMailID;
                            objMailManOrdinary.convertEmailItemToEml(ref p_objMailFoundParams.Message, strTemp, m_strTempFolderPath);
                            objMailManOrdinary = null;
                            p_objMailFoundParams.Message.m_strEMLFilePath = strTemp;
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(_strMethodName + ":" + ex.Message);
                        }
                        break;
                    // In this route the whole message sits inside the first attachment. Its bytes
                    // become the EML file, which is then mapped back onto the message.
                    case EncryptionMethods.SMIME_BLOB:
                        try
                        {
                            MailManipulator objMailManOrdinary = new MailManipulator();
                            string strMessage = string.Empty;
                            try
                            {
                                objMailManOrdinary.m_objMail.m_objMailID = p_objMailFoundParams.Message.m_objMailID;
                                // An empty attachment list throws here. The inner catch logs it
                                // under "ExtractEml SMIME_BLOB:" and no file is written.
                                TORTEZA.SysMessagingItems.Attachment objAttachment = (TORTEZA.SysMessagingItems.Attachment)p_objMailFoundParams.Message.Attachments[0];
                                // A missing Extension is filled from the display name, for example
                                // "smime.p7m" gives ".p7m". The attachment is then stored back at
                                // index 0.
                                if (objAttachment.Extension == null)
                                {
                                    objAttachment.Extension = Path.GetExtension(objAttachment.DisplayName);
                                    p_objMailFoundParams.Message.Attachments[0] = objAttachment;
                                }
                                TORTEZA.SysMessagingItems.Attachment objAttachment1 = (TORTEZA.SysMessagingItems.Attachment)p_objMailFoundParams.Message.Attachments[0];
                                // When the signature matches, the first 54 bytes are skipped and
                                // the rest is written. Otherwise the whole array is written.
                                // File.Create overwrites any file already at strTemp.
                                if (isSMIMEEncoded(objAttachment1.AsArray))
                                {
                                    TORTEZA.SysMessagingItems.Attachment objAttach1 = (TORTEZA.SysMessagingItems.Attachment)p_objMailFoundParams.Message.Attachments[0];
                                    using (FileStream file = File.Create(strTemp))
                                    {
                                        file.Write(objAttach1.AsArray, 54, objAttach1.AsArray.Length - 54);
                                    }
                                }
                                else
                                {
                                    using (FileStream file = File.Create(strTemp))
                                    {
                                        file.Write(objAttachment1.AsArray, 0, objAttachment1.AsArray.Length);
                                    }
                                }
                                // This mapping passes the message's folder path, while the S/MIME
                                // route passes null.
                                if (!objMailManOrdinary.MailHeaderPropertiesMapping(strTemp, p_objMailFoundParams.Message.FolderPath, m_strTempFolderPath, null))
                                {
                                    Logger.Error(" Method=>" + _strMethodName + "<=" + " Msg ==>" + "MailHeaderPropertiesMapping failed");
                                }



                                // Chilkat is used only when all four body fields (HTML, plain, RTF
                                // and prefix) are still null. It reloads the written EML and takes
                                // the HTML body if there is one, otherwise the plain body. Any
                                // failure is swallowed and the message keeps no body.
                                if (p_objMailFoundParams.Message.HTMLBody == null)
                                {
                                    if (p_objMailFoundParams.Message.Body == null)
                                    {
                                        if (p_objMailFoundParams.Message.RTFBody == null)
                                        {
                                            if (p_objMailFoundParams.Message.BodyPrefix == null)
                                            {
                                                try
                                                {
                                                    Chilkat.Email objEmailChilkat = new Chilkat.Email();
                                                    objEmailChilkat.LoadEml(strTemp);
                                                    if (objEmailChilkat.HasHtmlBody())
                                                        p_objMailFoundParams.Message.HTMLBody = objEmailChilkat.GetHtmlBody();
                                                    else
                                                        p_objMailFoundParams.Message.Body = objEmailChilkat.Body;

                                                    if (objEmailChilkat != null)
                                                        objEmailChilkat.Dispose();

                                                    objEmailChilkat = null;
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                    }
                                }

                                // The attachments are replaced by the manipulator's list.
                                // convertEmailItemToEml then rewrites strTemp from the updated
                                // message, replacing the raw bytes written above.
                                p_objMailFoundParams.Message.Attachments = objMailManOrdinary.m_objMail.Attachments;
                                p_objMailFoundParams.Message.m_strEMLFilePath = strTemp;
                                objMailManOrdinary.convertEmailItemToEml(ref p_objMailFoundParams.Message, strTemp, m_strTempFolderPath);
                                objMailManOrdinary = null;
                                // A message without a search match has its EML file deleted, so
                                // files stay on disk only for matching messages.
                                if (!p_objMailFoundParams.HasMatch)
                                {
                                    if (File.Exists(strTemp))
                                    {
                                        File.Delete(strTemp);
                                    }
                                }
                                objAttachment = null;
                            }
                            catch (Exception ex)
                            {
                                Logger.Error("ExtractEml SMIME_BLOB:" + ex.Message);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(_strMethodName + ":" + ex.Message);
                        }
                        break;
                }
                #endregion
                // These lines clear references, and GC.Collect forces a full, blocking collection
                // on every call, including when a branch failed. This adds that cost to each
                // extracted message.
                objMail1 = null;
                objArgExtractEml = null;
                detectAlgoParams = null;
                objDecrypt = null;
                GC.Collect();
            }
            catch (Exception ex)
            {
                Logger.Error(" Method=>" + _strMethodName + "<=" + " Msg ==>" + "Exception while calling ExtractEml method , exception message is :" + ex.Message);
                Logger.Error(ex.StackTrace);
            }
            return;
        }

        /// <summary>
        /// Copies the manipulator's plain body into p_objMail and gives each of its attachments a
        /// new AttachmentID. Each ID is built from p_objMail's reader, mailbox, folder and mail IDs
        /// plus a new GUID, so two calls give different IDs for the same attachment. A null list
        /// throws after Body has already been replaced; the exception is logged and Attachments is
        /// left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AssignAttachmentIds(MailManipulator p_objMailManOrdinary, ref Mail p_objMail)
        {
            try
            {
                p_objMail.Body = p_objMailManOrdinary.m_objMail.Body;
                ArrayList ObjAttachment = p_objMailManOrdinary.m_objMail.Attachments;
                if (ObjAttachment.Count > 0)
                {
                    for (int i = 0; i < p_objMailManOrdinary.m_objMail.Attachments.Count; i++)
                    {
                        TORTEZA.SysMessagingItems.Attachment objAtt = (TORTEZA.SysMessagingItems.Attachment)ObjAttachment[i];
                        objAtt.Attachment_ID = new AttachmentID(p_objMail.m_objMailID.m_objFolderID.m_objMailboxId.m_strReaderID, p_objMail.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID, p_objMail.m_objMailID.m_objFolderID.m_strFolderID, p_objMail.m_objMailID.m_strMailID, Guid.NewGuid().ToString());
                        ObjAttachment[i] = objAtt;
                    }
                }
                // This assigns the same ArrayList instance, so the manipulator's mail and
                // p_objMail share one list. An empty list is assigned as well.
                p_objMail.Attachments = ObjAttachment;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception while calling the TruncateAndModifyAttachment function. Message - " + ex.Message);
                Logger.Error(ex.StackTrace);
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Builds a Mailbox from FilePath and raises mailboxFound. The mailbox ID is the string
        /// form of FilePath's hash code and is stored in m_strMailBoxID. A null FilePath throws, is
        /// logged as fatal, and no event is raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaiseMailBoxFoundEvent()
        {
            try
            {
                m_strMailBoxID = Convert.ToString(FilePath.GetHashCode());
                BasePath = null;
                int intIndex = -1;
                // BasePath is the text after the last backslash, for example "C:\\data\\a.pst"
                // gives "a.pst". A path with no backslash leaves BasePath null.
                if ((intIndex = FilePath.LastIndexOf("\\")) != -1)
                    BasePath = FilePath.Substring(intIndex + 1);
                MailboxID objMailBoxID = new MailboxID(m_strReaderID, m_strMailBoxID);
                Mailbox objMailBox = new Mailbox(objMailBoxID, BasePath);
                // The event is raised only when there is a subscriber.
                if (mailboxFound != null)
                    mailboxFound(objMailBox);
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the temporary EML file name as readerID_folderID_index.eml.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string getGenericEMLName(MailID p_objMailID, int p_iMessageIndex)
        {
            var strMail = new StringBuilder(m_strReaderID);
            string strUnderscore = "_";
            try
            {
                // When the reader is not initialized or the ID is null, the result is the reader
                // ID alone, with no ".eml". If m_objFolderID is null, the exception comes after
                // the first underscore, so "R1_" is returned.
                if (IsInitialized && p_objMailID != null)//Number added as last string in order to extract all messages inside a folder
                {
                    strMail.Append(strUnderscore);
                    strMail.Append(p_objMailID.m_objFolderID.m_strFolderID);
                    strMail.Append(strUnderscore);
                    strMail.Append(p_iMessageIndex.ToString());
                    strMail.Append(".eml");
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
            return strMail.ToString();
        }

        /// <summary>
        /// This overload passes p_objGetParams on to Folder.GetItem. Otherwise it matches the
        /// overload below. It returns true only when the item exists, passes the email filter when
        /// one is set, and is not removed by IsItemTypeFiltered.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool GetMessageFromMessageID(ref MailFoundParams p_objMailFoundParams, ref int p_iMailItemType, GetParams p_objGetParams)
        {
            bool blnMessageFound = false;
            SysReader2CommanMethods clsAES = null;
            try
            {
                // An uninitialized reader returns false without any lookup.
                if (IsInitialized)
                {
                    FolderID objFolderID = p_objMailFoundParams.ItemId.m_objFolderID;
                    MailboxID objMailboxID = objFolderID.m_objMailboxId;

                    string strReaderID = objMailboxID.m_strReaderID;
                    string strFolderID = objFolderID.m_strFolderID;
                    string strMessageID = p_objMailFoundParams.ItemId.m_strGenericID;
                    AttachFilterOptions objAttachFilter = null;
                    // The item's reader ID must equal this reader's ID under the culture-sensitive
                    // String.CompareTo. Items from another reader return false. A null reader ID
                    // throws and is logged.
                    if (strReaderID.CompareTo(m_strReaderID) == 0)
                    {
                        if (p_objMailFoundParams.SearchOptions != null)
                            objAttachFilter = p_objMailFoundParams.SearchOptions.AttachFilter;

                        Folder objFolder = null;
                        // An unknown folder ID leaves the result false.
                        if (GetFolderObject(out objFolder, strFolderID))
                        {
                            p_objMailFoundParams.FolderType = GetFolderTypeCode(objFolder.DefaultFolderType);

                            // The generic ID must be a decimal integer. Other text throws
                            // FormatException, which is logged as fatal, and the method returns
                            // false. The parsed index is also stored as MessageCount, which
                            // ExtractEml later puts into the file name.
                            int iMessageID = Int32.Parse(strMessageID);
                            object objOutItem = null;

                            // GetItem also sets p_iMailItemType through ref. The switch below
                            // relies on that type.
                            if (!objFolder.GetItem(iMessageID, out objOutItem, ref p_iMailItemType, objAttachFilter, p_objGetParams) || objOutItem == null)
                            {
                                blnMessageFound = false;
                            }
                            else
                            {
                                p_objMailFoundParams.FolderId = objFolder.FolderID;
                                p_objMailFoundParams.FolderPath = objFolder.AbsolutePath;
                                p_objMailFoundParams.GenericItem = objOutItem;
                                p_objMailFoundParams.MessageCount = iMessageID;//Assing the extracted message from pst file
                                // We have to apply all the filters as there will be a possibility to apply other filters added on the same day.
                                if (p_objMailFoundParams.SearchOptions != null && p_objMailFoundParams.SearchOptions.ObjectFilter != null && p_objMailFoundParams.SearchOptions.ObjectFilter.bIsEmailFilter)
                                {
                                    clsAES = new SysReader2CommanMethods();
                                    // applyFilter sets blnMessageFound through ref. A rejected
                                    // item returns false before any event. An item that passes can
                                    // still return false on the IsItemTypeFiltered check that
                                    // follows.
                                    clsAES.applyFilter(ref blnMessageFound, p_objMailFoundParams.SearchOptions, objOutItem, TORTEZA.SysReader2Helper.MailItemType.Email );
                                    if (!blnMessageFound)
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    blnMessageFound = true;
                                }
                                //Cross check the extracted item with the desired type
                                if (IsItemTypeFiltered(p_objMailFoundParams.SearchOptions, p_iMailItemType)) return false;
                                #region Based on type call the delegates for raising event
                                if (objOutItem != null)
                                {
                                    // Mail raises the mail event with the current HasMatch. The
                                    // other types cast GenericItem to their own class first. A
                                    // cast that fails is caught after blnMessageFound is already
                                    // true, so the method still returns true. Distribution lists
                                    // and unlisted codes raise no event but return true.
                                    switch (p_iMailItemType)
                                    {
                                        case (int)ItemType.Mail:
                                            RaiseMailFoundEvent(ref p_objMailFoundParams, p_objMailFoundParams.HasMatch);
                                            break;
                                        case (int)ItemType.Contact:
                                            p_objMailFoundParams.Contact = (TORTEZA.SysMessagingItems.ContactItem)p_objMailFoundParams.GenericItem;
                                            raiseContactFoundEvent(ref p_objMailFoundParams);
                                            break;
                                        case (int)ItemType.Calendar:
                                            p_objMailFoundParams.Appointment = (TORTEZA.SysMessagingItems.AppointmentItem)p_objMailFoundParams.GenericItem;
                                            raiseCalendarFoundEvent(ref p_objMailFoundParams);
                                            break;
                                        case (int)ItemType.Journal:
                                            p_objMailFoundParams.Journal = (TORTEZA.SysMessagingItems.JournalItem)p_objMailFoundParams.GenericItem;
                                            raiseJournalFoundEvent(ref p_objMailFoundParams);
                                            break;
                                        case (int)ItemType.Task:
                                            p_objMailFoundParams.Task = (TaskItem)p_objMailFoundParams.GenericItem;
                                            raiseTaskFoundEvent(ref p_objMailFoundParams);
                                            break;
                                        case (int)ItemType.Note:
                                            p_objMailFoundParams.Note = (TORTEZA.SysMessagingItems.NoteItem)p_objMailFoundParams.GenericItem;
                                            raiseNoteFoundEvent(ref p_objMailFoundParams);
                                            break;
                                        case (int)ItemType.DistributionList:
                                            break;
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                    else
                    {
                        blnMessageFound = false;
                    }


                    objAttachFilter = null;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            return blnMessageFound;
        }

        /// <summary>
        /// Checks whether a subscriber exists for the given item type. A missing handler sets
        /// result to false, and the check at the end turns it back to true, so every input returns
        /// true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsItemTypeHandled(int p)
        {
            bool result = false;
            switch (p)
            {
                case (int)ItemType.Mail:
                    if (mailFound != null)
                        result = true;
                    break;
                case (int)ItemType.Calendar:
                    if (calendarFound != null)
                        result = true;
                    break;
                case (int)ItemType.Contact:
                    if (contactFound != null)
                        result = true;
                    break;
                case (int)ItemType.Journal:
                    if (journalFound != null)
                        result = true;
                    break;
                case (int)ItemType.Note:
                    if (noteFound != null)
                        result = true;
                    break;
                case (int)ItemType.Task:
                    if (taskFound != null)
                        result = true;
                    break;
                case (int)ItemType.DistributionList:
                    if (distListFound != null)
                        result = true;
                    break;
                default:
                    result = true;
                    break;
            }
            // This forces the result to true for any type whose handler is null.
            if (!result)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Same lookup as the overload above, except that Folder.GetItem gets no GetParams. The
        /// same rules hold: mismatched reader IDs, unknown folders, non-numeric IDs and filtered
        /// items return false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool  GetMessageFromMessageID(ref MailFoundParams p_objMailFoundParams, ref int p_iMailItemType)
        {
            bool blnMessageFound = false;
            SysReader2CommanMethods clsAES = null;
            try
            {
                if (IsInitialized)
                {
                    FolderID objFolderID = p_objMailFoundParams.ItemId.m_objFolderID;
                    MailboxID objMailboxID = objFolderID.m_objMailboxId;

                    string strReaderID = objMailboxID.m_strReaderID;
                    string strFolderID = objFolderID.m_strFolderID;
                    string strMessageID = p_objMailFoundParams.ItemId.m_strGenericID;
                    AttachFilterOptions objAttachFilter = null;
                    if (strReaderID.CompareTo(m_strReaderID) == 0)
                    {
                        if (p_objMailFoundParams.SearchOptions != null)
                            objAttachFilter = p_objMailFoundParams.SearchOptions.AttachFilter;

                        Folder objFolder = null;
                        if (GetFolderObject(out objFolder, strFolderID))
                        {
                            p_objMailFoundParams.FolderType = GetFolderTypeCode(objFolder.DefaultFolderType);

                            // A non-numeric ID throws here, and the catch at the end returns
                            // false.
                            int iMessageID = Int32.Parse(strMessageID);
                            object objOutItem = null;

                            if (!objFolder.GetItem(iMessageID, out objOutItem, ref p_iMailItemType, objAttachFilter) || objOutItem == null )
                            {
                                blnMessageFound = false;
                            }
                            else
                            {
                                p_objMailFoundParams.FolderId = objFolder.FolderID;
                                p_objMailFoundParams.FolderPath = objFolder.AbsolutePath;
                                p_objMailFoundParams.GenericItem = objOutItem;
                                p_objMailFoundParams.MessageCount = iMessageID;//Assing the extracted message from pst file
                                // We have to apply all the filters as there will be a possibility to apply other filters added on the same day.
                                if (p_objMailFoundParams.SearchOptions != null && p_objMailFoundParams.SearchOptions.ObjectFilter != null && p_objMailFoundParams.SearchOptions.ObjectFilter.bIsEmailFilter)
                                {
                                    clsAES = new SysReader2CommanMethods();
                                    // A rejection by the email filter returns false before
                                    // IsItemTypeFiltered and before any event.
                                    clsAES.applyFilter(ref blnMessageFound, p_objMailFoundParams.SearchOptions, objOutItem, TORTEZA.SysReader2Helper.MailItemType.Email);
                                    if (!blnMessageFound)
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    blnMessageFound = true;
                                }
                                //Cross check the extracted item with the desired type
                                if (IsItemTypeFiltered(p_objMailFoundParams.SearchOptions, p_iMailItemType)) return false;
                                #region Based on type call the delegates for raising event
                                if (objOutItem != null)
                                {
                                    // The item type comes from GetItem. A failed cast in any
                                    // branch is logged, but true is still returned because
                                    // blnMessageFound was set first.
                                    switch (p_iMailItemType)
                                    {
                                        case (int)ItemType.Mail:
                                            RaiseMailFoundEvent(ref p_objMailFoundParams, p_objMailFoundParams.HasMatch);
                                            break;
                                        case (int)ItemType.Contact:
                                            p_objMailFoundParams.Contact = (TORTEZA.SysMessagingItems.ContactItem)p_objMailFoundParams.GenericItem;
                                            raiseContactFoundEvent(ref p_objMailFoundParams);
                                            break;
                                        case (int)ItemType.Calendar:
                                            p_objMailFoundParams.Appointment = (TORTEZA.SysMessagingItems.AppointmentItem)p_objMailFoundParams.GenericItem;
                                            raiseCalendarFoundEvent(ref p_objMailFoundParams);
                                            break;
                                        case (int)ItemType.Journal:
                                            p_objMailFoundParams.Journal = (TORTEZA.SysMessagingItems.JournalItem)p_objMailFoundParams.GenericItem;
                                            raiseJournalFoundEvent(ref p_objMailFoundParams);
                                            break;
                                        case (int)ItemType.Task:
                                            p_objMailFoundParams.Task = (TaskItem)p_objMailFoundParams.GenericItem;
                                            raiseTaskFoundEvent(ref p_objMailFoundParams);
                                            break;
                                        case (int)ItemType.Note:
                                            p_objMailFoundParams.Note = (TORTEZA.SysMessagingItems.NoteItem)p_objMailFoundParams.GenericItem;
                                            raiseNoteFoundEvent(ref p_objMailFoundParams);
                                            break;
                                        case (int)ItemType.DistributionList:
                                            break;
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                    else
                    {
                        blnMessageFound = false;
                    }


                    objAttachFilter = null;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex.Message);
                Logger.Fatal(ex.StackTrace);
            }
            // The result is false whenever an exception happened before the filter step or the
            // item was not found.
            return blnMessageFound;
        }
        #endregion
    }
}

/*
 * Builds a Mail item from one message's data: a source row of message properties, plus two tables
 * handed to the recipient and attachment readers. The constructor creates the Mail on the record
 * set and resets it to defaults. It then fills recipients, properties and attachments in that
 * order, and stores an MD5 of the result on both the mapper and the mail. readMessageProperties
 * maps each non-empty column by name onto a mail property, logging and skipping any column whose
 * conversion throws. It then decodes a byte HTML body, derives BodyFormat, tidies the sender and
 * on-behalf-of fields, resolves To/CC/BCC and falls back to the transport header's From line.
 */
using System;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Text;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;
using ItemMapping;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Does all its work in the constructor; the populated mail reaches the caller through the
    /// record set's MailItem, not through a return value.
    /// </summary>
    [Serializable]
    public class SysMessagingMailMapper : SysMessagingMapper
    {
        /// <summary>
        /// Used here only to compute the hash of the finished mail.
        /// </summary>
        MailManipulator mailManipulator;
        /// <summary>
        /// Holds the hash of the finished mail; it stays null until the constructor's last step.
        /// </summary>
        string _fileMD5;
        internal SysMessagingMailMapper(MailRecordSet p_objSysItemParams)
        {
            mailManipulator = new MailManipulator();
            _fileMD5 = null;
            // A fresh Mail replaces whatever the record set held, so the caller reads the result
            // back from p_objSysItemParams.MailItem.
            p_objSysItemParams.MailItem = new TORTEZA.SysMessagingItems.Mail();
            // Defaults must be set before any reader runs, because readMessageProperties only
            // writes properties whose column holds a non-empty value.
            initPropertiesDefaultVals(p_objSysItemParams.MailItem);
            // Recipients are read before the message properties because readMessageProperties
            // rewrites To, CC and BCC through the mail's Recipients when that is set.
            readRecipients(p_objSysItemParams.MailItem, p_objSysItemParams.SecondTable);
            readMessageProperties(p_objSysItemParams.MailItem, p_objSysItemParams.SourceRow);
            // Set after the property read, so MessageClass is always "IPM.Note" whatever the row
            // holds; the MESSAGE_CLASS column goes to IPMClass instead.
            p_objSysItemParams.MailItem.MessageClass = "IPM.Note";
            readAttachments(p_objSysItemParams.MailItem, p_objSysItemParams.FirstTable);
            // The hash is taken last, after attachments are read, so it reflects the mail in its
            // final state; the same value is kept in _fileMD5 and copied to the mail.
            if (p_objSysItemParams.MailItem != null)
                _fileMD5 = mailManipulator.GetMD5Value(p_objSysItemParams.MailItem);
            p_objSysItemParams.MailItem.MD5 = _fileMD5;
        }

        /// <summary>
        /// Maps one message row onto the mail by column name, then reconciles derived fields.
        /// Column names with no case are ignored. It always returns true: a failing column is
        /// logged rather than thrown.
        /// </summary>
        bool readMessageProperties(Mail mail, DataRow myMessageRow)
        {
            string htmlContent = string.Empty;
            // Receives the decompressed RTF from the BODY_RTF_COMPRESSED case.
            string rtfContent = string.Empty;
            mail.m_objIPMClassType = IPMClassType.Note;
            // Columns are visited in the table's column order, which decides the winner when two
            // columns write the same property.
            foreach (DataColumn columnHeader in myMessageRow.Table.Columns)
            {
                // Each column has its own try, so one bad value, such as an invalid cast or an
                // unparsable date, is logged by the outer catch and the loop moves on to the next
                // column.
                try
                {
                    // DBNull and empty-string values are skipped, so the default from
                    // initPropertiesDefaultVals stays in place for those properties.
                    if (myMessageRow[columnHeader.ColumnName] == DBNull.Value || myMessageRow[columnHeader.ColumnName].ToString() == null || myMessageRow[columnHeader.ColumnName].ToString() == String.Empty)
                        continue;
                    switch (columnHeader.ColumnName)
                    {
                        // The value is parsed as a date into ReplyTime; the inner catch swallows a
                        // parse failure without logging, leaving ReplyTime unchanged.
                        case "MESSAGE_ID":
                            try
                            {
                                mail.ReplyTime = DateTime.Parse(myMessageRow[columnHeader].ToString());
                            }
                            catch { }
                            break;
                        case "ATTACHMENT_ARGUMENTS":
                            try
                            {
                                mail.SwappedToDOData = myMessageRow[columnHeader].ToString();
                            }
                            catch { }
                            break;
                        // The ATTACHMENTS column is converted to an integer and stored as
                        // FlagStatus; a conversion failure is silently ignored.
                        case "ATTACHMENTS":
                            try
                            {
                                mail.FlagStatus = ConvertToInt(myMessageRow, columnHeader);
                            }
                            catch { }
                            break;
                        case "FlagCompleted":
                            try
                            {
                                mail.FlagCompleted = DateTime.Parse(myMessageRow[columnHeader].ToString());
                            }
                            catch { }
                            break;
                        case "FlagDueTime":
                            try
                            {
                                // Only the date part is kept, so FlagStartBy is midnight of the
                                // parsed day whatever time the value carried.
                                DateTime time = DateTime.Parse(myMessageRow[columnHeader].ToString());
                                mail.FlagStartBy = time.Date;
                            }
                            catch { }
                            break;
                        // The COMMENT column is parsed the same way, date part only, into
                        // FlagDueBy; failures are silently ignored.
                        case "COMMENT":
                            try
                            {
                                DateTime time = DateTime.Parse(myMessageRow[columnHeader].ToString());
                                mail.FlagDueBy = time.Date;
                            }
                            catch { }
                            break;
                        case "DELETE_STORE":
                            // This is a direct cast: a value that is not a Boolean throws
                            // InvalidCastException, which the outer catch logs.
                            mail.IsDeleted = (Boolean)myMessageRow[columnHeader];
                            break;
                        case "ATTACH_MIME_TAG":
                            // Only the exact string "1" counts as true; a Boolean value renders as
                            // "True" and maps to false. The other "== \"1\"" cases follow the same
                            // rule.
                            mail.AlternateRecipientAllowed = myMessageRow[columnHeader].ToString() == "1";
                            break;
                        case "BCC":
                            mail.BCC = myMessageRow[columnHeader].ToString();
                            break;
                        case "Billia":
                            mail.BillingInformation = myMessageRow[columnHeader].ToString();
                            break;
                        case "_UnicodeBody":
                            mail.Body = myMessageRow[columnHeader].ToString();
                            break;
                        case "BODY_101F":
                            mail.BodyPrefix = myMessageRow[columnHeader].ToString();
                            break;
                        case "BODY_TYPE":
                            mail.BodyFormat = ConvertToInt(myMessageRow, columnHeader);
                            break;
                        case "CATEGORIES":
                            mail.Categories = myMessageRow[columnHeader].ToString();
                            break;
                        case "CC":
                            mail.CC = myMessageRow[columnHeader].ToString();
                            break;
                        case "Computereliaila":
                            mail.Companies = myMessageRow[columnHeader].ToString();
                            break;
                        case "Co58ecotce":
                            mail.Contacts = myMessageRow[columnHeader].ToString();
                            break;
                        case "CONVERSATION_INDEX":
                            try
                            {
                                // The runtime type name is checked so that non-byte values are
                                // ignored. Bytes become uppercase hex without separators, e.g.
                                // {0x0A, 0xFF} gives "0AFF".
                                string myType = myMessageRow[columnHeader].GetType().ToString();
                                if (myType.Equals("System.Byte[]", StringComparison.OrdinalIgnoreCase))
                                    mail.ConversationIndex = BitConverter.ToString((byte[])(myMessageRow[columnHeader])).Replace("-", "");
                            }
                            catch { }
                            break;
                        case "CONVERSATION_TOPIC":
                            mail.ConversationTopic = myMessageRow[columnHeader].ToString();
                            break;
                        // Unlike the flag dates, this parse has no inner try, so an unparsable
                        // value is logged by the outer catch. DateTime.Parse uses the current
                        // culture.
                        case "Creation time":
                            if (myMessageRow[columnHeader] != DBNull.Value && myMessageRow[columnHeader].ToString() != "")
                                mail.CreationTime = DateTime.Parse(myMessageRow[columnHeader].ToString());
                            break;
                        case "ENTRYID":
                            mail.EntryID = myMessageRow[columnHeader].ToString();
                            break;
                        // EXPIRY_TIME and REMINDER_TIME both write ReminderTime, so whichever of
                        // the two comes later in the column order wins.
                        case "EXPIRY_TIME":
                            if (myMessageRow[columnHeader] != DBNull.Value && myMessageRow[columnHeader].ToString() != "")
                                mail.ReminderTime = DateTime.Parse(myMessageRow[columnHeader].ToString());
                            break;
                        case "FlagIcon":
                            mail.FlagIcon = ConvertToInt(myMessageRow, columnHeader);
                            break;
                        case "FlagRequest":
                            mail.FlagRequest = myMessageRow[columnHeader].ToString();
                            break;
                        case "MESSAGE_FLAGS":
                            // Bit 0x01 set marks the mail read and bit 0x08 set marks it unsent.
                            // For example, 0x09 gives UnRead false and Sent false, while 0 gives
                            // UnRead true and Sent true. The raw value is what lands in
                            // mail.Flags.
                            int messageFlags = ConvertToInt(myMessageRow, columnHeader);
                            int Flags = 0;

                            //bit 0x01 set : message has been read
                            Flags = (0x01 & messageFlags) == 0x01 ? (Flags | 0x01) : Flags;
                            mail.UnRead = (0x01 & messageFlags) == 0x01 ? false : true;

                            //bit 0x08 set : message has not been sent
                            Flags = (0x8 & messageFlags) == 0x8 ? (Flags | 0x8) : Flags;
                            mail.Sent = (0x8 & messageFlags) == 0x8 ? false : true;


                            mail.Flags = messageFlags;
                            break;
                        case "HIDE_ATTACHMENT_COUNT":
                            mail.HidePaperClip = myMessageRow[columnHeader].ToString() == "1";
                            break;
                        case "HTML_BODY":
                            // A byte value is kept raw and decoded after the loop, once
                            // INTERNET_CPID has been read whatever the column order; a string goes
                            // straight to HTMLBody.
                            if (myMessageRow[columnHeader] is byte[])
                                mail.ByteArrHtmlBody = (byte[])myMessageRow[columnHeader];
                            else if (myMessageRow[columnHeader] is string)
                                mail.HTMLBody = Convert.ToString(myMessageRow[columnHeader]);
                            break;
                        case "IMPORTANCE":
                            int importance = ConvertToInt(myMessageRow, columnHeader);
                            // Values outside 0 to 2 are dropped, leaving the default importance of
                            // 1.
                            if (importance == 0 || importance == 1 || importance == 2)
                                mail.Importance = importance;
                            break;
                        case "INTERNET_CPID":
                            mail.InternetCodepage = ConvertToInt(myMessageRow, columnHeader);
                            break;
                        case "Last modification time":
                            if (myMessageRow[columnHeader] != DBNull.Value && myMessageRow[columnHeader].ToString() != "")
                                mail.LastModificationTime = DateTime.Parse(myMessageRow[columnHeader].ToString());
                            break;
                        case "MESSAGE_CLASS":
                            mail.IPMClass = myMessageRow[columnHeader].ToString();
                            break;
                        case "Mileage":
                            mail.Mileage = myMessageRow[columnHeader].ToString();
                            break;
                        case "NO_AGING":
                            mail.NoAging = myMessageRow[columnHeader].ToString() == "1";
                            break;
                        case "NON_RECEIPT_NOTIFICATION_REQUESTED":
                            mail.OriginatorDeliveryReportRequested = myMessageRow[columnHeader].ToString() == "1";
                            break;
                        case "ORIGINAL_AUTHOR_ENTRYID":
                            mail.OutlookInternalVersion = ConvertToInt(myMessageRow, columnHeader);
                            break;
                        case "ORIGINAL_AUTHOR_NAME":
                            mail.OutlookVersion = myMessageRow[columnHeader].ToString();
                            break;
                        case "READ_RECEIPT_REQUESTED":
                            mail.ReadReceiptRequested = myMessageRow[columnHeader].ToString() == "1";
                            break;
                        case "RECEIVED_BY_NAME":
                            mail.ReceivedByName = myMessageRow[columnHeader].ToString();
                            break;
                        case "RECEIPT_TIME":
                            if (myMessageRow[columnHeader] != DBNull.Value && myMessageRow[columnHeader].ToString() != "")
                                mail.ReceivedDateTime = DateTime.Parse(myMessageRow[columnHeader].ToString());
                            break;
                        case "RECIPIENT_REASSIGNMENT_PROHIBITED":
                            mail.RecipientReassignmentProhibited = myMessageRow[columnHeader].ToString() == "1";
                            break;
                        case "REMINDER_SET":
                            mail.ReminderSet = myMessageRow[columnHeader].ToString() == "1";
                            break;
                        case "REMINDER_TIME":
                            if (myMessageRow[columnHeader] != DBNull.Value && myMessageRow[columnHeader].ToString() != "")
                                mail.ReminderTime = DateTime.Parse(myMessageRow[columnHeader].ToString());
                            break;
                        case "BODY_RTF_COMPRESSED":
                            // Only a non-empty byte array is decompressed. The result of
                            // TryDecompress is not checked; RTFBody takes whatever rtfContent
                            // holds afterwards.
                            if (myMessageRow[columnHeader].GetType() == typeof(byte[]))
                            {
                                byte[] CompressedRTF = (byte[])myMessageRow[columnHeader];
                                if (CompressedRTF != null)
                                {
                                    if (CompressedRTF.Length > 0)
                                    {
                                        GenericMessageItem.TryDecompress(CompressedRTF, out rtfContent); ;
                                        mail.RTFBody = rtfContent;
                                    }
                                }
                            }
                            break;
                        case "SENDER_EMAIL_ADDRESS":
                            mail.SenderEmailAddress = myMessageRow[columnHeader].ToString();
                            break;
                        case "SENDER_EMAIL_ADDRTYPE":
                            mail.SenderEmailType = myMessageRow[columnHeader].ToString();
                            break;
                        case "SENDER_ENTRYID":
                            // Converted to hex like CONVERSATION_INDEX; the cast throws for a
                            // non-byte value, and the outer catch logs it.
                            mail.SenderEntryID = myMessageRow[columnHeader] != null ? BitConverter.ToString((byte[])(myMessageRow[columnHeader])).Replace("-", "") : "";
                            break;
                        case "SENDER_NAME":
                            mail.SenderName = myMessageRow[columnHeader].ToString();
                            break;
                        case "DISPLAY_TYPE_EX":
                            int sensitivity = ConvertToInt(myMessageRow, columnHeader);
                            // Accepts 0 to 3 as the sensitivity; any other value leaves the
                            // default of 0.
                            if (sensitivity == 3 || sensitivity == 0 || sensitivity == 1 || sensitivity == 2)
                                mail.Sensitivity = sensitivity;
                            break;
                        case "CLIENT_SUBMIT_TIME":
                            if (myMessageRow[columnHeader] != DBNull.Value && myMessageRow[columnHeader].ToString() != "")
                                mail.SentOn = DateTime.Parse(myMessageRow[columnHeader].ToString());
                            break;
                        case "SENT_REPRESENTING_EMAIL_ADDRESS":
                            mail.SentOnBehalfOfEmailAddress = myMessageRow[columnHeader].ToString();
                            break;
                        case "SENT_REPRESENTING_ADDRTYPE":
                            mail.SentOnBehalfOfEmailType = myMessageRow[columnHeader].ToString();
                            break;
                        case "SENT_REPRESENTING_ENTRYID":
                            mail.SentOnBehalfOfEntryID = myMessageRow[columnHeader] != null ? BitConverter.ToString((byte[])(myMessageRow[columnHeader])).Replace("-", "") : "";
                            break;
                        case "SENT_REPRESENTING_NAME":
                            mail.SentOnBehalfOfName = myMessageRow[columnHeader].ToString();
                            break;
                        case "MESSAGE_SIZE":
                            mail.Size = ConvertToInt(myMessageRow, columnHeader);
                            break;
                        case "Subject":
                            mail.Subject = StripLeadingControls(myMessageRow[columnHeader].ToString());
                            break;
                        case "DISPLAY_TO0E04":
                            mail.To = myMessageRow[columnHeader].ToString();
                            break;
                        case "INTERNET_ACCOUNT_ID":
                            mail.InetAcctID = myMessageRow[columnHeader].ToString();
                            break;
                        case "INTERNET_ACCOUNT_NAME":
                            mail.InetAcctName = myMessageRow[columnHeader].ToString();
                            break;
                        case "REMOTE_ENTRYID":
                            // There is no type check here, so a non-byte value fails the cast and
                            // is logged by the outer catch.
                            mail.RemoteEID = BitConverter.ToString((byte[])(myMessageRow[columnHeader])).Replace("-", "");
                            break;
                        case "XMAILER":
                            mail.XMailer = myMessageRow[columnHeader].ToString();
                            break;
                        case "NEXT_SEND_ACCT":
                            mail.NextSendAcct = myMessageRow[columnHeader].ToString();
                            break;
                        case "PRIMARY_SEND_ACCT":
                            mail.PrimarySentAcct = myMessageRow[columnHeader].ToString();
                            break;
                        case "TRANSPORTMESSAGEHEADERS":
                            mail.TransportMessageHeader = myMessageRow[columnHeader].ToString();
                            break;
                        case "INTERNETMESSAGEID":
                            mail.InternetMessageID = myMessageRow[columnHeader].ToString();
                            break;
                        case "Listunsusubcribe":
                            mail.ListUnsubscribe = myMessageRow[columnHeader].ToString();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Logs the column name, message and stack trace as three entries; the property
                    // keeps its earlier value and the loop continues.
                    PSTReaderManager.Logger.Fatal("While reading the column" + columnHeader.ColumnName);
                    PSTReaderManager.Logger.Fatal(ex.Message);
                    PSTReaderManager.Logger.Fatal(ex.StackTrace);
                }
            }

            // Byte HTML is decoded only after the loop, so the InternetCodepage read from the row
            // is available.
            if (mail.ByteArrHtmlBody != null && mail.ByteArrHtmlBody.Length > 0)
            {
                // The setting's value is upper-cased without a null check, so the key must be
                // present; the comparison is case-insensitive, so "true" also enables the codepage
                // path.
                string appConfigSet = ConfigurationManager.AppSettings["GetBodySaveMBox"];
                if (appConfigSet.ToUpper() == "TRUE")
                {

                    // A codepage of -1 means no codepage is known, and the bytes are read as
                    // UTF-16 instead.
                    if (mail.InternetCodepage != -1)
                    {
                        // If INTERNET_CPID was absent, the codepage here is the default 0 from
                        // initPropertiesDefaultVals, not -1.
                        mail.HTMLBody = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding(mail.InternetCodepage), Encoding.UTF8, mail.ByteArrHtmlBody));

                        //Null characters at positions 1 and 3 mean the content is UTF-16; decode it as Unicode instead
                        if (mail.HTMLBody.Length > 3 && mail.HTMLBody[1] == '\0' && mail.HTMLBody[3] == '\0')
                        {
                            // For example, "<h" stored as UTF-16LE bytes 3C 00 68 00 and read
                            // through a single-byte codepage yields "<\0h\0". The '\0' at
                            // positions 1 and 3 triggers a re-read as UTF-16, which gives "<h".
                            mail.HTMLBody = Encoding.Unicode.GetString(mail.ByteArrHtmlBody);

                            // If the UTF-16 reading still shows nulls at positions 1 and 3, the
                            // codepage result is restored.
                            if (mail.HTMLBody.Length > 3 && mail.HTMLBody[1] == '\0' && mail.HTMLBody[3] == '\0')
                            {
                                mail.HTMLBody = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding(mail.InternetCodepage), Encoding.UTF8, mail.ByteArrHtmlBody));
                            }
                        }
                    }
                    else
                    {
                        // "Unicode" is UTF-16 little-endian in .NET; converting it to UTF-8 and
                        // decoding gives the same text as reading the bytes as UTF-16.
                        mail.HTMLBody = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding("Unicode"), Encoding.UTF8, mail.ByteArrHtmlBody));

                    }
                }
                else
                {
                    // With the setting off, the bytes are always treated as UTF-16 and the
                    // codepage is ignored.
                    mail.HTMLBody = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding("Unicode"), Encoding.UTF8, mail.ByteArrHtmlBody));
   
                }

                }


            // Whenever a body exists, the derived format overrides any BODY_TYPE value. Precedence
            // is RTF 3, then HTML 2, then plain 1, so a mail with both RTF and HTML gets 3. With
            // no body, the column value or the default 0 remains.
            if (!string.IsNullOrEmpty(mail.RTFBody))
                mail.BodyFormat = 3;
            else if (!string.IsNullOrEmpty(mail.HTMLBody))
                mail.BodyFormat = 2;
            else if (!string.IsNullOrEmpty(mail.Body) || !string.IsNullOrEmpty(mail.BodyPrefix))
                mail.BodyFormat = 1;

            // Any exception in the sender cleanup is swallowed.
            try
            {
                //Remove SentOnBehalfOf properties if they hold the same values as the sender


                if ((mail.SenderEmailAddress != null) && (mail.SentOnBehalfOfEmailAddress != null) && (mail.SenderName != null) && (mail.SentOnBehalfOfName != null))
                {
                    // All four values must be non-null. Either a matching address or a matching
                    // name clears both on-behalf-of fields to empty strings.
                    if ((mail.SenderEmailAddress == mail.SentOnBehalfOfEmailAddress) || (mail.SenderName == mail.SentOnBehalfOfName))
                    {
                        mail.SentOnBehalfOfEmailAddress = "";
                        mail.SentOnBehalfOfName = "";
                    }
                }

                // An address lacking "@" is replaced by SenderName, which may be null. This makes
                // name and address equal, the case the last block of this method looks for.
                if ((!string.IsNullOrEmpty(mail.SenderEmailAddress)) && mail.SenderEmailAddress.Contains("@"))
                    mail.SenderEmailAddress = mail.SenderEmailAddress;
                else if ((!string.IsNullOrEmpty(mail.SenderEmailAddress)) && (!mail.SenderEmailAddress.Contains("@")))
                    mail.SenderEmailAddress = mail.SenderName;
            }
            catch { }

            // This depends on the state readRecipients left on the mail, because the constructor
            // calls it before this method.
            if (mail.Recipients != null)
            {
                // Each non-empty display string is replaced by the result
                // getEmailAddrFrmRecipientNames returns for it.
                if (!string.IsNullOrEmpty(mail.To))
                    mail.To = getEmailAddrFrmRecipientNames(mail, mail.To);


                if (!string.IsNullOrEmpty(mail.CC))
                    mail.CC = getEmailAddrFrmRecipientNames(mail, mail.CC);

                if (!string.IsNullOrEmpty(mail.BCC))
                    mail.BCC = getEmailAddrFrmRecipientNames(mail, mail.BCC);
            }

            // This is a fallback for when both the sender address and the sender name are empty.
            // It takes the first "From: " header line up to the line ending.
            if (
                (string.IsNullOrEmpty(mail.SenderEmailAddress))
                && (string.IsNullOrEmpty(mail.SenderName))
                && (!string.IsNullOrEmpty(mail.TransportMessageHeader))
                && (mail.TransportMessageHeader.Contains("From: "))
               )
            {
                // Everything from the first "From: " onward is taken, then cut at the first '\r'
                // or '\n'.
                string from = mail.TransportMessageHeader.Substring(mail.TransportMessageHeader.IndexOf("From: "));
                int lineEnd = from.IndexOfAny(new[] { '\r', '\n' });
                // When no line ending follows, lineEnd is -1 and the whole remainder is kept.
                from = from.Substring(0, lineEnd >= 0 ? lineEnd : from.Length);
                // Drops the six characters of "From: ".
                from = from.Substring(6);
                // A value containing "@" is stored whole, so "Name <box@domain>" becomes the
                // address with its display name and brackets; anything else becomes the sender
                // name.
                if (!string.IsNullOrEmpty(from) && from.Contains("@"))
                    mail.SenderEmailAddress = from;
                else
                    mail.SenderName = from;
            }

            // This applies when both sender fields are set and the header has a From line,
            // typically after the earlier step copied the name into an address that lacked "@".
            if (
                (!string.IsNullOrEmpty(mail.SenderEmailAddress))
                && (!string.IsNullOrEmpty(mail.SenderName))
                && (!string.IsNullOrEmpty(mail.TransportMessageHeader))
                && (mail.TransportMessageHeader.Contains("From: "))
               )
            {
                try
                {
                    // Leading and trailing semicolons are ignored in the comparison.
                    if (mail.SenderName.Trim(';') == mail.SenderEmailAddress.Trim(';') && !mail.SenderEmailAddress.Contains('@'))
                    {
                        int fromIndex = mail.TransportMessageHeader.IndexOf("From: ");
                        // The From line is cut at "\n", so a trailing '\r' stays. If no "\n"
                        // follows, the negative length throws, and the catch leaves both fields
                        // unchanged.
                        string tempString = mail.TransportMessageHeader.Substring(fromIndex, mail.TransportMessageHeader.IndexOf("\n", fromIndex) - fromIndex);
                        // For example, "From: Name <box@domain>\r" yields "box@domain", the text
                        // between the first '<' and the first '>'.
                        if (tempString.Contains('@'))
                            mail.SenderEmailAddress = tempString.Substring(tempString.IndexOf('<') + 1, tempString.IndexOf('>') - tempString.IndexOf('<') - 1);
                    }
                }
                catch { }
            }

            // The result is always true; failures show up only in the log.
            return true;
        }

        /// <summary>
        /// Resets the mail to known values before any reader runs. These become the final values
        /// for every property whose column is missing, empty or rejected.
        /// </summary>
        void initPropertiesDefaultVals(Mail mail)
        {
            mail._Reserved4 = 0;
            mail._Reserved5 = 0;
            mail.AlternateRecipientAllowed = false;
            mail.AutoForwarded = false;
            mail.BCC = null;
            mail.BillingInformation = null;
            mail.Body = null;
            mail.BodyFormat = 0;
            mail.Categories = null;
            mail.CC = null;
            mail.Companies = null;
            mail.ConversationIndex = null;
            mail.ConversationTopic = null;
            mail.CreationTime = DateTime.MinValue;
            mail.DeferredDeliveryTime = DateTime.MinValue;
            mail.DeleteAfterSubmit = false;
            mail.DownloadPictures = false;
            mail.EntryID = null;
            mail.ExpiryTime = DateTime.MinValue;
            // Flags 1 has the read bit set, which matches the UnRead false default.
            mail.Flags = 1;
            mail.FlagDueBy = DateTime.MinValue;
            mail.FlagIcon = 0;
            mail.FlagRequest = null;
            mail.FlagStatus = 0;
            mail.HidePaperClip = false;
            mail.HTMLBody = null;
            // Stays 1 when IMPORTANCE is absent or outside 0 to 2.
            mail.Importance = 1;
            mail.IPMClass = "IPM.Note";
            mail.m_objIPMClassType = IPMClassType.Note;
            // 0 rather than -1, so without an INTERNET_CPID column the codepage branch of the HTML
            // decode is taken when GetBodySaveMBox is enabled.
            mail.InternetCodepage = 0;
            mail.LastModificationTime = DateTime.MinValue;
            mail.Mileage = null;
            mail.Modified = false;
            mail.NoAging = false;
            mail.OriginatorDeliveryReportRequested = false;
            mail.OutlookInternalVersion = 0;
            mail.OutlookVersion = null;
            mail.Parent = null;
            mail.ReadReceiptRequested = false;
            mail.ReceivedByEntryID = null;
            mail.ReceivedByName = null;
            mail.ReceivedOnBehalfOfEntryID = null;
            mail.ReceivedOnBehalfOfName = null;
            mail.ReceivedDateTime = DateTime.MinValue;
            mail.RecipientReassignmentProhibited = false;
            mail.ReminderOverrideDefault = false;
            mail.ReminderPlaySound = false;
            mail.ReminderSet = false;
            mail.ReminderSoundFile = null;
            mail.ReminderTime = DateTime.MinValue;
            mail.ReplyRecipientNames = null;
            mail.RTFBody = null;
            mail.SenderEmailAddress = null;
            mail.SenderEmailType = null;
            mail.SenderEntryID = null;
            mail.SenderName = null;
            mail.Sensitivity = 0;
            // Sent true matches the default Flags, which lack the 0x08 unsent bit.
            mail.Sent = true;
            mail.SentOn = DateTime.MinValue;
            mail.SentOnBehalfOfEmailAddress = null;
            mail.SentOnBehalfOfEmailType = null;
            mail.SentOnBehalfOfEntryID = null;
            mail.SentOnBehalfOfName = null;
            mail.Size = 0;
            mail.Subject = null;
            mail.Submitted = null;
            mail.To = null;
            mail.UnRead = false;
            mail.VotingOptions = null;
            mail.VotingResponse = null;
            mail.InetAcctID = null;
            mail.InetAcctName = null;
            mail.RemoteEID = null;
            mail.XMailer = null;
            mail.NextSendAcct = null;
            mail.PrimarySentAcct = null;
            mail.TransportMessageHeader = null;
            mail.InternetMessageID = null;
            mail.ListUnsubscribe = null;
        }
    }
}

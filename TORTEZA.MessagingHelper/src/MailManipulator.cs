using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;
using MimeKit.Cryptography;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using OutlookMessage = MsgReader.Outlook.Storage.Message;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// The program's mail helper: writes a Mail as EML (MimeKit) or MSG (MsgKit), reads EML and MSG (MsgReader)
    /// back into a Mail, fingerprints a Mail and converts bodies between RTF, HTML and plain text.
    /// </summary>
    public class MailManipulator
    {
        private const string CLASS_NAME = "MailManipulator";
        private static Logger.ExceptionLogger m_objLogger = new Logger.ExceptionLogger(CLASS_NAME);
        // RFC 822 line ends on every platform.
        private static readonly FormatOptions m_objFormat = new FormatOptions { NewLineFormat = NewLineFormat.Dos };

        // The mail MailHeaderPropertiesMapping fills; callers write its ID before mapping.
        public Mail m_objMail = new Mail();

        #region EML and MSG out
        // p_bIsSMIME: the mail's single smime.p7m attachment becomes the message body, so that the EML can be decrypted.
        public bool convertEmailItemToEml(ref Mail p_objMail, string p_strEmlPath, string p_strTempFolder, bool p_bIsSMIME = false)
        {
            // Any failure is logged and reported as false; nothing is thrown to the caller.
            try
            {
                BuildMimeMessage(p_objMail, p_bIsSMIME).WriteTo(m_objFormat, p_strEmlPath);
                return true;
            }
            catch (Exception ex)
            {
                m_objLogger.LogError(CLASS_NAME, "convertEmailItemToEml", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns nothing, so a failure shows only in the log.
        /// </summary>
        public void convertEmailItemToMsg(ref Mail p_objMail, string p_strMsgPath, string p_strTempFolder)
        {
            try
            {
                // Null sender fields become empty strings; the represented sender is set only when
                // an on-behalf address exists.
                using (MsgKit.Email l_objMsg = new MsgKit.Email(new MsgKit.Sender(p_objMail.SenderEmailAddress ?? string.Empty, p_objMail.SenderName ?? string.Empty),
                    string.IsNullOrEmpty(p_objMail.SentOnBehalfOfEmailAddress) ? null : new MsgKit.Representing(p_objMail.SentOnBehalfOfEmailAddress, p_objMail.SentOnBehalfOfName ?? string.Empty),
                    p_objMail.Subject ?? string.Empty))
                {
                    // ParseAddresses drops entries it can't parse, so such recipients are missing
                    // from the MSG.
                    foreach (MailboxAddress l_objAddr in ParseAddresses(p_objMail.To).Mailboxes)
                        l_objMsg.Recipients.AddTo(l_objAddr.Address, l_objAddr.Name);
                    foreach (MailboxAddress l_objAddr in ParseAddresses(p_objMail.CC).Mailboxes)
                        l_objMsg.Recipients.AddCc(l_objAddr.Address, l_objAddr.Name);
                    foreach (MailboxAddress l_objAddr in ParseAddresses(p_objMail.BCC).Mailboxes)
                        l_objMsg.Recipients.AddBcc(l_objAddr.Address, l_objAddr.Name);
                    l_objMsg.BodyText = p_objMail.Body;
                    l_objMsg.BodyHtml = GetHtmlBody(p_objMail);
                    if (IsRtf(p_objMail.RTFBody))
                        l_objMsg.BodyRtf = p_objMail.RTFBody;
                    // DateTime.MinValue marks "no date" here and in the readers, which set it for
                    // a missing date.
                    if (p_objMail.SentOn != DateTime.MinValue)
                        l_objMsg.SentOn = p_objMail.SentOn;
                    if (p_objMail.ReceivedDateTime != DateTime.MinValue)
                        l_objMsg.ReceivedOn = p_objMail.ReceivedDateTime;
                    l_objMsg.InternetMessageId = p_objMail.InternetMessageID;
                    // Clamped to 0..2, so 5 becomes 2 and -1 becomes 0.
                    l_objMsg.Importance = (MsgKit.Enums.MessageImportance)Math.Max(0, Math.Min(2, p_objMail.Importance));
                    if (!string.IsNullOrEmpty(p_objMail.TransportMessageHeader))
                        l_objMsg.TransportMessageHeadersText = p_objMail.TransportMessageHeader;
                    foreach (Attachment l_objAttach in (p_objMail.Attachments ?? new ArrayList()).OfType<Attachment>())
                    {
                        // MsgKit writes no embedded messages, so an embedded mail goes in as its EML.
                        byte[] l_byteData = l_objAttach.AsArray;
                        string l_strName = AttachmentName(l_objAttach);
                        if (l_objAttach.EmbeddedMessage is Mail l_objInner)
                        {
                            l_byteData = ToBytes(BuildMimeMessage(l_objInner, false));
                            if (!l_strName.EndsWith(".eml", StringComparison.OrdinalIgnoreCase))
                                l_strName += ".eml";
                        }
                        // An attachment with neither bytes nor an embedded mail is skipped; one
                        // with a Content-ID goes in as inline.
                        if (l_byteData != null)
                            l_objMsg.Attachments.Add(new MemoryStream(l_byteData), l_strName, -1, !string.IsNullOrEmpty(l_objAttach.ContentID), l_objAttach.ContentID ?? string.Empty);
                    }
                    l_objMsg.Save(p_strMsgPath);
                }
            }
            catch (Exception ex)
            {
                m_objLogger.LogError(CLASS_NAME, "convertEmailItemToMsg", ex);
            }
        }

        private MimeMessage BuildMimeMessage(Mail p_objMail, bool p_bIsSMIME)
        {
            MimeMessage l_objMessage = new MimeMessage();
            // Removed so that no date or id is made up here; only the transport headers or the
            // Mail's own values set them.
            l_objMessage.Headers.Remove(HeaderId.Date);
            l_objMessage.Headers.Remove(HeaderId.MessageId);
            // The original transport headers first; the Mail's own values then replace theirs.
            if (!string.IsNullOrEmpty(p_objMail.TransportMessageHeader))
            {
                try
                {
                    // TrimEnd plus one blank line ends the block exactly once, as HeaderList.Load
                    // expects.
                    using (MemoryStream l_objStream = new MemoryStream(Encoding.UTF8.GetBytes(p_objMail.TransportMessageHeader.TrimEnd() + "\r\n\r\n")))
                    {
                        // Content-* and MIME-Version describe the old body, not the one built
                        // below, so they are left out.
                        Header[] l_arrHeaders = HeaderList.Load(l_objStream).Where(h => !h.Field.StartsWith("Content-", StringComparison.OrdinalIgnoreCase) && h.Id != HeaderId.MimeVersion).ToArray();
                        // Every field is removed before any is added back, so a repeated field
                        // such as Received keeps all its copies.
                        foreach (Header l_objHeader in l_arrHeaders)
                            l_objMessage.Headers.RemoveAll(l_objHeader.Field);
                        foreach (Header l_objHeader in l_arrHeaders)
                            l_objMessage.Headers.Add(l_objHeader);
                    }
                }
                catch (Exception ex)
                {
                    m_objLogger.LogError(CLASS_NAME, "BuildMimeMessage", ex);
                }
            }
            // A different on-behalf address makes From the represented person and Sender the one
            // who sent. The same address, ignoring case, gives From only.
            if (!string.IsNullOrEmpty(p_objMail.SentOnBehalfOfEmailAddress) && !string.Equals(p_objMail.SentOnBehalfOfEmailAddress, p_objMail.SenderEmailAddress, StringComparison.OrdinalIgnoreCase))
            {
                SetAddresses(l_objMessage, HeaderId.From, l_objMessage.From, FormatMailbox(p_objMail.SentOnBehalfOfName, p_objMail.SentOnBehalfOfEmailAddress));
                // A null list sends SetAddresses to its Sender branch.
                SetAddresses(l_objMessage, HeaderId.Sender, null, FormatMailbox(p_objMail.SenderName, p_objMail.SenderEmailAddress));
            }
            else
                SetAddresses(l_objMessage, HeaderId.From, l_objMessage.From, FormatMailbox(p_objMail.SenderName, p_objMail.SenderEmailAddress));
            SetAddresses(l_objMessage, HeaderId.To, l_objMessage.To, p_objMail.To);
            SetAddresses(l_objMessage, HeaderId.Cc, l_objMessage.Cc, p_objMail.CC);
            SetAddresses(l_objMessage, HeaderId.Bcc, l_objMessage.Bcc, p_objMail.BCC);
            // A null subject keeps the one from the transport headers.
            if (p_objMail.Subject != null)
                l_objMessage.Subject = p_objMail.Subject;
            if (p_objMail.SentOn != DateTime.MinValue)
                l_objMessage.Date = new DateTimeOffset(p_objMail.SentOn);
            if (!string.IsNullOrEmpty(p_objMail.InternetMessageID))
                l_objMessage.Headers[HeaderId.MessageId] = p_objMail.InternetMessageID;
            // Only 0 and 2 are set; 1 and out-of-range values leave whatever the transport headers
            // gave.
            if (p_objMail.Importance == 0 || p_objMail.Importance == 2)
                l_objMessage.Importance = (MessageImportance)p_objMail.Importance;

            ArrayList l_objAttachments = p_objMail.Attachments ?? new ArrayList();
            // When there is exactly one attachment and it has bytes, it becomes the whole body and
            // the message is returned without Prepare. With none or several, the normal build
            // runs.
            if (p_bIsSMIME && l_objAttachments.Count == 1 && l_objAttachments[0] is Attachment l_objP7m && l_objP7m.AsArray != null)
            {
                l_objMessage.Body = new ApplicationPkcs7Mime(SecureMimeType.EnvelopedData, new MemoryStream(l_objP7m.AsArray));
                return l_objMessage;
            }

            MimeEntity l_objBody = null;
            string l_strHtml = GetHtmlBody(p_objMail);
            // Plain before HTML: in multipart/alternative the last part is the preferred one.
            if (p_objMail.Body != null && l_strHtml != null)
                l_objBody = new MultipartAlternative { new TextPart("plain") { Text = p_objMail.Body }, new TextPart("html") { Text = l_strHtml } };
            else if (l_strHtml != null)
                l_objBody = new TextPart("html") { Text = l_strHtml };
            else
                l_objBody = new TextPart("plain") { Text = p_objMail.Body ?? string.Empty };

            Multipart l_objMixed = new Multipart("mixed") { l_objBody };
            foreach (Attachment l_objAttach in l_objAttachments.OfType<Attachment>())
            {
                MimeEntity l_objPart;
                if (l_objAttach.EmbeddedMessage is Mail l_objInner)
                    l_objPart = new MessagePart { Message = BuildMimeMessage(l_objInner, false) };
                else if (l_objAttach.AsArray != null)
                {
                    // MIMEEncoding counts as a content type only if it contains a '/'. For
                    // example, "base64" falls back to a type guessed from the file name.
                    string l_strType = string.IsNullOrEmpty(l_objAttach.MIMEEncoding) || !l_objAttach.MIMEEncoding.Contains('/') ? MimeTypes.GetMimeType(AttachmentName(l_objAttach)) : l_objAttach.MIMEEncoding;
                    l_objPart = new MimePart(ContentType.Parse(l_strType)) { Content = new MimeContent(new MemoryStream(l_objAttach.AsArray)), ContentTransferEncoding = ContentEncoding.Base64, ContentId = l_objAttach.ContentID };
                }
                else
                    continue;
                l_objPart.ContentDisposition = new ContentDisposition(ContentDisposition.Attachment) { FileName = AttachmentName(l_objAttach) };
                l_objMixed.Add(l_objPart);
            }
            // A count of 1 means no attachment part was added, so the body stands alone without a
            // mixed wrapper.
            l_objMessage.Body = l_objMixed.Count == 1 ? l_objBody : l_objMixed;
            // Re-encodes parts as needed so the written message is 7-bit clean.
            l_objMessage.Prepare(EncodingConstraint.SevenBit);
            return l_objMessage;
        }

        // An address list that MimeKit can't parse in full is written as the original text.
        private static void SetAddresses(MimeMessage p_objMessage, HeaderId p_objHeader, InternetAddressList p_objList, string p_strValue)
        {
            if (string.IsNullOrEmpty(p_strValue))
                return;
            InternetAddressList l_objParsed = ParseAddresses(p_strValue);
            // The parsed list is used only if every non-empty ';' entry parsed. For example, "a@x;
            // bad; c@y" gives 2 of 3, so the raw text is written instead.
            if (p_objList != null && l_objParsed.Count >= p_strValue.Split(';').Count(s => s.Trim().Length > 0))
            {
                p_objList.Clear();
                p_objList.AddRange(l_objParsed);
            }
            else if (p_objHeader == HeaderId.Sender && l_objParsed.Count > 0)
                p_objMessage.Sender = l_objParsed.Mailboxes.First();
            else
                p_objMessage.Headers[p_objHeader] = p_strValue;
        }
        #endregion

        #region EML and MSG in
        public bool MailHeaderPropertiesMapping(string p_strEmlPath, string p_strFolderPath, string p_strTempFolder, AttachFilterOptions p_objFilter)
        {
            try
            {
                // Read first, since the new Mail doesn't carry the ID; it is also passed on so
                // attachment IDs refer to it.
                MailID l_objID = m_objMail?.m_objMail_ID;
                // If loading or parsing throws, m_objMail stays as it was and false is returned.
                m_objMail = ReadMimeMessage(MimeMessage.Load(p_strEmlPath), p_objFilter, l_objID);
                m_objMail.m_objMail_ID = l_objID;
                m_objMail.FolderPath = p_strFolderPath;
                return true;
            }
            catch (Exception ex)
            {
                m_objLogger.LogError(CLASS_NAME, "MailHeaderPropertiesMapping", ex);
                return false;
            }
        }

        public void MailHeaderPropertyMapping_MSG(string p_strMsgPath, string p_strFolderPath, string p_strTempFolder, AttachFilterOptions p_objFilter, ref Mail p_objMail)
        {
            try
            {
                // On failure, p_objMail keeps the value passed in.
                MailID l_objID = p_objMail?.m_objMail_ID;
                using (OutlookMessage l_objMsg = new OutlookMessage(p_strMsgPath, FileAccess.Read))
                    p_objMail = ReadOutlookMessage(l_objMsg, p_objFilter, l_objID);
                p_objMail.m_objMail_ID = l_objID;
                p_objMail.FolderPath = p_strFolderPath;
            }
            catch (Exception ex)
            {
                m_objLogger.LogError(CLASS_NAME, "MailHeaderPropertyMapping_MSG", ex);
            }
        }

        // The attachment IDs come from the attachments' positions, so the same file gives the same IDs on every parse.
        public Attachment GetAttachment(string p_strEmlPath, AttachmentID p_objAttachmentID, object p_objUnused, string p_strTempFolder)
        {
            Mail l_objMail = new Mail();
            // A ".msg" extension, in any case, selects the MSG reader; anything else is read as
            // MIME. A null filter keeps every attachment.
            if (string.Equals(Path.GetExtension(p_strEmlPath), ".msg", StringComparison.OrdinalIgnoreCase))
                MailHeaderPropertyMapping_MSG(p_strEmlPath, null, p_strTempFolder, null, ref l_objMail);
            else
                l_objMail = ReadMimeMessage(MimeMessage.Load(p_strEmlPath), null, null);
            // Null when no attachment has that ID; only the position string is compared.
            return (l_objMail.Attachments ?? new ArrayList()).OfType<Attachment>().FirstOrDefault(a => a.Attachment_ID != null && a.Attachment_ID.m_strAttachmentID == p_objAttachmentID.m_strAttachmentID);
        }

        private Mail ReadMimeMessage(MimeMessage p_objMessage, AttachFilterOptions p_objFilter, MailID p_objID)
        {
            Mail l_objMail = new Mail();
            MailboxAddress l_objFrom = p_objMessage.From.Mailboxes.FirstOrDefault();
            // The Sender header wins, else the first From mailbox. With no mailbox at all, the
            // name is the raw From header.
            MailboxAddress l_objSender = p_objMessage.Sender ?? l_objFrom;
            l_objMail.SenderName = l_objSender != null ? l_objSender.Name : p_objMessage.Headers[HeaderId.From];
            l_objMail.SenderEmailAddress = l_objSender?.Address;
            // When both are present, From is read as the represented person, mirroring
            // BuildMimeMessage.
            if (p_objMessage.Sender != null && l_objFrom != null)
            {
                l_objMail.SentOnBehalfOfName = l_objFrom.Name;
                l_objMail.SentOnBehalfOfEmailAddress = l_objFrom.Address;
            }
            // FormatAddresses gives null when there are no mailboxes, so the raw header text is
            // kept instead.
            l_objMail.To = FormatAddresses(p_objMessage.To) ?? p_objMessage.Headers[HeaderId.To];
            l_objMail.CC = FormatAddresses(p_objMessage.Cc) ?? p_objMessage.Headers[HeaderId.Cc];
            l_objMail.BCC = FormatAddresses(p_objMessage.Bcc) ?? p_objMessage.Headers[HeaderId.Bcc];
            l_objMail.Subject = p_objMessage.Subject;
            // Checked so that a message without a Date header keeps SentOn as the new Mail has it.
            if (p_objMessage.Headers.Contains(HeaderId.Date))
                l_objMail.SentOn = p_objMessage.Date.LocalDateTime;
            l_objMail.InternetMessageID = p_objMessage.Headers[HeaderId.MessageId];
            l_objMail.Importance = (int)p_objMessage.Importance;
            using (MemoryStream l_objStream = new MemoryStream())
            {
                // The whole header block, Content-* included; BuildMimeMessage filters those out
                // on the way back.
                p_objMessage.Headers.WriteTo(l_objStream);
                l_objMail.TransportMessageHeader = Encoding.UTF8.GetString(l_objStream.ToArray());
            }
            SetBodies(l_objMail, p_objMessage.TextBody, p_objMessage.HtmlBody, p_objMessage.BodyParts.OfType<TextPart>().FirstOrDefault(p => p.IsRichText && !p.IsAttachment)?.Text);
            int l_iPosition = 0;
            foreach (MimeEntity l_objEntity in p_objMessage.BodyParts)
            {
                // Every inline plain, HTML or rich text part is treated as body and skipped, not
                // only the ones SetBodies took.
                if (l_objEntity is TextPart l_objText && !l_objText.IsAttachment && (l_objText.IsPlain || l_objText.IsHtml || l_objText.IsRichText))
                    continue;
                Attachment l_objAttach = new Attachment();
                using (MemoryStream l_objStream = new MemoryStream())
                {
                    if (l_objEntity is MessagePart l_objMsgPart)
                    {
                        l_objMsgPart.Message.WriteTo(l_objStream);
                        // Read with no ID, so the inner mail's attachment IDs carry no item ID.
                        Mail l_objInner = ReadMimeMessage(l_objMsgPart.Message, p_objFilter, null);
                        l_objAttach.IsEmbeded = true;
                        l_objAttach.EmbeddedMessageType = Attachment.EmbeddedMessageTypeEnum.EmailItem;
                        l_objAttach.EmbeddedMessage = l_objInner;
                        // Without a file name, the name is the subject plus ".eml"; a null subject
                        // gives just ".eml".
                        l_objAttach.FileName = l_objMsgPart.ContentDisposition?.FileName ?? l_objInner.Subject + ".eml";
                    }
                    else if (l_objEntity is MimePart l_objPart)
                    {
                        // DecodeTo undoes the transfer encoding; a part without content gives zero
                        // bytes.
                        l_objPart.Content?.DecodeTo(l_objStream);
                        l_objAttach.FileName = l_objPart.FileName ?? "attachment";
                        l_objAttach.ContentID = l_objPart.ContentId;
                    }
                    l_objAttach.AsArray = l_objStream.ToArray();
                }
                l_objAttach.MIMEEncoding = l_objEntity.ContentType.MimeType;
                // The position counts every non-body part, kept or filtered, so an attachment's ID
                // doesn't depend on the filter.
                AddAttachment(l_objMail, l_objAttach, l_iPosition++, p_objFilter, p_objID);
            }
            return l_objMail;
        }

        private Mail ReadOutlookMessage(OutlookMessage p_objMsg, AttachFilterOptions p_objFilter, MailID p_objID)
        {
            Mail l_objMail = new Mail();
            l_objMail.SenderName = p_objMsg.Sender?.DisplayName;
            l_objMail.SenderEmailAddress = p_objMsg.Sender?.Email;
            l_objMail.SentOnBehalfOfName = p_objMsg.SenderRepresenting?.DisplayName;
            l_objMail.SentOnBehalfOfEmailAddress = p_objMsg.SenderRepresenting?.Email;
            l_objMail.To = FormatRecipients(p_objMsg, MsgReader.Outlook.RecipientType.To);
            l_objMail.CC = FormatRecipients(p_objMsg, MsgReader.Outlook.RecipientType.Cc);
            l_objMail.BCC = FormatRecipients(p_objMsg, MsgReader.Outlook.RecipientType.Bcc);
            l_objMail.Subject = p_objMsg.Subject;
            // A missing date becomes MinValue, the "no date" value the writers test.
            l_objMail.SentOn = p_objMsg.SentOn?.LocalDateTime ?? DateTime.MinValue;
            l_objMail.ReceivedDateTime = p_objMsg.ReceivedOn?.LocalDateTime ?? DateTime.MinValue;
            l_objMail.InternetMessageID = p_objMsg.Id;
            // A missing importance reads as 1.
            l_objMail.Importance = p_objMsg.Importance.HasValue ? (int)p_objMsg.Importance.Value : 1;
            l_objMail.TransportMessageHeader = p_objMsg.TransportMessageHeaders;
            SetBodies(l_objMail, p_objMsg.BodyText, p_objMsg.BodyHtml, p_objMsg.BodyRtf);
            int l_iPosition = 0;
            foreach (object l_objItem in p_objMsg.Attachments)
            {
                Attachment l_objAttach = new Attachment();
                if (l_objItem is OutlookMessage l_objInnerMsg)
                {
                    try
                    {
                        using (MemoryStream l_objStream = new MemoryStream())
                        {
                            l_objInnerMsg.Save(l_objStream);
                            l_objAttach.AsArray = l_objStream.ToArray();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed save leaves empty bytes; the parsed inner message is still
                        // attached.
                        l_objAttach.AsArray = new byte[0];
                        m_objLogger.LogError(CLASS_NAME, "ReadOutlookMessage", ex);
                    }
                    l_objAttach.IsEmbeded = true;
                    l_objAttach.EmbeddedMessageType = Attachment.EmbeddedMessageTypeEnum.EmailItem;
                    l_objAttach.EmbeddedMessage = ReadOutlookMessage(l_objInnerMsg, p_objFilter, null);
                    l_objAttach.FileName = (l_objInnerMsg.Subject ?? "attachment") + ".msg";
                }
                else if (l_objItem is MsgReader.Outlook.Storage.Attachment l_objMsgAttach)
                {
                    // Never null, since AddAttachment reads its Length.
                    l_objAttach.AsArray = l_objMsgAttach.Data ?? new byte[0];
                    l_objAttach.FileName = l_objMsgAttach.FileName;
                    l_objAttach.ContentID = l_objMsgAttach.ContentId;
                    l_objAttach.MIMEEncoding = l_objMsgAttach.MimeType;
                }
                else
                    continue;
                AddAttachment(l_objMail, l_objAttach, l_iPosition++, p_objFilter, p_objID);
            }
            return l_objMail;
        }

        // The bodies as read, with the HTML also as UTF-8 bytes; the body format follows the richest body. The mail
        // becomes an IPM.Note with an empty attachment list.
        private static void SetBodies(Mail p_objMail, string p_strText, string p_strHtml, string p_strRtf)
        {
            p_objMail.Body = p_strText;
            p_objMail.HTMLBody = p_strHtml;
            p_objMail.RTFBody = p_strRtf;
            if (p_strHtml != null)
            {
                p_objMail.ByteArrHtmlBody = Encoding.UTF8.GetBytes(p_strHtml);
                // 65001 is UTF-8, matching the bytes above; GetHtmlBody decodes with it.
                p_objMail.InternetCodepage = 65001;
            }
            // 3 for RTF, else 2 for HTML, else 1, whether or not the text body is set.
            p_objMail.BodyFormat = p_strRtf != null ? 3 : p_strHtml != null ? 2 : 1;
            p_objMail.MessageClass = p_objMail.IPMClass = "IPM.Note";
            // Clears the list, so the readers call this before adding any attachment.
            p_objMail.Attachments = new ArrayList();
        }

        // Same rule as the readers' attachment filter: kept unless all are excluded, or its extension is on the exclusion list.
        private static void AddAttachment(Mail p_objMail, Attachment p_objAttach, int p_iPosition, AttachFilterOptions p_objFilter, MailID p_objID)
        {
            p_objAttach.DisplayName = p_objAttach.FileNameLong = p_objAttach.FileName;
            p_objAttach.Extension = Path.GetExtension(p_objAttach.FileName ?? string.Empty);
            // AsArray must not be null here; both readers make sure of it.
            p_objAttach.FileSize = p_objAttach.AsArray.Length;
            // Case-insensitive substring test on the exclusion text: with ".exe;.bat", "A.EXE" is
            // dropped. An empty extension is found in any list, so with ExcludeSpecific a file
            // without an extension is dropped too.
            bool l_bInclude = p_objFilter == null || (!p_objFilter.ExcludeAll && !p_objFilter.ExcludeSpecific)
                || (p_objFilter.ExcludeSpecific && !string.IsNullOrEmpty(p_objFilter.ExtToExclude) && -1 == p_objFilter.ExtToExclude.IndexOf(p_objAttach.Extension ?? string.Empty, StringComparison.OrdinalIgnoreCase));
            if (!l_bInclude)
                return;
            // The position as text, for example "2" for the third part.
            p_objAttach.Attachment_ID = new AttachmentID { m_strAttachmentID = p_iPosition.ToString(), m_objItemID = p_objID, m_objItemType = IPMClassType.Mail };
            p_objMail.Attachments.Add(p_objAttach);
        }
        #endregion

        #region Fingerprint
        // Hex MD5 over a culture-independent serialisation of the headers, bodies and attachment names and bytes;
        // the SHA1 of the same data goes into the mail's SHA1.
        public string GetMD5Value(Mail p_objMail)
        {
            using (MD5 l_objMd5 = MD5.Create())
            using (SHA1 l_objSha1 = SHA1.Create())
            {
                // Both hashes get the same bytes in the same order.
                Action<byte[]> l_fnAdd = b => { l_objMd5.TransformBlock(b, 0, b.Length, null, 0); l_objSha1.TransformBlock(b, 0, b.Length, null, 0); };
                string[] l_arrFields = { p_objMail.SenderName, p_objMail.SenderEmailAddress, p_objMail.To, p_objMail.CC, p_objMail.BCC, p_objMail.Subject,
                    p_objMail.SentOn.Ticks.ToString(), p_objMail.ReceivedDateTime.Ticks.ToString(), p_objMail.InternetMessageID, p_objMail.Body, p_objMail.HTMLBody, p_objMail.RTFBody };
                // Null fields hash the same as empty ones.
                l_fnAdd(Encoding.UTF8.GetBytes(string.Join("\n", l_arrFields.Select(s => s ?? string.Empty))));
                foreach (Attachment l_objAttach in (p_objMail.Attachments ?? new ArrayList()).OfType<Attachment>())
                {
                    // Newlines around the name separate it from the previous field or attachment
                    // bytes.
                    l_fnAdd(Encoding.UTF8.GetBytes("\n" + AttachmentName(l_objAttach) + "\n"));
                    l_fnAdd(l_objAttach.AsArray ?? new byte[0]);
                }
                // The final call is needed before Hash can be read.
                l_objMd5.TransformFinalBlock(new byte[0], 0, 0);
                l_objSha1.TransformFinalBlock(new byte[0], 0, 0);
                // Lowercase hex, two digits per byte: 40 characters here and 32 for the MD5.
                p_objMail.SHA1 = string.Concat(l_objSha1.Hash.Select(b => b.ToString("x2")));
                return string.Concat(l_objMd5.Hash.Select(b => b.ToString("x2")));
            }
        }
        #endregion

        #region Body conversions
        // RTF with encapsulated HTML (\fromhtml1) gives that HTML back; other RTF is converted (RtfPipe, which MsgReader uses too).
        public string convertRTF_To_HTML(string p_strRtf)
        {
            // Non-RTF input gives null; a conversion error is logged and also gives null.
            if (!IsRtf(p_strRtf))
                return null;
            try
            {
                return RtfPipe.Rtf.ToHtml(p_strRtf);
            }
            catch (Exception ex)
            {
                m_objLogger.LogError(CLASS_NAME, "convertRTF_To_HTML", ex);
                return null;
            }
        }

        public string StripHTML(string p_strHtml)
        {
            // Null or empty input comes back as given.
            if (string.IsNullOrEmpty(p_strHtml))
                return p_strHtml;
            string l_strText = Regex.Replace(p_strHtml, @"<(script|style|head)\b.*?</\1\s*>|<!--.*?-->", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            // Source line breaks are plain whitespace in HTML. They collapse first so that the
            // breaks added next survive.
            l_strText = Regex.Replace(l_strText, @"\s*[\r\n]\s*", " ");
            l_strText = Regex.Replace(l_strText, @"<br\s*/?>|</(p|div|tr|li|h\d|table)\s*>", "\r\n", RegexOptions.IgnoreCase);
            // Decoded after the tags are gone, so "&lt;b&gt;" stays as the text "<b>".
            l_strText = WebUtility.HtmlDecode(Regex.Replace(l_strText, @"<[^>]*>", string.Empty));
            // Spaces next to line ends are trimmed, and three or more line ends are cut to two:
            // four in a row leave one blank line.
            return Regex.Replace(Regex.Replace(l_strText, @"[ \t]*\r\n[ \t]*", "\r\n"), @"(\r\n){3,}", "\r\n\r\n").Trim();
        }
        #endregion

        #region Helpers
        private static bool IsRtf(string p_strText)
        {
            // Leading whitespace is allowed; the match is case-sensitive.
            return p_strText != null && p_strText.TrimStart().StartsWith("{\\rtf", StringComparison.Ordinal);
        }

        // HTMLBody, else ByteArrHtmlBody decoded with InternetCodepage, else HTML from the RTF body.
        private string GetHtmlBody(Mail p_objMail)
        {
            if (!string.IsNullOrEmpty(p_objMail.HTMLBody))
                return p_objMail.HTMLBody;
            if (p_objMail.ByteArrHtmlBody != null && p_objMail.ByteArrHtmlBody.Length > 0)
                return (p_objMail.InternetCodepage > 0 ? Encoding.GetEncoding(p_objMail.InternetCodepage) : Encoding.UTF8).GetString(p_objMail.ByteArrHtmlBody);
            // Null when there is no HTML or RTF to convert; callers treat null as no HTML.
            return convertRTF_To_HTML(p_objMail.RTFBody);
        }

        private static string AttachmentName(Attachment p_objAttach)
        {
            return p_objAttach.FileNameLong ?? p_objAttach.FileName ?? p_objAttach.DisplayName ?? "attachment";
        }

        private static string FormatMailbox(string p_strName, string p_strAddress)
        {
            if (string.IsNullOrEmpty(p_strAddress))
                return p_strName;
            // Quotes are dropped from the name so it can't end the quoted string early. For
            // example, Ann "A" Lee and a@x give "Ann A Lee" <a@x>.
            return string.IsNullOrEmpty(p_strName) || p_strName == p_strAddress ? p_strAddress : "\"" + p_strName.Replace("\"", "") + "\" <" + p_strAddress + ">";
        }

        // The model keeps address lists as "Name <addr>; addr2".
        private static InternetAddressList ParseAddresses(string p_strList)
        {
            InternetAddressList l_objList = new InternetAddressList();
            // Each entry is parsed alone and may yield several addresses; entries that don't parse
            // are dropped.
            foreach (string l_strEntry in (p_strList ?? string.Empty).Split(';').Select(s => s.Trim()).Where(s => s.Length > 0))
                if (InternetAddressList.TryParse(l_strEntry, out InternetAddressList l_objParsed))
                    l_objList.AddRange(l_objParsed);
            return l_objList;
        }

        private static string FormatAddresses(InternetAddressList p_objList)
        {
            // Returns null instead of an empty string so callers can fall back with ??. Names go
            // out unquoted, in the same "Name <addr>; addr2" shape.
            string l_strValue = string.Join("; ", p_objList.Mailboxes.Select(m => string.IsNullOrEmpty(m.Name) ? m.Address : m.Name + " <" + m.Address + ">"));
            return l_strValue.Length > 0 ? l_strValue : null;
        }

        private static string FormatRecipients(OutlookMessage p_objMsg, MsgReader.Outlook.RecipientType p_objType)
        {
            // A display name equal to the address is left out.
            string l_strValue = string.Join("; ", p_objMsg.Recipients.Where(r => r.Type == p_objType)
                .Select(r => string.IsNullOrEmpty(r.DisplayName) || r.DisplayName == r.Email ? r.Email : r.DisplayName + " <" + r.Email + ">"));
            return l_strValue.Length > 0 ? l_strValue : null;
        }

        private static byte[] ToBytes(MimeMessage p_objMessage)
        {
            using (MemoryStream l_objStream = new MemoryStream())
            {
                // The same DOS line ends as the EML files.
                p_objMessage.WriteTo(m_objFormat, l_objStream);
                return l_objStream.ToArray();
            }
        }
        #endregion
    }
}

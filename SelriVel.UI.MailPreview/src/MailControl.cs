using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SelriVel.UI.MailPreview.Forms;

namespace SelriVel.UI.MailPreview
{
    /// <summary>
    /// Mail reading pane: the header values, the attachment list and the body, shown as text (an
    /// HTML body is stripped to its text). The host hands attachment contents in through the two
    /// events; an opened attachment is shown in its own AttachmentPreview window.
    /// </summary>
    public class MailControl : UserControl
    {
        public enum PreviewAttachmentInControl { WebBrowser, ActivexControl }
        public enum PreviewAttachment { Seperate, None }
        public enum AttributeName { SUBJECT, FROM, TO, CC, BCC, LOCATION, DATESENT }
        public enum BodyType { HTML, TEXT }

        public delegate Event_Attachment_ReturnParams GetPreviewAttacmentData(Event_Attachment_InputParams p_objInputParams);
        public delegate byte[] GetAttachmentData(object p_objSelectedAttachmentTag);
        public event GetPreviewAttacmentData EventGetPreviewData;
        public event GetAttachmentData EventGetSelectedAttachmentData;

        /// <summary>
        /// Upper-case extensions, with the dot, that the attachment window can show.
        /// </summary>
        public static List<string> m_objSupportedExtention = new List<string> { ".TXT", ".LOG", ".XML", ".HTM", ".HTML", ".MHT", ".PDF", ".JPG", ".JPEG", ".PNG", ".GIF", ".BMP", ".DOC", ".DOCX", ".XLS", ".XLSX", ".CSV", ".PPT", ".PPTX" };
        /// <summary>
        /// Folder for the temporary files of previews and opened attachments.
        /// </summary>
        public static string m_strPreViewFolderPath = Path.GetTempPath();

        public PreviewAttachment ShowAttachmentPreview = PreviewAttachment.Seperate;
        protected Panel pnlComboBoxAttachmentsList;
        private ComboBox cmbAttachments;
        private Button btnOpenAttachment;
        private TableLayoutPanel tblHeader;
        private RichTextBox rtbBody;

        public MailControl()
        {
            rtbBody = new RichTextBox { Name = "rtbBody", Dock = DockStyle.Fill, ReadOnly = true, BackColor = Color.White };
            // Items are KeyValuePair entries: the Key is shown, and the Value carries the host's
            // tag back to the events.
            cmbAttachments = new ComboBox { Name = "cmbAttachments", Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Key" };
            btnOpenAttachment = new Button { Name = "btnOpenAttachment", Dock = DockStyle.Right, Text = "Open" };
            btnOpenAttachment.Click += btnOpenAttachment_Click;
            pnlComboBoxAttachmentsList = new Panel { Name = "pnlComboBoxAttachmentsList", Dock = DockStyle.Top, Height = 24, Visible = false };
            pnlComboBoxAttachmentsList.Controls.Add(cmbAttachments);
            pnlComboBoxAttachmentsList.Controls.Add(btnOpenAttachment);
            tblHeader = new TableLayoutPanel { Name = "tblHeader", Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            // Add order sets the docking. The Fill body goes in first, so the header and then the
            // attachment bar, added later, take the top edge and the body gets the rest.
            Controls.Add(rtbBody);
            Controls.Add(pnlComboBoxAttachmentsList);
            Controls.Add(tblHeader);
        }

        /// <summary>
        /// Sets one header value; the row is added the first time the attribute is set.
        /// </summary>
        public void AddValue(AttributeName p_enmName, string p_strValue, object p_objTag)
        {
            // Value labels are named "lbl" plus the attribute and caption labels have no name, so
            // only the value label is found and a second call just replaces its text.
            Control[] l_objFound = tblHeader.Controls.Find("lbl" + p_enmName, false);
            Label l_objValue = l_objFound.Length > 0 ? (Label)l_objFound[0] : null;
            if (l_objValue == null)
            {
                l_objValue = new Label { Name = "lbl" + p_enmName, AutoSize = true };
                // Caption before value: the two-column table puts them in the same row, with the
                // caption on the left.
                tblHeader.Controls.Add(new Label { Text = p_enmName + ":", AutoSize = true });
                tblHeader.Controls.Add(l_objValue);
            }
            l_objValue.Text = p_strValue;
        }

        public void AddAttachment(string p_strName, object p_objTag, bool p_bEmbedded, Color p_objColor)
        {
            cmbAttachments.Items.Add(new KeyValuePair<string, object>(p_strName, p_objTag));
            // The colour applies to the whole list, so the last call sets it for every item.
            cmbAttachments.ForeColor = p_objColor;
            // Only the first attachment is selected automatically; later calls keep the current
            // choice.
            if (cmbAttachments.SelectedIndex < 0)
                cmbAttachments.SelectedIndex = 0;
            pnlComboBoxAttachmentsList.Visible = true;
        }

        /// <summary>
        /// Shows the body of a saved message (MHT or EML).
        /// </summary>
        public void AddBody(string p_strMhtPath)
        {
            MimeKit.MimeMessage l_objMessage = MimeKit.MimeMessage.Load(p_strMhtPath);
            if (l_objMessage.HtmlBody != null)
                AddBody(l_objMessage.HtmlBody, BodyType.HTML, null);
            else
                AddBody(l_objMessage.TextBody, BodyType.TEXT, null);
        }

        public void AddBody(string p_strBody, BodyType p_enmType, object p_objTag)
        {
            if (p_enmType == BodyType.HTML && p_strBody != null)
            {
                // Break and block-end tags become line ends before the next step removes all tags,
                // which would lose their positions.
                p_strBody = Regex.Replace(p_strBody, @"<br\s*/?>|</p>|</div>|</tr>", Environment.NewLine, RegexOptions.IgnoreCase);
                // A tag pair is removed with its content only when the closing name matches the
                // opening one (\1). Entities are decoded after stripping, so an encoded "&lt;"
                // stays text.
                p_strBody = WebUtility.HtmlDecode(Regex.Replace(p_strBody, @"<(script|style|head)[^>]*>.*?</\1>|<[^>]*>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase)).Trim();
            }
            rtbBody.Text = p_strBody;
        }

        /// <summary>
        /// Shows an attachment (attachmentPreviewParams) in its own window, from a temporary copy
        /// that the window deletes when it closes.
        /// </summary>
        public void AttachmentPreview(object Param)
        {
            attachmentPreviewParams l_objParams = (attachmentPreviewParams)Param;
            string l_strPath = null;
            if (l_objParams._ObjAttachmentByteArray != null)
            {
                // GetFileName drops any folders in the name, so the copy lands in the preview
                // folder; a file of the same name there is overwritten.
                l_strPath = Path.Combine(m_strPreViewFolderPath, Path.GetFileName(l_objParams._SelectedAttachmentName));
                File.WriteAllBytes(l_strPath, l_objParams._ObjAttachmentByteArray);
            }
            new Forms.AttachmentPreview(l_objParams._SelectedAttachmentName, l_strPath, l_objParams._PrevAttachInControl, l_objParams._ObjAttachmentByteArray).Show();
        }

        private void btnOpenAttachment_Click(object sender, EventArgs e)
        {
            try
            {
                if (cmbAttachments.SelectedItem == null || ShowAttachmentPreview != PreviewAttachment.Seperate)
                    return;
                KeyValuePair<string, object> l_objItem = (KeyValuePair<string, object>)cmbAttachments.SelectedItem;
                byte[] l_objBytes = null;
                // With several handlers, only the last one's return value is used. The second
                // event is asked only when the first gives no bytes.
                if (EventGetPreviewData != null)
                {
                    Event_Attachment_ReturnParams l_objReturn = EventGetPreviewData(new Event_Attachment_InputParams { _SelectedAttachmentTag = l_objItem.Value });
                    if (l_objReturn != null)
                        l_objBytes = l_objReturn._Content;
                }
                if (l_objBytes == null && EventGetSelectedAttachmentData != null)
                    l_objBytes = EventGetSelectedAttachmentData(l_objItem.Value);
                AttachmentPreview(new attachmentPreviewParams { _SelectedAttachmentName = l_objItem.Key, _PreviewAttchmentObject = l_objItem.Value, _PrevAttachInControl = PreviewAttachmentInControl.ActivexControl, _ObjAttachmentByteArray = l_objBytes });
            }
            catch (Exception ex)
            {
                // Failures from the handlers or the temporary file are logged, not shown to the
                // user.
                MessageClass.m_objLogFile.LogError("MailControl", "btnOpenAttachment_Click", ex);
            }
        }
    }
}

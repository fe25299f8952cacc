using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PreviewHandlers;
using PreviewHandlers.Interfaces;
using PreviewHandlers.PreviewControls;
using SelriVel.UI.MailPreview;
using Xunit;
using static MailExaminer.Tests.UI.UiHelper;

namespace MailExaminer.Tests.Preview
{
    public class PreviewTests : IDisposable
    {
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "preview-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Manual placement at -2000 keeps the shown form off screen, and it stays out of the
        /// taskbar.
        /// </summary>
        private readonly Form m_objForm = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(-2000, -2000), ShowInTaskbar = false };
        private readonly MainPreviewControl m_objPreview = new MainPreviewControl { Dock = DockStyle.Fill };
        /// <summary>
        /// Saved because one test points this static folder at its temp folder; Dispose restores it
        /// so later tests see the original.
        /// </summary>
        private readonly string m_strPreviewFolder = MailControl.m_strPreViewFolderPath;

        public PreviewTests()
        {
            Directory.CreateDirectory(m_strDir);
            m_objForm.Controls.Add(m_objPreview);
            m_objForm.Show();   // Load reads XML\PreviewFileTypes.xml and the actions
        }

        public void Dispose()
        {
            // Disposing the form also disposes the preview control added to it.
            m_objForm.Dispose();
            MailControl.m_strPreViewFolderPath = m_strPreviewFolder;
            Directory.Delete(m_strDir, true);
        }

        private string Write(string p_strName, string p_strText)
        {
            string l_strPath = Path.Combine(m_strDir, p_strName);
            File.WriteAllText(l_strPath, p_strText);
            return l_strPath;
        }

        /// <summary>
        /// The preview must succeed and leave exactly one control in pnlPreview; Single throws on
        /// zero or several.
        /// </summary>
        private Control PreviewFile(string p_strPath)
        {
            Assert.True(m_objPreview.Preview_File(p_strPath));
            return m_objPreview.Controls.Find("pnlPreview", true)[0].Controls.Cast<Control>().Single();
        }

        [Fact]
        public void PreviewFileShowsTextImageAndHtmlInTheirControls()
        {
            Assert.Equal("plain text", ((TextPreview)PreviewFile(Write("a.txt", "plain text"))).Text);

            string l_strPng = Path.Combine(m_strDir, "a.png");
            using (Bitmap l_objBitmap = new Bitmap(3, 2))
                l_objBitmap.Save(l_strPng, System.Drawing.Imaging.ImageFormat.Png);
            Control l_objImage = PreviewFile(l_strPng);
            Assert.IsType<ImagePreview>(l_objImage);
            // The image's pixel size shows the file was really loaded, not just that the control
            // was created.
            Assert.Equal(new Size(3, 2), ((PictureBox)l_objImage.Controls[0]).Image.Size);
            ((PictureBox)l_objImage.Controls[0]).Image.Dispose();

            Assert.IsType<HTMLPreview>(PreviewFile(Write("a.html", "<html><body>x</body></html>")));
        }

        [Fact]
        public void UnknownFileTypeFallsBackToHtmlPreview()
        {
            // An extension missing from the type list falls back to the HTML control.
            Assert.IsType<HTMLPreview>(PreviewFile(Write("a.xyz", "?")));
        }

        [Fact]
        public void OfficeFileWithoutRegisteredHandlerShowsNoPreviewAndCreatesNoComObject()
        {
            // The content is not a real document, so no handler is found and the handler id stays
            // empty.
            OfficeFilesPreviewControl l_objOffice = (OfficeFilesPreviewControl)PreviewFile(Write("a.docx", "not a real document"));
            Assert.Equal(Guid.Empty, l_objOffice.CurrentPreviewHandler);
        }

        [Fact]
        public void PreviewObjectShowsMailHeadersAndTextBody()
        {
            TORTEZA.SysMessagingItems.Mail l_objMail = new TORTEZA.SysMessagingItems.Mail { Subject = "Quarterly", SenderEmailAddress = "a@example.com", To = "b@example.com", Body = "Body text" };
            // A Mail object is previewed from its fields, with no file on disk.
            Assert.True(m_objPreview.Preview_Object(new PreviewParam { m_Preview_object = l_objMail, m_preview_extension = ".eml" }));
            Control l_objEml = m_objPreview.Controls.Find("pnlPreview", true)[0].Controls[0];
            Assert.IsType<EMlPreview>(l_objEml);
            Assert.Equal("Quarterly", Find<Label>(l_objEml, "lblSUBJECT").Text);
            Assert.Equal("a@example.com", Find<Label>(l_objEml, "lblFROM").Text);
            Assert.Equal("Body text", Find<RichTextBox>(l_objEml, "rtbBody").Text);
        }

        [Fact]
        public void PreviewFileOfEmlShowsHtmlBodyAsTextAndOpensTheAttachmentInItsWindow()
        {
            // The only body part is HTML, so rtbBody must show its stripped text; note.txt is the
            // single attachment.
            string l_strEml = Write("m.eml", string.Join("\r\n",
                "From: a@example.com", "To: b@example.com", "Subject: With attachment", "Date: Mon, 1 Jun 2020 10:00:00 +0000",
                "MIME-Version: 1.0", "Content-Type: multipart/mixed; boundary=\"b1\"", "",
                "--b1", "Content-Type: text/html; charset=utf-8", "", "<html><body><p>Hello <b>preview</b> &amp; co</p></body></html>",
                "--b1", "Content-Type: text/plain; name=\"note.txt\"", "Content-Disposition: attachment; filename=\"note.txt\"", "", "attached words",
                "--b1--", ""));
            byte[] l_objBytes = File.ReadAllBytes(l_strEml);
            Control l_objEml = PreviewFile(l_strEml);
            // The previewed file stays as it was, and nothing is written beside it.
            Assert.Equal(l_objBytes, File.ReadAllBytes(l_strEml));
            Assert.Equal(new[] { l_strEml }, Directory.GetFiles(m_strDir));
            Assert.Equal("With attachment", Find<Label>(l_objEml, "lblSUBJECT").Text);
            Assert.Equal("Hello preview & co", Find<RichTextBox>(l_objEml, "rtbBody").Text);
            Assert.Single(Find<ComboBox>(l_objEml, "cmbAttachments").Items.Cast<object>());

            // Opened attachments are copied into this folder, so the copy can be checked and is
            // removed with the test folder.
            MailControl.m_strPreViewFolderPath = m_strDir;
            Find<Button>(l_objEml, "btnOpenAttachment").PerformClick();
            // Single fails if the attachment window did not open or opened more than once.
            Form l_objWindow = Application.OpenForms.Cast<Form>().Single(f => f.Name == "AttachmentPreview");
            string l_strCopy = Path.Combine(m_strDir, "note.txt");
            Assert.Equal("attached words", File.ReadAllText(l_strCopy));
            l_objWindow.Close();
            Assert.False(File.Exists(l_strCopy));   // the window deletes its copy when it closes
        }
    }
}

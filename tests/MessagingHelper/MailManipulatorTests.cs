using System;
using System.Collections;
using System.IO;
using System.Text;
using MimeKit;
using MimeKit.Cryptography;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace MailExaminer.Tests.MessagingHelper
{
    /// <summary>
    /// Each test gets its own temp folder, and Dispose removes it with everything the converters
    /// wrote into it.
    /// </summary>
    public class MailManipulatorTests : IDisposable
    {
        /// <summary>
        /// Compared byte for byte after every round trip. The bytes include 0x00, 0x80 and 0xFF,
        /// which a pass through text could change.
        /// </summary>
        private static readonly byte[] Data = { 0x25, 0x50, 0x44, 0x46, 0x00, 0xFF, 0x10, 0x80 };
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "mm-" + Guid.NewGuid().ToString("N"));

        public MailManipulatorTests()
        {
            Directory.CreateDirectory(m_strDir);
        }

        public void Dispose()
        {
            // Recursive, because the folder holds the written mail files and a non-recursive
            // delete throws on a non-empty folder.
            Directory.Delete(m_strDir, true);
        }

        /// <summary>
        /// Builds one mail with every field AssertSameMail checks and exactly one attachment. Two
        /// calls build equal mails, which the MD5 test relies on.
        /// </summary>
        private static Mail NewMail()
        {
            Mail l_objMail = new Mail();
            l_objMail.Subject = "Quarterly report";
            l_objMail.SenderName = "Alice Smith";
            l_objMail.SenderEmailAddress = "alice@example.com";
            l_objMail.To = "Bob Jones <bob@example.com>; carol@example.org";
            l_objMail.CC = "Dave <dave@example.net>";
            l_objMail.Body = "Hello Bob,\r\nsee the report.";
            l_objMail.HTMLBody = "<html><body><p>Hello Bob,</p><p>see the report.</p></body></html>";
            // Whole seconds only, so a date header that keeps seconds still compares equal.
            l_objMail.SentOn = new DateTime(2024, 3, 5, 10, 20, 30);
            l_objMail.Importance = 2;
            Attachment l_objAttach = new Attachment();
            l_objAttach.FileName = l_objAttach.DisplayName = "report.pdf";
            l_objAttach.Extension = ".pdf";
            l_objAttach.AsArray = Data;
            l_objMail.Attachments = new ArrayList { l_objAttach };
            return l_objMail;
        }

        /// <summary>
        /// HTMLBody is not compared here; the EML test checks it by its text only.
        /// </summary>
        private static void AssertSameMail(Mail p_objExpected, Mail p_objActual)
        {
            Assert.Equal(p_objExpected.Subject, p_objActual.Subject);
            Assert.Equal(p_objExpected.SenderEmailAddress, p_objActual.SenderEmailAddress);
            Assert.Equal(p_objExpected.SenderName, p_objActual.SenderName);
            Assert.Equal(p_objExpected.To, p_objActual.To);
            Assert.Equal(p_objExpected.CC, p_objActual.CC);
            // The libraries hand text back with the platform's line ends.
            Assert.Equal(p_objExpected.Body.Replace("\r\n", "\n"), p_objActual.Body.Replace("\r\n", "\n").TrimEnd());
            Assert.Equal(p_objExpected.SentOn, p_objActual.SentOn);
            Assert.Equal(2, p_objActual.Importance);
            // Exactly one attachment must come back, so a dropped or duplicated attachment fails
            // here.
            Attachment l_objAttach = Assert.IsType<Attachment>(Assert.Single(p_objActual.Attachments));
            Assert.Equal("report.pdf", l_objAttach.FileName);
            Assert.Equal(Data, l_objAttach.AsArray);
        }

        [Fact]
        public void EmlWrittenFromMailParsesBack()
        {
            Mail l_objMail = NewMail();
            string l_strPath = Path.Combine(m_strDir, "a.eml");
            Assert.True(new MailManipulator().convertEmailItemToEml(ref l_objMail, l_strPath, m_strDir));

            MailManipulator l_objReader = new MailManipulator();
            // A folder path is given here; the other tests pass null.
            Assert.True(l_objReader.MailHeaderPropertiesMapping(l_strPath, "\\Inbox\\", m_strDir, null));
            AssertSameMail(l_objMail, l_objReader.m_objMail);
            Assert.Contains("see the report.", l_objReader.m_objMail.HTMLBody);
        }

        [Fact]
        public void ExcludedExtensionIsSkippedWhenParsing()
        {
            Mail l_objMail = NewMail();
            // A second attachment gives the filter one to keep and one to drop.
            l_objMail.Attachments.Add(new Attachment { FileName = "notes.txt", AsArray = Encoding.ASCII.GetBytes("x") });
            string l_strPath = Path.Combine(m_strDir, "c.eml");
            new MailManipulator().convertEmailItemToEml(ref l_objMail, l_strPath, m_strDir);
            MailManipulator l_objReader = new MailManipulator();
            // The exclusion applies while parsing: the written file still holds both attachments,
            // but only notes.txt may reach the mail.
            l_objReader.MailHeaderPropertiesMapping(l_strPath, null, m_strDir, new AttachFilterOptions { ExcludeSpecific = true, ExtToExclude = ".pdf" });

            Assert.Equal("notes.txt", ((Attachment)Assert.Single(l_objReader.m_objMail.Attachments)).FileName);
        }

        // The S/MIME path writes the single smime.p7m attachment as the body, for decryption of the file.
        [Fact]
        public void SmimeEmlHasTheP7mAsBody()
        {
            Mail l_objMail = NewMail();
            ((Attachment)l_objMail.Attachments[0]).FileName = "smime.p7m";
            string l_strPath = Path.Combine(m_strDir, "d.eml");
            new MailManipulator().convertEmailItemToEml(ref l_objMail, l_strPath, m_strDir, true);

            ApplicationPkcs7Mime l_objBody = Assert.IsType<ApplicationPkcs7Mime>(MimeMessage.Load(l_strPath).Body);
            // Enveloped data is the S/MIME type for encrypted content, so the body is the p7m and
            // not a multipart holding it.
            Assert.Equal(SecureMimeType.EnvelopedData, l_objBody.SecureMimeType);
        }

        [Fact]
        public void MsgWrittenFromMailParsesBack()
        {
            Mail l_objMail = NewMail();
            string l_strPath = Path.Combine(m_strDir, "a.msg");
            new MailManipulator().convertEmailItemToMsg(ref l_objMail, l_strPath, m_strDir);

            Mail l_objRead = new Mail();
            new MailManipulator().MailHeaderPropertyMapping_MSG(l_strPath, null, m_strDir, null, ref l_objRead);
            AssertSameMail(l_objMail, l_objRead);
        }

        [Fact]
        public void Md5ChangesWithTheBody()
        {
            Mail l_objMail = NewMail();
            MailManipulator l_objManipulator = new MailManipulator();
            string l_strBefore = l_objManipulator.GetMD5Value(l_objMail);
            // Two separately built but equal mails must hash alike, so the hash depends on content
            // and not on the instance.
            Assert.Equal(l_strBefore, l_objManipulator.GetMD5Value(NewMail()));
            // One appended character in the body must change the hash.
            l_objMail.Body += "!";

            Assert.NotEqual(l_strBefore, l_objManipulator.GetMD5Value(l_objMail));
        }

        // The reader's plain-body fallback: RTF to HTML, then HTML stripped to text.
        [Fact]
        public void EncapsulatedHtmlRtfBecomesPlainText()
        {
            // In encapsulated HTML, the htmltag groups carry the HTML and the text between
            // \htmlrtf and \htmlrtf0 exists only for RTF readers. So the output holds a single
            // "&amp;", and the script stays inside the HTML.
            string l_strRtf = "{\\rtf1\\ansi\\fromhtml1 {\\*\\htmltag64 <html><body>}{\\*\\htmltag64 <script>x()</script>}Tom {\\*\\htmltag84 &amp;}\\htmlrtf &\\htmlrtf0  Jerry{\\*\\htmltag64 </body></html>}}";
            MailManipulator l_objManipulator = new MailManipulator();

            string l_strHtml = l_objManipulator.convertRTF_To_HTML(l_strRtf);
            Assert.Contains("Tom &amp; Jerry", l_strHtml);
            // Stripping must drop the tags and the script text, decode "&amp;" and trim, leaving
            // exactly "Tom & Jerry".
            Assert.Equal("Tom & Jerry", l_objManipulator.StripHTML(l_strHtml));
        }
    }
}

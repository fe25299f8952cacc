using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Exchange.WebServices.Data;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using Xunit;
using Folder = TORTEZA.SysMessagingItems.Folder;

namespace MailExaminer.Tests.Writers
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another, never in parallel.
    /// </summary>
    [Collection("AppSettings")]
    public class Office365WriterTests
    {
        private static Office365EWSWriter.Office365EWSWriter NewWriter(string p_strMailbox)
        {
            Office365EWSWriter.Office365EWSWriter l_objWriter = new Office365EWSWriter.Office365EWSWriter(Path.GetTempPath());
            // The service URL is a local directory, and the checks below read what the writer
            // leaves under it.
            l_objWriter.m_objArrParams[0].f_objExchangeService = new ExchangeService { Url = new Uri(p_strMailbox) };
            return l_objWriter;
        }

        [Fact]
        public void UploadsMailsAndAppointmentIntoTheFolderOfTheReaderPath()
        {
            string l_strDir = WriterItems.NewDir();
            Office365EWSWriter.Office365EWSWriter l_objWriter = NewWriter(Path.Combine(l_strDir, "mailbox"));
            List<ItemInfo> l_objDone = new List<ItemInfo>();
            l_objWriter.OnExportSuccess += l_objDone.Add;
            // The folder path as the reader builds it: \<base>\<folder>\.
            Folder l_objFolder = new Folder(new FolderID("reader", "box", "1"), "box", "", "Inbox") { m_folderPath = @"\box\Inbox\" };

            Assert.True(l_objWriter.AddFolder(l_objFolder));
            foreach (GenericMessageItem l_objItem in new GenericMessageItem[] {
                WriterItems.NewMail("First", "one", l_strDir), WriterItems.NewMail("Second", "two", l_strDir),
                new AppointmentItem { m_objIPMClassType = IPMClassType.Calendar, Subject = "Standup", Start = DateTime.Today, End = DateTime.Today.AddMinutes(15) } })
            {
                Assert.True(l_objWriter.AddItem(l_objFolder, new CreateParams { objGenericMsgItem = l_objItem }));
            }

            // The base "box" and "Inbox" from m_folderPath become nested folders under
            // MsgFolderRoot.
            string l_strInbox = Path.Combine(l_strDir, "mailbox", "MsgFolderRoot", "box", "Inbox");
            Assert.Equal(new[] { "First", "Second", "Standup" }, l_objDone.Select(i => i.Subject));
            // Mails land as .eml files and the appointment as a .txt file with a "Subject:
            // Standup" line.
            Assert.Equal(2, Directory.GetFiles(l_strInbox, "*.eml").Count(f => File.ReadAllText(f).Contains("Subject: ")));
            Assert.Contains(Directory.GetFiles(l_strInbox, "*.txt"), f => File.ReadAllLines(f).Contains("Subject: Standup"));
        }

        [Fact]
        public void SecondRunReusesTheFolderAlreadyInTheMailbox()
        {
            string l_strDir = WriterItems.NewDir();
            string l_strMailbox = Path.Combine(l_strDir, "mailbox");
            Folder l_objFolder = new Folder(new FolderID("reader", "box", "1"), "box", "", "Inbox") { m_folderPath = @"\box\Inbox\" };
            NewWriter(l_strMailbox).AddFolder(l_objFolder);

            Office365EWSWriter.Office365EWSWriter l_objWriter = NewWriter(l_strMailbox);
            Assert.True(l_objWriter.AddFolder(l_objFolder));
            Assert.True(l_objWriter.AddItem(l_objFolder, new CreateParams { objGenericMsgItem = WriterItems.NewMail("Again", "three", l_strDir) }));
            // A single folder under MsgFolderRoot shows that the second AddFolder reused "box"
            // instead of adding another. The first writer stored no mail, so the one .eml is from
            // this run.
            Assert.Single(Directory.GetDirectories(Path.Combine(l_strMailbox, "MsgFolderRoot")));
            Assert.Single(Directory.GetFiles(Path.Combine(l_strMailbox, "MsgFolderRoot", "box", "Inbox"), "*.eml"));
        }
    }
}

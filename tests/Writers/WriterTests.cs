using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using Xunit;
using static MailExaminer.Tests.Writers.WriterItems;

namespace MailExaminer.Tests.Writers
{
    /// <summary>
    /// xUnit makes a new instance for each test and disposes it afterwards, so the directories are
    /// deleted after every test.
    /// </summary>
    public class WriterTests : IDisposable
    {
        public void Dispose()
        {
            DeleteDirs();
        }

        /// <summary>
        /// Assembly-qualified names, resolved when Writer(string, string) runs.
        /// </summary>
        private const string GOOGLE = "TORTEZA.GoogleCSV.GoogleCSVWriterFactory, TORTEZA.GoogleCSV";
        private const string YAHOO = "TORTEZA.YahooCSVWriter.YahooCSVWriterFactory, TORTEZA.YahooCSVWriter";
        private const string WAB = "TORTEZA.WabWriter.WabWriterFactory, TORTEZA.WabWriter";

        [Fact]
        public void TxtExportWritesEveryItemKind()
        {
            string l_strDir = NewDir(), l_strInbox = Path.Combine(l_strDir, "Inbox");
            IWriter l_objWriter = Writer(new TxtWriter.TxtWriterFactory(), l_strDir);
            List<ItemInfo> l_objSaved = new List<ItemInfo>();
            l_objWriter.OnExportSuccess += l_objSaved.Add;
            Folder l_objFolder = Inbox();
            Assert.True(l_objWriter.AddFolder(l_objFolder));
            GenericMessageItem[] l_objItems = EveryKind();
            // Item i is saved as "Item" + i + ".txt", so l_strTexts[i] belongs to l_objItems[i]: 1
            // is the second mail, 2 the contact, and so on.
            for (int i = 0; i < l_objItems.Length; i++)
                Assert.True(l_objWriter.AddItem(l_objFolder, Params(l_objItems[i], l_strInbox, "Item" + i)));

            string[] l_strTexts = l_objItems.Select((item, i) => File.ReadAllText(Path.Combine(l_strInbox, "Item" + i + ".txt"))).ToArray();
            Assert.Equal(l_objItems.Length, l_objSaved.Count);
            Assert.Contains("Second mail", l_strTexts[1]);
            Assert.Contains("High", l_strTexts[1]);
            Assert.Contains("FirstName:", l_strTexts[2]);
            Assert.Contains("Room 1", l_strTexts[3]);
            Assert.Contains("Quarterly", l_strTexts[4]);
            Assert.Contains("Buy milk", l_strTexts[5]);
            Assert.Contains("Phone call", l_strTexts[6]);
        }

        [Fact]
        public void TxtNameWithInvalidCharactersInTooLongAPathMovesToTheShortFolder()
        {
            // A folder name of 200 characters plus a name of 49 makes the path too long, so the
            // file has to go under ShortFolderPath.
            string l_strDir = NewDir(), l_strDeep = Path.Combine(l_strDir, new string('d', 200));
            Directory.CreateDirectory(l_strDeep);
            IWriter l_objWriter = Writer(new TxtWriter.TxtWriterFactory(), l_strDir);
            ExportFileInfo l_objChanged = null;
            l_objWriter.onExportFileNameChanged += i => l_objChanged = i;
            CreateParams l_objParams = Params(Mail("Long"), l_strDeep, "Re: why? " + new string('x', 40));
            l_objParams.ShortFolderPath = l_strDir;

            Assert.True(l_objWriter.AddItem(Inbox(), l_objParams));
            string l_strFile = Directory.GetFiles(Path.Combine(l_strDir, "BRASATRO")).Single();
            // ':' and '?' become '_': "Re: why? " turns into "Re_ why_ ".
            Assert.Equal("Re_ why_ " + new string('x', 40) + ".txt", Path.GetFileName(l_strFile));
            Assert.NotNull(l_objChanged);
        }

        [Fact]
        public void TxtTaskKeepsBothAttachmentsOfOneName()
        {
            string l_strDir = NewDir();
            IWriter l_objWriter = Writer(new TxtWriter.TxtWriterFactory(), l_strDir);
            TaskItem l_objTask = new TaskItem { Task_ID = new TaskID("R", "M", "F", "T"), Subject = "Task", Attachments = new System.Collections.ArrayList {
                new Attachment { DisplayName = "a.txt", FileName = "a.txt", Extension = ".txt", AsArray = Encoding.ASCII.GetBytes("one") },
                new Attachment { DisplayName = "a.txt", FileName = "a.txt", Extension = ".txt", AsArray = Encoding.ASCII.GetBytes("two") } } };
            Assert.True(l_objWriter.AddFolder(Inbox()));
            Assert.True(l_objWriter.AddItem(Inbox(), Params(l_objTask, l_strDir, "Task")));
            Assert.Equal(new[] { "one", "two" }, Directory.GetFiles(Path.Combine(l_strDir, "Task")).Select(File.ReadAllText).OrderBy(t => t));
        }

        [Fact]
        public void GoogleCsvWritesTheStateAsRegion()
        {
            string l_strDir = NewDir();
            IWriter l_objWriter = Writer(GOOGLE, l_strDir);
            ContactItem l_objContact = Contact("Ann", "Lee", "ann@example.com");
            l_objContact.BusinessAddressState = "WA";
            l_objContact.BusinessAddressCountry = "USA";
            Assert.True(l_objWriter.AddFolder(Inbox()));
            Assert.True(l_objWriter.AddItem(Inbox(), Params(l_objContact, l_strDir, "a")));
            // Row 1 is the first contact after the header. The state is followed by an empty field
            // and then the country.
            Assert.Contains("\"WA\",,\"USA\"", File.ReadAllLines(Path.Combine(l_strDir, "GoogleContacts.csv"))[1]);
        }

        [Theory]
        [InlineData(GOOGLE, "GoogleContacts.csv")]
        [InlineData(YAHOO, "YahooContacts.csv")]
        public void CsvExportWritesOneRowPerContact(string p_strFactory, string p_strFile)
        {
            string l_strDir = NewDir();
            IWriter l_objWriter = Writer(p_strFactory, l_strDir);
            int l_intSaved = 0;
            l_objWriter.OnExportSuccess += i => l_intSaved++;
            Assert.True(l_objWriter.AddFolder(Inbox()));
            Assert.True(l_objWriter.AddItem(Inbox(), Params(Contact("Ann", "Lee", "ann@example.com"), l_strDir, "a")));
            Assert.True(l_objWriter.AddItem(Inbox(), Params(Contact("Bob", "Ray", "bob@example.com"), l_strDir, "b")));

            string[] l_strLines = File.ReadAllLines(Path.Combine(l_strDir, p_strFile));
            // The header plus one row per contact.
            Assert.Equal(3, l_strLines.Length);
            Assert.Contains("\"Ann\"", l_strLines[1]);
            Assert.Contains("bob@example.com", l_strLines[2]);
            // Every field of a row ends with a comma, the last one too.
            Assert.All(l_strLines.Skip(1), l => Assert.Equal(Columns(l_strLines[0]) + 1, Columns(l)));
            Assert.Equal(2, l_intSaved);
        }

        // The Google CSV writer's refusal is tested through the shell (ShellTests).
        [Fact]
        public void CsvExportRefusesANonContact()
        {
            string l_strDir = NewDir();
            IWriter l_objWriter = Writer(YAHOO, l_strDir);
            // Refused without writing anything, not even a header line.
            Assert.False(l_objWriter.AddItem(Inbox(), Params(Mail("Not a contact"), l_strDir, "a")));
            Assert.Empty(Directory.GetFiles(l_strDir));
        }

        [Fact]
        public void MboxExportHoldsBothMailsAndTheAttachment()
        {
            string l_strDir = NewDir();
            IWriter l_objWriter = Writer(new TORTEZA.MboxWriter.MboxWriterFactory(), l_strDir);
            Folder l_objFolder = Inbox();
            Mail l_objSecond = Mail("Second mail", new Attachment { DisplayName = "notes.txt", FileName = "notes.txt", Extension = ".txt", AsArray = Encoding.ASCII.GetBytes("attached text") });
            // A body line starting with "From " has to come out as ">From" in mbox; otherwise the
            // parser would start a new message there.
            l_objSecond.Body = "From here on\r\nthe body";
            Assert.True(l_objWriter.AddFolder(l_objFolder));
            Assert.True(l_objWriter.AddItem(l_objFolder, Params(Mail("First mail"), l_strDir, "a")));
            Assert.True(l_objWriter.AddItem(l_objFolder, Params(l_objSecond, l_strDir, "b")));

            using (FileStream l_objStream = File.OpenRead(Path.Combine(l_strDir, "Inbox.mbox")))
            {
                MimeParser l_objParser = new MimeParser(l_objStream, MimeFormat.Mbox);
                Assert.Equal("First mail", l_objParser.ParseMessage().Subject);
                MimeMessage l_objMessage = l_objParser.ParseMessage();
                Assert.Equal("Second mail", l_objMessage.Subject);
                Assert.Equal("notes.txt", ((MimePart)l_objMessage.Attachments.Single()).FileName);
                Assert.StartsWith(">From here on", l_objMessage.TextBody);
                // Exactly two messages: the escaped line did not split the second mail.
                Assert.True(l_objParser.IsEndOfStream);
            }
        }

        [Fact]
        public void WabExportStoresBothContactsInventingTheMissingAddress()
        {
            string l_strDir = NewDir();
            IWriter l_objWriter = Writer(WAB, l_strDir);
            Assert.True(l_objWriter.AddFolder(Inbox()));
            Assert.True(l_objWriter.AddItem(Inbox(), Params(Contact("Ann", "Lee", "ann@example.com"), l_strDir, "a")));
            // A contact with no address still gets an entry, under "UnknownE-mail1".
            Assert.True(l_objWriter.AddItem(Inbox(), Params(Contact("Bob", "Ray", null), l_strDir, "b")));

            List<Dictionary<string, string>> l_objEntries = WabEntries(l_strDir);
            Assert.Equal(new[] { "ann@example.com", "UnknownE-mail1" }, l_objEntries.Select(e => e["Email1Address"]));
            Assert.Equal("Ray", l_objEntries[1]["Surname"]);
        }

        [Fact]
        public void WabExportNumbersADuplicateAddress()
        {
            string l_strDir = NewDir();
            IWriter l_objWriter = Writer(WAB, l_strDir);
            l_objWriter.AddFolder(Inbox());
            l_objWriter.AddItem(Inbox(), Params(Contact("Ann", "Lee", "ann@example.com"), l_strDir, "a"));
            l_objWriter.AddItem(Inbox(), Params(Contact("Ann", "Smith", "ann@example.com"), l_strDir, "b"));

            Assert.Equal(new[] { "ann@example.com", "ann@example.com(1)" }, WabEntries(l_strDir).Select(e => e["Email1Address"]));
        }
    }
}

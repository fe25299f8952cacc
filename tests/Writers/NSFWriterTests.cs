/*
 * Tests the Notes database writer end to end through its factory, reading each written database
 * back as XML to check what was stored. Every test first registers a Notes version and places an
 * interop assembly where the writer looks for it, then adds a folder before adding items to it.
 * The checks show how items are split across files. Mail, appointments and tasks go into the named
 * file. Contacts go into a "_Names" file and journal entries into a "_Journal" file. A size limit
 * moves later items into a numbered file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;
using TORTEZA.NSFWriter;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace MailExaminer.Tests.Writers
{
    public class NSFWriterTests
    {
        /// <summary>
        /// What a Notes install gives the program: the registry key of the Notes version and the
        /// interop assembly in the folder that version names (here the Domino stand-in).
        /// </summary>
        private static IWriter CreateWriter(string p_strNsfPath, long p_lngSizeLimit)
        {
            // The default value of CurVer names the installed version. It is written under
            // HKEY_CLASSES_ROOT, so the test process must be able to create keys there.
            Registry.ClassesRoot.CreateSubKey(@"Lotus.NotesSession\CurVer").SetValue("", "Lotus.NotesSession.8.5");
            string l_strFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assembly", "Default");
            Directory.CreateDirectory(l_strFolder);
            // Overwrite is true so that a second call in the same run does not fail on the copy
            // already present.
            File.Copy(typeof(Domino.NotesSessionClass).Assembly.Location, Path.Combine(l_strFolder, "Interop.Domino.dll"), true);
            return new NSFWriterFactory().CreateInstance(new CreateWriterParams { p_strPath = p_strNsfPath, objMode = Mode.Mail, SizeLimit = p_lngSizeLimit });
        }

        private static Folder NewFolder(string p_strPath)
        {
            // The display name drops the backslashes, so "\Inbox" becomes "Inbox", while
            // m_folderPath keeps the raw path.
            return new Folder(new FolderID("reader", "box", "1"), "box", "", p_strPath.Trim('\\')) { m_folderPath = p_strPath };
        }

        /// <summary>Subjects of the documents stored in a database, with the folders each was put in.</summary>
        private static List<string> ReadBack(string p_strPath)
        {
            // Each doc element becomes "Subject@folders", and its "in" elements are joined by
            // commas after leading slashes are stripped. A doc with Subject "Mail one" in "\Inbox"
            // gives "Mail one@Inbox". A doc with no Subject item gives a string starting with "@",
            // because a null subject concatenates as empty.
            return XDocument.Load(p_strPath).Root.Elements("doc").Select(d =>
                d.Elements("item").Where(i => (string)i.Attribute("name") == "Subject").Select(i => i.Value).FirstOrDefault() + "@" +
                string.Join(",", d.Elements("in").Select(f => f.Value.TrimStart('/', '\\')))).ToList();
        }

        [Fact]
        public void ExportsEveryKindThroughTheFactory()
        {
            string l_strDir = WriterItems.NewDir();
            IWriter l_objWriter = CreateWriter(Path.Combine(l_strDir, "box.nsf"), 0);
            List<ItemInfo> l_objDone = new List<ItemInfo>();
            // Successful exports are collected across all output files, so the last assertion can
            // check every kind in one place.
            l_objWriter.OnExportSuccess += l_objDone.Add;
            Folder l_objFolder = NewFolder(@"\Inbox");

            Assert.True(l_objWriter.AddFolder(l_objFolder));
            foreach (GenericMessageItem l_objItem in new GenericMessageItem[] {
                WriterItems.NewMail("Mail one", "Hello body", l_strDir),
                new AppointmentItem { m_objIPMClassType = IPMClassType.Calendar, Subject = "Meeting", Start = DateTime.Today, End = DateTime.Today.AddHours(1),
                    RecurrenceObject = new Recurrence { RecurrencePattern = RecType.RecMonthly, MonthlyRecurrence = new Recurrence.Pattern { RecSubType = RecSubType.RepeatDayOfMonthPattern, DayOfMonth = 15, Interval = 1 } } },
                new ContactItem { m_objIPMClassType = IPMClassType.Contact, Subject = "Ann Smith", FirstName = "Ann", LastName = "Smith" },
                new TaskItem { m_objIPMClassType = IPMClassType.Task, Subject = "Do it", Body = "task body" },
                new JournalItem { m_objIPMClassType = IPMClassType.Journal, Subject = "Call log", Body = "called" } })
            {
                l_objWriter.AddItem(l_objFolder, new CreateParams { objGenericMsgItem = l_objItem });
            }

            // Only mail, appointment and task land in the main file, in the order they were added.
            // The contact and the journal entry are checked in their own files below.
            Assert.Equal(new[] { "Mail one@Inbox", "Meeting@Inbox", "Do it@Inbox" }, ReadBack(Path.Combine(l_strDir, "box.nsf")));
            // A meeting on the same day of each month repeats by date (MD), not by weekday position (MP).
            Assert.Equal("MD", XDocument.Load(Path.Combine(l_strDir, "box.nsf")).Descendants("item").First(i => (string)i.Attribute("name") == "RepeatUnit").Value);
            // The contact is checked by its FirstName item rather than through ReadBack, which
            // only reports subjects.
            Assert.Equal("Ann", XDocument.Load(Path.Combine(l_strDir, "box_Names.nsf")).Descendants("item").First(i => (string)i.Attribute("name") == "FirstName").Value);
            Assert.Equal(new[] { "Call log@Inbox" }, ReadBack(Path.Combine(l_strDir, "box_Journal.nsf")));
            // Subjects are sorted before comparing, so the order in which success events fire does
            // not matter.
            Assert.Equal(new[] { "Ann Smith", "Call log", "Do it", "Mail one" }, l_objDone.Select(i => i.Subject).OrderBy(s => s));
        }

        [Fact]
        public void ALaterExportAddsItsJournalEntriesToTheJournalFile()
        {
            string l_strDir = WriterItems.NewDir();
            Folder l_objFolder = NewFolder(@"\Journal");
            foreach (string l_strSubject in new[] { "first", "second" })
            {
                // A new writer is created on each pass over the same path. The second pass
                // therefore meets an existing journal file and must add to it, keeping "first"
                // ahead of "second".
                IWriter l_objWriter = CreateWriter(Path.Combine(l_strDir, "box.nsf"), 0);
                l_objWriter.AddFolder(l_objFolder);
                l_objWriter.AddItem(l_objFolder, new CreateParams { objGenericMsgItem = new JournalItem { m_objIPMClassType = IPMClassType.Journal, Subject = l_strSubject, Body = "called" } });
            }

            Assert.Equal(new[] { "first@Journal", "second@Journal" }, ReadBack(Path.Combine(l_strDir, "box_Journal.nsf")));
        }

        [Fact]
        public void FullFileRollsOverToNumberedFile()
        {
            string l_strDir = WriterItems.NewDir();
            // Each task body is 5000 characters, more than the 4000 limit. The first task still
            // goes into the empty big.nsf, and the second moves on to big(1).nsf.
            IWriter l_objWriter = CreateWriter(Path.Combine(l_strDir, "big.nsf"), 4000);
            Folder l_objFolder = NewFolder(@"\Tasks");

            l_objWriter.AddFolder(l_objFolder);
            foreach (string l_strSubject in new[] { "first", "second" })
            {
                l_objWriter.AddItem(l_objFolder, new CreateParams { objGenericMsgItem = new TaskItem { m_objIPMClassType = IPMClassType.Task, Subject = l_strSubject, Body = new string('x', 5000) } });
            }

            Assert.Equal(new[] { "first@Tasks" }, ReadBack(Path.Combine(l_strDir, "big.nsf")));
            Assert.Equal(new[] { "second@Tasks" }, ReadBack(Path.Combine(l_strDir, "big(1).nsf")));
        }
    }
}

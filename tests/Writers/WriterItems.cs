using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Configuration;
using System.Reflection;
using System.Linq;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace MailExaminer.Tests.Writers
{
    /// <summary>
    /// Shared builders of the writer tests: items, a folder, and writers made through their factories.
    /// </summary>
    internal static class WriterItems
    {
        /// <summary>
        /// The list is static, so one DeleteDirs call removes the directories made by any test
        /// class.
        /// </summary>
        private static readonly List<string> m_objDirs = new List<string>();

        internal static string NewDir()
        {
            string l_strDir = Path.Combine(Path.GetTempPath(), "writers-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(l_strDir);
            m_objDirs.Add(l_strDir);
            return l_strDir;
        }

        internal static void DeleteDirs()
        {
            // Deletes recursively. A directory that is already gone, or a file still open, throws
            // here, and then the list is not cleared.
            m_objDirs.ForEach(d => Directory.Delete(d, true));
            m_objDirs.Clear();
        }

        /// <summary>
        /// A writer as the start makes it; factories internal to their assembly are found by name.
        /// </summary>
        internal static IWriter Writer(string p_strFactory, string p_strDir)
        {
            // With throwOnError true, an unknown type or assembly fails here with its name instead
            // of as a null later.
            return Writer((IWriterFactory)Activator.CreateInstance(Type.GetType(p_strFactory, true)), p_strDir);
        }

        internal static IWriter Writer(IWriterFactory p_objFactory, string p_strDir)
        {
            IWriter l_objWriter = p_objFactory.CreateInstance(new CreateWriterParams { p_strPath = p_strDir });
            l_objWriter.DiskFullContinue = true;
            return l_objWriter;
        }

        internal static Folder Inbox()
        {
            return new Folder(new FolderID("R", "M", "F"), "Mailbox", null, "Inbox") { m_folderPath = @"\Inbox" };
        }

        internal static CreateParams Params(GenericMessageItem p_objItem, string p_strDir, string p_strName)
        {
            return new CreateParams { objGenericMsgItem = p_objItem, DestinationFolderPath = p_strDir, DestinationFileNameWithoutExtension = p_strName, TempStorageFolderPath = Path.GetTempPath() };
        }

        internal static Mail Mail(string p_strSubject, params Attachment[] p_objAttachments)
        {
            // The subject is also the last part of the ID, so two mails with one subject share an
            // ID. TxtExportWritesEveryItemKind expects Importance 2 to print as "High".
            return new Mail { m_objMail_ID = new MailID("R", "M", "F", p_strSubject), Subject = p_strSubject, SenderName = "Ann Lee", SenderEmailAddress = "ann@example.com", To = "bob@example.com", SentOn = new DateTime(2020, 1, 2, 3, 4, 5), Importance = 2, Body = "Body of " + p_strSubject, Attachments = new ArrayList(p_objAttachments) };
        }

        internal static ContactItem Contact(string p_strFirst, string p_strLast, string p_strEmail)
        {
            // FileAs holds a comma ("Lee, Ann"), so CSV writers must quote it; Columns relies on
            // that.
            return new ContactItem { Contact_ID = new ContactID("R", "M", "F", p_strFirst), Subject = p_strFirst + " " + p_strLast, FirstName = p_strFirst, LastName = p_strLast, FileAs = p_strLast + ", " + p_strFirst, Email1Address = p_strEmail };
        }

        /// <summary>
        /// Two mails, a contact, an appointment, a task, a note and a journal entry.
        /// </summary>
        internal static GenericMessageItem[] EveryKind()
        {
            return new GenericMessageItem[]
            {
                Mail("First mail"), Mail("Second mail"), Contact("Ann", "Lee", "ann@example.com"),
                new AppointmentItem { Appointment_ID = new AppointmentID("R", "M", "F", "A"), Subject = "Review", Location = "Room 1", Start = new DateTime(2020, 1, 3, 9, 0, 0), End = new DateTime(2020, 1, 3, 10, 0, 0), Body = "Agenda" },
                new TaskItem { Task_ID = new TaskID("R", "M", "F", "T"), Subject = "File report", DueDate = new DateTime(2020, 1, 4), Body = "Quarterly" },
                new NoteItem { Note_ID = new NoteID("R", "M", "F", "N"), Subject = "Reminder", Body = "Buy milk" },
                new JournalItem { Journal_ID = new JournalID("R", "M", "F", "J"), Subject = "Call with Bob", Type = "Phone call", Body = "Talked" },
            };
        }

        /// <summary>
        /// Number of CSV columns in a line, counting commas outside quotes.
        /// </summary>
        internal static int Columns(string p_strLine)
        {
            // A comma counts only when an even number of quotes comes before it. Example:
            // a,"b,c",d has commas at 1, 4 and 7 with 0, 1 and 2 quotes before them, so 2 count
            // and the result is 3. An empty line gives 1.
            return p_strLine.Where((c, i) => c == ',' && p_strLine.Take(i).Count(q => q == '"') % 2 == 0).Count() + 1;
        }

        /// <summary>
        /// The entries of the single address book in the folder (the WABLib stand-in's format).
        /// </summary>
        internal static List<Dictionary<string, string>> WabEntries(string p_strDir)
        {
            // Single() throws unless exactly one .wab file exists. Skip(1) drops the header line.
            // Each field splits at its first '=', so values may contain '='. A field with no '=',
            // or a repeated name in one line, throws.
            return File.ReadAllLines(Directory.GetFiles(p_strDir, "*.wab").Single()).Skip(1)
                .Select(l => l.Split('\t').ToDictionary(f => f.Substring(0, f.IndexOf('=')), f => f.Substring(f.IndexOf('=') + 1))).ToList();
        }

        /// <summary>A mail as the reader hands it on: its fields and its EML file.</summary>
        internal static Mail NewMail(string p_strSubject, string p_strBody, string p_strDir, params Attachment[] p_arrAttachments)
        {
            // A GUID file name keeps several mails written into one folder from overwriting each
            // other. Header lines end in CRLF, and an empty line separates them from the body.
            string l_strEml = Path.Combine(p_strDir, Guid.NewGuid().ToString("N") + ".eml");
            File.WriteAllText(l_strEml, "From: Ann <ann@example.com>\r\nTo: bob@example.com\r\nSubject: " + p_strSubject +
                "\r\nDate: Mon, 7 Dec 2026 10:00:00 +0000\r\nContent-Type: text/plain\r\n\r\n" + p_strBody + "\r\n");
            return new Mail
            {
                m_objIPMClassType = IPMClassType.Email, Subject = p_strSubject, Body = p_strBody, SenderName = "Ann",
                SenderEmailAddress = "ann@example.com", To = "bob@example.com", m_strEMLFilePath = l_strEml,
                m_objMail_ID = new MailID("reader", "box", "1", Guid.NewGuid().ToString("N")), Attachments = new ArrayList(p_arrAttachments)
            };
        }

        /// <summary>Sets an appSettings value in this process's configuration file, as the start's would hold it.</summary>
        internal static void SetAppSetting(string p_strKey, string p_strValue)
        {
            // Opens the configuration file this AppDomain was started with, the same one
            // ConfigurationManager reads.
            Configuration l_objConfig = ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile }, ConfigurationUserLevel.None);
            // Removing first makes the new value replace any earlier one instead of being added
            // beside it.
            l_objConfig.AppSettings.Settings.Remove(p_strKey);
            l_objConfig.AppSettings.Settings.Add(p_strKey, p_strValue);
            l_objConfig.Save();
            // Without this refresh, the next AppSettings read would still return the cached value.
            ConfigurationManager.RefreshSection("appSettings");
            // Mono's RefreshSection does nothing: its cached configuration is dropped instead.
            object l_objSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
            // Both lookups are null-conditional, so where those fields don't exist this step does
            // nothing.
            l_objSystem?.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(l_objSystem, null);
        }
    }
}

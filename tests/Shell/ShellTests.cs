using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid;
using GalneVan.Widgets.BriroNex;
using MailExaminer.Tests.Reader;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using Xunit;
using static MailExaminer.Tests.UI.UiHelper;
using static MailExaminer.Tests.Writers.WriterItems;

namespace MailExaminer.Tests.Shell
{
    public class ShellTests : IDisposable
    {
        private readonly MainUserControl m_objShell = new MainUserControl();

        /// <summary>
        /// The form exists only if Host gave the shell one; DeleteDirs removes the folders NewDir
        /// made.
        /// </summary>
        public void Dispose()
        {
            m_objShell.FindForm()?.Dispose();
            DeleteDirs();
        }

        /// <summary>
        /// Depth first, each node before its children, so the order matches the tree top to bottom.
        /// ElementAt(1) and Last() depend on this.
        /// </summary>
        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection p_objNodes)
        {
            return p_objNodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(AllNodes(n.Nodes)));
        }

        /// <summary>
        /// A reader over given folders and items. The PST reader stops before its folders (their table's column
        /// names are hidden strings), so the folder and item paths of the shell are driven through this one.
        /// </summary>
        private class ListReader : IReader2
        {
            /// <summary>
            /// Each folder maps to the items GetFolderItems raises for it. The test expects folders
            /// reported in the order they were added.
            /// </summary>
            internal readonly Dictionary<Folder, GenericMessageItem[]> m_objFolders = new Dictionary<Folder, GenericMessageItem[]>();
            public event AttachmentFound eGetAttachment;
            public event FolderFound eGetFolder;
            public event MailFound eGetMail;
            public event MailboxFound eGetMailbox;
            public event UpdatePercentage eGetPercentage;
            public event FolderItemsCompletion eFolderItemsCompletion;
            public event CalendarFound eventCalendarFound;
            public event ContactFound eventContactFound;
            public event TaskFound eventTaskFound;
            public event NoteFound eventNoteFound;
            public event JournalFound eventJournalFound;
            public event DistributionListFound eventDistListFound;
            public string m_strDestFolderPath { get; set; }
            public Guid m_ReaderGuid { get; set; }
            public bool Scan(ScanParams p_objScanParams) => true;
            /// <summary>
            /// Raises one mailbox with fixed ids synchronously, before returning the count.
            /// </summary>
            public uint GetAllMailBoxes() { eGetMailbox(new Mailbox(new MailboxID("R", "M"), "Box")); return 1; }
            public uint GetAllFolders(MailboxID p_objMailBoxId) { foreach (Folder l_objFolder in m_objFolders.Keys) eGetFolder(l_objFolder); return 2; }
            public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderId)
            {
                // A folder may hold only mails and contacts: anything not a Mail is cast to
                // ContactItem. First throws if no folder has the id.
                foreach (GenericMessageItem l_objItem in m_objFolders.First(f => f.Key.m_objFolderID == p_objFolderId).Value)
                    if (l_objItem is Mail) eGetMail(l_objItem); else eventContactFound((ContactItem)l_objItem);
                return 0;
            }
            /// <summary>
            /// Single throws if no mail, or more than one, has the id.
            /// </summary>
            public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId) => m_objFolders.Values.SelectMany(i => i).OfType<Mail>().Single(m => m.m_objMail_ID == p_objMailId);
            public Guid GetReaderGuid() => m_ReaderGuid;
            /// <summary>
            /// The members from here on are not reached by these tests, and each throws if called.
            /// </summary>
            public string GetReaderSubType() => throw new NotImplementedException();
            public uint GetFolderItems(FolderID p_objFolderId) => throw new NotImplementedException();
            public uint GetMailList(MailID[] p_objMailIDs) => throw new NotImplementedException();
            public Mail GetMail(MailID p_objMailID) => throw new NotImplementedException();
            public Attachment GetAttachment(AttachmentID p_objAttachmentID) => throw new NotImplementedException();
            public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds) => throw new NotImplementedException();
            public bool Serialize(string p_strSerialiseFilePath) => throw new NotImplementedException();
            public bool DeSerialize(string p_strDeSerialiseFilePath) => throw new NotImplementedException();
            public bool StopProcess() => throw new NotImplementedException();
            public void Reset() => throw new NotImplementedException();
            public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs) => throw new NotImplementedException();
            public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objDistListIDs) => throw new NotImplementedException();
            public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs) => throw new NotImplementedException();
            public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs) => throw new NotImplementedException();
            public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs) => throw new NotImplementedException();
            public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs) => throw new NotImplementedException();
            public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId) => throw new NotImplementedException();
            public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID) => throw new NotImplementedException();
            public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID) => throw new NotImplementedException();
            public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID) => throw new NotImplementedException();
            public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID) => throw new NotImplementedException();
            public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistListID) => throw new NotImplementedException();
            public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID) => throw new NotImplementedException();
        }

        [Fact]
        public void ShellShowsTheMailboxOfEnronFromAReaderMadeBehindTheCheck()
        {
            string l_strPath = PstReaderTests.TestFile("enron.pst");
            m_objShell.LoadMailbox(PstReaderTests.BehindLicence<PrinoVex.Recovery.Email.PSTReader64Bit>(l_strPath));

            // The root node is named by the path's string hash code. That value is only stable
            // within one process, which is why it is computed here rather than written out.
            Assert.Equal(l_strPath.GetHashCode().ToString(), m_objShell.Controls.OfType<TreeView>().Single().Nodes.Cast<TreeNode>().Single().Text);
        }

        [Fact]
        public void SelectingAFolderShowsItsItemsInTheViewOfItsTypeAndAClickedMailInThePreview()
        {
            ListReader l_objReader = new ListReader();
            l_objReader.m_objFolders[Inbox()] = new GenericMessageItem[] { Mail("First mail"), Mail("Second mail") };
            // The Contact folder type decides which view the shell shows for this folder.
            l_objReader.m_objFolders[new Folder(new FolderID("R", "M", "C"), "Box", "M", "Contacts") { m_FolderType = FolderType.Contact }] = new GenericMessageItem[] { Contact("Ann", "Lee", "ann@example.com") };
            Host(m_objShell);
            m_objShell.LoadMailbox(l_objReader);
            TreeView l_objTree = m_objShell.Controls.OfType<TreeView>().Single();
            Control l_objCenter = m_objShell.Controls.Find("CenterPanel", true).Single();
            // The mailbox node first, then its folders in the order the reader raised them.
            Assert.Equal(new[] { "Box", "Inbox", "Contacts" }, AllNodes(l_objTree.Nodes).Select(n => n.Text));

            // The Contacts folder is selected first, then the Inbox, so the center panel must swap
            // its single view each time.
            l_objTree.SelectedNode = AllNodes(l_objTree.Nodes).Last();
            Assert.IsType<ContactsViewUserControl>(l_objCenter.Controls.Cast<Control>().Single());
            l_objTree.SelectedNode = AllNodes(l_objTree.Nodes).ElementAt(1);
            Assert.IsType<MailsViewUserControl>(l_objCenter.Controls.Cast<Control>().Single());
            SuperGridControl l_objGrid = GridOf(l_objCenter);
            // The rows are virtual, so the two mails show as the virtual row count.
            Assert.Equal(2, l_objGrid.PrimaryGrid.VirtualRowCount);

            // Row index 1 is "Second mail"; the click must reach the preview's subject label.
            Click(l_objGrid, "Subject", 1);
            Assert.Equal("Second mail", Find<Label>(m_objShell, "lblSUBJECT").Text);
        }

        [Fact]
        public void ExportReportsTheItemsAWriterRefuses()
        {
            string l_strDir = NewDir();
            // The contact is exported and the mail is refused. The summary gives the counts first,
            // then names the refused item by its subject.
            string l_strSummary = m_objShell.ExportItems("GoogleCSV", l_strDir, new GenericMessageItem[] { Contact("Ann", "Lee", "ann@example.com"), Mail("Not a contact") }, Inbox());

            Assert.StartsWith("1 exported, 1 failed", l_strSummary);
            Assert.Contains("Not a contact", l_strSummary);
        }
    }
}

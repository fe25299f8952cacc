using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid;
using GalneVan.Tools.AlvaVan;
using GalneVan.Widgets.BriroNex.ViewUserControls;
using Microsoft.Exchange.WebServices.Data;
using PreviewHandlers;
using PreviewHandlers.Interfaces;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using CreateParams = TORTEZA.Writer.CreateParams;
using Folder = TORTEZA.SysMessagingItems.Folder;

namespace GalneVan.Widgets.BriroNex
{
    /// <summary>
    /// The shell: File > Open hands a reader to LoadMailbox, which fills the folder tree. A folder's items go
    /// into the view its type picks, docked in the panel its NavigationInfoAttribute names; a selected item
    /// goes to the preview; a right-click in a view exports the checked items (or the whole folder).
    /// </summary>
    public partial class MainUserControl : UserControl
    {
        // The factory of each exportType, by name (several are internal to their assembly); Office 365 has none.
        private static readonly string[] m_arrWriterFactories = { "TxtWriter.TxtWriterFactory, TxtWriter",
            "TORTEZA.GoogleCSV.GoogleCSVWriterFactory, TORTEZA.GoogleCSV", "TORTEZA.YahooCSVWriter.YahooCSVWriterFactory, TORTEZA.YahooCSVWriter",
            "TORTEZA.MboxWriter.MboxWriterFactory, TORTEZA.MboxWriter", "TORTEZA.WabWriter.WabWriterFactory, TORTEZA.WabWriter",
            "TORTEZA.NSFWriter.NSFWriterFactory, TORTEZA.NSFWriter", "PrinterWriter.PrinterWriterFactory, PrinterWriter", null };

        private readonly TreeView m_objTree = new TreeView { Dock = DockStyle.Left, Width = 250, HideSelection = false };
        private readonly MainPreviewControl m_objPreview = new MainPreviewControl { Dock = DockStyle.Bottom, Height = 300 };
        private readonly Dictionary<SelectedPanelForTreeView, Control> m_objViews = new Dictionary<SelectedPanelForTreeView, Control>();
        private readonly Dictionary<string, Folder> m_objFolders = new Dictionary<string, Folder>();
        private readonly List<Mailbox> m_objMailboxes = new List<Mailbox>();
        private IReader2 m_objReader;
        private GetParams m_objGetParams;
        private DataTable m_dtItems;
        private Folder m_objCurrentFolder;

        public MainUserControl()
        {
            MenuStrip l_objMenu = new MenuStrip();
            ToolStripMenuItem l_objFile = new ToolStripMenuItem("File");
            l_objFile.DropDownItems.Add("Open...", null, (s, e) => OpenFile());
            l_objMenu.Items.Add(l_objFile);
            Controls.Add(new Panel { Name = "CenterPanel", Dock = DockStyle.Fill });
            Controls.Add(new Splitter { Dock = DockStyle.Bottom });
            Controls.Add(m_objPreview);
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(m_objTree);
            Controls.Add(l_objMenu);
            m_objTree.AfterSelect += (s, e) =>
            {
                try
                {
                    ShowFolder(e.Node.Tag as Folder);
                }
                catch (Exception ex)
                {
                    LogError("MainUserControl", "ShowFolder", ex);
                }
            };
        }

        private void OpenFile()
        {
            using (OpenFileDialog l_objDialog = new OpenFileDialog { Filter = "Outlook data files (*.pst;*.ost)|*.pst;*.ost" })
            {
                if (l_objDialog.ShowDialog(this) != DialogResult.OK) return;
                string l_strDest = Path.Combine(Path.GetTempPath(), "MailExaminer", Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(l_strDest);
                // The factory finds the file's format (no file type given) and passes the key to the reader it picks.
                IReader l_objReader = new PrinoVex.Recovery.Email.OSTReaderFactory().CreateInstance(new CreateParam { m_strSourcePath = l_objDialog.FileName, m_strDestinationPath = l_strDest },
                    ConfigurationManager.AppSettings["ReaderKey"]);
                if (l_objReader == null)
                    MessageBox.Show(this, "No reader was made for " + l_objDialog.FileName + ": the licence key in the settings (ReaderKey) was refused.", "MailExaminer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    LoadMailbox(l_objReader);
            }
        }

        /// <summary>Scans the reader's source and shows its mailboxes and folders in the tree.</summary>
        public void LoadMailbox(IReader p_objReader)
        {
            m_objReader = (IReader2)p_objReader;
            m_objGetParams = new GetParams { m_List_decryptoinParams = new ArrayList() };
            // Per method, a key file (and its password) in the settings Decrypt.<method>.KeyFile / .Password.
            foreach (string l_strMethod in Enum.GetNames(typeof(EncryptionMethods)))
            {
                string l_strKeyFile = ConfigurationManager.AppSettings["Decrypt." + l_strMethod + ".KeyFile"];
                if (!string.IsNullOrEmpty(l_strKeyFile))
                    m_objGetParams.m_List_decryptoinParams.Add(new decryptionParams { _enum_encryptoinmethod = (EncryptionMethods)Enum.Parse(typeof(EncryptionMethods), l_strMethod),
                        _string_KeyFilePath = l_strKeyFile, _string_Password = ConfigurationManager.AppSettings["Decrypt." + l_strMethod + ".Password"] });
            }
            m_objMailboxes.Clear();
            m_objFolders.Clear();
            m_objReader.eGetMailbox += p => { if (!m_objMailboxes.Any(m => m.m_objMailboxID.m_strMailboxID == p.m_objMailboxID.m_strMailboxID)) m_objMailboxes.Add(p); };
            m_objReader.eGetFolder += p => m_objFolders[p.m_objFolderID.m_strFolderID] = p;
            m_objReader.eGetMail += p => AddRow(p as Mail, (p as Mail)?.m_objMail_ID);
            m_objReader.eventContactFound += p => AddRow(p, p.Contact_ID);
            m_objReader.eventCalendarFound += p => AddRow(p, p.Appointment_ID);
            m_objReader.eventTaskFound += p => AddRow(p, p.Task_ID);
            m_objReader.eventNoteFound += p => AddRow(p, p.Note_ID);
            m_objReader.eventJournalFound += p => AddRow(p, p.Journal_ID);
            m_objReader.eventDistListFound += p => AddRow(p, p.DistList_ID);
            if (!m_objReader.Scan(new ScanParams { m_objGetParams = m_objGetParams, m_objScanType = ScanType.Quick }))
                LogInfo("MainUserControl", "LoadMailbox", "the scan of the source failed");
            m_objReader.GetAllMailBoxes();
            m_objTree.Nodes.Clear();
            Dictionary<string, TreeNode> l_objNodes = new Dictionary<string, TreeNode>();
            foreach (Mailbox l_objMailbox in m_objMailboxes.ToList())
            {
                m_objReader.GetAllFolders(l_objMailbox.m_objMailboxID);
                l_objNodes[l_objMailbox.m_objMailboxID.m_strMailboxID] = m_objTree.Nodes.Add(l_objMailbox.m_strMailboxName ?? l_objMailbox.m_objMailboxID.m_strMailboxID);
            }
            foreach (Folder l_objFolder in m_objFolders.Values)
                l_objNodes[l_objFolder.m_objFolderID.m_strFolderID] = new TreeNode(l_objFolder.name) { Tag = l_objFolder };
            foreach (Folder l_objFolder in m_objFolders.Values)
            {
                TreeNode l_objParent;
                if (!l_objNodes.TryGetValue(l_objFolder.m_strParentFolderID ?? "", out l_objParent) || l_objParent == l_objNodes[l_objFolder.m_objFolderID.m_strFolderID])
                    l_objNodes.TryGetValue(l_objFolder.m_objFolderID.m_objMailboxId?.m_strMailboxID ?? "", out l_objParent);
                (l_objParent?.Nodes ?? m_objTree.Nodes).Add(l_objNodes[l_objFolder.m_objFolderID.m_strFolderID]);
            }
            m_objTree.ExpandAll();
        }

        /// <summary>Lists the folder's items in the view that its type picks.</summary>
        private void ShowFolder(Folder p_objFolder)
        {
            if (p_objFolder == null || m_objReader == null) return;
            m_objCurrentFolder = p_objFolder;
            m_dtItems = new DataTable();
            m_dtItems.Columns.Add("Select All", typeof(bool));
            m_dtItems.Columns.Add("Icon", typeof(byte[]));
            m_dtItems.Columns.Add("Image", typeof(byte[]));
            m_dtItems.Columns.Add("Subject", typeof(string));
            m_dtItems.Columns.Add("From", typeof(string));
            m_dtItems.Columns.Add("Date", typeof(DateTime));
            m_dtItems.Columns.Add("Mail Id", typeof(string)).ExtendedProperties["Hidden"] = true;
            m_dtItems.Columns.Add("Tag", typeof(object)).ExtendedProperties["Hidden"] = true;
            DataTable l_dtItems = m_dtItems;
            m_objReader.GetFolderItems(m_objGetParams, p_objFolder.m_objFolderID);
            m_dtItems = null;

            SelectedPanelForTreeView l_enumPanel = SelectedPanelForTreeView.Mail;
            object l_objFirst = l_dtItems.Rows.Count > 0 ? l_dtItems.Rows[0]["Tag"] : null;
            switch (p_objFolder.m_FolderType)
            {
                case FolderType.Contact: l_enumPanel = SelectedPanelForTreeView.Contact; break;
                case FolderType.Task: l_enumPanel = SelectedPanelForTreeView.Task; break;
                case FolderType.Journal: l_enumPanel = SelectedPanelForTreeView.Journal; break;
                default:
                    // Calendar and note folders come as mail folders: their items tell them apart.
                    if (l_objFirst is AppointmentID) l_enumPanel = SelectedPanelForTreeView.Calander;
                    else if (l_objFirst is NoteID) l_enumPanel = SelectedPanelForTreeView.Note;
                    break;
            }
            if (l_enumPanel == SelectedPanelForTreeView.Calander) l_dtItems.Columns["Mail Id"].ColumnName = "Calender Id";
            Control l_objView;
            if (!m_objViews.TryGetValue(l_enumPanel, out l_objView))
            {
                m_objViews[l_enumPanel] = l_objView = NewView(l_enumPanel, l_dtItems.Clone());
                foreach (System.Reflection.EventInfo l_objEvent in l_objView.GetType().GetEvents())
                {
                    if (l_objEvent.Name.StartsWith("eGet"))
                        l_objEvent.AddEventHandler(l_objView, Delegate.CreateDelegate(l_objEvent.EventHandlerType, this, new Action<object>(OnItemSelected).Method));
                    else if (l_objEvent.Name == "evt_RightClick")
                        l_objEvent.AddEventHandler(l_objView, Delegate.CreateDelegate(l_objEvent.EventHandlerType, this, new Action<object, int, int, bool>(OnRightClick).Method));
                }
            }
            NavigationInfoAttribute l_objNavigation = (NavigationInfoAttribute)Attribute.GetCustomAttribute(l_objView.GetType(), typeof(NavigationInfoAttribute));
            Control l_objPanel = Controls.Find(l_objNavigation?.ParentContainer ?? "CenterPanel", true)[0];
            l_objPanel.Controls.Clear();
            l_objView.Dock = DockStyle.Fill;
            l_objPanel.Controls.Add(l_objView);
            dynamic l_objShown = l_objView;
            l_objShown.AssignDataTable(l_dtItems);
            l_objShown.HeaderCheckDisable = false;
            l_objShown.UpdateCurrentFolderName(p_objFolder.name);
        }

        private static Control NewView(SelectedPanelForTreeView p_enumPanel, DataTable p_dtSchema)
        {
            switch (p_enumPanel)
            {
                case SelectedPanelForTreeView.Contact: return new ContactsViewUserControl(p_dtSchema);
                case SelectedPanelForTreeView.Calander: return new CalendarsViewUserControl(p_dtSchema);
                case SelectedPanelForTreeView.Task: return new TasksViewUserControl(p_dtSchema);
                case SelectedPanelForTreeView.Note: return new NotesViewUserControl(p_dtSchema);
                case SelectedPanelForTreeView.Journal: return new JournalsViewUserControl(p_dtSchema);
                default: return new MailsViewUserControl(p_dtSchema);
            }
        }

        private void AddRow(GenericMessageItem p_objItem, GenericItemID p_objID)
        {
            if (m_dtItems == null || p_objItem == null || p_objID == null) return;
            Mail l_objMail = p_objItem as Mail;
            string l_strFrom = l_objMail?.SenderName ?? (p_objItem as ContactItem)?.Email1Address ?? (p_objItem as AppointmentItem)?.Location;
            DateTime l_dtDate = l_objMail?.SentOn ?? (p_objItem as AppointmentItem)?.Start ?? (p_objItem as TaskItem)?.DueDate ?? p_objItem.CreationTime;
            m_dtItems.Rows.Add(false, null, null, p_objItem.Subject, l_strFrom, l_dtDate, p_objID.GetUniqueID(), p_objID);
        }

        /// <summary>The item of a view row's Tag, read again from the reader.</summary>
        private GenericMessageItem GetItem(object p_objTag)
        {
            switch (p_objTag)
            {
                case MailID l_objID: return m_objReader.GetMail(m_objGetParams, l_objID);
                case ContactID l_objID: return m_objReader.GetContact(m_objGetParams, l_objID);
                case AppointmentID l_objID: return m_objReader.GetCalendar(m_objGetParams, l_objID);
                case TaskID l_objID: return m_objReader.GetTask(m_objGetParams, l_objID);
                case NoteID l_objID: return m_objReader.GetNote(m_objGetParams, l_objID);
                case JournalID l_objID: return m_objReader.GetJournal(m_objGetParams, l_objID);
                case DistributionListID l_objID: return m_objReader.GetDistributionList(m_objGetParams, l_objID);
            }
            return null;
        }

        private void OnItemSelected(object p_objTag)
        {
            try
            {
                // The mail preview shows mails; other kinds have no preview of their own.
                Mail l_objMail = GetItem(p_objTag) as Mail;
                if (l_objMail != null)
                    m_objPreview.Preview_Object(new PreviewParam { m_Preview_object = l_objMail, m_preview_extension = ".eml" });
            }
            catch (Exception ex)
            {
                LogError("MainUserControl", "OnItemSelected", ex);
            }
        }

        private void OnRightClick(object p_objTag, int p_iRowIndex, int p_iColumnIndex, bool p_bIsExportSelected)
        {
            ContextMenuStrip l_objMenu = new ContextMenuStrip();
            foreach (string l_strType in Enum.GetNames(typeof(exportType)))
                l_objMenu.Items.Add(l_strType, null, (s, e) => ExportFromView(((ToolStripItem)s).Text));
            l_objMenu.Show(Cursor.Position);
        }

        private void ExportFromView(string p_strExportType)
        {
            SuperGridControl l_objGrid = Descendants(Controls.Find("CenterPanel", true)[0]).OfType<SuperGridControl>().FirstOrDefault();
            List<object> l_objTags = new List<object>();
            for (int i = 0; l_objGrid != null && i < l_objGrid.PrimaryGrid.VirtualRowCount; i++)
            {
                GridRow l_objRow = l_objGrid.PrimaryGrid.GetRowFromIndex(i);
                if (l_objRow.Checked) l_objTags.Add(l_objRow["Tag"].Value);
            }
            if (l_objTags.Count == 0 && l_objGrid != null)
                l_objTags.AddRange(((DataTable)l_objGrid.PrimaryGrid.DataSource).Rows.Cast<DataRow>().Select(r => r["Tag"]));
            using (FolderBrowserDialog l_objDialog = new FolderBrowserDialog())
            {
                if (l_objDialog.ShowDialog(this) != DialogResult.OK) return;
                string l_strSummary;
                try
                {
                    l_strSummary = ExportItems(p_strExportType, l_objDialog.SelectedPath, l_objTags.Select(GetItem).Where(i => i != null).ToList(), m_objCurrentFolder);
                }
                catch (Exception ex)
                {
                    // A writer that cannot start (no Notes, no printer, no Office 365 service) throws.
                    LogError("MainUserControl", "ExportFromView", ex);
                    l_strSummary = "The export failed: " + ex.Message;
                }
                MessageBox.Show(this, l_strSummary, "Export " + p_strExportType);
            }
        }

        private static IEnumerable<Control> Descendants(Control p_objParent)
        {
            return p_objParent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        /// <summary>
        /// Exports the items of a folder through the writer of an exportType name into p_strDestination (the
        /// file for NSF goes there too) and tells what the writer's events reported.
        /// </summary>
        public string ExportItems(string p_strExportType, string p_strDestination, IList p_objItems, Folder p_objFolder)
        {
            ExportArguments l_objArgs = new ExportArguments { exportItemType = (exportType)Enum.Parse(typeof(exportType), p_strExportType),
                SourceFileName = (m_objReader as PrinoVex.Recovery.Email.PSTReaderManager)?.m_strSrcFilePath ?? "MailExaminer", TempStoragePath = Path.GetTempPath() };
            IWriter l_objWriter;
            if (l_objArgs.exportItemType == exportType.OFFICE365)
            {
                Uri l_objUrl = new Uri(ConfigurationManager.AppSettings["Office365ServiceUrl"]);
                Office365EWSWriter.Office365EWSWriter l_objOffice365 = new Office365EWSWriter.Office365EWSWriter(l_objArgs.TempStoragePath);
                l_objOffice365.m_objArrParams[0].f_objExchangeService = l_objOffice365.m_objArrParams[1].f_objExchangeService = new ExchangeService { Url = l_objUrl };
                l_objWriter = l_objOffice365;
            }
            else
            {
                IWriterFactory l_objFactory = (IWriterFactory)Activator.CreateInstance(Type.GetType(m_arrWriterFactories[(int)l_objArgs.exportItemType], true), true);
                l_objWriter = l_objFactory.CreateInstance(new CreateWriterParams { objMode = TORTEZA.Writer.SysWriterCommon.Mode.Mail, p_strPath = l_objArgs.exportItemType != exportType.NSF ? p_strDestination
                    : Path.Combine(p_strDestination, Path.GetFileNameWithoutExtension(l_objArgs.SourceFileName) + ".nsf") });
            }
            int l_iExported = 0;
            List<string> l_objFailed = new List<string>();
            l_objWriter.OnExportSuccess += i => l_iExported++;
            l_objWriter.OnExportFailure += i => l_objFailed.Add(i.Subject + ": " + i.ErrorMsg);
            // Go on writing when a drive is found full (the mailbox writer has no drive and refuses the setting).
            if (!(l_objWriter is TORTEZA.Writer.IMailboxWriter.ImailBoxWriter2)) l_objWriter.DiskFullContinue = true;
            l_objWriter.AddFolder(p_objFolder);
            foreach (GenericMessageItem l_objItem in p_objItems)
            {
                CreateParams l_objParams = l_objArgs.exportItemType == exportType.PRINTER
                    ? new CreateParamsForPrinter { NumberOfCopies = 1, PrinterName = ConfigurationManager.AppSettings["PrinterName"] } : new CreateParams();
                l_objParams.objGenericMsgItem = l_objItem;
                l_objParams.DestinationFolderPath = Path.Combine(p_strDestination, (p_objFolder.m_folderPath ?? p_objFolder.name ?? "").Trim('\\'));
                l_objParams.DestinationFileNameWithoutExtension = string.IsNullOrEmpty(l_objItem.Subject) ? "Item" : l_objItem.Subject;
                l_objParams.ShortFolderPath = p_strDestination;
                l_objParams.TempStorageFolderPath = l_objArgs.TempStoragePath;
                l_objParams.pdfPageDetails = new PDFSettings();
                int l_iFailed = l_objFailed.Count;
                if (!l_objWriter.AddItem(p_objFolder, l_objParams) && l_objFailed.Count == l_iFailed)
                    l_objFailed.Add(l_objItem.Subject + ": not exported");
            }
            // The TXT writer has nothing to release (its Release throws).
            if (l_objArgs.exportItemType != exportType.TXT) l_objWriter.Release();
            return l_iExported + " exported, " + l_objFailed.Count + " failed" + string.Concat(l_objFailed.Select(f => Environment.NewLine + f));
        }
    }
}

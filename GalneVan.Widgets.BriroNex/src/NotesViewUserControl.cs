/*
 * Shows a list of notes in a virtual-mode grid, under a header with a section label and an "Export
 * Selected" button, and passes row selections and export requests to subscribers through events.
 * The constructor that takes a column table wraps the grid in a CommonMethods helper. That helper
 * adds the columns, draws the header check images, fills virtual rows and handles command keys.
 * Public methods that touch the grid first re-invoke themselves on the grid's UI thread. Clicking
 * a row or moving with the arrow keys reads the row's "Tag" cell as a GenericItemID, stores it in
 * f_MailObj and raises eGetNoteObject. The last clicked row and column indices are reused by the
 * export button. Handler exceptions are logged through MainUserControl.LogError and are not
 * rethrown.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using Enumerators = GalneVan.Tools.SysGridView2.Enumerators;
using TORTEZA.SysMessagingItems;
using DevComponents.DotNetBar.SuperGrid;
using GalneVan.Tools.SysGridView2;
using GalneVan.Tools.AlvaVan;
using GalneVan.Widgets.BriroNex.Properties;
using GalneVan.Widgets.BriroNex.ViewUserControls;

namespace GalneVan.Widgets.BriroNex
{
    /// <summary>
    /// Notes section view: a grid plus a header, with selection, right-click and export events
    /// raised to the owning view.
    /// </summary>
    public class NotesViewUserControl : MVPUserControlView
    {
        /// <summary>
        /// Passed to every LogError call, and also used as the control's Name in
        /// InitializeComponent.
        /// </summary>
        private const String CLASS_NAME = "NotesViewUserControl";
        private CheckBox m_CkBox;
        private bool CKBoxValue = false;
        private bool ProcessChkedChange = true;

        private DataTable m_DataTable = null;
        private Common m_objCommon = new Common();
        public delegate void GetNoteObject(Object p_NotesObj);
        public delegate void del_TopCkBoxChecked(bool p_Checked);
        /// <summary>
        /// Receives the clicked row's Tag value, the stored row and column indices, and whether the
        /// export button (true) or a right-click (false) raised it.
        /// </summary>
        public delegate void del_RightClick(Object p_MailId, int RowIndex, int ColumnIndex, bool m_bIsExportSelected);

        //Raised when user click on Row.
        public event GetNoteObject eGetNoteObject = null;
        public event del_TopCkBoxChecked evt_TopCkBoxChecked = null;
        public event del_RightClick evt_RightClick = null;
        /// <summary>
        /// Set false by each cell click and true by the export button, then passed through
        /// evt_RightClick so subscribers can tell which source raised it.
        /// </summary>
        private bool m_bIsExportSelected = false;
        /// <summary>
        /// Row and column of the last clicked cell, kept so the export button can report the same
        /// cell.
        /// </summary>
        int RowIndex = 0;
        int ColumnIndex = 0;

        /// <summary>
        /// Active grid row captured at the last cell click or export click; its "Tag" cell is what
        /// the events carry.
        /// </summary>
        private GridRow f_drTemp = null;
        /// <summary>
        /// Null until the column-table constructor runs; ProcessCmdKey and the HeaderCheckDisable
        /// setter dereference it.
        /// </summary>
        private CommonMethods m_objCommonMethods = null;

        private IContainer components = null;
        private TableLayoutPanel tableLayoutPanel_Main;
        private Label label_SectionName;
        private PictureBox pictureBox_SectionIcon;
        private SysDataGridView2 sysDataGridViewNotes;
        private Panel panel1;
        private Panel panel2;
        private TableLayoutPanel tableLayoutPanel_Header;
        public Button btn_Exportselected;
        private Panel pnl_header;

        /// <summary>
        /// The setter writes the local backing field and also pushes the value into the helper, so
        /// the two stay in step.
        /// </summary>
        public Boolean HeaderCheckDisable
        {
            set
            {
                m_proHeaderCheckDisable = value;
                m_objCommonMethods.HeaderCheckDisable = value;
            }
            get
            {
                return m_proHeaderCheckDisable;
            }
        }
        /// <summary>
        /// Builds the layout only; no helper or columns are created on this path.
        /// </summary>
        public NotesViewUserControl()
        {
           
            InitializeComponent();
        }
        /// <summary>
        /// Last item id sent through eGetNoteObject; CellClick compares against it to avoid raising
        /// the event again for the same note.
        /// </summary>
        object f_MailObj = null;
        public Boolean HeaderCheckboxVal = false;
        public Boolean m_proHeaderCheckDisable = false;
        /// <summary>
        /// The helper is created after InitializeComponent because it takes the grid by reference;
        /// columns are added before the header images are set.
        /// </summary>
        public NotesViewUserControl(DataTable p_ColsDataTable)
        {
            InitializeComponent();
            m_DataTable = p_ColsDataTable;
            m_objCommonMethods = new CommonMethods(ref sysDataGridViewNotes);
            this.m_DataTable = p_ColsDataTable;
            sysDataGridViewNotes.VirtualMode = true;
            sysDataGridViewNotes.GridMode = Enumerators.Mode.Notes;
            this.m_objCommonMethods.AddColumns(ref p_ColsDataTable);
            this.m_objCommonMethods.SetHeaderCheckBoxImage(false);
            this.m_objCommonMethods.SetHeaderColumnImage();
            sysDataGridViewNotes.AfterCheck += new EventHandler<GridAfterCheckEventArgs>(sysDataGridViewNotes_AfterCheck);
        }
        /// <summary>
        /// Loads a new data table into the virtual grid and resets the header checkbox state.
        /// </summary>
        public void AssignDataTable(DataTable p_DataTable)
        {
            try
            {
                // Calls from a worker thread are re-posted to the grid's thread with the same
                // table argument, then return.
                if (sysDataGridViewNotes.InvokeRequired)
                {
                    this.sysDataGridViewNotes.Invoke(new m_AssignDataTable(AssignDataTable), new object[] { p_DataTable });
                    return;
                }
                HeaderCheckboxVal = false;
                sysDataGridViewNotes.SetVirtualDataSource(p_DataTable);
                if (p_DataTable != null && m_CkBox != null)
                    m_CkBox.Enabled = true;
                // Sets the helper directly and again through the property, which writes both the
                // helper and the backing field.
                this.m_objCommonMethods.HeaderCheckDisable = true;
                HeaderCheckDisable = true;
            }
            catch (Exception _exception)
            {
                MainUserControl.LogError(CLASS_NAME, "AssignDataTable", _exception);
            }
        }
        
        /// <summary>
        /// Asks the grid to redraw from its current data, marshalled onto the UI thread like
        /// AssignDataTable.
        /// </summary>
        public void UpdateNotesViewUserCtrl()
        {
            try
            {
                if (sysDataGridViewNotes.InvokeRequired)
                {
                    this.sysDataGridViewNotes.Invoke(new m_Refresh(UpdateNotesViewUserCtrl));
                    return;
                }

                sysDataGridViewNotes.UpdateSysGridView();
            }
            catch (Exception _exception)
            {
                MainUserControl.LogError(CLASS_NAME, "Refresh", _exception);
            }
        }
        public void CheckCkBox(Boolean p_Check)
        {
            try
            {
                CKBoxValue = p_Check;
                m_CkBox.Checked = p_Check;
             
            }
            catch (Exception _exception)
            {
                MainUserControl.LogError(CLASS_NAME, "CheckCkBox", _exception);
            }
        }

        public void UpdateCurrentFolderName(String p_folderName)
        {
            try
            {
                label_SectionName.Text = p_folderName;
            }
            catch (Exception _exception)
            {
                MainUserControl.LogError(CLASS_NAME, "UpdateCurrentFolderName", _exception);
            }
        }

        /// <summary>
        /// Uses the grid's own ClearSysGridView, unlike ClearNotesViewUserCtrl, which only empties
        /// the cached rows.
        /// </summary>
        public void ClearCatchedGridValue()
        {
            try
            {
                if (this.sysDataGridViewNotes.InvokeRequired)
                {
                    this.sysDataGridViewNotes.Invoke(new m_Clear(ClearCatchedGridValue));
                    return;
                }

                this.sysDataGridViewNotes.ClearSysGridView();
                if (this.m_CkBox != null)
                    this.m_CkBox.Enabled = false;
            }
            catch (Exception _exception)
            {
                MainUserControl.LogError(CLASS_NAME, "ClearNotesViewUserCtrl", _exception);
            }
        }

        /// <summary>
        /// Hands every command key to the helper and returns its answer as the result.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return this.m_objCommonMethods.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Empties the rows of the grid's cache table but keeps the table and its columns, so a
        /// later load can reuse the schema.
        /// </summary>
        public void ClearNotesViewUserCtrl()
        {
            try
            {
                if (this.sysDataGridViewNotes.InvokeRequired)
                {
                    this.sysDataGridViewNotes.Invoke(new m_Clear(ClearNotesViewUserCtrl));
                    return;
                }

                if(this.sysDataGridViewNotes.m_dtCacheSource != null)
                    this.sysDataGridViewNotes.m_dtCacheSource.Rows.Clear();
                if (this.m_CkBox != null)
                    this.m_CkBox.Enabled = false;
            }
            catch (Exception _exception)
            {
                MainUserControl.LogError(CLASS_NAME, "ClearNotesViewUserCtrl", _exception);
            }
        }

        public void StoreCkBoxValue(Boolean p_Check)
        {
            try
            {
            }
            catch (Exception _exception)
            {
                MainUserControl.LogError(CLASS_NAME, "CheckCkBox", _exception);
            }
        }
        /// <summary>
        /// Delegate types used to re-invoke the public methods above on the grid's thread.
        /// </summary>
        private delegate void m_Clear();
        private delegate void m_Refresh();
        private delegate void m_AssignDataTable(DataTable p_Dt);



        /// <summary>
        /// Raised by the grid for each row it needs to display; the helper builds that row from the
        /// filtered source, and its result is returned to the grid.
        /// </summary>
        private bool sysDataGridViewNotes_event_LoadVirtulRow_Gridview(object sender, GridVirtualRowEventArgs e)
        {
            bool _bool_res = false;
            try
            {
                _bool_res = m_objCommonMethods.AddRowObject(ref sysDataGridViewNotes.m_dtFilteredSource, e);
            }
            catch (Exception _ex)
            {
                MainUserControl.LogError(CLASS_NAME, " sysDataGridViewNotes_event_LoadVirtulRow_Gridview", _ex);
            }
            return _bool_res;
        }

        public void HeaderCheckBox_CheckedChanged(Boolean CheckBoxVal)
        {
            m_objCommonMethods.HeaderCheckBox_CheckedChanged(CheckBoxVal);
        }

        /// <summary>
        /// The first column's Tag holds the current header check state, read as false when the Tag
        /// is null; a click there toggles it for the whole grid.
        /// </summary>
        void sysDataGridViewNotes_ColumnHeaderClick(object sender, GridColumnHeaderClickEventArgs e)
        {
            Boolean _bValue = Convert.ToBoolean(e.GridColumn.Tag);
            try
            {
                if (e.GridColumn.ColumnIndex == 0)
                    m_objCommonMethods.HeaderCheckBox_CheckedChanged(!_bValue);

            }
            catch (Exception Ex)
            {
                MainUserControl.LogError(CLASS_NAME, "sysDataGridViewNotes_ColumnHeaderClick", Ex);
            }
        }


        /// <summary>
        /// Only the up and down arrows move the active row, so only those keys report a new note.
        /// The row is read on key-up, after the move.
        /// </summary>
        private void sysDataGridViewNotes_KeyUp(object sender, KeyEventArgs e)
        {
            GridRow m_drNotesTemp = null;
            Mail m_srMailKey = null;
            try
            {
                if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
                {
                    m_drNotesTemp = (GridRow)sysDataGridViewNotes.PrimaryGrid.ActiveRow;
                    GenericItemID _genericItemId = (GenericItemID)m_drNotesTemp["Tag"].Value;
                    f_MailObj = _genericItemId;
                    eGetNoteObject(_genericItemId);
                    // Gives focus back to the grid so arrow keys keep navigating after subscribers
                    // react.
                    sysDataGridViewNotes.Focus();
                }
            }
            catch (Exception _ex)
            {
                MainUserControl.LogError(CLASS_NAME, " sysDataGridViewNotes_KeyUp", _ex);
            }
        }

        /// <summary>
        /// Copies the row's check state into its "Select All" cell so the cell value and the row
        /// checkbox agree.
        /// </summary>
        private void sysDataGridViewNotes_AfterCheck(object sender, GridAfterCheckEventArgs e)
        {
            String _strIndex = string.Empty;
            try
            {
                GridRow _GridRow = (GridRow)e.Item;

                if (_GridRow.Checked)
                {
                    _GridRow["Select All"].Value = true;
                   _GridRow.Checked = true;
                }
                else
                {
                    _GridRow["Select All"].Value = false;
                    _GridRow.Checked = false;
                }
            }
            catch (Exception _ex)
            {
                MainUserControl.LogError(CLASS_NAME, " sysDataGridViewNotes_AfterCheck", _ex);
            }
        }

        /// <summary>
        /// Records the clicked cell, raises evt_RightClick for right-clicks, and raises
        /// eGetNoteObject when the clicked note differs from the last one.
        /// </summary>
        private void sysDataGridViewNotes_CellClick(object sender, GridCellClickEventArgs e)
        {
            String _strIndex = string.Empty;
            GridRow _MarkedGridRow = null;
            try
            {
                m_bIsExportSelected = false;

                // Row index -1 is the header; the export flag has already been reset, but no other
                // state changes.
                if (e.GridCell.RowIndex == -1)
                    return;

               
                    DataTable _TempDataTable = (DataTable)sysDataGridViewNotes.PrimaryGrid.DataSource;
                    f_drTemp = (GridRow)sysDataGridViewNotes.PrimaryGrid.ActiveRow;
                    RowIndex = e.GridCell.RowIndex;
                    ColumnIndex = e.GridCell.ColumnIndex;
                    // The export button stays disabled until a data row has been clicked.
                    if(RowIndex >=0)btn_Exportselected.Enabled = true;
                    if(e.MouseEventArgs.Button == MouseButtons.Right)
                    {
                        if (null != evt_RightClick)
                            evt_RightClick(f_drTemp["Tag"].Value, RowIndex, ColumnIndex, m_bIsExportSelected);
                    }

               // Notes are compared by m_strGenericID, so clicking the same note twice raises
               // eGetNoteObject only once; clicking note B after note A raises it again with B's
               // id.
               if (f_MailObj != null)
                {
                    GenericItemID notesId = ( GenericItemID) f_MailObj;
                    if (notesId.m_strGenericID != ((GenericItemID)f_drTemp["Tag"].Value).m_strGenericID)
                    {
                        _MarkedGridRow = e.GridCell.GridRow;
                        if (_MarkedGridRow != null)
                        {
                            f_MailObj = (GenericItemID)_MarkedGridRow["Tag"].Value;
                            _strIndex = ((GenericItemID)f_MailObj).m_strGenericID;
                        }
                        eGetNoteObject(f_MailObj);
                    }
                }
                else
                {
                 
                    f_MailObj = f_drTemp["Tag"].Value;
                    eGetNoteObject(f_MailObj);
                }

              sysDataGridViewNotes.Focus();
            }
            catch (Exception _ex)
            {
                MainUserControl.LogError(CLASS_NAME, "sysDataGridViewTasks_CellClick", _ex);
            }
        }

        /// <summary>
        /// Disposes the column table passed to the constructor and the grid itself; errors are
        /// logged so Dispose can continue.
        /// </summary>
        protected void DisposeMembers()
        {
            try
            {
                if (m_DataTable != null)
                    m_DataTable.Dispose();
                if (sysDataGridViewNotes != null)
                    sysDataGridViewNotes.Dispose();
                
            }
            catch (Exception _ex)
            {
                MainUserControl.LogError(CLASS_NAME, "  DisposeMembers", _ex);
            }
        }

        

        /// <summary>
        /// Reports the current active row together with the indices of the last clicked cell, with
        /// the export flag set to true.
        /// </summary>
        private void btn_Exportselected_Click(object sender, EventArgs e)
        {
            try
            {
                f_drTemp = (GridRow)sysDataGridViewNotes.PrimaryGrid.ActiveRow;
                m_bIsExportSelected =true;
                if(evt_RightClick!=null)
                if (null != evt_RightClick)
                    evt_RightClick(f_drTemp["Tag"].Value, RowIndex, ColumnIndex, m_bIsExportSelected);
            }
            catch (Exception Ex)
            {
            	MainUserControl.LogError(CLASS_NAME, "btn_Exportselected_Click", Ex);
            }
        }   
      

        /// <summary>
        /// The order is designer components, then this control's members, then the base. Errors
        /// from the members are logged, so base.Dispose still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            try
            {
                DisposeMembers();
            }
            catch (Exception _ex)
            {
                MainUserControl.LogError(CLASS_NAME, "  Dispose", _ex);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The main table has a 26-pixel header row over the grid. The header
        /// table puts the icon-and-label panel on the left and the export button on the right, at
        /// about 79/21 percent. The grid is read-only, single-select, virtual-mode, with checkboxes
        /// and column filtering.
        /// </summary>
        private void InitializeComponent()
        {
            DevComponents.DotNetBar.SuperGrid.Style.Background background1 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            this.tableLayoutPanel_Main = new TableLayoutPanel();
            this.label_SectionName = new Label();
            this.pictureBox_SectionIcon = new PictureBox();
            this.sysDataGridViewNotes = new SysDataGridView2();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.tableLayoutPanel_Header = new TableLayoutPanel();
            this.btn_Exportselected = new Button();
            this.pnl_header = new Panel();
            this.tableLayoutPanel_Main.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox_SectionIcon)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel_Header.SuspendLayout();
            this.pnl_header.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel_Main
            // 
            this.tableLayoutPanel_Main.ColumnCount = 1;
            this.tableLayoutPanel_Main.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel_Main.Controls.Add(this.sysDataGridViewNotes, 0, 1);
            this.tableLayoutPanel_Main.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel_Main.Dock = DockStyle.Fill;
            this.tableLayoutPanel_Main.Location = new Point(0, 0);
            this.tableLayoutPanel_Main.Margin = new Padding(0);
            this.tableLayoutPanel_Main.Name = "tableLayoutPanel_Main";
            this.tableLayoutPanel_Main.RowCount = 2;
            this.tableLayoutPanel_Main.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            this.tableLayoutPanel_Main.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel_Main.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel_Main.Size = new Size(448, 377);
            this.tableLayoutPanel_Main.TabIndex = 1;
            // 
            // label_SectionName
            // 
            this.label_SectionName.AutoSize = true;
            this.label_SectionName.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label_SectionName.ForeColor = Color.FromArgb(61, 80, 138);
            this.label_SectionName.Location = new Point(36, 1);
            this.label_SectionName.Name = "label_SectionName";
            this.label_SectionName.Size = new Size(55, 21);
            this.label_SectionName.TabIndex = 1;
            this.label_SectionName.Text = "Notes";
            this.label_SectionName.UseMnemonic = false;
            // 
            // pictureBox_SectionIcon
            // 
            this.pictureBox_SectionIcon.Image = Resources.notes;
            this.pictureBox_SectionIcon.Location = new Point(6, 1);
            this.pictureBox_SectionIcon.Name = "pictureBox_SectionIcon";
            this.pictureBox_SectionIcon.Size = new Size(24, 22);
            this.pictureBox_SectionIcon.TabIndex = 0;
            this.pictureBox_SectionIcon.TabStop = false;
            // 
            // sysDataGridViewNotes
            // 
            this.sysDataGridViewNotes._bool_CUSTOMIZED_COLUMNS = false;
            this.sysDataGridViewNotes.BackColor = Color.White;
            this.sysDataGridViewNotes.Cache_Size = 50;
            this.sysDataGridViewNotes.DateFormat = "yyyy-MM-dd HH:mm:ss";
            this.sysDataGridViewNotes.Dock = DockStyle.Fill;
            this.sysDataGridViewNotes.ForeColor = Color.FromArgb(190, 218, 255);
            this.sysDataGridViewNotes.GridMode = Enumerators.Mode.Notes;
            this.sysDataGridViewNotes.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.sysDataGridViewNotes.Location = new Point(0, 26);
            this.sysDataGridViewNotes.Margin = new Padding(0);
            this.sysDataGridViewNotes.Name = "sysDataGridViewNotes";
            this.sysDataGridViewNotes.PrimaryGrid.ActiveRowIndicatorStyle = ActiveRowIndicatorStyle.Highlight;
            this.sysDataGridViewNotes.PrimaryGrid.AllowEdit = false;
            this.sysDataGridViewNotes.PrimaryGrid.CheckBoxes = true;
            this.sysDataGridViewNotes.PrimaryGrid.ColumnHeader.FilterImageVisibility = ImageVisibility.Always;
            background1.Color1 = Color.White;
            this.sysDataGridViewNotes.PrimaryGrid.DefaultVisualStyles.FilterColumnHeaderStyles.Default.Background = background1;
            this.sysDataGridViewNotes.PrimaryGrid.EnableColumnFiltering = true;
            this.sysDataGridViewNotes.PrimaryGrid.EnableFiltering = true;
            this.sysDataGridViewNotes.PrimaryGrid.EnableRowFiltering = true;
            this.sysDataGridViewNotes.PrimaryGrid.GridLines = GridLines.Horizontal;
            this.sysDataGridViewNotes.PrimaryGrid.MultiSelect = false;
            this.sysDataGridViewNotes.PrimaryGrid.ShowRowHeaders = false;
            this.sysDataGridViewNotes.PrimaryGrid.VirtualMode = true;
            this.sysDataGridViewNotes.RowCount = 0;
            this.sysDataGridViewNotes.Size = new Size(448, 351);
            this.sysDataGridViewNotes.TabIndex = 1;
            this.sysDataGridViewNotes.VirtualMode = true;
            this.sysDataGridViewNotes.event_LoadVirtulRow_Gridview += new SysDataGridView2.LoadVirtulRowDelegate(this.sysDataGridViewNotes_event_LoadVirtulRow_Gridview);
            this.sysDataGridViewNotes.CellClick += new EventHandler<GridCellClickEventArgs>(this.sysDataGridViewNotes_CellClick);
            this.sysDataGridViewNotes.AfterCheck += new EventHandler<GridAfterCheckEventArgs>(this.sysDataGridViewNotes_AfterCheck);
            this.sysDataGridViewNotes.ColumnHeaderClick += new EventHandler<GridColumnHeaderClickEventArgs>(this.sysDataGridViewNotes_ColumnHeaderClick);
            this.sysDataGridViewNotes.KeyUp += new KeyEventHandler(this.sysDataGridViewNotes_KeyUp);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Margin = new Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(448, 26);
            this.panel1.TabIndex = 5;
            // 
            // panel2
            // 
            this.panel2.BackColor = Color.Transparent;
            this.panel2.Controls.Add(this.tableLayoutPanel_Header);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(0, 0);
            this.panel2.Margin = new Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(448, 26);
            this.panel2.TabIndex = 1;
            // 
            // tableLayoutPanel_Header
            // 
            this.tableLayoutPanel_Header.ColumnCount = 2;
            this.tableLayoutPanel_Header.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 79.01786F));
            this.tableLayoutPanel_Header.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20.98214F));
            this.tableLayoutPanel_Header.Controls.Add(this.btn_Exportselected, 0, 0);
            this.tableLayoutPanel_Header.Controls.Add(this.pnl_header, 0, 0);
            this.tableLayoutPanel_Header.Dock = DockStyle.Fill;
            this.tableLayoutPanel_Header.Location = new Point(0, 0);
            this.tableLayoutPanel_Header.Margin = new Padding(0);
            this.tableLayoutPanel_Header.Name = "tableLayoutPanel_Header";
            this.tableLayoutPanel_Header.RowCount = 1;
            this.tableLayoutPanel_Header.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel_Header.Size = new Size(448, 26);
            this.tableLayoutPanel_Header.TabIndex = 2;
            // 
            // btn_Exportselected
            // 
            this.btn_Exportselected.BackColor = Color.FromArgb(219, 234, 253);
            this.btn_Exportselected.Dock = DockStyle.Fill;
            this.btn_Exportselected.Enabled = false;
            this.btn_Exportselected.FlatAppearance.BorderColor = Color.FromArgb(191, 219, 255);
            this.btn_Exportselected.FlatAppearance.MouseDownBackColor = Color.FromArgb(252, 174, 98);
            this.btn_Exportselected.FlatAppearance.MouseOverBackColor = Color.FromArgb(254, 211, 115);
            this.btn_Exportselected.FlatStyle = FlatStyle.Flat;
            this.btn_Exportselected.Image = Resources.file_convert;
            this.btn_Exportselected.ImageAlign = ContentAlignment.MiddleLeft;
            this.btn_Exportselected.Location = new Point(354, 0);
            this.btn_Exportselected.Margin = new Padding(0);
            this.btn_Exportselected.Name = "btn_Exportselected";
            this.btn_Exportselected.Size = new Size(94, 26);
            this.btn_Exportselected.TabIndex = 2;
            this.btn_Exportselected.Text = "Export Selected";
            this.btn_Exportselected.TextAlign = ContentAlignment.MiddleLeft;
            this.btn_Exportselected.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btn_Exportselected.UseVisualStyleBackColor = false;
            this.btn_Exportselected.Click += new EventHandler(this.btn_Exportselected_Click);
            // 
            // pnl_header
            // 
            this.pnl_header.BackColor = Color.FromArgb(219, 234, 253);
            this.pnl_header.Controls.Add(this.label_SectionName);
            this.pnl_header.Controls.Add(this.pictureBox_SectionIcon);
            this.pnl_header.Dock = DockStyle.Fill;
            this.pnl_header.Location = new Point(0, 0);
            this.pnl_header.Margin = new Padding(0);
            this.pnl_header.Name = "pnl_header";
            this.pnl_header.Size = new Size(354, 26);
            this.pnl_header.TabIndex = 0;
            // 
            // NotesViewUserControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel_Main);
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new Padding(0);
            this.Name = CLASS_NAME;
            this.Size = new Size(448, 377);
            this.tableLayoutPanel_Main.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox_SectionIcon)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.tableLayoutPanel_Header.ResumeLayout(false);
            this.pnl_header.ResumeLayout(false);
            this.pnl_header.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

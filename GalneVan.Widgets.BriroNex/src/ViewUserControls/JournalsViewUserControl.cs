/*
 * A WinForms control that lists journal items in a virtual-mode grid, with a title bar above it
 * and an "Export Selected" button. Rows are built on demand from the grid's filtered source
 * through a CommonMethods helper, which also handles column setup, the header select-all image and
 * command keys. Clicking a row, or moving onto one with the arrow keys, raises eGetJournalObject
 * with that row's "Tag" value; right clicks and the export button raise evt_RightClick with the
 * last clicked cell. Members that go through the helper need the constructor that takes a
 * DataTable, because the parameterless one leaves the helper null. The public update and clear
 * methods re-invoke themselves on the grid's thread when called from another thread.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid;
using GalneVan.Tools.SysGridView2.Enumerators;
using TORTEZA.SysMessagingItems;
using GalneVan.Tools.AlvaVan;
using GalneVan.Tools.SysGridView2;

namespace GalneVan.Widgets.BriroNex.ViewUserControls
{
    public class JournalsViewUserControl : MVPUserControlView
    {
        #region Constants
        /// <summary>
        /// Passed as the first argument of every MainUserControl.LogError call here, so log entries
        /// name this control.
        /// </summary>
        private const string CLASS_NAME = "JournalsViewUserControl";
        #endregion

        #region Private Variables

        /// <summary>
        /// Only read in this class; AssignDataTable and both clear methods check it for null before
        /// toggling Enabled.
        /// </summary>
        CheckBox m_CkBox;
        private bool CKBoxValue=false;
        private bool ProcessChkedChange = true;
        DataTable m_DataTable = null;
        private Common m_objCommon = new Common();
        bool m_bIsExportSelected = false;
        /// <summary>
        /// Position of the last clicked cell, set by CellClick. The export button reuses it, so an
        /// export reports the cell of the latest click even if the active row was moved by keyboard
        /// since.
        /// </summary>
        private int RowIndex = 0, ColumnIndex = 0;
        /// <summary>
        /// Active row at the last click or export press; its "Tag" cell supplies the object sent to
        /// subscribers.
        /// </summary>
        GridRow f_drTemp = null;
        public event GetJournalObject eGetJournalObject;
        public event del_TopCkBoxChecked evt_TopCkBoxChecked;
        public event del_RightClick evt_RightClick;
        private CommonMethods m_objCommonMethods = null;
        /// <summary>
        /// Item last sent through eGetJournalObject. CellClick compares m_strGenericID against it
        /// so that clicking the already shown item sends nothing.
        /// </summary>
        private object f_MailObj = null;
        /// <summary>
        /// Reset to false each time AssignDataTable loads a table.
        /// </summary>
        public bool HeaderCheckboxVal = false;

        /// <summary>
        /// Backing field of HeaderCheckDisable; writing it directly does not update the helper's
        /// copy.
        /// </summary>
        public bool m_proHeaderCheckDisable = false;
        #endregion

        #region Events / Delegates

        public delegate void GetJournalObject(object p_JournalObj);
        public delegate void del_RightClick(object p_MailId, int RowIndex, int ColumnIndex, bool m_bIsExportSelected);
        public delegate void del_TopCkBoxChecked(bool p_Checked);
        /// <summary>
        /// Used only to re-run AssignDataTable on the grid's thread through Invoke.
        /// </summary>
        private delegate void m_AssignDataTable(System.Data.DataTable p_Dt);
        #endregion

        #region Properties

        /// <summary>
        /// The setter also pushes the value into m_objCommonMethods.HeaderCheckDisable, so it throws
        /// if that helper was never created.
        /// </summary>
        public bool HeaderCheckDisable
        {
            get
            {
                return m_proHeaderCheckDisable;
            }
            set
            {
                m_proHeaderCheckDisable = value;
                m_objCommonMethods.HeaderCheckDisable = value;
            }
        }
        #endregion

        #region Protected Methods / Functions

        /// <summary>
        /// The table held here is the one handed to the constructor, so the caller's table is
        /// disposed along with the grid. Exceptions are logged and not rethrown.
        /// </summary>
        protected void DisposeMembers()
        {
            try
            {
                if (m_DataTable != null)
                    m_DataTable.Dispose();
                if (sysDataGridViewJournals != null)
                    sysDataGridViewJournals.Dispose();
            }
            catch (Exception exc)
            {
                MainUserControl.LogError(CLASS_NAME, "  DisposeMembers", exc);
            }
        }
        #endregion

        #region Constructor

        public JournalsViewUserControl()
        {
            InitializeComponent();
        }

        public JournalsViewUserControl(System.Data.DataTable p_DataTable)
        {
            InitializeComponent();
            m_DataTable = p_DataTable;
            // Must follow InitializeComponent, because the grid passed by ref does not exist
            // before it.
            m_objCommonMethods = new CommonMethods(ref sysDataGridViewJournals);
            m_DataTable = p_DataTable;
            // Replaces the designer's Synchronous GridMode with Asynchronous.
            sysDataGridViewJournals.VirtualMode = true;
            sysDataGridViewJournals.GridMode = Mode.Asynchronous;
            m_objCommonMethods.AddColumns(ref p_DataTable);
            m_objCommonMethods.SetHeaderCheckBoxImage(false);
            m_objCommonMethods.SetHeaderColumnImage();
            // Wired here and not in the designer code, so a control built with the parameterless
            // constructor keeps row checks and the "Select All" cells out of sync.
            sysDataGridViewJournals.AfterCheck += new EventHandler<GridAfterCheckEventArgs>(sysDataGridViewJournals_AfterCheck);
        }
        #endregion

        #region Private / Internal Methods / Functions

        public void AssignDataTable(System.Data.DataTable p_DataTable)
        {
            try
            {
                // Invoke blocks until the UI thread has run the call, which then passes this check
                // and does the work.
                if (sysDataGridViewJournals.InvokeRequired)
                {
                    this.sysDataGridViewJournals.Invoke(new m_AssignDataTable(AssignDataTable), new object[] { p_DataTable });
                    return;
                }

                // Loading a table ends by setting HeaderCheckDisable to true, which makes
                // AfterCheck revert every row check until a caller sets it back to false.
                HeaderCheckboxVal = false;
                this.sysDataGridViewJournals.SetVirtualDataSource(p_DataTable);
                // The checkbox is re-enabled only for a non-null table; a null table leaves it as
                // it was.
                if (p_DataTable != null && m_CkBox !=null)
                    m_CkBox.Enabled = true;
                HeaderCheckDisable = true;
            }
            catch (Exception exc)
            {
                MainUserControl.LogError(CLASS_NAME, "AssignDataTable", exc);
            }
        }

        public void UpdateJournalsViewUserCtrl()
        {
            try
            {
                if (sysDataGridViewJournals.InvokeRequired)
                {
                    // m_Refresh is declared below this method and exists only for this marshalling
                    // call.
                    this.sysDataGridViewJournals.Invoke(new m_Refresh(UpdateJournalsViewUserCtrl));
                    return;
                }
                sysDataGridViewJournals.UpdateSysGridView();
            }
            catch (Exception exc)
            {
                MainUserControl.LogError(CLASS_NAME, "Refresh", exc);
            }
        }

        private delegate void m_Refresh();

        public void CheckCkBox(bool p_Check)
        {
            try
            {
                CKBoxValue = p_Check;
                m_CkBox.Checked = p_Check;
            }
            catch (Exception exc)
            {
                MainUserControl.LogError(CLASS_NAME, "CheckCkBox", exc);
            }
        }

        public void UpdateCurrentFolderName(string p_folderName)
        {
            try
            {
                label_SectionName.Text = p_folderName;
            }
            catch (Exception exc)
            {
                MainUserControl.LogError(CLASS_NAME, "UpdateCurrentFolderName", exc);
            }
        }

        /// <summary>
        /// Key handling is left entirely to the helper. There is no try here, so a control without
        /// the helper throws on the first key message.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return m_objCommonMethods.ProcessCmdKey(ref msg, keyData);
        }

        public void HeaderCheckBox_CheckedChanged(bool CheckBoxVal)
        {
            m_objCommonMethods.HeaderCheckBox_CheckedChanged(CheckBoxVal);
        }

        /// <summary>
        /// Resets the grid through ClearSysGridView. ClearJournalsViewUserCtrl below instead
        /// empties only the rows of m_dtCacheSource and keeps its columns.
        /// </summary>
        public void ClearCatchedGridValue()
        {
            try
            {
                if (sysDataGridViewJournals.InvokeRequired)
                {
                    this.sysDataGridViewJournals.Invoke(new m_Clear(ClearCatchedGridValue));
                    return;
                }
                this.sysDataGridViewJournals.ClearSysGridView();
                if(m_CkBox!=null)
                    m_CkBox.Enabled = false;
            }
            catch (Exception exc)
            {
                MainUserControl.LogError(CLASS_NAME, "ClearJournalsViewUserCtrl", exc);
            }
        }


        public void ClearJournalsViewUserCtrl()
        {
            try
            {
                if (sysDataGridViewJournals.InvokeRequired)
                {
                    this.sysDataGridViewJournals.Invoke(new m_Clear(ClearJournalsViewUserCtrl));
                    return;
                }
                if (sysDataGridViewJournals.m_dtCacheSource != null)
                    sysDataGridViewJournals.m_dtCacheSource.Rows.Clear();

                if (m_CkBox != null)
                    m_CkBox.Enabled = false;
            }
            catch (Exception exc)
            {
                MainUserControl.LogError(CLASS_NAME, "ClearJournalsViewUserCtrl", exc);
            }
        }

        private delegate void m_Clear();

        public void StoreCkBoxValue(bool p_Check)
        {
            try
            {
            }
            catch (Exception exc)
            {
                MainUserControl.LogError(CLASS_NAME, "CheckCkBox", exc);
            }
        }

        private void sysDataGridViewJournals_CellClick(object sender, GridCellClickEventArgs e)
        {
            string strFocusedID = string.Empty;
            GridRow row = null;
            try
            {
                // Reset first so that a right click reports a normal click; only the export button
                // sends true.
                m_bIsExportSelected = false;
                // Row index -1 is a header cell, which leaves the selection and the preview
                // untouched.
                if (e.GridCell.RowIndex == -1)
                    return;
                DataTable m_DataTable = (System.Data.DataTable)sysDataGridViewJournals.PrimaryGrid.DataSource;
                f_drTemp = (GridRow)sysDataGridViewJournals.PrimaryGrid.ActiveRow;
                RowIndex = e.GridCell.RowIndex;
                ColumnIndex = e.GridCell.ColumnIndex;
                // The export button is enabled by the first click on a data row. Nothing in this
                // class disables it again, including the clear methods.
                if (RowIndex >= 0)
                    btn_Exportselected.Enabled = true;
               
                // A right click raises evt_RightClick and then also runs the preview logic below.
                if (e.MouseEventArgs.Button == MouseButtons.Right)
                {

                    if (null != evt_RightClick)
                      evt_RightClick(f_drTemp["Tag"].Value, RowIndex, ColumnIndex, m_bIsExportSelected);
                }
                // Example: f_MailObj has ID "A". Clicking another row whose ID is "A" sends
                // nothing. Clicking a row with ID "B" stores that row's Tag and sends it. The very
                // first click, with f_MailObj null, always sends the active row's Tag.
                if (f_MailObj != null)
                {
                    GenericItemID p = (GenericItemID)f_MailObj;
                    // The comparison reads the Tag of the active row, but the object sent is taken
                    // from the clicked cell's row.
                    if (p.m_strGenericID != ((GenericItemID)f_drTemp["Tag"].Value).m_strGenericID)
                    {
                        row = e.GridCell.GridRow;
                        if (row != null)
                        {
                            f_MailObj = (GenericItemID)row["Tag"].Value;
                            strFocusedID = ((GenericItemID)f_MailObj).m_strGenericID;
                        }
                        // Raised without a null check; with no subscriber the call throws and the
                        // catch logs it.
                        eGetJournalObject(f_MailObj);
                    }
                }
                else
                {
                    f_MailObj = f_drTemp["Tag"].Value;
                    eGetJournalObject(f_MailObj);

                }
                // Keeps focus on the grid so that later arrow keys reach its KeyUp handler.
                sysDataGridViewJournals.Focus();
            }
            catch (Exception exc)
            {
                MainUserControl.LogError(CLASS_NAME, "sysDataGridViewTasks_CellClick", exc);
            }
        }

        /// <summary>
        /// The helper fills the requested virtual row from m_dtFilteredSource, so rows follow the
        /// active filter. If it throws, false is returned after logging.
        /// </summary>
        private bool sysDataGridViewJournals_event_LoadVirtulRow_Gridview(object sender, GridVirtualRowEventArgs e)
        {
            try
            {
                return m_objCommonMethods.AddRowObject(ref sysDataGridViewJournals.m_dtFilteredSource, e);
            }
            catch (Exception exc)
            {
                MainUserControl.LogError(CLASS_NAME, " sysDataGridViewJournals_event_LoadVirtulRow_Gridview", exc);
            }
            return false;
        }

        /// <summary>
        /// CheckBox Header Check
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sysDataGridViewJournals_ColumnHeaderClick(object sender, GridColumnHeaderClickEventArgs e)
        {
            // The header's Tag holds its checked state as a bool; Convert.ToBoolean(null) gives
            // false, so an untagged header counts as unchecked.
            bool CheckImgVal = Convert.ToBoolean(e.GridColumn.Tag);
          
            try
            {
                // Only the first column acts as the select-all toggle, and a click asks for the
                // opposite of its current state.
                if (e.GridColumn.ColumnIndex == 0)
                {
                    m_objCommonMethods.HeaderCheckBox_CheckedChanged(!CheckImgVal);
                } 
            }
            catch (Exception exc)
            {
                MainUserControl.LogError(CLASS_NAME, "sysDataGridViewJournals_ColumnHeaderClick", exc);
            }

        }
  

        /// <summary>
        /// KeyUp runs after the active row has moved, so the preview gets the newly reached row.
        /// Unlike clicks, this does not compare against f_MailObj, so every arrow press sends the
        /// item again; it does update it, so a later click on another row is sent.
        /// </summary>
        private void sysDataGridViewJournals_KeyUp(object sender, KeyEventArgs e)
        {
            GridRow row = null;
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
            {
                try
                {
                    row = (GridRow)sysDataGridViewJournals.PrimaryGrid.ActiveRow;
                    GenericItemID tmp = (GenericItemID)row["Tag"].Value;
                    f_MailObj = tmp;
                    eGetJournalObject(tmp);
                    sysDataGridViewJournals.Focus();
                }
                catch (Exception exc)
                {
                    MainUserControl.LogError(CLASS_NAME, " sysDataGridViewJournals_KeyUp", exc);
                }

            }
        }

        /// <summary>
        /// Keeps each row's Checked flag and its "Select All" cell in step, and updates the header
        /// image to match the rows.
        /// </summary>
        private void sysDataGridViewJournals_AfterCheck(object sender, GridAfterCheckEventArgs e)
        {
            try
            {
                GridRow Currentrow;

                if (HeaderCheckDisable == false)
                {
                    Currentrow = (GridRow)e.Item;

                    if (Currentrow.Checked == true)
                    {
                        if (Convert.ToBoolean(Currentrow.Cells["Select All"].Value) == false)
                        {
                            Currentrow.Cells["Select All"].Value = true;
                        }
                    }
                    else
                    {
                        Currentrow.Cells["Select All"].Value = false;
                    }

                    // A checked header becomes unchecked as soon as any row is unchecked, since
                    // the row's new false value is passed through.
                    if (Convert.ToBoolean(e.GridPanel.Columns[0].Tag) == true)
                    {
                        SetHeaderCheckBoxImage(Convert.ToBoolean(Currentrow.Cells["Select All"].Value));
                    }
                    // Example: the cache holds 3 rows and 2 are selected. Checking the third makes
                    // the Select count 3, equal to Rows.Count, so an unchecked header turns
                    // checked. The count covers every cached row, not only the filtered ones.
                    if (sysDataGridViewJournals.m_dtCacheSource.Rows.Count == sysDataGridViewJournals.m_dtCacheSource.Select("[Select All] = true").Length)
                    {
                        if (Convert.ToBoolean(e.GridPanel.Columns[0].Tag) == false)
                        {
                            SetHeaderCheckBoxImage(Convert.ToBoolean(Currentrow.Cells["Select All"].Value));
                        }
                    }
                }
                else
                {
                    // While checks are disabled, a newly checked row is unchecked again at once
                    // and its "Select All" cell is cleared.
                    Currentrow = (GridRow)e.Item;

                    if ((Currentrow).Checked == true)
                    {
                        ((GridRow)Currentrow).Cells["Select All"].Value = false;
                        ((GridRow)Currentrow).Checked = false;

                    }

                }
            }
            catch (Exception exc)
            {
                MainUserControl.LogError(CLASS_NAME, " sysDataGridViewJournals_AfterCheck", exc);
            }
        }

        /// <summary>
        /// Column 0's Tag records the state shown. The image and Tag are written only when Tag is
        /// null or differs from the requested value, so repeated calls with the same value change
        /// nothing. A call made off the grid's thread does nothing.
        /// </summary>
        private void SetHeaderCheckBoxImage(bool HeaderCheckBoxVal)
        {
            try
            {
                if (sysDataGridViewJournals.InvokeRequired)
                {
                }
                else
                {
                    if ((sysDataGridViewJournals.PrimaryGrid != null) && (sysDataGridViewJournals.PrimaryGrid.Columns != null) && (sysDataGridViewJournals.PrimaryGrid.Columns.Count > 0))
                    {
                        GridColumn col = sysDataGridViewJournals.PrimaryGrid.Columns[0];
                        if (HeaderCheckBoxVal == true)
                        {
                            if (col.Tag == null)
                            {
                                col.HeaderStyles.Default.Image = Properties.Resources.Checked_10x10;
                                col.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                                col.Tag = HeaderCheckBoxVal;
                            }
                            if (Convert.ToBoolean(col.Tag) != HeaderCheckBoxVal)
                            {
                                col.HeaderStyles.Default.Image = Properties.Resources.Checked_10x10;
                                col.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                                col.Tag = HeaderCheckBoxVal;
                            }
                        }
                        else
                        {
                            if (col.Tag == null)
                            {
                                col.HeaderStyles.Default.Image = Properties.Resources.Unchecked_10x10;
                                col.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                                col.Tag = HeaderCheckBoxVal;
                            }
                            if (Convert.ToBoolean(col.Tag) != HeaderCheckBoxVal)
                            {
                                col.HeaderStyles.Default.Image = Properties.Resources.Unchecked_10x10;
                                col.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                                col.Tag = HeaderCheckBoxVal;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MainUserControl.LogError(CLASS_NAME, "SetHeaderCheckBoxImage", exc);
            }
        }

        /// <summary>
        /// Sends the active row's Tag together with the row and column of the last click, with the
        /// flag set to true so that subscribers can tell an export apart from a right click. The
        /// flag stays true until the next cell click resets it.
        /// </summary>
        private void btn_Exportselected_Click(object sender, EventArgs e)
        {
            try
            {
                f_drTemp = (GridRow)sysDataGridViewJournals.PrimaryGrid.ActiveRow;
                m_bIsExportSelected = true;
                if (evt_RightClick != null)
                    if (null != evt_RightClick)
                        evt_RightClick(f_drTemp["Tag"].Value, RowIndex, ColumnIndex, m_bIsExportSelected);
            }
            catch (Exception exc)
            {
                MainUserControl.LogError(CLASS_NAME, "btn_Exportselected_Click", exc);
            }
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Used To Dispose Objects
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Designer components go first, then the table and the grid through DisposeMembers,
            // then the base control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            try
            {
                DisposeMembers();
            }
            catch (Exception exc)
            {
                MainUserControl.LogError(CLASS_NAME, "  Dispose", exc);
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// InitializeComponent adds nothing to this container, so it stays null and the first
        /// branch of Dispose is skipped.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds a two-part layout: a 26-pixel header row, holding the title panel and the export
        /// button split about 79 to 21 percent, and the grid filling the rest. The grid's
        /// Synchronous mode set here is replaced by the DataTable constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel_Main = new System.Windows.Forms.TableLayoutPanel();
            this.sysDataGridViewJournals = new GalneVan.Tools.SysGridView2.SysDataGridView2();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel_Header = new System.Windows.Forms.TableLayoutPanel();
            this.btn_Exportselected = new System.Windows.Forms.Button();
            this.pnl_header = new System.Windows.Forms.Panel();
            this.label_SectionName = new System.Windows.Forms.Label();
            this.pictureBox_SectionIcon = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel_Main.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel_Header.SuspendLayout();
            this.pnl_header.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_SectionIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel_Main
            // 
            this.tableLayoutPanel_Main.ColumnCount = 1;
            this.tableLayoutPanel_Main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Main.Controls.Add(this.sysDataGridViewJournals, 0, 1);
            this.tableLayoutPanel_Main.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_Main.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel_Main.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_Main.Name = "tableLayoutPanel_Main";
            this.tableLayoutPanel_Main.RowCount = 2;
            this.tableLayoutPanel_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_Main.Size = new System.Drawing.Size(448, 377);
            this.tableLayoutPanel_Main.TabIndex = 1;
            // 
            // sysDataGridViewJournals
            // 
            this.sysDataGridViewJournals._bool_CUSTOMIZED_COLUMNS = false;
            this.sysDataGridViewJournals.BackColor = System.Drawing.Color.White;
            this.sysDataGridViewJournals.Cache_Size = 50;
            this.sysDataGridViewJournals.DateFormat = "yyyy-MM-dd HH:mm:ss";
            this.sysDataGridViewJournals.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysDataGridViewJournals.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            this.sysDataGridViewJournals.GridMode = Mode.Synchronous;
            this.sysDataGridViewJournals.LicenseKey = "<SUPERGRID-LICENSE-KEY>";
            this.sysDataGridViewJournals.Location = new System.Drawing.Point(3, 29);
            this.sysDataGridViewJournals.Name = "sysDataGridViewJournals";
            this.sysDataGridViewJournals.PrimaryGrid.AllowEdit = false;
            this.sysDataGridViewJournals.PrimaryGrid.CheckBoxes = true;
            this.sysDataGridViewJournals.PrimaryGrid.EnableColumnFiltering = true;
            this.sysDataGridViewJournals.PrimaryGrid.EnableFiltering = true;
            this.sysDataGridViewJournals.PrimaryGrid.EnableRowFiltering = true;
            this.sysDataGridViewJournals.PrimaryGrid.GridLines = DevComponents.DotNetBar.SuperGrid.GridLines.Horizontal;
            this.sysDataGridViewJournals.PrimaryGrid.ShowRowHeaders = false;
            this.sysDataGridViewJournals.PrimaryGrid.VirtualMode = true;
            this.sysDataGridViewJournals.RowCount = 0;
            this.sysDataGridViewJournals.Size = new System.Drawing.Size(442, 345);
            this.sysDataGridViewJournals.TabIndex = 1;
            this.sysDataGridViewJournals.VirtualMode = true;
            this.sysDataGridViewJournals.event_LoadVirtulRow_Gridview += new GalneVan.Tools.SysGridView2.SysDataGridView2.LoadVirtulRowDelegate(this.sysDataGridViewJournals_event_LoadVirtulRow_Gridview);
            this.sysDataGridViewJournals.CellClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellClickEventArgs>(this.sysDataGridViewJournals_CellClick);
            this.sysDataGridViewJournals.ColumnHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridColumnHeaderClickEventArgs>(this.sysDataGridViewJournals_ColumnHeaderClick);
            this.sysDataGridViewJournals.KeyUp += new System.Windows.Forms.KeyEventHandler(this.sysDataGridViewJournals_KeyUp);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(448, 26);
            this.panel1.TabIndex = 5;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.tableLayoutPanel_Header);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(448, 26);
            this.panel2.TabIndex = 1;
            // 
            // tableLayoutPanel_Header
            // 
            this.tableLayoutPanel_Header.ColumnCount = 2;
            this.tableLayoutPanel_Header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 79.01786F));
            this.tableLayoutPanel_Header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20.98214F));
            this.tableLayoutPanel_Header.Controls.Add(this.btn_Exportselected, 0, 0);
            this.tableLayoutPanel_Header.Controls.Add(this.pnl_header, 0, 0);
            this.tableLayoutPanel_Header.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_Header.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel_Header.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_Header.Name = "tableLayoutPanel_Header";
            this.tableLayoutPanel_Header.RowCount = 1;
            this.tableLayoutPanel_Header.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Header.Size = new System.Drawing.Size(448, 26);
            this.tableLayoutPanel_Header.TabIndex = 2;
            // 
            // btn_Exportselected
            // 
            this.btn_Exportselected.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(234)))), ((int)(((byte)(253)))));
            this.btn_Exportselected.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn_Exportselected.Enabled = false;
            this.btn_Exportselected.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.btn_Exportselected.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(174)))), ((int)(((byte)(98)))));
            this.btn_Exportselected.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(211)))), ((int)(((byte)(115)))));
            this.btn_Exportselected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Exportselected.Image = Properties.Resources.file_convert;
            this.btn_Exportselected.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_Exportselected.Location = new System.Drawing.Point(354, 0);
            this.btn_Exportselected.Margin = new System.Windows.Forms.Padding(0);
            this.btn_Exportselected.Name = "btn_Exportselected";
            this.btn_Exportselected.Size = new System.Drawing.Size(94, 26);
            this.btn_Exportselected.TabIndex = 2;
            this.btn_Exportselected.Text = "Export Selected";
            this.btn_Exportselected.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_Exportselected.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btn_Exportselected.UseVisualStyleBackColor = false;
            this.btn_Exportselected.Click += new System.EventHandler(this.btn_Exportselected_Click);
            // 
            // pnl_header
            // 
            this.pnl_header.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(234)))), ((int)(((byte)(253)))));
            this.pnl_header.Controls.Add(this.label_SectionName);
            this.pnl_header.Controls.Add(this.pictureBox_SectionIcon);
            this.pnl_header.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_header.Location = new System.Drawing.Point(0, 0);
            this.pnl_header.Margin = new System.Windows.Forms.Padding(0);
            this.pnl_header.Name = "pnl_header";
            this.pnl_header.Size = new System.Drawing.Size(354, 26);
            this.pnl_header.TabIndex = 0;
            // 
            // label_SectionName
            // 
            this.label_SectionName.AutoSize = true;
            this.label_SectionName.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_SectionName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(80)))), ((int)(((byte)(138)))));
            this.label_SectionName.Location = new System.Drawing.Point(26, 1);
            this.label_SectionName.Name = "label_SectionName";
            this.label_SectionName.Size = new System.Drawing.Size(67, 21);
            this.label_SectionName.TabIndex = 1;
            this.label_SectionName.Text = "Journal";
            this.label_SectionName.UseMnemonic = false;
            // 
            // pictureBox_SectionIcon
            // 
            this.pictureBox_SectionIcon.Image = Properties.Resources.journal;
            this.pictureBox_SectionIcon.Location = new System.Drawing.Point(0, 1);
            this.pictureBox_SectionIcon.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox_SectionIcon.Name = "pictureBox_SectionIcon";
            this.pictureBox_SectionIcon.Size = new System.Drawing.Size(24, 22);
            this.pictureBox_SectionIcon.TabIndex = 0;
            this.pictureBox_SectionIcon.TabStop = false;
            // 
            // JournalsViewUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel_Main);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "JournalsViewUserControl";
            this.Size = new System.Drawing.Size(448, 377);
            this.tableLayoutPanel_Main.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.tableLayoutPanel_Header.ResumeLayout(false);
            this.pnl_header.ResumeLayout(false);
            this.pnl_header.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_SectionIcon)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Main;
        private System.Windows.Forms.Label label_SectionName;
        private System.Windows.Forms.PictureBox pictureBox_SectionIcon;
        private GalneVan.Tools.SysGridView2.SysDataGridView2 sysDataGridViewJournals;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Header;
        /// <summary>
        /// Public, so a host can change the export button directly; it starts disabled until a data
        /// row is clicked.
        /// </summary>
        public System.Windows.Forms.Button btn_Exportselected;
        private System.Windows.Forms.Panel pnl_header;

        #endregion
    }
}

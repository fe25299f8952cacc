/*
 * Shows task items in a virtual-mode SuperGrid and reports the user's choices to the host through
 * events. The constructor that takes a column table builds a CommonMethods helper over the grid,
 * and that helper then supplies the columns, header images, row objects, key handling and
 * header-checkbox behaviour. Hosts feed rows with AssignDataTable and refresh or clear them with
 * the Update and Clear methods, each of which calls itself again on the grid's UI thread when
 * called from another thread. A cell click or an Up/Down key selects an item and raises
 * eGetTaskObject with the row's "Tag" object. A right click or the Export Selected button raises
 * evt_RightClick with that object, the last clicked row and column, and a flag that tells the two
 * apart.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using GalneVan.Tools.AlvaVan;
using System.Data;
using System.Drawing;
using log4net;
using GalneVan.Widgets.BriroNex.ViewUserControls;
using TORTEZA.SysMessagingItems;

namespace GalneVan.Widgets.BriroNex
{
  public partial class TasksViewUserControl : MVPUserControlView
    {
        /// <summary>
        /// Name passed to MainUserControl.LogError so each logged exception carries this class
        /// name.
        /// </summary>
        private const string CLASS_NAME = "TasksViewUserControl";
        /// <summary>
        /// Header checkbox; this class only enables, disables or checks it and handles its events,
        /// and most uses test it for null first.
        /// </summary>
        private CheckBox m_CkBox;
        private bool CKBoxValue;
        /// <summary>
        /// One-shot suppression flag: while it is false, the next CheckedChanged of m_CkBox is
        /// swallowed and the flag goes back to true, so that one change does not rewrite every
        /// row's "Select All" value.
        /// </summary>
        private bool ProcessChkedChange;

        #region protected fields

        /// <summary>
        /// Column definition table given to the DataTable constructor; CellPainting reads header
        /// images from its columns' extended properties, and DisposeMembers disposes it.
        /// </summary>
        private System.Data.DataTable m_DataTable;
        /// <summary>
        /// The item object last passed to eGetTaskObject; the next cell click compares its
        /// m_strGenericID with the active row's item so the same item is not sent twice.
        /// </summary>
        private Object f_MailObj;
        /// <summary>
        /// Grid helper, created only by the DataTable constructor, so every member that calls into
        /// it needs that constructor to have run.
        /// </summary>
        private CommonMethods m_objCommonMethods = null;
        /// <summary>
        /// Tells evt_RightClick subscribers whether the call came from the Export Selected button
        /// (true) or from a right click (false, reset on every cell click).
        /// </summary>
        private bool m_bIsExportSelected = false;

        #endregion protected fields

        /// <summary>
        /// Row and column of the last clicked data cell; the export button passes these on, so they
        /// describe the last click rather than the current active row.
        /// </summary>
        private int RowIndex;
        private int ColumnIndex;
        /// <summary>
        /// Active grid row captured at the last cell click or export click; its "Tag" cell holds
        /// the item object sent to subscribers.
        /// </summary>
        private DevComponents.DotNetBar.SuperGrid.GridRow f_drTemp;

        #region delegates
        /// <summary>
        /// Delegate method to hold all the handlers for the event
        /// called, on clicking the header row Checkbox.
        /// </summary>
        public event del_TopCkBoxChecked evt_TopCkBoxChecked;
        /// <summary>
        /// Reset to false each time a new data table is assigned.
        /// </summary>
        public bool HeaderCheckboxVal = false;
        /// <summary>
        /// Delegate method to hold all the handlers for the event
        /// called, on clicking the RType Context Menu
        /// </summary>
        public event del_RightClick evt_RightClick;

        #endregion delegates

       public bool m_proHeaderCheckDisable;


        /// <summary>
        /// To enable/disable the header CheckBox control(m_chkSelectAll)
        /// </summary>
        public bool HeaderCheckDisable
        {
            get { return m_proHeaderCheckDisable; }
            set
            {
                m_proHeaderCheckDisable = value;
                // Both copies are kept in step; this setter needs m_objCommonMethods, which only
                // the DataTable constructor creates.
                m_objCommonMethods.HeaderCheckDisable = value;
            }
        }


        private Common m_objCommon;

		#region Constructor

	   /// <summary>
	   /// Leaves m_objCommonMethods null, so no columns are added and there is no grid helper.
	   /// </summary>
	   public TasksViewUserControl()
   		{
            InitializeComponent();
            CKBoxValue = false;
            ProcessChkedChange = true;
            m_DataTable = null;
            f_MailObj = null;
            m_objCommonMethods = null;
            m_bIsExportSelected = false;
            RowIndex = 0;
            ColumnIndex = 0;
            f_drTemp = null;
            HeaderCheckboxVal = false;
            m_objCommon = new Common();
   		}

	   /// <summary>
	   /// Builds the grid helper over the designer-created grid, adds the columns described by
	   /// p_ColsDataTable, and sets the header checkbox image to unchecked along with the column
	   /// header images.
	   /// </summary>
	   public TasksViewUserControl(DataTable p_ColsDataTable)
		{
         InitializeComponent();
            CKBoxValue = false;
            ProcessChkedChange = true;
            m_DataTable = null;
            f_MailObj = null;
            m_objCommonMethods = null;
            m_bIsExportSelected = false;
            RowIndex = 0;
            ColumnIndex = 0;
            f_drTemp = null;
            HeaderCheckboxVal = false;
            m_objCommon = new Common();
         // The helper receives the grid by reference and must exist before AddColumns and the
         // header image calls below.
         m_objCommonMethods = new CommonMethods(ref sysDataGridViewTasks);
         m_DataTable = p_ColsDataTable;
         sysDataGridViewTasks.VirtualMode = true;
         sysDataGridViewTasks.GridMode = GalneVan.Tools.SysGridView2.Enumerators.Mode.QUICKVIEW;

         m_objCommonMethods.AddColumns(ref p_ColsDataTable);

         m_objCommonMethods.SetHeaderCheckBoxImage(false);
         this.m_objCommonMethods.SetHeaderColumnImage();

         this.sysDataGridViewTasks.AfterCheck += new EventHandler<DevComponents.DotNetBar.SuperGrid.GridAfterCheckEventArgs>(sysDataGridViewTasks_AfterCheck);
 

        }
		#endregion

		#region Public Member Functions

        /// <summary>
        /// Loads a new data set as the grid's virtual source; rows are then built on demand through
        /// the LoadVirtulRow handler.
        /// </summary>
        public void AssignDataTable(DataTable p_DataTable)
        {
            try
            {
                // Control.Invoke runs this same method on the grid's thread with the same
                // argument, and the return makes the body run only once, on the UI thread.
                if (sysDataGridViewTasks.InvokeRequired)
                {
                    sysDataGridViewTasks.Invoke(new m_AssignDataTable(AssignDataTable), new object[] { p_DataTable });
                    return;
                }
                HeaderCheckboxVal = false;
                sysDataGridViewTasks.SetVirtualDataSource(p_DataTable);

                // The header checkbox is enabled only when there is data and the checkbox exists.
                if (p_DataTable != null && m_CkBox!=null)
                    m_CkBox.Enabled = true;
                this.HeaderCheckDisable = true;
                m_objCommonMethods.HeaderCheckDisable = true;
            }
            catch (Exception oEx)
            {
                MainUserControl.LogError(CLASS_NAME, "AssignDataTable", oEx);
            }
        }

        /// <summary>
        /// Records the value and sets the header checkbox's Checked state; if m_CkBox is null, the
        /// exception is logged.
        /// </summary>
        public void CheckCkBox(bool p_Check)
        {
            try
            {
                CKBoxValue = p_Check;
                m_CkBox.Checked = p_Check;
            }
            catch (Exception oEx)
            {
                MainUserControl.LogError(CLASS_NAME, "CheckCkBox", oEx);
            }
        }
        /// <summary>
        /// Shows p_folderName in the header label in place of the designer text "Tasks".
        /// </summary>
        public void UpdateCurrentFolderName(string p_folderName)
        {
            try
            {
                label_SectionName.Text = p_folderName;
            }
            catch (Exception oEx)
            {
                MainUserControl.LogError(CLASS_NAME, "UpdateCurrentFolderName", oEx);
            }
        }
        /// <summary>
        /// Asks the grid to rebuild its view after moving to the UI thread; errors are logged under
        /// the name "Refresh".
        /// </summary>
        public void UpdateTasksViewUserCtrl()
        {
            try
            {
                if (sysDataGridViewTasks.InvokeRequired)
                {
                    sysDataGridViewTasks.Invoke(new m_Refresh(UpdateTasksViewUserCtrl));
                    return;
                }
                sysDataGridViewTasks.UpdateSysGridView();
            }
            catch (Exception oEx)
            {
                MainUserControl.LogError(CLASS_NAME, "Refresh", oEx);
            }
        }
        /// <summary>
        /// Clears the grid through its own ClearSysGridView and disables the header checkbox,
        /// unlike ClearTasksViewUserCtrl, which only empties the cached table's rows.
        /// </summary>
        public void ClearCatchedGridValue()
        {
            try
            {
                if (sysDataGridViewTasks.InvokeRequired)
                {
                    sysDataGridViewTasks.Invoke(new m_Clear(ClearCatchedGridValue));
                    return;
                }
                sysDataGridViewTasks.ClearSysGridView();
                if (m_CkBox != null)
                    m_CkBox.Enabled = false;
            }
            catch (Exception oEx)
            { 
                MainUserControl.LogError(CLASS_NAME, "ClearTasksViewUserCtrl", oEx);
            }
        }

        /// <summary>
        /// All command-key handling goes to the helper, which decides the return value.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return m_objCommonMethods.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Empties the rows of the grid's cached table, keeping its columns, and disables the
        /// header checkbox.
        /// </summary>
        public void ClearTasksViewUserCtrl()
        {
            try
            {
                if (sysDataGridViewTasks.InvokeRequired)
                {
                    sysDataGridViewTasks.Invoke(new m_Clear(ClearTasksViewUserCtrl));
                    return;
                }
                if (sysDataGridViewTasks.m_dtCacheSource != null)
                    sysDataGridViewTasks.m_dtCacheSource.Rows.Clear();
                if (m_CkBox != null)
                    m_CkBox.Enabled = false;
            }
            catch (Exception oEx)
            {
                MainUserControl.LogError(CLASS_NAME, "ClearTasksViewUserCtrl", oEx);
            }
        }
        
        /// <summary>
        /// Stores the value without touching the checkbox or the rows.
        /// </summary>
        public void StoreCkBoxValue(bool p_Check)
        {
            try
            {
                CKBoxValue = p_Check;
            }
            catch (Exception oEx)
            {
                MainUserControl.LogError(CLASS_NAME, "CheckCkBox", oEx);
            }
        }        
        #endregion Public Member Functions
        #region Events
        /// <summary>
        /// A click on an Indeterminate box forces Unchecked before subscribers are told, so
        /// evt_TopCkBoxChecked gets a plain checked flag.
        /// </summary>
        private void m_CkBox_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (m_CkBox.CheckState == CheckState.Indeterminate)
                    m_CkBox.CheckState = CheckState.Unchecked;

                if (null != evt_TopCkBoxChecked)
                    this.evt_TopCkBoxChecked(m_CkBox.Checked);
            }
            catch (Exception oEx)
            {
                MainUserControl.LogError(CLASS_NAME, "m_CkBox_MouseClick", oEx);
            }
        }

        /// <summary>
        /// Writes the checkbox state into the "Select All" column of every cached row, then
        /// repaints the grid; with three cached rows and a checked box, all three rows get "Select
        /// All" = true.
        /// </summary>
        private void m_CkBox_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // A false flag suppresses exactly one event and then resets itself.
                if (!ProcessChkedChange)
                {
                    ProcessChkedChange = true;
                    return;
                }

                // Unchecked and Indeterminate both fall to the else branch and clear every row.
                if (m_CkBox.CheckState == CheckState.Checked)
                {
                    if (null != sysDataGridViewTasks.m_dtCacheSource)
                    {
                        for (int qIndex = 0; qIndex < sysDataGridViewTasks.m_dtCacheSource.Rows.Count; qIndex++)
                            sysDataGridViewTasks.m_dtCacheSource.Rows[qIndex]["Select All"] = true;
                    }
                }
                else
                {
                    if (null != sysDataGridViewTasks.m_dtCacheSource)
                    {
                        for (int qIndex = 0; qIndex < sysDataGridViewTasks.m_dtCacheSource.Rows.Count; qIndex++)
                            sysDataGridViewTasks.m_dtCacheSource.Rows[qIndex]["Select All"] = false;
                    }
                }
                this.sysDataGridViewTasks.Refresh();
             }
            catch (Exception oEx)
            { 
                MainUserControl.LogError(CLASS_NAME, "m_CkBox_CheckedChanged", oEx);
            }
        }

        /// <summary>
        /// For header cells (RowIndex -1) of Bitmap-typed columns, draws the image stored under the
        /// column's "Image" extended property, stretched to the cell bounds, and marks the paint
        /// handled; the column is looked up by e.ColumnIndex in m_DataTable, so grid columns must
        /// line up with that table's columns.
        /// </summary>
        private void sysDataGridViewTasks_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (null != sysDataGridViewTasks)
                {
                    if (e.RowIndex == -1 && m_DataTable.Columns[e.ColumnIndex].DataType == typeof(Bitmap))
                    {
                        e.Graphics.DrawImage((Image)(m_DataTable.Columns[e.ColumnIndex].ExtendedProperties["Image"]), e.CellBounds);
                        e.Handled = true;
                    }
                }
            }
            catch (Exception oEx)
            {
                MainUserControl.LogError(CLASS_NAME, "sysDataGridViewTasks_CellPainting", oEx);
            }
        }
       
        private bool sysDataGridViewTasks_event_LoadVirtulRow_Gridview(object sender, DevComponents.DotNetBar.SuperGrid.GridVirtualRowEventArgs e)
        {
            try
            {
                // The grid asks for each virtual row on demand. The row is built from the filtered
                // table, and false is returned if building it throws.
                return m_objCommonMethods.AddRowObject(ref sysDataGridViewTasks.m_dtFilteredSource, e);
            }
            catch (Exception oEx)
            {
                MainUserControl.LogError(CLASS_NAME, " sysDataGridViewMails_event_LoadVirtulRow_Gridview", oEx);
            }
            // Reached only when building the row threw.
            return false;
        }

        /// <summary>
        /// A click on the first column header toggles the header checkbox: the column's Tag holds
        /// the current state (null converts to false) and its inverse is passed to the helper, so a
        /// Tag of true leads to HeaderCheckBox_CheckedChanged(false).
        /// </summary>
        private void sysDataGridViewTasks_ColumnHeaderClick(object sender, DevComponents.DotNetBar.SuperGrid.GridColumnHeaderClickEventArgs e)
        {
            var checkValue = Convert.ToBoolean(e.GridColumn.Tag);

            try
            {
                if (e.GridColumn.ColumnIndex == 0)
                {
                    m_objCommonMethods.HeaderCheckBox_CheckedChanged(!checkValue);
                }
            }
            catch (Exception oEx)
            {
                MainUserControl.LogError(CLASS_NAME, "sysDataGridViewTasks_ColumnHeaderClick", oEx);
            }
        }

        private void sysDataGridViewTasks_KeyDown(object sender, KeyEventArgs e)
        {
            
        }

        /// <summary>
        /// An Up or Down key moves the active row; its "Tag" cell is read as a GenericItemID, kept
        /// in f_MailObj and raised through eGetTaskObject, and focus then returns to the grid.
        /// </summary>
        private void sysDataGridViewTasks_KeyUp(object sender, KeyEventArgs e)
        {
            DevComponents.DotNetBar.SuperGrid.GridRow row = null;
            Mail mail = null;
            try
            {
                if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
                {
                    row = (DevComponents.DotNetBar.SuperGrid.GridRow)this.sysDataGridViewTasks.PrimaryGrid.ActiveRow;
                    
                    GenericItemID gmm = (GenericItemID)row["Tag"].Value;

                    f_MailObj = gmm;
                    eGetTaskObject(gmm);
                    sysDataGridViewTasks.Focus();
                }
            }
            catch (Exception oEx)
            {
            }
        }

        /// <summary>
        /// Copies each row's checked state into its "Select All" cell, so the selection is kept in
        /// the row data as well as in the grid's check mark.
        /// </summary>
        private void sysDataGridViewTasks_AfterCheck(object sender, DevComponents.DotNetBar.SuperGrid.GridAfterCheckEventArgs e)
        {
            try
            {
                var row = (DevComponents.DotNetBar.SuperGrid.GridRow)e.Item;

                if (row.Checked)
                {
                    row["Select All"].Value = true;
                    row.Checked = true;
                }
                else
                {
                    row["Select All"].Value = false;
                    row.Checked = false;
                }
            }
            catch (Exception Ex)
            {
                MainUserControl.LogError(CLASS_NAME, " sysDataGridViewTasks_AfterCheck", Ex);
            }
        }

        /// <summary>
        /// Handles a data cell click: records the cell position, enables Export Selected, raises
        /// evt_RightClick for a right click, and raises eGetTaskObject when the clicked item
        /// differs from the one last sent.
        /// </summary>
        private void sysDataGridViewTasks_CellClick(object sender, DevComponents.DotNetBar.SuperGrid.GridCellClickEventArgs e)
        {
            string currMailID = string.Empty;
            DevComponents.DotNetBar.SuperGrid.GridRow row = null;
           
            try
            {
                // Any cell click marks the next evt_RightClick as not coming from the export
                // button.
                m_bIsExportSelected = false;

                // Header cells report row -1 and are ignored.
                if (e.GridCell.RowIndex == -1)
                    return;

               

                DataTable dt_GridSource = (DataTable)this.sysDataGridViewTasks.PrimaryGrid.DataSource;
                f_drTemp = (DevComponents.DotNetBar.SuperGrid.GridRow)this.sysDataGridViewTasks.PrimaryGrid.ActiveRow;

                RowIndex = e.GridCell.RowIndex;
                ColumnIndex = e.GridCell.ColumnIndex;
                if (RowIndex >= 0)
                {
                    btn_Exportselected.Enabled = true;
                }
                // evt_RightClick is raised before the selection check below and carries the active
                // row's item.
                if (e.MouseEventArgs.Button == MouseButtons.Right)
                {
                    if (null != evt_RightClick)
                        this.evt_RightClick(f_drTemp["Tag"].Value, this.RowIndex, this.ColumnIndex, m_bIsExportSelected);
                }

                
                // Items are compared by m_strGenericID: if "A" was sent last, a click on the row
                // holding "B" sends B, and a second click on B sends nothing.
                if (f_MailObj != null)
                {
                    GenericItemID currObj = (GenericItemID)f_MailObj;
                    if (currObj.m_strGenericID != ((GenericItemID)f_drTemp["Tag"].Value).m_strGenericID)
                    {
                        // The new item comes from the clicked cell's own row, while the comparison
                        // above used the active row.
                        row = e.GridCell.GridRow;
                        if (row != null)
                        {
                            f_MailObj = (GenericItemID)row["Tag"].Value;
                            currMailID = ((GenericItemID)f_MailObj).m_strGenericID;
                        }

                        eGetTaskObject(f_MailObj);
                    }
                }
                else
                {
                    // Nothing has been sent yet, so the active row's item is sent without
                    // comparison.
                    f_MailObj = f_drTemp["Tag"].Value;
                    eGetTaskObject(f_MailObj);
                }
                sysDataGridViewTasks.Focus();
            }
            catch (Exception oEx)
            {
                MainUserControl.LogError(CLASS_NAME, "sysDataGridViewTasks_CellClick", oEx);
            }
        }

        /// <summary>
        /// Disposes the column table and the grid; Dispose calls this whatever its disposing flag
        /// is.
        /// </summary>
        protected void DisposeMembers()
        {
            try
            {
                if (m_DataTable != null)
                    m_DataTable.Dispose();
                if (sysDataGridViewTasks != null)
                    sysDataGridViewTasks.Dispose();
            }
            catch (Exception oEx)
            {
                MainUserControl.LogError(CLASS_NAME, "  DisposeMembers", oEx);
            }
        }

         /// <summary>
         /// Lets a host set the header checkbox state through the same helper call that a
         /// first-column header click uses.
         /// </summary>
         public void HeaderCheckBox_CheckedChanged(bool CheckBoxVal)
        {
            m_objCommonMethods.HeaderCheckBox_CheckedChanged(CheckBoxVal);
        }
        
        /// <summary>
        /// Custom delegate method holds all the method , to be 
        /// triggered when the Header checkbox is clicked in the FileView
        /// </summary>
        public delegate void del_TopCkBoxChecked(bool p_Checked);

        /// <summary>
        /// Custom delegate method holds all the method , to be 
        /// triggered when the RTypeContextmenu control is clicked
        /// in the FileView
        /// </summary>
        public delegate void del_RightClick(Object p_MailId, int RowIndex, int ColumnIndex, bool m_bIsExportSelected);
        /// <summary>
        /// Raised with a row's "Tag" object when a click or an Up/Down key selects a different
        /// item.
        /// </summary>
        public event GetTaskObject eGetTaskObject;
        public delegate void GetTaskObject(Object p_TaskObj);

        /// <summary>
        /// Raises evt_RightClick for the active row with the export flag set, passing the row and
        /// column of the last cell click; the button is enabled only after such a click.
        /// </summary>
        private void btn_Exportselected_Click(object sender, EventArgs e)
        {
            try
            {
                f_drTemp = (DevComponents.DotNetBar.SuperGrid.GridRow)this.sysDataGridViewTasks.PrimaryGrid.ActiveRow;
                m_bIsExportSelected = true;
                if (this.evt_RightClick != null)
                {
                    if (null != evt_RightClick)
                        evt_RightClick(f_drTemp["Tag"].Value, this.RowIndex, this.ColumnIndex, m_bIsExportSelected);
                }
                
            }
            catch (Exception oEx)
            {
                MainUserControl.LogError(CLASS_NAME, "btn_Exportselected_Click", oEx);
            }
        }
        #endregion Events
        #region Delegates

        /// <summary>
        /// Delegate types for Control.Invoke, matching the methods that call themselves again on
        /// the UI thread.
        /// </summary>
        delegate void m_Clear();
        delegate void m_AssignDataTable(DataTable p_Dt);
        delegate void m_Refresh();

        #endregion Delegates

        /// <summary>
        /// Disposes the designer components only when disposing is true, but always runs
        /// DisposeMembers before the base disposal; its errors are logged and do not stop
        /// base.Dispose.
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
            catch (Exception oEx)
            {
                MainUserControl.LogError(CLASS_NAME, "  Dispose", oEx);
            }
            base.Dispose(disposing);
        }
    }
}

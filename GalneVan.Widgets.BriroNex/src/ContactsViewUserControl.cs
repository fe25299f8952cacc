/*
 * Shows contact rows in a virtual SuperGrid whose columns are built from a DataTable schema, and
 * reports which contact the user picked through events. The column-table constructor runs
 * AddColumns, which turns each source column into a grid column through addColToSysGridview and
 * records each name's position in m_ColumnNameAndColIndex. AddRowObject later reads that map to
 * copy values from the grid's m_dtFilteredSource into each virtual row. Cell clicks, arrow keys
 * and shortcut keys read the row's "Tag" value and pass it to eGetContactObject or evt_RightClick.
 * Selection lives in the "Select All" column of the grid's m_dtCacheSource and is mirrored into
 * each row's Checked state, the m_CkBox header checkbox and the column 0 header image, with
 * ProcessChkedChange keeping programmatic checkbox changes from rewriting the cache. Public
 * methods that touch the grid first marshal to the UI thread with Invoke, and errors are logged
 * through MainUserControl.LogError instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TORTEZA.SysMessagingItems;
using GalneVan.Tools.SysGridView2;
using GalneVan.Tools.SysGridView2.Enumerators;
using DevComponents.DotNetBar.SuperGrid;
using GalneVan.Tools.AlvaVan;

namespace GalneVan.Widgets.BriroNex
{
    public partial class ContactsViewUserControl : MVPUserControlView
    {
        /// <summary>
        /// Source name passed with every log entry written by this control, so logged errors can be
        /// traced back to it.
        /// </summary>
        private const string CLASS_NAME = "ContactsViewUserControl";
        /// <summary>
        /// Header select-all checkbox. CellClick and RowsAdded move its CheckState between Checked,
        /// Indeterminate and Unchecked, and several methods test it for null before touching it.
        /// </summary>
        CheckBox m_CkBox;
        /// <summary>
        /// Selection value stored by CheckCkBox and StoreCkBoxValue and applied to rows when
        /// RowsAdded fires.
        /// </summary>
        private bool CKBoxValue;
        /// <summary>
        /// Starts true in both constructors. Code that sets CheckState itself clears it first, so
        /// m_CkBox_CheckedChanged ignores that one change.
        /// </summary>
        private bool ProcessChkedChange;
        /// <summary>
        /// Column definition table from the constructor. CellPainting indexes its columns by grid
        /// column index, and DisposeMembers disposes it.
        /// </summary>
        DataTable m_DataTable;
        /// <summary>
        /// Holds the shortcut key dictionary, which is refreshed from ResourceFetcher on every
        /// ProcessCmdKey call.
        /// </summary>
        Common m_objCommon;
        /// <summary>
        /// Contact last passed to eGetContactObject by a click or by KeyUp, and null until the
        /// first one. CellClick compares against it so that the same contact is not reported twice.
        /// </summary>
        object f_ContactObj;
        /// <summary>
        /// Map from column name to index, built once by AddColumns and read by AddRowObject. With
        /// the parameterless constructor it stays null until AddColumns is called.
        /// </summary>
        Dictionary<string, int> m_ColumnNameAndColIndex;
        /// <summary>
        /// Raised with a row's "Tag" value when the current contact changes by click, arrow key or
        /// shortcut. Several raises call Invoke without a null check, and with no subscriber those
        /// calls throw and the exception is logged.
        /// </summary>
        public event GetContactObject eGetContactObject;
        /// <summary>
        /// Tells subscribers about header checkbox changes: true from CellClick when ticks appear
        /// or every row is ticked, false when the last tick goes, and the box's Checked value after
        /// a mouse click on it.
        /// </summary>
        public event del_TopCkBoxChecked evt_TopCkBoxChecked;
        /// <summary>
        /// Raised for a right-click on a cell and for the Export selected button; the final bool
        /// tells the two apart.
        /// </summary>
        public event del_RightClick evt_RightClick;
        /// <summary>
        /// Last value applied by HeaderCheckBox_CheckedChanged. AssignDataTable and
        /// ClearContactsViewUserCtrl reset it to false.
        /// </summary>
        public bool HeaderCheckboxVal = false;
        /// <summary>
        /// While true, HeaderCheckBox_CheckedChanged does nothing. This class only ever sets it to
        /// true, so select-all works only after a caller clears this public field.
        /// </summary>
        public bool HeaderCheckDisable = true;
        /// <summary>
        /// False after any cell click and true during an export click; it is sent as the last
        /// argument of evt_RightClick.
        /// </summary>
        bool m_bIsExportSelected;
        /// <summary>
        /// Grid row index of the last clicked cell, reused by the export button; it is 0 until the
        /// first click.
        /// </summary>
        int RowIndex;
        /// <summary>
        /// Grid column index of the last clicked cell, passed on together with RowIndex.
        /// </summary>
        int ColumnIndex;
        /// <summary>
        /// Row that was active at the last click or export; its "Tag" cell holds the contact object
        /// sent to subscribers.
        /// </summary>
        GridRow f_drTemp;

        /// <summary>
        /// Kind of grid column to build. AddColumns picks one from each source column's DataType,
        /// and addColToSysGridview has a case for each value.
        /// </summary>
        internal enum ColumnType
        {
            String = 0,
            Images = 1,
            CheckBox = 2,
            DateTime = 3,
            Double = 4,
            Bitmap = 5,
        }

        /// <summary>
        /// Receives the row's "Tag" value, which ProcessCmdKey, KeyUp and CellClick treat as a
        /// GenericItemID.
        /// </summary>
        public delegate void GetContactObject(object p_ContactObj);
        /// <summary>
        /// p_MailId receives the row's "Tag" value, not its "Mail Id" cell. RowIndex and
        /// ColumnIndex come from the last clicked cell.
        /// </summary>
        public delegate void del_RightClick(object p_MailId, int RowIndex, int ColumnIndex, bool m_bIsExportSelected);
        /// <summary>
        /// Carries the header checkbox state to subscribers.
        /// </summary>
        public delegate void del_TopCkBoxChecked(bool p_Checked);

        /// <summary>
        /// Builds no columns itself. AddColumns must run before rows load, because AddRowObject
        /// needs m_ColumnNameAndColIndex.
        /// </summary>
        public ContactsViewUserControl()
        {
            CKBoxValue = false;
            ProcessChkedChange = true;
            m_DataTable = null;
            m_objCommon = new Common();
            f_ContactObj = null;
            m_ColumnNameAndColIndex = null;
            RowIndex = 0;
            ColumnIndex = 0;
            f_drTemp = null;
            InitializeComponent();
        }

        /// <summary>
        /// Field defaults are set before InitializeComponent creates the grid. The grid is then
        /// switched to virtual, fast mode before columns are added, and the header images come last
        /// because they look up columns 0, 1 and 2, which AddColumns has just created.
        /// </summary>
        public ContactsViewUserControl(DataTable p_ColsDataTable)
        {
            CKBoxValue = false;
            ProcessChkedChange = true;
            m_DataTable = null;
            m_objCommon = new Common();
            f_ContactObj = null;
            m_ColumnNameAndColIndex = null;
            RowIndex = 0;
            ColumnIndex = 0;
            f_drTemp = null;
            InitializeComponent();
            // Kept so that CellPainting can read column types and header images by index.
            m_DataTable = p_ColsDataTable;
            sysDataGridViewContacts.VirtualMode = true;
            sysDataGridViewContacts.GridMode = GalneVan.Tools.SysGridView2.Enumerators.Mode.Fast;
            AddColumns(m_DataTable);
            // Starts with an unchecked header image, which also stores false in column 0's Tag for
            // the first header click.
            SetHeaderCheckBoxImage(false);
            SetHeaderColumnImage();
        }

        #region * Form Events *
        /// <summary>
        /// Swaps the text headers "Icon" and "Image" for icons. The test is on header text, which
        /// AddColumns took from each column's Caption, so a column at position 1 or 2 with another
        /// caption keeps its text.
        /// </summary>
        private void SetHeaderColumnImage()
        {
            try
            {
                if (sysDataGridViewContacts.PrimaryGrid != null && sysDataGridViewContacts.PrimaryGrid.Columns != null && sysDataGridViewContacts.PrimaryGrid.Columns.Count > 0)
                {
                    // Assumes at least three columns, with the icon and attachment columns at
                    // positions 1 and 2. Fewer columns throw and are logged.
                    GridColumn Gc = sysDataGridViewContacts.PrimaryGrid.Columns[1];
                    if (Gc.HeaderText == "Icon")
                    {
                        Gc.HeaderText = "";
                        Gc.HeaderStyles.Default.Image = GalneVan.Widgets.BriroNex.Properties.Resources.page;
                        Gc.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                    }
                    Gc = sysDataGridViewContacts.PrimaryGrid.Columns[2];
                    if (Gc.HeaderText == "Image")
                    {
                        Gc.HeaderText = "";
                        Gc.HeaderStyles.Default.Image = GalneVan.Widgets.BriroNex.Properties.Resources.Attachment;
                        Gc.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                    }
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "SetHeaderColumnImage", ex);
            }
        }

        internal delegate void SetHeaderCheckBoxImageDelegate(bool HeaderCheckBoxVal);
        /// <summary>
        /// Shows a checked or unchecked image in the column 0 header to match the select-all state.
        /// The constructor calls it with false, and HeaderCheckBox_CheckedChanged calls it with the
        /// new value.
        /// </summary>
        internal void SetHeaderCheckBoxImage(bool HeaderCheckBoxVal)
        {
            try
            {
                // Marshals to the UI thread. Invoke blocks until the grid thread has finished the
                // update.
                if (this.sysDataGridViewContacts.InvokeRequired)
                {
                    this.sysDataGridViewContacts.Invoke(new SetHeaderCheckBoxImageDelegate(this.SetHeaderCheckBoxImage), HeaderCheckBoxVal);
                }
                else
                {
                    if (sysDataGridViewContacts.PrimaryGrid != null && sysDataGridViewContacts.PrimaryGrid.Columns != null && sysDataGridViewContacts.PrimaryGrid.Columns.Count > 0)
                    {
                        // Column 0 is taken to be the select-all checkbox column. Its Tag keeps
                        // the current header state for ColumnHeaderClick.
                        GridColumn Gc = sysDataGridViewContacts.PrimaryGrid.Columns[0];
                        if (HeaderCheckBoxVal)
                        {
                            Gc.HeaderStyles.Default.Image = GalneVan.Widgets.BriroNex.Properties.Resources.Checked_10x10;
                            Gc.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                            // The bool goes into Tag so that the next header click can read it
                            // back with Convert.ToBoolean and toggle it.
                            Gc.Tag = HeaderCheckBoxVal;
                        }
                        else
                        {
                            Gc.HeaderStyles.Default.Image = GalneVan.Widgets.BriroNex.Properties.Resources.Unchecked_10x10;
                            Gc.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                            Gc.Tag = HeaderCheckBoxVal; ;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "SetHeaderCheckBoxImage", ex);
            }
        }

        /// <summary>
        /// Builds grid columns from the columns of p_dtColumns. For example, a table with Select
        /// All (bool), Icon (byte[]), Name (string) and Sent (DateTime) gives a 22 pixel checkbox
        /// column, a 25 pixel image column and two auto-sized read-only columns, with the map
        /// Select All=0, Icon=1, Name=2, Sent=3.
        /// </summary>
        internal void AddColumns(DataTable p_dtColumns)
        {
            bool bHidden = false;
            Image imgDrag;
            // Stays null for every column, so each column gets a text header from its Caption or
            // name.
            imgDrag = null;
            try
            {
                // A null table, a table without columns or a missing grid leaves the grid as it
                // was, without logging.
                if (p_dtColumns != null)
                {
                    if (p_dtColumns.Columns.Count > 0)
                    {
                        if (this.sysDataGridViewContacts != null)
                        {
                            // Columns are only built once; a grid that already has columns keeps
                            // them.
                            if (this.sysDataGridViewContacts.PrimaryGrid.Columns.Count <= 0)
                            {
                                // A fresh map is created only on the first build; later calls
                                // leave both the grid and the map unchanged.
                                m_ColumnNameAndColIndex = new Dictionary<string, int>();
                                for (int i = 0; i < p_dtColumns.Columns.Count; i++)
                                {
                                    try
                                    {
                                        // A missing "Hidden" extended property converts to false,
                                        // so the column is shown. The flag is inverted because the
                                        // final argument becomes GridColumn.Visible.
                                        bHidden = Convert.ToBoolean(p_dtColumns.Columns[i].ExtendedProperties["Hidden"]);
                                        // DataColumn.Caption returns ColumnName when no caption
                                        // was set, so the fallback below only covers a caption set
                                        // to an empty string.
                                        string columnText = p_dtColumns.Columns[i].Caption;
                                        if (string.IsNullOrEmpty(columnText)) { columnText = p_dtColumns.Columns[i].ColumnName; }
                                        if (p_dtColumns.Columns[i].DataType == typeof(bool))
                                        {
                                            addColToSysGridview(p_dtColumns.Columns[i].ColumnName, columnText, ColumnType.CheckBox, imgDrag, !bHidden);
                                        }
                                        else if (p_dtColumns.Columns[i].DataType == typeof(byte[]))
                                        {
                                            addColToSysGridview(p_dtColumns.Columns[i].ColumnName, columnText, ColumnType.Images, imgDrag, !bHidden);
                                        }
                                        else if (p_dtColumns.Columns[i].DataType == typeof(DateTime))
                                        {
                                            addColToSysGridview(p_dtColumns.Columns[i].ColumnName, columnText, ColumnType.DateTime, imgDrag, !bHidden);
                                        }
                                        else if (p_dtColumns.Columns[i].DataType == typeof(double))
                                        {
                                            addColToSysGridview(p_dtColumns.Columns[i].ColumnName, columnText, ColumnType.Double, imgDrag, !bHidden);
                                        }
                                        else if (p_dtColumns.Columns[i].DataType == typeof(Bitmap))
                                        {
                                            // Bitmap columns map to the Images editor column
                                            // rather than to ColumnType.Bitmap.
                                            addColToSysGridview(p_dtColumns.Columns[i].ColumnName, columnText, ColumnType.Images, imgDrag, !bHidden);
                                        }
                                        else
                                        {
                                            addColToSysGridview(p_dtColumns.Columns[i].ColumnName, columnText, ColumnType.String, imgDrag, !bHidden);
                                        }
                                        // The column's index in the source table is recorded per
                                        // name. Columns are added in the same order, so the index
                                        // is also the grid column position. A duplicate name
                                        // throws, is logged, and leaves that column out of the map
                                        // after its grid column was added.
                                        this.m_ColumnNameAndColIndex.Add(p_dtColumns.Columns[i].ColumnName, i);
                                    }
                                    catch (Exception ex)
                                    {
                                        MainUserControl.LogError(CLASS_NAME, "AddColumns", ex);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "AddColumns", ex);
            }
        }

        /// <summary>
        /// Creates one read-only GridColumn of the given kind and appends it to PrimaryGrid, so the
        /// columns end up in call order. A non-null ColumnImage replaces the header text with that
        /// image. Exceptions are logged under the method name addColToTreeListView.
        /// </summary>
        private void addColToSysGridview(string p_ColName, string p_ColText, ColumnType p_ColType, Image ColumnImage, bool Hidden)
        {
            GridColumn GC = null;
            try
            {
                switch (p_ColType)
                {
                    case ColumnType.String:
                        GC = new GridColumn();
                        GC.DataType = typeof(string);
                        GC.Name = p_ColName;
                        // The parameter named Hidden carries visibility: true means shown.
                        GC.Visible = Hidden;
                        GC.HeaderStyles.Default.Image = ColumnImage;
                        GC.AutoSizeMode = ColumnAutoSizeMode.AllCells;
                        GC.ReadOnly = true;
                        GC.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        if (ColumnImage != null)
                        {
                            GC.HeaderText = "";
                            GC.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            GC.HeaderText = p_ColText;
                        }
                        this.sysDataGridViewContacts.PrimaryGrid.Columns.Add(GC);
                        break;
                    case ColumnType.CheckBox:
                        GC = new GridColumn();
                        GC.DataType = typeof(bool);
                        // Checkbox columns get no filter editor, no sorting and a fixed 22 pixel
                        // width.
                        GC.FilterEditType = DevComponents.DotNetBar.SuperGrid.FilterEditType.None;
                        GC.Name = p_ColName;
                        GC.HeaderStyles.Default.Image = ColumnImage;
                        GC.Width = 22;
                        GC.ResizeMode = ColumnResizeMode.MoveFollowingElements;
                        GC.ReadOnly = true;
                        GC.ColumnSortMode = ColumnSortMode.None;
                        GC.Visible = Hidden;
                        if (ColumnImage != null)
                        {
                            GC.HeaderText = "";
                            GC.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            // The "Select All" checkbox column gets a blank header with filtering
                            // and sorting turned off, so a header click is free to act as the
                            // select-all toggle.
                            if (p_ColText == "Select All")
                            {
                                // Matching is on p_ColText, the caption, so a bool column with any
                                // other caption keeps its text header and its filtering settings.
                                GC.HeaderText = "";
                                GC.FilterEditType = DevComponents.DotNetBar.SuperGrid.FilterEditType.None;
                                GC.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                                GC.SortDirection = SortDirection.None;
                                GC.SortIndicator = DevComponents.DotNetBar.SuperGrid.SortIndicator.None;
                                GC.SortCycle = SortCycle.NotSet;
                            }
                            else
                                GC.HeaderText = p_ColText;
                        }
                        this.sysDataGridViewContacts.PrimaryGrid.Columns.Add(GC);
                        break;
                    case ColumnType.Images:
                        GC = new GridColumn();
                        GC.EditorType = typeof(MyGridImageEditControl);
                        GC.EditorParams = new object[] { null, ImageSizeMode.Zoom };
                        GC.Name = p_ColName;
                        GC.Visible = Hidden;
                        // Fixed 25 pixel width with resizing off; the Zoom size mode scales each
                        // picture to fit the cell.
                        GC.Width = 25;
                        GC.ResizeMode = ColumnResizeMode.None;
                        GC.ReadOnly = true;
                        GC.HeaderStyles.Default.Image = ColumnImage;
                        // Cells of this column hold Image objects; AddRowObject converts byte
                        // arrays to Image before storing them.
                        GC.DataType = typeof(Image);
                        if (ColumnImage != null)
                        {
                            GC.HeaderText = "";
                            GC.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            GC.HeaderText = p_ColText;
                        }
                        GC.FilterEditType = DevComponents.DotNetBar.SuperGrid.FilterEditType.None;
                        GC.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                        this.sysDataGridViewContacts.PrimaryGrid.Columns.Add(GC);
                        GC.ColumnSortMode = ColumnSortMode.None;
                        break;
                    case ColumnType.Bitmap:
                        GC = new GridColumn();
                        GC.Name = p_ColName;
                        GC.Visible = Hidden;
                        GC.Width = 25;
                        GC.ResizeMode = ColumnResizeMode.None;
                        GC.ReadOnly = true;
                        GC.HeaderStyles.Default.Image = ColumnImage;
                        // This kind keeps raw byte arrays as its data type and uses the default
                        // cell editor, unlike the Images kind.
                        GC.DataType = typeof(byte[]);
                        if (ColumnImage != null)
                        {
                            GC.HeaderText = "";
                            GC.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            GC.HeaderText = p_ColText;
                        }
                        GC.FilterEditType = DevComponents.DotNetBar.SuperGrid.FilterEditType.None;
                        GC.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                        this.sysDataGridViewContacts.PrimaryGrid.Columns.Add(GC);
                        break;
                    case ColumnType.DateTime:
                        GC = new GridColumn();
                        GC.Name = p_ColName;
                        // The header text set here is overwritten by the branch below in both
                        // cases.
                        GC.HeaderText = p_ColText;
                        GC.Visible = Hidden;
                        GC.AutoSizeMode = ColumnAutoSizeMode.AllCells;
                        GC.HeaderStyles.Default.Image = ColumnImage;
                        GC.ReadOnly = true;
                        GC.DataType = typeof(DateTime);
                        GC.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        if (ColumnImage != null)
                        {
                            GC.HeaderText = "";
                            GC.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            GC.HeaderText = p_ColText;
                        }
                        this.sysDataGridViewContacts.PrimaryGrid.Columns.Add(GC);
                        break;
                    case ColumnType.Double:
                        GC = new GridColumn();
                        GC.DataType = typeof(double);
                        GC.Name = p_ColName;
                        GC.Visible = Hidden;
                        GC.HeaderStyles.Default.Image = ColumnImage;
                        GC.AutoSizeMode = ColumnAutoSizeMode.AllCells;
                        GC.ReadOnly = true;
                        GC.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        if (ColumnImage != null)
                        {
                            GC.HeaderText = "";
                            GC.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            GC.HeaderText = p_ColText;
                        }
                        this.sysDataGridViewContacts.PrimaryGrid.Columns.Add(GC);
                        break;
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "addColToTreeListView", ex);
            }
        }

        private delegate void m_AssignDataTable(DataTable p_Dt);
        /// <summary>
        /// Hands a new table to the grid as its virtual data source. Cells are not copied here;
        /// AddRowObject fills each virtual row through the virtual row handler.
        /// </summary>
        public void AssignDataTable(DataTable p_DataTable)
        {
            try
            {
                if (sysDataGridViewContacts.InvokeRequired)
                {
                    // The call re-enters on the grid's thread with the same table, and the return
                    // keeps the calling thread from touching the grid.
                    sysDataGridViewContacts.Invoke(new m_AssignDataTable(AssignDataTable), p_DataTable);
                    return;
                }
                HeaderCheckboxVal = false;
                // Each new data source resets the header state to unchecked and re-enables the
                // checkbox only when data is present.
                sysDataGridViewContacts.SetVirtualDataSource(p_DataTable);
                // A null table still becomes the data source, but the checkbox's enabled state
                // stays as it was.
                if (p_DataTable != null && m_CkBox != null)
                    m_CkBox.Enabled = true;
                HeaderCheckDisable = true;
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "AssignDataTable", ex);
            }
        }

        private delegate void m_Refresh();
        /// <summary>
        /// Redraws the grid's data through UpdateSysGridView on the grid's thread; errors are
        /// logged under the name Refresh.
        /// </summary>
        public void UpdateContactsViewUserCtrl()
        {
            try
            {
                if (sysDataGridViewContacts.InvokeRequired)
                {
                    sysDataGridViewContacts.Invoke(new m_Refresh(UpdateContactsViewUserCtrl));
                    return;
                }
                sysDataGridViewContacts.UpdateSysGridView();
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "Refresh", ex);
            }
        }

        /// <summary>
        /// Stores the value for later RowsAdded calls and sets the header checkbox. Changing
        /// Checked raises the box's CheckedChanged event, so the selection handler can rewrite
        /// every cached row.
        /// </summary>
        public void CheckCkBox(bool p_Check)
        {
            try
            {
                CKBoxValue = p_Check;
                // m_CkBox is never assigned in the code shown; a null reference here is caught and
                // logged.
                m_CkBox.Checked = p_Check;
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "CheckCkBox", ex);
            }
        }

        internal delegate void Del_UpdateCurrentFolderName(string strFolderName);
        /// <summary>
        /// Shows the given name in label_SectionName, using the control's own thread check rather
        /// than the grid's.
        /// </summary>
        public void UpdateCurrentFolderName(string p_folderName)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Del_UpdateCurrentFolderName(this.UpdateCurrentFolderName), p_folderName);
                    return;
                }
                this.label_SectionName.Text = p_folderName;
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "UpdateCurrentFolderName", ex);
            }
        }

        /// <summary>
        /// Maps a key to a named shortcut and acts on "up", "down", "check" and "checkall"; other
        /// keys go to the base class.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Shortcut keys are looked up by the integer value of keyData, modifiers included. A
            // key with no entry matches no case and goes to the base handler.
            m_objCommon.m_strShortcutKeys = ResourceFetcher.LocalManager.m_dictShortcutKeys;
            // For example, Ctrl+A arrives as Keys.Control | Keys.A, which is 131072 + 65 = 131137,
            // and is looked up under that number.
            string strkeyBoardShortkeys = "";
            if (m_objCommon.m_strShortcutKeys.ContainsKey((int)keyData))
            {
                // When the key is absent, the string stays empty and the switch takes the default
                // branch.
                this.m_objCommon.m_strShortcutKeys.TryGetValue((int)keyData, out strkeyBoardShortkeys);
            }
            switch (strkeyBoardShortkeys)
            {
                // This method runs before the grid handles the key, so the row sent is the one
                // that was active when the key arrived; KeyUp later reports the row the grid moves
                // to.
                case "down":
                case "up":
                    try
                    {
                        GridRow dr = null;
                        dr = (GridRow)this.sysDataGridViewContacts.PrimaryGrid.ActiveRow;
                        GenericItemID ContactObj = (GenericItemID)dr["Tag"].Value;
                        eGetContactObject.Invoke(ContactObj);
                        sysDataGridViewContacts.Focus();
                    }
                    catch (Exception ex)
                    {
                        // Failures here, such as no active row or a missing subscriber, are logged
                        // and the key is still consumed.
                        MainUserControl.LogError(CLASS_NAME, "ProcessCmdKey", ex);
                    }
                    break;
                case "check":
                    try
                    {
                        GridRow dr = null;
                        dr = (GridRow)this.sysDataGridViewContacts.PrimaryGrid.ActiveRow;
                        // Toggles the active row. The row's built-in check decides, and the
                        // opposite value goes into both its "Select All" cell and its Checked
                        // flag.
                        if (dr.Checked == false)
                        {
                            dr["Select All"].Value = true;
                            dr.Checked = true;
                        }
                        else
                        {
                            dr["Select All"].Value = false;
                            dr.Checked = false;
                        }
                        sysDataGridViewContacts.Focus();
                    }
                    catch (Exception ex)
                    {
                        MainUserControl.LogError(CLASS_NAME, "ProcessCmdKey", ex);
                    }
                    break;
                case "checkall":
                    // The shortcut always selects all, unlike a header click, which toggles.
                    HeaderCheckBox_CheckedChanged((true));
                    break;
                default:
                    // The base result is ignored, and the method returns false whatever it
                    // reports.
                    base.ProcessCmdKey(ref msg, keyData);
                    break;
            }
            // Returns false for every key, including the handled shortcuts, so the grid still
            // receives them after this processing.
            return false;
        }

        private delegate void m_Clear();
        /// <summary>
        /// Empties the grid on its own thread and disables the header checkbox, since no rows
        /// remain to select. Errors are logged under the name ClearContactsViewUserCtrl.
        /// </summary>
        public void ClearCatchedGridValue()
        {
            try
            {
                if (sysDataGridViewContacts.InvokeRequired)
                {
                    sysDataGridViewContacts.Invoke(new m_Clear(ClearCatchedGridValue));
                    return;
                }
                // This clears the grid rows, whereas ClearContactsViewUserCtrl below only empties
                // the cached table and leaves the grid's data source in place.
                this.sysDataGridViewContacts.Rows.Clear();
                this.sysDataGridViewContacts.ClearSysGridView();
                if (m_CkBox != null)
                    m_CkBox.Enabled = false;
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "ClearContactsViewUserCtrl", ex);
            }
        }

        /// <summary>
        /// Removes all rows from the grid's cached table and disables the header checkbox; a null
        /// cache is skipped.
        /// </summary>
        public void ClearContactsViewUserCtrl()
        {
            try
            {
                if (sysDataGridViewContacts.InvokeRequired)
                {
                    sysDataGridViewContacts.Invoke(new m_Clear(ClearContactsViewUserCtrl));
                    return;
                }
                HeaderCheckboxVal = false;
                // m_dtCacheSource is the table that the select-all code and the CellClick counts
                // read, so clearing it also drops those counts to zero.
                if (this.sysDataGridViewContacts.m_dtCacheSource != null)
                    this.sysDataGridViewContacts.m_dtCacheSource.Rows.Clear();
                if (m_CkBox != null)
                    m_CkBox.Enabled = false;
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "ClearContactsViewUserCtrl", ex);
            }
        }

        /// <summary>
        /// Stores the selection value without touching the checkbox, so no CheckedChanged runs and
        /// the cached rows keep their values until RowsAdded applies it.
        /// </summary>
        public void StoreCkBoxValue(bool p_Check)
        {
            try
            {
                CKBoxValue = p_Check;
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "CheckCkBox", ex);
            }
        }

        /// <summary>
        /// Handles a cell click in a fixed order: reset the export flag, skip header clicks, record
        /// the active row and cell position, enable Export selected, raise evt_RightClick for the
        /// right button, bring the header checkbox in line when the "Select All" column was
        /// clicked, and last report the contact if it changed. An exception at any step, for
        /// example from a missing "Select All" column, is logged and the later steps are skipped.
        /// </summary>
        private void sysDataGridViewContacts_CellClick(object sender, GridCellClickEventArgs e)
        {
            String p_ID = string.Empty;
            GridRow dr = null;
            DataRow[] drResults = null;
            GenericItemID sContactID = null;
            try
            {
                // Resets the export flag so a right-click raised by this click is reported as a
                // plain right-click.
                m_bIsExportSelected = false; //Code added for Export selected
                // Clicks on the header row (-1) are ignored here; header clicks go to
                // ColumnHeaderClick.
                if (e.GridCell.RowIndex == -1) return;
                DataTable dt = (DataTable)this.sysDataGridViewContacts.PrimaryGrid.DataSource;
                this.f_drTemp = (GridRow)this.sysDataGridViewContacts.PrimaryGrid.ActiveRow;
                //GetRow
                RowIndex = e.GridCell.RowIndex;
                ColumnIndex = e.GridCell.ColumnIndex;
                if (!(RowIndex < 0))
                    btn_Exportselected.Enabled = true;
                //Right click
                if (e.MouseEventArgs.Button == MouseButtons.Right)
                {
                    // Always sent with m_bIsExportSelected false here, because the flag was reset
                    // at the top.
                    if (null != evt_RightClick)
                        evt_RightClick(this.f_drTemp["Tag"].Value, RowIndex, ColumnIndex, m_bIsExportSelected);
                }
                // Worked example with 5 rows: 5 ticked sets Checked and raises true, and 2 ticked
                // sets Indeterminate. With 0 ticked and the header Checked, the first pass moves
                // it to Indeterminate, then the second pass sets Unchecked and raises false.
                if (ColumnIndex == sysDataGridViewContacts.PrimaryGrid.Columns["Select All"].ColumnIndex)
                {
                    // Compares the grid's row count with the number of cached rows whose "Select
                    // All" value is true; when every row is ticked, the header checkbox moves to
                    // Checked, otherwise it moves to Indeterminate.
                    if (sysDataGridViewContacts.PrimaryGrid.Rows.Count == sysDataGridViewContacts.m_dtCacheSource.Select("[Select All] = true").Length)
                    {

                        // Only a change of state raises the event, so clicking again in a fully
                        // ticked grid sends nothing.
                        if (m_CkBox.CheckState == CheckState.Unchecked || m_CkBox.CheckState == CheckState.Indeterminate)
                        {
                            // ProcessChkedChange is cleared before CheckState is set so that
                            // m_CkBox_CheckedChanged skips one call and resets the flag, instead
                            // of rewriting "Select All" on every cached row.
                            this.ProcessChkedChange = false;
                            m_CkBox.CheckState = CheckState.Checked;
                            if (null != evt_TopCkBoxChecked)
                                evt_TopCkBoxChecked(true);
                        }
                    }
                    else
                    {
                        if (m_CkBox.CheckState == CheckState.Checked || m_CkBox.CheckState == CheckState.Unchecked)
                        {
                            // Moving from Unchecked to Indeterminate means the first tick
                            // appeared, so subscribers are told true.
                            if (m_CkBox.CheckState == CheckState.Unchecked)
                            {
                                if (null != evt_TopCkBoxChecked)
                                    evt_TopCkBoxChecked(true);
                            }
                            // Checked and Indeterminate both report Checked as true, so a change
                            // from Checked raises no CheckedChanged, and the cleared flag stays
                            // false until the next change arrives.
                            this.ProcessChkedChange = false;
                            m_CkBox.CheckState = CheckState.Indeterminate;
                        }
                    }
                    // Second pass with the same counts for false: when no row is ticked, the
                    // header returns to Unchecked. This runs after the first pass, so its state
                    // wins when the two disagree.
                    if (sysDataGridViewContacts.PrimaryGrid.Rows.Count == sysDataGridViewContacts.m_dtCacheSource.Select("[Select All] = false").Length)
                    {
                        if (m_CkBox.CheckState == CheckState.Checked || m_CkBox.CheckState == CheckState.Indeterminate)
                        {
                            this.ProcessChkedChange = false;
                            m_CkBox.CheckState = CheckState.Unchecked;
                            // The event is invoked here without a null check, unlike the other
                            // raises in this method; with no subscriber the call throws and falls
                            // into the catch below.
                            evt_TopCkBoxChecked.Invoke(false);
                        }
                    }
                    else
                    {
                        if (m_CkBox.CheckState == CheckState.Unchecked)
                        {
                            this.ProcessChkedChange = false;
                            m_CkBox.CheckState = CheckState.Indeterminate;
                        }
                    }
                }
                // f_ContactObj holds the contact last sent to eGetContactObject. Clicking another
                // cell of the same contact, matched by m_strGenericID, sends nothing again.
                if (f_ContactObj != null)
                {
                    // Compares by m_strGenericID, so two Tag objects with the same ID count as the
                    // same contact.
                    GenericItemID p_ContactID = (GenericItemID)f_ContactObj;
                    if (p_ContactID.m_strGenericID != ((GenericItemID)this.f_drTemp["Tag"].Value).m_strGenericID)
                    {

                        // The contact sent is taken from the clicked cell's row, while the
                        // comparison above used the active row.
                        dr = e.GridCell.GridRow;
                        if (dr != null)
                        {
                            f_ContactObj = (GenericItemID)dr["Tag"].Value;
                            p_ID = ((GenericItemID)f_ContactObj).m_strGenericID;
                        }
                        // When the clicked row is null, the previously stored contact is sent
                        // again.
                        eGetContactObject.Invoke(f_ContactObj);
                    }
                }
                else
                {
                    // On the first click since creation, the active row's Tag is stored and sent
                    // without a type check.
                    f_ContactObj = this.f_drTemp["Tag"].Value;
                    eGetContactObject.Invoke(f_ContactObj);
                }
                sysDataGridViewContacts.Focus();
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "sysDataGridViewMails_CellClick", ex);
            }
        }


        private void ContactsViewUserControl_Load(object sender, EventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "ContactsViewUserControl_Load", ex);
            }
        }

        /// <summary>
        /// An Indeterminate state is pushed to Unchecked first, so subscribers receive false rather
        /// than the true that Indeterminate reports through Checked.
        /// </summary>
        private void m_CkBox_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (m_CkBox.CheckState == CheckState.Indeterminate)
                    m_CkBox.CheckState = CheckState.Unchecked;

                if (null != evt_TopCkBoxChecked)
                    evt_TopCkBoxChecked.Invoke(m_CkBox.Checked);
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "m_CkBox_MouseClick", ex);
            }
        }

        /// <summary>
        /// Copies the header checkbox state into the "Select All" column of every cached row, then
        /// repaints the grid.
        /// </summary>
        private void m_CkBox_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // One-shot guard: a caller that sets ProcessChkedChange to false makes exactly one
                // CheckedChanged call return early, and that call re-arms the flag for later
                // changes.
                if (ProcessChkedChange == false)
                {
                    ProcessChkedChange = true;
                    return;
                }
                // Indeterminate is not Checked, so it also reaches the else branch below and
                // clears "Select All" on every cached row.
                if (m_CkBox.CheckState == CheckState.Checked)
                {
                    if (null != sysDataGridViewContacts.m_dtCacheSource)
                    {
                        for (int i = 0; i < sysDataGridViewContacts.m_dtCacheSource.Rows.Count; i++)
                            sysDataGridViewContacts.m_dtCacheSource.Rows[i]["Select All"] = true;
                    }
                }
                else
                {
                    if (null != sysDataGridViewContacts.m_dtCacheSource)
                    {
                        for (int i = 0; i < sysDataGridViewContacts.m_dtCacheSource.Rows.Count; i++)
                            sysDataGridViewContacts.m_dtCacheSource.Rows[i]["Select All"] = false;
                    }
                }
                this.sysDataGridViewContacts.Refresh();
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "m_CkBox_CheckedChanged", ex);
            }
        }

        private void sysDataGridViewContacts_RowEnter(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Keeps a row's "Select All" cell equal to its built-in check after the check changes.
        /// </summary>
        private void sysDataGridViewContacts_AfterCheck(object sender, GridAfterCheckEventArgs e)
        {
            try
            {
                GridRow dr = (GridRow)e.Item;
                if (dr.Checked == true)
                {
                    dr["Select All"].Value = true;
                    dr.Checked = true;
                }
                else
                {
                    dr["Select All"].Value = false;
                    dr.Checked = false;
                }

            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, " sysDataGridViewContacts_AfterCheck", ex);
            }
            finally { }

        }

        /// <summary>
        /// Reports the newly active row once an arrow key is released and stores it in
        /// f_ContactObj, so a later click on that same contact is not reported again. Only Up and
        /// Down count; other keys do nothing here.
        /// </summary>
        private void sysDataGridViewContacts_KeyUp(object sender, KeyEventArgs e)
        {
            GridRow dr = null;
            try
            {

                if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
                {
                    dr = (GridRow)this.sysDataGridViewContacts.PrimaryGrid.ActiveRow;
                    GenericItemID ContactObj = (GenericItemID)dr["Tag"].Value;
                    f_ContactObj = ContactObj;
                    eGetContactObject.Invoke(ContactObj);
                    sysDataGridViewContacts.Focus();
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, " sysDataGridViewContacts_KeyUp", ex);
            }
        }

        /// <summary>
        /// A header click on column 0 toggles select-all. For example, with Tag true from the last
        /// update, HeaderCheckBox_CheckedChanged receives false and unticks every row. Clicks on
        /// other headers are left to the grid.
        /// </summary>
        private void sysDataGridViewContacts_ColumnHeaderClick(object sender, GridColumnHeaderClickEventArgs e)
        {
            // Column 0's Tag holds the last header check value set by SetHeaderCheckBoxImage. A
            // null Tag converts to false, so the first click selects all.
            bool b_Toggle = Convert.ToBoolean(e.GridColumn.Tag); try
            {
                if (e.GridColumn.ColumnIndex == 0)
                {
                    HeaderCheckBox_CheckedChanged((!b_Toggle));
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "sysDataGridViewContacts_ColumnHeaderClick", ex);
            }
        }

        /// <summary>
        /// Returns true unless something outside AddRowObject throws, since AddRowObject logs its
        /// own errors.
        /// </summary>
        private bool sysDataGridViewContacts_event_LoadVirtulRow_Gridview(object sender, GridVirtualRowEventArgs e)
        {
            try
            {
                // Rows are filled from m_dtFilteredSource, while the select-all code writes to
                // m_dtCacheSource.
                AddRowObject(this.sysDataGridViewContacts.m_dtFilteredSource, e);
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, " sysDataGridViewContacts_event_LoadVirtulRow_Gridview", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills the cells of one virtual row. It looks up the cached row with the same "Mail Id"
        /// value, then walks every column of p_dataTable, finds the grid column by name and stores
        /// a converted value. Byte arrays become images, bitmaps come from the matched row, a
        /// leading Boolean drives the row check, and other values are copied. Values are read by
        /// the grid row's own index, except for Bitmap, the Image fallback and the leading Boolean,
        /// which use the "Mail Id" match.
        /// </summary>
        private bool AddRowObject(DataTable p_dataTable, DevComponents.DotNetBar.SuperGrid.GridVirtualRowEventArgs e)
        {
            bool blnResult = false;
            bool blnSendStatus = false;
            GridColumn col = null;
            try
            {
                GridRow dr = e.GridRow;
                GridPanel gridPanel = ((GridEventArgs)e).GridPanel;
                int CIndex = -1;
                // When no cached row matches, the Bitmap, Image and leading Boolean branches throw
                // on drResults[0], and the error is logged for that column only.
                DataRow[] drResults;
                // Looks up the cached row by its "Mail Id" value. Single quotes are doubled so the
                // value stays a valid literal in the DataTable filter expression, for example
                // O'Neil becomes 'O''Neil'.
                drResults = p_dataTable.Select("[Mail Id] = '" + Convert.ToString(dr["Mail Id"].Value).Replace("'", "''") + "'");
                // p_dataTable is dereferenced by Select above, so a null table throws before this
                // check and goes to the outer catch.
                if (p_dataTable != null)
                {
                    // Overwritten by each map lookup; it is -1 only before the first one.
                    int Index = -1;
                    int rowIndex = dr.Index;

                    //Load Columns
                    foreach (DataColumn Curr_column in p_dataTable.Columns)
                    {
                        try
                        {
                            CIndex++;
                            // Cache columns that are missing from the grid's column map are logged
                            // and skipped. Index is the grid column position recorded when the
                            // columns were built.
                            if (m_ColumnNameAndColIndex.ContainsKey(Curr_column.ColumnName))
                            {
                                this.m_ColumnNameAndColIndex.TryGetValue(Curr_column.ColumnName, out Index);
                            }
                            else
                            {
                                MainUserControl.LogInfo(CLASS_NAME, "AddRowObject", " Column_Name " + Curr_column.ColumnName + " doesnot match");
                                continue;
                            }
                            Image objImage = null; ;
                            Bitmap objBitmap = null;
                            // Branches on the type name of the cache column: "Byte[]" for byte
                            // arrays, "Image" or "Bitmap" for pictures, "Boolean" for bool, and
                            // everything else is copied as it is.
                            switch (Curr_column.DataType.Name)
                            {
                                case "Byte[]":
                                    // Cells are read by the grid row's own index into the cache
                                    // table, so row i of the virtual grid shows row i of
                                    // m_dtCacheSource.
                                    if (p_dataTable.Rows[dr.Index][Curr_column] != DBNull.Value && (p_dataTable.Rows[dr.Index][Curr_column] != null))
                                    {
                                        objImage = GetImageFromByteArray((byte[])p_dataTable.Rows[dr.Index][Curr_column]);
                                        //MailID preview List(Attachment)
                                        dr.Cells[Index].Value = objImage;
                                    }
                                    else
                                    {
                                        // A DBNull or null value goes into the cell unchanged.
                                        dr.Cells[Index].Value = p_dataTable.Rows[dr.Index][Curr_column];
                                    }
                                    break;
                                case "Image":
                                case "Bitmap":
                                    if (p_dataTable.Rows[dr.Index][Curr_column] != DBNull.Value && (p_dataTable.Rows[dr.Index][Curr_column] != null))
                                    {
                                        if (Curr_column.DataType.Name == "Bitmap")
                                        {
                                            // The bitmap is taken from the matched "Mail Id" row
                                            // rather than by index. The cast throws for a value
                                            // that is not a Bitmap, and the error is logged for
                                            // this column.
                                            objBitmap = (Bitmap)drResults[0][Curr_column.ColumnName];
                                            dr.Cells[Index].Value = objBitmap;
                                        }
                                    }
                                    else
                                    {
                                        // When this row's value is empty, the cell takes the
                                        // matched row's "Image" column instead.
                                        dr.Cells[Index].Value = drResults[0]["Image"];
                                    }
                                    break;
                                case "Boolean":
                                    // CIndex is the position of the column in the cache table. A
                                    // Boolean column in first position drives the row's built-in
                                    // check state rather than a cell value.
                                    if (CIndex == 0)
                                    {
                                        drResults = p_dataTable.Select("[Mail Id] = '" + Convert.ToString(dr["Mail Id"].Value).Replace("'", "''") + "'");
                                        // ItemArray[0] is the first cache column, which is this
                                        // Boolean because CIndex is 0.
                                        dr.Checked = Convert.ToBoolean(drResults[0].ItemArray[0]);
                                    }
                                    else
                                    {
                                        // Any other Boolean column becomes a plain true or false
                                        // cell value.
                                        if (Convert.ToBoolean(p_dataTable.Rows[dr.Index][Curr_column]))
                                        {
                                            dr.Cells[Index].Value = true;
                                        }
                                        else
                                        {
                                            dr.Cells[Index].Value = false;
                                        }
                                    }
                                    break;
                                default:
                                    // Strings, dates, numbers and other types go into the cell
                                    // unchanged, DBNull included.
                                    dr.Cells[Index].Value = p_dataTable.Rows[dr.Index][Curr_column];
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            MainUserControl.LogError(CLASS_NAME, "AddRowObject", ex);
                        }
                    }
                }
                else
                {
                    MainUserControl.LogInfo(CLASS_NAME, "AddRowObject", "dataRow object is null.");
                }
            }
            catch (IndexOutOfRangeException wx)
            {
                // Errors from the lookup before the column loop land in these handlers; errors
                // inside the loop are logged per column, and the loop moves on to the next column.
                MainUserControl.LogError(CLASS_NAME, "AddRowObject", wx);
            }
            catch (ArgumentOutOfRangeException wx)
            {
                MainUserControl.LogError(CLASS_NAME, "AddRowObject", wx);
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "AddRowObject", ex);
            }
            finally
            {
            }
            // Returns true on every path, including after a logged failure.
            return true;
        }

        /// <summary>
        /// Decodes image bytes through GDI+. The MemoryStream is left open because Image.FromStream
        /// needs its stream for the lifetime of the image. Bytes that are not an image raise an
        /// exception, which is logged, and null is returned.
        /// </summary>
        private Image GetImageFromByteArray(byte[] imageBytes)
        {
            Image returnImage = null;
            try
            {
                MemoryStream ms = new MemoryStream(imageBytes);
                returnImage = Image.FromStream(ms);
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "GetImageFromByteArray", ex);
            }
            return returnImage;
        }

        /// <summary>
        /// Sets or clears the selection on every row and updates the header image. It is public and
        /// is called by column 0 header clicks and by the "checkall" shortcut.
        /// </summary>
        public void HeaderCheckBox_CheckedChanged(bool CheckBoxVal)
        {
            String p_ID = string.Empty;
            try
            {
                // Select-all does nothing while HeaderCheckDisable is true. AssignDataTable sets
                // it back to true on every new data source.
                if (!HeaderCheckDisable)
                {
                    // Recorded before the loop, so the field holds the new value even when the
                    // loop fails part way.
                    HeaderCheckboxVal = CheckBoxVal;
                    try
                    {
                        // Walks every virtual row index and copies the header value both into the
                        // cached "Select All" column and into the row's Checked state, so the two
                        // stay in step.
                        for (int i = 0; i < sysDataGridViewContacts.PrimaryGrid.VirtualRowCount; i++)
                        {
                            GridRow dr = (GridRow)this.sysDataGridViewContacts.PrimaryGrid.GetRowFromIndex(i);
                            if (dr != null)
                            {
                                DataRow[] drResults;
                                // Uses the same "Mail Id" lookup as AddRowObject, with quotes
                                // doubled. A row with no cached match only has its Checked flag
                                // changed.
                                drResults = sysDataGridViewContacts.m_dtCacheSource.Select("[Mail Id] = '" + Convert.ToString(dr["Mail Id"].Value).Replace("'", "''") + "'");
                                if (drResults != null && drResults.Length > 0)
                                    drResults[0]["Select All"] = CheckBoxVal;
                                this.sysDataGridViewContacts.PrimaryGrid.GetRowFromIndex(i).Checked = CheckBoxVal;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MainUserControl.LogError(CLASS_NAME, " HeaderCheckBox_CheckedChanged for loop", ex);
                    }
                    // Runs after the inner catch, so the header image follows CheckBoxVal even if
                    // the loop stopped early.
                    SetHeaderCheckBoxImage(CheckBoxVal);
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "HeaderCheckBox_CheckedChanged", ex);
            }
            finally
            {
                // The grid is refreshed in finally, so rows changed before an exception part way
                // through still repaint.
                this.sysDataGridViewContacts.Refresh();
            }
        }

        /// <summary>
        /// Applies the stored CKBoxValue when rows are added. A batch of more than one row sets
        /// every cached row through the checkbox handler, while a single row sets only its own
        /// cache entry. Failures inside either branch are dropped by the empty catches without
        /// logging.
        /// </summary>
        private void sysDataGridViewContacts_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {

            try
            {
                if (e.RowCount > 1)
                {
                    try
                    {
                        // When several rows arrive at once and the stored value is true, every
                        // cached row is ticked first. The header then shows Indeterminate, and the
                        // guard flag stops that change from clearing the rows again.
                        if (CKBoxValue)
                        {
                            m_CkBox.CheckState = CheckState.Checked;
                            // The handler is also called directly, so the cached rows are written
                            // even when the state was already Checked and no event was raised.
                            m_CkBox_CheckedChanged(sender, e);
                            ProcessChkedChange = false;
                            m_CkBox.CheckState = CheckState.Indeterminate;
                        }
                        else
                        {
                            // This path sets no guard, so the direct call below clears the cached
                            // rows. For example, with CKBoxValue false and 3 rows added, the
                            // header becomes Unchecked and every cached "Select All" becomes
                            // false.
                            m_CkBox.CheckState = CheckState.Unchecked;
                            m_CkBox_CheckedChanged(sender, e);
                        }
                    }
                    catch { }
                }
                else
                {
                    try
                    {
                        // Setting Checked to true leaves an Indeterminate box as Indeterminate,
                        // since both report Checked as true, so CheckState is set explicitly
                        // below.
                        m_CkBox.Checked = CKBoxValue;
                        if (CKBoxValue)
                            m_CkBox.CheckState = CheckState.Checked;
                        else
                            m_CkBox.CheckState = CheckState.Unchecked;
                        // A single added row takes the stored CKBoxValue in its "Select All" cache
                        // column.
                        sysDataGridViewContacts.m_dtCacheSource.Rows[e.RowIndex]["Select All"] = CKBoxValue;
                    }
                    catch { }
                }

                if (e.RowIndex == 0)
                {
                    DataGridViewCellEventArgs dgvC = new DataGridViewCellEventArgs(1, e.RowIndex);
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "sysDataGridViewContacts_RowsAdded", ex);
            }

        }

        /// <summary>
        /// Draws the header image for Bitmap columns. e.ColumnIndex indexes m_DataTable directly,
        /// which lines up because AddColumns added the grid columns in the table's order.
        /// </summary>
        private void sysDataGridViewContacts_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (null != sysDataGridViewContacts)
                {
                    // Only header cells (row -1) of Bitmap columns are painted, using the image
                    // held in the column's "Image" extended property.
                    if (e.RowIndex == -1 && m_DataTable.Columns[e.ColumnIndex].DataType == typeof(Bitmap))
                    {
                        // A column without an "Image" extended property makes DrawImage throw. The
                        // error is logged, Handled stays false, and the default painting runs.
                        e.Graphics.DrawImage((Image)m_DataTable.Columns[e.ColumnIndex].ExtendedProperties["Image"], e.CellBounds);
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "sysDataGridViewContacts_CellPainting", ex);
            }
        }

        /// <summary>
        /// Exposes the ImageList and ImageSizeMode constructor that the Images column requests
        /// through EditorParams, given as null and Zoom.
        /// </summary>
        private class MyGridImageEditControl : GridImageEditControl
        {
            /// <summary>
            /// Passes the editor settings straight to GridImageEditControl's properties.
            /// </summary>
            public MyGridImageEditControl(ImageList imageList, ImageSizeMode sizeMode)
            {
                this.ImageList = imageList;
                this.ImageSizeMode = sizeMode;
            }
        }

        #region Disposable Members

        /// <summary>
        /// Called from Dispose. It disposes the column definition table passed to the constructor,
        /// which the caller may still hold.
        /// </summary>
        protected void DisposeMembers()
        {
            try
            {
                if (m_DataTable != null)
                    m_DataTable.Dispose();
                if (null != this.sysDataGridViewContacts)
                    this.sysDataGridViewContacts.Dispose();
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "  DisposeMembers", ex);
            }
        }

        #endregion Disposable Members
        private void btn_Exportselected_Click(object sender, EventArgs e)
        {
            try
            {
                // Export uses the active row and the row and column indexes from the last cell
                // click, flagged with m_bIsExportSelected true so the subscriber can tell it apart
                // from a right-click.
                f_drTemp = (GridRow)this.sysDataGridViewContacts.PrimaryGrid.ActiveRow;
                // Stays true until the next cell click resets it.
                m_bIsExportSelected = true;//Code added for Export selected
                if (null != evt_RightClick)
                    evt_RightClick(this.f_drTemp["Tag"].Value, RowIndex, ColumnIndex, m_bIsExportSelected);
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "btn_Exportselected_Click", ex);
            }
        }
        #endregion

    }
}

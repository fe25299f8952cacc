/*
 * Shows calendar items in a virtual-mode SuperGrid with a selection checkbox on each row, and
 * raises events when the user picks, checks or exports rows. The constructor turns a schema
 * DataTable into grid columns and a name-to-position map. AssignDataTable then hands the data to
 * the grid, which fills each row on demand through the LoadVirtulRow handler and AddRowObject.
 * Selection is held in two places that the handlers keep in step: the "Select All" column of the
 * grid's cache table, and each grid row's Checked flag. The column 0 header image and the top
 * checkbox mirror that state. Several public methods marshal to the UI thread first, and most
 * methods log exceptions instead of throwing them.
 */
#region NameSpaces
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using TORTEZA.SysMessagingItems;
using System.Collections.Generic;
using GalneVan.Tools.SysGridView2;
using DevComponents.DotNetBar.SuperGrid;
using System.Runtime.CompilerServices;
using static System.Windows.Forms.LinkLabel;
using GalneVan.Tools.AlvaVan;
using static GalneVan.Widgets.BriroNex.MainUserControl;
using static GalneVan.Widgets.BriroNex.ResourceFetcher;
using DevComponents.DotNetBar.SuperGrid.Style;
using System.Drawing.Imaging;
#endregion

namespace GalneVan.Widgets.BriroNex
{
    /// <summary>
    /// Callers push data in through AssignDataTable and the clear and update methods. They learn of
    /// the user's choices through eGetCalendarObject, evt_TopCkBoxChecked and evt_RightClick.
    /// </summary>
    public class CalendarsViewUserControl : MVPUserControlView
    {
        /// <summary>
        /// CLASS_NAME
        /// </summary>
        private const string CLASS_NAME = "CalendarsViewUserControl";

        #region Events Deleg
        /// <summary>
        /// Signature of eGetCalendarObject; the argument is the value of the chosen row's "Tag"
        /// cell, which the handlers cast to GenericItemID before or after raising.
        /// </summary>
        public delegate void GetCalendarObject(object p_CalendarObj);

        /// <summary>
        /// Signature of evt_TopCkBoxChecked; the argument is the top checkbox state as reported
        /// after a click or after CellClick recomputes it.
        /// </summary>
        public delegate void del_TopCkBoxChecked(bool p_Checked);

        /// <summary>
        /// RightClick 
        /// </summary>
        public delegate void del_RightClick(object p_MailId, int RowIndex, int ColumnIndex, bool p_bIsExportSelected);

        /// <summary>
        /// Raised from CellClick, KeyUp and the "up"/"down" shortcuts without a null check, so with
        /// no subscriber the call throws and the surrounding catch only logs it.
        /// </summary>
        public event GetCalendarObject eGetCalendarObject;

        /// <summary>
        /// Raised by m_CkBox_MouseClick and by CellClick when a click in the "Select All" column
        /// moves the top checkbox to a new state.
        /// </summary>
        public event del_TopCkBoxChecked evt_TopCkBoxChecked;

        /// <summary>
        /// Raised for a right-click on a data cell and for the Export Selected button; the last
        /// argument is true only for the button.
        /// </summary>
        public event del_RightClick evt_RightClick;
        #endregion

        #region fields
        /// <summary>
        /// Top checkbox whose Checked, Unchecked or Indeterminate state summarises the cached
        /// "Select All" values; several methods test it for null before use.
        /// </summary>
        private CheckBox m_CkBox;
        /// <summary>
        /// Last value given to CheckCkBox or StoreCkBoxValue.
        /// </summary>
        private bool CKBoxValue = false;
        /// <summary>
        /// One-shot skip flag: CellClick sets it to false just before changing m_CkBox itself, and
        /// m_CkBox_CheckedChanged sets it back to true when it skips.
        /// </summary>
        private bool ProcessChkedChange = true;
        /// <summary>
        /// Schema table from the constructor; its columns decide the grid columns and their types,
        /// CellPainting reads its column types and "Image" extended property, and DisposeMembers
        /// disposes it.
        /// </summary>
        private DataTable m_DataTable = null;
        /// <summary>
        /// Used by AssignDataTable to re-call itself on the grid's UI thread.
        /// </summary>
        private delegate void m_AssignDataTable(DataTable p_Dt);
        /// <summary>
        /// Holds the shortcut map, which ProcessCmdKey reloads from ResourceFetcher.LocalManager on
        /// every key press.
        /// </summary>
        Common m_objCommon = new Common();
        /// <summary>
        /// Picks the column setup in addColToSysGridview. AddColumns maps Boolean to CheckBox,
        /// Byte[] and Bitmap to Images, DateTime and Double to their own members, and any other
        /// type to String.
        /// </summary>
        internal enum ColumnType
        {
            String = 0,
            Images,
            CheckBox,
            DateTime,
            Double,
            Bitmap,
        };
        /// <summary>
        /// Tag of the last item raised by CellClick or KeyUp; CellClick compares the clicked row
        /// against it so that clicking the same item again raises nothing.
        /// </summary>
        private Object f_CalenderObj = null;
        /// <summary>
        /// Lets SetHeaderCheckBoxImage re-call itself on the grid's UI thread.
        /// </summary>
        internal delegate void SetHeaderCheckBoxImageDelegate(bool HeaderCheckBoxVal);
        /// <summary>
        /// Lets UpdateCurrentFolderName re-call itself on the control's UI thread.
        /// </summary>
        internal delegate void Del_UpdateCurrentFolderName(string strFolderName);
        /// <summary>
        /// Data column name to grid column position. It is null until AddColumns builds it, and
        /// AddRowObject uses it to find the cell for each cached value.
        /// </summary>
        private Dictionary<string, int> m_ColumnNameAndColIndex = null;
        /// <summary>
        /// Last value applied by the header select-all; AssignDataTable resets it to false.
        /// </summary>
        public bool HeaderCheckboxVal = false;
        /// <summary>
        /// Gate for HeaderCheckBox_CheckedChanged. It starts true and AssignDataTable sets it back
        /// to true, so the owner has to set it to false before header select-all does anything.
        /// </summary>
        public bool HeaderCheckDisable = true;
        #endregion
        #region"Constructor"
        /// <summary>
        /// Builds only the designer layout: m_DataTable stays null and no grid columns exist until
        /// AddColumns is called.
        /// </summary>
        public CalendarsViewUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The designer sets GridMode to Calendar; this constructor switches it to Plain before any
        /// column is built.
        /// </summary>
        public CalendarsViewUserControl(DataTable p_ColsDataTable)
        {
            InitializeComponent();
            m_DataTable = p_ColsDataTable;
            // Virtual mode and plain mode are set before the columns are added and before the
            // header image is drawn, which needs column 0 to exist.
            sysDataGridViewCalendar.VirtualMode = true;
            sysDataGridViewCalendar.GridMode = GalneVan.Tools.SysGridView2.Enumerators.Mode.Plain;
            AddColumns(m_DataTable);
            // Draws the unchecked image on column 0 and stores false in its Tag, so the first
            // header click selects all rows.
            SetHeaderCheckBoxImage(false);
            SetHeaderColumnImage();
        }

        /// <summary>
        /// Swaps the "Icon" and "Image" header captions for icons after the columns exist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetHeaderColumnImage()
        {
            try
            {
                if (sysDataGridViewCalendar.PrimaryGrid != null && sysDataGridViewCalendar.PrimaryGrid.Columns != null && sysDataGridViewCalendar.PrimaryGrid.Columns.Count > 0)
                {
                    // Columns 1 and 2 are read by position, so this relies on the data table
                    // having at least three columns with the icon and attachment columns in those
                    // places; fewer columns throws and is logged.
                    GridColumn gridCol = sysDataGridViewCalendar.PrimaryGrid.Columns[1];
                    // Matches only the exact header text; the text is the column caption or, when
                    // that is empty, the column name.
                    if (gridCol.HeaderText == "Icon")
                    {
                        gridCol.HeaderText = "";
                        // The page icon sits right-aligned in its header, while the attachment
                        // icon below is centred.
                        gridCol.HeaderStyles.Default.Image = Properties.Resources.page;
                        gridCol.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleRight;
                    }

                    gridCol = sysDataGridViewCalendar.PrimaryGrid.Columns[2];
                    if (gridCol.HeaderText == "Image")
                    {
                        gridCol.HeaderText = "";
                        gridCol.HeaderStyles.Default.Image = Properties.Resources.Attachment;
                        gridCol.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "SetHeaderColumnImage", ex);
            }
        }

        /// <summary>
        /// Builds one grid column per schema column, in table order, and records each name with its
        /// position in m_ColumnNameAndColIndex.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddColumns(DataTable p_dtColumns)
        {
            bool Hidden = false;
            // Never assigned in this method, so every column takes the text-header branch in
            // addColToSysGridview.
            Image columnHeaderImage = null;
            try
            {
                // A null table or one with no columns adds nothing and leaves the map null.
                if (p_dtColumns != null && p_dtColumns.Columns.Count > 0)
                {
                    // Columns are built only once; a grid that already has columns keeps them and
                    // the name-to-index map is not rebuilt.
                    if (sysDataGridViewCalendar != null && sysDataGridViewCalendar.PrimaryGrid.Columns.Count <= 0)
                    {
                        m_ColumnNameAndColIndex = new Dictionary<string, int>();
                        for (int i = 0; i < p_dtColumns.Columns.Count; i++)
                        {
                            try
                            {
                                // A missing "Hidden" property converts to false, so the column is
                                // shown.
                                Hidden = Convert.ToBoolean(p_dtColumns.Columns[i].ExtendedProperties["Hidden"]);
                                string colCaption = p_dtColumns.Columns[i].Caption;
                                if (String.IsNullOrEmpty(colCaption)) { colCaption = p_dtColumns.Columns[i].ColumnName; }

                                // Chooses the column kind from the data type. For example, a
                                // Boolean column becomes a 22-pixel checkbox column, and a string
                                // or int column becomes a filled, centred String column.
                                if (p_dtColumns.Columns[i].DataType == typeof(Boolean))
                                {
                                    // The last argument is the visibility: a schema column whose
                                    // "Hidden" property is true is passed false and added
                                    // invisible.
                                    addColToSysGridview(p_dtColumns.Columns[i].ColumnName, colCaption, ColumnType.CheckBox, columnHeaderImage, !Hidden);
                                }
                                else if (p_dtColumns.Columns[i].DataType == typeof(Byte[]))
                                {
                                    addColToSysGridview(p_dtColumns.Columns[i].ColumnName, colCaption, ColumnType.Images, columnHeaderImage, !Hidden);
                                }
                                else if (p_dtColumns.Columns[i].DataType == typeof(DateTime))
                                {
                                    addColToSysGridview(p_dtColumns.Columns[i].ColumnName, colCaption, ColumnType.DateTime, columnHeaderImage, !Hidden);
                                }
                                else if (p_dtColumns.Columns[i].DataType == typeof(Double))
                                {
                                    addColToSysGridview(p_dtColumns.Columns[i].ColumnName, colCaption, ColumnType.Double, columnHeaderImage, !Hidden);
                                }
                                else if (p_dtColumns.Columns[i].DataType == typeof(Bitmap))
                                {
                                    addColToSysGridview(p_dtColumns.Columns[i].ColumnName, colCaption, ColumnType.Images, columnHeaderImage, !Hidden);
                                }
                                else
                                {
                                    addColToSysGridview(p_dtColumns.Columns[i].ColumnName, colCaption, ColumnType.String, columnHeaderImage, !Hidden);
                                }

                                // The map index equals the data column's position, which matches
                                // the grid column position only because every column is added in
                                // the same order; a column that fails to add shifts the positions
                                // after it. A duplicate name throws here and is logged.
                                m_ColumnNameAndColIndex.Add(p_dtColumns.Columns[i].ColumnName, i);
                            }
                            catch (Exception ex)
                            {
                                LogError(CLASS_NAME, "AddColumns", ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "AddColumns", ex);
            }
        }

        /// <summary>
        /// addColToSysGridview names this type as the Images editor and passes { null, Zoom } as
        /// its parameters, so the image list is null and images are zoomed to fit the cell.
        /// </summary>
        private class MyGridImageEditControl : GridImageEditControl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public MyGridImageEditControl(ImageList imageList, DevComponents.DotNetBar.SuperGrid.ImageSizeMode sizeMode)
            {
                base.ImageList = imageList;
                base.ImageSizeMode = sizeMode;
            }
        }

        /// <summary>
        /// Creates and configures one read-only GridColumn for the given kind and appends it to the
        /// primary grid. The parameter named Hidden is assigned to Visible, so true means shown. A
        /// kind with no case adds no column.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void addColToSysGridview(string p_ColName, string p_ColText, ColumnType p_ColType, Image ColumnImage, bool Hidden)
        {
            GridColumn dcTempCol = null;
            try
            {
                switch (p_ColType)
                {
                    case ColumnType.String:
                        dcTempCol = new GridColumn();
                        dcTempCol.DataType = typeof(String);
                        dcTempCol.Name = p_ColName;
                        dcTempCol.Visible = Hidden;
                        dcTempCol.HeaderStyles.Default.Image = ColumnImage;
                        dcTempCol.AutoSizeMode = ColumnAutoSizeMode.Fill;
                        dcTempCol.ReadOnly = true;
                        dcTempCol.CellStyles.Default.Alignment = Alignment.MiddleCenter;
                        if (ColumnImage != null)
                        {
                            dcTempCol.HeaderText = "";
                            dcTempCol.HeaderStyles.Default.ImageAlignment = Alignment.MiddleCenter;
                        }
                        else
                        {
                            dcTempCol.HeaderText = p_ColText;
                        }
                        // The column is appended only after all settings are made, so its position
                        // is the next free index.
                        sysDataGridViewCalendar.PrimaryGrid.Columns.Add(dcTempCol);
                        break;

                    // Fixed 22-pixel column with sorting turned off; moving its edge moves the
                    // following columns.
                    case ColumnType.CheckBox:
                        dcTempCol = new GridColumn();
                        dcTempCol.DataType = typeof(Boolean);
                        dcTempCol.FilterEditType = FilterEditType.CheckBox;
                        dcTempCol.Name = p_ColName;
                        dcTempCol.HeaderStyles.Default.Image = ColumnImage;
                        dcTempCol.Width = 22;
                        dcTempCol.ResizeMode = ColumnResizeMode.MoveFollowingElements;
                        dcTempCol.ReadOnly = true;
                        dcTempCol.ColumnSortMode = ColumnSortMode.None;
                        dcTempCol.Visible = Hidden;
                        if (ColumnImage != null)
                        {
                            dcTempCol.HeaderText = "";
                            dcTempCol.HeaderStyles.Default.ImageAlignment = Alignment.MiddleCenter;
                        }
                        else
                        {
                            // The "Select All" column shows no header text and cannot be filtered
                            // or sorted, because its header shows the select-all image instead.
                            if (p_ColText == "Select All")
                            {
                                dcTempCol.HeaderText = "";
                                dcTempCol.FilterEditType = FilterEditType.CheckBox;
                                dcTempCol.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                                dcTempCol.SortDirection = DevComponents.DotNetBar.SuperGrid.SortDirection.None;
                                dcTempCol.SortIndicator = DevComponents.DotNetBar.SuperGrid.SortIndicator.None;
                                dcTempCol.SortCycle = DevComponents.DotNetBar.SuperGrid.SortCycle.NotSet;
                            }
                            else
                                dcTempCol.HeaderText = p_ColText;
                        }
                        sysDataGridViewCalendar.PrimaryGrid.Columns.Add(dcTempCol);
                        break;

                    // Fixed 25-pixel image column that cannot be resized or filtered, and is drawn
                    // through MyGridImageEditControl.
                    case ColumnType.Images:
                        dcTempCol = new GridColumn();
                        dcTempCol.EditorType = typeof(MyGridImageEditControl);
                        dcTempCol.EditorParams = new object[] { null, DevComponents.DotNetBar.SuperGrid.ImageSizeMode.Zoom };
                        dcTempCol.Name = p_ColName;
                        dcTempCol.Visible = Hidden;
                        dcTempCol.Width = 25;
                        dcTempCol.ResizeMode = ColumnResizeMode.None;
                        dcTempCol.ReadOnly = true;
                        dcTempCol.HeaderStyles.Default.Image = ColumnImage;
                        dcTempCol.DataType = typeof(Image);
                        if (ColumnImage != null)
                        {
                            dcTempCol.HeaderText = "";
                            dcTempCol.HeaderStyles.Default.ImageAlignment = Alignment.MiddleCenter;
                        }
                        else
                        {
                            dcTempCol.HeaderText = p_ColText;
                        }
                        dcTempCol.FilterEditType = FilterEditType.CheckBox;
                        dcTempCol.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                        sysDataGridViewCalendar.PrimaryGrid.Columns.Add(dcTempCol);
                        // Sorting is turned off after the column is added to the grid, unlike the
                        // other kinds, which set everything before the add.
                        dcTempCol.ColumnSortMode = ColumnSortMode.None;
                        break;

                    // Same layout as Images but typed byte[] and without the custom editor;
                    // AddColumns does not select this kind.
                    case ColumnType.Bitmap:
                        dcTempCol = new GridColumn();
                        dcTempCol.Name = p_ColName;
                        dcTempCol.Visible = Hidden;
                        dcTempCol.Width = 25;
                        dcTempCol.ResizeMode = ColumnResizeMode.None;
                        dcTempCol.ReadOnly = true;
                        dcTempCol.HeaderStyles.Default.Image = ColumnImage;
                        dcTempCol.DataType = typeof(byte[]);
                        if (ColumnImage != null)
                        {
                            dcTempCol.HeaderText = "";
                            dcTempCol.HeaderStyles.Default.ImageAlignment = Alignment.MiddleCenter;
                        }
                        else
                        {
                            dcTempCol.HeaderText = p_ColText;
                        }
                        dcTempCol.FilterEditType = FilterEditType.CheckBox;
                        dcTempCol.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                        sysDataGridViewCalendar.PrimaryGrid.Columns.Add(dcTempCol);
                        break;

                    // HeaderText is set first and then set again by the image test below; with no
                    // image it ends as p_ColText.
                    case ColumnType.DateTime:
                        dcTempCol = new GridColumn();
                        dcTempCol.Name = p_ColName;
                        dcTempCol.HeaderText = p_ColText;
                        dcTempCol.Visible = Hidden;
                        dcTempCol.AutoSizeMode = ColumnAutoSizeMode.Fill;
                        dcTempCol.HeaderStyles.Default.Image = ColumnImage;
                        dcTempCol.ReadOnly = true;
                        dcTempCol.DataType = typeof(DateTime);
                        dcTempCol.CellStyles.Default.Alignment = Alignment.MiddleCenter;
                        if (ColumnImage != null)
                        {
                            dcTempCol.HeaderText = "";
                            dcTempCol.HeaderStyles.Default.ImageAlignment = Alignment.MiddleCenter;
                        }
                        else
                        {
                            dcTempCol.HeaderText = p_ColText;
                        }
                        sysDataGridViewCalendar.PrimaryGrid.Columns.Add(dcTempCol);
                        break;

                    // Filled, centred numeric column typed Double.
                    case ColumnType.Double:
                        dcTempCol = new GridColumn();
                        dcTempCol.DataType = typeof(Double);
                        dcTempCol.Name = p_ColName;
                        dcTempCol.Visible = Hidden;
                        dcTempCol.HeaderStyles.Default.Image = ColumnImage;
                        dcTempCol.AutoSizeMode = ColumnAutoSizeMode.Fill;
                        dcTempCol.ReadOnly = true;
                        dcTempCol.CellStyles.Default.Alignment = Alignment.MiddleCenter;
                        if (ColumnImage != null)
                        {
                            dcTempCol.HeaderText = "";
                            dcTempCol.HeaderStyles.Default.ImageAlignment = Alignment.MiddleCenter;
                        }
                        else
                        {
                            dcTempCol.HeaderText = p_ColText;
                        }
                        sysDataGridViewCalendar.PrimaryGrid.Columns.Add(dcTempCol);
                        break;

                }
            }
            catch (Exception ex)
            {
                // Failures here are logged under the label "addColToTreeListView".
                LogError(CLASS_NAME, "addColToTreeListView", ex);
            }
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// Used by the two clear methods to re-call themselves on the grid's UI thread.
        /// </summary>
        private delegate void m_Clear();
        /// <summary>
        /// Used by UpdateCalendarsViewUserCtrl to re-call itself on the grid's UI thread.
        /// </summary>
        private delegate void m_Refresh();

        /// <summary>
        /// Replaces the grid's data source. The grid then loads rows through
        /// sysDataGridViewCalendar_event_LoadVirtulRow_Gridview, which reads the grid's
        /// m_dtFilteredSource rather than p_DataTable directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AssignDataTable(DataTable p_DataTable)
        {
            try
            {
                // Marshals to the UI thread, since grid and checkbox changes must run on the
                // thread that owns them.
                if (this.sysDataGridViewCalendar.InvokeRequired)
                {
                    this.sysDataGridViewCalendar.Invoke(new m_AssignDataTable(AssignDataTable), new object[] { p_DataTable });
                    return;
                }
                // A new data source resets the header state to unchecked and turns the header
                // select-all off.
                HeaderCheckboxVal = false;
                sysDataGridViewCalendar.SetVirtualDataSource(p_DataTable);
                // A null table is still passed to the grid, but the top checkbox is enabled only
                // when there is a table.
                if (p_DataTable != null && m_CkBox != null) m_CkBox.Enabled = true;
                HeaderCheckDisable = true;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "AssignDataTable", ex);
            }
        }

        /// <summary>
        /// Sets the top checkbox directly, without marshaling, so it has to be called on the UI
        /// thread. With m_CkBox null the assignment throws and is logged, after CKBoxValue has
        /// already been stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckCkBox(bool p_Check)
        {
            try
            {
                CKBoxValue = p_Check;
                m_CkBox.Checked = p_Check;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "CheckCkBox", ex);
            }
        }
        /// <summary>
        /// Update current folder name where user browsing.
        /// </summary>
        /// <param name="p_folderName"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateCurrentFolderName(string p_folderName)
        {
            try
            {
                // Checks InvokeRequired on the control itself rather than on the grid, since the
                // label belongs to this control.
                if (this.InvokeRequired)
                {
                    this.Invoke(new Del_UpdateCurrentFolderName(UpdateCurrentFolderName), new object[] { p_folderName });
                    return;
                }
                label_SectionName.Text = p_folderName;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "UpdateCurrentFolderName", ex);
            }
        }

        /// <summary>
        /// Marshals to the grid's thread and asks the grid to redraw its current data through
        /// UpdateSysGridView. Failures are logged under the label "Refresh".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateCalendarsViewUserCtrl()
        {
            try
            {
                if (this.sysDataGridViewCalendar.InvokeRequired)
                {
                    this.sysDataGridViewCalendar.Invoke(new m_Refresh(UpdateCalendarsViewUserCtrl));
                    return;
                }
                sysDataGridViewCalendar.UpdateSysGridView();
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "Refresh", ex);
            }
        }



        /// <summary>
        /// Maps each key press to a command name through the shortcut dictionary and handles "up",
        /// "down", "check" and "checkall". Every path that finishes returns false, so the key still
        /// goes on to normal handling after a command runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            m_objCommon.m_strShortcutKeys = ResourceFetcher.LocalManager.m_dictShortcutKeys;
            string fun_name = "";
            // (int)keyData keeps the modifier bits, so for example Ctrl+Down and Down are
            // different entries in the lookup. A key missing from the map leaves fun_name empty
            // and falls to the default branch.
            if (m_objCommon.m_strShortcutKeys.ContainsKey((int)keyData))
            {
                m_objCommon.m_strShortcutKeys.TryGetValue((int)keyData, out fun_name);
            }
            switch (fun_name)
            {
                // Both directions raise the active row's item; unlike KeyUp, this path does not
                // update f_CalenderObj.
                case "down":
                case "up":
                    try
                    {
                        GridRow row = null;
                        row = (GridRow)(sysDataGridViewCalendar.PrimaryGrid.ActiveRow);
                        // Assumes an active row whose "Tag" cell holds a GenericItemID; with no
                        // active row the cast or indexer throws and is logged.
                        GenericItemID objTag = (GenericItemID)row["Tag"].Value;
                        eGetCalendarObject(objTag);
                        this.sysDataGridViewCalendar.Focus();

                    }
                    catch (Exception ex)
                    {
                        LogError(CLASS_NAME, "ProcessCmdKey", ex);
                    }
                    break;

                // Toggles the active row; with no active row, reading row.Checked throws and is
                // logged.
                case "check":
                    try
                    {
                        GridRow row = null;
                        row = (GridRow)(sysDataGridViewCalendar.PrimaryGrid.ActiveRow);
                        // Toggles both the "Select All" cell and the row checkbox together so the
                        // two stay in step.
                        if (row.Checked == false)
                        {
                            row["Select All"].Value = true;
                            row.Checked = true;
                        }
                        else
                        {
                            row["Select All"].Value = false;
                            row.Checked = false;
                        }
                        this.sysDataGridViewCalendar.Focus();
                    }
                    catch (Exception ex)
                    {
                        LogError(CLASS_NAME, "ProcessCmdKey", ex);
                    }
                    break;
                // The shortcut always selects all; it does not toggle, and it has no effect while
                // HeaderCheckDisable is true.
                case "checkall":
                    HeaderCheckBox_CheckedChanged(true);
                    break;

                // Unmapped keys go to the base handler, whose result is ignored.
                default:
                    base.ProcessCmdKey(ref msg, keyData);
                    break;
            }
            return false;
        }


        /// <summary>
        /// Checkbox click event.
        /// </summary>
        /// <param name="CheckBoxVal"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HeaderCheckBox_CheckedChanged(bool CheckBoxVal)
        {
            // Sets every row's "Select All" value and checked state to CheckBoxVal, then redraws
            // the header image to match.
            string selectAllflags = string.Empty;
            try
            {
                try
                {
                    // Only runs while HeaderCheckDisable is false; AssignDataTable sets it to
                    // true, so after each new data table the header select-all does nothing until
                    // the caller clears the flag.
                    if (HeaderCheckDisable == false)
                    {
                        // Stored before the loop, so the value is kept even if the loop fails
                        // partway.
                        HeaderCheckboxVal = CheckBoxVal;
                        try
                        {
                            // Walks every virtual row index and writes the new value both to the
                            // cached "Select All" column and to the row's Checked state, so that
                            // rows loaded later from the cache show the same state as rows already
                            // on screen.
                            for (int i = 0; i < sysDataGridViewCalendar.PrimaryGrid.VirtualRowCount; i++)
                            {
                                // Rows for which the grid returns null are skipped; the index runs
                                // over the grid's virtual row count, not the cache table's row
                                // count. For example, an id of 42 gives the filter [Calender Id] =
                                // '42'.
                                GridRow grow = (GridRow)sysDataGridViewCalendar.PrimaryGrid.GetRowFromIndex(i);
                                if (grow != null)
                                {
                                    // The filter string matches rows on "Calender Id" by quoting
                                    // the row's id value; an id holding a single quote breaks the
                                    // expression. A virtual row with no matching cached row has
                                    // no cached value to update, and the loop carries on with the
                                    // remaining rows.
                                    DataRow[] arrRowsCalendar = sysDataGridViewCalendar.m_dtCacheSource.Select("[Calender Id] = '" + grow["Calender Id"].Value + "'");
                                    if (arrRowsCalendar != null && arrRowsCalendar.Length > 0) arrRowsCalendar[0]["Select All"] = CheckBoxVal;
                                    // Fetches the row a second time by index and sets Checked on
                                    // it, which matches grow.
                                    sysDataGridViewCalendar.PrimaryGrid.GetRowFromIndex(i).Checked = CheckBoxVal;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogError(CLASS_NAME, " HeaderCheckBox_CheckedChanged for loop", ex);
                        }
                        // Runs even when the loop above logged an error, so the header image shows
                        // the requested state whatever happened to the rows.
                        SetHeaderCheckBoxImage(CheckBoxVal);
                    }

                }
                catch (Exception ex)
                {
                    LogError(CLASS_NAME, "HeaderCheckBox_CheckedChanged", ex);
                }
            }
            finally
            {
                // The grid is refreshed in the finally block so that partial changes made before
                // an exception are still painted.
                sysDataGridViewCalendar.Refresh();
            }
        }

        /// <summary>
        /// Draws the checked or unchecked image on the column 0 header and stores the same bool in
        /// that column's Tag. With no columns it does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetHeaderCheckBoxImage(bool HeaderCheckBoxVal)
        {
            try
            {
                if (this.sysDataGridViewCalendar.InvokeRequired)
                {
                    // Called from another thread, this re-runs itself on the grid's thread through
                    // Invoke and then ends, since the work is in the else branch.
                    this.sysDataGridViewCalendar.Invoke(new SetHeaderCheckBoxImageDelegate(SetHeaderCheckBoxImage), new object[] { HeaderCheckBoxVal });
                }
                else
                {
                    if (sysDataGridViewCalendar.PrimaryGrid != null && sysDataGridViewCalendar.PrimaryGrid.Columns != null && sysDataGridViewCalendar.PrimaryGrid.Columns.Count > 0)
                    {
                        // Column 0 is assumed to be the row checkbox column; its Tag keeps the
                        // header state read back by ColumnHeaderClick.
                        GridColumn gridCol = sysDataGridViewCalendar.PrimaryGrid.Columns[0];
                        if (HeaderCheckBoxVal == true)
                        {
                            gridCol.HeaderStyles.Default.Image = GalneVan.Widgets.BriroNex.Properties.Resources.Checked_10x10;
                            gridCol.HeaderStyles.Default.ImageAlignment = Alignment.MiddleCenter;
                            gridCol.Tag = HeaderCheckBoxVal;
                        }
                        else
                        {
                            gridCol.HeaderStyles.Default.Image = GalneVan.Widgets.BriroNex.Properties.Resources.Unchecked_10x10;
                            gridCol.HeaderStyles.Default.ImageAlignment = Alignment.MiddleCenter;
                            gridCol.Tag = HeaderCheckBoxVal;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "SetHeaderCheckBoxImage", ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearCatchedGridValue()
        {
            try
            {
                if (this.sysDataGridViewCalendar.InvokeRequired)
                {
                    this.sysDataGridViewCalendar.Invoke(new m_Clear(ClearCatchedGridValue));
                    return;
                }
                // Clears the displayed rows and the grid's own cache and disables the top
                // checkbox; ClearCalendarViewUserCtrl instead empties only the cached table rows.
                sysDataGridViewCalendar.Rows.Clear();
                sysDataGridViewCalendar.ClearSysGridView();
                if (m_CkBox != null) m_CkBox.Enabled = false;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "ClearCalendarViewUserCtrl", ex);
            }
        }

        /// <summary>
        /// Empties only the rows of the grid's cache table; the grid columns and the name map stay,
        /// so the next AssignDataTable can reuse them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearCalendarViewUserCtrl()
        {
            try
            {
                if (this.sysDataGridViewCalendar.InvokeRequired)
                {
                    this.sysDataGridViewCalendar.Invoke(new m_Clear(ClearCalendarViewUserCtrl));
                    return;
                }
                if (sysDataGridViewCalendar.m_dtCacheSource != null) sysDataGridViewCalendar.m_dtCacheSource.Rows.Clear();
                if (m_CkBox != null) m_CkBox.Enabled = false;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "ClearCalendarViewUserCtrl", ex);
            }
        }

        /// <summary>
        /// Stores the value without touching any control, so no marshaling is done.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StoreCkBoxValue(bool p_Check)
        {
            try
            {
                CKBoxValue = p_Check;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "CheckCkBox", ex);
            }
        }
        #endregion

        #region Events
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_CkBox_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // A click while Indeterminate is turned into Unchecked before the state is
                // reported.
                if (m_CkBox.CheckState == CheckState.Indeterminate) m_CkBox.CheckState = CheckState.Unchecked;
                // Reports m_CkBox.Checked, which for a WinForms CheckBox is true for both Checked
                // and Indeterminate; after the line above, an Indeterminate click reports false.
                if (null != evt_TopCkBoxChecked) evt_TopCkBoxChecked(m_CkBox.Checked);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "m_CkBox_MouseClick", ex);
            }
        }

        /// <summary>
        /// Writes the top checkbox state to every cached row. Only Checked sets them to true;
        /// Unchecked and Indeterminate both fall to the else branch and set every cached "Select
        /// All" value to false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_CkBox_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Skips exactly one change after code set the state itself, and re-arms the flag
                // so the next user change is processed.
                if (!ProcessChkedChange)
                {
                    ProcessChkedChange = true;
                    return;
                }
                if (m_CkBox.CheckState == CheckState.Checked)
                {
                    if (null != sysDataGridViewCalendar.m_dtCacheSource)
                    {
                        for (int i = 0; i < sysDataGridViewCalendar.m_dtCacheSource.Rows.Count; i++)
                            sysDataGridViewCalendar.m_dtCacheSource.Rows[i]["Select All"] = true;
                    }
                }
                else
                {
                    if (null != sysDataGridViewCalendar.m_dtCacheSource)
                    {
                        for (int i = 0; i < sysDataGridViewCalendar.m_dtCacheSource.Rows.Count; i++)
                            sysDataGridViewCalendar.m_dtCacheSource.Rows[i]["Select All"] = false;
                    }
                }
                sysDataGridViewCalendar.Refresh();
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "m_CkBox_CheckedChanged", ex);
            }
        }

        /// <summary>
        /// Paints header cells of Bitmap-typed columns with the image taken from the schema table.
        /// Grid column positions are used as indexes into m_DataTable.Columns, so the two must be
        /// in the same order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sysDataGridViewCalendar_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (null != sysDataGridViewCalendar)
                {
                    // Header cells of Bitmap-type columns are drawn from the "Image" extended
                    // property of the data column; a missing image makes DrawImage throw, which is
                    // logged.
                    if (e.RowIndex == -1 && m_DataTable.Columns[e.ColumnIndex].DataType == typeof(Bitmap))
                    {
                        e.Graphics.DrawImage((Image)m_DataTable.Columns[e.ColumnIndex].ExtendedProperties["Image"], e.CellBounds);
                        // Marks the header cell as painted, so the default header drawing is
                        // skipped for it.
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "sysDataGridViewCalendar_CellPainting", ex);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sysDataGridViewCalendar_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "sysDataGridViewCalendar_RowEnter", ex);
            }
        }

        /// <summary>
        /// Handler called by the virtual grid for each row it needs to show; an exception here
        /// makes the row report as not loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool sysDataGridViewCalendar_event_LoadVirtulRow_Gridview(object sender, GridVirtualRowEventArgs e)
        {
            try
            {
                // Passes the grid's filtered table, so gr.Index in AddRowObject refers to a row
                // position in the filtered data. Failures are logged under the label
                // "sysDataGridViewContacts_event_LoadVirtulRow_Gridview".
                return AddRowObject(sysDataGridViewCalendar.m_dtFilteredSource, e);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, " sysDataGridViewContacts_event_LoadVirtulRow_Gridview", ex);
            }
            return false;
        }

        /// <summary>
        /// Fills one virtual grid row from the cache table, converting byte arrays to images and
        /// mapping each data column to its grid cell by name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AddRowObject(DataTable p_dataTable, GridVirtualRowEventArgs e)
        {
            try
            {
                GridRow gr = e.GridRow;
                GridPanel gp = e.GridPanel;
                // Counts data table columns from 0 and is incremented before the name check, so
                // skipped columns still advance it.
                int colIndex = -1;
                // Looks up the cached row by "Calender Id"; arrRows[0] is used below for Bitmap
                // and "Image" cells and for the first Boolean column, so a missing match throws
                // there and leaves the remaining cells of that row unfilled for that column.
                DataRow[] arrRows = p_dataTable.Select("[Calender Id] = '" + gr["Calender Id"].Value + "'");
                if (p_dataTable != null)
                {
                    int cellIndex = -1;
                    // Cell values are read from p_dataTable.Rows[gr.Index], which assumes the
                    // virtual row index and the row position in the cache table line up; only the
                    // Bitmap, "Image" and first-column Boolean paths use the id lookup instead.
                    int dtRowIndex = gr.Index;
                    foreach (DataColumn item in p_dataTable.Columns)
                    {
                        try
                        {
                            colIndex = colIndex + 1;
                            // Grid cell positions come from the column-name map built in
                            // AddColumns, so a cache column that was not present when the grid
                            // columns were made is skipped rather than written to the wrong cell.
                            if (m_ColumnNameAndColIndex.ContainsKey(item.ColumnName))
                            {
                                m_ColumnNameAndColIndex.TryGetValue(item.ColumnName, out cellIndex);
                            }
                            else
                            {
                                LogInfo(CLASS_NAME, "AddRowObject", " Column_Name " + item.ColumnName + " doesnot match");
                                continue;
                            }
                            Image img = null;
                            System.Drawing.Bitmap btsBmpObj = null;
                            // Switches on the CLR type name: byte[] is named "Byte[]" and bool is
                            // named "Boolean".
                            switch (item.DataType.Name)
                            {
                                case "Byte[]":
                                    // Non-empty bytes are decoded to an image, and a null or
                                    // DBNull value is copied into the cell unchanged. If decoding
                                    // fails the cell receives null.
                                    if (p_dataTable.Rows[gr.Index][item] != DBNull.Value && p_dataTable.Rows[gr.Index][item] != null)
                                    {
                                        img = GetImageFromByteArray((byte[])p_dataTable.Rows[gr.Index][item]);
                                        gr.Cells[cellIndex].Value = img;
                                    }
                                    else
                                    {
                                        gr.Cells[cellIndex].Value = p_dataTable.Rows[gr.Index][item];
                                    }
                                    break;
                                case "Image":
                                case "Bitmap":
                                    if (p_dataTable.Rows[gr.Index][item] != DBNull.Value && p_dataTable.Rows[gr.Index][item] != null)
                                    {
                                        if (item.DataType.Name == "Bitmap")
                                        {
                                            btsBmpObj = (Bitmap)arrRows[0][item.ColumnName];
                                            gr.Cells[cellIndex].Value = btsBmpObj;
                                        }
                                    }
                                    else
                                    {
                                        // When the Bitmap value is empty the cell falls back to
                                        // the row's "Image" column, which must exist in the cache
                                        // table or this throws.
                                        gr.Cells[cellIndex].Value = arrRows[0]["Image"];
                                    }
                                    break;
                                // For example, with "Select All" as the first column, a cached
                                // value of true checks the grid row and writes no cell.
                                case "Boolean":
                                    // The first Boolean column in table order is taken as the row
                                    // checkbox: it drives gr.Checked instead of a cell value, read
                                    // from item 0 of the id-matched row.
                                    if (colIndex == 0)
                                    {
                                        arrRows = p_dataTable.Select("[Calender Id] = '" + gr["Calender Id"].Value + "'");
                                        gr.Checked = Convert.ToBoolean(arrRows[0].ItemArray[0]);
                                        break;
                                    }
                                    // Convert.ToBoolean on DBNull throws InvalidCastException, so
                                    // a null value in a later Boolean column leaves the cell unset
                                    // and is logged.
                                    if (Convert.ToBoolean(p_dataTable.Rows[gr.Index][item]) == true)
                                    {
                                        gr.Cells[cellIndex].Value = true;
                                    }
                                    else
                                    {
                                        gr.Cells[cellIndex].Value = false;
                                    }
                                    break;
                                // Strings, dates, numbers and any other type go into the cell as
                                // stored, including DBNull.
                                default:
                                    gr.Cells[cellIndex].Value = p_dataTable.Rows[gr.Index][item];
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogError(CLASS_NAME, "AddRowObject", ex);
                        }
                    }
                }
                else
                {
                    LogInfo(CLASS_NAME, "AddRowObject", "dataRow object is null.");
                }

            }
            catch (IndexOutOfRangeException ex)
            {
                LogError(CLASS_NAME, "AddRowObject", ex);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                LogError(CLASS_NAME, "AddRowObject", ex);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "AddRowObject", ex);
            }
            // Always reports the row as loaded, even when a cell failed; the failures are only
            // logged.
            return true;
        }

        /// <summary>
        /// Returns null when the bytes cannot be read as an image; the failure is logged, not
        /// thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Image GetImageFromByteArray(byte[] imageBytes)
        {
            Image img = null;
            try
            {
                // The stream is left open because Image.FromStream needs its stream for the life
                // of the image.
                var ms = new MemoryStream(imageBytes);
                img = Image.FromStream(ms);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "GetImageFromByteArray", ex);
            }
            return img;
        }



        /// <summary>
        /// Active row captured by the last cell click or by Export Selected; its "Tag" value is
        /// what evt_RightClick and the repeat check in CellClick use.
        /// </summary>
        GridRow f_drTemp = null;
        /// <summary>
        /// Row and column of the last cell click; btn_Exportselected_Click reuses them as they are.
        /// </summary>
        int RowIndex = 0;
        int ColumnIndex = 0;


        /// <summary>
        /// Handles a click on a data cell. It enables export, raises evt_RightClick for the right
        /// button, resyncs the top checkbox after clicks in the "Select All" column, and raises the
        /// clicked item if it differs from the last one raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sysDataGridViewCalendar_CellClick(object sender, GridCellClickEventArgs e)
        {
            string p_SectionTag = string.Empty;
            GridRow gRow = null;
            GenericItemID cTag = null;
            try
            {
                // A cell click always resets the export flag, so evt_RightClick reports an export
                // only when it comes from the Export Selected button.
                m_bIsExportSelected = false;
                // Header clicks carry row index -1 and are left to ColumnHeaderClick.
                if (e.GridCell.RowIndex == -1) return;
                DataTable dtCalendar = (DataTable)sysDataGridViewCalendar.PrimaryGrid.DataSource;
                // The active row supplies the "Tag" used for right-click and for the repeat check,
                // while the item raised below comes from the clicked cell's own row.
                f_drTemp = (GridRow)(sysDataGridViewCalendar.PrimaryGrid.ActiveRow);
                RowIndex = e.GridCell.RowIndex;
                ColumnIndex = e.GridCell.ColumnIndex;
                // Export becomes available after the first click on any data row.
                if (RowIndex >= 0) btn_Exportselected.Enabled = true;

                if (e.MouseEventArgs.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    if (null != evt_RightClick) evt_RightClick(f_drTemp["Tag"].Value, RowIndex, ColumnIndex, m_bIsExportSelected);
                }

                // After a click in the "Select All" column, the top checkbox is set to Checked,
                // Unchecked or Indeterminate by counting checked and unchecked cached rows against
                // the grid row count. Example: 10 rows with 10 checked gives Checked, 0 checked
                // gives Unchecked, 4 checked gives Indeterminate.
                if (ColumnIndex == sysDataGridViewCalendar.PrimaryGrid.Columns["Select All"].ColumnIndex)
                {
                    if (sysDataGridViewCalendar.PrimaryGrid.Rows.Count == sysDataGridViewCalendar.m_dtCacheSource.Select("[Select All] = true").Length)
                    {
                        if (m_CkBox.CheckState == CheckState.Unchecked || m_CkBox.CheckState == CheckState.Indeterminate)
                        {
                            // ProcessChkedChange is cleared before each programmatic change of
                            // Checked so m_CkBox_CheckedChanged skips its pass once and does not
                            // rewrite every cached row.
                            ProcessChkedChange = false;
                            m_CkBox.CheckState = CheckState.Checked;
                            if (null != evt_TopCkBoxChecked) evt_TopCkBoxChecked(true);
                        }
                    }
                    else
                    {
                        // A WinForms CheckBox reports Checked as true for both Checked and
                        // Indeterminate. Going from Checked to Indeterminate therefore raises no
                        // CheckedChanged, and the flag is cleared only on the path from Unchecked.
                        if (m_CkBox.CheckState == CheckState.Checked || m_CkBox.CheckState == CheckState.Unchecked)
                        {
                            if (m_CkBox.CheckState == CheckState.Unchecked)
                            {
                                if (null != evt_TopCkBoxChecked) evt_TopCkBoxChecked(true);
                                ProcessChkedChange = false;
                            }
                            m_CkBox.CheckState = CheckState.Indeterminate;
                        }
                    }

                    // Second pass over the same counts: when every cached row is false the box
                    // becomes Unchecked, and any mix that is not all true becomes Indeterminate.
                    if (sysDataGridViewCalendar.PrimaryGrid.Rows.Count == sysDataGridViewCalendar.m_dtCacheSource.Select("[Select All] = false").Length)
                    {
                        if (m_CkBox.CheckState == CheckState.Checked || m_CkBox.CheckState == CheckState.Indeterminate)
                        {
                            ProcessChkedChange = false;
                            m_CkBox.CheckState = CheckState.Unchecked;
                            evt_TopCkBoxChecked(false);
                        }
                    }
                    else if (sysDataGridViewCalendar.PrimaryGrid.Rows.Count != sysDataGridViewCalendar.m_dtCacheSource.Select("[Select All] = true").Length)
                    {
                        if (m_CkBox.CheckState == CheckState.Checked || m_CkBox.CheckState == CheckState.Unchecked)
                        {
                            ProcessChkedChange = false;
                            m_CkBox.CheckState = CheckState.Indeterminate;
                        }
                    }
                }

                // The calendar object is raised only when the clicked row's id differs from the
                // stored item; f_CalenderObj is updated whenever an item is raised, so later clicks
                // are compared with the last item raised.
                if (f_CalenderObj != null)
                {
                    GenericItemID objTag = (GenericItemID)f_CalenderObj; //Old obj;
                    if (objTag.m_strGenericID != ((GenericItemID)f_drTemp["Tag"].Value).m_strGenericID)
                    {
                        gRow = (GridRow)e.GridCell.GridRow;
                        if (gRow != null)
                        {
                            cTag = (GenericItemID)gRow["Tag"].Value;
                            p_SectionTag = cTag.m_strGenericID;
                        }
                        // If the clicked cell has no row, cTag stays null and null is raised.
                        eGetCalendarObject(cTag);
                        f_CalenderObj = f_drTemp["Tag"].Value;
                    }
                }
                else
                {
                    f_CalenderObj = f_drTemp["Tag"].Value;
                    eGetCalendarObject(f_CalenderObj);
                }
                this.sysDataGridViewCalendar.Focus();

            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "sysDataGridViewMails_CellClick", ex);
            }
        }
        /// <summary>
        /// Copies a row's Checked state into its "Select All" cell after the user ticks or unticks
        /// the row checkbox. Setting Checked to the value it already has changes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sysDataGridViewCalendar_AfterCheck(object sender, GridAfterCheckEventArgs e)
        {
            try
            {
                try
                {
                    GridRow gRow = (GridRow)e.Item;
                    if (gRow.Checked == true)
                    {
                        gRow["Select All"].Value = true;
                        gRow.Checked = true;
                    }
                    else
                    {
                        gRow["Select All"].Value = false;
                        gRow.Checked = false;
                    }
                }

                catch (Exception ex)
                {
                    LogError(CLASS_NAME, " sysDataGridViewCalendar_AfterCheck", ex);
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// Toggles header select-all when the column 0 header is clicked; the new state is the
        /// opposite of the one stored in that column's Tag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sysDataGridViewCalendar_ColumnHeaderClick(object sender, GridColumnHeaderClickEventArgs e)
        {
            // The header column Tag holds the last state set by SetHeaderCheckBoxImage; a null Tag
            // converts to false, so the first click selects all.
            bool HeaderCheckBox_Checked = Convert.ToBoolean(e.GridColumn.Tag);
            try
            {
                // Only column 0 acts as the select-all header; SetHeaderCheckBoxImage also draws
                // on column 0, so the checkbox column must stay first in the data table.
                if (e.GridColumn.ColumnIndex == 0)
                {
                    HeaderCheckBox_CheckedChanged(!HeaderCheckBox_Checked);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, " sysDataGridViewCalendar_ColumnHeaderClick", ex);
            }
        }

        /// <summary>
        /// After Up or Down is released, raises the item of the row that is now active and records
        /// it in f_CalenderObj, so clicking that same row afterwards raises nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sysDataGridViewCalendar_KeyUp(object sender, KeyEventArgs e)
        {
            GridRow row = null;
            try
            {
                if ((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down))
                {
                    row = (GridRow)(sysDataGridViewCalendar.PrimaryGrid.ActiveRow);
                    GenericItemID objTag = (GenericItemID)row["Tag"].Value;
                    f_CalenderObj = objTag;
                    eGetCalendarObject(objTag);
                    this.sysDataGridViewCalendar.Focus();
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, " sysDataGridViewCalendar_KeyUp", ex);
            }
        }

        /// <summary>
        /// Disposes the schema table and the grid. m_DataTable keeps its reference, so CellPainting
        /// afterwards reads a disposed table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DisposeMembers()
        {
            try
            {
                // Disposes the column table passed to the constructor, so the caller must not use
                // it after this control is disposed.
                if (m_DataTable != null) m_DataTable.Dispose();
                if (null != sysDataGridViewCalendar) sysDataGridViewCalendar.Dispose();
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "  DisposeMembers", ex);
            }

        }

        /// <summary>
        /// True only from an Export Selected click until the next cell click, which resets it to
        /// false.
        /// </summary>
        bool m_bIsExportSelected = false;
        /// <summary>
        /// Raises evt_RightClick for the active row with the export flag set. With no active row,
        /// reading the "Tag" cell throws and is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btn_Exportselected_Click(object sender, EventArgs e)
        {
            try
            {
                // Uses the active row, but the row and column indexes from the last cell click.
                f_drTemp = (GridRow)(sysDataGridViewCalendar.PrimaryGrid.ActiveRow);
                m_bIsExportSelected = true;
                if (null != evt_RightClick) if (null != evt_RightClick) evt_RightClick(f_drTemp["Tag"].Value, RowIndex, ColumnIndex, m_bIsExportSelected);

            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "btn_Exportselected_Click", ex);
            }
        }

        /// <summary>
        /// DisposeMembers runs whatever the value of disposing, and any exception from it is logged
        /// so that base.Dispose still runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed first, then the grid and column table, then the
            // base control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            try
            {
                DisposeMembers();
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "  Dispose", ex);
            }
            base.Dispose(disposing);
        }
        #endregion

        #region "Designer"
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Main;
        /// <summary>
        /// Virtual-mode grid that holds the calendar rows, cache tables and filtered source that
        /// most methods read.
        /// </summary>
        private GalneVan.Tools.SysGridView2.SysDataGridView2 sysDataGridViewCalendar;
        private System.Windows.Forms.Label label_SectionName;
        private System.Windows.Forms.PictureBox pictureBox_SectionIcon;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Header;
        /// <summary>
        /// Public so the owner can reach it; it starts disabled and CellClick enables it.
        /// </summary>
        public System.Windows.Forms.Button btn_Exportselected;
        private System.Windows.Forms.Panel pnl_header;

        /// <summary>
        /// Builds the layout: a main table with a 26-pixel header row above the grid. The header
        /// holds the section icon and name on the left and the Export Selected button on the right.
        /// It also turns on row checkboxes, filtering and virtual mode on the grid, and wires the
        /// virtual row loader, CellClick, AfterCheck, ColumnHeaderClick and KeyUp handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.tableLayoutPanel_Main = new System.Windows.Forms.TableLayoutPanel();
            this.sysDataGridViewCalendar = new GalneVan.Tools.SysGridView2.SysDataGridView2();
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
            this.tableLayoutPanel_Main.Controls.Add(this.sysDataGridViewCalendar, 0, 1);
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
            // sysDataGridViewCalendar
            // 
            this.sysDataGridViewCalendar._bool_CUSTOMIZED_COLUMNS = false;
            this.sysDataGridViewCalendar.BackColor = System.Drawing.Color.White;
            this.sysDataGridViewCalendar.Cache_Size = 50;
            this.sysDataGridViewCalendar.DateFormat = "yyyy-MM-dd HH:mm:ss";
            this.sysDataGridViewCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysDataGridViewCalendar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            this.sysDataGridViewCalendar.GridMode = GalneVan.Tools.SysGridView2.Enumerators.Mode.Calendar;
            this.sysDataGridViewCalendar.LicenseKey = "<DOTNETBAR_LICENSE_KEY>";
            this.sysDataGridViewCalendar.Location = new System.Drawing.Point(0, 26);
            this.sysDataGridViewCalendar.Margin = new System.Windows.Forms.Padding(0);
            this.sysDataGridViewCalendar.Name = "sysDataGridViewCalendar";
            // 
            // 
            // 
            this.sysDataGridViewCalendar.PrimaryGrid.AllowEdit = false;
            this.sysDataGridViewCalendar.PrimaryGrid.CheckBoxes = true;
            this.sysDataGridViewCalendar.PrimaryGrid.EnableColumnFiltering = true;
            this.sysDataGridViewCalendar.PrimaryGrid.EnableFiltering = true;
            this.sysDataGridViewCalendar.PrimaryGrid.EnableRowFiltering = true;
            this.sysDataGridViewCalendar.PrimaryGrid.GridLines = DevComponents.DotNetBar.SuperGrid.GridLines.Horizontal;
            this.sysDataGridViewCalendar.PrimaryGrid.ShowRowHeaders = false;
            this.sysDataGridViewCalendar.PrimaryGrid.VirtualMode = true;
            this.sysDataGridViewCalendar.RowCount = 0;
            this.sysDataGridViewCalendar.Size = new System.Drawing.Size(448, 351);
            this.sysDataGridViewCalendar.TabIndex = 1;
            this.sysDataGridViewCalendar.VirtualMode = true;
            this.sysDataGridViewCalendar.event_LoadVirtulRow_Gridview += new GalneVan.Tools.SysGridView2.SysDataGridView2.LoadVirtulRowDelegate(this.sysDataGridViewCalendar_event_LoadVirtulRow_Gridview);
            this.sysDataGridViewCalendar.CellClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellClickEventArgs>(this.sysDataGridViewCalendar_CellClick);
            this.sysDataGridViewCalendar.AfterCheck += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridAfterCheckEventArgs>(this.sysDataGridViewCalendar_AfterCheck);
            this.sysDataGridViewCalendar.ColumnHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridColumnHeaderClickEventArgs>(this.sysDataGridViewCalendar_ColumnHeaderClick);
            this.sysDataGridViewCalendar.KeyUp += new System.Windows.Forms.KeyEventHandler(this.sysDataGridViewCalendar_KeyUp);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(448, 26);
            this.panel1.TabIndex = 3;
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
            this.btn_Exportselected.Image = global::GalneVan.Widgets.BriroNex.Properties.Resources.file_convert;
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
            this.label_SectionName.Location = new System.Drawing.Point(33, 2);
            this.label_SectionName.Name = "label_SectionName";
            this.label_SectionName.Size = new System.Drawing.Size(78, 21);
            this.label_SectionName.TabIndex = 1;
            this.label_SectionName.Text = "Calendar";
            this.label_SectionName.UseMnemonic = false;
            // 
            // pictureBox_SectionIcon
            // 
            this.pictureBox_SectionIcon.Image = global::GalneVan.Widgets.BriroNex.Properties.Resources.calendar;
            this.pictureBox_SectionIcon.Location = new System.Drawing.Point(3, 0);
            this.pictureBox_SectionIcon.Name = "pictureBox_SectionIcon";
            this.pictureBox_SectionIcon.Size = new System.Drawing.Size(24, 22);
            this.pictureBox_SectionIcon.TabIndex = 0;
            this.pictureBox_SectionIcon.TabStop = false;
            // 
            // CalendarsViewUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel_Main);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "CalendarsViewUserControl";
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
        #endregion        
    }
}

/*
 * Extends the SuperGrid control to show rows either paged from an owner-supplied store (DATABASE
 * mode) or from a DataTable held in memory. In DATABASE mode the owner answers the public events
 * for columns, row count and pages. A DataRetriever forwards those requests through the
 * m_retriever_event_ relays, and UpdateSysGridControl wraps it in a fresh Cache. Each
 * LoadVirtualRow then asks that cache for its row and fills cells through the name-to-position map
 * that SetColumnsOfGrid built. Filter dialogs write each column's FilterValue, and prepareFilter
 * turns them into one list before a refetch; in memory, FilterCacheSource applies the same values
 * to the table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid;
using Logger;
using System.Xml.Linq;
using GalneVan;
using GalneVan.Tools.SysGridView2.Model;
using GalneVan.Tools.SysGridView2.Enumerators;




namespace GalneVan.Tools.SysGridView2
    {
    /// <summary>
    /// The constructor only sets appearance and filtering flags, so no rows can appear until
    /// BindDBTableToGridview or SetVirtualDataSource has run. In DATABASE mode SetColumnsOfGridView
    /// must also run first, so that AddRowObject has a column map to write into.
    /// </summary>
    public class SysDataGridView2 : SuperGridControl
        {
        /// <summary>
        /// Returns database rows based on pagination and filters
        /// </summary>
        /// <param name="lowerPageBoundary">starting record position</param>
        /// <param name="rowsPerPage">count of records to be retrived</param>
        /// <param name="p_bindingParams">filters for the select query</param>
        public delegate DataTable GetRecordsDelegate(int lowerPageBoundary, int rowsPerPage, SuperGridBindingParams p_bindingParams);

        /// <summary>
        /// Reached only through m_retriever_event_GetRecordsOfTable, and only while the params
        /// handed in by the retriever hold a source. The DataTable returned is what the Cache
        /// serves rows from. With no subscriber the relay returns null, and the rows stay empty.
        /// </summary>
        public event GetRecordsDelegate event_GetRecordsOfTable;

        /// <summary>
        /// To get the columns of the grdview in DB mode
        /// </summary>
        public delegate DataColumnCollection GetColumnsOfTableDelegate();

        /// <summary>
        /// Event that has to be initialized to pass grid columns returned from the database
        /// </summary>
        public event GetColumnsOfTableDelegate event_GetColumnsOfTable;

        /// <summary>
        /// Returns row count of table from which rows are retrieved based on filters passed
        /// </summary>
        public delegate int GetRowsCountOfTableDelegate(SuperGridBindingParams p_bindingParams);

        /// <summary>
        /// Called by m_retriever_event_GetRowsCountOfTable with the current m_bindingParams. In
        /// UpdateSysGridControl a count of 0 sets VirtualRowCount to 0 and empties the grid, and
        /// any other count becomes the number of virtual rows.
        /// </summary>
        public event GetRowsCountOfTableDelegate event_GetRowsCountOfTable;

        /// <summary>
        /// Delegate used to declare event that should be called to populate grid with rows
        /// </summary>
        public delegate bool AddRowObjectDelegate(DataRow p_dataRow, GridVirtualRowEventArgs e);

        /// <summary>
        /// When subscribed, superGrid_LoadVirtualRow and GetCellElementOfSysGridView2 hand each
        /// fetched DataRow here instead of calling AddRowObject. The row may be null, and the
        /// returned bool is ignored.
        /// </summary>
        public event AddRowObjectDelegate event_AddRowsToGridView;

        /// <summary>
        /// Delegate used to declare event for loading a virtual row of the grid
        /// </summary>
        public delegate bool LoadVirtulRowDelegate(object sender, GridVirtualRowEventArgs e);

        /// <summary>
        /// Consulted only once m_dtCacheSource is non-null. A subscriber then replaces the whole
        /// cache and AddRowObject path for every virtual row the grid requests.
        /// </summary>
        public event LoadVirtulRowDelegate event_LoadVirtulRow_Gridview;

        /// <summary>
        /// Passed to the logger as the class label for every error logged here.
        /// </summary>
        const string CLASS_NAME = "SysDataGridView2";

        /// <summary>
        /// Pattern for the dates written into filter values and captions, and for the "now" that
        /// ValidateDates compares against. Convert.ToDateTime must be able to read the result back,
        /// because prepareDateFilter reparses the dates it formats. With the default, 3:05 PM gives
        /// the time part 15:05:00.
        /// </summary>
        public string m_DateFormat = "yyyy-MM-dd HH:mm:ss";

        public string DateFormat
            {
            get { return m_DateFormat; }
            set { m_DateFormat = value; }
            }

        /// <summary>
        /// Static, so every grid instance logs into the same ExceptionLogger. Handlers in this
        /// class catch their exceptions and log them here instead of throwing them to the grid.
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("");

        /// <summary>
        /// mode of grid DATABASE or IN_MEMORY
        /// </summary>
        private Mode mGridMode = Mode.DATABASE;

        /// <summary>
        /// Holds details of each column in the grid
        /// </summary>
        internal Dictionary<string, int> m_ColumnNameAndColIndex = null;

        ///<summary>
        ///To populate grid in database mode
        ///</summary>
        private SuperGridBindingParams m_bindingParams = null;

        Dictionary<string, columndetails> _dictionary_columndetails = new Dictionary<string, columndetails>();

        /// <summary>
        /// specifies whether the columns in grid view are customized or not
        /// </summary>
        private bool _bool_customized_columns = false;

        /// <summary>
        /// Path of the XML file that method_setColumnVisibility reads and that the ColumnList
        /// dialog is opened with. If no file exists at the path, both visibility methods return
        /// without changing any column.
        /// </summary>
        public string _string_CustomizedColumnxmlpath = null;

        /// <summary>
        /// Holds right click options for each column in the grid
        /// </summary>
        public customizedMode enumObject_customizedMode;

        /// <summary>
        /// Gates the right-click column menu in SysSuperGridControl_ColumnHeaderClick. While it is
        /// false, a right click on a header does nothing at all.
        /// </summary>
        public bool _bool_CUSTOMIZED_COLUMNS
            {
            get { return _bool_customized_columns; }
            set { _bool_customized_columns = value; }
            }


        #region Variables - DatabaseMode

        /// <summary>
        /// Size of the cache memory
        /// </summary>
        int m_CacheSize = 50;

        object m_objAddRowLock = new object();

        /// <summary>
        /// Set to PrimaryGrid by InitializeGrid and SetVirtualDataSource. While it is still null,
        /// ClearSysGridView skips the ClearAll call.
        /// </summary>
        GridPanel panelMX;

        /// <summary>
        /// The in-memory table given to SetVirtualDataSource. Once it is non-null,
        /// superGrid_LoadVirtualRow defers to event_LoadVirtulRow_Gridview when that event has a
        /// subscriber. Outside DATABASE mode, UpdateSysGridControl also filters this table into
        /// m_dtFilteredSource.
        /// </summary>
        public DataTable m_dtCacheSource = null;

        /// <summary>
        /// Rebuilt by every UpdateSysGridControl call outside DATABASE mode and bound as the
        /// DataSource. With no column filters it is the same object as m_dtCacheSource. Otherwise
        /// it is a clone holding copied rows, so changes made to it never reach m_dtCacheSource.
        /// </summary>
        public DataTable m_dtFilteredSource = null;

        String filter = null;

        /// <summary>
        /// Created by InitializeGrid, or recreated by UpdateSysGridControl when it is missing, and
        /// set to null by DeInitializeGrid. Every DATABASE refresh builds a new Cache over it.
        /// </summary>
        DataRetriever m_retriever = null;

        /// <summary>
        /// Replaced on every DATABASE-mode UpdateSysGridControl call. GetRowNeeded and
        /// GetCellElementOfSysGridView2 read rows through it by grid row index; while it is null
        /// those reads throw and produce no row.
        /// </summary>
        Cache memoryCache = null;

        private string connectionString;

        private string mTableName;

        #endregion

        /// <summary>
        /// No retriever, cache or binding params exist after construction. GridMode keeps its
        /// DATABASE default without its setter having run.
        /// </summary>
        public SysDataGridView2()
            {
            SetSysGridProperties();
            }

        /// <summary>
        /// Passes straight through to the real rows of the primary panel. The virtual rows are
        /// governed by RowCount and the LoadVirtualRow handler instead.
        /// </summary>
        public DevComponents.DotNetBar.SuperGrid.GridItemsCollection Rows
            {
            get { return PrimaryGrid.Rows; }
            }


        /// <summary>
        /// Setting this changes how many virtual rows the panel counts and fetches through
        /// LoadVirtualRow. UpdateSysGridControl sets it from the retriever's count or from the
        /// filtered table's row count.
        /// </summary>
        public int RowCount
            {
            get { return PrimaryGrid.VirtualRowCount; }
            set { PrimaryGrid.VirtualRowCount = value; }
            }

        /// <summary>
        /// Keeps only the selected items that are GridRow objects, so any other kind of selected
        /// element is left out of the array.
        /// </summary>
        public GridRow[] SelectedRows
            {
            get { return PrimaryGrid.GetSelectedRows().OfType<GridRow>().ToArray(); }
            }

        /// <summary>
        /// Page size handed to each new Cache. A change takes effect at the next
        /// UpdateSysGridControl call, because the existing cache is not rebuilt here.
        /// </summary>
        public int Cache_Size
            {
            get { return m_CacheSize; }
            set { m_CacheSize = value; }
            }

        public bool VirtualMode
            {
            get { return PrimaryGrid.VirtualMode; }
            set { PrimaryGrid.VirtualMode = value; }
            }



        /// <summary>
        /// Called once, from the constructor. All of these setters share a single try block, so if
        /// one of them throws, the ones after it are never applied and the error is swallowed
        /// without logging.
        /// </summary>
        private void SetSysGridProperties()
            {
            try
                {
                this.PrimaryGrid.EnableColumnFiltering = true;
                this.PrimaryGrid.EnableFiltering = true;
                this.LicenseKey = "<DOTNETBAR_LICENSE_KEY>";
                this.PrimaryGrid.Filter.Visible = true;
                this.PrimaryGrid.ShowRowGridIndex = true;
                this.ForeColor = Color.FromArgb(190, 218, 255);
                this.Dock = DockStyle.None;
                this.BackColor = System.Drawing.Color.White;
                }
            catch (Exception ex)
                {
                }
            }

        /// <summary>
        /// Prepares DATABASE paging from scratch. It first clears rows, filters and the old binding
        /// params, then turns on virtual mode and hides the filter row. Finally it attaches the
        /// grid handlers and wires a new DataRetriever to all three relay handlers. Any exception
        /// is swallowed, which leaves the setup partly done.
        /// </summary>
        private void InitializeGrid()
            {
            try
                {
                // Must come first, because ClearSysGridView ends in ClearBindings, which sets
                // m_bindingParams to null; the lines below then create new params.
                ClearSysGridView();

                panelMX = this.PrimaryGrid;
                panelMX.VirtualMode = true;
                this.VirtualMode = true;
                this.PrimaryGrid.Filter.Visible = false;
                // RegisterEvents removes each handler before adding it, so repeated calls from
                // here and from the GridMode setter never attach a handler twice.
                RegisterEvents();
                // Empty params with an empty FilterParams. BindDBTableToGridview replaces them
                // with the caller's params as soon as this method returns.
                m_bindingParams = new SuperGridBindingParams();
                m_bindingParams.m_objFilterParams = new FilterParams();

                // A new retriever on each call. The previous one, and its subscriptions to these
                // relays, is simply replaced.
                m_retriever = new DataRetriever();
                m_retriever.event_GetColumnsOfTable += new DataRetriever.GetColumnsOfTableDelegate(m_retriever_event_GetColumnsOfTable);
                m_retriever.event_GetRecordsOfTable += new DataRetriever.GetRecordsDelegate(m_retriever_event_GetRecordsOfTable);
                m_retriever.event_GetRowsCountOfTable += new DataRetriever.GetRowsCountOfTableDelegate(m_retriever_event_GetRowsCountOfTable);

                }
            catch (Exception ex)
                { }
            }

        /// <summary>
        /// Relays the retriever's request for the column set to the owner's
        /// event_GetColumnsOfTable. Returns null when the event has no subscriber or the subscriber
        /// throws; that exception is swallowed without logging.
        /// </summary>
        private DataColumnCollection m_retriever_event_GetColumnsOfTable()
            {
            DataColumnCollection columns = null;
            try
                {
                if (event_GetColumnsOfTable != null)
                    columns = event_GetColumnsOfTable();
                }
            catch (Exception ex)
                {
                }
            return columns;
            }

        /// <summary>
        /// Adds one grid column for each data column of a type it knows, and records the position
        /// of each added column by name. Data columns of an unlisted type are skipped and get no
        /// position, so indexes match the grid columns. A repeated column name makes Add throw and
        /// stops the loop.
        /// </summary>
        protected virtual void SetColumnsOfGrid(DataColumnCollection Columns)
            {
            try
                {
                // A new map on every call, with positions counted from 0. The positions match
                // PrimaryGrid.Columns only when the grid had no columns before this call, because
                // AddRowObject uses them as cell indexes.
                m_ColumnNameAndColIndex = new Dictionary<string, int>();
                int colIndex = 0;

                foreach (DataColumn column in Columns)
                    {
                    // The match uses the upper-cased .NET type name. For example, columns Id
                    // (Int32), Tag (Guid) and When (DateTime) add an Int and a DateTime grid
                    // column, give Id position 0 and When position 1, and skip Tag through
                    // continue.
                    switch (column.DataType.Name.ToUpper())
                        {
                        case "BOOLEAN":
                            addColumnsToGridView(column.ColumnName, column.ColumnName, ColumnType.CheckBox, null, true);
                            break;
                        case "DATETIME":
                            addColumnsToGridView(column.ColumnName, column.ColumnName, ColumnType.DateTime, null, true);
                            break;
                        case "BYTE[]":
                            addColumnsToGridView(column.ColumnName, column.ColumnName, ColumnType.Image, null, true);
                            break;
                        case "DOUBLE":
                            addColumnsToGridView(column.ColumnName, column.ColumnName, ColumnType.Double, null, true);
                            break;
                        case "STRING":
                            addColumnsToGridView(column.ColumnName, column.ColumnName, ColumnType.String, null, true);
                            break;
                        case "INT32":
                            addColumnsToGridView(column.ColumnName, column.ColumnName, ColumnType.Int, null, true);
                            break;
                        case "INT64":
                            addColumnsToGridView(column.ColumnName, column.ColumnName, ColumnType.Int, null, true);
                            break;
                        default:
                            continue;
                        }

                    m_ColumnNameAndColIndex.Add(column.ColumnName, colIndex);
                    colIndex++;
                    }
                }
            catch (Exception ex)
                {
                }
            }

        /// <summary>
        /// Attaches event handlers for grid events
        /// </summary>
        private void RegisterEvents()
            {
            //To make sure that events are not registered more than once
            this.FilterEndEdit -= new EventHandler<GridFilterEndEditEventArgs>(superGrid_FilterEndEdit);
            this.FilterHeaderClick -= new EventHandler<GridFilterHeaderClickEventArgs>(superGrid_FilterHeaderClick);
            this.ColumnHeaderClick -= new EventHandler<GridColumnHeaderClickEventArgs>(SysSuperGridControl_ColumnHeaderClick);
            this.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(superGrid_LoadVirtualRow);
            this.FilterBeginEdit -= new EventHandler<GridFilterBeginEditEventArgs>(SysDataGridView2_FilterBeginEdit);

            // UnRegisterEvents later removes only the FilterEndEdit, FilterHeaderClick and
            // LoadVirtualRow handlers. The ColumnHeaderClick and FilterBeginEdit handlers stay
            // attached in IN_MEMORY mode.
            this.FilterHeaderClick += new EventHandler<GridFilterHeaderClickEventArgs>(superGrid_FilterHeaderClick);
            this.ColumnHeaderClick += new EventHandler<GridColumnHeaderClickEventArgs>(SysSuperGridControl_ColumnHeaderClick);
            this.LoadVirtualRow += new EventHandler<GridVirtualRowEventArgs>(superGrid_LoadVirtualRow);
            this.FilterBeginEdit += new EventHandler<GridFilterBeginEditEventArgs>(SysDataGridView2_FilterBeginEdit);
            this.FilterEndEdit += new EventHandler<GridFilterEndEditEventArgs>(superGrid_FilterEndEdit);
            }

        /// <summary>
        /// Opens the date or numeric dialog when a filter edit starts on a column of that type.
        /// Boolean columns are filtered straight away. Other types change nothing here: their typed
        /// filter is applied when editing ends.
        /// </summary>
        private void SysDataGridView2_FilterBeginEdit(object sender, GridFilterBeginEditEventArgs e)
            {
            string _sFilterValue = string.Empty;

            // A new FilterParams is built here and replaces the stored one at the end. Nothing the
            // previous FilterParams held besides its filter list is carried over.
            FilterParams objFilterParams = new FilterParams {};

            try
                {
                FilterPanel panel = e.FilterPanel;

                // This is the grid column's DataType, which addColumnsToGridView set, not the data
                // column's type. A DateTime data column therefore arrives here as "datetime".
                if (e.FilterPanel.GridColumn.DataType.Name.ToLower() == "datetime")
                    {
                    FrmDateTimePicker fileDateTimeForm = new FrmDateTimePicker();
                    fileDateTimeForm.ShowDialog();

                    // Cancelling leaves the column's filter as it was, and neither the params nor
                    // the rows are touched.
                    if (fileDateTimeForm.Canceled)
                        return;

                    // Switching the filter off in the dialog blanks both values, so prepareFilter
                    // below skips this column and the date condition disappears from the query.
                    if (fileDateTimeForm.m_FilterEnabled == false)
                        {
                        panel.GridColumn.FilterValue = "";
                        panel.GridColumn.FilterDisplayValue = "";
                        }
                    else
                        {
                        // prepareDateFilter returns "from,to" with the end pushed to 23:59:59.
                        // When ValidateDates rejects the range it returns an empty string, and
                        // that empty value clears the column's filter.
                        _sFilterValue = prepareDateFilter(panel.GridColumn.Name, fileDateTimeForm.m_FromDate, fileDateTimeForm.m_ToDate);
                        string fromDate = GetFormattedDate(fileDateTimeForm.m_FromDate, DateFormat);
                        string toDate = GetFormattedDate(fileDateTimeForm.m_ToDate, DateFormat);
                        panel.GridColumn.FilterValue = _sFilterValue;
                        panel.GridColumn.FilterDisplayValue = "From " + fromDate + " To " + toDate;
                        }

                    // The list is rebuilt from every grid column's FilterValue, so filters already
                    // set on other columns stay in force beside this one.
                    objFilterParams.FilterList = prepareFilter(Conjunction.AND);
                    this.Refresh();
                    objFilterParams.IsFilterApplied = true;
                    }
                else if (e.FilterPanel.GridColumn.DataType.Name.ToLower() == "boolean")
                    {
                    // Filters are taken again from every column, so this boolean filter is sent
                    // along with the filters already set on the other columns.
                    if (e.FilterPanel != null)
                        objFilterParams.FilterList = prepareFilter(Conjunction.AND);

                    objFilterParams.IsFilterApplied = true;
                    }
                else if (e.FilterPanel.GridColumn.DataType.Name.ToLower() == "double")
                    {
                    NumericFilter NumericFilterForm = new NumericFilter();
                    NumericFilterForm.ShowDialog();

                    if (NumericFilterForm.Canceled)
                        return;

                    if (NumericFilterForm.m_FilterEnabled == false)
                        {
                        panel.GridColumn.FilterValue = "";
                        panel.GridColumn.FilterDisplayValue = "";
                        }
                    else
                        {
                        _sFilterValue = prepareNumericFilter(panel.GridColumn, NumericFilterForm);
                        panel.GridColumn.FilterValue = _sFilterValue;
                        }

                    objFilterParams.FilterList = prepareFilter(Conjunction.AND);
                    this.Refresh();
                    objFilterParams.IsFilterApplied = true;
                    }
                else
                    {
                    // Columns of any other type return here without a refetch.
                    // superGrid_FilterEndEdit builds and applies their filter when editing ends.
                    return;
                    }

                // Stored before UpdateSysGridControl runs. In DATABASE mode the new Cache is built
                // from m_bindingParams, so the refetch uses this list. In memory the refresh reads
                // the column FilterValues instead.
                m_bindingParams.m_objFilterParams = objFilterParams;
                UpdateSysGridControl();
                }
            catch (Exception ex)
                {
                }
            }


        /// <summary>
        /// Called when GridMode switches to IN_MEMORY, so that paging and filter-driven refetches
        /// stop. The header-click and FilterBeginEdit handlers remain attached.
        /// </summary>
        private void UnRegisterEvents()
            {
            this.FilterEndEdit -= new EventHandler<GridFilterEndEditEventArgs>(superGrid_FilterEndEdit);
            this.FilterHeaderClick -= new EventHandler<GridFilterHeaderClickEventArgs>(superGrid_FilterHeaderClick);
            this.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(superGrid_LoadVirtualRow);
            }

        /// <summary>
        /// Header clicks on the first two column positions are ignored. A right click opens the
        /// column menu only when customized columns are on, and it never sorts. A left click sorts
        /// only when the binding params hold a source. If m_bindingParams is null, as after
        /// ClearSysGridView, the access throws and is logged.
        /// </summary>
        private void SysSuperGridControl_ColumnHeaderClick(object sender, GridColumnHeaderClickEventArgs e)
            {
            const string FUNC_NAME = nameof(SysSuperGridControl_ColumnHeaderClick);

            try
                {
                if (e.GridColumn.ColumnIndex == 0 || e.GridColumn.ColumnIndex == 1)
                    {
                    return;
                    }
                if (e.MouseEventArgs.Button==MouseButtons.Right)
                    {
                    if (_bool_customized_columns) {
                    method_displayContextMenu(e);
                    }
                    return;
                    }
                if (m_bindingParams.m_obj_Source != null)
                    {
                    SortSuperGridColumns(e);
                    }
                }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, FUNC_NAME, ex);
                }
            }
        
        /// <summary>
        /// Stores the caller's dictionary object itself. Later changes the caller makes to that
        /// dictionary are therefore seen through _dictionary_columndetails.
        /// </summary>
        public void method_setColumnList(Dictionary<string, columndetails> pDictionary_columndetails) {
            _dictionary_columndetails = pDictionary_columndetails;
        }

        /// <summary>
        /// Builds a new menu on each right click, holding only the column-visibility entry, and
        /// hooks that entry to object_contextmenu_event_coulmnvisibility. The menu is shown only if
        /// GridContextMenu returned a strip, at the mouse location of the header click. Errors are
        /// logged, not rethrown.
        /// </summary>
        private void method_displayContextMenu(GridColumnHeaderClickEventArgs e)
        {
            GridContextMenu object_contextMenu = null;
            contextMenuEntries object_contextMenuentry = null;
            ContextMenuStrip object_contextMenuStrip = null;
            try
            {
                object_contextMenu = new GridContextMenu();
                object_contextMenuentry = new contextMenuEntries();
                object_contextMenuentry.list_contextmenu.Add(enum_contextmenuOption.columnVisibility);
                object_contextMenu.event_coulmnvisibility += new GridContextMenu.MenuItem_coulmnvisibility(object_contextmenu_event_coulmnvisibility);
                object_contextMenuStrip = object_contextMenu.method_getContextMenuToolstrip(object_contextMenuentry);
                if (object_contextMenuStrip!=null)
                    object_contextMenuStrip.Show(this, e.MouseEventArgs.Location);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, " --- method_displayContextMenu ", ex);
            }
        }

        /// <summary>
        /// Opens the ColumnList dialog on the XML path. After a close that is not a cancel, each
        /// dialog row's Tag names a grid column, and its first cell sets that column's Visible. A
        /// row whose name is missing from the grid throws inside the inner try; it is logged and
        /// the loop moves on to the next row.
        /// </summary>
        private void object_contextmenu_event_coulmnvisibility(object sender, EventArgs e)
        {

            ColumnList object_columnlist = null;            
            try
            {
                object_columnlist = new ColumnList(_string_CustomizedColumnxmlpath);
                // The dialog requests header captions through this event, so it lists the grid's
                // HeaderText values rather than the internal column names.
                object_columnlist.event_getdisplayname += new ColumnList.delegate_getDisplayname(object_columnList_event_getdisplayname);
                object_columnlist.method_initColumnList();
                object_columnlist.ShowDialog();
                    if (!object_columnlist._bool_cancel) {
                        if (object_columnlist.DGV_COLUMN_LIST.Rows != null && object_columnlist.DGV_COLUMN_LIST.Rows.Count > 0) {
                            for (int int_index = 0; int_index < object_columnlist.DGV_COLUMN_LIST.Rows.Count; int_index++) {
                                string string_columname = null;
                                try {
                                    string_columname = ((columndetails)object_columnlist.DGV_COLUMN_LIST.Rows[int_index].Tag)._string_columnName;                                      
                                    this.PrimaryGrid.Columns[string_columname].Visible=Convert.ToBoolean(object_columnlist.DGV_COLUMN_LIST[0, int_index].Value);

                                } catch (Exception ex) {
                                    m_objLogFile.LogError(CLASS_NAME, " --- object_contextmenu_event_coulmnvisibility ", ex);
                                }    
                            
                            
                            }
                        }
                    }
            
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, " --- object_contextmenu_event_coulmnvisibility ", ex);
            
            }
        
        
        }

        /// <summary>
        /// Returns the header caption of the named grid column, or null when the grid has no such
        /// column or the lookup throws.
        /// </summary>
        private string object_columnList_event_getdisplayname(string pString_column)
        {
            string string_displaytext = null;    
            try
            {
                if (this.PrimaryGrid.Columns.Contains(pString_column))
                    string_displaytext = this.PrimaryGrid.Columns[pString_column].HeaderText;
                
            
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, " --- object_columnList_event_getdisplayname ", ex);   
            }
            return string_displaytext;
        }

        /// <summary>
        /// Goes over every grid column and looks for an XML column element whose dispaly_column is
        /// exactly "true" and whose Name matches. Its column_checked value then sets Visible, and a
        /// column with no such element is hidden. For example, elements A (checked "true") and B
        /// (checked "false") on a grid with A, B and C show A and hide B and C.
        /// </summary>
        public void method_setColumnVisibility() {

            XDocument object_xmldoc = null;
            IEnumerable<XElement> IEnum_element = null;
            IEnumerable<XElement> IEnum_intersection;            
            try {
                if (!File.Exists(_string_CustomizedColumnxmlpath))
                    return;

                object_xmldoc = XDocument.Parse(File.ReadAllText(_string_CustomizedColumnxmlpath));
                // The query is lazy, so it re-runs inside the loop for every grid column. An
                // element without dispaly_column therefore throws inside each per-column try;
                // every column logs an error and keeps its current visibility.
                IEnum_element = from el in object_xmldoc.Descendants("columns").Descendants("column")
                                     where el.Attribute("dispaly_column").Value.Equals("true")
                                     select el;

                for (int int_intdex = 0; int_intdex < this.PrimaryGrid.Columns.Count; int_intdex++) {
                    IEnum_intersection = null;
                    try {

                        // The Name comparison is ordinal and case-sensitive, so "Size" does not
                        // match a grid column named "size".
                        IEnum_intersection = from data in IEnum_element where (string)data.Attribute("Name").Value == this.PrimaryGrid.Columns[int_intdex].Name select data;
                        if (IEnum_intersection != null && IEnum_intersection.Count() > 0) {
                          this.PrimaryGrid.Columns[int_intdex].Visible=Convert.ToBoolean(IEnum_intersection.First().Attribute("column_checked").Value);
                        } else {
                            this.PrimaryGrid.Columns[int_intdex].Visible = false;                        
                        }
                    } catch (Exception ex) {
                        m_objLogFile.LogError(CLASS_NAME, " --- method_setColumnVisibility ", ex);
                    }
                
                
                }

              
            } catch (Exception ex) {
                m_objLogFile.LogError(CLASS_NAME, " --- method_setColumnVisibility ", ex);
            }
        
        
        }



        /// <summary>
        /// Walks the listed XML elements instead of the grid columns. Grid columns that have no
        /// element keep their current visibility rather than being hidden. An element naming a
        /// column the grid lacks throws; it is logged and skipped.
        /// </summary>
        public void method_setColumnVisibility_() {

            XDocument object_xmldoc = null;
            IEnumerable<XElement> IEnum_element = null;
            try {
                if (!File.Exists(_string_CustomizedColumnxmlpath))
                    return;

                object_xmldoc = XDocument.Parse(File.ReadAllText(_string_CustomizedColumnxmlpath));
                IEnum_element = from el in object_xmldoc.Descendants("columns").Descendants("column")
                                where el.Attribute("dispaly_column").Value.Equals("true")
                                select el;

                foreach (XElement object_element in IEnum_element) {
                    try {
                        
                        // Convert.ToBoolean accepts "true" and "false" in any casing. Any other
                        // text throws, and only this element is skipped.
                        this.PrimaryGrid.Columns[object_element.Attribute("Name").Value].Visible = Convert.ToBoolean(object_element.Attribute("column_checked").Value);
                        
                    } catch (Exception ex) {
                        m_objLogFile.LogError(CLASS_NAME, " --- method_setColumnVisibility ", ex);
                    }
                
                }
            } catch (Exception ex) {
                m_objLogFile.LogError(CLASS_NAME, " --- method_setColumnVisibility ", ex);
            }


        }

        /// <summary>
        /// Acts only in DATABASE mode. It copies the clicked column's name and its SortDirection at
        /// the moment of the click into Sort_Column. Ascending maps to asc, and every other
        /// direction, including none, maps to desc. It then sets the matching indicator and
        /// refetches through UpdateSysGridControl.
        /// </summary>
        private void SortSuperGridColumns(GridColumnHeaderClickEventArgs e)
            {
            const string FUNC_NAME = "SortSuperGridColumns";
            try
                {
                if (GridMode == Mode.DATABASE)
                    {
                    if (e.GridColumn != null)
                        {

                        GridColumn column = e.GridColumn;
                        //reset the sorting Arrow
                        try {
                            // Clears the arrow on the first column the panel still lists as
                            // sorted, so after the indicator is set below only the clicked column
                            // shows one.
                            if (e.GridPanel.SortColumns != null && e.GridPanel.SortColumns.Count > 0) {
                                e.GridPanel.SortColumns[0].SortIndicator = SortIndicator.None;
                            }


                        } catch (Exception Ex) {
                            m_objLogFile.LogError(CLASS_NAME, FUNC_NAME, Ex);
                        }
                        
                        // Without filter params there is nowhere to record the sort, so nothing is
                        // sorted or refetched.
                        if (m_bindingParams.m_objFilterParams != null)
                            {
                            if (column.SortDirection == DevComponents.DotNetBar.SuperGrid.SortDirection.Ascending)
                                {
                                m_bindingParams.m_objFilterParams.Sort_Column.ColumnName = column.Name;
                                m_bindingParams.m_objFilterParams.Sort_Column.sortorder = Enumerators.SortOrder.asc;
                                e.GridColumn.SortIndicator = SortIndicator.Ascending;
                                }
                            else
                                {
                                m_bindingParams.m_objFilterParams.Sort_Column.ColumnName = column.Name;
                                m_bindingParams.m_objFilterParams.Sort_Column.sortorder = Enumerators.SortOrder.desc;
                                e.GridColumn.SortIndicator = SortIndicator.Descending;
                                }

                            //switch this to get filtered records
                            m_bindingParams.m_objFilterParams.IsFilterApplied = true;
                            UpdateSysGridControl();
                            }
                        }
                    }
                }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, FUNC_NAME, ex);
                }
            }

        /// <summary>
        /// Applies the filter typed into string, boolean and other simple columns when editing
        /// ends. Date and double columns return before anything is stored, because their filters
        /// come from the dialogs. IsFilterApplied is not set here; UpdateSysGridControl sets it in
        /// DATABASE mode.
        /// </summary>
        private void superGrid_FilterEndEdit(object sender, GridFilterEndEditEventArgs e)
            {
            const string FUNC_NAME = nameof(superGrid_FilterEndEdit);

            FilterParams objFilterParams = new FilterParams {};
            try
                {
                SuperGridControl grid = (SuperGridControl)sender;
                if (grid.ActiveFilterPanel == null)
                    return;

                objFilterParams.FilterList = new List<Filter>();
                // The list is rebuilt from every column's FilterValue, including the column just
                // edited, so all current filters go out together.
                objFilterParams.FilterList = prepareFilter(Conjunction.AND);

                if (grid.ActiveFilterPanel.GridColumn.DataType.Name.ToLower() == "datetime" || grid.ActiveFilterPanel.GridColumn.DataType.Name.ToLower() == "double")
                    {
                    return;
                    }

                // Replaces the whole FilterParams. Any sort recorded earlier in the old
                // FilterParams is not copied into the new one.
                m_bindingParams.m_objFilterParams = objFilterParams;
                //switch this to get filtered records
                UpdateSysGridControl();
                }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, FUNC_NAME, ex);
                }
            }

        /// <summary>
        /// Runs the same dialog flow as SysDataGridView2_FilterBeginEdit for the active filter
        /// panel. Each handled type stores its own params and refetches inside its branch. Any
        /// other type falls through and does nothing.
        /// </summary>
        private void superGrid_FilterHeaderClick(object sender, GridFilterHeaderClickEventArgs e)
            {
            const string FUNC_NAME = nameof(superGrid_FilterHeaderClick);
            string _SFilterValue = string.Empty;
            FilterParams objFilterParams = new FilterParams {};

            try
                {
                SuperGridControl grid = (SuperGridControl)sender;
                if (grid.ActiveFilterPanel == null)
                    return;

                FilterPanel panel = grid.ActiveFilterPanel;

                objFilterParams.FilterList = new List<Filter>();

                if (grid.ActiveFilterPanel.GridColumn.DataType.Name.ToLower() == "datetime")
                    {
                    FrmDateTimePicker fileDateTimeForm = new FrmDateTimePicker();
                    fileDateTimeForm.ShowDialog();

                    if (fileDateTimeForm.Canceled)
                        return;

                    if (fileDateTimeForm.m_FilterEnabled == false)
                        {
                        panel.GridColumn.FilterValue = "";
                        panel.GridColumn.FilterDisplayValue = "";
                        }
                    else
                        {
                        _SFilterValue = prepareDateFilter(panel.GridColumn.Name, fileDateTimeForm.m_FromDate, fileDateTimeForm.m_ToDate);
                        string fromDate = GetFormattedDate(fileDateTimeForm.m_FromDate, DateFormat);
                        string toDate = GetFormattedDate(fileDateTimeForm.m_ToDate, DateFormat);
                        panel.GridColumn.FilterValue = _SFilterValue;
                        panel.GridColumn.FilterDisplayValue = "From " + fromDate + " To " + toDate;
                        }

                    objFilterParams.FilterList = prepareFilter(Conjunction.AND);
                    this.Refresh();
                    objFilterParams.IsFilterApplied = true;
                    m_bindingParams.m_objFilterParams = objFilterParams;
                    //switch this to get filtered records
                    UpdateSysGridControl();
                    }
                else if (grid.ActiveFilterPanel.GridColumn.DataType.Name.ToLower() == "boolean")
                    {
                    if (grid.ActiveFilterPanel != null)
                        objFilterParams.FilterList = prepareFilter(Conjunction.AND);

                    objFilterParams.IsFilterApplied = true;
                    m_bindingParams.m_objFilterParams = objFilterParams;
                    //switch this to get filtered records
                    UpdateSysGridControl();
                    }
                else if (grid.ActiveFilterPanel.GridColumn.DataType.Name.ToLower() == "double")
                    {
                    NumericFilter NumericFilterForm = new NumericFilter();
                    NumericFilterForm.ShowDialog();

                    if (NumericFilterForm.Canceled)
                        return;

                    if (NumericFilterForm.m_FilterEnabled == false)
                        {
                        panel.GridColumn.FilterValue = "";
                        panel.GridColumn.FilterDisplayValue = "";
                        }
                    else
                        {
                        _SFilterValue = prepareNumericFilter(panel.GridColumn, NumericFilterForm);
                        panel.GridColumn.FilterValue = _SFilterValue;
                        }

                    objFilterParams.FilterList = prepareFilter(Conjunction.AND);
                    this.Refresh();
                    objFilterParams.IsFilterApplied = true;
                    m_bindingParams.m_objFilterParams = objFilterParams;
                    //switch this to get filtered records
                    UpdateSysGridControl();
                    }
                }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, FUNC_NAME, ex);
                }
            }


        /// <summary>
        /// Builds a caption for FilterDisplayValue and the comma form that prepareFilter and
        /// MatchesFilter split. For example, column Size with "&gt;=" and 10 gives caption "Size
        /// &gt;= 10" and value "&gt;=,10". BETWEEN with 5 and 9 gives "Size &gt;=5 AND Size &lt;=9"
        /// and "BETWEEN,5,9". Both column properties are set here as well as returned.
        /// </summary>
        private string prepareNumericFilter(GridColumn p_column, NumericFilter p_objNumericFilter)
            {
            const string FUNC_NAME = nameof(prepareNumericFilter);
            string _sDisplayValue = string.Empty;
            string _sFilterValue = string.Empty;

            try
                {
                string _sFirstNumber = p_objNumericFilter.m_FirstNumberValue;

                // The operator is compared upper-cased, so "between" in any casing takes this
                // branch and is written out as "BETWEEN".
                if (p_objNumericFilter.m_Operator.ToUpper() == "BETWEEN")
                    {
                    string _sSecondNumber = p_objNumericFilter.m_SecondNumberValue;

                    _sDisplayValue = p_column.Name + " >=" + _sFirstNumber + " AND " + p_column.Name + " <=" + _sSecondNumber;
                    _sFilterValue = "BETWEEN" + "," + _sFirstNumber + "," + _sSecondNumber;
                    }
                else
                    {
                    _sDisplayValue = p_column.Name + " " + p_objNumericFilter.m_Operator + " " + _sFirstNumber;
                    _sFilterValue = p_objNumericFilter.m_Operator + "," + _sFirstNumber;
                    }

                p_column.FilterDisplayValue = _sDisplayValue; 
                p_column.FilterValue = _sFilterValue; 
                }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, FUNC_NAME, ex);
                }

            return _sFilterValue;
            }

        /// <summary>
        /// Reformats both picker strings to DateFormat and checks them with ValidateDates. It then
        /// adds 23 h 59 min 59 s to the end, so an end at 00:00:00 becomes 23:59:59 on that day.
        /// Rejected dates raise an alert and return an empty string. An unparsable date throws from
        /// GetFormattedDate, is logged, and also returns an empty string.
        /// </summary>
        private string prepareDateFilter(string ColumnName, string FromDate, string ToDate)
            {
            const string FUNC_NAME = "PrepareDateFilter";

            string _SFilterValue = string.Empty;
            DateTime d;
            string From_Date = string.Empty;
            string To_Date = string.Empty;

            try
                {
                From_Date = GetFormattedDate(FromDate, DateFormat);
                To_Date = GetFormattedDate(ToDate, DateFormat);

                // Validation runs before the end is pushed to 23:59:59, so a range that ends today
                // passes the not-in-the-future check.
                bool bool_valid = ValidateDates(From_Date, To_Date, DateFormat);
                if (bool_valid)
                    {
                    if (string.Compare(From_Date, To_Date) != 0)
                        {
                        d = Convert.ToDateTime(To_Date);
                        d = d.AddHours(23);
                        d = d.AddMinutes(59);
                        d = d.AddSeconds(59);
                        // d.ToString() writes the date in the current culture, and
                        // GetFormattedDate reads it back in that same culture before applying
                        // DateFormat.
                        To_Date = GetFormattedDate(d.ToString(), DateFormat);
                        
                        _SFilterValue = From_Date + "," + To_Date;
                        }
                    else
                        {
                        d = Convert.ToDateTime(To_Date);
                        d = d.AddHours(23);
                        d = d.AddMinutes(59);
                        d = d.AddSeconds(59);
                        To_Date = GetFormattedDate(d.ToString(), DateFormat);
                        _SFilterValue = From_Date + "," + To_Date;
                        }
                    }
                else
                    SysUtil.ShowAlert("Prinovex MailXaminer", "Please select valid dates");
                }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, FUNC_NAME, ex);
                }

            return _SFilterValue;
            }

        /// <summary>
        /// Called by the grid for each virtual row it needs to show. In the in-memory modes an
        /// event_LoadVirtulRow_Gridview owner fills the row itself. Otherwise a subscriber to
        /// event_AddRowsToGridView takes over filling the cells; without one, AddRowObject fills
        /// them.
        /// </summary>
        private void superGrid_LoadVirtualRow(object sender, GridVirtualRowEventArgs e)
            {
            const string FUNC_NAME = nameof(superGrid_LoadVirtualRow);

            DataRow rowNeeded = null;

            try
                {
                GridPanel panelMX = e.GridPanel;
                // In the in-memory modes an owner that fills the rows itself (from m_dtFilteredSource) does so here.
                if (m_dtCacheSource != null && event_LoadVirtulRow_Gridview != null)
                    {
                    event_LoadVirtulRow_Gridview(this, e);
                    return;
                    }
                // GetRowNeeded returns null when no source is bound or the cache read fails.
                // AddRowObject then writes no cells for that row.
                rowNeeded = GetRowNeeded(e.GridRow);
                if (event_AddRowsToGridView != null)
                    {
                    event_AddRowsToGridView(rowNeeded, e);
                    }
                else
                    {
                    AddRowObject(rowNeeded, e);
                    }

                // Reset after each row is loaded, so only the first row requested after a refresh
                // passes params with IsFilterApplied still true to the cache.
                if (m_bindingParams!=null && m_bindingParams.m_objFilterParams !=null)
                m_bindingParams.m_objFilterParams.IsFilterApplied = false;

                }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, FUNC_NAME, ex);
                }

            }

        /// <summary>
        /// Maps a grid row to a DataRow through memoryCache using the row's Index. RetrieveRow is
        /// called once for the null test and again for the result, so the cache sees two reads for
        /// each row it returns.
        /// </summary>
        public DataRow GetRowNeeded(GridRow p_gdrow)
            {
            GridRow MDrow = p_gdrow;
            DataRow rowNeeded = null;

            try
                {
                // A null m_bindingParams or a null memoryCache throws here; the exception is
                // logged below and null is returned.
                if (m_bindingParams.m_obj_Source != null)
                    {
                    rowNeeded = (memoryCache.RetrieveRow(MDrow.Index, m_bindingParams) == null) ? null : memoryCache.RetrieveRow(MDrow.Index, m_bindingParams);
                    }

            }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, "GetRowNeeded for loop retrieve element ", ex);
                }

            return rowNeeded;
            }
       


        /// <summary>
        /// Fills a virtual row in the same way as superGrid_LoadVirtualRow, but skips the source
        /// check and the in-memory hand-off. It is virtual, so a derived grid can override it.
        /// Every exception is swallowed without logging.
        /// </summary>
        protected virtual void GetCellElementOfSysGridView2(GridVirtualRowEventArgs e)
            {
            DataRow item = null;
            try
                {
                GridRow grdRow = e.GridRow;

                try
                    {
                    item = (memoryCache.RetrieveRow(grdRow.Index, m_bindingParams) == null) ?
                        null : memoryCache.RetrieveRow(grdRow.Index, m_bindingParams);

                    if (event_AddRowsToGridView != null)
                        {
                        event_AddRowsToGridView(item, e);
                        }
                    else
                        AddRowObject(item, e);
                    }
                catch (Exception ex)
                    {

                    }
                }
            catch (Exception ex)
                {

                }
            }


        /// <summary>
        /// Writes each column value of the DataRow's table into the grid cell at the position
        /// recorded in m_ColumnNameAndColIndex. Data columns without an entry are skipped, so cell
        /// positions follow SetColumnsOfGrid and not the table's own order. Each column has its own
        /// try, so one failing cell does not stop the rest. It returns true in every case,
        /// including a null row.
        /// </summary>
        public bool AddRowObject(DataRow p_dataRow, GridVirtualRowEventArgs e)
            {
            GridColumn c = null;
            try
                {
                GridRow g = (GridRow)e.GridRow;
                GridPanel gridPanelTemp = (GridPanel)e.GridPanel;
                int iCol = -1, iColIndex = 0, nIndex = 0;
                Image image;

                if (p_dataRow != null)
                    {


                    iCol = -1;
                    nIndex = g.Index;
                    
                    foreach (DataColumn column in p_dataRow.Table.Columns)
                        {
                        try
                            {

                            iCol = iCol + 1;

                            // If the map is still null because SetColumnsOfGridView never ran,
                            // this throws for every column. Each throw is caught per column, and
                            // the row stays empty.
                            if (m_ColumnNameAndColIndex.ContainsKey(column.ColumnName))
                                {
                                m_ColumnNameAndColIndex.TryGetValue(column.ColumnName, out iColIndex);
                                }
                            else
                                {
                                continue;
                                }
                            
                            

                            image = null;
                            // The switch uses the exact, case-sensitive .NET type name of the data
                            // column, unlike the upper-cased match in SetColumnsOfGrid.
                            switch (column.DataType.Name)
                                {
                                case "Byte[]":
                                    // Image bytes that are null or DBNull are written to the cell
                                    // unchanged instead of being decoded.
                                    if (p_dataRow[column] != System.DBNull.Value && p_dataRow[column] != null)
                                        {
                                        image = GetImageFromByteArray((Byte[])p_dataRow[column]);
                                        g.Cells[iColIndex].Value = image;
                                        }
                                    else
                                        {
                                        g.Cells[iColIndex].Value = p_dataRow[column];
                                        }
                                    break;
                                case "Image":
                                    if (p_dataRow[column] != System.DBNull.Value && p_dataRow[column] != null)
                                        {
                                        image = GetImageFromByteArray((Byte[])p_dataRow[column]);
                                        g.Cells[iColIndex].Value = image;
                                        }
                                    else
                                        {
                                        g.Cells[iColIndex].Value = p_dataRow[column];
                                        }
                                    break;
                                case "Boolean":
                                    // A non-null value goes through Convert.ToBoolean, so 1 and 0
                                    // from the store become true and false. DBNull is shown as
                                    // false.
                                    if (p_dataRow[column] != System.DBNull.Value)
                                        {
                                        if (Convert.ToBoolean(p_dataRow[column]) == true)
                                            g.Cells[iColIndex].Value = true;
                                        else
                                            g.Cells[iColIndex].Value = false;
                                        }
                                    else
                                        {
                                        g.Cells[iColIndex].Value = false;
                                        }
                                    break;
                                default:
                                    // Every other type, such as strings, numbers and dates, is
                                    // stored in the cell exactly as it came from the row.
                                    g.Cells[iColIndex].Value = p_dataRow[column];
                                    break;
                                }
                            }
                        catch (Exception Ex)
                            {
                            }
                        }
                    }
                }
            catch (IndexOutOfRangeException)
                {
                }
            catch (ArgumentOutOfRangeException)
                {
                }
            catch (Exception ex)
                {
                }

            return true;
        }

    /// <summary>
    /// Decodes the bytes into an Image and returns null when they cannot be read as an image; that
    /// exception is swallowed without logging. The MemoryStream is not closed here and stays with
    /// the Image that was read from it.
    /// </summary>
    private Image GetImageFromByteArray(byte[] imageBytes)
        {
        Image image = null;
        try
            {
            MemoryStream ms = new MemoryStream(imageBytes);
            image = Image.FromStream(ms);
            }
        catch (Exception ex)
            {
            }

        return image;
        }

        /// <summary>
        /// Takes the panel's first sort column and records its name in Sort_Column. Descending maps
        /// to desc and any other direction to asc. It then refetches and empties the panel's
        /// SortColumns, so a second call does nothing until the grid lists a sort column again.
        /// With no sort column it does nothing, and errors are swallowed.
        /// </summary>
        private void SortSuperGridColumns(GridVirtualRowEventArgs e)
            {
            try
                {
                GridPanel gridPanelTemp = e.GridPanel;
                if (gridPanelTemp.SortColumns.Count > 0)
                    {
                    // The virtual rows are dropped before the new sort is recorded, so none of the
                    // old rows survive the refetch below.
                    this.PrimaryGrid.VirtualRows.Clear();

                    GridColumn column = gridPanelTemp.SortColumns[0];

                    if (m_bindingParams.m_objFilterParams != null)
                        {
                        if (column.SortDirection == DevComponents.DotNetBar.SuperGrid.SortDirection.Descending)
                            {
                            m_bindingParams.m_objFilterParams.Sort_Column.ColumnName = column.Name;
                            m_bindingParams.m_objFilterParams.Sort_Column.sortorder = Enumerators.SortOrder.desc;
                            }
                        else
                            {
                            m_bindingParams.m_objFilterParams.Sort_Column.ColumnName = column.Name;
                            m_bindingParams.m_objFilterParams.Sort_Column.sortorder = Enumerators.SortOrder.asc;
                            }

                        //switch this to get filtered records
                        UpdateSysGridControl();
                        gridPanelTemp.SortColumns.Clear();
                        }
                    }
                }
            catch (Exception ex)
                { }
            }



        /// <summary>
        /// Rebuilds the virtual rows. In DATABASE mode a new Cache is made on every call, so every
        /// page is fetched again with the current binding params. In the in-memory modes the grid shows
        /// m_dtFilteredSource, the rows of m_dtCacheSource that pass the column filters.
        /// </summary>
        private void UpdateSysGridControl()
            {
            int iTotalRowsInTable = 0;


            try
                {
                if (GridMode == Mode.DATABASE)
                    {
                    // Marked before the new Cache is built with these params.
                    // superGrid_LoadVirtualRow clears the mark after the first row loads.
                    if (m_bindingParams.m_objFilterParams != null)
                        m_bindingParams.m_objFilterParams.IsFilterApplied = true;

                    this.PrimaryGrid.VirtualRows.Clear();
                    // If DeInitializeGrid removed the retriever, a new one is made here with only
                    // the records and count relays attached.
                    if (m_retriever != null)
                        {
                        // A new Cache on every refresh, so rows cached under the old filters or
                        // sort are never served again.
                        memoryCache = new Cache(m_retriever, Cache_Size, m_bindingParams);
                        }
                    else
                        {
                        m_retriever = new DataRetriever();
                     
                        m_retriever.event_GetRecordsOfTable += new DataRetriever.GetRecordsDelegate(m_retriever_event_GetRecordsOfTable);
                        m_retriever.event_GetRowsCountOfTable += new DataRetriever.GetRowsCountOfTableDelegate(m_retriever_event_GetRowsCountOfTable);
                        memoryCache = new Cache(m_retriever, Cache_Size, m_bindingParams);
                        }

                    this.BeginUpdate();
                    // The count comes from m_retriever. A zero count, which the count relay gives
                    // with no source or no subscriber, sets VirtualRowCount to 0 and empties the
                    // grid.
                    iTotalRowsInTable = m_retriever.RowCount;
                    // For example, if the count moves from 120 to 80, VirtualRowCount goes to 0
                    // and then to 80, so rows past index 79 are not kept. If the count is
                    // unchanged, VirtualRowCount is left alone and only the VirtualRows.Clear
                    // above takes effect.
                    if (this.PrimaryGrid.VirtualRowCount != iTotalRowsInTable && iTotalRowsInTable != 0)
                        {
                        this.PrimaryGrid.VirtualRowCount = 0;
                        this.PrimaryGrid.VirtualRowCount = iTotalRowsInTable;
                        }
                    else if (iTotalRowsInTable == 0)
                        {
                        this.PrimaryGrid.VirtualRowCount = 0;
                        }
                    



                    this.EndUpdate();
                    this.Refresh();
                    }
                else
                    {
                    // Runs only once SetVirtualDataSource has supplied a table. The filtered table
                    // replaces DataSource on every call, and the first selectable row is then
                    // selected, so the selection returns to the top after each filter change.
                    if (m_dtCacheSource != null && m_dtCacheSource.Rows != null)
                        {
                        m_dtFilteredSource = FilterCacheSource();
                        PrimaryGrid.BeginDataUpdate();
                        PrimaryGrid.DataSource = m_dtFilteredSource;
                        this.PrimaryGrid.VirtualRowCount = m_dtFilteredSource.Rows.Count;
                        this.PrimaryGrid.EndDataUpdate();
                        this.Focus();
                        if (PrimaryGrid.FirstSelectableRow != null)
                            PrimaryGrid.FirstSelectableRow.IsSelected = true;
                        this.Refresh();
                        }
                    }
                }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, " UpdateSysGridControl", ex);
                }
            }


        /// <summary>
        /// Checks the params that the retriever passes in, not m_bindingParams. It returns null
        /// when there is no source or no subscriber, or when the owner throws; an owner exception
        /// is logged first.
        /// </summary>
        private DataTable m_retriever_event_GetRecordsOfTable(int lowerPageBoundary, int rowsPerPage, SuperGridBindingParams p_bindingParams)
            {
            try
                {
                if (p_bindingParams.m_obj_Source != null)
                    {
                    if (event_GetRecordsOfTable != null)
                        return event_GetRecordsOfTable(lowerPageBoundary, rowsPerPage, p_bindingParams);
                    }
                }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, "m_retriever_event_GetRecordsOfTable", ex);
                }
            return null;
            }

        /// <summary>
        /// Reads m_bindingParams instead of a parameter. It returns 0 with no source or no
        /// subscriber. If m_bindingParams is null, the access throws, is logged, and 0 is returned.
        /// </summary>
        private int m_retriever_event_GetRowsCountOfTable()
            {
            try
                {
                if (m_bindingParams.m_obj_Source !=null)
                    {
                    if (event_GetRowsCountOfTable != null)
                        return event_GetRowsCountOfTable(m_bindingParams);
                    }
                }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, " m_retriever_event_GetRowsCountOfTable", ex);

                }
            return 0;
            }

        /// <summary>
        /// Builds the grid columns and their position map from a table's schema, or from the
        /// retriever's Columns when the table is null. With neither, nothing happens. It must run
        /// before rows load, because AddRowObject writes cells only through the map this creates.
        /// </summary>
        public void SetColumnsOfGridView(DataTable DT_Columns)
            {
            try
                {
                if (DT_Columns != null)
                    SetColumnsOfGrid(DT_Columns.Columns);
                else if (m_retriever != null)
                    SetColumnsOfGrid(m_retriever.Columns);
                }
            catch (Exception ex)
                {
                }
            }

        /// <summary>
        /// The setter acts on every assignment, even one to the current value. DATABASE
        /// re-registers the handlers and turns on virtual mode. IN_MEMORY detaches the paging
        /// handlers, drops the retriever and cache, clears the real rows and turns virtual mode
        /// off. Any other value is only stored.
        /// </summary>
        public Mode GridMode
            {
            get
                {
                return mGridMode;
                }
            set
                {
                mGridMode = value;

                if (mGridMode == Mode.DATABASE)
                    {
                    RegisterEvents();
                    // mGridMode is already DATABASE at this point, so InitializeDatabaseMode only
                    // turns virtual mode on and does not assign GridMode again.
                    InitializeDatabaseMode();

                    }
                else if (mGridMode == Mode.IN_MEMORY)
                    {
                    UnRegisterEvents();
                    DeInitializeGrid();
                    InitializeInMemoryMode();

                    }
                }
            }

        /// <summary>
        /// Switches to real rows with row filtering, cell-level selection and lines in both
        /// directions, and removes the header filter image. Exceptions are swallowed, so settings
        /// after a failing one are not applied.
        /// </summary>
        private void InitializeInMemoryMode()
            {
            try
                {
                this.VirtualMode = false;
                this.PrimaryGrid.EnableRowFiltering = true;
                this.PrimaryGrid.EnableFiltering = true;
                this.PrimaryGrid.GridLines = GridLines.Both;
                this.PrimaryGrid.ActiveRowIndicatorStyle = ActiveRowIndicatorStyle.Centered;
                this.PrimaryGrid.SelectionGranularity = SelectionGranularity.Cell;
                this.PrimaryGrid.ColumnHeader.FilterImageVisibility = DevComponents.DotNetBar.SuperGrid.ImageVisibility.Never;
                this.PrimaryGrid.DefaultVisualStyles.FilterColumnHeaderStyles.Default.Background.Color1 = Color.White;
                this.PrimaryGrid.ColumnHeader.FilterImage = null;
                }
            catch (Exception ex)
                {
                }
            }

        /// <summary>
        /// After this call GetRowNeeded has no cache until a DATABASE refresh builds a new one.
        /// UpdateSysGridControl recreates the retriever if it is still missing at that point.
        /// </summary>
        private void DeInitializeGrid()
            {
            try
                {
                m_retriever = null;
                memoryCache = null;
                PrimaryGrid.Rows.Clear();
                }
            catch (Exception ex)
                {
                }
            }

        /// <summary>
        /// In-memory binding: the grid gets the table as its DataSource. The binding params that
        /// ClearSysGridView dropped are made anew with no source, for the column filters.
        /// </summary>
        public void SetVirtualDataSource(DataTable p_objDataTable)
            {
            try
                {
                ClearSysGridView();

                // Stored before the table is bound. While it is non-null, the LoadVirtualRow
                // handler and UpdateSysGridControl take their in-memory paths.
                m_dtCacheSource = p_objDataTable;
                m_bindingParams = new SuperGridBindingParams();
                // The virtual rows and the column filters work on m_dtCacheSource in every mode but IN_MEMORY.
                if (GridMode != Mode.IN_MEMORY)
                    RegisterEvents();

                panelMX = this.PrimaryGrid;

                // A null table throws here and the error is logged. By then the grid has already
                // been cleared and m_dtCacheSource set to null.
                PrimaryGrid.VirtualRowCount = p_objDataTable.Rows.Count;
                panelMX.DataSource = m_dtCacheSource;
                // ClearSysGridView has already blanked every column filter. The in-memory refresh
                // therefore shows the whole table, and in DATABASE mode it builds a Cache over
                // params that hold no source.
                UpdateSysGridView();
                }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, "SetVirtualDataSource", ex);
                }
            }

        /// <summary>
        /// Empties the virtual and real rows, clears the panel if one was set and blanks every
        /// column filter. It then sets VirtualRowCount to 0 and drops the binding params; the
        /// columns themselves remain. Code that reads m_bindingParams afterwards needs a new bind
        /// first.
        /// </summary>
        public void ClearSysGridView()
            {
            const string FUNC_NAME = "ClearSysGridView";
            try
                {
                if (this.PrimaryGrid.VirtualRows != null)
                    this.PrimaryGrid.VirtualRows.Clear();
                if (this.PrimaryGrid.Rows != null)
                    this.PrimaryGrid.Rows.Clear();
                if (panelMX != null)
                    panelMX.ClearAll();
                ClearColumnFilters();
                this.PrimaryGrid.VirtualRowCount = 0;
                this.Refresh();
                ClearBindings();
                }
            catch (Exception ex)
                {
                }
            finally
                {
                // A full garbage collection is forced after every clear, even when clearing threw
                // partway through.
                GC.Collect();
                }
            }
        /// <summary>
        /// Only sets the params to null. The retriever, the cache and m_dtCacheSource are all kept.
        /// </summary>
        public void ClearBindings()
            {
            const string FUNC_NAME = "ClearBindings";

            try
                {
                m_bindingParams = null;
                
                }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, FUNC_NAME, ex);
                }
            }
        /// <summary>
        /// Blanks the value, the expression and the caption of each column. A column that throws is
        /// skipped, and the remaining columns are still cleared.
        /// </summary>
        private void ClearColumnFilters()
            {
            try
                {
                if (this.PrimaryGrid.Columns != null && this.PrimaryGrid.Columns.Count > 0)
                    {
                    foreach (GridColumn column in this.PrimaryGrid.Columns)
                        {
                        try
                            {
                            column.FilterValue = "";
                            column.FilterExpr = "";
                            column.FilterDisplayValue = "";
                            }
                        catch (Exception ex)
                            {

                            }
                        }
                    }
                }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, " ClearColumnFilters", ex);
                }
            }

        /// <summary>
        /// Switches to DATABASE mode if needed, stores the connection string and table name in
        /// fields, and refreshes. It always returns true, even if the refresh logged an error.
        /// </summary>
        public bool InitializeDatabaseMode(StoreType dbType, string ConnectionString, string TableName)
            {
            if (GridMode != Mode.DATABASE)
                GridMode = Mode.DATABASE;
            
            
            connectionString = ConnectionString;
            mTableName = TableName;
            UpdateSysGridControl();
            return true;
            }

        /// <summary>
        /// Call if mode of grid started as IN_MEMORY
        /// </summary>
        public bool InitializeDatabaseMode()
            {
            // Assigning GridMode calls back into this method once. In that inner call the mode is
            // already DATABASE, so it only turns virtual mode on.
            if (GridMode != Mode.DATABASE)
                GridMode = Mode.DATABASE;
            this.VirtualMode = true;
            return true;
            }






        /// <summary>
        /// Binds the results of the query result to datagridview
        /// </summary>
        /// <param name="p_bindingParams">source and filters of the query</param>
        public void BindDBTableToGridview(SuperGridBindingParams p_bindingParams)
            {
            // Runs outside the try block, so its clearing and its new retriever stay in place even
            // if the bind below fails.
            InitializeGrid();
            List<Filter> m_obj_filters = new List<Filter>();
            


            try
                {
                // The control is disabled during the refresh and re-enabled in finally, even when
                // the bind throws.
                this.Enabled = false;
                m_bindingParams = p_bindingParams;
                // A null p_bindingParams throws here. The error is logged, and m_bindingParams is
                // left null because it was assigned just before.
                if (m_bindingParams.m_objFilterParams != null)
                    m_bindingParams.m_objFilterParams.IsFilterApplied = true;
                else
                    {
                    m_bindingParams.m_objFilterParams = new FilterParams();
                    m_bindingParams.m_objFilterParams.IsFilterApplied = true;
                    }
                UpdateSysGridControl();
                }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, " BindDBTableToGridview", ex);
                }
            finally
                {
                this.Enabled = true;
                }
            }

        /// <summary>
        /// Creates one read-only column per call, typed for its ColumnType. A header image, when
        /// given, replaces the header text. Check-box columns are fixed at 40 wide and image
        /// columns at 22, and neither can be resized. The other types size to their header and
        /// center their cells.
        /// </summary>
        internal void addColumnsToGridView(string p_ColName, string p_ColText, ColumnType p_ColType, Image ColumnImage, bool Visible)
            {
            GridColumn columnToAdd = null;


            try
                {
                switch (p_ColType)
                    {
                    case ColumnType.String:


                        columnToAdd = new GridColumn();
                        columnToAdd.DataType = typeof(string);
                        columnToAdd.Name = p_ColName;
                        columnToAdd.Visible = Visible;
                        columnToAdd.HeaderStyles.Default.Image = ColumnImage;
                        columnToAdd.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.ColumnHeader;
                        columnToAdd.ReadOnly = true;
                        columnToAdd.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                        
                        if (ColumnImage != null)
                            {
                            columnToAdd.HeaderText = "";
                            columnToAdd.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                            }
                        else
                            columnToAdd.HeaderText = p_ColText;
                        // PrimaryGrid.Columns.Add appends, so each column's position is the order
                        // in which SetColumnsOfGrid added it.
                        PrimaryGrid.Columns.Add(columnToAdd);
                        break;
                    case ColumnType.CheckBox:

                        columnToAdd = new GridColumn();
                        columnToAdd.DataType = typeof(bool);
                        columnToAdd.FilterEditType = FilterEditType.CheckBox;
                        columnToAdd.Name = p_ColName;
                        columnToAdd.HeaderStyles.Default.Image = ColumnImage;
                        columnToAdd.Width = 40;
                        columnToAdd.ResizeMode = ColumnResizeMode.NoResize;
                        columnToAdd.ReadOnly = true;
                        columnToAdd.Visible = Visible;
                        if (ColumnImage != null)
                            {
                            columnToAdd.HeaderText = "";
                            columnToAdd.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                            }
                        else
                            columnToAdd.HeaderText = p_ColText;

                        PrimaryGrid.Columns.Add(columnToAdd);
                        break;
                    case ColumnType.Image:
                        columnToAdd = new GridColumn();
                        // Image cells use the nested MyGridImageEditControl. The two EditorParams
                        // are its constructor arguments, in order: no ImageList and Squeeze
                        // sizing.
                        columnToAdd.EditorType = typeof(MyGridImageEditControl);
                        columnToAdd.EditorParams = new object[] { null, ImageSizeMode.Squeeze };
                       
                        columnToAdd.Name = p_ColName;

                        columnToAdd.Visible = Visible;
                        columnToAdd.Width = 22;




                        columnToAdd.ResizeMode = ColumnResizeMode.NoResize;
                        columnToAdd.ReadOnly = true;
                        columnToAdd.HeaderStyles.Default.Image = ColumnImage;
                        columnToAdd.DataType = typeof(System.Drawing.Image);
                        if (ColumnImage != null)
                            {
                            columnToAdd.HeaderText = "";
                            columnToAdd.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                            }
                        else
                            columnToAdd.HeaderText = p_ColText;
                        PrimaryGrid.Columns.Add(columnToAdd);
                        break;
                    case ColumnType.DateTime:
                        columnToAdd = new GridColumn();
                        columnToAdd.Name = p_ColName;
                        columnToAdd.HeaderText = p_ColText;
                        columnToAdd.Visible = Visible;
                        columnToAdd.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.ColumnHeader;
                        columnToAdd.HeaderStyles.Default.Image = ColumnImage;
                        columnToAdd.ReadOnly = true;
                        columnToAdd.DataType = typeof(System.DateTime);
                        columnToAdd.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                        if (ColumnImage != null)
                            {
                            columnToAdd.HeaderText = "";
                            columnToAdd.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                            }
                        else
                            columnToAdd.HeaderText = p_ColText;
                        PrimaryGrid.Columns.Add(columnToAdd);
                        break;
                    case ColumnType.Double:

                        columnToAdd = new GridColumn();
                        columnToAdd.DataType = typeof(double);
                        columnToAdd.Name = p_ColName;
                        columnToAdd.Visible = Visible;
                        columnToAdd.HeaderStyles.Default.Image = ColumnImage;
                        columnToAdd.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.ColumnHeader;
                        columnToAdd.ReadOnly = true;
                        columnToAdd.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                        
                        if (ColumnImage != null)
                            {
                            columnToAdd.HeaderText = "";
                            columnToAdd.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                            }
                        else
                            columnToAdd.HeaderText = p_ColText;
                        PrimaryGrid.Columns.Add(columnToAdd);
                        break;

                    case ColumnType.Int:

                        columnToAdd = new GridColumn();
                        columnToAdd.DataType = typeof(int);
                        columnToAdd.Name = p_ColName;
                        columnToAdd.Visible = Visible;
                        columnToAdd.HeaderStyles.Default.Image = ColumnImage;
                        columnToAdd.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.ColumnHeader;
                        columnToAdd.ReadOnly = true;
                        columnToAdd.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                        
                        if (ColumnImage != null)
                            {
                            columnToAdd.HeaderText = "";
                            columnToAdd.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                            }
                        else
                            columnToAdd.HeaderText = p_ColText;
                        PrimaryGrid.Columns.Add(columnToAdd);
                        break;

                                        
                        }
                }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, "addColumnsToGridView", ex);
                }
            }
        /// <returns>Current Filters</returns>
        public FilterParams GetGridFilters()
            {
            // Returns the live FilterParams object, not a copy. It throws when no binding params
            // exist, for example after ClearSysGridView.
            return m_bindingParams.m_objFilterParams;
            }


        /// <summary>
        /// To update grid after the datatble is modified
        /// </summary>
        /// <param name="p_obj">Updated datatable</param>
        public void UpdateSysGridView(UpdateParam p_obj)
            {
            try
                {
                // Replaces only the source inside the current params, keeping their filters and
                // sort. A null m_bindingParams throws and is logged.
                this.m_bindingParams.m_obj_Source = p_obj.m_obj_DT;

                UpdateSysGridControl();

                }
            catch (Exception ex)
                {
                m_objLogFile.LogError(CLASS_NAME, "UpdateSysGridView (UpdateParam p_obj)", ex);
                }
            }

        public void UpdateSysGridView()
            {
            try
                {
                // UpdateSysGridControl already catches and logs its own errors, so this wrapper's
                // catch receives nothing from it.
                UpdateSysGridControl();
                }
            catch (Exception ex)
                {
                }
            }

        /// <summary>
        /// Builds a Filter for one column. A string column gives LIKE with its raw FilterValue, and
        /// Checked or Unchecked gives EQUALTO with " = 1" or " = 0". Any other type or value
        /// returns an empty Filter. Exceptions are rethrown to the caller.
        /// </summary>
        private Filter prepareFilter(GridColumn gridColumn)
            {
            
            Filter ColFilter = new Filter();


            try
                {
                switch (gridColumn.DataType.Name)
                    {
                    case "String":
                        ColFilter.FieldName = gridColumn.Name;
                        ColFilter.Operator = Operator.LIKE;
                        ColFilter.Value = gridColumn.FilterValue;
                        ColFilter.Conjunction = Conjunction.AND;
                        break;
                    case "Boolean":
                        if (gridColumn.FilterValue != null)
                            {
                            if (gridColumn.FilterValue.ToString() == "Checked")
                                {
                                ColFilter.FieldName = gridColumn.Name;
                                ColFilter.Operator = Enumerators.Operator.EQUALTO;
                                ColFilter.Value = " = 1";
                                ColFilter.Conjunction = Conjunction.AND;
                                }
                            else if (gridColumn.FilterValue.ToString() == "Unchecked")
                                {
                                ColFilter.FieldName = gridColumn.Name;
                                ColFilter.Operator = Enumerators.Operator.EQUALTO;
                                ColFilter.Value = " = 0";
                                ColFilter.Conjunction = Conjunction.AND;
                                }
                            }
                        break;
                    case "DateTime":
                        break;
                }
            }
            catch (Exception ex)
                {
                throw ex;
                }

            return ColFilter;
            }


        /// <summary>
        /// Builds the list sent to the owner from every grid column with a non-empty FilterValue,
        /// reading the formats the dialogs leave: text, "from,to", Checked/Unchecked, "op,value" or
        /// "BETWEEN,low,high". Columns of other types add nothing. If an exception occurs, the
        /// filters built so far are returned.
        /// </summary>
        private List<Filter> prepareFilter(Conjunction p_defConjunction)
            {
            const string FUNC_NAME = "PrepareFilter";

            StringBuilder _SFilterString = new StringBuilder(200);
            List<Filter> m_obj_filters = new List<Filter>();
            try
                {


                foreach (GridColumn column in this.PrimaryGrid.Columns)
                    {

                    Filter col_filter = new Filter();
                    

                    switch (column.DataType.Name.ToString().ToUpper())
                        {
                        case "STRING":
                            if (column.FilterValue != null && !string.IsNullOrEmpty(column.FilterValue.ToString()))
                                {
                                col_filter.FieldName = column.Name;
                                col_filter.Operator = Operator.LIKE;
                                // Text filters are trimmed before use, so a filter of "  ab " is
                                // sent as "ab".
                                col_filter.Value = column.FilterValue.ToString().Trim();
                                col_filter.Conjunction = p_defConjunction;
                                m_obj_filters.Add(col_filter);
                                }
                            break;
                        case "DATETIME":
                            if (column.FilterValue != null && !string.IsNullOrEmpty(column.FilterValue.ToString()))
                                {
                                // A date value "A,B" gives two filters on the same field: first >=
                                // A with ListValue [A, B], then <= B. Both use the conjunction
                                // that was passed in.
                                string[] _sFilterValue = column.FilterValue.ToString().Split(',');
                                col_filter.FieldName = column.Name;
                                col_filter.Operator = Operator.GREATERTHANEQUALTO;
                                // The value is the text of a strftime call around the date string,
                                // not a DateTime object.
                                col_filter.Value ="strftime('%Y-%m-%d %H:%M:%S','" + _sFilterValue[0] + "')";
                                col_filter.Conjunction = p_defConjunction;
                                col_filter.Filter_Type = Enumerators.FilterType.DATETIME;
                                col_filter.ListValue = new List<string>();
                                col_filter.ListValue.AddRange(_sFilterValue);
                                m_obj_filters.Add(col_filter);


                                // The second condition is a new Filter: LESSTHANEQUALTO against
                                // the second part, with ListValue null.
                                col_filter = new Filter();
                                col_filter.FieldName = column.Name;
                                col_filter.Operator = Operator.LESSTHANEQUALTO;
                                col_filter.Filter_Type = Enumerators.FilterType.DATETIME;
                                col_filter.Value = "strftime('%Y-%m-%d %H:%M:%S','" + _sFilterValue[1] + "')";
                                col_filter.Conjunction = p_defConjunction;
                                col_filter.ListValue = null;
                                m_obj_filters.Add(col_filter);

                                }
                            break;
                        case "BOOLEAN":
                            if (column.FilterValue != null && !string.IsNullOrEmpty(column.FilterValue.ToString()))
                                {
                                col_filter.FieldName = column.Name;
                                col_filter.Operator = Operator.EQUALTO;

                                // Compared upper-cased, so any casing of Checked or Unchecked is
                                // accepted. Other text leaves Value unset, but the filter is still
                                // added.
                                if (column.FilterValue.ToString().ToUpper() == "CHECKED")
                                    {
                                    col_filter.Value = " = true ";
                                    }
                                else if (column.FilterValue.ToString().ToUpper() == "UNCHECKED")
                                    {
                                    col_filter.Value = " = false ";
                                    }
                                col_filter.Conjunction = p_defConjunction;
                                m_obj_filters.Add(col_filter);
                                }
                            break;
                        case "DOUBLE":
                            if (column.FilterValue != null && !string.IsNullOrEmpty(column.FilterValue.ToString()))
                                {
                                string[] _sFilterValue = column.FilterValue.ToString().Split(',');
                                if (_sFilterValue != null && _sFilterValue.Length > 0)
                                    {
                                    // For example, "BETWEEN,5,9" gives one filter whose Value is
                                    // the list [5, 9], with no Operator set. ">=,10" gives
                                    // GREATERTHANEQUALTO with Value "10" and ListValue [10].
                                    // Double filters always use AND, whatever conjunction was
                                    // passed.
                                    if (_sFilterValue.Length == 3 && _sFilterValue[0] == "BETWEEN")
                                        {
                                        col_filter.FieldName = column.Name;
                                        col_filter.ListValue = new List<string>();
                                        col_filter.ListValue.Add(_sFilterValue[1]);
                                        col_filter.ListValue.Add(_sFilterValue[2]);
                                        col_filter.Conjunction = Conjunction.AND;
                                        col_filter.Value = col_filter.ListValue;
                                        col_filter.Filter_Type = Enumerators.FilterType.DOUBLE;
                                        m_obj_filters.Add(col_filter);
                                        }
                                    if (_sFilterValue.Length == 2)
                                        {
                                        string _sValue = _sFilterValue[0].Trim();

                                        // The operator text is trimmed first, so " >= " still
                                        // matches the >= case.
                                        switch (_sValue)
                                            {
                                            case "<=":
                                                col_filter.FieldName = column.Name;
                                                col_filter.Operator = Operator.LESSTHANEQUALTO;
                                                break;
                                            case "<":
                                                col_filter.FieldName = column.Name;
                                                col_filter.Operator = Operator.LESSTHAN;
                                                break;
                                            case ">":
                                                col_filter.FieldName = column.Name;
                                                col_filter.Operator = Operator.GREATERTHAN;
                                                break;
                                            case ">=":
                                                col_filter.FieldName = column.Name;
                                                col_filter.Operator = Operator.GREATERTHANEQUALTO;
                                                break;
                                            case "=":
                                                col_filter.FieldName = column.Name;
                                                col_filter.Operator = Operator.EQUALTO;
                                                break;
                                            }

                                        col_filter.Value = _sFilterValue[1];
                                        col_filter.Filter_Type = Enumerators.FilterType.DOUBLE;
                                        col_filter.ListValue = new List<string>();
                                        col_filter.ListValue.Add(_sFilterValue[1]);
                                        col_filter.Conjunction = Conjunction.AND;
                                        m_obj_filters.Add(col_filter);
                                        }
                                    }
                                }
                            break;
                        }
                    }
                }
            catch (Exception ex)
                {
                }
            return m_obj_filters;
            }

        /// <summary>
        /// The rows of m_dtCacheSource that pass every column filter, read from the values the filter dialogs
        /// leave in FilterValue: "from,to" for dates, "operator,value" or "BETWEEN,low,high" for numbers,
        /// Checked/Unchecked for check boxes, a part of the text for strings. With no filter set it is
        /// m_dtCacheSource itself.
        /// </summary>
        private DataTable FilterCacheSource()
            {
            // Only columns with a non-empty FilterValue, a DataType and a same-named column in
            // m_dtCacheSource take part in the filtering.
            List<GridColumn> l_filtered = PrimaryGrid.Columns.Where(c => !string.IsNullOrEmpty(Convert.ToString(c.FilterValue))
                && c.DataType != null && m_dtCacheSource.Columns.Contains(c.Name)).ToList();
            if (l_filtered.Count == 0)
                return m_dtCacheSource;

            // Clone copies the schema only, and ImportRow copies each matching row, so the result
            // is a separate table from m_dtCacheSource.
            DataTable l_dtFiltered = m_dtCacheSource.Clone();
            foreach (DataRow l_row in m_dtCacheSource.Rows)
                {
                // All requires every filter to match, so one failing column filter drops the row.
                if (l_filtered.All(c => MatchesFilter(l_row[c.Name], c.DataType, Convert.ToString(c.FilterValue))))
                    l_dtFiltered.ImportRow(l_row);
                }
            return l_dtFiltered;
            }

        /// <summary>
        /// Null and DBNull never match any filter. Dates must fall inside the inclusive range.
        /// Numbers parse their bounds with the invariant culture, so "&gt;=,10" keeps 10 and 12.5
        /// and drops 9. Operator text not listed below tests equality. Booleans match Checked
        /// against true. Any other type matches a case-insensitive substring, so "ab" matches
        /// "CAB". A malformed filter throws to UpdateSysGridControl, which logs it.
        /// </summary>
        private static bool MatchesFilter(object p_value, Type p_type, string p_filter)
            {
            if (p_value == null || p_value == DBNull.Value)
                return false;
            string[] l_parts = p_filter.Split(',');
            switch (p_type.Name.ToUpper())
                {
                case "DATETIME":
                    // The bounds are parsed with the current culture, the same culture
                    // GetFormattedDate used to write them.
                    DateTime l_date = Convert.ToDateTime(p_value);
                    return l_date >= Convert.ToDateTime(l_parts[0]) && l_date <= Convert.ToDateTime(l_parts[1]);
                case "DOUBLE":
                    double l_number = Convert.ToDouble(p_value);
                    double l_first = double.Parse(l_parts[1], System.Globalization.CultureInfo.InvariantCulture);
                    switch (l_parts[0].Trim())
                        {
                        case "BETWEEN": return l_number >= l_first && l_number <= double.Parse(l_parts[2], System.Globalization.CultureInfo.InvariantCulture);
                        case "<": return l_number < l_first;
                        case "<=": return l_number <= l_first;
                        case ">": return l_number > l_first;
                        case ">=": return l_number >= l_first;
                        default: return l_number == l_first;
                        }
                case "BOOLEAN":
                    return Convert.ToBoolean(p_value) == (p_filter.ToUpper() == "CHECKED");
                default:
                    return p_value.ToString().IndexOf(p_filter.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
                }
            }

        /// <summary>
        /// Builds &gt;= and &lt;= filters on strftime(column) from dates cut to day precision.
        /// Equal from and to dates produce no filters. Rejected dates raise an alert and return an
        /// empty list, and parse errors are rethrown.
        /// </summary>
        private List<Filter> PrepareDateFilter(GalneVan.Tools.SysGridView2.Model.DateFilterParams p_FilterParams)
            {
            string fromDate = string.Empty;
            string toDate = string.Empty;

            List<Filter> m_obj_filters = new List<Filter>();
            try
                {
                fromDate = GetFormattedDate(p_FilterParams.From_Date, "yyyy-MM-dd");
                toDate = GetFormattedDate(p_FilterParams.To_Date, "yyyy-MM-dd");

                bool bool_valid = ValidateDates(fromDate, toDate, DateFormat);
                if (bool_valid)
                    {
                    if (string.Compare(fromDate, toDate) != 0)
                        {
                        Filter _colFilter = new Filter();
                        _colFilter.FieldName = "strftime(" + p_FilterParams.ColumnName + ")";
                        _colFilter.Operator = Operator.GREATERTHANEQUALTO;
                        _colFilter.Value = fromDate;
                        _colFilter.Conjunction = Conjunction.AND;
                        m_obj_filters.Add(_colFilter);

                        _colFilter = new Filter();
                        _colFilter.FieldName = "strftime(" + p_FilterParams.ColumnName + ")";
                        _colFilter.Operator = Operator.LESSTHANEQUALTO;
                        _colFilter.Value = toDate;
                        _colFilter.Conjunction = Conjunction.AND;
                        m_obj_filters.Add(_colFilter);
                        }
                    }
                else
                    SysUtil.ShowAlert(Application.ProductName, "Please select valid dates");
                }
            catch (Exception ex)
                {
                throw ex;
                }

            return m_obj_filters;
            }

        /// <summary>
        /// To compare the given from date and to date to validate its values
        /// </summary>
        /// <param name="From_Date">From date in the given date format</param>
        /// <param name="To_Date">TO date in the given date format</param>
        /// <param name="DateFormat">Date format string</param>
        /// <returns>specifies whether the provided dates are valid</returns>
        private bool ValidateDates(string From_Date, string To_Date, string DateFormat)
            {
            string func_name = string.Empty;
            try
                {
                // A range is valid when from is not after to and neither date is after now. "Now"
                // is first cut to DateFormat's precision, so with the default pattern its
                // milliseconds are dropped. An unparsable string throws to the caller.
                DateTime fDate = Convert.ToDateTime(From_Date);
                DateTime tDate = Convert.ToDateTime(To_Date);
                DateTime todayDate = Convert.ToDateTime(DateTime.Now.ToString(DateFormat));

                if (fDate > tDate)
                    return false;

                else if (fDate > todayDate || tDate > todayDate)
                    return false;
                else
                    return true;
                }
            catch (Exception ex)
                {
                throw ex;
                }
            }

        private string GetFormattedDate(string Date_Time, string format)
            {
            const string FUNC_NAME = "GetFormattedDate";

            string sDate = string.Empty;
            try
                {
                // Parses with the current culture and reformats to the given pattern. Unparsable
                // input throws to the caller. For example, with "yyyy-MM-dd" any time of day is
                // dropped.
                sDate = Convert.ToDateTime(Date_Time).ToString(format);
                }
            catch (Exception ex)
                {
                throw ex;
                }

            return sDate;
            }

        /// <summary>
        /// Exists so that the Image column can pass an ImageList and a size mode through its two
        /// EditorParams, in that order, matching this constructor.
        /// </summary>
        private class MyGridImageEditControl : GridImageEditControl
            {
            public MyGridImageEditControl(ImageList imageList, ImageSizeMode sizeMode)
                {
                ImageList = imageList;
                ImageSizeMode = sizeMode;
                }
            }
        }
    }

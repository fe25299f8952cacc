/*
 * Shows mail rows in a virtual-mode SuperGrid whose columns are built from a DataTable's schema.
 * AddColumns turns each DataColumn into a typed grid column through addColToSysGridview and
 * records each column's position in m_ColumnNameAndColIndex. AddRowObject later uses that map to
 * fill each virtual row when the grid raises event_LoadVirtulRow_Gridview, so the columns must
 * exist before any rows are loaded. Clicking a row, double-clicking it or moving with the arrow
 * keys sends that row's "Tag" object through eGetMailObject. A right-click or the export button
 * raises evt_RightClick. The "Select All" column, the grid's cache table, the row check boxes and
 * the header image (whose column-0 Tag holds the current header state) are kept in step by the
 * check and click handlers, and the public methods re-invoke themselves on the grid's thread when
 * called from another thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TORTEZA.SysMessagingItems;
using DevComponents.DotNetBar.SuperGrid;
using GalneVan.Tools.SysGridView2;
using GalneVan.Tools.SysGridView2.Enumerators;
using System.IO;
using GalneVan.Widgets.BriroNex.Properties;
using GalneVan.Widgets.BriroNex.TabControls;
using GalneVan.Tools.AlvaVan;

namespace GalneVan.Widgets.BriroNex
{
    [NavigationInfoAttribute("MailsViewUserControl", "CenterPanel")]
    public partial class MailsViewUserControl : MVPUserControlView
    {
        #region Members
        /// <summary>
        /// Passed as the first argument to every MainUserControl.LogError and LogInfo call in this
        /// class, so all entries from this control share one source name.
        /// </summary>
        private const string CLASS_NAME = "MailsViewUserControl";
        /// <summary>
        /// Three-state header check box. CellClick sets it to Checked, Unchecked or Indeterminate
        /// by counting how many cached rows have "Select All" set, and its own handlers push a
        /// state change down to every cached row.
        /// </summary>
        CheckBox m_CkBox;
        /// <summary>
        /// Last value handed in through CheckCkBox or StoreCkBoxValue. RowsAdded reads it to decide
        /// the header state and the "Select All" value of newly added rows.
        /// </summary>
        bool CKBoxValue = false;
        /// <summary>
        /// One-shot guard. Code sets it to false just before it changes m_CkBox.CheckState itself,
        /// so m_CkBox_CheckedChanged returns early instead of rewriting "Select All" on every
        /// cached row, and that handler sets it back to true.
        /// </summary>
        bool ProcessChkedChange = true;
        #region events/Delegates

        /// <summary>
        /// Lets UpdateCurrentFolderName re-invoke itself on the UI thread when called from a worker
        /// thread.
        /// </summary>
        internal delegate void Del_UpdateCurrentFolderName(string sttFolderName);

        /// <summary>
        /// Used by ClearCatchedGridValue and ClearMailsViewUserCtrl to re-invoke themselves on the
        /// grid's thread.
        /// </summary>
        private delegate void m_Clear();

        /// <summary>
        /// Used by AssignDataTable to re-invoke itself on the grid's thread, carrying the table as
        /// its single argument.
        /// </summary>
        private delegate void m_AssignDataTable(DataTable p_Dt);

        /// <summary>
        /// Used by RefreshGridView to re-invoke itself on the UI thread.
        /// </summary>
        private delegate void NoParamDelegate();

        /// <summary>
        /// Its argument is the new header selection state: true when all rows are to be treated as
        /// selected, false otherwise.
        /// </summary>
        public delegate void del_TopCkBoxChecked(bool p_Checked);

        /// <summary>
        /// Carries the active row's "Tag" value, the last clicked row and column indexes, and true
        /// when the export button raised it or false for a right-click.
        /// </summary>
        public delegate void del_RightClick(object p_MailId, int RowIndex, int ColumnIndex, bool p_bIsExportSelected);

        /// <summary>
        /// Raised with the selected row's "Tag" object whenever the selection moves. Unlike the
        /// other events, the handlers call it without a null check, so with no subscriber the call
        /// throws and is caught and logged by the calling handler.
        /// </summary>
        public event GetMailObject eGetMailObject;

        /// <summary>
        /// Receives the object stored in a row's "Tag" cell. The handlers in this class cast that
        /// object to GenericItemID.
        /// </summary>
        public delegate void GetMailObject(object p_MailObj);

        /// <summary>
        /// Raised from CellClick, m_CkBox_MouseClick and (indirectly) header changes to tell
        /// subscribers the new overall selection state.
        /// </summary>
        public event del_TopCkBoxChecked evt_TopCkBoxChecked;

        /// <summary>
        /// Raised by a right-click on a cell and by the export button. The last argument tells the
        /// two apart.
        /// </summary>
        public event del_RightClick evt_RightClick;

        /// <summary>
        /// Used by UpdateMailsViewUserCtrl to re-invoke itself on the grid's thread.
        /// </summary>
        delegate void m_Refresh();

        /// <summary>
        /// Used by SetHeaderCheckBoxImage to re-invoke itself on the grid's thread with the
        /// requested header state.
        /// </summary>
        internal delegate void SetHeaderCheckBoxImageDelegate(bool HeaderCheckBoxVal);

        /// <summary>
        /// AddColumns picks one of these values from each DataColumn's DataType, and
        /// addColToSysGridview switches on it to configure the matching grid column.
        /// </summary>
        internal enum ColumnType
        {
            /// <summary>
            /// String is pinned to 0, so the remaining members take the values 1 to 6 in the order
            /// written.
            /// </summary>
            String = 0,
            Image,
            CheckBox,
            DateTime,
            Double,
            Bitmap,
            Int32
        }

        /// <summary>
        /// Image editor whose constructor matches the EditorParams that addColToSysGridview sets
        /// for image columns. The grid passes those two values in order when it creates the editor.
        /// </summary>
        private class MyGridImageEditControl : GridImageEditControl
        {
            /// <summary>
            /// Arguments arrive in EditorParams order: an image list (null for every column built
            /// here) and the size mode (Squeeze).
            /// </summary>
            public MyGridImageEditControl(ImageList imageList, ImageSizeMode sizeMode)
            {
                ImageList = imageList;
                ImageSizeMode = sizeMode;
            }
        }
        #endregion
        /// <summary>
        /// Table given to the constructor. CellPainting reads its column types and extended
        /// properties, and DisposeMembers disposes it.
        /// </summary>
        DataTable m_DataTable;
        /// <summary>
        /// Reset to false on every cell click and set to true by the export button. It is sent as
        /// the last argument of evt_RightClick, so it stays true until the next cell click.
        /// </summary>
        bool m_bIsExportSelected = false;
        /// <summary>
        /// Row and column of the last clicked cell. The export button re-sends these values, so
        /// they describe the last click rather than the current keyboard position.
        /// </summary>
        int RowIndex = 0;
        int ColumnIndex = 0;
        /// <summary>
        /// Active row captured at the last cell click or export click. Its "Tag" cell supplies the
        /// object sent with evt_RightClick and the identity compared in CellClick.
        /// </summary>
        DevComponents.DotNetBar.SuperGrid.GridRow f_drTemp = null;
        /// <summary>
        /// Maps each DataColumn name to its ordinal in the table passed to AddColumns. Grid columns
        /// are added in the same loop iteration, so the ordinal is also the grid column index that
        /// AddRowObject writes into.
        /// </summary>
        private Dictionary<string, int> m_ColumnNameAndColIndex = null;
        /// <summary>
        /// Names that ShowColumn reports as hidden. The list starts empty, so every column counts
        /// as shown until names are added.
        /// </summary>
        internal List<string> m_ColumnsNamesToHide = new List<string>();
        #endregion

        #region Constructor
        /// <summary>
	    /// Constructor
	    /// </summary>
        public MailsViewUserControl()
        {
            // Only builds the designer layout: no columns are created and the handlers that the
            // other constructor subscribes stay unsubscribed.
            InitializeComponent();

        }

        /// <summary>
        /// Holds the shortcut-key map, which ProcessCmdKey and KeyDown copy from ResourceFetcher on
        /// every key press.
        /// </summary>
        Common m_objCommon = new Common();

        /// <summary>
        /// The table passed here defines the grid's columns, while rows arrive later through
        /// AssignDataTable. Steps run in order: columns first, then header images, then event
        /// subscriptions.
        /// </summary>
        public MailsViewUserControl(DataTable p_DataTable)
        {
            InitializeComponent();
            DataGridViewColumn l_DtColmn = null;
            // The reference is stored, so the caller's DataTable object itself is disposed later
            // by DisposeMembers.
            m_DataTable = p_DataTable;
            sysDataGridViewMails.VirtualMode = true;
            sysDataGridViewMails.PrimaryGrid.ColumnHeader.FilterImageVisibility = ImageVisibility.Always;
            // Overrides the Normal grid mode set in InitializeComponent. The filter icon is shown
            // on every column header.
            sysDataGridViewMails.GridMode = Mode.AdvancedThanMilliSec;

            // Must run before the header image setup below, because both image methods index
            // Columns[0] to Columns[2] and do nothing while the grid has no columns.
            AddColumns(p_DataTable);
            
            //Set Header Column Icon
            SetHeaderCheckBoxImage(false);
            // Relies on AddColumns having produced columns at positions 1 and 2 whose header texts
            // may be "Icon" and "Image".
            SetHeaderColumnImage();

            // Tab moves between rows rather than cells.
            sysDataGridViewMails.TabSelection = TabSelection.Row;

            // Subscribed here rather than in the designer, so a control built with the default
            // constructor has no cell-click, double-click, filter or AfterCheck handling. The
            // designer-wired row loading, header click and key handlers exist in both cases.
            sysDataGridViewMails.CellClick += new EventHandler<GridCellClickEventArgs>(sysDataGridViewMails_CellClick);

            this.sysDataGridViewMails.DoubleClick += new EventHandler(sysDataGridViewMails_DoubleClick);
            this.sysDataGridViewMails.FilterItemsLoaded += new EventHandler<GridFilterItemsLoadedEventArgs>(sysDataGridViewMails_FilterItemsLoaded);
            this.sysDataGridViewMails.FilterColumnError += new EventHandler<GridFilterColumnErrorEventArgs>(sysDataGridViewMails_FilterColumnError);
            this.sysDataGridViewMails.FilterEndEdit += new EventHandler<GridFilterEndEditEventArgs>(sysDataGridViewMails_FilterEndEdit);
            this.sysDataGridViewMails.FilterLoadItems += new EventHandler<GridFilterLoadItemsEventArgs>(sysDataGridViewMails_FilterLoadItems);
            // AfterCheck keeps each row's "Select All" cell and the header image in step with the
            // row's check box.
            this.sysDataGridViewMails.AfterCheck += new EventHandler<GridAfterCheckEventArgs>(sysDataGridViewMails_AfterCheck);
        }
        #endregion

        #region Grid Events
        private void sysDataGridViewMails_FilterColumnError(
                                            object sender, 
                                            GridFilterColumnErrorEventArgs e)
        {
        }

        /// <summary>
        /// Runs after a column filter is edited. When the filtered panel has no rows left, it
        /// clears the mail preview tabs.
        /// </summary>
        private void sysDataGridViewMails_FilterEndEdit(
                                            object sender, 
                                            GridFilterEndEditEventArgs e)
        {
            // The returned panel is dereferenced without a check; if the lookup fails, the
            // exception is not caught here.
            GridPanel gridpanel = sysDataGridViewMails.FindGridPanel("");
            if (gridpanel.VirtualRowCount == 0)
            {
                // ClearAllPreviewTabs is called on a newly created SysMailPreviewTabControl
                // instance.
                SysMailPreviewTabControl p_prieviewWidget = new SysMailPreviewTabControl();
                p_prieviewWidget.ClearAllPreviewTabs();
            }
        }

        private void sysDataGridViewMails_FilterRowError(
                                                    object sender, 
                                                    GridFilterRowErrorEventArgs e)
        {
            
        }
        /// <summary>
        /// Subscribed in the constructor but has no effect.
        /// </summary>
        private void sysDataGridViewMails_FilterItemsLoaded(
                                                    object sender, 
                                                    GridFilterItemsLoadedEventArgs e)
        {
            
        }
        /// <summary>
        /// Replaces the header text of column 1 ("Icon") and column 2 ("Image") with images. The
        /// guard only checks that some columns exist, so with fewer than three columns the index
        /// below throws and the catch logs it.
        /// </summary>
        private void SetHeaderColumnImage()
        {
            try
            { 
            if (sysDataGridViewMails.PrimaryGrid != null && sysDataGridViewMails.PrimaryGrid.Columns != null && sysDataGridViewMails.PrimaryGrid.Columns.Count > 0)
            {
                // Header text came from the DataColumn's Caption (or its name) in AddColumns, so a
                // source column captioned "Icon" gets the page image, right-aligned, and an empty
                // text.
                GridColumn l_GridColumn = sysDataGridViewMails.PrimaryGrid.Columns[1];
                if (l_GridColumn.HeaderText == "Icon")
                {
                    l_GridColumn.HeaderText = "";
                    l_GridColumn.HeaderStyles.Default.Image = Resources.page;
                    l_GridColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleRight;
                }

                // A source column captioned "Image" at position 2 gets the attachment image,
                // centred, and an empty text.
                l_GridColumn = sysDataGridViewMails.PrimaryGrid.Columns[2];
                if (l_GridColumn.HeaderText == "Image")
                {
                    l_GridColumn.HeaderText = "";
                    l_GridColumn.HeaderStyles.Default.Image = Resources.Attachment;
                    l_GridColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                } 
            }}catch(Exception ex){MainUserControl.LogError(CLASS_NAME,"SetHeaderColumnImage",ex);}
        }

        /// <summary>
        /// Sends the active row's "Tag" object to subscribers and stores it in f_MailObj, so a
        /// later single click on the same mail does not raise eGetMailObject again.
        /// </summary>
        private void sysDataGridViewMails_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // When no row is active, the cast or the "Tag" lookup throws and the catch below
                // logs it.
                GridRow l_Rowq = (GridRow)(sysDataGridViewMails.PrimaryGrid.ActiveRow);
                f_MailObj = l_Rowq["Tag"].Value;
                eGetMailObject(f_MailObj);
            }catch(Exception ex){MainUserControl.LogError(CLASS_NAME,"sysDataGridViewMails_DoubleClick",ex);}
        }

        /// <summary>
        /// Last object sent through eGetMailObject. CellClick compares its m_strGenericID with the
        /// clicked row's to skip re-sending the same mail; DoubleClick and KeyUp update it, but
        /// ProcessCmdKey does not.
        /// </summary>
        object f_MailObj = null;
        /// <summary>
        /// Order matters: reset the export flag, ignore header clicks, capture the active row and
        /// indexes, enable export, report a right-click, resync the header check box when the
        /// "Select All" column was clicked, and finally raise eGetMailObject only if the mail
        /// changed.
        /// </summary>
        private void sysDataGridViewMails_CellClick(object sender, GridCellClickEventArgs e)
        {
            string m_strPreviousRecord = string.Empty;
            GridRow l_grdSelectedRow = null;
            DataRow[] dr = null; 
            GenericItemID l_Mail = null;
            try
            {
                    // Every click resets the flag, so evt_RightClick below reports a right-click
                    // rather than an export.
                    m_bIsExportSelected = false;
               
                // Row index -1 is the column header; returning here skips the export enabling, the
                // events and the header resync.
                if (e.GridCell.RowIndex == -1) return;
                DataTable p_datatable = (DataTable)sysDataGridViewMails.PrimaryGrid.DataSource;
                // The active row, not e.GridCell.GridRow, supplies the "Tag" used for the
                // right-click event and for the identity comparison below.
                this.f_drTemp = (GridRow)(sysDataGridViewMails.PrimaryGrid.ActiveRow);
                RowIndex = e.GridCell.RowIndex;
                ColumnIndex = e.GridCell.ColumnIndex;
                
                // The export button starts disabled in InitializeComponent, and this class never
                // sets it back to false, so it stays enabled after the first data-row click.
                if (!(RowIndex < 0))
                    btn_Exportselected.Enabled = true;

                // The method does not return after a right-click, so the header resync and the
                // mail-selection logic below also run for right-clicks.
                if (e.MouseEventArgs.Button == MouseButtons.Right)
                {
                    if (null != this.evt_RightClick)
                        this.evt_RightClick(this.f_drTemp["Tag"].Value, RowIndex, ColumnIndex, m_bIsExportSelected);
                }
                // The header state is recomputed only when the clicked cell lies in the column
                // named "Select All".
                if (ColumnIndex == sysDataGridViewMails.PrimaryGrid.Columns["Select All"].ColumnIndex)
                {
                    // Counts the cached rows with "Select All" true. For example, 10 grid rows
                    // with 10 true set the box to Checked and raise evt_TopCkBoxChecked(true); 10
                    // rows with 3 true take the else branch.
                    if (sysDataGridViewMails.PrimaryGrid.Rows.Count == sysDataGridViewMails.m_dtCacheSource.Select("[Select All] = true").Length)
                    {
                        if (m_CkBox.CheckState == CheckState.Unchecked || m_CkBox.CheckState == CheckState.Indeterminate)
                        {
                            // Clears the guard so the state change below does not make
                            // m_CkBox_CheckedChanged rewrite every cached row.
                            ProcessChkedChange = false;
                            m_CkBox.CheckState = CheckState.Checked;
                            
                            if (null != this.evt_TopCkBoxChecked)
                                this.evt_TopCkBoxChecked(true);
                        }
                            

                    }
                    else
                    {
                        // A box that is Checked or Unchecked becomes Indeterminate. Coming from
                        // Unchecked, evt_TopCkBoxChecked(true) is raised first. For example, 10
                        // rows with 3 true and the box Unchecked gives one event and then
                        // Indeterminate.
                        if (m_CkBox.CheckState == CheckState.Checked || m_CkBox.CheckState == CheckState.Unchecked)
                        {
                            if (m_CkBox.CheckState == CheckState.Unchecked)
                            {
                                if (null != this.evt_TopCkBoxChecked)
                                    this.evt_TopCkBoxChecked(true);
                            }
                            ProcessChkedChange = false;
                            m_CkBox.CheckState = CheckState.Indeterminate;
                        }
                    }

                    // Second pass over the "false" count. With 10 rows and none true, the first
                    // pass already moved an Unchecked box to Indeterminate and raised true; here
                    // the box becomes Unchecked and evt_TopCkBoxChecked(false) is raised, so
                    // subscribers see true and then false.
                    if (sysDataGridViewMails.PrimaryGrid.Rows.Count == sysDataGridViewMails.m_dtCacheSource.Select("[Select All] = false").Length)
                    {
                        if (m_CkBox.CheckState == CheckState.Checked || m_CkBox.CheckState == CheckState.Indeterminate)
                        {
                            ProcessChkedChange = false;
                            m_CkBox.CheckState = CheckState.Unchecked;
                            this.evt_TopCkBoxChecked(false);
                        }

                    }
                    else
                    {
                        // When at least one row is true and the box is still Unchecked, it becomes
                        // Indeterminate; a Checked box set by the first pass is left as it is.
                        if (m_CkBox.CheckState == CheckState.Unchecked)
                        {
                            ProcessChkedChange = false;
                            m_CkBox.CheckState = CheckState.Indeterminate;
                        }
                    }
                }
                
               
                // Once a mail has been sent, a new event is raised only when the active row's
                // GenericItemID differs from the stored one. The new object is then taken from the
                // clicked cell's row.
                if (f_MailObj != null)
                {
                    GenericItemID m_ovjm = (GenericItemID)f_MailObj;
                    if (m_ovjm.m_strGenericID != ((GenericItemID)this.f_drTemp["Tag"].Value).m_strGenericID)
                    {
                        l_grdSelectedRow = e.GridCell.GridRow;

                        if (l_grdSelectedRow != null)
                        {
                            f_MailObj = (GenericItemID)l_grdSelectedRow["Tag"].Value;
                            m_strPreviousRecord = ((GenericItemID)f_MailObj).m_strGenericID;
                        }
                        eGetMailObject(f_MailObj);
                    }
                }
                else
                {
                    // First selection since the control was built: there is no stored mail, so the
                    // active row's "Tag" is sent at once.
                    f_MailObj = this.f_drTemp["Tag"].Value;
                    eGetMailObject(f_MailObj);
                }
            }
            catch (Exception ex) 
            {
                MainUserControl.LogError(CLASS_NAME, "sysDataGridViewMails_CellClick", ex);
            }
        }

        /// <summary>
        /// The designer wires this to the grid's virtual-row request, so it runs for each row the
        /// grid needs to display. It fills the row from the grid's filtered source and returns
        /// false only when an exception escapes AddRowObject.
        /// </summary>
        private bool sysDataGridViewMails_event_LoadVirtulRow_Gridview(object sender, GridVirtualRowEventArgs e)
        {

            try
            {
                return AddRowObject(sysDataGridViewMails.m_dtFilteredSource, e);
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, " sysDataGridViewMails_event_LoadVirtulRow_Gridview", ex);
            }
            return false;
        }

        internal void EnableOrDisableHeaderCheckBox(bool Enable)
        {

            try
            {
                if (this.InvokeRequired)
                {
                }
                else
                {
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted DataTable.Select literal;
        /// for example it's becomes it''s, which gives the filter [Mail Id] = 'it''s'.
        /// </summary>
        private static string EscapeFilterValue(object p_Value)
        {
            return Convert.ToString(p_Value).Replace("'", "''");
        }

        /// <summary>
        /// Fills one virtual grid row from the DataTable row at the same index as the grid row.
        /// Image, Bitmap and first-column Boolean values come from the first row whose "Mail Id"
        /// matches. Each column is handled inside its own try, so one failing cell is logged and
        /// the rest of the row is still filled; the method returns true in every path.
        /// </summary>
        public bool AddRowObject(DataTable p_dataTable, GridVirtualRowEventArgs e)
        {
            try
            {
                //get the new row object
                GridRow l_NewGridRow = e.GridRow;
                GridPanel l_gridpanel = e.GridPanel;

                int IntColumnNo = -1;
                // Looks up the source row by the grid row's own "Mail Id" cell. The Image, Bitmap
                // and Boolean cases below read from element [0], so a Mail Id with no match makes
                // those cells throw and be logged.
                DataRow[] l_Drarray = p_dataTable.Select("[Mail Id] = '" + EscapeFilterValue(l_NewGridRow["Mail Id"].Value) + "'");
                if (p_dataTable != null)
                {
                    int Column_Index = -1;
                    int l_NewRowIndex = l_NewGridRow.Index;
                    
                    // IntColumnNo is incremented before any skip, so it always equals the
                    // DataColumn's ordinal in p_dataTable.
                    foreach (DataColumn l_Colu in p_dataTable.Columns)
                    {
                        try
                        {
                            IntColumnNo = IntColumnNo + 1;
                            // A name that is absent from the map (for example a column that a
                            // later table has but the table given to AddColumns lacked) is logged
                            // and skipped, leaving that cell empty.
                            if (m_ColumnNameAndColIndex.ContainsKey(l_Colu.ColumnName))
                            {
                                m_ColumnNameAndColIndex.TryGetValue(l_Colu.ColumnName, out Column_Index);
                            }
                            else
                            {
                                MainUserControl.LogInfo(CLASS_NAME, "AddRowObject", " Column_Name " + l_Colu.ColumnName +
                                    " doesnot match");
                                continue;
                            }
                            Image l_Img = null;
                            Bitmap l_Bmp = null;

                            // Switches on the short CLR type name; typeof(byte[]).Name is "Byte[]"
                            // and typeof(bool).Name is "Boolean".
                            switch (l_Colu.DataType.Name)
                            {
                                case "Byte[]":
                                    // Byte arrays are decoded into an Image. DBNull is copied into
                                    // the cell unchanged, and bytes that cannot be decoded leave a
                                    // null cell because GetImageFromByteArray logs the error and
                                    // returns null.
                                    if (p_dataTable.Rows[l_NewGridRow.Index][l_Colu] != System.DBNull.Value
                                        && !(p_dataTable.Rows[l_NewGridRow.Index][l_Colu] == null))
                                    {
                                        l_Img = GetImageFromByteArray((byte[])p_dataTable.Rows[l_NewGridRow.Index][l_Colu]);
                                        l_NewGridRow.Cells[Column_Index].Value = l_Img;
                                    }
                                    else
                                        l_NewGridRow.Cells[Column_Index].Value = p_dataTable.Rows[l_NewGridRow.Index][l_Colu];
                                    break;

                                // Only a non-null Bitmap-typed value is copied, taken from the
                                // matched row rather than the row at the index. A null or DBNull
                                // value instead takes the matched row's "Image" column, so the
                                // table then needs a column with that name or the per-column catch
                                // logs the error.
                                case "Image":
                                case "Bitmap":
                                    if (p_dataTable.Rows[l_NewGridRow.Index][l_Colu] != System.DBNull.Value
                                        && !(p_dataTable.Rows[l_NewGridRow.Index][l_Colu] == null))
                                    {
                                        if (l_Colu.DataType.Name == "Bitmap")
                                        {
                                            l_Bmp = (Bitmap)l_Drarray[0][l_Colu.ColumnName];

                                            l_NewGridRow.Cells[Column_Index].Value = l_Bmp;
                                        }
                                    }
                                    else
                                    {
                                        l_NewGridRow.Cells[Column_Index].Value = l_Drarray[0]["Image"];
                                    }
                                    break;
                                // A Boolean column at ordinal 0 drives the grid row's own check
                                // box rather than a cell; Boolean columns elsewhere become true or
                                // false cell values.
                                case "Boolean":
                                    
                                        if (IntColumnNo == 0)
                                        {
                                            // Repeats the Mail Id lookup and reads the first item
                                            // of the match, which is the same ordinal-0 column, as
                                            // the row's checked state.
                                            l_Drarray = p_dataTable.Select("[Mail Id] = '" + EscapeFilterValue(l_NewGridRow["Mail Id"].Value) + "'");
                                            l_NewGridRow.Checked = Convert.ToBoolean(l_Drarray[0].ItemArray[0]);
                                           
                                        }
                                        else
                                        {
                                            if (Convert.ToBoolean(p_dataTable.Rows[l_NewGridRow.Index][l_Colu]))
                                            {
                                                l_NewGridRow.Cells[Column_Index].Value = true;
                                            }
                                            else
                                            {
                                                l_NewGridRow.Cells[Column_Index].Value = false;
                                            }
                                        }
                                        break;
                                    
                                // Int32 values are converted explicitly; a DBNull value throws
                                // here and is logged by the per-column catch.
                                case "Int32":
                                        l_NewGridRow.Cells[Column_Index].Value = Convert.ToInt32(p_dataTable.Rows[l_NewGridRow.Index][l_Colu]); ;
                                    break;
                                // DateTime, Double, string and any other types are copied as
                                // stored.
                                default:
                                    l_NewGridRow.Cells[Column_Index].Value = p_dataTable.Rows[l_NewGridRow.Index][l_Colu];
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
            catch (IndexOutOfRangeException ioex)
            {
                MainUserControl.LogError(CLASS_NAME, "AddRowObject", ioex);
            }
            catch (ArgumentOutOfRangeException ioex)
            {
                MainUserControl.LogError(CLASS_NAME, "AddRowObject", ioex);
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "AddRowObject", ex);
            }

            finally
            {
            }
            // Reached after every catch as well, so the virtual-row handler receives true even
            // when a row was filled only partly.
            return true;
        }

        /// <summary>
        /// Returns null, after logging, when the bytes are not a readable image.
        /// </summary>
        private System.Drawing.Image GetImageFromByteArray(byte[] imageBytes)
        {
            System.Drawing.Image img = null;

            try
            {
                // The stream is not disposed here; Image.FromStream needs its stream to stay open
                // for as long as the image is used.
                MemoryStream ms = new MemoryStream(imageBytes);
                img = System.Drawing.Image.FromStream(ms);
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "GetImageFromByteArray", ex);
            }
            return img;
        }
        /// <summary>
        /// Acts only when the grid has no columns yet, so later calls with another table change
        /// nothing. Each DataColumn's type picks a ColumnType, its "Hidden" extended property sets
        /// visibility, and its caption becomes the header text.
        /// </summary>
        internal void AddColumns(DataTable p_dtColumns)
        {
            bool l_bln_IsHidden = false;
            Image l_img = null;
            try
            {
                if (p_dtColumns != null && p_dtColumns.Columns.Count > 0)
                {
                    // The column count guard makes the method run once per grid; the name map is
                    // created only inside it.
                    if (sysDataGridViewMails != null && sysDataGridViewMails.PrimaryGrid.Columns.Count <= 0)
                    {

                        m_ColumnNameAndColIndex = new Dictionary<string, int>();
                        
                        for (int i = 0; i < p_dtColumns.Columns.Count; i++)
                        {
                            try
                            {
                                // A missing "Hidden" property is null, and Convert.ToBoolean(null)
                                // is false, so the column is shown. The negated value passed below
                                // means addColToSysGridview's last parameter receives visibility,
                                // with true meaning shown.
                                l_bln_IsHidden = Convert.ToBoolean(p_dtColumns.Columns[i].ExtendedProperties["Hidden"]);
                                // DataColumn.Caption falls back to ColumnName when no caption is
                                // set; the check below also covers an empty caption.
                                string l_str_columnname = p_dtColumns.Columns[i].Caption;
                                if (string.IsNullOrEmpty(l_str_columnname))
                                {
                                    l_str_columnname = p_dtColumns.Columns[i].ColumnName;
                                }
                                // Type mapping: bool gives CheckBox, byte[] and Bitmap both give
                                // Image, DateTime, Double and Int32 keep their own kinds, and
                                // every other type is shown as String.
                                if (p_dtColumns.Columns[i].DataType == typeof(System.Boolean))
                                {
                                    addColToSysGridview(p_dtColumns.Columns[i].ColumnName,
                                    l_str_columnname, ColumnType.CheckBox, l_img, !l_bln_IsHidden);
                                }
                                else
                                    if (p_dtColumns.Columns[i].DataType == typeof(byte[]))
                                    {
                                        addColToSysGridview(p_dtColumns.Columns[i].ColumnName,
                                        l_str_columnname, ColumnType.Image, l_img, !l_bln_IsHidden);
                                    }
                                    else
                                        if (p_dtColumns.Columns[i].DataType == typeof(System.DateTime))
                                        {
                                            addColToSysGridview(p_dtColumns.Columns[i].ColumnName,
                                            l_str_columnname, ColumnType.DateTime, l_img, !l_bln_IsHidden);
                                        }
                                        else
                                            if (p_dtColumns.Columns[i].DataType == typeof(System.Double))
                                            {
                                                addColToSysGridview(p_dtColumns.Columns[i].ColumnName,
                                                l_str_columnname, ColumnType.Double, l_img, !l_bln_IsHidden);
                                            }
                                            else
                                                if (p_dtColumns.Columns[i].DataType == typeof(System.Drawing.Bitmap))
                                                {
                                                    addColToSysGridview(p_dtColumns.Columns[i].ColumnName,
                                                    l_str_columnname, ColumnType.Image, l_img, !l_bln_IsHidden);
                                                }
                                                else
                                                    if (p_dtColumns.Columns[i].DataType == typeof(System.Int32))
                                                    {
                                                        addColToSysGridview(p_dtColumns.Columns[i].ColumnName,
                                                        l_str_columnname, ColumnType.Int32, l_img, !l_bln_IsHidden);
                                                    }
                                                    else
                                                    {
                                                        addColToSysGridview(p_dtColumns.Columns[i].ColumnName,
                                                        l_str_columnname, ColumnType.String, l_img, !l_bln_IsHidden);
                                                    }
                                // Recorded after the column is appended, with i as both the
                                // DataTable ordinal and the grid position that AddRowObject later
                                // writes to.
                                m_ColumnNameAndColIndex.Add(p_dtColumns.Columns[i].ColumnName, i);
                            }
                            catch (Exception ex)
                            {
                                // A failure on one column is logged and the loop continues with
                                // the next one.
                                MainUserControl.LogError(CLASS_NAME, "AddColumns", ex);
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
        /// Builds one read-only GridColumn for the given kind and appends it to the primary grid.
        /// AddColumns passes null for ColumnImage, so when called from there each case uses the
        /// text branch of its header setup.
        /// </summary>
        private void addColToSysGridview(string p_ColName, string p_ColText, ColumnType p_ColType, Image ColumnImage, bool Hidden)
        {
            GridColumn dc = null;
            try
            {
                switch (p_ColType)
                {
                    case ColumnType.String:
                        dc = new GridColumn();
                        dc.DataType = typeof(string);
                        dc.Name = p_ColName;
                        // The parameter named Hidden carries visibility here: true shows the
                        // column.
                        dc.Visible = Hidden;
                        dc.HeaderStyles.Default.Image = ColumnImage;
                        dc.AutoSizeMode = ColumnAutoSizeMode.AllCells;
                        // String columns do not show their filter expression in the panel.
                        dc.ShowPanelFilterExpr = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                        dc.ReadOnly = true;
                        dc.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        if (ColumnImage != null)
                        {
                            dc.HeaderText = "";
                            dc.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;

                        }
                        else
                        {

                            dc.HeaderText = p_ColText;
                        }
                        dc.FilterDisplayValue = "";
                        sysDataGridViewMails.PrimaryGrid.Columns.Add(dc);
                        break;
                    // Check box columns are fixed at 22 pixels wide and can be neither filtered
                    // nor sorted.
                    case ColumnType.CheckBox:
                        dc = new GridColumn();
                        dc.DataType = typeof(bool);
                        dc.FilterEditType = DevComponents.DotNetBar.SuperGrid.FilterEditType.Popup;
                        dc.Name = p_ColName;
                        dc.HeaderStyles.Default.Image = ColumnImage;
                        dc.Width = 22;
                        dc.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                        dc.ResizeMode = ColumnResizeMode.Fixed;
                        dc.ReadOnly = true;
                        dc.ColumnSortMode = ColumnSortMode.None;
                        dc.Visible = Hidden;
                        if (ColumnImage != null)
                        {
                            dc.HeaderText = "";
                            dc.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            // Matched against the caption text. CellClick finds this column by its
                            // Name ("Select All"), so the DataColumn's name must be "Select All"
                            // for that lookup to succeed.
                            if (p_ColText == "Select All")
                            {
                                // The header keeps no text, so the check image placed by
                                // SetHeaderCheckBoxImage is the only thing shown in it.
                                dc.HeaderText = "";
                                dc.FilterEditType = DevComponents.DotNetBar.SuperGrid.FilterEditType.Popup;
                                dc.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                                dc.SortDirection = DevComponents.DotNetBar.SuperGrid.SortDirection.None;
                                dc.SortIndicator = DevComponents.DotNetBar.SuperGrid.SortIndicator.None;
                                dc.SortCycle = DevComponents.DotNetBar.SuperGrid.SortCycle.None;
                            }
                            else
                                dc.HeaderText = p_ColText;
                        }
                        sysDataGridViewMails.PrimaryGrid.Columns.Add(dc);
                        break;
                    // Image columns use MyGridImageEditControl, which the grid builds from
                    // EditorParams (no image list, Squeeze sizing). They are fixed at 25 pixels
                    // and cannot be sorted or filtered.
                    case ColumnType.Image:
                        dc = new GridColumn();
                        dc.EditorType = typeof(MyGridImageEditControl);
                        dc.EditorParams = new object[] { null, ImageSizeMode.Squeeze };
                        dc.Name = p_ColName;
                        dc.Visible = Hidden;
                        dc.Width = 25;
                        dc.ResizeMode = ColumnResizeMode.Fixed;
                        dc.ReadOnly = true;
                        dc.HeaderStyles.Default.Image = ColumnImage;
                        dc.DataType = typeof(Image);
                        dc.ColumnSortMode = ColumnSortMode.None;
                        if (ColumnImage != null)
                        {
                            dc.HeaderText = "";
                            dc.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;

                        }
                        else
                        {

                            dc.HeaderText = p_ColText;
                        }
                        dc.FilterEditType = DevComponents.DotNetBar.SuperGrid.FilterEditType.Popup;
                        dc.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                        sysDataGridViewMails.PrimaryGrid.Columns.Add(dc);
                        break;
                    // Declares byte[] as the column data type, unlike the Image case, which
                    // declares Image.
                    case ColumnType.Bitmap:
                        dc = new GridColumn();
                        dc.Name = p_ColName;
                        dc.Visible = Hidden;
                        dc.Width = 25;
                        dc.ResizeMode = ColumnResizeMode.Fixed;
                        dc.ReadOnly = true;
                        dc.HeaderStyles.Default.Image = ColumnImage;
                        dc.DataType = typeof(byte[]);
                        if (ColumnImage != null)
                        {
                            dc.HeaderText = "";
                            dc.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;

                        }
                        else
                        {

                            dc.HeaderText = p_ColText;
                        }
                        dc.FilterEditType = DevComponents.DotNetBar.SuperGrid.FilterEditType.Popup;
                        dc.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                        sysDataGridViewMails.PrimaryGrid.Columns.Add(dc);
                        break;
                    // Header text is assigned up front and again in the branch below; with a
                    // header image it is cleared.
                    case ColumnType.DateTime:
                        dc = new GridColumn();
                        dc.Name = p_ColName;
                        dc.HeaderText = p_ColText;
                        dc.Visible = Hidden;
                        dc.AutoSizeMode = ColumnAutoSizeMode.AllCells;
                        dc.HeaderStyles.Default.Image = ColumnImage;
                        dc.ReadOnly = true;
                        dc.DataType = typeof(DateTime);
                        dc.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        if (ColumnImage != null)
                        {
                            dc.HeaderText = "";
                            dc.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;

                        }
                        else
                        {
                            dc.HeaderText = p_ColText;
                        }

                        sysDataGridViewMails.PrimaryGrid.Columns.Add(dc);
                        break;
                    case ColumnType.Double:
                        dc = new GridColumn();
                        dc.DataType = typeof(double);
                        dc.Name = p_ColName;
                        dc.Visible = Hidden;
                        dc.HeaderStyles.Default.Image = ColumnImage;
                        dc.AutoSizeMode = ColumnAutoSizeMode.AllCells;
                        dc.ReadOnly = true;
                        dc.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        if (ColumnImage != null)
                        {
                            dc.HeaderText = "";
                            dc.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;

                        }
                        else
                        {

                            dc.HeaderText = p_ColText;
                        }
                        sysDataGridViewMails.PrimaryGrid.Columns.Add(dc);
                        break;
                    // The only kind with multi-column sorting and the default sort cycle; the
                    // other kinds leave sorting at its defaults or turn it off.
                    case ColumnType.Int32:
                        dc = new GridColumn();
                        dc.DataType = typeof(System.Int32);
                        dc.ColumnSortMode = ColumnSortMode.Multiple;
                        dc.SortCycle = DevComponents.DotNetBar.SuperGrid.SortCycle.Default;
                        dc.Name = p_ColName;
                        dc.Visible = Hidden;
                        dc.HeaderStyles.Default.Image = ColumnImage;
                        dc.AutoSizeMode = ColumnAutoSizeMode.AllCells;
                        dc.ReadOnly = true;
                        dc.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        if (ColumnImage != null)
                        {
                            dc.HeaderText = "";

                            dc.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;

                        }
                        else
                        {
                            dc.HeaderText = p_ColText;
                        }
                        sysDataGridViewMails.PrimaryGrid.Columns.Add(dc);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Entries from this method are logged under the name "addColToTreeListView".
                MainUserControl.LogError(CLASS_NAME, "addColToTreeListView", ex);
            }
        }
        /// <summary>
        /// Returns false only when the name is in m_ColumnsNamesToHide. For example, with the list
        /// {"Tag"}, ShowColumn("Tag") is false and ShowColumn("Subject") is true; a null or empty
        /// list gives true.
        /// </summary>
        private bool ShowColumn(string ColumnName)
        {
            bool IsColumnHidden = false;
            try
            {
                if (m_ColumnsNamesToHide != null && m_ColumnsNamesToHide.Count > 0)
                {
                    if (m_ColumnsNamesToHide.Contains(ColumnName))
                    {
                        IsColumnHidden = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "ShowColumn", ex);
            }
            return !IsColumnHidden;
        }

        #region Sampling code for Doublebufferinig
        /// <summary>
        /// Turns the non-public DoubleBuffered property on or off through reflection. If the type
        /// has no such property, GetProperty returns null and SetValue throws to the caller, since
        /// this method does not catch.
        /// </summary>
        public void DoubleBuffered(DataGridView dgv, bool setting)
        {
            Type dgvType = dgv.GetType();
            PropertyInfo pi = dgvType.GetProperty("DoubleBuffered",
                BindingFlags.Instance | BindingFlags.NonPublic);
            pi.SetValue(dgv, setting, null);
        }
        #endregion
        #region For AssignDatatable Multithread

        /// <summary>
        /// Marshals to the grid's thread, resets the header state to unchecked, gives the table to
        /// the grid, turns on double buffering and redraws the header image. It leaves
        /// HeaderCheckDisable true, so header clicks and row checks stay blocked until a caller
        /// sets that public field to false.
        /// </summary>
        public void AssignDataTable(DataTable p_DataTable)
        {
            try
            {
                if (sysDataGridViewMails.InvokeRequired)
                {
                    sysDataGridViewMails.Invoke(new m_AssignDataTable(this.AssignDataTable), new object[] { p_DataTable });
                }
                else
                {
                    // Resetting before SetHeaderCheckBoxImage makes each new table start with the
                    // unchecked header image.
                    HeaderCheckboxVal = false;
                    sysDataGridViewMails.SetVirtualDataSource(p_DataTable);
                    // The argument is a SysDataGridView2, so overload resolution picks the private
                    // overload below.
                    DoubleBuffered(sysDataGridViewMails, true);
                    // The image is swapped only when column 0's Tag is null or differs from false.
                    SetHeaderCheckBoxImage(HeaderCheckboxVal);
                    HeaderCheckDisable = true;
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "AssignDataTable", ex);
            }
        }
        #region Sampling code for Doublebufferinig
        /// <summary>
        /// Same reflection step as the public overload, chosen here because it takes the grid's own
        /// type.
        /// </summary>
        private void DoubleBuffered(SysDataGridView2 dgv, bool setting)
        {
            Type dgvType = dgv.GetType();
            PropertyInfo pi = dgvType.GetProperty("DoubleBuffered",
                BindingFlags.Instance | BindingFlags.NonPublic);
            pi.SetValue(dgv, setting, null);
        }
        #endregion
        #endregion

        /// <summary>
        /// Marshals to the grid's thread and asks the grid to update itself. Errors are logged
        /// under the name "Refresh".
        /// </summary>
        public void UpdateMailsViewUserCtrl()
        {
            try
            {
                if (sysDataGridViewMails.InvokeRequired)
                {
                    sysDataGridViewMails.Invoke(new m_Refresh(this.UpdateMailsViewUserCtrl));
                }
                else
                {
                    sysDataGridViewMails.UpdateSysGridView();
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "Refresh", ex);
            }
        }

        /// <summary>
        /// Select the row from its Index
        /// </summary>
        /// <param name="p_intRowNo">Row Index</param>
        public void SelectRow(int p_intRowNo)
        {
            try
            {
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "SelectRow", ex);
            }
        }

        /// <summary>
        /// Looks up keyData in the shortcut map. For the functions "up" and "down", it sends the
        /// active row's "Tag" to subscribers and refocuses the grid. ProcessCmdKey runs before the
        /// focused grid receives the key, so the row sent is the one active before any move, and
        /// KeyUp later sends the row reached after it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
          
            // The map is re-read from ResourceFetcher on every key press, so changes to it take
            // effect on the next key.
            m_objCommon.m_strShortcutKeys = ResourceFetcher.LocalManager.m_dictShortcutKeys;
            string strShortcutKeyFunc = string.Empty;
            // keyData includes modifier bits, so Ctrl+Down is looked up as (int)(Keys.Control |
            // Keys.Down). An unmapped key leaves the function empty and falls to the default
            // branch.
            if (m_objCommon.m_strShortcutKeys.ContainsKey((int)keyData))
            {
                m_objCommon.m_strShortcutKeys.TryGetValue((int)keyData, out strShortcutKeyFunc);
            }
            switch (strShortcutKeyFunc)
            {
                case "down":
                case "up":
                    try
                    {
                        DevComponents.DotNetBar.SuperGrid.GridRow Rowq = null;

                        Rowq = (DevComponents.DotNetBar.SuperGrid.GridRow)(sysDataGridViewMails.PrimaryGrid.ActiveRow);
                        GenericItemID l_Mail = (GenericItemID)(Rowq["Tag"].Value);
                        eGetMailObject(l_Mail);
                        sysDataGridViewMails.Focus();
                    }
                    catch (Exception ex)
                    {
                        MainUserControl.LogError(CLASS_NAME, "ProcessCmdKey", ex);
                    }
                    break;
                default:
                    // The base result is ignored; the method returns false in every path, so the
                    // key always continues to the focused control as well.
                    base.ProcessCmdKey(ref msg, keyData);
                    break;

            }
            return false;
        }

        /// <summary>
        /// This method is used to clear the chached grid;
        /// </summary>
        public void ClearCatchedGridValue()
        {
            // Marshals to the grid's thread, asks the grid to clear its cached contents and
            // disables the header check box. Errors are logged under the name
            // "ClearMailsViewUserCtrl".
            try
            {
                if (sysDataGridViewMails.InvokeRequired)
                {
                    sysDataGridViewMails.Invoke(new m_Clear(this.ClearCatchedGridValue));
                }
                else
                {
                    sysDataGridViewMails.ClearSysGridView();

                    if (m_CkBox != null)
                        m_CkBox.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "ClearMailsViewUserCtrl", ex);
            }
        }
        /// <summary>
        /// This method is used to Clear the Data inside the MailsViewUserCtrl.
        /// This is called whenever records are not present.
        /// </summary>
        public void ClearMailsViewUserCtrl()
        {
            // Marshals, then empties only the rows of the grid's cache table; the table's columns
            // and the grid's columns are kept. Also disables the header check box.
            try
            {
                if (sysDataGridViewMails.InvokeRequired)
                {
                    sysDataGridViewMails.Invoke(new m_Clear(this.ClearMailsViewUserCtrl));
                }
                else
                {
                    if (sysDataGridViewMails.m_dtCacheSource != null)
                        sysDataGridViewMails.m_dtCacheSource.Rows.Clear();

                    if (m_CkBox != null)
                        m_CkBox.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "ClearMailsViewUserCtrl", ex);
            }
        }
        /// <summary>
        /// Function to Set checked and uncheck the check box. and
        /// this method does dealt in updating the Property varibale exposed by this class.
        /// This is used each mail selected
        /// </summary>
        /// <param name="p_Check">bool Value , to set check or uncheck</param>
        public void CheckCkBox(bool p_Check)
        {
            // Setting Checked raises CheckedChanged whenever the value flips. Unless
            // ProcessChkedChange was cleared first, that handler then writes p_Check into "Select
            // All" on every cached row.
            try
            {
                CKBoxValue = p_Check;
                this.m_CkBox.Checked = p_Check;
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "CheckCkBox", ex);
            }
        }

        public void UpdateCurrentFolderName(string p_folderName)
        {
            try
            {
                // Changes the header label text, marshalled to the UI thread when needed.
                if (this.InvokeRequired)
                {
                    this.Invoke(new Del_UpdateCurrentFolderName(UpdateCurrentFolderName), p_folderName);
                }
                else
                    label_SectionName.Text = p_folderName;
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "UpdateCurrentFolderName", ex);
            }
        }
        

        /// <summary>
        /// Only stores the value for RowsAdded; unlike CheckCkBox it does not touch the box or the
        /// rows. Errors are logged under the name "CheckCkBox".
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
        #endregion

        #region Events
        /// <summary>
        /// Draws a sky-blue rectangle over the section panel's client area.
        /// </summary>
        private void panel_Section_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                
                Rectangle l_Rect = this.panel_Section.ClientRectangle;
                e.Graphics.DrawRectangle(Pens.SkyBlue, l_Rect);
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "panel_Section_Paint", ex);
            }
        }
        


        private void MailsViewUserControl_Load(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "MailsViewUserControl_Load", ex);
            }
        }

        /// <summary>
        /// On any Check Status Change switch the ProcessChkedChange to true
        /// </summary>
        private void m_CkBox_CheckStateChanged(object sender, EventArgs e)
        {

            // Changing CheckState raises CheckedChanged only when Checked flips, and Checked is
            // true for both Checked and Indeterminate. Resetting the guard here covers a change
            // such as Checked to Indeterminate, where m_CkBox_CheckedChanged never runs to reset
            // it.
            try
            {
                ProcessChkedChange = true;
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "m_CkBox_MouseClick", ex);
            }
            
        }
        /// <summary>
        /// Check box Status Changes Call when user provide a Checkbox of Gridheader 
        /// 
        /// </summary>
        private void m_CkBox_MouseClick(object sender, MouseEventArgs e)
        {
            // A click that lands on Indeterminate is forced to Unchecked, and subscribers then
            // receive the box's resulting Checked value.
            try
            {
                
                if (this.m_CkBox.CheckState == CheckState.Indeterminate)
                    this.m_CkBox.CheckState = CheckState.Unchecked;

                if (null != this.evt_TopCkBoxChecked)
                    evt_TopCkBoxChecked(this.m_CkBox.Checked);
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "m_CkBox_MouseClick", ex);
            }
        }

        /// <summary>
        /// To check and uncheck the grid records
        /// </summary>
        private void m_CkBox_CheckedChanged(object sender, EventArgs e)
        {
            // Skips one change when the guard is cleared, re-arming it. Otherwise it writes true
            // into "Select All" on every cached row when the state is Checked, and false in every
            // other state, including Indeterminate. For example, an unguarded move from Unchecked
            // to Indeterminate clears all rows. The grid is redrawn afterwards.
            try
            {
            if (!ProcessChkedChange)
            {
                ProcessChkedChange = true;
                return;
            }
            

                if (m_CkBox.CheckState == CheckState.Checked)
                {
                    if (null != sysDataGridViewMails.m_dtCacheSource)
                        for (int i = 0; i < sysDataGridViewMails.m_dtCacheSource.Rows.Count; i++)
                            sysDataGridViewMails.m_dtCacheSource.Rows[i]["Select All"] = true;
                }
                else
                {
                    if (null != sysDataGridViewMails.m_dtCacheSource)
                        for (int i = 0; i < sysDataGridViewMails.m_dtCacheSource.Rows.Count; i++)
                            sysDataGridViewMails.m_dtCacheSource.Rows[i]["Select All"] = false;

                }
                sysDataGridViewMails.Refresh();
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "m_CkBox_CheckedChanged", ex);
            }
        }

        /// <summary>
        /// For header cells (row -1) of Bitmap-typed columns in the constructor's table, draws the
        /// image stored in that column's "Image" extended property across the cell and marks the
        /// paint as handled.
        /// </summary>
        private void sysDataGridViewMails_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (null != sysDataGridViewMails)
                {
                    if (e.RowIndex == -1)
                    {
                        if (m_DataTable.Columns[e.ColumnIndex].DataType == typeof(Bitmap))
                        {
                            Image img = (Image)m_DataTable.Columns[e.ColumnIndex].ExtendedProperties["Image"];
                            e.Graphics.DrawImage(img, e.CellBounds);
                            e.Handled = true;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "sysDataGridViewMails_CellPainting", ex);
            }
        }

        private void sysDataGridViewMails_RowEnter(object sender,System.Windows.Forms.DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Uses the same shortcut map as ProcessCmdKey. "check" toggles the active row, setting its
        /// "Select All" cell before its check box; "checkall" only ever checks everything through
        /// HeaderCheckBox_CheckedChanged(true), which does nothing while HeaderCheckDisable is
        /// true.
        /// </summary>
        private void sysDataGridViewMails_KeyDown(object sender, KeyEventArgs e)
        {
            m_objCommon.m_strShortcutKeys = ResourceFetcher.LocalManager.m_dictShortcutKeys;
            string strShortcutKeyFunc = string.Empty;
            if (m_objCommon.m_strShortcutKeys.ContainsKey((int)e.KeyData))
            {
                m_objCommon.m_strShortcutKeys.TryGetValue((int)e.KeyData, out strShortcutKeyFunc);
            }
            switch (strShortcutKeyFunc)
            {
                case "check":
                    try
                    {
                        DevComponents.DotNetBar.SuperGrid.GridRow Rowq = null;

                        Rowq = (DevComponents.DotNetBar.SuperGrid.GridRow)(sysDataGridViewMails.PrimaryGrid.ActiveRow);
                        if (!Rowq.Checked)
                        {
                            Rowq["Select All"].Value = true;
                            Rowq.Checked = true;

                        }
                        else
                        {

                            Rowq["Select All"].Value = false;
                            Rowq.Checked = false;
                        }
                        sysDataGridViewMails.Focus();
                    }
                    catch (Exception ex)
                    {
                        MainUserControl.LogError(CLASS_NAME, "sysDataGridViewMails_KeyDown", ex);
                    }
                    break;
                case "checkall":
                    this.HeaderCheckBox_CheckedChanged(true);
                    break;
                default:
                    break;

            }
        }
        /// <summary>
        /// After the arrow key has moved the selection, sends the newly active row's "Tag" to
        /// subscribers and stores it so CellClick will not resend it. Any error is discarded
        /// without being logged.
        /// </summary>
        private void sysDataGridViewMails_KeyUp(object sender, 
                                                KeyEventArgs e)
        {
            GridRow l_Rowq = null;
            Mail l_Mail = null;
            try
            {
                if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
                {
                    l_Rowq = (GridRow)(sysDataGridViewMails.PrimaryGrid.ActiveRow);
                    GenericItemID l_Mail2 = (GenericItemID)(l_Rowq["Tag"].Value);
                    f_MailObj = l_Mail2;
                    eGetMailObject(l_Mail2);
                    sysDataGridViewMails.Focus();
                }
            }
            catch (Exception ex) 
            {
                
            }
        }

        /// <summary>
        /// Uses the currently active row but the row and column indexes of the last cell click, and
        /// sets the export flag so evt_RightClick subscribers can tell the two sources apart.
        /// </summary>
        private void btn_Exportselected_Click(object sender, EventArgs e)
        {
            try
            {
                this.f_drTemp = (GridRow)(sysDataGridViewMails.PrimaryGrid.ActiveRow);
                m_bIsExportSelected = true;
                if (null != this.evt_RightClick)
                    if (null != this.evt_RightClick)
                        this.evt_RightClick(this.f_drTemp["Tag"].Value, RowIndex, ColumnIndex, m_bIsExportSelected);
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "btn_Exportselected_Click", ex);
            }
        }
        #endregion
        #region Dispose Member
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, then the stored table and the grid through
            // DisposeMembers, and finally the base control, in that order.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            try
            {
                this.DisposeMembers();
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "  Dispose", ex);
            }
            base.Dispose(disposing);
        }
        protected void DisposeMembers()
        {
            try
            {
                // m_DataTable is the caller's own table object, so it is no longer usable by the
                // caller after this runs.
                if (m_DataTable != null)
                    m_DataTable.Dispose();

                if (sysDataGridViewMails != null)
                    sysDataGridViewMails.Dispose();
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "  DisposeMembers", ex);
            }
        }
        #endregion
        #region Code changes to handle check box for each row

        /// <summary>
        /// Column 0's Tag records the last header state as a bool, and the image is replaced only
        /// when the Tag is null or differs. For example, with Tag false, a call with true sets the
        /// checked image and Tag true; repeating the call with true changes nothing. Marshals to
        /// the grid's thread when needed.
        /// </summary>
        internal void SetHeaderCheckBoxImage(bool HeaderCheckBoxVal)
        {
            try
            {
                if (sysDataGridViewMails.InvokeRequired)
                {
                    sysDataGridViewMails.Invoke(new SetHeaderCheckBoxImageDelegate(SetHeaderCheckBoxImage), new object[] { HeaderCheckBoxVal });

                }
                else
                {
                    if (sysDataGridViewMails.PrimaryGrid != null && sysDataGridViewMails.PrimaryGrid.Columns != null && sysDataGridViewMails.PrimaryGrid.Columns.Count > 0)
                    {
                        GridColumn l_GridColumn = sysDataGridViewMails.PrimaryGrid.Columns[0];
                        if (HeaderCheckBoxVal)
                        {
                            if (l_GridColumn.Tag == null)
                            {
                                l_GridColumn.HeaderStyles.Default.Image = Resources.Checked_10x10;
                                l_GridColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                                l_GridColumn.Tag = HeaderCheckBoxVal;
                            }
                            else if ((bool)l_GridColumn.Tag != HeaderCheckBoxVal)
                            {
                                l_GridColumn.HeaderStyles.Default.Image = Resources.Checked_10x10;
                                l_GridColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                                l_GridColumn.Tag = HeaderCheckBoxVal;
                            }
                            
                        }
                        else
                        {
                            if (l_GridColumn.Tag == null)
                            {
                                l_GridColumn.HeaderStyles.Default.Image = Resources.Unchecked_10x10;
                                l_GridColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                                l_GridColumn.Tag = HeaderCheckBoxVal;
                            }
                            else if ((bool)l_GridColumn.Tag != HeaderCheckBoxVal)
                            {
                                l_GridColumn.HeaderStyles.Default.Image = Resources.Unchecked_10x10;
                                l_GridColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                                l_GridColumn.Tag = HeaderCheckBoxVal;
                            }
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
        /// Last header state applied through HeaderCheckBox_CheckedChanged; AssignDataTable resets
        /// it to false.
        /// </summary>
        public bool HeaderCheckboxVal = false;
        /// <summary>
        /// While true, HeaderCheckBox_CheckedChanged does nothing and AfterCheck undoes any row a
        /// user checks. It starts true and AssignDataTable sets it true again; this class never
        /// sets it to false, so a caller must clear it to enable selection.
        /// </summary>
        public bool HeaderCheckDisable = true;
        private void sysDataGridViewMails_BeforeCheck(object sender, GridBeforeCheckEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// When enabled, copies the row's check state into its "Select All" cell and updates the
        /// header. For example, with 5 rows and the header checked (Tag true), unchecking one row
        /// gives the unchecked image and Tag false. With Tag false, the checked image returns only
        /// once the cache shows every row true.
        /// </summary>
        private void sysDataGridViewMails_AfterCheck(object sender, GridAfterCheckEventArgs e)
        {
            try
            {
            if (!HeaderCheckDisable)
            {
                GridRow l_Rows = (GridRow)e.Item;
                if (l_Rows.Checked)
                {
                    if (!(bool)l_Rows["Select All"].Value)
                    {
                        l_Rows["Select All"].Value = true;
                    }
                }
                else
                {
                    l_Rows["Select All"].Value = false;
                }
                // Casting a null Tag throws; the constructor's SetHeaderCheckBoxImage(false) sets
                // Tag, so this holds only once columns exist and that call has run.
                if ((bool)e.GridPanel.Columns[0].Tag)
                {
                    SetHeaderCheckBoxImage((bool)l_Rows["Select All"].Value);
                }
                if(sysDataGridViewMails.m_dtCacheSource.Rows.Count == sysDataGridViewMails.m_dtCacheSource.Select("[Select All] = true").Length &&
                    !(bool)e.GridPanel.Columns[0].Tag)
                {
                    SetHeaderCheckBoxImage((bool)l_Rows["Select All"].Value);
                }
            }
            else
            {
                // While selection is disabled, any row that became checked is immediately
                // unchecked and its "Select All" cell cleared.
                GridRow l_Rows = (GridRow)e.Item;
                if (l_Rows.Checked)
                {
                    l_Rows["Select All"].Value = false;
                    l_Rows.Checked = false;
                }
            }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, " sysDataGridViewMails_AfterCheck", ex);
            }
        }

        /// <summary>
        /// Any exception from RefreshGridView, including the one it rethrows, is discarded here.
        /// </summary>
        public void OnDataLoadComplete()
        {
            try
            {
                RefreshGridView();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Sets "Select All" on the first cache row with this Mail Id. DataTable.Select returns an
        /// empty array when nothing matches, so an unknown id throws at dr[0] and the empty catch
        /// swallows it.
        /// </summary>
        public void UpdateCacheSource(string MailID, bool value)
        {
            try
            {
                DataRow[] dr = sysDataGridViewMails.m_dtCacheSource.Select("[Mail Id] = '" + EscapeFilterValue(MailID) + "'");
                if (dr != null)
                {
                    dr[0]["Select All"] = value;
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Marshals to the UI thread and redraws the grid. Unlike the other methods it rethrows, so
        /// callers see any failure.
        /// </summary>
        public void RefreshGridView()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new NoParamDelegate(RefreshGridView));
                }
                else
                {
                    this.sysDataGridViewMails.Refresh();
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        private void sysDataGridViewMails_FilterLoadItems(object sender, GridFilterLoadItemsEventArgs e)
        {
        }

        /// <summary>
        /// No-op while HeaderCheckDisable is true, apart from the redraw in finally. Otherwise it
        /// walks every virtual row index, writes the value into the matching cache row's "Select
        /// All", checks or unchecks the grid row, and then updates the header image. An exception
        /// stops the loop at that row, but the image is still updated.
        /// </summary>
        public void HeaderCheckBox_CheckedChanged(bool CheckBoxVal)
        {
            string Mail_id = string.Empty;
            try
            {
                if (!HeaderCheckDisable)
                {
                    HeaderCheckboxVal = CheckBoxVal;
                    try
                    {
                        // Rows that GetRowFromIndex cannot supply come back null and are skipped.
                        for (int j = 0; j < sysDataGridViewMails.PrimaryGrid.VirtualRowCount; j++)
                        {
                            GridRow l_Rows = (GridRow)sysDataGridViewMails.PrimaryGrid.GetRowFromIndex(j);
                            if (l_Rows != null)
                            {
                                DataRow[] dr = sysDataGridViewMails.m_dtCacheSource.Select("[Mail Id] = '" + EscapeFilterValue(l_Rows["Mail Id"].Value) + "'");
                                // A row missing from the cache has no cached value to update,
                                // and the loop carries on with the remaining rows.
                                if (dr != null && dr.Length > 0)
                                    dr[0]["Select All"] = CheckBoxVal;
                                // The row is fetched a second time by the same index to set its
                                // check box.
                                sysDataGridViewMails.PrimaryGrid.GetRowFromIndex(j).Checked = CheckBoxVal;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MainUserControl.LogError(CLASS_NAME, " HeaderCheckBox_CheckedChanged for loop", ex);
                    }
                    SetHeaderCheckBoxImage(CheckBoxVal);

                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "HeaderCheckBox_CheckedChanged", ex);
            }
            finally
            {
                // In finally, so the grid is redrawn even when selection is disabled or the loop
                // failed.
                this.sysDataGridViewMails.Refresh();
            }
        }

        private void sysDataGridViewMails_ColumnHeaderClick(object sender, GridColumnHeaderClickEventArgs e)
        {
            // Convert.ToBoolean turns a null Tag into false, so the first click on column 0 checks
            // everything; after that, each click flips the value stored by SetHeaderCheckBoxImage.
            bool Val = Convert.ToBoolean(e.GridColumn.Tag);
            
            try
            {
                // Only the first column's header toggles selection; clicks on other headers fall
                // through to the grid's own behaviour.
                if (e.GridColumn.ColumnIndex == 0)
                {
                    HeaderCheckBox_CheckedChanged(!Val);
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "sysDataGridViewMails_ColumnHeaderClick", ex);
            }
        }
        
        /// <summary>
        /// When more than one row arrives, the stored CKBoxValue is pushed to every cached row by
        /// calling the CheckedChanged handler directly; a true value then leaves the box
        /// Indeterminate. A single added row instead gets the box state and its own "Select All"
        /// value set from CKBoxValue.
        /// </summary>
        private void sysDataGridViewMails_RowsAdded(object sender, 
                                                    System.Windows.Forms.DataGridViewRowsAddedEventArgs e)
        {

            try
            {
                if (e.RowCount > 1)
                {
                    try
                    {
                        if (CKBoxValue)
                        {
                            m_CkBox.CheckState = CheckState.Checked;
                            m_CkBox_CheckedChanged(sender, e);
                            // Cleared just before the switch to Indeterminate, so a CheckedChanged
                            // raised by that switch does not undo the rows just set to true.
                            ProcessChkedChange = false;
                            m_CkBox.CheckState = CheckState.Indeterminate;
                        }
                        else
                        {
                            m_CkBox.CheckState = CheckState.Unchecked;
                            m_CkBox_CheckedChanged(sender, e);
                        }
                    }

                    catch
                    {
                    }

                }
                else
                {
                    try
                    {
                        m_CkBox.Checked = CKBoxValue;
                        if (CKBoxValue)
                            m_CkBox.CheckState = CheckState.Checked;
                        else
                            m_CkBox.CheckState = CheckState.Unchecked;

                        // Uses the grid's row index as the cache row index, so both must list rows
                        // in the same order; any error here is discarded.
                        sysDataGridViewMails.m_dtCacheSource.Rows[e.RowIndex]["Select All"] = CKBoxValue;
                    }
                    catch
                    {
                    }
                }
            }
            catch(Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "sysDataGridViewMails_RowsAdded", ex);
            }
        }
        #endregion
    }
}

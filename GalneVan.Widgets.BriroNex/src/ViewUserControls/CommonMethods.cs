/*
 * Binds a SysDataGridView2 SuperGrid to DataTable data for a mail-style list. AddColumns builds
 * the grid columns once from a table schema and records each column name's position. AddRowObject
 * then fills each virtual row from the table row at the same index, matching rows by their "Mail
 * Id" value. The first column acts as a select-all checkbox: HeaderCheckBox_CheckedChanged pushes
 * one checked state to every grid row and to the cached source table, and SetHeaderCheckBoxImage
 * redraws the header to match. ProcessCmdKey maps keystrokes through a shortcut dictionary to item
 * events, row checking or check-all. AddColumns must run before AddRowObject, because the
 * name-to-position map is null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalneVan.Tools.SysGridView2;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.Controls;
using TORTEZA.SysMessagingItems;
namespace GalneVan.Widgets.BriroNex.ViewUserControls
{
    /// <summary>
    /// Holds a single target grid and the header and shortcut state that belongs to it.
    /// </summary>
    internal class CommonMethods
    {

        #region CONSTANTS

        private const string CLASS_NAME = "CommonMethods";
        #endregion

        #region VARIABLES (private)

        private SysDataGridView2 sysDataGridView = null;
        private SysDataGridView2 sysDataGridView2;
        /// <summary>
        /// Maps each DataTable column name to its position in the schema passed to AddColumns. It
        /// is null until AddColumns has built the columns, and AddRowObject uses it to find the
        /// grid cell for each data column.
        /// </summary>
        private Dictionary<string, int> m_ColumnNameAndColIndex = null;
        /// <summary>
        /// Supplies the shortcut dictionary, which ProcessCmdKey re-reads from
        /// ResourceFetcher.LocalManager on every call.
        /// </summary>
        Common m_objCommon = null;

        /// <summary>
        /// Last checked state applied to all rows by HeaderCheckBox_CheckedChanged; it starts
        /// false.
        /// </summary>
        public bool HeaderCheckboxVal = false;
        /// <summary>
        /// When true, HeaderCheckBox_CheckedChanged leaves rows, the cache and the header image
        /// untouched and only refreshes the grid.
        /// </summary>
        public bool HeaderCheckDisable;
        /// <summary>
        /// Raised by the up/down shortcut when the active row's Tag holds a TaskID; the handler
        /// receives that ID.
        /// </summary>
        public event GetTaskObject eGetTaskObject;

        /// <summary>
        /// Raised by the up/down shortcut when the active row's Tag holds a JournalID.
        /// </summary>
        public event GetJournalObject eGetJournalObject;

        /// <summary>
        /// Raised by the up/down shortcut when the active row's Tag holds a NoteID.
        /// </summary>
        public event GetNoteObject eGetNoteObject;

        #endregion

        #region METHODS (public)

        #region CONSTRUCTOR

        /// <summary>
        /// Takes the grid by reference but stores only the reference value, so reassigning the
        /// caller's variable later does not affect this instance. Header state starts unchecked and
        /// enabled.
        /// </summary>
        public CommonMethods(ref SysDataGridView2 sysDataGridView2)
        {
           
            sysDataGridView = null;
            
            m_ColumnNameAndColIndex = null;
            m_objCommon = null;
            HeaderCheckboxVal = false;
            HeaderCheckDisable = false;
            this.sysDataGridView2 = sysDataGridView2;
            m_objCommon = new Common();
        }
        #endregion

        #region HeaderCheckBox_CheckedChanged

        /// <summary>
        /// To set header Checkbox value on basis of user's selection.
        /// </summary>
        /// <param name="CheckBoxVal"></param>
        public void HeaderCheckBox_CheckedChanged(bool CheckBoxVal)
        {
            String strTraceMsg = String.Empty;

            try
            {
                // The disable flag skips all updates, but the finally block still refreshes the
                // grid.
                if(!HeaderCheckDisable)
                {
                    
                HeaderCheckboxVal = CheckBoxVal;
                try
                { 
                    GridRow row;
                    // Walks every virtual row index, not just the visible ones; rows that come
                    // back null are skipped.
                    for (int j = 0; j < sysDataGridView2.PrimaryGrid.VirtualRowCount; j++)
                    {
                        row = (GridRow)sysDataGridView2.PrimaryGrid.GetRowFromIndex(j);
                        if (row != null)
                        {
                            // The grid row's "Mail Id" is the key into m_dtCacheSource. The value
                            // is quoted and escaped so that a single quote inside it stays part of
                            // the literal. Only the first match gets its "Select All" flag, so the
                            // checked state persists in the cached table as well as on the grid
                            // row.
                            DataRow[] m_objCheckRows = sysDataGridView2.m_dtCacheSource.Select("[Mail Id] = '" + EscapeFilterValue(row["Mail Id"].Value) + "'");
                            // Select returns an empty array rather than null when no row matches.
                            if (m_objCheckRows != null && m_objCheckRows.Length > 0) m_objCheckRows[0]["Select All"] = CheckBoxVal;
                            // Sets the grid-side checkbox for the same row, so the data and the
                            // display change together.
                            sysDataGridView2.PrimaryGrid.GetRowFromIndex(j).Checked = CheckBoxVal;
                        }
                    }
                }
                catch (Exception ex1)
                {
                    // A failure here ends the loop early and leaves later rows unchanged, but the
                    // header image below is still updated.
                    MainUserControl.LogError(CLASS_NAME, " HeaderCheckBox_CheckedChanged for loop", ex1);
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
                
                // Runs on every path, including when updates are disabled or an exception was
                // logged.
                sysDataGridView2.Refresh();
            }
        }
        #endregion

        #region SetHeaderCheckBoxImage
        /// <summary>
        /// To Set Header Checkbox Image
        /// </summary>
        /// <param name="HeaderCheckBoxVal"></param>
        internal void SetHeaderCheckBoxImage(bool HeaderCheckBoxVal)
        {
            try
            {
                // Called from another thread, the method re-enters itself on the grid's UI thread
                // through Invoke and returns after that call completes.
                if (sysDataGridView2.InvokeRequired)
                {
                    sysDataGridView2.Invoke(new SetHeaderCheckBoxImageDelegate(SetHeaderCheckBoxImage), HeaderCheckBoxVal);
                }
                else
                {
                    // Column 0 is treated as the select-all checkbox column, matching
                    // AddRowObject's use of the Boolean column at position 0 for row.Checked.
                    if (sysDataGridView2.PrimaryGrid != null && sysDataGridView2.PrimaryGrid.Columns != null && sysDataGridView2.PrimaryGrid.Columns.Count > 0)
                    {
                        GridColumn colHeader = sysDataGridView2.PrimaryGrid.Columns[0];

                            // Both branches set the same centred alignment and store the state as
                            // a bool in the column Tag; only the image differs.
                            if (HeaderCheckBoxVal)
                            {
                                colHeader.HeaderStyles.Default.Image = Properties.Resources.Checked_10x10;
                                colHeader.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                                colHeader.Tag = HeaderCheckBoxVal;
                            }
                            else
                            {
                                colHeader.HeaderStyles.Default.Image = Properties.Resources.Unchecked_10x10;
                                colHeader.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                                colHeader.Tag = HeaderCheckBoxVal;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "SetHeaderCheckBoxImage", ex);
            }
        }
       
        #endregion

        #region AddRowObject

        /// <summary>
        /// Fills one virtual grid row from p_dataTable. The row's Index is used directly as the
        /// table row position, so the grid's virtual rows must follow the table's row order. Each
        /// table column is routed by its .NET type name to a conversion, and its cell is found
        /// through m_ColumnNameAndColIndex. Errors are logged per column so that one bad value does
        /// not stop the rest, and the method returns true on every path.
        /// </summary>
        public bool AddRowObject(ref DataTable p_dataTable, GridVirtualRowEventArgs e)
        {
            try
            {

                GridRow row = e.GridRow;

                GridPanel panel = e.GridPanel;

                // These are the rows sharing this row's "Mail Id". The Bitmap, null-image and
                // position-0 Boolean cases read from the first of them rather than from the
                // positional row.
                DataRow[] m_objCheckRows = p_dataTable.Select("[Mail Id] = '" + EscapeFilterValue(row["Mail Id"].Value) + "'");
                
                if (p_dataTable != null)
                {
                    // Starts at -1 so that the increment at the top of each pass makes it the
                    // table column's zero-based position, even for columns skipped below.
                    int ColIndex = -1;
                    int row_index = row.Index ;
                    foreach (DataColumn c in p_dataTable.Columns)
                    {
                         try
                        {
                            ColIndex = ColIndex + 1;
                            int column_index;
                            // Columns not registered by AddColumns have no grid cell, so they are
                            // logged and skipped.
                            if (m_ColumnNameAndColIndex.ContainsKey(c.ColumnName))
                            {
                                m_ColumnNameAndColIndex.TryGetValue(c.ColumnName, out column_index);
                            }
                            else
                            {
                                MainUserControl.LogInfo(CLASS_NAME, "AddRowObject", " Column_Name " + c.ColumnName + " doesnot match");
                                continue;
                            }
                            Image m_image = null;
                            Bitmap bmp = null;

                            // Switches on the type's short name. "Byte[]", "Image", "Bitmap" and
                            // "Boolean" get special handling, and every other type is copied as it
                            // is.
                            switch (c.DataType.Name)
                            {
                                case "Byte[]":
                                    // Byte arrays are decoded into an Image for the cell; DBNull
                                    // is copied through as the cell value.
                                    if ((p_dataTable.Rows[row.Index][c] != System.DBNull.Value) && p_dataTable.Rows[row.Index][c] != null)
                                    {
                                        m_image = GetImageFromByteArray((byte[])p_dataTable.Rows[row.Index][c]);
                                        row.Cells[column_index].Value = m_image;
                                    }
                                    else
                                    {
                                        row.Cells[column_index].Value = p_dataTable.Rows[row.Index][c];
                                    }

                                    break;
                                case "Image":
                                case "Bitmap":
                                    // For a non-null value, only the Bitmap type is written, taken
                                    // from the Mail Id match; a non-null value of type Image
                                    // leaves the cell as it was. A null value falls back to the
                                    // matched row's "Image" column.
                                    if ((p_dataTable.Rows[row.Index][c] != System.DBNull.Value) && p_dataTable.Rows[row.Index][c] != null)
                                    {
                                        if (c.DataType.Name == "Bitmap")
                                        {
                                            bmp = (Bitmap)m_objCheckRows[0][c.ColumnName];
                                            row.Cells[column_index].Value = bmp;
                                        }
                                    }
                                    else
                                    {
                                        row.Cells[column_index].Value = m_objCheckRows[0]["Image"];
                                    }

                                    break;
                                case "Boolean":


                                    // A Boolean column at position 0 is the select-all column. It
                                    // sets row.Checked from the first field of the matched row
                                    // instead of filling a cell, then moves on to the next column.
                                    if (ColIndex == 0)
                                    {
                                        m_objCheckRows = p_dataTable.Select("[Mail Id] = '" + EscapeFilterValue(row["Mail Id"].Value) + "'");
                                        row.Checked = (Convert.ToBoolean(m_objCheckRows[0].ItemArray[0]));
                                        continue;
                                    }
                                    {
                                        // Other Boolean columns are normalized to true or false
                                        // through Convert.ToBoolean.
                                        if (Convert.ToBoolean(p_dataTable.Rows[row.Index][c]))
                                        {
                                            row.Cells[column_index].Value = true;
                                        }
                                        else
                                        {
                                            row.Cells[column_index].Value = false;
                                        }
                                    }

                                    break;
                                default:
                                    // Any other type, DateTime and Double included, is copied as
                                    // stored.
                                    row.Cells[column_index].Value = p_dataTable.Rows[row.Index][c];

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
            catch (IndexOutOfRangeException ex)
            {
               MainUserControl.LogError(CLASS_NAME,"AddRowObject", ex); 
            }
            catch (ArgumentOutOfRangeException ex)
            {
                MainUserControl.LogError(CLASS_NAME, "AddRowObject", ex); 
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "AddRowObject", ex);
            }
            return true;
        }

        #endregion

        #region AddColumns

        /// <summary>
        /// To add columns in SysGridView on basis of table schema provided
        /// </summary>
        /// <param name="p_dtColumns"></param>
        internal void AddColumns(ref DataTable p_dtColumns)
        {
            bool Hidden = false;
            // Stays null, so every column gets a text header rather than a header image.
            Image image = null;
            try
            {
                if (p_dtColumns != null && p_dtColumns.Columns.Count > 0)
                {
                    // Builds columns only while the grid has none, so repeated calls keep the
                    // first layout and the first name-to-position map.
                    if (sysDataGridView2 != null && sysDataGridView2.PrimaryGrid.Columns.Count <= 0)
                    {
                        m_ColumnNameAndColIndex = new Dictionary<string, int>();
                        for (int i = 0; i < (p_dtColumns.Columns.Count); i++)
                        {
                            try
                            {
                                // A missing "Hidden" extended property converts to false, so
                                // columns are visible unless the schema marks them hidden.
                                Hidden = Convert.ToBoolean(p_dtColumns.Columns[i].ExtendedProperties["Hidden"]);

                                // Uses the caption as the header text and falls back to the column
                                // name when the caption is empty.
                                String Coltext = p_dtColumns.Columns[i].Caption;
                                
                                if (string.IsNullOrEmpty(Coltext))
                                {
                                    Coltext = p_dtColumns.Columns[i].ColumnName;
                                } 
                                
                                // Maps data types to column kinds: Boolean to CheckBox, byte[] and
                                // Bitmap both to Image, DateTime and Double to their own kinds,
                                // and anything else to String. The last argument is passed as
                                // visibility, the inverse of the Hidden flag.
                                if (p_dtColumns.Columns[i].DataType == typeof(Boolean))
                                {
                                    addColToSysGridview(p_dtColumns.Columns[i].ColumnName, Coltext, ColumnType.CheckBox, image,!Hidden);
                                }
                                else if (p_dtColumns.Columns[i].DataType == typeof(byte[]))
                                {
                                   addColToSysGridview(p_dtColumns.Columns[i].ColumnName, Coltext, ColumnType.Image, image, !Hidden);
                                }
                                else if (p_dtColumns.Columns[i].DataType == System.Type.GetType("System.DateTime"))
                                {
                                    addColToSysGridview(p_dtColumns.Columns[i].ColumnName, Coltext, ColumnType.DateTime, image, !Hidden);
                                }
                                else if (p_dtColumns.Columns[i].DataType == System.Type.GetType("System.Double"))
                                {
                                    addColToSysGridview(p_dtColumns.Columns[i].ColumnName, Coltext, ColumnType.Double, image, !Hidden);
                                }
                                else if (p_dtColumns.Columns[i].DataType == typeof(System.Drawing.Bitmap))
                                {
                                    addColToSysGridview(p_dtColumns.Columns[i].ColumnName, Coltext, ColumnType.Image, image, !Hidden);
                                }
                                else
                                {
                                   addColToSysGridview(p_dtColumns.Columns[i].ColumnName, Coltext, ColumnType.String, image, !Hidden);
                                }
                                // Records the schema position i under the column name. When every
                                // column is added in order, this equals the grid column index that
                                // AddRowObject writes to.
                                m_ColumnNameAndColIndex.Add(p_dtColumns.Columns[i].ColumnName, i);
                            }
                            catch (Exception ex)
                            {
                                // A failure on one column is logged, and the loop continues with
                                // the next column.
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

        #endregion

        #region SetHeaderColumnImage

        /// <summary>
        /// To set header column image on basis of column name
        /// </summary>
        internal void SetHeaderColumnImage()
        {
            try
            {
                if (sysDataGridView2.PrimaryGrid != null && sysDataGridView2.PrimaryGrid.Columns != null && sysDataGridView2.PrimaryGrid.Columns.Count > 0)
                {
                    // Expects the layout built by AddColumns, with an "Icon" column at position 1
                    // and an "Image" column at position 2. Each matching header gets its text
                    // cleared and an icon set, so a second call finds no match and changes nothing
                    // more.
                    GridColumn colHeader = sysDataGridView2.PrimaryGrid.Columns[1];

                    if (colHeader.HeaderText == "Icon")
                    {
                        colHeader.HeaderText = "";
                        colHeader.HeaderStyles.Default.Image = GalneVan.Widgets.BriroNex.Properties.Resources.page;
                        colHeader.HeaderStyles.Default.ImageAlignment =DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleRight;
                    }

                    colHeader = sysDataGridView2.PrimaryGrid.Columns[2];
                    if (colHeader.HeaderText == "Image")
                    {
                        colHeader.HeaderText = "";
                        colHeader.HeaderStyles.Default.Image = GalneVan.Widgets.BriroNex.Properties.Resources.Attachment;
                        colHeader.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                    }
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "SetHeaderColumnImage", ex);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted DataTable.Select filter
        /// literal. For example, a'b becomes a''b and the filter reads [Mail Id] = 'a''b'.
        /// </summary>
        private static string EscapeFilterValue(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Creates one GridColumn configured for the given kind and appends it to the primary grid,
        /// so columns appear in call order. The Hidden parameter is assigned straight to Visible,
        /// so true shows the column. A header image, when one is given, replaces the header text.
        /// </summary>
        private void addColToSysGridview(String p_ColName, String p_ColText, ColumnType p_ColType, Image ColumnImage, Boolean Hidden)
        {
            GridColumn objColumn = null;
            try
            {

          
            switch (p_ColType)
            {
                case ColumnType.String:
                    {
                        objColumn = new GridColumn();
                        objColumn.DataType = typeof(String);
                        objColumn.Name = p_ColName;
                        objColumn.Visible = Hidden;
                        objColumn.HeaderStyles.Default.Image = ColumnImage;
                        // String columns fill the remaining width, are read-only and are
                        // left-aligned.
                        objColumn.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
                        objColumn.ReadOnly = true;
                        objColumn.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        
                        if (ColumnImage != null)
                        {
                            objColumn.HeaderText = "";
                            objColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            objColumn.HeaderText = p_ColText;
                        } 
                        
                        sysDataGridView2.PrimaryGrid.Columns.Add(objColumn);
                        break;
                    }
                case ColumnType.CheckBox:
                    {
                        objColumn = new GridColumn();
                        objColumn.DataType = typeof(bool);
                        objColumn.FilterEditType = FilterEditType.CheckBoxList;
                        objColumn.Name = p_ColName;
                        
                        objColumn.HeaderStyles.Default.Image = ColumnImage;
                        
                        objColumn.ReadOnly = true;
                        objColumn.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.None;
                        
                        objColumn.Visible = Hidden;
                        // Checkbox columns have a fixed 22-pixel width and no sorting.
                        objColumn.Width = 22;
                        objColumn.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.MoveFollowingElements;
                        if (ColumnImage != null)                        {
                            objColumn.HeaderText = "";
                            objColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            // The "Select All" column gets a blank header so that
                            // SetHeaderCheckBoxImage's checked or unchecked image stands in for
                            // the text. It also gets checkbox-list filtering and no sort
                            // indicator.
                            if (p_ColText == "Select All")
                            {
                                objColumn.HeaderText = "";
                                objColumn.FilterEditType = FilterEditType.CheckBoxList;
                                objColumn.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
                                objColumn.SortDirection = DevComponents.DotNetBar.SuperGrid.SortDirection.None;
                                objColumn.SortIndicator = DevComponents.DotNetBar.SuperGrid.SortIndicator.None;
                                objColumn.SortCycle = DevComponents.DotNetBar.SuperGrid.SortCycle.NotSet;
                            }
                            else
                                objColumn.HeaderText = p_ColText;
                        }
                        
                        sysDataGridView2.PrimaryGrid.Columns.Add(objColumn);
                        break;
                    }
                case ColumnType.Image:
                    {
                        objColumn = new GridColumn();
                        // Image cells are drawn by MyGridImageEditControl. The two EditorParams
                        // entries match its constructor, giving no ImageList and zoom sizing.
                        objColumn.EditorType = typeof(MyGridImageEditControl);
                        objColumn.EditorParams = new Object[] { null, DevComponents.DotNetBar.SuperGrid.ImageSizeMode.Zoom };
                        objColumn.Name = p_ColName;
                        objColumn.Visible = Hidden;
                        objColumn.Width = 25;
                        objColumn.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.None;
                        objColumn.ReadOnly = true;
                        objColumn.HeaderStyles.Default.Image = ColumnImage;
                        objColumn.DataType = typeof(System.Drawing.Image);
                        if (ColumnImage != null)
                        {
                            objColumn.HeaderText = "";
                            objColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            objColumn.HeaderText = p_ColText;
                        }

                        objColumn.FilterEditType = FilterEditType.CheckBoxList;
                        objColumn.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
                        sysDataGridView2.PrimaryGrid.Columns.Add(objColumn);
                        objColumn.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.None;
                        break;
                    }
                case ColumnType.Bitmap:
                    {
                        // Uses the same fixed 25-pixel, non-resizable layout as Image columns, but
                        // with a byte[] data type and no custom editor.
                        objColumn = new GridColumn();
                        objColumn.Name = p_ColName;
                        objColumn.Visible = Hidden;
                        objColumn.Width = 25;
                        objColumn.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.None;
                        objColumn.ReadOnly = true;
                        objColumn.HeaderStyles.Default.Image = ColumnImage;
                        objColumn.DataType = typeof(System.Byte[]);
                        if (ColumnImage != null)
                        {
                            objColumn.HeaderText = "";
                            objColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            objColumn.HeaderText = p_ColText;
                        }
                        objColumn.FilterEditType = FilterEditType.CheckBoxList;
                        objColumn.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
                        sysDataGridView2.PrimaryGrid.Columns.Add(objColumn);
                        break;
                    }
                case ColumnType.DateTime:
                    {
                        // DateTime and Double columns both fill the width and stay read-only and
                        // left-aligned; they differ only in data type.
                        objColumn = new GridColumn();
                        objColumn.Name = p_ColName;
                        objColumn.HeaderText = p_ColText;
                        objColumn.Visible = Hidden;
                        objColumn.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
                        objColumn.HeaderStyles.Default.Image = ColumnImage;
                        objColumn.ReadOnly = true;
                        objColumn.DataType = typeof(System.DateTime);
                        objColumn.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        if (ColumnImage != null)
                        {
                            objColumn.HeaderText = "";
                            objColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            objColumn.HeaderText = p_ColText;
                        }
                        sysDataGridView2.PrimaryGrid.Columns.Add(objColumn);
                        break;
                    }
                case ColumnType.Double:
                    {
                        objColumn = new GridColumn();
                        objColumn.DataType = typeof(Double);
                        objColumn.Name = p_ColName;
                        objColumn.Visible = Hidden;
                        objColumn.HeaderStyles.Default.Image = ColumnImage;
                        objColumn.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
                        objColumn.ReadOnly = true;
                        objColumn.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        if (ColumnImage != null)
                        {
                            objColumn.HeaderText = "";
                            objColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                        }
                        else
                        {
                            objColumn.HeaderText = p_ColText;
                        }
                        sysDataGridView2.PrimaryGrid.Columns.Add(objColumn);
                        break;
                    }
            }
            }catch(Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "addColToTreeListView", ex);
            }
        }


        /// <summary>
        /// Looks up the integer value of keyData in the shortcut dictionary and runs the named
        /// command. Returns true for the up, down, check and checkall commands. Any other or
        /// unmapped key keeps the initial value, falls to the default case and returns false.
        /// </summary>
        internal bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The dictionary is re-read on each call, so changes to the shared dictionary take
            // effect on the next keystroke.
            m_objCommon.m_strShortcutKeys = ResourceFetcher.LocalManager.m_dictShortcutKeys;
            String m_strShortcutVal = string.Empty;

            if (m_objCommon.m_strShortcutKeys.ContainsKey((Int32)keyData))
            {
                m_objCommon.m_strShortcutKeys.TryGetValue((Int32)keyData, out m_strShortcutVal);
            }


            switch (m_strShortcutVal)
            {

                // The down and up commands share one body: it raises the event for the active
                // row's item. The row change itself is not made here.
                case "down":

                case "up":
                    {
                        try
                        {
                            GridRow row = null;

                            row = (GridRow)sysDataGridView2.PrimaryGrid.ActiveRow;
                            // The "Tag" cell must hold a GenericItemID; with any other value the
                            // cast throws and the exception is logged.
                            TORTEZA.SysMessagingItems.GenericItemID item = (TORTEZA.SysMessagingItems.GenericItemID)row["Tag"].Value;
                            eRaiseEvent(item);
                            ((Control)sysDataGridView2).Focus();

                        }
                        catch (Exception ex)
                        {
                            MainUserControl.LogError(CLASS_NAME, "ProcessCmdKey", ex);
                        }
                        break;
                    }
                case "check":
                    {
                        try
                        {
                            GridRow row = null;

                            row = (GridRow)sysDataGridView2.PrimaryGrid.ActiveRow;
                            // Toggles the "Select All" cell and the row's checked flag together,
                            // keeping them in agreement.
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
                            ((Control)sysDataGridView2).Focus();
                        }
                        catch (Exception ex)
                        {
                            MainUserControl.LogError(CLASS_NAME, "ProcessCmdKey", ex);
                        }
                        break;
                    }
                case "checkall":
                    {
                        // Always passes true, so this shortcut checks every row and never clears
                        // them; it does nothing while HeaderCheckDisable is set.
                        HeaderCheckBox_CheckedChanged(true);
                        break;
                    }
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Image editor for Image columns; its constructor takes the ImageList and sizing mode
        /// supplied as EditorParams.
        /// </summary>
        class MyGridImageEditControl : DevComponents.DotNetBar.SuperGrid.GridImageEditControl
        {
            public MyGridImageEditControl(ImageList imageList, DevComponents.DotNetBar.SuperGrid.ImageSizeMode sizeMode)
            {
                this.ImageList = imageList;
                this.ImageSizeMode = sizeMode;

            }
        }
        /// <summary>
        /// Returns null and logs the error when the bytes are not a readable image. The
        /// MemoryStream is not disposed, because images created by Image.FromStream need their
        /// stream to stay open for the image's lifetime.
        /// </summary>
        internal Image GetImageFromByteArray(byte[] imageBytes)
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
        #endregion

        /// <summary>
        /// Dispatches on the runtime type of the ID: JournalID, TaskID and NoteID each raise their
        /// own event, and any other type raises none. Any exception, including one from invoking an
        /// event with no subscribers, is discarded.
        /// </summary>
        private void eRaiseEvent(GenericItemID MailID)
        {
            try
            {
                if (MailID is JournalID)
                {
                    eGetJournalObject(MailID);
                }
                else if (MailID is TaskID)
                {
                    eGetTaskObject(MailID);
                }
                else if (MailID is NoteID)
                {
                    eGetNoteObject(MailID);
                }
               
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Column kinds understood by addColToSysGridview; each kind maps to one case of its
        /// switch.
        /// </summary>
        internal enum ColumnType
        {
            String,
            Image,
            CheckBox,
            DateTime,
            Double,
            Bitmap
        }

        /// <summary>
        /// Event handlers receive the item ID as an Object.
        /// </summary>
        public delegate void GetTaskObject(Object p_TaskObj);

        public delegate void GetJournalObject(Object p_JournalObj);

        public delegate void GetNoteObject(Object p_NotesObj);

        /// <summary>
        /// Has the same signature as SetHeaderCheckBoxImage, so it can be passed to Invoke for
        /// cross-thread calls.
        /// </summary>
        internal delegate void SetHeaderCheckBoxImageDelegate(bool HeaderCheckBoxVal);

    }
        #endregion
}

// Stand-in for DevComponents.DotNetBar.SuperGrid (commercial, not served): a virtual grid drawn by a WinForms
// DataGridView in virtual mode. Rows are loaded on demand (bound by column name from a DataTable DataSource,
// then LoadVirtualRow), with header text and images, row check boxes, image and text cells, row selection and
// the click, check, header-click and filter-header events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid.Style;

namespace DevComponents.DotNetBar.SuperGrid
{
    public enum ImageSizeMode { Normal, Squeeze, Zoom }
    public enum ImageVisibility { NotSet, Always, Never, Auto, False }
    public enum ColumnAutoSizeMode { NotSet, None, AllCells, ColumnHeader, Fill }
    public enum ColumnResizeMode { NotSet, Fixed, NoResize, None, MoveFollowingElements }
    public enum ColumnSortMode { Single, None, Multiple, Programmatic }
    public enum SortDirection { None, Ascending, Descending }
    public enum SortIndicator { Auto, None, Ascending, Descending }
    public enum SortCycle { NotSet, None, Default, AscDesc }
    public enum FilterEditType { Auto, Popup, CheckBox, CheckBoxList, None }
    public enum GridLines { None, Horizontal, Vertical, Both }
    public enum ActiveRowIndicatorStyle { Arrow, ArrowButton, Centered, Highlight }
    public enum SelectionGranularity { Row, Cell }
    public enum TabSelection { Cell, Row }

    public class GridImageEditControl
    {
        public ImageList ImageList { get; set; }
        public ImageSizeMode ImageSizeMode { get; set; }
    }

    public class GridColumn
    {
        internal GridPanel m_Panel;
        internal DataGridViewColumn m_View;
        private string m_HeaderText = "";
        private bool m_Visible = true;
        private int m_Width = 100;

        public string Name { get; set; }
        public Type DataType { get; set; }
        public bool ReadOnly { get; set; }
        public ColumnAutoSizeMode AutoSizeMode { get; set; }
        public ColumnResizeMode ResizeMode { get; set; }
        public ColumnSortMode ColumnSortMode { get; set; }
        public SortDirection SortDirection { get; set; }
        public SortIndicator SortIndicator { get; set; }
        public SortCycle SortCycle { get; set; }
        public FilterEditType FilterEditType { get; set; }
        public Tbool EnableFiltering { get; set; }
        public Tbool ShowPanelFilterExpr { get; set; }
        public object FilterValue { get; set; }
        public object FilterDisplayValue { get; set; }
        public string FilterExpr { get; set; }
        public Type EditorType { get; set; }
        public object[] EditorParams { get; set; }
        public object Tag { get; set; }
        public int ColumnIndex { get; internal set; } = -1;
        public VisualStyles HeaderStyles { get; } = new VisualStyles();
        public VisualStyles CellStyles { get; } = new VisualStyles();

        public string HeaderText
        {
            get { return m_HeaderText; }
            set { m_HeaderText = value; if (m_View != null) m_View.HeaderText = value; }
        }

        public bool Visible
        {
            get { return m_Visible; }
            set { m_Visible = value; if (m_View != null) m_View.Visible = value; }
        }

        public int Width
        {
            get { return m_Width; }
            set { m_Width = value; if (m_View != null) m_View.Width = value; }
        }

        internal bool IsImage { get { return DataType != null && (typeof(Image).IsAssignableFrom(DataType) || DataType == typeof(byte[])); } }
        internal bool IsCheck { get { return DataType == typeof(bool); } }
    }

    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly GridPanel m_Panel;
        private readonly List<GridColumn> m_List = new List<GridColumn>();
        internal GridColumnCollection(GridPanel p_Panel) { m_Panel = p_Panel; }

        public int Count { get { return m_List.Count; } }
        public GridColumn this[int p_Index] { get { return m_List[p_Index]; } }
        public GridColumn this[string p_Name] { get { return m_List.Find(c => c.Name == p_Name); } }
        public bool Contains(string p_Name) { return this[p_Name] != null; }

        public void Add(GridColumn p_Column)
        {
            if (p_Column.Name != null && Contains(p_Column.Name))
                throw new ArgumentException("A column named " + p_Column.Name + " exists already.");
            p_Column.ColumnIndex = m_List.Count;
            m_List.Add(p_Column);
            m_Panel.AddView(p_Column);
        }

        public IEnumerator<GridColumn> GetEnumerator() { return m_List.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_List.GetEnumerator(); }
    }

    public class GridCell
    {
        internal GridCell(GridRow p_Row, int p_Column) { GridRow = p_Row; ColumnIndex = p_Column; }
        public object Value { get; set; }
        public GridRow GridRow { get; }
        public int ColumnIndex { get; }
        public int RowIndex { get { return GridRow.Index; } }
    }

    public class GridCellCollection
    {
        private readonly GridRow m_Row;
        private readonly List<GridCell> m_List = new List<GridCell>();
        internal GridCellCollection(GridRow p_Row) { m_Row = p_Row; }

        public GridCell this[int p_Index]
        {
            get
            {
                if (p_Index < 0 || p_Index >= m_Row.m_Panel.Columns.Count)
                    throw new ArgumentOutOfRangeException(nameof(p_Index));
                while (m_List.Count <= p_Index)
                    m_List.Add(new GridCell(m_Row, m_List.Count));
                return m_List[p_Index];
            }
        }

        public GridCell this[string p_ColumnName] { get { return m_Row[p_ColumnName]; } }
    }

    public class GridRow
    {
        internal readonly GridPanel m_Panel;
        private bool m_Checked;

        internal GridRow(GridPanel p_Panel, int p_Index) { m_Panel = p_Panel; Index = p_Index; Cells = new GridCellCollection(this); }

        public int Index { get; }
        public GridCellCollection Cells { get; }

        public GridCell this[string p_ColumnName]
        {
            get { GridColumn l_Col = m_Panel.Columns[p_ColumnName]; return l_Col == null ? null : Cells[l_Col.ColumnIndex]; }
        }

        public bool Checked
        {
            get { return m_Checked; }
            set
            {
                if (m_Checked == value) return;
                m_Checked = value;
                m_Panel.InvalidateRow(Index);
                m_Panel.m_Grid.RaiseAfterCheck(new GridAfterCheckEventArgs(m_Panel, this));
            }
        }

        public bool IsSelected
        {
            get { return m_Panel.IsRowSelected(Index); }
            set { m_Panel.SelectRow(Index, value); }
        }
    }

    /// <summary>The rows the grid holds: in virtual mode, the virtual rows.</summary>
    public class GridItemsCollection
    {
        private readonly GridPanel m_Panel;
        internal GridItemsCollection(GridPanel p_Panel) { m_Panel = p_Panel; }
        public int Count { get { return m_Panel.VirtualRowCount; } }
        public void Clear() { m_Panel.VirtualRows.Clear(); }
    }

    public class GridVirtualRowCollection
    {
        internal readonly Dictionary<int, GridRow> m_Loaded = new Dictionary<int, GridRow>();
        public void Clear() { m_Loaded.Clear(); }
    }

    public class GridFilter { public bool Visible { get; set; } }

    public class GridColumnHeader
    {
        public ImageVisibility FilterImageVisibility { get; set; } = ImageVisibility.Auto;
        public Image FilterImage { get; set; }
    }

    public class FilterPanel
    {
        internal FilterPanel(GridColumn p_Column) { GridColumn = p_Column; }
        public GridColumn GridColumn { get; }
    }

    public class GridPanel
    {
        internal readonly SuperGridControl m_Grid;
        private int m_VirtualRowCount;
        private object m_DataSource;
        private bool m_CheckBoxes;

        internal GridPanel(SuperGridControl p_Grid)
        {
            m_Grid = p_Grid;
            Columns = new GridColumnCollection(this);
            Rows = new GridItemsCollection(this);
        }

        public GridColumnCollection Columns { get; }
        public GridItemsCollection Rows { get; }
        public GridVirtualRowCollection VirtualRows { get; } = new GridVirtualRowCollection();
        public List<GridColumn> SortColumns { get; } = new List<GridColumn>();
        public GridFilter Filter { get; } = new GridFilter();
        public GridColumnHeader ColumnHeader { get; } = new GridColumnHeader();
        public DefaultVisualStyles DefaultVisualStyles { get; } = new DefaultVisualStyles();
        public bool VirtualMode { get; set; }
        public bool EnableColumnFiltering { get; set; }
        public bool EnableFiltering { get; set; }
        public bool EnableRowFiltering { get; set; }
        public GridLines GridLines { get; set; }
        public ActiveRowIndicatorStyle ActiveRowIndicatorStyle { get; set; }
        public SelectionGranularity SelectionGranularity { get; set; }
        public bool ShowRowGridIndex { get; set; }
        public bool AllowEdit { get; set; }
        public bool ShowRowHeaders { get { return m_Grid.m_View.RowHeadersVisible; } set { m_Grid.m_View.RowHeadersVisible = value; } }
        public bool MultiSelect { get { return m_Grid.m_View.MultiSelect; } set { m_Grid.m_View.MultiSelect = value; } }

        /// <summary>Shows a check box in front of each row, bound to GridRow.Checked.</summary>
        public bool CheckBoxes
        {
            get { return m_CheckBoxes; }
            set
            {
                if (m_CheckBoxes == value) return;
                m_CheckBoxes = value;
                if (value)
                    m_Grid.m_View.Columns.Insert(0, new DataGridViewCheckBoxColumn { Width = 22, HeaderText = "", SortMode = DataGridViewColumnSortMode.NotSortable });
                else
                    m_Grid.m_View.Columns.RemoveAt(0);
            }
        }

        internal int Offset { get { return m_CheckBoxes ? 1 : 0; } }

        public object DataSource
        {
            get { return m_DataSource; }
            set { m_DataSource = value; VirtualRows.Clear(); m_Grid.m_View.Invalidate(); }
        }

        public int VirtualRowCount
        {
            get { return m_VirtualRowCount; }
            set
            {
                m_VirtualRowCount = value;
                VirtualRows.Clear();
                m_Grid.m_View.RowCount = value;
                m_Grid.m_View.Invalidate();
            }
        }

        public GridRow ActiveRow
        {
            get
            {
                DataGridViewCell l_Cell = m_Grid.m_View.CurrentCell;
                return l_Cell == null || l_Cell.RowIndex < 0 ? null : GetRowFromIndex(l_Cell.RowIndex);
            }
        }

        public GridRow FirstSelectableRow { get { return m_VirtualRowCount > 0 ? GetRowFromIndex(0) : null; } }

        public GridRow[] GetSelectedRows()
        {
            List<GridRow> l_Rows = new List<GridRow>();
            foreach (DataGridViewRow l_Row in m_Grid.m_View.SelectedRows)
                l_Rows.Add(GetRowFromIndex(l_Row.Index));
            return l_Rows.ToArray();
        }

        /// <summary>
        /// Gives the row at the index, loading it first: its cells are bound by column name from a DataTable
        /// DataSource, then LoadVirtualRow lets the owner fill or change them.
        /// </summary>
        public GridRow GetRowFromIndex(int p_Index)
        {
            if (p_Index < 0 || p_Index >= m_VirtualRowCount)
                return null;
            GridRow l_Row;
            if (VirtualRows.m_Loaded.TryGetValue(p_Index, out l_Row))
                return l_Row;
            l_Row = new GridRow(this, p_Index);
            VirtualRows.m_Loaded[p_Index] = l_Row;
            DataTable l_Table = m_DataSource as DataTable;
            if (l_Table != null && p_Index < l_Table.Rows.Count)
            {
                foreach (GridColumn l_Col in Columns)
                {
                    if (l_Col.Name != null && l_Table.Columns.Contains(l_Col.Name))
                    {
                        object l_Value = l_Table.Rows[p_Index][l_Col.Name];
                        l_Row.Cells[l_Col.ColumnIndex].Value = l_Value == DBNull.Value ? null : l_Value;
                    }
                }
            }
            m_Grid.RaiseLoadVirtualRow(new GridVirtualRowEventArgs(this, l_Row));
            return l_Row;
        }

        public void BeginDataUpdate() { m_Grid.m_View.SuspendLayout(); }
        public void EndDataUpdate() { m_Grid.m_View.ResumeLayout(); m_Grid.m_View.Invalidate(); }

        /// <summary>Drops the rows; the columns stay.</summary>
        public void ClearAll()
        {
            VirtualRowCount = 0;
            SortColumns.Clear();
        }

        internal void AddView(GridColumn p_Column)
        {
            DataGridViewColumn l_View;
            if (p_Column.IsCheck)
                l_View = new DataGridViewCheckBoxColumn();
            else if (p_Column.IsImage)
            {
                l_View = new DataGridViewImageColumn { ImageLayout = DataGridViewImageCellLayout.Zoom };
            }
            else
                l_View = new DataGridViewTextBoxColumn();
            l_View.Name = p_Column.Name;
            l_View.HeaderText = p_Column.HeaderText;
            l_View.Visible = p_Column.Visible;
            l_View.Width = p_Column.Width;
            l_View.ReadOnly = true;
            l_View.SortMode = DataGridViewColumnSortMode.NotSortable;
            p_Column.m_Panel = this;
            p_Column.m_View = l_View;
            m_Grid.m_View.Columns.Add(l_View);
        }

        internal GridColumn ColumnOfView(int p_ViewIndex)
        {
            int l_Index = p_ViewIndex - Offset;
            return l_Index >= 0 && l_Index < Columns.Count ? Columns[l_Index] : null;
        }

        internal bool IsRowSelected(int p_Index) { return p_Index < m_Grid.m_View.RowCount && m_Grid.m_View.Rows[p_Index].Selected; }

        internal void SelectRow(int p_Index, bool p_Selected)
        {
            if (p_Index >= m_Grid.m_View.RowCount) return;
            if (p_Selected)
            {
                foreach (DataGridViewColumn l_Column in m_Grid.m_View.Columns)
                {
                    if (!l_Column.Visible) continue;
                    m_Grid.m_View.CurrentCell = m_Grid.m_View[l_Column.Index, p_Index];
                    break;
                }
            }
            m_Grid.m_View.Rows[p_Index].Selected = p_Selected;
        }

        internal void InvalidateRow(int p_Index)
        {
            if (p_Index < m_Grid.m_View.RowCount)
                m_Grid.m_View.InvalidateRow(p_Index);
        }
    }

    public class GridEventArgs : EventArgs
    {
        public GridEventArgs(GridPanel p_Panel) { GridPanel = p_Panel; }
        public GridPanel GridPanel { get; }
    }

    public class GridVirtualRowEventArgs : GridEventArgs
    {
        public GridVirtualRowEventArgs(GridPanel p_Panel, GridRow p_Row) : base(p_Panel) { GridRow = p_Row; }
        public GridRow GridRow { get; }
    }

    public class GridCellClickEventArgs : GridEventArgs
    {
        public GridCellClickEventArgs(GridPanel p_Panel, GridCell p_Cell, MouseEventArgs p_Mouse) : base(p_Panel) { GridCell = p_Cell; MouseEventArgs = p_Mouse; }
        public GridCell GridCell { get; }
        public MouseEventArgs MouseEventArgs { get; }
    }

    public class GridAfterCheckEventArgs : GridEventArgs
    {
        public GridAfterCheckEventArgs(GridPanel p_Panel, object p_Item) : base(p_Panel) { Item = p_Item; }
        public object Item { get; }
    }

    public class GridBeforeCheckEventArgs : GridAfterCheckEventArgs
    {
        public GridBeforeCheckEventArgs(GridPanel p_Panel, object p_Item) : base(p_Panel, p_Item) { }
    }

    public class GridColumnHeaderClickEventArgs : GridEventArgs
    {
        public GridColumnHeaderClickEventArgs(GridPanel p_Panel, GridColumn p_Column, MouseEventArgs p_Mouse) : base(p_Panel) { GridColumn = p_Column; MouseEventArgs = p_Mouse; }
        public GridColumn GridColumn { get; }
        public MouseEventArgs MouseEventArgs { get; }
    }

    public class GridFilterEventArgs : GridEventArgs
    {
        public GridFilterEventArgs(GridPanel p_Panel, GridColumn p_Column) : base(p_Panel) { FilterPanel = new FilterPanel(p_Column); }
        public FilterPanel FilterPanel { get; }
    }

    public class GridFilterBeginEditEventArgs : GridFilterEventArgs { public GridFilterBeginEditEventArgs(GridPanel p, GridColumn c) : base(p, c) { } }
    public class GridFilterEndEditEventArgs : GridFilterEventArgs { public GridFilterEndEditEventArgs(GridPanel p, GridColumn c) : base(p, c) { } }
    public class GridFilterHeaderClickEventArgs : GridFilterEventArgs { public GridFilterHeaderClickEventArgs(GridPanel p, GridColumn c) : base(p, c) { } }
    public class GridFilterItemsLoadedEventArgs : GridFilterEventArgs { public GridFilterItemsLoadedEventArgs(GridPanel p, GridColumn c) : base(p, c) { } }
    public class GridFilterColumnErrorEventArgs : GridFilterEventArgs { public GridFilterColumnErrorEventArgs(GridPanel p, GridColumn c) : base(p, c) { } }
    public class GridFilterLoadItemsEventArgs : GridFilterEventArgs { public GridFilterLoadItemsEventArgs(GridPanel p, GridColumn c) : base(p, c) { } }
    public class GridFilterRowErrorEventArgs : GridFilterEventArgs { public GridFilterRowErrorEventArgs(GridPanel p, GridColumn c) : base(p, c) { } }

    public class SuperGridControl : Control
    {
        private const int FILTER_GLYPH_WIDTH = 16;
        private static readonly Image s_NoImage = new Bitmap(1, 1);
        internal readonly DataGridView m_View;

        public SuperGridControl()
        {
            m_View = new DataGridView
            {
                Dock = DockStyle.Fill,
                VirtualMode = true,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                BackgroundColor = Color.White
            };
            PrimaryGrid = new GridPanel(this);
            m_View.CellValueNeeded += View_CellValueNeeded;
            m_View.CellMouseClick += View_CellMouseClick;
            m_View.ColumnHeaderMouseClick += View_ColumnHeaderMouseClick;
            m_View.CellPainting += View_CellPainting;
            m_View.KeyDown += (s, e) => OnKeyDown(e);
            m_View.KeyUp += (s, e) => OnKeyUp(e);
            m_View.DoubleClick += (s, e) => OnDoubleClick(e);
            Controls.Add(m_View);
        }

        public GridPanel PrimaryGrid { get; }
        public string LicenseKey { get; set; }
        public TabSelection TabSelection { get; set; }
        public FilterPanel ActiveFilterPanel { get; private set; }

        public event EventHandler<GridCellClickEventArgs> CellClick;
        public event EventHandler<GridAfterCheckEventArgs> AfterCheck;
        public event EventHandler<GridColumnHeaderClickEventArgs> ColumnHeaderClick;
        public event EventHandler<GridVirtualRowEventArgs> LoadVirtualRow;
        public event EventHandler<GridFilterBeginEditEventArgs> FilterBeginEdit;
        public event EventHandler<GridFilterEndEditEventArgs> FilterEndEdit;
        public event EventHandler<GridFilterHeaderClickEventArgs> FilterHeaderClick;
        public event EventHandler<GridFilterItemsLoadedEventArgs> FilterItemsLoaded;
        public event EventHandler<GridFilterColumnErrorEventArgs> FilterColumnError;
        public event EventHandler<GridFilterLoadItemsEventArgs> FilterLoadItems;

        public void BeginUpdate() { m_View.SuspendLayout(); }
        public void EndUpdate() { m_View.ResumeLayout(); m_View.Invalidate(); }
        /// <summary>
        /// The name is ignored and PrimaryGrid is always returned, unlike SuperGrid, which looks
        /// the panel up by name.
        /// </summary>
        public GridPanel FindGridPanel(string p_Name) { return PrimaryGrid; }

        internal void RaiseAfterCheck(GridAfterCheckEventArgs e) { AfterCheck?.Invoke(this, e); }
        internal void RaiseLoadVirtualRow(GridVirtualRowEventArgs e) { LoadVirtualRow?.Invoke(this, e); }

        private bool HasFilterGlyph(GridColumn p_Column)
        {
            return p_Column != null && PrimaryGrid.EnableFiltering && p_Column.EnableFiltering != Tbool.False
                && PrimaryGrid.ColumnHeader.FilterImageVisibility != ImageVisibility.Never;
        }

        private void View_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            GridRow l_Row = PrimaryGrid.GetRowFromIndex(e.RowIndex);
            if (l_Row == null) return;
            GridColumn l_Col = PrimaryGrid.ColumnOfView(e.ColumnIndex);
            if (l_Col == null)
            {
                e.Value = l_Row.Checked;
                return;
            }
            object l_Value = l_Row.Cells[l_Col.ColumnIndex].Value;
            if (l_Col.IsCheck)
                e.Value = l_Value is bool && (bool)l_Value;
            else if (l_Col.IsImage)
                e.Value = l_Value as Image ?? s_NoImage;
            else
                e.Value = l_Value == null ? "" : l_Value.ToString();
        }

        /// <summary>A click selects and activates the row; on the row check box it toggles GridRow.Checked (AfterCheck follows any change of it).</summary>
        private void View_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
            GridRow l_Row = PrimaryGrid.GetRowFromIndex(e.RowIndex);
            if (l_Row == null) return;
            if (!(e.Button == MouseButtons.Right && l_Row.IsSelected))
                l_Row.IsSelected = true;
            GridColumn l_Col = PrimaryGrid.ColumnOfView(e.ColumnIndex);
            MouseEventArgs l_Mouse = new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
            if (l_Col == null)
            {
                if (e.Button == MouseButtons.Left)
                    l_Row.Checked = !l_Row.Checked;
                return;
            }
            CellClick?.Invoke(this, new GridCellClickEventArgs(PrimaryGrid, l_Row.Cells[l_Col.ColumnIndex], l_Mouse));
        }

        /// <summary>A left click on a header's filter glyph raises FilterHeaderClick; any other header click ColumnHeaderClick.</summary>
        private void View_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            GridColumn l_Col = PrimaryGrid.ColumnOfView(e.ColumnIndex);
            if (l_Col == null) return;
            if (e.Button == MouseButtons.Left && HasFilterGlyph(l_Col) && e.X >= l_Col.m_View.Width - FILTER_GLYPH_WIDTH)
            {
                GridFilterHeaderClickEventArgs l_Args = new GridFilterHeaderClickEventArgs(PrimaryGrid, l_Col);
                ActiveFilterPanel = l_Args.FilterPanel;
                FilterHeaderClick?.Invoke(this, l_Args);
                ActiveFilterPanel = null;
                return;
            }
            ColumnHeaderClick?.Invoke(this, new GridColumnHeaderClickEventArgs(PrimaryGrid, l_Col, new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta)));
        }

        private void View_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex != -1) return;
            GridColumn l_Col = PrimaryGrid.ColumnOfView(e.ColumnIndex);
            if (l_Col == null) return;
            e.Paint(e.CellBounds, DataGridViewPaintParts.All);
            Image l_Img = l_Col.HeaderStyles.Default.Image;
            if (l_Img != null)
            {
                int l_Size = Math.Min(l_Img.Height, e.CellBounds.Height - 4);
                int l_X = l_Col.HeaderStyles.Default.ImageAlignment == Alignment.MiddleLeft ? e.CellBounds.X + 2
                    : e.CellBounds.X + (e.CellBounds.Width - l_Size) / 2;
                e.Graphics.DrawImage(l_Img, l_X, e.CellBounds.Y + (e.CellBounds.Height - l_Size) / 2, l_Size, l_Size);
            }
            if (HasFilterGlyph(l_Col) && PrimaryGrid.ColumnHeader.FilterImageVisibility == ImageVisibility.Always)
            {
                Rectangle l_Glyph = new Rectangle(e.CellBounds.Right - FILTER_GLYPH_WIDTH + 3, e.CellBounds.Y + e.CellBounds.Height / 2 - 3, 9, 6);
                Image l_Filter = PrimaryGrid.ColumnHeader.FilterImage;
                if (l_Filter != null)
                    e.Graphics.DrawImage(l_Filter, l_Glyph);
                else
                    e.Graphics.FillPolygon(Brushes.Gray, new[] { new Point(l_Glyph.Left, l_Glyph.Top), new Point(l_Glyph.Right, l_Glyph.Top), new Point(l_Glyph.Left + 4, l_Glyph.Bottom) });
            }
            e.Handled = true;
        }
    }
}

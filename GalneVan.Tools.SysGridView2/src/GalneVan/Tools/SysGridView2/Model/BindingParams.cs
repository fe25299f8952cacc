using System.Collections.Generic;
using System.Data;
using GalneVan.Tools.SysGridView2.Enumerators;

namespace GalneVan.Tools.SysGridView2.Model
{
    /// <summary>What the grid is bound to in DATABASE mode, handed to the host's page and count events.</summary>
    public class SuperGridBindingParams
    {
        public FilterParams m_objFilterParams;
        public object m_obj_Source;
    }

    public class FilterParams
    {
        public List<Filter> FilterList = new List<Filter>();
        public bool IsFilterApplied;
        public SortColumns Sort_Column = new SortColumns();
        public string TableName;
        public string Filter;
    }

    /// <summary>One condition of the select query: FieldName Operator Value, joined to the one before by Conjunction.</summary>
    public class Filter
    {
        public string FieldName;
        public Operator Operator;
        public object Value;
        public Conjunction Conjunction;
        public FilterType Filter_Type;
        public List<string> ListValue;
    }

    public class SortColumns
    {
        public string ColumnName;
        public SortOrder sortorder;
    }

    public class UpdateParam
    {
        public object m_obj_DT;
    }

    public class DateFilterParams
    {
        public string ColumnName;
        public string From_Date;
        public string To_Date;
    }

    public interface IDataPageRetriever
    {
        DataTable SupplyPageOfData(int lowerPageBoundary, int rowsPerPage, SuperGridBindingParams p_bindingParams);
    }

    /// <summary>
    /// Keeps two pages of rows of the bound source, so the grid asks the retriever again only when a row outside
    /// both pages is needed; the page farther from that row is replaced.
    /// </summary>
    public class Cache
    {
        private readonly IDataPageRetriever m_Retriever;
        private readonly int m_RowsPerPage;
        private readonly DataTable[] m_Pages = new DataTable[2];
        private readonly int[] m_PageStart = { -1, -1 };

        public Cache(IDataPageRetriever p_Retriever, int p_RowsPerPage, SuperGridBindingParams p_bindingParams)
        {
            m_Retriever = p_Retriever;
            m_RowsPerPage = p_RowsPerPage > 0 ? p_RowsPerPage : 50;
            LoadPage(0, 0, p_bindingParams);
            LoadPage(1, m_RowsPerPage, p_bindingParams);
        }

        /// <summary>The row at the index, or null when the source has no row there.</summary>
        public DataRow RetrieveRow(int rowIndex, SuperGridBindingParams p_bindingParams)
        {
            for (int l_Page = 0; l_Page < 2; l_Page++)
            {
                if (m_PageStart[l_Page] >= 0 && rowIndex >= m_PageStart[l_Page] && rowIndex < m_PageStart[l_Page] + m_RowsPerPage)
                    return RowOf(l_Page, rowIndex);
            }
            int l_Start = rowIndex / m_RowsPerPage * m_RowsPerPage;
            int l_Replace = System.Math.Abs(m_PageStart[0] - rowIndex) > System.Math.Abs(m_PageStart[1] - rowIndex) ? 0 : 1;
            LoadPage(l_Replace, l_Start, p_bindingParams);
            return RowOf(l_Replace, rowIndex);
        }

        private void LoadPage(int p_Page, int p_Start, SuperGridBindingParams p_bindingParams)
        {
            m_Pages[p_Page] = m_Retriever.SupplyPageOfData(p_Start, m_RowsPerPage, p_bindingParams);
            m_PageStart[p_Page] = p_Start;
        }

        private DataRow RowOf(int p_Page, int rowIndex)
        {
            DataTable l_Page = m_Pages[p_Page];
            int l_Offset = rowIndex - m_PageStart[p_Page];
            return l_Page != null && l_Offset < l_Page.Rows.Count ? l_Page.Rows[l_Offset] : null;
        }
    }
}

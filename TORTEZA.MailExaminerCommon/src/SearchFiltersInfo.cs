/*
 * Returns an empty DataTable for saved search filters, each tied to a source file by SrcFileID and
 * holding a name, the filter text and a deleted flag.
 */
using System;
using System.Data;

namespace TORTEZA.MailExaminerCommon
{
    class SearchFiltersInfo
    {
        public static DataTable getTableWithSearchFiltersCols()
        {
            // The columns added here are filter fields, despite the variable name, and the table's
            // name is left empty.
            DataTable SearchIndexWordTable = new DataTable();
            try
            {
                SearchIndexWordTable.Columns.Add("FilterID");
                SearchIndexWordTable.Columns.Add("SrcFileID");
                SearchIndexWordTable.Columns.Add("FilterName");
                SearchIndexWordTable.Columns.Add("Filter");
                SearchIndexWordTable.Columns.Add("FilterDeleted");
            }
            catch (Exception) { }
            return SearchIndexWordTable;
        }
    }
}

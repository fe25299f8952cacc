/*
 * Builds an empty DataTable that lists search result files for each case, with a file ID, its path
 * and a deleted flag, following the same column pattern as the search index file table.
 */
using System;
using System.Data;

namespace TORTEZA.MailExaminerCommon
{
    class SearchTableInfo
    {
        public static DataTable getTableWithSearchTableCols()
        {
            DataTable SearchTable = new DataTable();
            try
            {
                // Callers index rows by these column names, so renaming one here breaks any code
                // that reads that column by name.
                SearchTable.Columns.Add("CaseID");
                SearchTable.Columns.Add("SearchResultsFileID");
                SearchTable.Columns.Add("SearchResultsFilePath");
                SearchTable.Columns.Add("SearchResultsFileDeleted");
            }
            catch (Exception)
            { 
            }
            return SearchTable;
        }
    }
}

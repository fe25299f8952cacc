/*
 * Supplies an empty four-column DataTable that records search index files for each case, with a
 * file ID, the file path and a deleted flag.
 */
using System;
using System.Data;

namespace TORTEZA.MailExaminerCommon
{
    class SearchIndexArchiveInfo
    {
        public static DataTable getTableWithSearchIndexArchiveCols()
        {
            // The table has no name, so DataTable.WriteXml on it throws until TableName is set;
            // adding it to a DataSet gives it a default name.
            DataTable SearchIndexArchiveInfoTable = new DataTable();
            try
            {
                SearchIndexArchiveInfoTable.Columns.Add("CaseID");
                SearchIndexArchiveInfoTable.Columns.Add("SearchIndexFileID");
                SearchIndexArchiveInfoTable.Columns.Add("SearchIndexFilePath");
                SearchIndexArchiveInfoTable.Columns.Add("SearchIndexFileDeleted");
            }
            catch (Exception) {

            }
            return SearchIndexArchiveInfoTable;
        }
    }
}

/*
 * Produces an empty DataTable that tracks UI business store archives for each case, with a store
 * ID, the archive path and a deleted flag.
 */
using System;
using System.Data;

namespace TORTEZA.MailExaminerCommon
{
    class UIBusinessStoreInfo
    {
        public static DataTable getTableWithUIBusinessStoreCols()
        {
            DataTable UIBusinessStoredata = new DataTable();
            try
            {
                // The catch below discards any error, so a table is returned even if column setup
                // stops partway.
                UIBusinessStoredata.Columns.Add("CaseID");
                UIBusinessStoredata.Columns.Add("UIBusinessStoreID");
                UIBusinessStoredata.Columns.Add("UIBusinessStoreArchivePath");
                UIBusinessStoredata.Columns.Add("UIBusinessStoreArchiveDeleted"); 
            }
            catch (Exception e)
            { }
            return UIBusinessStoredata;
        }
    }
}

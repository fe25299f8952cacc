/*
 * Returns an empty four-column DataTable for evidence list entries, each tied to a case by CaseID
 * and holding an archive path and a deleted flag.
 */
using System;
using System.Data;

namespace TORTEZA.MailExaminerCommon
{
    class EvidenceListInfo
    {
        public static DataTable getTableWithEvidenceListCols()
        {
            // The table is built outside the try, so a table is returned whatever happens while
            // the columns are added.
            DataTable ListTable = new DataTable();
            try
            {
                ListTable.Columns.Add("CaseID");
                ListTable.Columns.Add("EvidenceID");
                ListTable.Columns.Add("EvidenceArchivePath");
                ListTable.Columns.Add("EvidenceListDeleted");
            }
            catch (Exception)
            {
            }
            return ListTable;
        }
    }
}

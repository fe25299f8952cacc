/*
 * Builds an empty DataTable for case records, with twelve columns covering the case's identity and
 * description, the investigator's contact details, creation and modification dates, status and the
 * path to the case database. Callers read and fill rows by these column names, so the strings must
 * match on both sides.
 */
using System;
using System.Data;

namespace TORTEZA.MailExaminerCommon
{
    class CaseTabInfo
    {

        public static DataTable getTableWithCaseCols()
        {

            // The table is created before the try block, so it is returned even if adding a column
            // throws partway.
            DataTable CaseInfoTable = new DataTable();
            try
            {
                // Columns.Add with only a name makes a string column, so the IDs and dates below
                // are stored as text.
                CaseInfoTable.Columns.Add("CaseID");
                CaseInfoTable.Columns.Add("CaseName");
                CaseInfoTable.Columns.Add("CaseDescription");
                CaseInfoTable.Columns.Add("CaseInvestigator");
                CaseInfoTable.Columns.Add("Agency");
                CaseInfoTable.Columns.Add("Phone");
                CaseInfoTable.Columns.Add("Fax");
                CaseInfoTable.Columns.Add("Email");
                CaseInfoTable.Columns.Add("CaseCreationDate");
                CaseInfoTable.Columns.Add("LastModifiedDate");
                CaseInfoTable.Columns.Add("CaseStatus");
                CaseInfoTable.Columns.Add("CaseDatabasePath");
            }
            catch (Exception e)
            {  
            }
            return CaseInfoTable;

        }
    }
}

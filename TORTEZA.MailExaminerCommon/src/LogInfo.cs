/*
 * Produces an empty DataTable for log entries that belong to a case, with a description and start
 * and completion times.
 */
using System;
using System.Data;

namespace TORTEZA.MailExaminerCommon
{
    class LogInfo
    {
        public static DataTable getTableWithLogCols() {
            // The columns are added by name only, so StartTime and CompleteDate are string
            // columns, not DateTime.
            DataTable LogInformation = new DataTable();
            try
            {
                LogInformation.Columns.Add("CaseID");
                LogInformation.Columns.Add("LogID");
                LogInformation.Columns.Add("LogDescription");
                LogInformation.Columns.Add("StartTime");
                LogInformation.Columns.Add("CompleteDate");
            }
            catch (Exception e) { }
            return LogInformation;
        }
    }
}

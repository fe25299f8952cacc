/*
 * Returns an empty DataTable named "Temp" with just MD5ID and MD5Text, the same two key columns
 * used by the MD5 table.
 */
using System;
using System.Data;

namespace TORTEZA.MailExaminerCommon
{
    class TempTableInfo
    {
        public static DataTable getTableWithSourceFilesCols()
        {

            DataTable SourceFile = new DataTable("Temp");
            try
            {
                SourceFile.Columns.Add("MD5ID");
                SourceFile.Columns.Add("MD5Text");  
            }
            catch (Exception e)
            {

            }
            return SourceFile;

        }
    }
}

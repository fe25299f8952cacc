/*
 * Defines the DataTable layout for MD5 records, linking each hash text to a mail, reader, file and
 * folder path and case, along with child, parent and privilege markers. The method is private, so
 * only code inside this class can call it.
 */
using System;
using System.Data;

namespace TORTEZA.MailExaminerCommon
{
    class MD5TableInfo
    { 
        private static DataTable getTableWithSourceFilesCols()
        {

            // The table is named "MD5", and that name is used when the table is added to a DataSet
            // or written out as XML.
            DataTable SourceFile = new DataTable("MD5");
            try
            {
                SourceFile.Columns.Add("MD5ID");
                SourceFile.Columns.Add("MailID");
                SourceFile.Columns.Add("ReaderID");
                SourceFile.Columns.Add("FilePath");
                SourceFile.Columns.Add("FolderPath");
                SourceFile.Columns.Add("CaseID");
                SourceFile.Columns.Add("MD5Text");
                SourceFile.Columns.Add("Child");
                SourceFile.Columns.Add("Parent");
                SourceFile.Columns.Add("IsPrivilege");
            }
            catch (Exception e)
            {

            }
            return SourceFile;

        }
    }
}

/*
 * Describes source files added to a case. FileScanStatus lists the states a scan can be in. The
 * method returns an empty DataTable named "SourceFiles" whose columns hold each file's case, ID,
 * name, reader, in-use flag, scan type, scan status and percent complete.
 */
using System;
using System.Data;
using System.ComponentModel;

namespace TORTEZA.MailExaminerCommon
{
    class SourceFilesInfo
    {
       /// <summary>
       /// Each member's Description text equals its name, so reading the attribute and calling
       /// ToString give the same word. The underlying values run from 0 for Completed to 4 for
       /// Failed, in declaration order.
       /// </summary>
       public enum FileScanStatus
        {
             [Description("Completed")]
            Completed,
             [Description("Scanning")]
            Scanning,
            [Description("Pending")]
            Pending,
             [Description("Deleted")]
            Deleted,
            [Description("Failed")]
            Failed
        }


       public static DataTable getTableWithSourceFilesCols()
        {         

            DataTable SourceFile = new DataTable("SourceFiles");
            try
            {
                SourceFile.Columns.Add("CaseID");
                SourceFile.Columns.Add("SrcFileID");
                SourceFile.Columns.Add("SrcFileName");
                SourceFile.Columns.Add("ReaderName");
                SourceFile.Columns.Add("SrcIsInUse");
                SourceFile.Columns.Add("ScanType");
                // ScanStatus is a string column, so a FileScanStatus stored here is held as text
                // and must be parsed back into the enum.
                SourceFile.Columns.Add("ScanStatus");
                SourceFile.Columns.Add("PercentCompleted");
            }
            catch (Exception e)
            { 

            }
            return SourceFile;

        }
    }
}

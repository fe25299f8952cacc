/*
 * Builds an empty DataTable for reader archive records, keyed by ReaderID and SrcFileID, holding
 * an XML string, the archive file path and a deleted flag.
 */
using System;
using System.Data;

namespace TORTEZA.MailExaminerCommon
{
    class ReaderArchiveInfo
    {
        public static DataTable getTableWithReaderArchiveCols()
        {
            DataTable ReaderArchive = new DataTable();
            try
            {               
                // All five columns are string-typed, so the deleted flag is stored as text, not as
                // a bool.
                ReaderArchive.Columns.Add("ReaderID");
                ReaderArchive.Columns.Add("SrcFileID");
                ReaderArchive.Columns.Add("XmlString");
                ReaderArchive.Columns.Add("ReaderArchiveFile");
                ReaderArchive.Columns.Add("ReaderArchiveFileDeleted");

            }
            catch (Exception)
            {
            }
            return ReaderArchive;
        }
    }
}

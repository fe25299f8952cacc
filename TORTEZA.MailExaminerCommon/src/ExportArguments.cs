/*
 * Holds the options for one export run as public fields that callers set directly: output type and
 * destination, naming, the source reader and file, flags for merging, folder hierarchy and
 * duplicates, PDF page settings, and a temporary storage path.
 */
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.MailExaminerCommon
{
    public class ExportArguments
    {
        public string ExportType;
        public string ExportOption;
        public string Destination;
        public string Extension;
        public string ExportItem;
        public string NamingConvention;
        public string Subject;

        public string ReaderID;
        public string SourceFileName;

        public bool IsDemoVersion;

        public bool MergeExportedFiles;
        public bool CreatePrinoVexFolder;
        public bool MaintainFolderHierarchy; 
        public bool ExcludeDuplicates;
        public exportType exportItemType;

        public PDFSettings PdfPageDetails;

        public string TempStoragePath;
    }   
   
}

using TORTEZA.SysMessagingItems;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.Writer
{
    /// <summary>
    /// One item to export and where it goes.
    /// </summary>
    public class CreateParams
    {
        public GenericMessageItem objGenericMsgItem;
        public string DestinationFolderPath;
        public string DestinationFileNameWithoutExtension;
        /// <summary>
        /// Folder that takes the file when its full path is too long.
        /// </summary>
        public string ShortFolderPath;
        public string TempStorageFolderPath;
        public bool ShowAttachment;
        public PDFSettings pdfPageDetails;
    }

    public class CreateParamsForPrinter : CreateParams
    {
        public int NumberOfCopies;
        public string PrinterName;
    }

    /// <summary>
    /// The outcome of one exported item, handed to OnExportSuccess and OnExportFailure.
    /// </summary>
    public class ItemInfo
    {
        public string Subject;
        public string EmlPath;
        public string SavedFilePath;
        public string OriginalFilePath;
        public string ReaderID;
        public string FolderPath;
        public string ErrorMsg;
        public string MD5;
        public string SHA1;
        public string ExportedEntryID;
        public bool FileNameChanged;
        public ItemType Type;
    }

    /// <summary>
    /// A file or folder that was written under another name than the one asked for.
    /// </summary>
    public class ExportFileInfo
    {
        public string OriginalFileName;
        public string ChangedFileName;
    }

    /// <summary>
    /// A part of a document handed to a mailbox writer.
    /// </summary>
    public class DocumentChunk
    {
    }
}

using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace TORTEZA.NSFWriter
{
    /// <summary>
    /// Base of the Lotus Notes writers: the events of IWriter and their raise methods. The writer
    /// itself adds folders and items.
    /// </summary>
    public abstract class NSFWriter : IWriter
    {
        public event ExportDriveFull OnExportDriveFull;
        public event ExportFailure OnExportFailure;
        public event ExportSuccess OnExportSuccess;
        public event ExportFileNameChanged onExportFileNameChanged;

        public bool DiskFullContinue { get; set; }

        public abstract bool AddFolder(Folder p_objFolder);
        public abstract bool AddItem(Folder p_objFolder, CreateParams p_objParams);
        public abstract bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams);
        public abstract bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems);
        public abstract Guid GetWriterID();
        public abstract void Release();

        public void RaiseOnExportDriveFull()
        {
            if (OnExportDriveFull != null) OnExportDriveFull();
        }

        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null) OnExportFailure(p_Info);
        }

        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null) OnExportSuccess(p_Info);
        }

        /// <summary>
        /// The Notes writers' name for RaiseOnFileNameChanged.
        /// </summary>
        public void RaiseOnLongPathToExport(ExportFileInfo p_objEptFileInfo)
        {
            if (onExportFileNameChanged != null) onExportFileNameChanged(p_objEptFileInfo);
        }

        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            RaiseOnLongPathToExport(p_objEptFileInfo);
        }
    }

    /// <summary>
    /// Creates the Lotus Notes writer: the Notes session is loaded first, as the writer needs it.
    /// </summary>
    public class NSFWriterFactory : IWriterFactory
    {
        public override IWriter CreateInstance(TORTEZA.Writer.SysWriterCommon.CreateWriterParams p_objCreateParam)
        {
            LN8_5Writer.loadDominoAssembly();
            return new LN8_5Writer(p_objCreateParam);
        }
    }

    public enum NSFErrorCode { SessionNull = 1, DatabaseNull = 2, VersionNull = 4, PathNull = 5 }

    /// <summary>
    /// Raised by the Notes writer when the session, database, version or path it needs is missing.
    /// </summary>
    public class NSFWriterException : Exception
    {
        public NSFWriterException(NSFErrorCode p_objErrorCode) : base(p_objErrorCode.ToString())
        {
        }
    }
}

using System;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Writer
{
    public delegate void ExportDriveFull();
    public delegate void ExportFailure(ItemInfo p_Info);
    public delegate void ExportSuccess(ItemInfo p_Info);
    public delegate void ExportFileNameChanged(ExportFileInfo p_objEptFileInfo);

    /// <summary>
    /// An export target. The caller adds each folder, then each of its items, and learns the
    /// outcome of every item through the events.
    /// </summary>
    public interface IWriter
    {
        event ExportDriveFull OnExportDriveFull;
        event ExportFailure OnExportFailure;
        event ExportSuccess OnExportSuccess;
        event ExportFileNameChanged onExportFileNameChanged;

        /// <summary>
        /// Whether writing goes on to a drive that was found full.
        /// </summary>
        bool DiskFullContinue { get; set; }

        bool AddFolder(Folder p_objFolder);
        bool AddItem(Folder p_objFolder, CreateParams p_objParams);
        bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams);
        bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems);
        Guid GetWriterID();
        void Release();
        void RaiseOnExportDriveFull();
        void RaiseOnExportFailure(ItemInfo p_Info);
        void RaiseOnExportSuccess(ItemInfo p_Info);
        void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo);
    }

    /// <summary>
    /// Each file writer assembly has one factory (the Office 365 mailbox writer has none and is built directly).
    /// </summary>
    public abstract class IWriterFactory
    {
        public abstract IWriter CreateInstance(SysWriterCommon.CreateWriterParams p_objCreateParam);
    }
}

using System.Data;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Writer.IMailboxWriter
{
    /// <summary>
    /// These delegates take no arguments, so handlers of the events below learn only that the event
    /// happened.
    /// </summary>
    public delegate void ExportCompleted();
    public delegate void UserAuthentication();
    public delegate void OnChunkAppend();
    public delegate void GetLastErrorCode();

    /// <summary>
    /// A writer into a live mailbox on a server, which can stop, save and resume its work.
    /// </summary>
    public interface ImailBoxWriter2 : IWriter
    {
        event ExportCompleted OnExportCompleted;
        event UserAuthentication eve_UserAuthentication;
        event OnChunkAppend eveChunkAppend;
        event GetLastErrorCode eveGetLastErrorCode;

        bool StopMailboxWriter();
        object GetSkippedMailList();
        bool Resume();
        bool Serialize(string SerializeobjPath);
        bool DeSerialize(string SerializeobjPath);
        void RaiseExportCompleted();
        void AppendChunk(Folder objFolder, DocumentChunk objDocumentChunk);
        /// <summary>
        /// DeSerialize and Deseriallize are separate members, so an implementer must provide both.
        /// </summary>
        bool Deseriallize(string p_DeserializePath);
        DataTable GetMigratedIDCollection(string p_dataFilePath);
    }
}

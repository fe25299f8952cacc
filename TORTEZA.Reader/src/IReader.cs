using System;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Reader
{
    public delegate void AttachmentFound(Attachment p_objAttachment);
    public delegate void FolderFound(Folder p_objFolder);
    /// <summary>
    /// Unlike the other delegates this one passes object, so handlers cast the mail to the type
    /// they expect.
    /// </summary>
    public delegate void MailFound(object p_objMail);
    public delegate void MailboxFound(Mailbox p_objMailbox);
    public delegate void UpdatePercentage(int p_iPercentage);
    public delegate void FolderItemsCompletion(ClsFolderCompletion p_objCompletion);

    /// <summary>
    /// A mail-store reader: Scan walks the source and reports mailboxes, folders and progress through the
    /// events; the Get* calls report the items they find through eGetMail and eGetAttachment.
    /// </summary>
    public interface IReader
    {
        event AttachmentFound eGetAttachment;
        event FolderFound eGetFolder;
        event MailFound eGetMail;
        event MailboxFound eGetMailbox;
        event UpdatePercentage eGetPercentage;
        event FolderItemsCompletion eFolderItemsCompletion;

        string m_strDestFolderPath { get; set; }
        Guid m_ReaderGuid { get; set; }

        /// <summary>
        /// Both this and m_ReaderGuid give a Guid; nothing in the interface ties them, so an
        /// implementation decides whether they agree.
        /// </summary>
        Guid GetReaderGuid();
        string GetReaderSubType();
        bool Scan(ScanParams p_objScanParams);
        uint GetAllMailBoxes();
        uint GetAllFolders(MailboxID p_objMailBoxId);
        uint GetFolderItems(FolderID p_objFolderId);
        uint GetMailList(MailID[] p_objMailIDs);
        Mail GetMail(MailID p_objMailID);
        Attachment GetAttachment(AttachmentID p_objAttachmentID);
        uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds);
        bool Serialize(string p_strSerialiseFilePath);
        bool DeSerialize(string p_strDeSerialiseFilePath);
        bool StopProcess();
        void Reset();
    }
}

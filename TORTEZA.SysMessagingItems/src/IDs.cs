using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class MailboxID
    {
        public string m_strReaderID { get; set; }
        public string m_strMailboxID { get; set; }

        public MailboxID(string p_strReaderID, string p_strMailboxID)
        {
            m_strReaderID = p_strReaderID;
            m_strMailboxID = p_strMailboxID;
        }
    }

    [Serializable]
    public class FolderID
    {
        public MailboxID m_objMailboxId { get; set; }
        public string m_strFolderID { get; set; }
        /// <summary>
        /// This is an int, not FolderType. No constructor sets it, so it starts at 0, which is
        /// FolderType.Mail.
        /// </summary>
        public int m_FolderType { get; set; }

        /// <summary>
        /// This leaves m_objMailboxId null; GetUniqueID copes with that.
        /// </summary>
        public FolderID() { }

        public FolderID(string p_strReaderID, string p_strMailboxID, string p_strFolderID)
        {
            m_objMailboxId = new MailboxID(p_strReaderID, p_strMailboxID);
            m_strFolderID = p_strFolderID;
        }
    }

    /// <summary>
    /// Item identity: reader, mailbox, folder and the item's own ID; GetUniqueID joins them with "_".
    /// </summary>
    [Serializable]
    public class GenericItemID
    {
        public string m_strGenericID { get; set; }
        public FolderID m_objFolderID { get; set; }

        public GenericItemID() { }

        public GenericItemID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strItemID)
        {
            m_objFolderID = new FolderID(p_strReaderID, p_strMailboxID, p_strFolderID);
            m_strGenericID = p_strItemID;
        }

        /// <summary>
        /// This joins reader, mailbox, folder and item ID, and null parts become empty, e.g.
        /// "R","M",null,"7" gives "R_M__7", and a bare GenericItemID gives "___". Parts are not
        /// escaped, so splitting the result on "_" gives them back only when none holds "_".
        /// </summary>
        public string GetUniqueID()
        {
            MailboxID l_objMailbox = m_objFolderID?.m_objMailboxId;
            return string.Join("_", l_objMailbox?.m_strReaderID, l_objMailbox?.m_strMailboxID, m_objFolderID?.m_strFolderID, m_strGenericID);
        }
    }

    [Serializable]
    public class MailID : GenericItemID
    {
        /// <summary>
        /// This is another name for m_strGenericID, so setting either changes both; the ID property
        /// of each subclass below works the same way.
        /// </summary>
        public string m_strMailID { get { return m_strGenericID; } set { m_strGenericID = value; } }
        public MailID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strMailID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strMailID) { }
    }

    [Serializable]
    public class ContactID : GenericItemID
    {
        public string strContactID { get { return m_strGenericID; } set { m_strGenericID = value; } }
        public ContactID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strContactID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strContactID) { }
    }

    [Serializable]
    public class AppointmentID : GenericItemID
    {
        public string strCalendarID { get { return m_strGenericID; } set { m_strGenericID = value; } }
        public AppointmentID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strCalendarID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strCalendarID) { }
    }

    [Serializable]
    public class TaskID : GenericItemID
    {
        public string strTaskID { get { return m_strGenericID; } set { m_strGenericID = value; } }
        public TaskID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strTaskID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strTaskID) { }
    }

    [Serializable]
    public class NoteID : GenericItemID
    {
        public string strNoteID { get { return m_strGenericID; } set { m_strGenericID = value; } }
        public NoteID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strNoteID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strNoteID) { }
    }

    [Serializable]
    public class JournalID : GenericItemID
    {
        public string strJournalID { get { return m_strGenericID; } set { m_strGenericID = value; } }
        public JournalID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strJournalID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strJournalID) { }
    }

    [Serializable]
    public class DistributionListID : GenericItemID
    {
        public string strDistributionListID { get { return m_strGenericID; } set { m_strGenericID = value; } }
        public DistributionListID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strDistributionListID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strDistributionListID) { }
    }

    [Serializable]
    public class AttachmentID
    {
        public string m_strAttachmentID { get; set; }
        public GenericItemID m_objItemID { get; set; }
        /// <summary>
        /// No constructor sets this, and IPMClassType has no member for 0, so a new AttachmentID
        /// holds an unnamed type until it is assigned.
        /// </summary>
        public IPMClassType m_objItemType { get; set; }

        public AttachmentID() { }

        public AttachmentID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strItemID, string p_strAttachmentID)
        {
            // The item is kept as a plain GenericItemID even for mail or contacts; only
            // m_objItemType tells the kind.
            m_objItemID = new GenericItemID(p_strReaderID, p_strMailboxID, p_strFolderID, p_strItemID);
            m_strAttachmentID = p_strAttachmentID;
        }

        public string GetUniqueID()
        {
            // This appends the attachment ID, e.g. "R_M_F_I_A". With no item ID the prefix is
            // "___", giving "____A".
            return (m_objItemID ?? new GenericItemID()).GetUniqueID() + "_" + m_strAttachmentID;
        }
    }
}

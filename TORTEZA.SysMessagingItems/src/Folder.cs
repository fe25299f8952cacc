/*
 * Holds a mail folder and a mailbox as serializable records with settable properties. Folder's
 * constructor sets only the id, mailbox name, parent id and name. Its path, system flag, item
 * count and type stay null, false, 0 and the enum's zero value until set, and writers that build
 * file names from m_folderPath must allow for null. Mailbox pairs an id with a name.
 */
using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class Folder
    {
        public FolderID m_objFolderID { get; set; }
        public string m_strMailboxName { get; set; }
        public string m_strParentFolderID { get; set; }
        public string name { get; set; }
        public bool m_isSystemFolder { get; set; }
        public string m_folderPath { get; set; }
        public int FolderItemCount { get; set; }
        public FolderType m_FolderType { get; set; }

        public Folder(FolderID p_objFolderID, string p_strMailboxName, string p_strParentFolderID, string p_strName)
        {
            m_objFolderID = p_objFolderID;
            m_strMailboxName = p_strMailboxName;
            m_strParentFolderID = p_strParentFolderID;
            name = p_strName;
        }
    }

    [Serializable]
    public class Mailbox
    {
        public MailboxID m_objMailboxID { get; set; }
        public string m_strMailboxName { get; set; }

        public Mailbox(MailboxID p_objMailboxID, string p_strMailboxName)
        {
            m_objMailboxID = p_objMailboxID;
            m_strMailboxName = p_strMailboxName;
        }
    }
}

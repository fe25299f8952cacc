/*
 * Describes one stored database record: its identifier, table name, columns, unsigned start,
 * payload end and end offsets, type, custom properties, deleted-record details, page number and
 * page count. It also carries MD5 and SHA1 text properties. MessangerRecord adds a conversation
 * type, and the call, chat and contact records build on it.
 */
using System;
using System.Collections;
using TORTEZA.SysMessagingItems;

namespace FileItems
{
    [Serializable]
    public class Record : GenericEntity
    {
        public RecordID m_objRecordID;

        public string m_strTableName;

        public Column[] m_ColumnList;

        public UInt64 m_iRecordStartOffset;

        public UInt64 m_iRecordPayloadEndIndex;

        public UInt64 m_iRecordEndOffset;

        public RECORD_TYPE m_RecordType;

        public Hashtable m_ObjCustomProperties;

        public DeletedRecordInfo m_objDeletedRecordInfo;

        public int m_iPageNo;

        public int m_NoOFPages;

        public DatabaseRecordTypes m_objDatabaseRecordTypes;

        string _md5;
        public string MessengerMD5
        {
            get { return _md5; }
            set { _md5 = value; }
        }

        string _sha1;
        public string SHA1
        {
            get { return _sha1; }
            set { _sha1 = value; }
        }

        /// <summary>
        /// Only the two hash texts, the identifier and the page count are set; the column array,
        /// property table and other references stay null.
        /// </summary>
        public Record()
        {
            _md5 = string.Empty;
            _sha1 = string.Empty;
            m_objRecordID = null;
            m_NoOFPages = 0;
        }

        public Record(RecordID p_objRecordID, int p_NoOFPages)
        {
            _md5 = string.Empty;
            _sha1 = string.Empty;
            m_objRecordID = p_objRecordID;
            m_NoOFPages = p_NoOFPages;
        }
    }

    public class MessangerRecord : Record
    {
        public ConversationType ConversationMSGType;

        public MessangerRecord()
            : base()
        {
            ConversationMSGType = ConversationType.CHAT;
        }
    }
}

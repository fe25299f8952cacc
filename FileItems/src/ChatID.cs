using System;
using System.Text;

namespace FileItems
{
    /// <summary>
    /// Same layout as CallID, but the type is fixed to CHAT, so a chat key and a call key built
    /// from the same ids differ only in the type part.
    /// </summary>
    [Serializable]
    public class ChatID
    {
        public string m_strChatID;
        public ConversationID m_objConvID;
        public ConversationType m_MessengerType;
        public ChatID(string p_strChatID, ConversationID p_objConvID)
        {
            m_strChatID = p_strChatID;
            m_objConvID = p_objConvID;
            m_MessengerType = ConversationType.CHAT;
        }

        /// <summary>
        /// Copy constructor: the ConversationID is copied, not shared.
        /// </summary>
        public ChatID(ChatID p_objChatID)
        {
            m_objConvID = new ConversationID(p_objChatID.m_objConvID);
            m_strChatID = p_objChatID.m_strChatID;
            m_MessengerType = ConversationType.CHAT;
        }

        /// <summary>
        /// The type string is ignored and the type is always CHAT. ConversationID takes the
        /// conversation id before the reader id.
        /// </summary>
        public ChatID(String ReaderId, String ConversationId, String pType, String ItemId)
        {
            m_objConvID = new ConversationID(ConversationId, ReaderId);
            m_strChatID = ItemId;
            m_MessengerType = ConversationType.CHAT;
        }

        /// <summary>
        /// Produces "appid_convid_type_chatid", for example "A_7_&lt;type&gt;_42". It must stay the
        /// inverse of GetIdObject.
        /// </summary>
        public string GetUniqueId()
        {
            StringBuilder IntegratedchatID = new StringBuilder(m_objConvID.m_strAppID);
            IntegratedchatID.Append("_");
            IntegratedchatID.Append(m_objConvID.m_strConvID);
            IntegratedchatID.Append("_");
            IntegratedchatID.Append((int)m_MessengerType);
            IntegratedchatID.Append("_");
            IntegratedchatID.Append(m_strChatID);
            return IntegratedchatID.ToString();
        }

        /// <summary>
        /// Returns null when there is no underscore or the split does not give exactly four parts,
        /// so any id part that contains an underscore cannot be parsed back. A null key throws.
        /// </summary>
        public static ChatID GetIdObject(string CompleteId)
        {
            ChatID CID = null;
            char Separator = '_';
            if (CompleteId.Contains(Separator.ToString()))
            {
                string[] UniqueIdParts = CompleteId.Split(Separator);
                if (UniqueIdParts.Length == 4)  // appid , convid, messenger type, chatid
                {
                    CID = new ChatID(UniqueIdParts[0], UniqueIdParts[1], UniqueIdParts[2], UniqueIdParts[3]);
                }
            }
            return CID;
        }
    }
}

/*
 * Identifies one call item in a conversation and converts it to and from a single
 * underscore-joined string. GetUniqueId joins four values in order: the application string, the
 * conversation string, the messenger type as an integer and the call string. GetIdObject splits
 * such text and rebuilds the object through the four-string constructor. Every constructor sets
 * the type to CALL.
 */
using System;
using System.Text;

namespace FileItems
{
    [Serializable]
    public class CallID
    {
        public string m_strCallID;
        public ConversationID m_objConvID;
        public ConversationType m_MessengerType;
        public CallID(string p_strChatID, ConversationID p_objConvID)
        {
            m_strCallID = p_strChatID;
            m_objConvID = p_objConvID;
            m_MessengerType = ConversationType.CALL;
        }

        /// <summary>
        /// Copies the conversation through a new ConversationID instead of sharing the source's
        /// object.
        /// </summary>
        public CallID(CallID p_objCallID)
        {
            m_objConvID = new ConversationID(p_objCallID.m_objConvID);
            m_strCallID = p_objCallID.m_strCallID;
            m_MessengerType = ConversationType.CALL;
        }

        public CallID(String ReaderId, String ConversationId, String pType, String ItemId)
        {
            m_objConvID = new ConversationID(ConversationId, ReaderId);
            m_strCallID = ItemId;
            m_MessengerType = ConversationType.CALL;
        }

        public string GetUniqueId()
        {
            StringBuilder IntegratedCallID = new StringBuilder(m_objConvID.m_strAppID);
            IntegratedCallID.Append("_");
            IntegratedCallID.Append(m_objConvID.m_strConvID);
            IntegratedCallID.Append("_");
            IntegratedCallID.Append((int)m_MessengerType);
            IntegratedCallID.Append("_");
            IntegratedCallID.Append(m_strCallID);
            return IntegratedCallID.ToString();
        }

        /// <summary>
        /// Returns null unless splitting gives exactly four parts, so an underscore inside any part
        /// yields null. For a_b_c_d, a becomes ReaderId, b becomes ConversationId and d becomes the
        /// call string; null input throws on Contains.
        /// </summary>
        public static CallID GetIdObject(string CompleteId)
        {
            CallID CID = null;
            char Separator = '_';
            if (CompleteId.Contains(Separator.ToString()))
            {
                string[] UniqueIdParts = CompleteId.Split(Separator);
                if (UniqueIdParts.Length == 4)  // appid , convid, messenger type, callid
                {
                    CID = new CallID(UniqueIdParts[0], UniqueIdParts[1], UniqueIdParts[2], UniqueIdParts[3]);
                }
            }
            return CID;
        }
    }
}

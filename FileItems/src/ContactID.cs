/*
 * Pairs a contact identifier string with the application it belongs to.
 */
using System;

namespace FileItems
{
    [Serializable]
    public class ContactID
    {
        public string m_strContactID;
        public AppID m_objAppID;
        public ConversationType m_MessengerType;
        public ContactID(string p_strContactID, AppID p_objAppID)
        {
            m_strContactID = p_strContactID;
            m_objAppID = p_objAppID;
        }

        /// <summary>
        /// Shares the source's AppID object rather than copying it; neither constructor sets
        /// m_MessengerType.
        /// </summary>
        public ContactID(ContactID p_objContactID)
        {
            m_objAppID = p_objContactID.m_objAppID;
            m_strContactID = p_objContactID.m_strContactID;
        }
    }
}

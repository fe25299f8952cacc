/*
 * Holds an application identifier string, plus a messenger type the constructor leaves unset.
 */
namespace FileItems
{
    public class AppID
    {
        public string m_strAppID;
		public MessengerType m_MessengerType;
		public AppID(string p_strAppID)
        {
            m_strAppID = string.Empty;
            m_strAppID = p_strAppID;
        }
    }
}

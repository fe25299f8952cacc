/*
 * Wraps one attachment identifier string, which starts empty rather than null.
 */
namespace FileItems
{
    public class AttachmentID
    {
        public string m_strAttachmentID;
        public AttachmentID()
        {
            m_strAttachmentID = string.Empty;
        }
    }
}

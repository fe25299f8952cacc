/*
 * Plain carriers for an attachment event: a tag object goes in; content bytes and a preview object
 * come back.
 */
namespace SelriVel.UI.MailPreview
{
    public class Event_Attachment_InputParams
    {
        public object _SelectedAttachmentTag;
    }

    public class Event_Attachment_ReturnParams
    {
        public byte[] _Content;
        public object _PreviewObject;
    }
}

/*
 * Groups an attachment's name, preview object, raw bytes and a
 * MailControl.PreviewAttachmentInControl value into one object with public fields.
 */
namespace SelriVel.UI.MailPreview.Forms
{
    public class attachmentPreviewParams
    {
        public string _SelectedAttachmentName;
        public object _PreviewAttchmentObject;
        public MailControl.PreviewAttachmentInControl _PrevAttachInControl;
        public byte[] _ObjAttachmentByteArray;
    }
}

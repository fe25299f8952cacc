namespace PreviewHandlers.Interfaces
{
    /// <summary>
    /// A preview control: shows a file by path, an item through a PreviewParam, or an attachment.
    /// </summary>
    public interface IPreview
    {
        void Preview(string path);
        void Preview(PreviewParam pParam);
        void AttachmentPreview(object Param);
    }
}

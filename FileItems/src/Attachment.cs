/*
 * Describes one file attached to a chat item: its paths, name, extension, category, size text and
 * whether it was posted or received.
 */
namespace FileItems
{
    public class Attachment
    {
        public enum AttachmentType
        {
            /// <summary>
            /// These values match FilePost and FileRecieved in ChatRecord.ChatMessageType, so an
            /// integer cast between the two enums keeps its meaning.
            /// </summary>
            FilePost = 2,
            FileRecieved = 1,
        };

        public AttachmentID AttachmentID;

        public string AttachSavedPath;

        public string AttachmentName;

        public string Extension;

        public string Category;

        public string FileSize;

        public string AttachTransferPath;

        public AttachmentType AttachmentFileType;

        public Attachment()
        {
            AttachSavedPath = string.Empty;
            AttachmentName = string.Empty;
            Extension = string.Empty;
            Category = string.Empty;
            FileSize = string.Empty;
           
            AttachTransferPath = string.Empty;
            AttachmentFileType = AttachmentType.FilePost;
        }
    }
}

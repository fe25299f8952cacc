/*
 * Holds one attachment as settable properties only: its content (AsArray), its names and paths,
 * MIME details, times, and an embedded message with its kind. Nothing here validates or links the
 * values, so a new instance has nulls, zeros and DateTime.MinValue until a reader fills it.
 */
using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Serialization carries every property, so anything stored in EmbeddedMessage or AttachmentID
    /// must itself be serializable, or serializing the attachment throws.
    /// </summary>
    [Serializable]
    public class Attachment
    {
        /// <summary>Item codes of an embedded message, as EmbeddedMessageType holds them.</summary>
        public static class EmbeddedMessageTypeEnum
        {
            /// <summary>
            /// The codes are not consecutive (3 and 8 to 12 are unused), so they can't serve as a
            /// dense range or an array index.
            /// </summary>
            public const int Contact = 1;
            public const int Appointment = 2;
            public const int EmailItem = 4;
            public const int Note = 5;
            public const int Task = 6;
            public const int PostItem = 7;
            public const int Journal = 13;
        }

        public AttachmentID Attachment_ID { get; set; }
        public string Attachment_Path { get; set; }
        public bool IsEmbeded { get; set; }
        public byte[] AdditionalInfo { get; set; }
        public byte[] AsArray { get; set; }
        public bool AttachmentContactPhoto { get; set; }
        public int AttachmentLinkID { get; set; }
        public int AttachmentNo { get; set; }
        public string ContentBase { get; set; }
        public string ContentID { get; set; }
        public string ContentLocation { get; set; }
        public DateTime CreationTime { get; set; }
        public string DisplayName { get; set; }
        public object EmbeddedMessage { get; set; }
        public int EmbeddedMessageType { get; set; }
        public DateTime ExceptionEndTime { get; set; }
        public DateTime ExceptionStartTime { get; set; }
        public string Extension { get; set; }
        public string FileName { get; set; }
        public string FileNameLong { get; set; }
        /// <summary>
        /// An int, so a size above int.MaxValue (about 2 GB) can't be held.
        /// </summary>
        public int FileSize { get; set; }
        public long Flags { get; set; }
        public bool Hidden { get; set; }
        public bool IsOLEObject { get; set; }
        public DateTime LastModificationTime { get; set; }
        public string MIMEEncoding { get; set; }
        public int MIMESeq { get; set; }
        public string PathName { get; set; }
        public string PathNameLong { get; set; }
        public int Position { get; set; }
        public int Type { get; set; }
    }
}

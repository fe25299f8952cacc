/*
 * Holds one chat message entry: its type, conversation number, chat identifier, participants,
 * text, file paths, sender, attachments, time, flags, tags, video message text and hash text.
 * Every property only reads or writes its field. The constructor sets the text fields to empty,
 * the type to TextMessage and the time to DateTime.MinValue. The chat identifier, attachment array
 * and tag list stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace FileItems
{
    public class ChatRecord : MessangerRecord
    {
        /// <summary>
        /// Values are explicit and not consecutive; FilePost and FileRecieved share 2 and 1 with
        /// Attachment.AttachmentType, so casts between the two keep the match.
        /// </summary>
        public enum ChatMessageType
        {
            FriendRequest = 50,
            RequestAccepted = 51,
            TextMessage = 61,
            FileTransfer = 7,
            FilePost = 2,
            FileRecieved = 1,
        };

        private ChatMessageType mMessageType;

        private int miConvID;

        private ChatID mChatID;

        private string mParticipants;

        private string mMessage;

        private string mFileTransferPath;

        private string mFileStoragePath;

        private string mSender;

        /// <summary>
        /// Null on a new record; check it before indexing into the attachments.
        /// </summary>
        private Attachment[] mAttachmentInfo;

        private DateTime mChatTime;

        private bool mIsMarkAsPrivilage;

        /// <summary>
        /// Stays null until a list is assigned through m_TagList.
        /// </summary>
        private List<string> _TagList;

        /// <summary>
        /// Public fields that VideoMsgURL and VideoMsgCode also wrap, so either route reads and
        /// writes the same value.
        /// </summary>
        public string _videoMsgURL;
        public string _videoMsgCode;

        private bool Isbookmark;

        private string hashId;

        public ChatMessageType MessageType
        {
            get { return mMessageType; }
            set { mMessageType = value; }
        }

        public int iConvID
        {
            get { return miConvID; }
            set { miConvID = value; }
        }

        public ChatID ChatID
        {
            get { return mChatID; }
            set { mChatID = value; }
        }

        public string Participants
        {
            get { return mParticipants; }
            set { mParticipants = value; }
        }

        public string Message
        {
            get { return mMessage; }
            set { mMessage = value; }
        }

        public string FileTransferPath
        {
            get { return mFileTransferPath; }
            set { mFileTransferPath = value; }
        }

        public string FileStoragePath
        {
            get { return mFileStoragePath; }
            set { mFileStoragePath = value; }
        }

        public string Sender
        {
            get { return mSender; }
            set { mSender = value; }
        }

        public Attachment[] AttachmentInfo
        {
            get { return mAttachmentInfo; }
            set { mAttachmentInfo = value; }
        }

        public DateTime ChatTime
        {
            get { return mChatTime; }
            set { mChatTime = value; }
        }

        public bool IsMarkAsPrivilage
        {
            get { return this.mIsMarkAsPrivilage; }
            set { this.mIsMarkAsPrivilage = value; }
        }

        public List<string> m_TagList
        {
            get { return _TagList; }
            set { _TagList = value; }
        }

        public string VideoMsgURL
        {
            get { return _videoMsgURL; }
            set { _videoMsgURL = value; }
        }

        public string VideoMsgCode
        {
            get { return _videoMsgCode; }
            set { _videoMsgCode = value; }
        }

        public bool IsBookmark
        {
            get { return Isbookmark; }
            set { Isbookmark = value; }
        }

        public string HashId
        {
            get { return hashId; }
            set { hashId = value; }
        }

        /// <summary>
        /// The inherited ConversationMSGType stays CHAT from MessangerRecord, and the conversation
        /// number keeps 0.
        /// </summary>
        public ChatRecord()
            : base()
        {
            // A new entry counts as a text message until a caller sets another type.
            mMessageType = ChatMessageType.TextMessage;
            mParticipants = string.Empty;
            mMessage = string.Empty;
            mFileTransferPath = string.Empty;
            mFileStoragePath = string.Empty;
            mSender = string.Empty;
            mChatTime = DateTime.MinValue;
            _videoMsgURL = string.Empty;
            _videoMsgCode = string.Empty;
            hashId = string.Empty;
        }
    }
}

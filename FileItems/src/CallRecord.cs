/*
 * Holds one call log entry: its call identifier, time, receivers, status, direction, duration,
 * conference and initiator values, tags, bookmark flag and hash text. Each property only reads or
 * writes its backing field, with no checks. The constructor presets the time, receiver, initiator
 * and hash text, direction and duration. The call identifier, status and tag list keep their
 * defaults, so the tag list is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace FileItems
{
    public enum CallType
    {
        Incomming,
        Outgoing,
        Unknown
    }

    public class CallRecord : MessangerRecord
    {
        private int mConvID;

        private CallID mCallID;

        private DateTime mDateTime;

        private string mRecieverNames;

        private CallStatus mCallStatus;

        private CallType mCallType;

        private TimeSpan mCallDuration;

        private bool mISConferenceCall;

        private string mCallInitiator;

        private bool mIsMarkAsPrivilage;

        private List<string> _TagList;

        private bool Isbookmark;

        private string hashId;

        public int ConvID
        {
            get { return mConvID; }
            set { mConvID = value; }
        }

        public CallID CallID
        {
            get { return mCallID; }
            set { mCallID = value; }
        }

        public DateTime DateTime
        {
            get { return mDateTime; }
            set { mDateTime = value; }
        }

        public string RecieverNames
        {
            get { return mRecieverNames; }
            set { mRecieverNames = value; }
        }

        public CallStatus CallStatus
        {
            get { return mCallStatus; }
            set { mCallStatus = value; }
        }

        public CallType CallType
        {
            get { return mCallType; }
            set { mCallType = value; }
        }

        public TimeSpan CallDuration
        {
            get { return mCallDuration; }
            set { mCallDuration = value; }
        }

        public bool ISConferenceCall
        {
            get { return mISConferenceCall; }
            set { mISConferenceCall = value; }
        }

        public string CallInitiator
        {
            get { return mCallInitiator; }
            set { mCallInitiator = value; }
        }

        public bool IsMarkAsPrivilage
        {
            get { return this.mIsMarkAsPrivilage; }
            set { this.mIsMarkAsPrivilage = value; }
        }
   
        /// <summary>
        /// Holds null on a new record; assign a list before adding tags.
        /// </summary>
        public List<string> m_TagList
        {
            get { return _TagList; }
            set { _TagList = value; }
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
        /// The inherited ConversationMSGType stays CHAT, as MessangerRecord sets it, unless a
        /// caller assigns another value.
        /// </summary>
        public CallRecord()
            : base()
        {
            // Starts at DateTime.MinValue rather than the current time.
            mDateTime = DateTime.MinValue;
            mRecieverNames = string.Empty;
            mCallType = CallType.Outgoing;
            // Starts at TimeSpan.MinValue, a large negative span, not TimeSpan.Zero; adding it to
            // a DateTime would overflow and throw.
            mCallDuration = TimeSpan.MinValue;
            mCallInitiator = string.Empty;
            hashId = string.Empty; 
        }
    }
}

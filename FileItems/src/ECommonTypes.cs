using System;

// <summary>
// Contains classes related to Managing and reading Skype Files
// </summary>
namespace FileItems
{
    /// <summary>
    /// Represents the all possible type of folders within the BlackBerry Device 
    /// </summary>
    [Serializable]
    public enum FolderType
    {
        /// <summary>
        /// Represents the appointment folder in the outlook 
        /// </summary>
        APPOINTMENT = 1,

        /// <summary>
        /// Represents the jorunal folder in the outlook
        /// </summary>
        JOURNAL = 3,

        /// <summary>
        /// Represents the note folder in the outlook
        /// </summary>
        NOTE = 4,

        /// <summary>
        /// Represents the stickynote folder in the outlook
        /// </summary>
        STICKYNOTE = 5,

        /// <summary>
        /// Represents the task folder in the outlook
        /// </summary>
        TASK = 6,

        /// <summary>
        /// Represents the contact folder in the outlook
        /// </summary>
        CONTACT = 7,

        /// <summary>
        /// Represents the contactgroup folder in the outlook
        /// </summary>
        CONTACTGROUP = 8,

        /// <summary>
        /// Others includes inbox etc.
        /// </summary>
        OTHERS = 9,
    }

    
    /// <summary>
    /// Represents the type of conversation Id.
    /// Only homecall type of conversations require Client ID for retrieving the call records at first time.
    /// </summary>
    [Serializable]
    public enum ConversationType
    {
        /// <summary>
        /// Normal call which may or may not be shadow enabled.
        /// </summary>
        CALL = 0,

        /// <summary>
        /// Chat conversation
        /// </summary>
        CHAT = 1,

        /// <summary>
        /// SMS conversation
        /// </summary>
        SMS = 2,

        /// <summary>
        /// Contact conversation.
        /// </summary>
        CONTACT = 3,

        /// <summary>
        /// Email conversation. Email conversations are generic and can be either grouped by 
        /// sender or accounts via FilterArguments class in SearchIndexFilter
        /// </summary>
        CONVERSATION = 4,
    }

    /// <summary>
    /// Represents the types of contacts within the skype device.
    /// It could only be one of the fiven types.
    /// </summary>
    public enum ContactType
    {
        /// <summary>
        /// Represents the Participant contacts. 
        /// This type of contacts are not stored by the user but this is only to record the presence of the participant and
        /// also helps in mapping the chat to the contacts. This is useful specially when the chat is 
        /// sync'ed and the the messages do not have the contact information
        /// </summary>
        PARTICIPANT_CONTACT = 1,

        /// <summary>
        /// Represents the Account holder contact and this is the only account holder account and can not be exported
        /// </summary>
        ACCOUNT_HOLDER = 2,

        /// <summary>
        /// Represents the search contacts. This type of contacts are not stored by the user but this is only used for search purposes
        /// </summary>
        SEARCH_CONTACT = 0,
    }

    /// <summary>
    /// Types of conversation in Skype
    /// </summary>
    public enum SkypeConversationType
    {
        /// <summary>
        /// An individual conversation
        /// </summary>
        Individual = 1,

        /// <summary>
        /// A group conversation.
        /// </summary>
        Group = 2,
    }

    /// <summary>
    /// Defines the session parameter to be passed while calling Anaylse function.
    /// </summary>
    public enum RECORD_TYPE
    {
        /// <summary>
        /// All Records are to be retrieved, both normal and deleted or secured
        /// </summary>
        ALL = 0,


        /// <summary>
        /// Normal Records to be retrieved
        /// </summary>
        NORMAL,


        /// <summary>
        /// Only deleted records are to be retrived.
        /// </summary>
        DELETED,

        /// <summary>
        /// Only Secured records are to be retrieved.
        /// Secured records are those records which have been marked as Private/Secured
        /// </summary>
        SECURRED,


    };

    /// <summary>
    /// Type of databases supported when dealing with GetDatabaseQueries function
    /// </summary>
    public enum ReaderType
    {
        /// <summary>
        /// Data stored in bb.eisdb
        /// </summary>
        SQLITE = 0,

        /// <summary>
        /// Data stored in Sqlite Journals files
        /// </summary>
        SQLITE_JOURNAL = 1,
    }

    /// <summary>
    /// Represents the status of the sms record. 
    /// </summary>
    public enum SMSStatus
    {
        /// <summary>
        /// The SMS has been sent
        /// </summary>
        Sent = 0,

        /// <summary>
        /// The SMS has been recieved
        /// </summary>
        Recieved = 1,


        /// <summary>
        /// The Sms sending failed.
        /// </summary>
        Failed = 2,
    }


    /// <summary>
    /// Represents the type of device messnger type whether it is a call, chat or an sms. 
    /// </summary>
    public enum MessengerType
    {
        /// <summary>
        /// Represents Phone Conversations
        /// </summary>
        CALL = 0,

        /// <summary>
        /// Represents Chat Conversations.
        /// </summary>
        CHAT = 1,

        /// <summary>
        /// Represents SMS Conversations.
        /// </summary>
        SMS = 2,


        /// <summary>
        /// Represents the Contacts.
        /// </summary>
        CONTACT = 3,
    }

    
}

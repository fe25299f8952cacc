using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>Item kind; several spellings share one item code (4 mail, 1 contact, 2 appointment, 3 list, 5 note, 6 task, 13 journal).</summary>
    public enum IPMClassType
    {
        /// <summary>
        /// Several names share each value, so Enum.ToString or Enum.GetName on 4 may give any of
        /// Mail, Email, Note or ipmNote; compare values, not names. Note here is the mail code 4,
        /// while ItemType.Note is 5, so converting between the two enums by name turns notes into
        /// mail.
        /// </summary>
        Mail = 4, Email = 4, Note = 4, ipmNote = 4,
        Contact = 1, IPM_CONTACT = 1,
        Appointment = 2, APPOINTMENT = 2, ipmAppointment = 2, Calendar = 2,
        DistList = 3, DistributionList = 3, ContactGroup = 3,
        IPM_STICKYNOTE = 5,
        Task = 6, olTasks = 6, IPM_TASK = 6,
        /// <summary>
        /// Codes 7 to 12 have no name; casting such a number gives an unnamed value without an
        /// exception.
        /// </summary>
        Journal = 13, IPM_JOURNAL = 13
    }

    /// <summary>Exported item kind, valued by the same item codes as IPMClassType.</summary>
    public enum ItemType
    {
        /// <summary>
        /// These are the same numbers as IPMClassType, so a cast between the two keeps the kind,
        /// e.g. (ItemType)IPMClassType.IPM_STICKYNOTE is Note.
        /// </summary>
        Mail = 4, EMail = 4, SES_ITEM_MESSAGE = 4,
        Contact = 1, SES_ITEM_CONTACT = 1,
        Calendar = 2, Appointment = 2, SES_ITEM_APPOINTMENT = 2,
        DistributionList = 3, Group = 3,
        Note = 5, SES_ITEM_NOTE = 5,
        Task = 6, SES_ITEM_TASK = 6,
        Journal = 13, SES_ITEM_JOURNAL = 13
    }

    /// <summary>
    /// Values are implicit, Mail 0 to Outbox 5. Adding a member before Outbox renumbers those after
    /// it, which changes what a stored int such as FolderID.m_FolderType means.
    /// </summary>
    public enum FolderType { Mail, Contact, Journal, Task, Deleted, Outbox }

    public enum Status { olTaskNotStarted = 0, olTaskInProgress = 1, olTaskComplete = 2, olTaskWaiting = 3, olTaskDeferred = 4 }

    /// <summary>
    /// Low is -1, so default(Priority) is olPriorityNormal; in Importance and Sensitivity the zero
    /// default is olImportanceLow and olNormal instead.
    /// </summary>
    public enum Priority { olPriorityLow = -1, olPriorityNormal = 0, olPriorityUrgent = 1 }

    public enum Importance { olImportanceLow = 0, olImportanceNormal = 1, olImportanceHigh = 2 }

    public enum Sensitivity { olNormal = 0, olPersonal = 1, olPrivate = 2, olCompanyConfidential = 3 }

    /// <summary>One recipient or distribution-list member.</summary>
    [Serializable]
    public struct DistListEntry
    {
        /// <summary>
        /// This is a struct, so one read from an ArrayList is an unboxed copy; changing it leaves
        /// the stored entry as it was until the copy is put back.
        /// </summary>
        public string Name;
        public string flags;
        public string Type;
        public string EmailID;
        public string EntryID;
    }

    /// <summary>Property part of an attachment-table column name "TYPE,STATUS".</summary>
    public static class MAPI_PROPERTY_TYPE
    {
        public const string PR_ATTACHMENT_CONTACTPHOTO_STRING = "PR_ATTACHMENT_CONTACTPHOTO_STRING";
        public const string PR_ATTACHMENT_FLAGS_STRING = "PR_ATTACHMENT_FLAGS_STRING";
        public const string PR_ATTACHMENT_LINKID_STRING = "PR_ATTACHMENT_LINKID_STRING";
        public const string PR_ATTACH_ADDITIONAL_INFO_STRING = "PR_ATTACH_ADDITIONAL_INFO_STRING";
        public const string PR_ATTACH_CONTENT_BASE_STRING = "PR_ATTACH_CONTENT_BASE_STRING";
        public const string PR_ATTACH_CONTENT_ID_STRING = "PR_ATTACH_CONTENT_ID_STRING";
        public const string PR_ATTACH_CONTENT_LOCATION_STRING = "PR_ATTACH_CONTENT_LOCATION_STRING";
        public const string PR_ATTACH_DATA_ENCODING_STRING = "PR_ATTACH_DATA_ENCODING_STRING";
        public const string PR_ATTACH_EXTENSION_STRING = "PR_ATTACH_EXTENSION_STRING";
        public const string PR_ATTACH_FILENAME_STRING = "PR_ATTACH_FILENAME_STRING";
        public const string PR_ATTACH_FLAGS_STRING = "PR_ATTACH_FLAGS_STRING";
        public const string PR_ATTACH_HIDDEN_STRING = "PR_ATTACH_HIDDEN_STRING";
        public const string PR_ATTACH_LONG_FILENAME_STRING = "PR_ATTACH_LONG_FILENAME_STRING";
        public const string PR_ATTACH_LONG_PATHNAME_STRING = "PR_ATTACH_LONG_PATHNAME_STRING";
        public const string PR_ATTACH_METHOD_STRING = "PR_ATTACH_METHOD_STRING";
        public const string PR_ATTACH_MIME_SEQUENCE_STRING = "PR_ATTACH_MIME_SEQUENCE_STRING";
        public const string PR_ATTACH_MIME_TAG_STRING = "PR_ATTACH_MIME_TAG_STRING";
        public const string PR_ATTACH_NUM_STRING = "PR_ATTACH_NUM_STRING";
        public const string PR_ATTACH_SIZE_STRING = "PR_ATTACH_SIZE_STRING";
        public const string PR_CREATION_TIME_STRING = "PR_CREATION_TIME_STRING";
        public const string PR_DISPLAY_NAME_STRING = "PR_DISPLAY_NAME_STRING";
        public const string PR_EMBEDDED_MESSAGE_STRING = "PR_EMBEDDED_MESSAGE_STRING";
        public const string PR_EMBEDDED_MESSAGE_TYPE_STRING = "PR_EMBEDDED_MESSAGE_TYPE_STRING";
        public const string PR_EMBEDDED_STRING = "PR_EMBEDDED_STRING";
        public const string PR_EXCEPTION_ENDTIME_STRING = "PR_EXCEPTION_ENDTIME_STRING";
        public const string PR_EXCEPTION_STARTTIME_STRING = "PR_EXCEPTION_STARTTIME_STRING";
        public const string PR_HIDDEN_STRING = "PR_HIDDEN_STRING";
        public const string PR_LAST_MODIFICATION_TIME_STRING = "PR_LAST_MODIFICATION_TIME_STRING";
        public const string PR_RENDERING_POSITION_STRING = "PR_RENDERING_POSITION_STRING";
    }

    /// <summary>Status part of an attachment-table column name "TYPE,STATUS".</summary>
    public static class MAPI_PROPERTY_STATUS
    {
        public const string PR_ERROR = "PR_ERROR";
        public const string PR_MAPPED_PROPERTY = "PR_MAPPED_PROPERTY";
        public const string PR_UNRESOLVED_NAMED_PROP = "PR_UNRESOLVED_NAMED_PROP";
        public const string PR_UNRESOLVED_UNDEFINED_PROPERTY = "PR_UNRESOLVED_UNDEFINED_PROPERTY";
        public const string PR_UNSPECIFIED = "PR_UNSPECIFIED";
        public const string PR_VALUE = "PR_VALUE";
    }
}

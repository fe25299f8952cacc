using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Reader.Reader2
{
    public delegate void CalendarFound(AppointmentItem p_objCalendar);
    public delegate void ContactFound(ContactItem p_objContact);
    public delegate void TaskFound(TaskItem p_objTask);
    public delegate void NoteFound(NoteItem p_objNote);
    public delegate void JournalFound(JournalItem p_objJournal);
    public delegate void DistributionListFound(DistListItem p_objDistList);

    /// <summary>A reader of every item kind; each Get*List call reports its items through the kind's event.</summary>
    public interface IReader2 : IReader
    {
        event CalendarFound eventCalendarFound;
        event ContactFound eventContactFound;
        event TaskFound eventTaskFound;
        event NoteFound eventNoteFound;
        event JournalFound eventJournalFound;
        event DistributionListFound eventDistListFound;

        uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs);
        uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objDistListIDs);
        uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs);
        uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs);
        uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs);
        uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs);
        /// <summary>
        /// IReader2 inherits every IReader member, so these GetParams overloads of GetMailList,
        /// GetFolderItems and GetMail sit beside the IReader forms, and an implementation supplies
        /// both.
        /// </summary>
        uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId);
        uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds);
        JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID);
        NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID);
        TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID);
        ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID);
        DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistListID);
        AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID);
        Mail GetMail(GetParams p_objGetParams, MailID p_objMailId);
    }

    /// <summary>Creates readers; the key is the caller's licence key, which the factory checks.</summary>
    public abstract class IReaderFactory2
    {
        public abstract IReader CreateInstance(string p_strPath, string p_strFileType, string p_strDestFolderPath, string p_strkey);
        public abstract IReader CreateInstance(string p_strPath, string p_strDestFolderPath, string p_strkey);
        public abstract IReader CreateInstance(DeSerialiseParams p_objDeSerialiseParams, string p_strkey);
        /// <summary>
        /// Only this overload returns IReader2. The others return IReader, so a caller needing the
        /// per-kind lists casts their result.
        /// </summary>
        public abstract IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey);
        /// <summary>
        /// The session comes back as object; its type is fixed by the implementation, not here.
        /// </summary>
        public abstract object InitialiseSession();
    }
}

/*
 * Carries one found item together with its folder context. The folder context is the folder ID,
 * type, path and message count. The item can be held as a generic object or in one of the typed
 * fields (mail, appointment, contact, task, note, journal or distribution list). Match state,
 * search options and an event flag travel with it. The default constructor clears most fields to
 * null, zero or empty, with events on and no match. The second constructor takes the folder values
 * and the generic object from its arguments instead.
 */
using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;

namespace PrinoVex.Recovery.Email
{
    public class MailFoundParams
    {
        internal bool         RaiseEvents;
        internal TORTEZA.SysMessagingItems.Mail Message;
        internal long         FolderId;

        internal int          FolderType;
        internal string       FolderPath;
        internal object       GenericItem;
        internal int          MessageCount;

        internal string ParentEntryId;
        internal TORTEZA.SysMessagingItems.Attachment Attachment;
        internal GenericItemID ItemId;
        internal EmailItem Email;
        internal bool HasMatch;
        /// <summary>
        /// Neither constructor sets SearchOptions, ExtraData, ItemType, Context or DistList. They
        /// keep their type defaults: null, or the enum's zero value for ItemType.
        /// </summary>
        internal GetParams SearchOptions;
        internal object ExtraData;
        internal MailItemType ItemType;

        internal object Context;
        internal TORTEZA.SysMessagingItems.AppointmentItem Appointment;
        internal TORTEZA.SysMessagingItems.ContactItem Contact;
        internal TaskItem Task;
        internal TORTEZA.SysMessagingItems.NoteItem Note;
        internal TORTEZA.SysMessagingItems.JournalItem Journal;
        internal DistListItem DistList;

        internal MailFoundParams()
        {
            this.RaiseEvents    = true;
            this.HasMatch       = false;
            this.Message        = null;
            this.FolderId       = 0;
            this.FolderPath     = String.Empty;
            this.GenericItem    = null;
            this.MessageCount   = 0;
            this.ParentEntryId  = null;
            this.FolderType     = 0;
            this.Attachment     = null;
            this.ItemId         = null;
            this.Email          = null;

            this.Appointment    = null;
            this.Contact        = null;
            this.Task           = null;
            this.Note           = null;
            this.Journal        = null;

        }

        /// <summary>
        /// FolderPath is stored exactly as passed, so here it can be null, unlike the empty string
        /// the default constructor gives. The typed item fields are not assigned and stay null by
        /// default.
        /// </summary>
        internal MailFoundParams(bool p_RaiseEvents, long p_lFolderID, string p_strAbsPath, object p_objGeneric, int p_iMsgCnt, int p_FolderType)
        {
            this.RaiseEvents    = p_RaiseEvents;
            this.FolderId       = p_lFolderID;
            this.FolderPath     = p_strAbsPath;
            this.GenericItem    = p_objGeneric;
            this.Message        = null;

            this.MessageCount   = p_iMsgCnt;
            this.ParentEntryId  = null;

            this.Attachment     = null;
            this.ItemId         = null;
            this.Email          = null;
            this.FolderType     = p_FolderType;

            this.HasMatch       = false;
        }
    }
}

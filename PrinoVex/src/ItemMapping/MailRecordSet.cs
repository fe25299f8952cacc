/*
 * Holds one DataRow together with two DataTables, plus a field for each kind of messaging item, so
 * a database row can travel with the objects later mapped from it. The constructor stores only the
 * row and the two tables and clears MailItem. The item fields are left for other code to fill.
 */
using System;
using System.Data;
using PrinoVex.Recovery.Email;
using PrinoVex;
using PrinoVex.Recovery;
using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;
 namespace ItemMapping {

     /// <summary>
     /// This Class is used to Map data from Database with custom classes
     /// </summary>
    [Serializable]
    class MailRecordSet
    {
        internal Mail                    MailItem;
        internal TORTEZA.SysMessagingItems.ContactItem             Contact;
        internal TORTEZA.SysMessagingItems.AppointmentItem         Appointment;
        internal TaskItem                Task;
        internal TORTEZA.SysMessagingItems.NoteItem                Note;
        internal TORTEZA.SysMessagingItems.JournalItem             Journal;
        internal DistListItem            DistList;
        internal DataRow                 SourceRow;
        internal DataTable               FirstTable;
        internal DataTable               SecondTable;

    
        /// <summary>
        /// Constructor initializtion of SysmessagingItems Objects.
        /// </summary>
        /// <param name="dro">Datarow</param>
        /// <param name="ms">DataTable</param>
        /// <param name="myAttach">DataTable</param>
        internal MailRecordSet(DataRow dro, DataTable ms, DataTable myAttach)
        {

                // MailItem is cleared here by hand. The other item fields also start as null,
                // because that is the default for reference-typed fields.
                this.MailItem = null;
                this.SourceRow = dro;
                this.FirstTable = ms;
                this.SecondTable = myAttach;
            
        }
    }
}

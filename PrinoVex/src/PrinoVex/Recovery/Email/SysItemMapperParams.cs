using System;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using System.Data;
using PrinoVex.Recovery.Email;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Class represents the parameters to be passed to SysItemMapper Class constructor
    /// </summary>
    [Serializable]
    class SysItemMapperParams
    {
        /// <summary>
        /// Only one of the item fields is expected to be set for the row being mapped, matched to
        /// the kind of item.
        /// </summary>
        internal Mail m_objMail;
        internal ContactItem m_objContact;
        internal AppointmentItem m_objCalendar;
        internal TaskItem m_objTask;
        internal NoteItem m_objNote;
        internal JournalItem m_objJournal;
        internal DistListItem m_objDistList;
        internal DataRow m_objDataRow;
        internal DataTable m_Attachments;
        internal DataTable m_Recipients;

        /// <summary>
        /// Constructor for storing Parameters
        /// </summary>
        internal SysItemMapperParams(DataRow p_objDataRow,
            DataTable p_Attachments, DataTable p_Recipients)
        {
            // The constructor sets only the mail field to null, and the other item fields start
            // out null by default.
            m_objMail = null;
            m_objDataRow = p_objDataRow;
            m_Attachments = p_Attachments;
            m_Recipients = p_Recipients;
        }// SysItemMapperParams
    }// class SysItemMapperParams
}// namespace PrinoVex.Recovery.Email

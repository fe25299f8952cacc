using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;

namespace TxtWriter
{
    /// <summary>
    /// Shared helpers of the text writers: file names, display values and the property lists
    /// the non-mail item writers print.
    /// </summary>
    internal class Helper
    {
        /// <summary>
        /// Names of Message.PropertyName that each item kind has, in that order, with the
        /// attachment line and the bodies last.
        /// </summary>
        internal string[] m_ObjContactList = PropertyList(typeof(ContactItem));
        internal string[] m_ObjAppointmentList = PropertyList(typeof(AppointmentItem));
        internal string[] m_ObjJournalList = PropertyList(typeof(JournalItem));
        internal string[] m_ObjNotesList = PropertyList(typeof(NoteItem));
        internal string[] m_ObjTaskList = PropertyList(typeof(TaskItem));

        private static readonly string[] m_strTrailingNames = { Message.PropertyName.Attachments, Message.PropertyName.HTMLBody, Message.PropertyName.RTFBody, Message.PropertyName.Body };

        private static string[] PropertyList(Type p_objItemType)
        {
            return typeof(Message.PropertyName).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(f => (string)f.GetValue(null))
                .Where(n => p_objItemType.GetProperty(n) != null)
                .OrderBy(n => Array.IndexOf(m_strTrailingNames, n))
                .ToArray();
        }

        /// <summary>
        /// Each character not allowed in a Windows file name becomes an underscore.
        /// </summary>
        public string RemoveInvalidCharsFromFileName(string p_strFileName)
        {
            if (p_strFileName == null)
                return null;
            foreach (char c in Path.GetInvalidFileNameChars().Concat("\"<>|:*?\\/"))
                p_strFileName = p_strFileName.Replace(c, '_');
            return p_strFileName;
        }

        /// <summary>
        /// The name of a numeric importance ("2" gives "High"); other text comes back unchanged.
        /// </summary>
        public string getImportance(string p_strImportance)
        {
            int l_intValue;
            return int.TryParse(p_strImportance, out l_intValue) && Enum.IsDefined(typeof(Importance), l_intValue) ? ((Importance)l_intValue).ToString() : p_strImportance;
        }

        public string getPriority(string p_strPriority)
        {
            int l_intValue;
            return int.TryParse(p_strPriority, out l_intValue) && Enum.IsDefined(typeof(Priority), l_intValue) ? ((Priority)l_intValue).ToString() : p_strPriority;
        }

        /// <summary>
        /// The item's attachment names, separated by "; ".
        /// </summary>
        public string getAttchmentName(GenericMessageItem p_objItem)
        {
            return string.Join("; ", p_objItem.Attachments.Cast<Attachment>().Select(a => a.DisplayName ?? a.FileName));
        }

        /// <summary>
        /// The plain text of an HTML body, or of an RTF body when p_strExtension is ".rtf"; a body
        /// that can't be converted comes back as it is.
        /// </summary>
        public string getHtmlBodyToTxtFormat(string p_strBody, string p_strTempFolder, string p_strExtension)
        {
            MailManipulator l_objManipulator = new MailManipulator();
            string l_strHtml = p_strExtension == Message.RtfFileExtension ? l_objManipulator.convertRTF_To_HTML(p_strBody) : p_strBody;
            return l_strHtml == null ? p_strBody : l_objManipulator.StripHTML(l_strHtml);
        }

        /// <summary>
        /// The first free "name(n).ext" beside the given file, n from 1.
        /// </summary>
        public string CreateNewFileIfFileExistAlready(string p_strPath)
        {
            int l_intDot = p_strPath.LastIndexOf('.');
            if (l_intDot <= p_strPath.LastIndexOfAny(new char[] { '\\', '/' }))
                l_intDot = p_strPath.Length;
            string l_strNewPath;
            int l_intCount = 1;
            while (File.Exists(l_strNewPath = p_strPath.Substring(0, l_intDot) + "(" + l_intCount++ + ")" + p_strPath.Substring(l_intDot)))
            {
            }
            return l_strNewPath;
        }
    }
}

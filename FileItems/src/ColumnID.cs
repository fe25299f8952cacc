/*
 * Names one column and ties it to the record that holds it.
 */
using System;

namespace FileItems
{
    [Serializable]
    public class ColumnID
    {
        public RecordID m_objRecordID;

        public string m_strColumnID;

        public ColumnID(string p_strColumnID, RecordID p_objRecordID)
        {
            m_strColumnID = p_strColumnID;
            m_objRecordID = p_objRecordID;
        }

        /// <summary>
        /// Builds a fresh RecordID from the source's, so the copy does not share it.
        /// </summary>
        public ColumnID(ColumnID p_objColumnID)
        {
            m_objRecordID = new RecordID(p_objColumnID.m_objRecordID);
            m_strColumnID = p_objColumnID.m_strColumnID;
        }
    }
}

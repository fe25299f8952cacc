/*
 * Describes one column of a stored record: its identifier, constraint and data type text, length,
 * value, name, and unsigned start, end and payload offsets. It also holds overflow page details in
 * a dictionary of OverFlowPageDataInfo entries. Both constructors set only the identifier,
 * constraint text, type text and length. The value, name, offsets and overflow dictionary keep
 * their defaults, so the dictionary is null.
 */
using System;
using System.Collections.Generic;

namespace FileItems
{
    [Serializable]
    public class Column
    {
        public ColumnID m_objColumnID;

        public string m_ColumnConstraints;

        public string m_ColumnDataType;

        public int m_iColumnLength;

        public string m_strColumnValue;

        public string m_strColumnName;

        public UInt64 m_iColumnStartIndex;

        public UInt64 m_iColumnEndIndex;

        public UInt64 m_iColumnPaylodIndex;

        public bool m_bIsOverFlowPage;

        public int m_iOverFlowPageNo;

        public Dictionary<int, OverFlowPageDataInfo> m_ListOfOverFlowPageData;

        public Column()
        {
            m_objColumnID = null;
            m_ColumnConstraints = string.Empty;
            m_ColumnDataType = string.Empty;
            m_iColumnLength = 0;
        }

        public Column(ColumnID p_objColumnID, string p_ColumnConstraints, string p_ColumnDataType, int p_iColumnLen)
        {
            m_objColumnID = p_objColumnID;
            m_ColumnConstraints = p_ColumnConstraints;
            m_ColumnDataType = p_ColumnDataType;
            m_iColumnLength = p_iColumnLen;
        }
    }

    [Serializable]
    public class OverFlowPageDataInfo
    {
        public int m_iOverFlowPageNo;

        public UInt64 m_iOverFlowPageStartOffset;

        public UInt64 m_iOverFlowPageEndOffset;
    }
}

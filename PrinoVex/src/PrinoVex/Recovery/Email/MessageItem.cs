using System;
using PrinoVex.Recovery.Email;
using TORTEZA.MailExaminerCommon;
using log4net;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Data item containing message item properties
    /// </summary>
    [Serializable]
    internal class MessageItem 
    {
        /// <summary>
        /// Holds everything parsed for one message node: the header fields, the table columns and
        /// rows, the pages, the subnode lists and the recipient and attachment tables.
        /// </summary>
        internal int IndexOffset;
        internal int Type;
        internal int RefValue;
        internal long FileOffset;
        internal int Size;
        internal int EnryptionType;
        internal int MapRecordNo;
        internal int MapPageNo;
        internal long MessageID; // Added for implementing Cancel event
        /// <summary>
        /// The Or in the type and member names marks fields that are read under two different
        /// layouts.
        /// </summary>
        internal _7CHeader_Or_TCINFO _7CHeader;
        internal ArrayList _7CColumns;
        internal ArrayList _7CRows;

        [Serializable]
        internal struct PageData
        {
            internal Int16 PageNo;
            internal Int16 PageSize;
            internal Int16 IndexOffset;
            internal Int16 IndexCount;
            internal ArrayList IndexArray;
        }

        [Serializable]
        internal struct _7CCol_Or_TCOLDESC
        {
            internal Int16 RefType;
            internal Int16 ItemType;
            internal Int16 DataOffset;
            internal byte Size;
            internal byte CEB;
        }

        [Serializable]
        internal class _7CHeader_Or_TCINFO
        {
            internal byte Signature;
            internal byte ColsCount;
            /// <summary>
            /// The length is not fixed here, so whoever parses the header must allocate it.
            /// </summary>
            internal Int16[] rgib;
            internal Int32 b5Offset_Or_HidRowIndex;
            internal Int32 Index2Offset_Or_HnidRows;
            internal Int32 unknown_Or_HidIndex;
        }// _7CHeader_Or_TCINFO

        [Serializable]
        internal struct _7CDataElement
        {
            internal Int16 RefType;
            internal Int16 ItemType;
            internal byte[] Data;
        }// _7CDataElement

        /// <summary>
        /// b5 Header
        /// </summary>
        internal struct b5Header
        {
            internal byte Type;
            internal byte IdentifierSize;
            internal byte ValueSize;
            internal byte Level;
            internal Int32 RefValue;
        }// b5Header

        [Serializable]
        internal struct listdata
        {
            internal Int16 ItemNo;
            internal Int16 ItemType;
            internal Int16 RefType;
            internal Int32 RefValue;
            internal Int16 PageNo;
            internal long BeginOffset;
            internal Int32 ItemSize;
            /// <summary>
            /// Typed as object because the payload type depends on ItemType.
            /// </summary>
            internal object Data;
        } // listdata

        internal ArrayList ByteArrPages;
        internal b5Header b5HeaderObj;
        internal ArrayList PDataPages;
        internal ArrayList DataItems;
        internal ArrayList DescIDNodes;
        internal ArrayList SLNodes;
        internal ArrayList SINodes;

        // added for lazy loading
        // The NID Map maps Id --> TC.
        // I.e. given the mapping for a particular item, we can retrieve the corresponding TC.
        // This TC contains pointers to where the subNodes will be.
        internal Dictionary<long, BTreeDescLeafNode> m_dictEmbeddedMessagesNodes;
        // contains the entire description leaf node for each subnode
        // keyed by its Id

        [Serializable]
        internal struct ListDNodeItem
        {
            internal MessageItem ContDNode;
            internal byte[] RawData;
        }// struct ListDNodeItem

        internal System.Data.DataTable attachmentTable;
        internal System.Data.DataTable recipientTable;
        internal System.Data.DataTable attachmentObjectTable;
        /// <summary>
        /// Uses the disk-capable dictionary because one message can have a very large number of
        /// subnode entries.
        /// </summary>
        internal LeafNodeDictionary<long, ListDNodeItem> ListDNodesItemsData;  

        internal AttachFilterOptions  AttachmentFilter;

    } // class MessageItem
} // PrinoVex.Recovery.Email

//-------------------------------*** End of file ***-------------------------------

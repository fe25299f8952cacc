using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Tells whether a node is of type BTreeIndexNode or BTreeDescNode
    /// </summary>
    [Serializable]
    internal enum BtreeNodeType
    {
        /// <summary>
        /// These values start at one, so a zero-initialised field matches no named node type.
        /// </summary>
        IndexNode = 1,
        DescNode = 2,
        IndexLeafNode = 3,
        DescLeafNode = 4,
        IndexBranchNode = 5,
        DescBranchNode = 6,
        Table = 7
    } // enum BtreeNodeType

    /// <summary>
    /// The BTREEINDEXNODE structure specified by [MS-PST] section 2.2.2.7.7.2.1
    /// </summary>
    [Serializable]
    internal struct BtreeDescNode
    {
        /// <summary>
        /// Has the same layout as BTreeIndexNode but is used for descriptor tree nodes.
        /// </summary>
        internal long FileOffset;
        internal int Level;   // Level of node in the BTree from 0 to 3
        internal int NodeCRC;
        internal int ItemCount;
        internal ArrayList Childs;

        /// <summary>
        /// The marshaller expects exactly 512 bytes here, as in the index node struct.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        internal byte[] Data; // Actual data of Type BTree Node

    } // struct BtreeDescNode
} // namespace PrinoVex.Recovery.Email

//-------------------------------*** End of file ***-------------------------------

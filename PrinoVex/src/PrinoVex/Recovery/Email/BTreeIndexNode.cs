using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// The BTREEINDEXNODE structure specified by [MS-PST] section 2.2.2.7.7.2.1
    /// </summary>
    [Serializable]
    internal struct BTreeIndexNode
    {
        /// <summary>
        /// Holds one index node as read from the file; the raw bytes sit in Data and the parsed
        /// children sit in Childs.
        /// </summary>
        internal long FileOffset;
        internal int Level;   // Level of node in the BTree from 0 to 3
        internal int NodeCRC;
        internal int ItemCount;
        internal ArrayList Childs;

        /// <summary>
        /// The marshaller expects exactly 512 bytes here, so a shorter or longer array will not
        /// marshal into this layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        internal byte[] Data; // Actual data of BTree Index node

    } // struct BTreeIndexNode
} // PrinoVex.Recovery.Email

//-------------------------------*** End of file ***-------------------------------

using System;
using System.Collections;


namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Holds the offset and size shared by index leaf entries; the derived class adds the Id.
    /// </summary>
    [Serializable]
    internal class BTreeIndexLeafNodeBase
    {
        internal long Offset;
        internal ushort Size;
        /// <summary>
        /// Neither constructor sets this, so it stays null until a caller assigns it.
        /// </summary>
        internal ArrayList ChildNodes;

        /// <summary>
        /// Default Constructor
        /// </summary>
        internal BTreeIndexLeafNodeBase() { }

        /// <summary>
        /// Parameterised Constructor
        /// </summary>
        internal BTreeIndexLeafNodeBase(BTreeIndexLeafNode objDerived)
        {
            // Copies only Offset and Size, so the Id and ChildNodes of the source are dropped.
            Offset = objDerived.Offset;
            Size = objDerived.Size;
        }
    }

    /// <summary>
    /// The BTREEINDEXLEAFNODE special-purpose type specified in [MS-PST] section 2.2.2.7.7.2.2
    /// </summary>
    [Serializable]
    internal class BTreeIndexLeafNode : BTreeIndexLeafNodeBase
    {
        /// <summary>
        /// Holds one of several kinds of identifier, so its meaning depends on which tree the entry
        /// came from.
        /// </summary>
        internal long Id; // BID/NID/HNID

        /// <summary>
        /// Default Constructor
        /// </summary>
        internal BTreeIndexLeafNode() { }

        /// <summary>
        /// Parameterised Constructor
        /// </summary>
        internal BTreeIndexLeafNode(BTreeIndexLeafNodeBase objBase, long p_Id)
            : base()
        {
            // Takes Offset and Size from the base object, while ChildNodes stays null.
            Id = p_Id;
            Offset = objBase.Offset;
            Size = objBase.Size;
        }

        //---------------------------***END of BTreeIndexLeafNode Class***---------------------------
    } // class BTreeIndexLeafNode
} // namespace PrinoVex.Recovery.Email

//-------------------------------*** End of file ***-------------------------------

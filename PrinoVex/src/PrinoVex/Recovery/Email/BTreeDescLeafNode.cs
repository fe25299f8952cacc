using System;
using System.Collections;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Common for BTreeDescLeafNode and BTreeDescNode
    /// BTREEDESCLEAFNODE structure specified by [MS-PST] section 2.2.2.7.7.3.2
    /// </summary>
    [Serializable]
    internal class BTreeDescLeafNodeBase
    {
        /// <summary>
        /// The default constructor sets both IDs to zero and ChildNodes to null.
        /// </summary>
        internal long DescID;
        internal long ListID;
        internal ArrayList ChildNodes;

        /// <summary>
        /// Default Constructor
        /// </summary>
        internal BTreeDescLeafNodeBase()
        {
            DescID = ListID = 0;
            ChildNodes = null;
        } // constructor 

        /// <summary>
        /// Copy Constructor
        /// </summary>
        internal BTreeDescLeafNodeBase(BTreeDescLeafNode descNode)
        {
            // ChildNodes is copied by reference, so both objects share one list and a change made
            // through either is seen by the other.
            DescID = descNode.DescID;
            ListID = descNode.ListID;
            ChildNodes = descNode.ChildNodes;
        } // Constructor

    } // class BTreeDescLeafNodeBase

    /// <summary>
    /// Adds Id and ParentID to the descriptor leaf data; neither constructor sets either of them.
    /// </summary>
    [Serializable]
    internal class BTreeDescLeafNode : BTreeDescLeafNodeBase
    {
        internal long Id;
        internal int ParentID;

        /// <summary>
        /// Default Constructor
        /// </summary>
        internal BTreeDescLeafNode() { }

        /// <summary>
        /// Parameterised Constructor
        /// </summary>
        internal BTreeDescLeafNode(BTreeDescLeafNodeBase descNodeBase)
        {
            // Copies the base fields only, so Id and ParentID keep their default of zero, and the
            // ChildNodes list is shared with the source.
            DescID = descNodeBase.DescID;
            ListID = descNodeBase.ListID;
            ChildNodes = descNodeBase.ChildNodes;
        } // Constructor

        //---------------------------***END of BTreeDescLeafNode Class***---------------------------
    } // class BTreeDescLeafNode
} // namespace PrinoVex.Recovery.Email

//-------------------------------*** End of file ***-------------------------------

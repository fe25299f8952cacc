/*
 * Holds one item's identifier, file position, size and block kind, plus an untyped list of child
 * nodes for nested entries.
 */
using System;
using System.Collections;

namespace PrinoVex.Recovery.Email
{
    [Serializable]
    internal class GenericItem
    {
        internal long Id;
        internal long FileOffset;
        internal int size;
        internal BlockType itemType;

        // HashEntry Handling
        internal System.Collections.ArrayList ChildNodes;
    }// GenericItem
}// PrinoVex.Recovery.Email

//-------------------------------*** End of file ***-------------------------------

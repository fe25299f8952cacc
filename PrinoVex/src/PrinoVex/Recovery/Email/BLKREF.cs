using System;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// The BLOCKREF structure specified in [MS-PST] section 2.2.2.7.7.3.3.1
    /// </summary>
    [Serializable]
    internal struct BLKREF
    {
        /// <summary>
        /// Holds a block identifier paired with the offset where that block was found.
        /// </summary>
        internal long Id;
        internal long iBlockId;
        internal long iBlockOffset;
    }// BLOCKREF
}// PrinoVex.Recovery.Email

//-------------------------------*** End of file ***-------------------------------

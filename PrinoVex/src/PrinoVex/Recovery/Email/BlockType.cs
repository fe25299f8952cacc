using System;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Block Type enum Added to know correct item type from Location Map
    /// </summary>
    [Serializable]
    internal enum BlockType
    {
        /// <summary>
        /// Starts at one, so a zero-initialised field such as GenericItem.itemType matches no named
        /// member.
        /// </summary>
        BBTType = 0x1,
        NBTType = 0x2,
        PMapType = 0x3,
        AMapType = 0x4,
        BCNorType = 0x5,
        BCCompType = 0x6,
        BCHighType = 0x7,
        _7CNorType = 0x8,
        _7CCompType = 0x9,
        _7CHighType = 0xA,
        XBlockType = 0xB,
        XXBlockType = 0xC,
        SLBlockType = 0xD,
        SIBlockType = 0xE,
    }// BlockType
}// PrinoVex.Recovery.Email

//-------------------------------*** End of file ***-------------------------------

using System;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// FileType Enum 
    /// Our format idendification will use this enum to detect Enum Type
    /// </summary>
    [Serializable]
    internal enum FileType
    {
        /// <summary>
        /// Members up to 4 identify a format, while the larger values are signature codes compared
        /// against the file, so the two groups are not interchangeable.
        /// </summary>
        PSTFile = 0x01,
        PABFile = 0x02,
        OSTFile = 0x03,
        WABFile = 0x04,
        PSTFileType = 0x4D53,
        PABFileType = 0x4241,
        OSTFileType = 0x4F53
    }// FileType
}// PrinoVex.Recovery.Email

//-------------------------------*** End of file ***-------------------------------

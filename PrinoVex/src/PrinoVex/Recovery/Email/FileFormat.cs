using System;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// File Format
    /// Format15 = Exchange 97,98,2000,2002(XP)
    /// Format21 = Exchange 2003
    /// Format23 = Exchange 2007,2010
    /// </summary>
    [Serializable]
    internal enum FileFormat
    {
        /// <summary>
        /// The small values are internal categories, while the hex values match version codes read
        /// from the file.
        /// </summary>
        _32BitFormat = 1,     // 32Bit
        _64BitFormat = 2,     // 64Bit
        _2013BitFormat = 3,    //Microsoft Outlook 2013 Format
        Format32_0e = 0x0E,
        Format32_0f = 0x0F,
        Format64_15 = 0x15,
        Format64_17 = 0x17,        
    }// File Format
}// PrinoVex.Recovery.Email

//-------------------------------*** End of file ***-------------------------------

/*
 * Lists codes for the encryption or compression kind of a block under BC and 7C headings, plus X,
 * XX, SL and SI block kinds and Invalid.
 */
using System;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Encryption Type for BC(NDB)
    /// </summary>
    [Serializable]
    internal enum EncryptionType
    {
        EncryptNoBC = 0x00,
        EncryptCompressibleBC = 0x01,
        EncryptHighBC = 0x02,
        /// <summary>
        /// The two Deflate members take 0x0B and 0x0C, above the 0x00 to 0x0A range the other
        /// members fill.
        /// </summary>
        EncryptDeflateBC = 0xB,
        EncryptNo7C = 0x08,
        EncryptCompressible7C = 0x09,
        EncryptHigh7C = 0x0A,
        EncryptDeflate7C = 0x0C,
        XBlock = 0x03,
        XXBlock = 0x04,
        SLBlock = 0x05,
        SIBlock = 0x06,
        Invalid = 0x07
    }// Encryption Type
}// PrinoVex.Recovery.Email

//-------------------------------*** End of file ***-------------------------------

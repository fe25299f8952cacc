/*
 * Carries one decryption request into Decrypt; the constructor only copies its arguments. For PGP,
 * m_input is armored text when m_inStringFormat is true and a file path otherwise, with
 * m_privateKeyFile a secret key ring. For SMIME, m_input is an .eml path and m_privateKeyFile a
 * .pfx.
 */
using TORTEZA.MailExaminerCommon;

namespace Decryption
{
    public class DecryptParam
    {
        internal string m_input;
        internal string m_privateKeyFile;
        internal string m_passPhrase;
        internal string m_outputFile;
        internal bool m_inStringFormat;
        internal EncryptionMethods m_enmu_encryptionAlgorithm = EncryptionMethods.None;

        public DecryptParam(string p_input, string p_privateKeyFile, string p_passPhrase, string p_outputFile, 
                                                        bool p_inStringFormat, EncryptionMethods p_enmu_encryptionAlgorithm)
        {
            m_input = p_input;
            m_privateKeyFile = p_privateKeyFile;
            m_passPhrase = p_passPhrase;
            m_outputFile = p_outputFile;
            m_inStringFormat = p_inStringFormat;
            m_enmu_encryptionAlgorithm = p_enmu_encryptionAlgorithm;
        }
    }
}

/*
 * The result is filled in by Decrypt and Validation; setError sets the success flag and the
 * message together, for success as well as failure.
 */
namespace Decryption
{
    public class DecryptReturnParam
    {
        public string m_errorMessage;
        public string m_decryptedData;
        public bool m_isDecrypted;

        internal void setError(bool p_isDecrypted, string p_message)
        {
            m_isDecrypted = p_isDecrypted;
            m_errorMessage = p_message;
        }

        internal DecryptReturnParam()
        {
            this.m_isDecrypted = false;
            this.m_errorMessage = null;
            this.m_decryptedData = null;
        }
    }
    
}

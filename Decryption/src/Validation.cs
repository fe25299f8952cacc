/*
 * Checks run before decryption. Each check returns true on success; on failure it logs an
 * exception, writes the exception's message into the shared DecryptReturnParam through
 * setError(false, ...) and returns false. The checks look only at strings, extensions and file
 * existence, never at file contents.
 */
using System;
using Logger;
using System.IO;

namespace Decryption
{
    class Validation
    {
        /// <summary>
        /// Accepts only bodies that begin with the same armor header and Version line that
        /// isOpenPGPEncrypted looks for; a null or empty body fails.
        /// </summary>
        internal bool ValidatePGPBody(ExceptionLogger m_objLog, String p_body,DecryptReturnParam object_Return)
        {
            String l_pgpHeader = "-----BEGIN PGP MESSAGE-----" + Environment.NewLine + "Version: Encryptomatic OpenPGP Add-in for MS Outlook";
            if (!string.IsNullOrEmpty(p_body))
            {
                if (p_body.StartsWith(l_pgpHeader))
                {
                    return true;
                }
            }
            // ArgumentNullException's single string argument is the parameter name, so the
            // recorded message is the framework's null-argument text with "Invalid Body" inside
            // it.
            ArgumentNullException nuex = new ArgumentNullException("Invalid Body");
            m_objLog.LogError("Validation{}", "ValidatePGPBody", nuex);
            object_Return.setError(false, nuex.Message);
            return false;
        }

        internal bool ValidatePrivateKey(ExceptionLogger m_objLog, string m_privateKeyFile, DecryptReturnParam object_Return)
        {
            // File.Exists is also false for null, empty or inaccessible paths, so those cases are
            // reported as not found too.
            if (!File.Exists(m_privateKeyFile))
            {
                FileNotFoundException fnfEx = new FileNotFoundException("Private Key File[" + m_privateKeyFile + "] not found.");
                m_objLog.LogError("Validation{}", "ValidatePrivateKey", fnfEx);
                object_Return.setError(false, fnfEx.Message);
                return false;
            }
            else
            {
                return true;
            }
        }

        internal bool ValidateInputFile(ExceptionLogger p_objLog, string p_inputFile,DecryptReturnParam object_Return)
        {
            if (!File.Exists(p_inputFile))
            {
                FileNotFoundException fnfEx = new FileNotFoundException("Input File[" + p_inputFile + "] not found.");
                p_objLog.LogError("Validation{}", "ValidateInputFile", fnfEx);
                object_Return.setError(false, fnfEx.Message);
                return false;
            }
            else
            {
                return true;
            }
        }

        internal bool ValidateOutputFilePath(ExceptionLogger p_objLog, string p_outputFile,DecryptReturnParam object_Return)
        {
            // Only emptiness is checked; the directory need not exist, so a bad path fails later
            // when the file is created.
            if (string.IsNullOrEmpty(p_outputFile))
            {
                ArgumentNullException nuex = new ArgumentNullException("Invalid Output File[" + p_outputFile + "] path.");
                p_objLog.LogError("Validation{}", "ValidateOutputFilePath", nuex);
                object_Return.setError(false, nuex.Message);
                return false;
            }
            else
            {
                return true;
            }
        }

        internal bool bool_IsEml(ExceptionLogger p_objLog, string p_sFilePath,DecryptReturnParam object_Return)
        {
            // The extension test runs first. The existence check, which records its own error,
            // runs only for .eml paths, and this method's message then replaces that error.
            if (!(Path.GetExtension(p_sFilePath).Equals(".eml", StringComparison.InvariantCultureIgnoreCase) && bool_ISvalid_path(p_objLog, p_sFilePath, object_Return)))
            {
                ArgumentNullException nuex = new ArgumentNullException("Invalid Output File[" + p_sFilePath + "] path.");
                p_objLog.LogError("Validation{}", "bool_validate_path", nuex);
                object_Return.setError(false, nuex.Message);
                return false;
            }
            return true;
        }
        internal bool bool_IsPfx(ExceptionLogger p_objLog, string p_sFilePath,DecryptReturnParam object_Return)
        {
            // Works the same as bool_IsEml but for the .pfx extension, which is also matched
            // case-insensitively.
            if (!(Path.GetExtension(p_sFilePath).Equals(".Pfx", StringComparison.InvariantCultureIgnoreCase) && bool_ISvalid_path(p_objLog, p_sFilePath, object_Return)))
            {
                ArgumentNullException nuex = new ArgumentNullException("Invalid Output File[" + p_sFilePath + "] path.");
                p_objLog.LogError("Validation{}", "bool_validate_path", nuex);
                object_Return.setError(false, nuex.Message);
                return false;
            }
            return true;
        }
        internal bool bool_ISvalid_path(ExceptionLogger p_objLog, string p_sFilePath,DecryptReturnParam object_Return)
        {
            // Any missing file fails here, whatever its extension.
            if (!File.Exists(p_sFilePath))
            {
                ArgumentNullException nuex = new ArgumentNullException("Invalid Output File[" + p_sFilePath + "] path.");
                p_objLog.LogError("Validation{}", "bool_validate_path", nuex);
                object_Return.setError(false, nuex.Message);
                return false;
            }
            return true;
        }
    }
}

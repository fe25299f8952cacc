/*
 * Decrypts OpenPGP content and S/MIME .eml files, and guesses which of the two a mail item uses.
 * DecryptContent dispatches on the requested method. The PGP paths check their inputs with
 * Validation, open the input and the key ring as streams and hand them to DecryptStream.
 * DecryptStream finds a matching secret key, unwraps optional compression and passes the literal
 * data to WriteDecryptContent, which produces a string or an output file. The S/MIME path loads a
 * PFX and the eml through the Chilkat Email object and writes the result back over the input
 * through a temporary file. Outcomes are reported through setError on one DecryptReturnParam per
 * call, and failures are also logged through m_objLog; DetectEncrypt only inspects a Mail's bodies
 * and attachments.
 */
using System;
using System.Text;
using System.IO;
using Logger;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Utilities.IO;
using Chilkat;
using System.Security.Cryptography.X509Certificates;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace Decryption
{
    /// <summary>
    /// Its only state is the logger, so nothing carries over between decryption calls.
    /// </summary>
    public class Decrypt
    {
        /// <summary>
        /// Shared by every method here and handed to each Validation call, so all failures go to
        /// the same log.
        /// </summary>
        public ExceptionLogger m_objLog = new ExceptionLogger("");

        /// <summary>
        /// Returns the result built by the chosen path, or null when the method is not one of the
        /// three cases handled below.
        /// </summary>
        public DecryptReturnParam DecryptContent(DecryptParam p_obj)
        {
            DecryptReturnParam l_returnObject = null;
            try
            {
                switch (p_obj.m_enmu_encryptionAlgorithm)
                {
                    // OpenPGP and SMIME_1 both take the PGP path; m_inStringFormat decides whether
                    // m_input holds the armored text itself or the path of an encrypted file.
                    case EncryptionMethods.OpenPGP:
                    case EncryptionMethods.SMIME_1:
                        if (p_obj.m_inStringFormat)
                            l_returnObject = DecryptString_PGP(p_obj);
                        else
                            l_returnObject = DecryptFile_PGP(p_obj);
                        break;
                    // SMIME always means an .eml file plus a PFX, whatever m_inStringFormat says.
                    case EncryptionMethods.SMIME:
                        l_returnObject = DecryptEml_SMIME(p_obj);
                        break;
                }
            }
            catch (Exception Ex)
            {
                m_objLog.LogError("Decryption{}", Constants.DecryptFileLogMsg, Ex);
                l_returnObject.setError(false, Ex.Message);
            }
            return l_returnObject;
        }

        /// <summary>
        /// Decrypts armored text carried in m_input itself rather than a path to it, and returns
        /// null only when p_obj is null.
        /// </summary>
        internal DecryptReturnParam DecryptString_PGP(DecryptParam p_obj)
        {
            DecryptReturnParam l_returnObject = null;
            Validation l_validator = null;
            byte[] l_byteInputStream = null;
            MemoryStream l_inputStream = null;
            try
            {
                // A null request yields null because no result object exists yet.
                if (p_obj == null)
                    return l_returnObject;

                l_returnObject = new DecryptReturnParam();
                l_validator = new Validation();

                // Validates the Body.
                if (l_validator.ValidatePGPBody(m_objLog, p_obj.m_input,l_returnObject))
                {
                    // Validates the Private key.
                    if (l_validator.ValidatePrivateKey(m_objLog, p_obj.m_privateKeyFile,l_returnObject))
                    {
                        // Validates the output file path.
                        if (!p_obj.m_inStringFormat)
                        {
                            // The output path is required only when the plaintext is to be written
                            // to a file.
                            if (!l_validator.ValidateOutputFilePath(m_objLog, p_obj.m_outputFile, l_returnObject))
                                return l_returnObject;
                        }
                    }
                }

                // Armored PGP text is plain ASCII, so ASCII encoding gives the bytes the decoder
                // expects; any non-ASCII character would become '?'.
                l_byteInputStream = System.Text.ASCIIEncoding.ASCII.GetBytes(p_obj.m_input);
                l_inputStream = new MemoryStream(l_byteInputStream);
                // The key ring file is opened for this call only and is closed when DecryptStream
                // returns.
                using (Stream l_keyInputStream = File.OpenRead(p_obj.m_privateKeyFile))
                {
                    // DecryptStream records its own failure messages, so only success is set here,
                    // and on success this text is stored as m_errorMessage.
                    if (DecryptStream(l_inputStream, l_keyInputStream, p_obj.m_passPhrase, p_obj.m_outputFile, p_obj.m_inStringFormat, l_returnObject))
                        l_returnObject.setError(true, "Successfully Decrypted.");
                }
            }
            catch (Exception ex)
            {
                m_objLog.LogError("Decryption{}", Constants.DecryptFileLogMsg, ex);
                l_returnObject.setError(false, ex.Message);
            }
            return l_returnObject;
        }

        /// <summary>
        /// Same flow as DecryptString_PGP, but m_input names an encrypted file, armored or binary,
        /// that is opened as a stream.
        /// </summary>
        internal DecryptReturnParam DecryptFile_PGP(DecryptParam p_obj)
        {
            DecryptReturnParam l_returnObject = null;
            try
            {
                if (p_obj == null)
                    return l_returnObject;

                l_returnObject = new DecryptReturnParam();
                Validation l_validator = new Validation();
                // Only the file's existence is checked here; whether it really holds PGP data is
                // found out inside DecryptStream.
                if (l_validator.ValidateInputFile(m_objLog, p_obj.m_input,l_returnObject))
                {
                    if (l_validator.ValidatePrivateKey(m_objLog, p_obj.m_privateKeyFile,l_returnObject))
                    {
                        if (!p_obj.m_inStringFormat)
                        {
                            if (!l_validator.ValidateOutputFilePath(m_objLog, p_obj.m_outputFile,l_returnObject))
                                return l_returnObject;
                        }
                    }
                }
                
                // Both streams stay open until DecryptStream has finished writing its output, and
                // the using blocks then close them.
                using (Stream l_inputStream = File.OpenRead(p_obj.m_input))
                {
                    using (Stream l_keyInputStream = File.OpenRead(p_obj.m_privateKeyFile))
                    {

                        if (DecryptStream(l_inputStream, l_keyInputStream, p_obj.m_passPhrase, p_obj.m_outputFile, p_obj.m_inStringFormat, l_returnObject))
                            l_returnObject.setError(true, "Successfully Decrypted.");
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLog.LogError("Decryption{}", Constants.DecryptFileLogMsg, ex);
                l_returnObject.setError(false, ex.Message);
            }
            return l_returnObject;
        }

        /// <summary>
        /// Core PGP decryption for both PGP entry points. It returns true once the plaintext is in
        /// p_outputFile or in object_Return.m_decryptedData, and false after recording an error.
        /// Only PgpException is caught at this level; any other exception reaches the caller's
        /// catch, which logs it and records its message.
        /// </summary>
        internal bool DecryptStream(Stream p_inputStream, Stream p_privateKeyStream, string p_passPhrase, string p_outputFile, bool p_inString, DecryptReturnParam object_Return)
        {
            PgpObjectFactory l_objPgpFactory = null;
            PgpEncryptedDataList l_objEncData = null;
            PgpObject l_objObject = null;
            PgpPrivateKey l_objPrivateKey = null;
            PgpPublicKeyEncryptedData l_objEncryptedData = null;
            PgpSecretKeyRingBundle l_objPgpSec = null;
            try
            {
                // GetDecoderStream accepts either ASCII armor or raw binary packets, so string and
                // file input share this path.
                l_objPgpFactory = new PgpObjectFactory(PgpUtilities.GetDecoderStream(p_inputStream));
                try
                {
                    // A key file that cannot be parsed as a secret key ring bundle is reported as
                    // a key error, apart from body errors.
                    l_objPgpSec = new PgpSecretKeyRingBundle(PgpUtilities.GetDecoderStream(p_privateKeyStream));
                }
                catch (Exception ex)
                {
                    m_objLog.LogError("Decryption{}", "DecryptStream", "Invalid Private key - " + ex);
                    object_Return.setError(false, "Invalid Private key");
                    return false;
                }
                try
                {
                    if (l_objPgpFactory != null)
                        l_objObject = l_objPgpFactory.NextPgpObject();
                }
                catch (Exception Ex)
                {
                    m_objLog.LogError("Decryption{}", "DecryptStream", "Invalid Body Content - " + Ex);
                    object_Return.setError(false, "Invalid Body Content");
                    return false;
                }

                // the first object might be a PGP marker packet.
                if (l_objObject is PgpEncryptedDataList)
                    l_objEncData = (PgpEncryptedDataList)l_objObject;
                else
                    l_objEncData = (PgpEncryptedDataList)l_objPgpFactory.NextPgpObject();

                // find the secret key
                foreach (PgpPublicKeyEncryptedData pubKeyData in l_objEncData.GetEncryptedDataObjects())
                {
                    // Each recipient entry names the id of the key it was encrypted to, and the
                    // first id found in the ring whose private key can be extracted wins. Example:
                    // for a message encrypted to keys A and B with only B in the ring, A yields
                    // null and B is used.
                    l_objPrivateKey = FindSecretKey(l_objPgpSec, pubKeyData.KeyId, p_passPhrase.ToCharArray());

                    if (l_objPrivateKey != null)
                    {
                        l_objEncryptedData = pubKeyData;
                        break;
                    }
                }
                // No recipient of the message matched any key in the ring.
                if (l_objPrivateKey == null)
                {
                    ArgumentException l_objArgEx = new ArgumentException("Secret key for message not found.");
                    m_objLog.LogError("Decryption{}", "DecryptStream", l_objArgEx);
                    object_Return.setError(false, l_objArgEx.Message);
                    return false;
                }


                PgpObjectFactory l_objPgpFactory_next = null;
                // GetDataStream with the matched private key gives the decrypted packet stream,
                // which is parsed again for the inner objects.
                using (Stream l_objInputStream = l_objEncryptedData.GetDataStream(l_objPrivateKey))
                {
                    l_objPgpFactory_next = new PgpObjectFactory(l_objInputStream);
                }
                l_objObject = l_objPgpFactory_next.NextPgpObject();

                // if its compressed the get the object in uncompresssed form.
                if (l_objObject is PgpCompressedData)
                {
                    // Compressed data wraps the real packets, so a second factory reads the
                    // packets inside it.
                    PgpCompressedData l_objCompData = (PgpCompressedData)l_objObject;
                    PgpObjectFactory l_objPgpFact_inCompress = null;
                    using (Stream l_objDataStream = l_objCompData.GetDataStream())
                    {
                        l_objPgpFact_inCompress = new PgpObjectFactory(l_objDataStream);
                    }

                    l_objObject = l_objPgpFact_inCompress.NextPgpObject();

                    // A signed message puts a one-pass signature list before the literal data; the
                    // list is skipped and the signature is never checked here.
                    if (l_objObject is PgpOnePassSignatureList)
                    {
                        l_objObject = l_objPgpFact_inCompress.NextPgpObject();
                        PgpLiteralData l_objLitData = null;
                        l_objLitData = (PgpLiteralData)l_objObject;
                        if (!WriteDecryptContent(l_objLitData, p_inString, p_outputFile, object_Return))
                            return false;
                    }
                    else
                    {
                        // Otherwise the first inner object must be literal data, or the cast
                        // throws and the exception reaches the caller.
                        PgpLiteralData l_objLitData = null;
                        l_objLitData = (PgpLiteralData)l_objObject;
                        if (!WriteDecryptContent(l_objLitData, p_inString, p_outputFile, object_Return))
                            return false;
                    }
                }
                else if (l_objObject is PgpLiteralData)
                {
                    // Uncompressed literal data is written out directly.
                    PgpLiteralData l_objLitData = (PgpLiteralData)l_objObject;
                    if (!WriteDecryptContent(l_objLitData, p_inString, p_outputFile, object_Return))
                        return false;
                }
                else if (l_objObject is PgpOnePassSignatureList)
                {
                    // An uncompressed signed message is rejected rather than unwrapped.
                    PgpException l_objPgpEx = new PgpException("Encrypted message contains a signed message - not literal data.");
                    m_objLog.LogError("Decryption{}", "DecryptStream", l_objPgpEx);
                    object_Return.setError(false, l_objPgpEx.Message);
                    return false;
                }
                else
                {
                    PgpException l_objPgpEx = new PgpException("Message is not a simple encrypted file - type unknown.");
                    m_objLog.LogError("Decryption{}", "DecryptStream", l_objPgpEx);
                    object_Return.setError(false, l_objPgpEx.Message);
                    return false;
                }

                // check the modification detection code of the decrypted message.
                if (l_objEncryptedData.IsIntegrityProtected() && !l_objEncryptedData.Verify())
                {
                    // The integrity check runs only after the plaintext has been written, so a
                    // failure has to undo the result: the string is cleared and any output file is
                    // deleted. Messages without integrity protection skip this check.
                    object_Return.m_decryptedData = null;
                    if (!p_inString && File.Exists(p_outputFile))
                        File.Delete(p_outputFile);
                    PgpException l_objPgpEx = new PgpException("Message failed integrity check.");
                    m_objLog.LogError("Decryption{}", "DecryptStream", l_objPgpEx);
                    object_Return.setError(false, l_objPgpEx.Message);
                    return false;
                }
                return true;
            }
            catch (PgpException Ex)
            {
                // PGP library errors raised anywhere above end here and are recorded with the
                // library's own message.
                m_objLog.LogError("Decryption{}", "DecryptStream", Ex);
                object_Return.setError(false, Ex.Message);
                return false;
            }
        }
        
        /// <summary>
        /// Decrypts an S/MIME .eml in place: m_input is the eml path, m_privateKeyFile a .pfx and
        /// m_passPhrase its password, while m_outputFile and m_inStringFormat are not used.
        /// </summary>
        internal DecryptReturnParam DecryptEml_SMIME(DecryptParam p_obj)
        {
            DecryptReturnParam l_returnObject = null;
            try
            {
                if (p_obj == null)
                    return l_returnObject;

                l_returnObject = new DecryptReturnParam();
                Validation l_validator = new Validation();
                // Both checks need the right extension and an existing file; either failure leaves
                // its message on l_returnObject, which is then returned.
                if (l_validator.bool_IsEml(m_objLog, p_obj.m_input, l_returnObject))
                {
                    if (l_validator.bool_IsPfx(m_objLog, p_obj.m_privateKeyFile, l_returnObject))
                    {
                        string f_PfxFilePath = p_obj.m_privateKeyFile;
                        string f_PfxPwd = p_obj.m_passPhrase;
                        Email obj_email = new Email();
                        bool l_bool_confirm;

                        // A false result means the PFX could not be loaded with the given
                        // password.
                        l_bool_confirm = obj_email.AddPfxSourceFile(f_PfxFilePath, f_PfxPwd);
                        if (!l_bool_confirm)
                        {
                            ArgumentNullException l_error = new ArgumentNullException("Invalid Certificate or Password");
                            m_objLog.LogError("Validation{}", "bool_validate_path", l_error);
                            l_returnObject.setError(false, l_error.Message);
                            return l_returnObject;
                        }
                        // The eml is loaded only after the PFX has been added; a false result
                        // means the file could not be loaded.
                        l_bool_confirm = obj_email.LoadEml(p_obj.m_input);
                        if (!l_bool_confirm)
                        {
                            ArgumentNullException l_error = new ArgumentNullException("Unalbe to load " + p_obj.m_input + " Eml");
                            m_objLog.LogError("Validation{}", "bool_validate_path", l_error);
                            l_returnObject.setError(false, l_error.Message);
                            return l_returnObject;
                        }
                        // The input file is overwritten; on success the message is null and
                        // m_decryptedData stays null.
                        SaveDecryptedEml(obj_email, p_obj.m_input);
                        l_returnObject.setError(true, null);
                    }
                }
            }
            catch (Exception Ex)
            {
                m_objLog.LogError("Decryption{}", "DecryptEml", Ex);
                l_returnObject.setError(false, Ex.Message);
            }
            return l_returnObject;
        }

        /// <summary>
        /// Returns null when the bundle has no key with this id; otherwise returns the private key
        /// unlocked with the passphrase, and any extraction error is thrown to DecryptStream.
        /// </summary>
        private PgpPrivateKey FindSecretKey(PgpSecretKeyRingBundle pgpSec, long keyId, char[] pass)
        {
            PgpSecretKey l_pgpSecKey = pgpSec.GetSecretKey(keyId);

            if (l_pgpSecKey == null)
                return null;
            else
                return l_pgpSecKey.ExtractPrivateKey(pass);
        }
        
        /// <summary>
        /// Saves to a sibling temp file first, so the original eml is deleted only after the new
        /// content has been saved; for example, a.eml is saved as a.eml.tmp and then renamed to
        /// a.eml.
        /// </summary>
        private void SaveDecryptedEml(Email p_email, string f_strEmlFilePath)
        {
            try
            {
                string l_strTempPath = f_strEmlFilePath + ".tmp";
                bool l_bool_confirm = p_email.SaveEml(l_strTempPath);
                if (!l_bool_confirm)
                {
                    throw new Exception("Error while Saving Decrypted Eml");
                }

                // File.Move does not overwrite an existing target, so the original has to be
                // removed first.
                if (File.Exists(f_strEmlFilePath))
                    File.Delete(f_strEmlFilePath);
                File.Move(l_strTempPath, f_strEmlFilePath);
            }
            catch (Exception Ex)
            {
                m_objLog.LogError("Decryption{}", "SaveDecryptedEml", Ex.Message);
                // Rethrown so that DecryptEml_SMIME records the failure on its result.
                throw;
            }
        }

        /// <summary>
        /// Reads the literal packet's content. In string mode the whole plaintext goes into
        /// object_Return.m_decryptedData; otherwise it is copied byte for byte into p_outputFile.
        /// </summary>
        internal bool WriteDecryptContent(PgpLiteralData p_literalData, bool p_inString, string p_outputFile, DecryptReturnParam object_Return)
        {
            try
            {
                Stream l_dataInputStream = p_literalData.GetInputStream();
                if (p_inString)
                {
                    // StreamReader decodes as UTF-8 unless a byte order mark names another
                    // encoding.
                    StreamReader l_reader = new StreamReader(l_dataInputStream);
                    object_Return.m_decryptedData = l_reader.ReadToEnd();
                }
                else
                {
                    // File.Create replaces any existing file at this path.
                    Stream l_outputFileStream = File.Create(p_outputFile);
                    Streams.PipeAll(l_dataInputStream, l_outputFileStream);
                    l_outputFileStream.Close();
                }

                return true;
            }
            catch (PgpException Ex)
            {
                // Both kinds of failure are logged and recorded the same way; false tells
                // DecryptStream to stop.
                m_objLog.LogError("Decryption{}", "WriteDecryptContent", Ex);
                object_Return.setError(false, Ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                m_objLog.LogError("Decryption{}", "WriteDecryptContent", ex);
                object_Return.setError(false, ex.Message);
                return false;
            }
        }

        

        /// <summary>
        /// Judges the scheme from the message alone: OpenPGP is tested before S/MIME, and None is
        /// returned when neither matches. object_item must be a Mail, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public EncryptionMethods DetectEncrypt(detectAlogrithmParams pObject_Params)
        {
            if (isOpenPGPEncrypted((Mail)pObject_Params.object_item))
            {
                return EncryptionMethods.OpenPGP;
            }
            else if (isSMIMEEncrypted((Mail)pObject_Params.object_item))
            {
                return EncryptionMethods.SMIME;
            }
            else
            {
                return EncryptionMethods.None;
            }
        }



        /// <summary>
        /// Only the first non-empty form is tested, in the order Body, RTFBody, HTMLBody, then
        /// attachments, so a non-empty Body without the header returns false even when a .pgp
        /// attachment exists.
        /// </summary>
        private bool isOpenPGPEncrypted(Mail p_objMail)
        {
            if (!string.IsNullOrEmpty(p_objMail.Body))
            {
                // A match needs the armor header, the platform newline and then this exact Version
                // line at the very start of the body.
                string l_strPgpHeader = "-----BEGIN PGP MESSAGE-----" + Environment.NewLine + "Version: Encryptomatic OpenPGP Add-in for MS Outlook";

                if (p_objMail.Body.StartsWith(l_strPgpHeader))
                    return true;
            }
            else if (!string.IsNullOrEmpty(p_objMail.RTFBody))
            {
                // A fixed RTF prefix that must match the start of RTFBody character for character.
                string l_strPgpHeader = "{\\rtf1\\ansi\\ansicpg1252\\fromtext \\fbidis \\deff0{\\fonttbl\n\r" +
                    "{\\f0\\fswiss Arial;}\n\r" +
                    "{\\f1\\fmodern Courier New;}\n\r" +
                    "{\\f2\\fnil\\fcharset2 Symbol;}\n\r" +
                    "{\\f3\\fmodern\\fcharset0 Courier New;}}\n\r" +
                    "{\\colortbl\\red0\\green0\\blue0;\\red0\\green0\\blue255;}\n\r" +
                    "\\uc1\\pard\\plain\\deftab360 \\f0\\fs20 -----BEGIN PGP MESSAGE-----\\par\n\r" +
                    "Version: Encryptomatic OpenPGP Add-in for MS Outlook 2.5.1.0";

                if (p_objMail.RTFBody.StartsWith(l_strPgpHeader))
                    return true;
            }
            else if (!string.IsNullOrEmpty(p_objMail.HTMLBody))
            {
                // An HTML body is never treated as PGP.
                return false;
            }
            else if (p_objMail.AttachmentCount > 0)
            {
                // Only the first attachment's name is tested, and case-sensitively, so "x.PGP"
                // does not match.
                Attachment l_objFirstAttachment = (Attachment)p_objMail.Attachments[0];
                return (l_objFirstAttachment.DisplayName.EndsWith(".pgp"));
            }
            return false;
        }

        /// <summary>
        /// True only for exactly one attachment whose display name is exactly "smime.p7m", compared
        /// case-sensitively.
        /// </summary>
        private bool isSMIMEEncrypted(Mail p_objMail)
        {
            if (p_objMail.Attachments != null)
            {
                if (p_objMail.Attachments.Count == 1)
                {
                    Attachment l_objFirstAttachment = (Attachment)p_objMail.Attachments[0];
                    if (l_objFirstAttachment.DisplayName != null)
                    {
                        if (l_objFirstAttachment.DisplayName.Equals("smime.p7m"))
                            return true;
                    }
                }
            }
            return false;
        }
    }
}

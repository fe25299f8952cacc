using System;
using System.Collections;
using System.IO;
using System.Text;
using Decryption;
using MimeKit;
using MimeKit.Cryptography;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace MailExaminer.Tests.Decryption
{
    public class DecryptTests
    {
        private const string Text = "secret text";
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "dec-" + Guid.NewGuid().ToString("N"));

        public DecryptTests()
        {
            Directory.CreateDirectory(m_strDir);
        }

        private static AsymmetricCipherKeyPair NewRsaKey()
        {
            RsaKeyPairGenerator l_objGen = new RsaKeyPairGenerator();
            l_objGen.Init(new RsaKeyGenerationParameters(BigInteger.ValueOf(0x10001), new SecureRandom(), 1024, 12));
            return l_objGen.GenerateKeyPair();
        }

        // Writes a secret key ring protected by "pass" and returns an armored message encrypted for it.
        private string NewPgpMessage(out string p_strKeyFile)
        {
            PgpKeyPair l_objPair = new PgpKeyPair(PublicKeyAlgorithmTag.RsaGeneral, NewRsaKey(), DateTime.UtcNow);
            PgpSecretKey l_objSecret = new PgpSecretKey(PgpSignature.DefaultCertification, l_objPair, "test", SymmetricKeyAlgorithmTag.Aes256,
                "pass".ToCharArray(), true, null, null, new SecureRandom());
            p_strKeyFile = Path.Combine(m_strDir, "secring.gpg");
            File.WriteAllBytes(p_strKeyFile, l_objSecret.GetEncoded());

            byte[] l_bytes = Encoding.ASCII.GetBytes(Text);
            MemoryStream l_objOut = new MemoryStream();
            using (ArmoredOutputStream l_objArmor = new ArmoredOutputStream(l_objOut))
            {
                PgpEncryptedDataGenerator l_objEnc = new PgpEncryptedDataGenerator(SymmetricKeyAlgorithmTag.Aes256, true, new SecureRandom());
                l_objEnc.AddMethod(l_objSecret.PublicKey);
                using (Stream l_objEncOut = l_objEnc.Open(l_objArmor, new byte[4096]))
                using (Stream l_objCompOut = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip).Open(l_objEncOut))
                using (Stream l_objLitOut = new PgpLiteralDataGenerator().Open(l_objCompOut, PgpLiteralData.Binary, "msg.txt", l_bytes.Length, DateTime.UtcNow))
                    l_objLitOut.Write(l_bytes, 0, l_bytes.Length);
            }
            return Encoding.ASCII.GetString(l_objOut.ToArray());
        }

        // Writes a .pfx (password "pwd") for a self-signed certificate and an .eml enveloped for it.
        private string NewSmimeEml(out string p_strPfx)
        {
            AsymmetricCipherKeyPair l_objKey = NewRsaKey();
            X509V3CertificateGenerator l_objGen = new X509V3CertificateGenerator();
            X509Name l_objName = new X509Name("CN=Test");
            l_objGen.SetSerialNumber(BigInteger.One);
            l_objGen.SetIssuerDN(l_objName);
            l_objGen.SetSubjectDN(l_objName);
            l_objGen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            l_objGen.SetNotAfter(DateTime.UtcNow.AddYears(1));
            l_objGen.SetPublicKey(l_objKey.Public);
            X509Certificate l_objCert = l_objGen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", l_objKey.Private));

            Pkcs12Store l_objStore = new Pkcs12StoreBuilder().Build();
            l_objStore.SetKeyEntry("test", new AsymmetricKeyEntry(l_objKey.Private), new[] { new X509CertificateEntry(l_objCert) });
            p_strPfx = Path.Combine(m_strDir, "cert.pfx");
            using (Stream l_objFile = File.Create(p_strPfx))
                l_objStore.Save(l_objFile, "pwd".ToCharArray(), new SecureRandom());

            MimeMessage l_objMsg = new MimeMessage();
            l_objMsg.Subject = "s";
            using (TemporarySecureMimeContext l_objCtx = new TemporarySecureMimeContext())
                l_objMsg.Body = ApplicationPkcs7Mime.Encrypt(l_objCtx, new CmsRecipientCollection { new CmsRecipient(l_objCert) }, new TextPart("plain") { Text = Text });
            string l_strEml = Path.Combine(m_strDir, "mail.eml");
            l_objMsg.WriteTo(l_strEml);
            return l_strEml;
        }

        [Fact]
        public void Pgp_StringMode_ReturnsPlainText()
        {
            string l_strMessage = NewPgpMessage(out string l_strKey);
            DecryptReturnParam l_objResult = new Decrypt().DecryptContent(new DecryptParam(l_strMessage, l_strKey, "pass", null, true, EncryptionMethods.OpenPGP));
            Assert.True(l_objResult.m_isDecrypted, l_objResult.m_errorMessage);
            Assert.Equal(Text, l_objResult.m_decryptedData);
        }

        [Fact]
        public void Pgp_FileMode_WritesOutputFile()
        {
            string l_strInput = Path.Combine(m_strDir, "msg.asc"), l_strOutput = Path.Combine(m_strDir, "msg.txt");
            File.WriteAllText(l_strInput, NewPgpMessage(out string l_strKey));
            DecryptReturnParam l_objResult = new Decrypt().DecryptContent(new DecryptParam(l_strInput, l_strKey, "pass", l_strOutput, false, EncryptionMethods.OpenPGP));
            Assert.True(l_objResult.m_isDecrypted, l_objResult.m_errorMessage);
            Assert.Equal(Text, File.ReadAllText(l_strOutput));
        }

        [Fact]
        public void Smime_DecryptsEmlInPlace()
        {
            string l_strEml = NewSmimeEml(out string l_strPfx);
            DecryptReturnParam l_objResult = new Decrypt().DecryptContent(new DecryptParam(l_strEml, l_strPfx, "pwd", null, false, EncryptionMethods.SMIME));
            Assert.True(l_objResult.m_isDecrypted, l_objResult.m_errorMessage);
            Assert.Equal(Text, MimeMessage.Load(l_strEml).TextBody);
        }

        [Fact]
        public void WrongPassword_IsReported()
        {
            string l_strMessage = NewPgpMessage(out string l_strKey);
            DecryptReturnParam l_objPgp = new Decrypt().DecryptContent(new DecryptParam(l_strMessage, l_strKey, "wrong", null, true, EncryptionMethods.OpenPGP));
            Assert.False(l_objPgp.m_isDecrypted);
            Assert.Contains("Checksum mismatch", l_objPgp.m_errorMessage);

            string l_strEml = NewSmimeEml(out string l_strPfx);
            DecryptReturnParam l_objSmime = new Decrypt().DecryptContent(new DecryptParam(l_strEml, l_strPfx, "wrong", null, false, EncryptionMethods.SMIME));
            Assert.False(l_objSmime.m_isDecrypted);
            Assert.Contains("Invalid Certificate or Password", l_objSmime.m_errorMessage);
        }

        private static EncryptionMethods Detect(Mail p_objMail)
        {
            return new Decrypt().DetectEncrypt(new detectAlogrithmParams { object_item = p_objMail });
        }

        private static Mail MailWith(string p_strBody, string p_strAttachment)
        {
            Mail l_objMail = new Mail();
            l_objMail.Body = p_strBody;
            l_objMail.Attachments = new ArrayList();
            if (p_strAttachment != null)
                l_objMail.Attachments.Add(new Attachment { DisplayName = p_strAttachment });
            return l_objMail;
        }

        [Fact]
        public void DetectEncrypt_TellsEachKind()
        {
            string l_strArmor = "-----BEGIN PGP MESSAGE-----" + Environment.NewLine + "Version: Encryptomatic OpenPGP Add-in for MS Outlook\r\n\r\nhQEM";
            Assert.Equal(EncryptionMethods.OpenPGP, Detect(MailWith(l_strArmor, null)));
            Assert.Equal(EncryptionMethods.OpenPGP, Detect(MailWith(null, "body.pgp")));
            Assert.Equal(EncryptionMethods.SMIME, Detect(MailWith(null, "smime.p7m")));
            Assert.Equal(EncryptionMethods.None, Detect(MailWith("hello", null)));
        }
    }
}

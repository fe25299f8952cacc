// Stand-in for the Chilkat e-mail library (commercial, served by no registry): only the members that
// Decryption, TORTEZA.NSFWriter and PrinoVex call, handing the work on to MimeKit. An S/MIME enveloped message is decrypted on load
// with the certificates added by AddPfxSourceFile.
using System;
using System.IO;
using System.Linq;
using MimeKit;
using MimeKit.Cryptography;

namespace Chilkat
{
    public class Email : IDisposable
    {
        private MimeMessage m_objMessage = new MimeMessage();
        private TemporarySecureMimeContext m_objContext;

        public bool AddPfxSourceFile(string p_strPfxPath, string p_strPassword)
        {
            try
            {
                if (m_objContext == null)
                    m_objContext = new TemporarySecureMimeContext();
                using (Stream l_objStream = File.OpenRead(p_strPfxPath))
                    m_objContext.Import(l_objStream, p_strPassword);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool LoadEml(string p_strPath)
        {
            try
            {
                m_objMessage = MimeMessage.Load(p_strPath);
                if (m_objContext != null && m_objMessage.Body is ApplicationPkcs7Mime l_objPkcs7 && l_objPkcs7.SecureMimeType == SecureMimeType.EnvelopedData)
                    m_objMessage.Body = l_objPkcs7.Decrypt(m_objContext);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool SaveEml(string p_strPath)
        {
            try
            {
                m_objMessage.WriteTo(p_strPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // The charset of the text bodies; setting it re-encodes them.
        public string Charset
        {
            get { return m_objMessage.BodyParts.OfType<TextPart>().Select(p => p.ContentType.Charset).FirstOrDefault(); }
            set
            {
                foreach (TextPart l_objPart in m_objMessage.BodyParts.OfType<TextPart>())
                    l_objPart.SetText(value, l_objPart.Text);
            }
        }

        public void AddHeaderField(string p_strName, string p_strValue)
        {
            m_objMessage.Headers.Add(p_strName, p_strValue);
        }

        public bool HasHtmlBody()
        {
            return m_objMessage.HtmlBody != null;
        }

        public string GetHtmlBody()
        {
            return m_objMessage.HtmlBody;
        }

        public string Body
        {
            get { return m_objMessage.TextBody; }
        }

        public void Dispose()
        {
            if (m_objContext != null)
                m_objContext.Dispose();
            m_objContext = null;
        }
    }
}

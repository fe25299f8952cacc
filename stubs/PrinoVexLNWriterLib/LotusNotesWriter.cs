// Stand-in for the program's COM helper PrinoVexLNWriter.dll (PrinoVexLNWriterLib.LotusNotesWriter), which
// files an EML into a Notes database through the Notes client, a host that does not run here. It parses the
// EML with MimeKit and stores it as a Memo document through the Domino stand-in. Only the members TORTEZA.NSFWriter calls.
using System;
using System.IO;
using System.Linq;
using MimeKit;

namespace PrinoVexLNWriterLib
{
    public class LotusNotesWriter
    {
        private Domino.NotesDatabase m_objDatabase;

        public string ErrorMsg { get; private set; } = "";

        public void Initialize(object p_objSession, string p_strNsfPath, object p_objReserved)
        {
            m_objDatabase = new Domino.NotesSessionClass().GetDatabase("", p_strNsfPath, false);
        }

        public void AddToView(string p_strFolder, string p_strEmlPath)
        {
            try
            {
                MimeMessage l_objMessage = MimeMessage.Load(p_strEmlPath);
                Domino.NotesDocument l_objDoc = m_objDatabase.CreateDocument();
                l_objDoc.AppendItemValue("Form", "Memo");
                l_objDoc.AppendItemValue("Subject", l_objMessage.Subject ?? "");
                l_objDoc.AppendItemValue("From", l_objMessage.From.ToString());
                l_objDoc.AppendItemValue("SendTo", l_objMessage.To.Select(a => a.ToString()).ToArray());
                l_objDoc.AppendItemValue("CopyTo", l_objMessage.Cc.Select(a => a.ToString()).ToArray());
                if (l_objMessage.Date != DateTimeOffset.MinValue) l_objDoc.AppendItemValue("PostedDate", l_objMessage.Date.LocalDateTime);
                l_objDoc.AppendItemValue("Importance", l_objMessage.Headers["Importance"] ?? "");
                Domino.NotesRichTextItem l_objBody = l_objDoc.CreateRichTextItem("Body");
                l_objBody.AppendText(l_objMessage.TextBody ?? l_objMessage.HtmlBody ?? "");
                foreach (MimePart l_objPart in l_objMessage.Attachments.OfType<MimePart>())
                {
                    string l_strFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), l_objPart.FileName ?? "attachment");
                    Directory.CreateDirectory(Path.GetDirectoryName(l_strFile));
                    using (FileStream l_objStream = File.Create(l_strFile))
                        l_objPart.Content.DecodeTo(l_objStream);
                    l_objBody.EmbedObject(Domino.EMBED_TYPE.EMBED_ATTACHMENT, "", l_strFile, "Attachment");
                    Directory.Delete(Path.GetDirectoryName(l_strFile), true);
                }
                l_objDoc.Save(true, false, true);
                l_objDoc.PutInFolder(p_strFolder, true);
            }
            catch (Exception ex)
            {
                ErrorMsg = ex.Message;
            }
        }

        public void DataBaseClose()
        {
            m_objDatabase = null;
        }
    }
}

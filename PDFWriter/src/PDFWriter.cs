using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace PDFWriter
{
    /// <summary>
    /// Factory of the PDF writer; the writer takes everything it needs from each item's CreateParams.
    /// </summary>
    public class PDFWriterFactory : IWriterFactory
    {
        /// <summary>
        /// The parameters are not used. Each call returns a new writer because a writer keeps its
        /// document, page and pen position in fields.
        /// </summary>
        public override IWriter CreateInstance(TORTEZA.Writer.SysWriterCommon.CreateWriterParams p_objCreateParam)
        {
            return new PDFItemWriter();
        }
    }

    /// <summary>
    /// Writes each item to DestinationFolderPath\DestinationFileNameWithoutExtension.pdf: its header
    /// fields, the names of its attachments and its body text. With PDFSettings.SaveAttachAsAppend the
    /// attachments follow: the pages of a PDF attachment, the text of a text one.
    /// </summary>
    public class PDFItemWriter : IWriter
    {
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("PDFWriter");
        /// <summary>
        /// Margin in points on all four sides. WriteText's line width is the page width less twice
        /// this.
        /// </summary>
        private const double m_dblMargin = 40;
        private readonly Guid m_guid = Guid.NewGuid();
        private readonly XFont m_objFont = new XFont("Arial", 10);
        private readonly XFont m_objBoldFont = new XFont("Arial", 10, XFontStyleEx.Bold);
        private PdfDocument m_objDocument;
        private PdfPage m_objPage;
        private XGraphics m_objGraphics;
        /// <summary>
        /// Top of the next line in points from the page top. NewPage resets it to the margin.
        /// </summary>
        private double m_dblY;

        public event ExportDriveFull OnExportDriveFull;
        public event ExportFailure OnExportFailure;
        public event ExportSuccess OnExportSuccess;
        public event ExportFileNameChanged onExportFileNameChanged;

        public bool DiskFullContinue { get; set; }

        static PDFItemWriter()
        {
            // Windows fonts under Windows; elsewhere the DejaVu fonts of the system.
            GlobalFontSettings.UseWindowsFontsUnderWindows = true;
            // A fallback resolver that is already set is kept. The static constructor runs once,
            // before the first writer is used.
            if (GlobalFontSettings.FallbackFontResolver == null) GlobalFontSettings.FallbackFontResolver = new SystemFontResolver();
        }

        public bool AddFolder(Folder p_objFolder)
        {
            return true;
        }

        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            ItemInfo l_objInfo = new ItemInfo();

            try
            {
                GenericMessageItem l_objItem = p_objParams.objGenericMsgItem;
                l_objInfo.Subject = l_objItem.Subject;
                l_objInfo.SavedFilePath = Path.Combine(p_objParams.DestinationFolderPath, p_objParams.DestinationFileNameWithoutExtension + ".pdf");

                // The field holds this item's document while AddItem runs, and NewPage and
                // AppendAttachment depend on that. It still refers to the disposed document
                // afterwards.
                using (m_objDocument = new PdfDocument())
                {
                    // WriteText reads m_objPage and m_objGraphics, so a page must exist first.
                    NewPage();
                    foreach (KeyValuePair<string, string> l_objField in GetHeaderFields(l_objItem))
                    {
                        // Null or empty fields are skipped, e.g. an item without Cc gets no "Cc:"
                        // line.
                        if (!string.IsNullOrEmpty(l_objField.Value)) WriteText(l_objField.Key + ": " + l_objField.Value, m_objBoldFont);
                    }
                    // One regular-font line height of space between the header and the body.
                    m_dblY += m_objFont.GetHeight();
                    // The HTML body is used only when the plain body is empty. Only tags are
                    // stripped; entities stay as written.
                    string l_strBody = string.IsNullOrEmpty(l_objItem.Body) && !string.IsNullOrEmpty(l_objItem.HTMLBody) ? Regex.Replace(l_objItem.HTMLBody, "<[^>]*>", "") : l_objItem.Body;
                    WriteText(l_strBody, m_objFont);
                    // The body page's drawing is closed before attachment pages are added and
                    // before Save.
                    m_objGraphics.Dispose();

                    if (p_objParams.pdfPageDetails != null && p_objParams.pdfPageDetails.SaveAttachAsAppend && l_objItem.Attachments != null)
                    {
                        foreach (Attachment l_objAttachment in l_objItem.Attachments) AppendAttachment(l_objAttachment);
                    }

                    // Does nothing if the folder exists. It runs only after rendering, so a
                    // failure before this point creates no folder.
                    Directory.CreateDirectory(p_objParams.DestinationFolderPath);
                    m_objDocument.Save(l_objInfo.SavedFilePath);
                }
                // Success is raised only after Save. Any earlier exception, including one from
                // Save, raises failure with ex.Message and returns false.
                RaiseOnExportSuccess(l_objInfo);
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("PDFItemWriter", "AddItem", ex);
                l_objInfo.ErrorMsg = ex.Message;
                RaiseOnExportFailure(l_objInfo);
                return false;
            }
        }

        private static IEnumerable<KeyValuePair<string, string>> GetHeaderFields(GenericMessageItem p_objItem)
        {
            List<KeyValuePair<string, string>> l_objFields = new List<KeyValuePair<string, string>>();
            AppointmentItem l_objAppointment = p_objItem as AppointmentItem;
            List<string> l_objNames = new List<string>();

            if (l_objAppointment != null)
            {
                l_objFields.Add(new KeyValuePair<string, string>("Organizer", p_objItem.SenderName));
                l_objFields.Add(new KeyValuePair<string, string>("Subject", p_objItem.Subject));
                l_objFields.Add(new KeyValuePair<string, string>("Location", l_objAppointment.Location));
                l_objFields.Add(new KeyValuePair<string, string>("Start", l_objAppointment.Start.ToString()));
                l_objFields.Add(new KeyValuePair<string, string>("End", l_objAppointment.End.ToString()));
                l_objFields.Add(new KeyValuePair<string, string>("Required Attendees", l_objAppointment.RequiredAttendees));
                l_objFields.Add(new KeyValuePair<string, string>("Optional Attendees", l_objAppointment.OptionalAttendees));
            }
            else
            {
                // "Name <address>", or just the name when there is no address.
                l_objFields.Add(new KeyValuePair<string, string>("From", string.IsNullOrEmpty(p_objItem.SenderEmailAddress) ? p_objItem.SenderName : p_objItem.SenderName + " <" + p_objItem.SenderEmailAddress + ">"));
                // DateTime.MinValue counts as unset. The null value is then skipped by AAddItem's
                // empty check.
                l_objFields.Add(new KeyValuePair<string, string>("Sent", p_objItem.SentOn == DateTime.MinValue ? null : p_objItem.SentOn.ToString()));
                l_objFields.Add(new KeyValuePair<string, string>("To", p_objItem.To));
                l_objFields.Add(new KeyValuePair<string, string>("Cc", p_objItem.CC));
                l_objFields.Add(new KeyValuePair<string, string>("Subject", p_objItem.Subject));
            }

            if (p_objItem.Attachments != null)
            {
                foreach (Attachment l_objAttachment in p_objItem.Attachments) l_objNames.Add(l_objAttachment.FileName);
            }
            // Names are joined with "; ", e.g. "a.txt; b.pdf". With no attachments the value is
            // empty and AddItem leaves the line out.
            l_objFields.Add(new KeyValuePair<string, string>("Attachments", string.Join("; ", l_objNames)));
            return l_objFields;
        }

        /// <summary>
        /// A PDF attachment adds its pages; an attachment without NUL bytes is taken as text and
        /// written on a page of its own. Any other attachment is only named in the header.
        /// </summary>
        private void AppendAttachment(Attachment p_objAttachment)
        {
            // Read outside the try, so an exception here reaches AddItem's catch and fails the
            // whole item.
            byte[] l_arrContent = p_objAttachment.AsArray;

            try
            {
                if (l_arrContent == null || l_arrContent.Length == 0) return;

                // Decided by the extension alone. A ".pdf" name with other content fails in
                // PdfReader.Open and is only logged.
                if (".pdf".Equals(Path.GetExtension(p_objAttachment.FileName), StringComparison.OrdinalIgnoreCase))
                {
                    // PDFsharp copies pages into another document only from a document opened in
                    // Import mode.
                    using (PdfDocument l_objSource = PdfReader.Open(new MemoryStream(l_arrContent), PdfDocumentOpenMode.Import))
                    {
                        foreach (PdfPage l_objPage in l_objSource.Pages) m_objDocument.AddPage(l_objPage);
                    }
                }
                else if (Array.IndexOf(l_arrContent, (byte)0) < 0)
                {
                    NewPage();
                    WriteText(p_objAttachment.FileName, m_objBoldFont);
                    WriteText(Encoding.UTF8.GetString(l_arrContent), m_objFont);
                    m_objGraphics.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so one bad attachment neither fails the item
                // nor stops the others.
                m_objLogFile.LogError("PDFItemWriter", "AppendAttachment", ex);
            }
        }

        private void NewPage()
        {
            if (m_objGraphics != null) m_objGraphics.Dispose();
            m_objPage = m_objDocument.AddPage();
            m_objGraphics = XGraphics.FromPdfPage(m_objPage);
            m_dblY = m_dblMargin;
        }

        /// <summary>
        /// Writes the text line by line, wrapping at word breaks and going on to new pages.
        /// </summary>
        private void WriteText(string p_strText, XFont p_objFont)
        {
            // E.g. a 612-point-wide page leaves 532 points per line.
            double l_dblWidth = m_objPage.Width.Point - 2 * m_dblMargin;

            // CR is dropped so CRLF and LF both split lines. A tab becomes four spaces.
            foreach (string l_strParagraph in (p_strText ?? "").Replace("\r", "").Replace("\t", "    ").Split('\n'))
            {
                string l_strLine = "";
                foreach (string l_strWord in l_strParagraph.Split(' '))
                {
                    string l_strTry = l_strLine.Length == 0 ? l_strWord : l_strLine + " " + l_strWord;
                    // A word that starts a line is never broken, so a word wider than the line
                    // runs past the right margin.
                    if (l_strLine.Length > 0 && m_objGraphics.MeasureString(l_strTry, p_objFont).Width > l_dblWidth)
                    {
                        DrawLine(l_strLine, p_objFont);
                        l_strLine = l_strWord;
                    }
                    else
                    {
                        l_strLine = l_strTry;
                    }
                }
                // Every paragraph draws at least one line, so an empty paragraph leaves a blank
                // line.
                DrawLine(l_strLine, p_objFont);
            }
        }

        private void DrawLine(string p_strLine, XFont p_objFont)
        {
            // A new page starts when this line would cross the bottom margin.
            if (m_dblY + p_objFont.GetHeight() > m_objPage.Height.Point - m_dblMargin) NewPage();
            m_objGraphics.DrawString(p_strLine, p_objFont, XBrushes.Black, m_dblMargin, m_dblY, XStringFormats.TopLeft);
            m_dblY += p_objFont.GetHeight();
        }

        public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotImplementedException();
        }

        public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            throw new NotImplementedException();
        }

        public Guid GetWriterID()
        {
            return m_guid;
        }

        public void Release()
        {
        }

        public void RaiseOnExportDriveFull()
        {
            // Each event is raised only when a handler is attached.
            if (OnExportDriveFull != null) OnExportDriveFull();
        }

        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null) OnExportFailure(p_Info);
        }

        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null) OnExportSuccess(p_Info);
        }

        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            if (onExportFileNameChanged != null) onExportFileNameChanged(p_objEptFileInfo);
        }
    }

    /// <summary>
    /// Fonts where the platform has none that PDFsharp finds (Linux under Mono): the DejaVu Sans files
    /// of the system (Debian package fonts-dejavu-core).
    /// </summary>
    internal class SystemFontResolver : IFontResolver
    {
        private const string m_strFontFolder = "/usr/share/fonts/truetype/dejavu/";

        public FontResolverInfo ResolveTypeface(string p_strFamilyName, bool p_blnBold, bool p_blnItalic)
        {
            // The family name and the italic flag are ignored. Every font maps to DejaVuSans or
            // DejaVuSans-Bold.
            return new FontResolverInfo(p_blnBold ? "DejaVuSans-Bold" : "DejaVuSans");
        }

        public byte[] GetFont(string p_strFaceName)
        {
            // The face name from ResolveTypeface becomes the file name, e.g.
            // ".../dejavu/DejaVuSans-Bold.ttf". A missing file makes ReadAllBytes throw.
            return File.ReadAllBytes(m_strFontFolder + p_strFaceName + ".ttf");
        }
    }
}

/*
 * Tests the printer and PDF writers by checking the files they produce. The printer writer is
 * loaded by type name and created through its factory. It takes its spool folder from the
 * "PrinterSpoolFolder" app setting, which each test sets before creating the writer. PDF output is
 * checked by collecting the string operands from each page's content stream.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace MailExaminer.Tests.Writers
{
    /// <summary>
    /// Tests in the same xUnit collection run one at a time, so tests that change the shared app
    /// settings do not overlap.
    /// </summary>
    [Collection("AppSettings")]
    public class PrinterWriterTests
    {
        /// <summary>The text that the pages of a PDF show.</summary>
        private static string ExtractText(string p_strPdf)
        {
            StringBuilder l_objText = new StringBuilder();
            using (PdfDocument l_objDoc = PdfReader.Open(p_strPdf, PdfDocumentOpenMode.Import))
            {
                // Each page's content stream is parsed into an object tree, which Collect walks in
                // page order.
                foreach (PdfPage l_objPage in l_objDoc.Pages) Collect(ContentReader.ReadContent(l_objPage), l_objText);
            }
            return l_objText.ToString();
        }

        private static void Collect(CObject p_objContent, StringBuilder p_objText)
        {
            // Sequences are searched recursively. Each string operand of an operator becomes one
            // line, so one shown phrase may be split across lines if the PDF draws it in pieces.
            if (p_objContent is CSequence) foreach (CObject l_objChild in (CSequence)p_objContent) Collect(l_objChild, p_objText);
            if (p_objContent is COperator) foreach (CString l_objString in ((COperator)p_objContent).Operands.OfType<CString>()) p_objText.AppendLine(l_objString.Value);
        }

        private static Attachment NewTextAttachment(string p_strName, string p_strText)
        {
            // Every call gets a fresh GUID, so two attachments never share an ID even with the
            // same name.
            return new Attachment { FileName = p_strName, Extension = Path.GetExtension(p_strName), AsArray = Encoding.UTF8.GetBytes(p_strText),
                Attachment_ID = new AttachmentID("reader", "box", "1", "2", Guid.NewGuid().ToString("N")) };
        }

        [Fact]
        public void PrintsMailWithAttachmentAndAppointmentThroughTheFactory()
        {
            string l_strDir = WriterItems.NewDir();
            string l_strSpool = Path.Combine(l_strDir, "spool");
            WriterItems.SetAppSetting("PrinterSpoolFolder", l_strSpool);
            // Passing true lets Activator use a non-public constructor. If the PrinterWriter
            // assembly cannot be found, GetType returns null and this line throws.
            IWriterFactory l_objFactory = (IWriterFactory)Activator.CreateInstance(Type.GetType("PrinterWriter.PrinterWriterFactory, PrinterWriter"), true);
            IWriter l_objPrinter = l_objFactory.CreateInstance(new CreateWriterParams());
            int l_intSucceeded = 0;
            l_objPrinter.OnExportSuccess += i => l_intSucceeded++;

            foreach (GenericMessageItem l_objItem in new GenericMessageItem[] {
                WriterItems.NewMail("Printed mail", "Mail text", l_strDir, NewTextAttachment("notes.txt", "attached words")),
                new AppointmentItem { m_objIPMClassType = IPMClassType.ipmAppointment, Subject = "Printed meeting", Location = "Room 1", Start = DateTime.Today, End = DateTime.Today.AddHours(1),
                    Appointment_ID = new AppointmentID("reader", "box", "1", "3") } })
            {
                // Each item is printed with two copies and no destination folder.
                Assert.True(l_objPrinter.AddItem(null, new CreateParamsForPrinter { objGenericMsgItem = l_objItem, TempStorageFolderPath = l_strDir,
                    pdfPageDetails = new PDFSettings { SaveAttachAsAppend = false }, NumberOfCopies = 2 }));
            }

            // File names are sorted to give a stable order; the assertions below only count
            // matches.
            string[] l_arrPrinted = Directory.GetFiles(l_strSpool).OrderBy(f => f).ToArray();
            Assert.Equal(2, l_intSucceeded);
            // Two items at two copies each give six files: two mail PDFs, two attachment text
            // files and two appointment PDFs.
            Assert.Equal(6, l_arrPrinted.Length);
            // With SaveAttachAsAppend false, the attachment is spooled as its own file with its
            // original bytes, not merged into the mail PDF.
            Assert.Equal(2, l_arrPrinted.Count(f => f.EndsWith(".txt") && File.ReadAllText(f) == "attached words"));
            Assert.Equal(2, l_arrPrinted.Count(f => f.EndsWith(".pdf") && ExtractText(f).Contains("Printed mail")));
            Assert.Equal(2, l_arrPrinted.Count(f => f.EndsWith(".pdf") && ExtractText(f).Contains("Room 1")));
        }

        [Fact]
        public void PrintWithNoPrinterIsReportedFailed()
        {
            string l_strDir = WriterItems.NewDir();
            // An empty spool setting means there is nowhere to print. The item must come back as
            // failed, with no success event.
            WriterItems.SetAppSetting("PrinterSpoolFolder", "");
            IWriterFactory l_objFactory = (IWriterFactory)Activator.CreateInstance(Type.GetType("PrinterWriter.PrinterWriterFactory, PrinterWriter"), true);
            IWriter l_objPrinter = l_objFactory.CreateInstance(new CreateWriterParams());
            int l_intSucceeded = 0;
            l_objPrinter.OnExportSuccess += i => l_intSucceeded++;

            Assert.False(l_objPrinter.AddItem(null, new CreateParamsForPrinter { objGenericMsgItem = WriterItems.NewMail("Unprinted", "Text", l_strDir),
                TempStorageFolderPath = l_strDir, pdfPageDetails = new PDFSettings(), NumberOfCopies = 1 }));
            Assert.Equal(0, l_intSucceeded);
        }

        [Fact]
        public void PdfWriterWritesHeaderBodyAndAppendedAttachment()
        {
            string l_strDir = WriterItems.NewDir();
            // The PDF writer's factory is public here, so no reflection is needed.
            IWriter l_objWriter = new PDFWriter.PDFWriterFactory().CreateInstance(new CreateWriterParams());
            Mail l_objMail = WriterItems.NewMail("Quarterly report", "Numbers are up.", l_strDir, NewTextAttachment("figures.csv", "q1,q2"));

            // With SaveAttachAsAppend true, the attachment's text is appended to the same PDF,
            // which is why "q1,q2" is looked for in report.pdf. The file name is the destination
            // folder plus the name without extension and ".pdf".
            Assert.True(l_objWriter.AddItem(null, new CreateParams { objGenericMsgItem = l_objMail, DestinationFolderPath = Path.Combine(l_strDir, "out"),
                DestinationFileNameWithoutExtension = "report", pdfPageDetails = new PDFSettings { SaveAttachAsAppend = true } }));

            string l_strText = ExtractText(Path.Combine(l_strDir, "out", "report.pdf"));
            Assert.Contains("Subject: Quarterly report", l_strText);
            Assert.Contains("Attachments: figures.csv", l_strText);
            Assert.Contains("Numbers are up.", l_strText);
            Assert.Contains("q1,q2", l_strText);
        }
    }
}

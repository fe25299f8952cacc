// Stand-in for Aspose.Pdf.Facades.PdfViewer (a paid library) and the printer it prints to (a device): only
// the members PrinterWriter calls. Printing hands the bound document to a spool folder named by the appSettings key
// "PrinterSpoolFolder", one numbered file per printed copy, so that a run can see what was printed.
using System;
using System.Configuration;
using System.Drawing.Printing;
using System.IO;

namespace Aspose.Pdf.Facades
{
    public class PdfViewer
    {
        private string m_strFile;

        public bool AutoResize { get; set; }
        public bool AutoRotate { get; set; }
        public bool PrintPageDialog { get; set; }

        public void BindPdf(string p_strFile)
        {
            if (!File.Exists(p_strFile)) throw new FileNotFoundException(p_strFile);
            m_strFile = p_strFile;
        }

        public void PrintDocumentWithSettings(PageSettings p_objPageSettings, PrinterSettings p_objPrinterSettings)
        {
            string l_strSpool = ConfigurationManager.AppSettings["PrinterSpoolFolder"];
            if (string.IsNullOrEmpty(l_strSpool)) throw new InvalidOperationException("No printer: the setting PrinterSpoolFolder is empty.");
            Directory.CreateDirectory(l_strSpool);
            int l_intJob = Directory.GetFiles(l_strSpool).Length + 1;
            File.Copy(m_strFile, Path.Combine(l_strSpool, l_intJob.ToString("D4") + "_" + Path.GetFileName(m_strFile)));
        }

        public void Close()
        {
            m_strFile = null;
        }
    }
}

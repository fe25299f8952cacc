namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>The export kinds of this program, one per writer.</summary>
    public enum exportType { TXT, GoogleCSV, YahooCSV, MBOX, WAB, NSF, PRINTER, OFFICE365 }

    public class PDFSettings
    {
        /// <summary>Attachments are appended to the printed item instead of printed apart.</summary>
        public bool SaveAttachAsAppend;
    }
}

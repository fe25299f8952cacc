using System;
using System.Linq;
using System.Windows.Forms;
using UglyToad.PdfPig;

namespace MailExaminer.UserControls
{
    /// <summary>
    /// PDF preview: shows the text of each page of the document given as bytes, read-only.
    /// </summary>
    public class SysPDFPreview : RichTextBox
    {
        private byte[] m_objFileByteArray;

        public string FullPath { get; set; }

        public string PreviewFolderPath { get; set; }

        /// <summary>
        /// Setting the bytes loads the document; null clears the view.
        /// </summary>
        public byte[] FileByteArray
        {
            get { return m_objFileByteArray; }
            set
            {
                m_objFileByteArray = value;
                Text = string.Empty;
                if (value == null)
                    return;
                using (PdfDocument l_objDocument = PdfDocument.Open(value))
                {
                    Text = string.Join(Environment.NewLine + Environment.NewLine, l_objDocument.GetPages().Select(p => p.Text));
                }
            }
        }

        public SysPDFPreview()
        {
            ReadOnly = true;
        }
    }
}

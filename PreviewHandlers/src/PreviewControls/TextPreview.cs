using PreviewHandlers.Interfaces;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace PreviewHandlers.PreviewControls
{
    /// <summary>
    /// To preview the txt file
    /// </summary>
    public class TextPreview : RichTextBox, IPreview
    {
        public const string CLASS_NAME = "TextPreview";
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("");
        /// <summary>
        /// Default Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextPreview()
        {
            Multiline = true; //Support multiLine
            // With ReadOnly set, a RichTextBox would show a gray background unless BackColor is
            // set explicitly, as Preview does.
            ReadOnly = true;   //To protect the file content, support only read.
        }
        #region "Member Methods"
        /// <summary>
        /// Preview function for text file
        /// </summary>
        /// <param name="path">Full path of the text file</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Preview(string path)
        {
            // The file is read outside the try block, so a missing or unreadable file throws to
            // the caller. StreamReader detects the encoding from a byte order mark and otherwise
            // uses UTF-8.
            StreamReader sr = new StreamReader(path); //Create instance of stream to read the file;
            String line = sr.ReadToEnd();
            sr.Close();
            // Overrides the gray background that ReadOnly gives a RichTextBox.
            BackColor = Color.White; //Changing the background color to white.
            try
            {
                //Setting the rich text value
                Text = line;
            }
            catch (Exception exp)
            {
                //Writing the log
                m_objLogFile.LogError(CLASS_NAME, " Preview", exp);
            }
        }

        /// <summary>
        /// override AttachmentPreview from PreviewHandlers
        /// </summary>
        /// <param name="Param"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AttachmentPreview(Object Param)
        {
            // Only the path-based Preview is supported by this control.
            throw (new NotSupportedException());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Preview(PreviewParam pParam)
        {
            throw (new NotSupportedException());
        }
        #endregion
    }
}

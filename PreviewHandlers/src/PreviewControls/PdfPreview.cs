using AxAcroPDFLib;
using PreviewHandlers.Interfaces;
using System;
using System.Linq;
using System.Runtime.CompilerServices;


namespace PreviewHandlers.PreviewControls
{
    /// <summary>
    /// To perform the PDF file preview.
    /// </summary>
    public class PdfPreview : AxAcroPDFLib.AxAcroPDF, IPreview
    {
        public const string CLASS_NAME = "PdfPreview";
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("");
        #region "Member Methods"
        /// <summary>
        /// To do PDF file preview.
        /// </summary>
        /// <param name="path">Path of the PDF file</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Preview(string path)
        {
            // Assigning src makes the Acrobat control load the document, replacing any PDF already
            // shown.
            try
            {
                //Whenever new PDF file is opening, set the new file path and open. 
                src = path;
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

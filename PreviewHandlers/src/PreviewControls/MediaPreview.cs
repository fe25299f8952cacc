using AxWMPLib;
using PreviewHandlers.Interfaces;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PreviewHandlers.PreviewControls
{
    /// <summary>
    /// To preview the Audio/Video file.
    /// </summary>
    public class MediaPreview : AxWMPLib.AxWindowsMediaPlayer, IPreview
    {
        public const string CLASS_NAME = "MediaPreview";
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("");
        #region "Member Methods"

        /// <summary>
        /// DO the Media file preview operation.
        /// </summary>
        /// <param name="path">Path of media file for preview</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Preview(string path)
        {
            try
            {//Set file path in URL
                // Assigning URL makes the Windows Media Player control open the file. Each call
                // replaces the current media.
                URL = path;
            }
            catch (Exception exp)
            {
                //Writing the log
                m_objLogFile.LogError(CLASS_NAME, " Preview", exp);
            }
        }
        #endregion
        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Only forwards to the ActiveX host, which releases the player control.
            base.Dispose(disposing);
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
    }
}

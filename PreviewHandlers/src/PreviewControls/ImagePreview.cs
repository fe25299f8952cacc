using PreviewHandlers.Interfaces;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Logger;

namespace PreviewHandlers.PreviewControls
{
    /// <summary>
    /// To display or perform preview of an image file
    /// </summary>
    public class ImagePreview : Panel,IPreview
    {
        public const string CLASS_NAME = "ImagePreview";
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("");
        #region "Member Variables"
        private PictureBox innerPicture; //PictureBox used during image preview
        private bool mAutoScroll = true;
        #endregion
        /// <summary>
        /// Default Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImagePreview()
        {
            innerPicture = new PictureBox();

            //Initialisaing the coordinates of PictureBox
            innerPicture.Top = 0;
            innerPicture.Left = 0;
            // Normal mode draws the image unscaled at top-left. Together with AutoScroll on the
            // panel, large images scroll instead of shrinking.
            innerPicture.SizeMode = PictureBoxSizeMode.Normal;

            this.Controls.Add(innerPicture);
            this.AutoScroll = true;
        }
        /// <summary>
        /// The preview function for image file
        /// </summary>
        ///<param name="path">File path for the image file</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Preview(string path)
        {
            try
            {
                // Image.FromFile keeps the file open for as long as the Image object lives.
                innerPicture.Image = Image.FromFile(path); //Try to open image from the specified path
                // The picture box takes the image's size; a 1024x768 image in a smaller panel
                // brings up scrollbars.
                innerPicture.Size = innerPicture.Image.Size; //Adjust the image size to preview window.    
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
            throw (new NotSupportedException());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Preview(PreviewParam pParam)
        {
            throw (new NotSupportedException());
        }
    }
}

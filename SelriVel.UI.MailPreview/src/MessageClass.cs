using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;

namespace SelriVel.UI.MailPreview
{
    /// <summary>
    /// State shared by the mail preview and its attachment window: the logger, the "no preview"
    /// image (a blank placeholder written beside the assembly) and the copy-in-progress flag.
    /// </summary>
    public static class MessageClass
    {
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("");
        public static string str_Image_NoPreviewAvailableFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "NoPreviewAvailable.gif");
        public static bool obj_isCopyDone = true;

        public static byte[] NoPreviewAvailableBytes
        {
            get
            {
                using (Bitmap l_objImage = new Bitmap(16, 16))
                using (MemoryStream l_objStream = new MemoryStream())
                {
                    l_objImage.Save(l_objStream, ImageFormat.Gif);
                    return l_objStream.ToArray();
                }
            }
        }
    }
}

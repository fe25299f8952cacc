using System.Windows.Forms;

namespace GalneVan.Tools
{
    public static class SysUtil
    {
        /// <summary>
        /// Tells the user something went wrong, in a message box with the given title.
        /// </summary>
        public static void ShowAlert(string p_strTitle, string p_strMessage)
        {
            MessageBox.Show(p_strMessage, p_strTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}

using System.Windows.Forms;

namespace GalneVan.Widgets.BriroNex.TabControls
{
    /// <summary>
    /// The tabs that preview the selected items.
    /// </summary>
    public class SysMailPreviewTabControl : TabControl
    {
        public void ClearAllPreviewTabs()
        {
            TabPages.Clear();
        }
    }
}

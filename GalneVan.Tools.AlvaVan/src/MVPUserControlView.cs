using System.Windows.Forms;

namespace GalneVan.Tools.AlvaVan
{
    /// <summary>
    /// Base of the program's views: a UserControl that a shell shows in the panel named by ViewParent.
    /// </summary>
    public class MVPUserControlView : UserControl, IView
    {
        public string ViewParent { get; set; }

        public bool IsDisplayed { get; set; }
    }
}

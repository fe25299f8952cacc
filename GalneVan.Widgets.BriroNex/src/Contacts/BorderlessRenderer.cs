/*
 * Renders tool strips like the system renderer, but without the outer border.
 */
#region

using System.Runtime.CompilerServices;
using System.Windows.Forms;

#endregion

namespace GalneVan.Widgets.BriroNex.Contacts
{
    public class BorderlessRenderer : ToolStripSystemRenderer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BorderlessRenderer()
        {
        }

        /// <summary>
        /// Not calling the base method here is what leaves the border undrawn.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }
    }
}

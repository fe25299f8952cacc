/*
 * Supplies the views' icons as static get-only bitmaps, each created once on first use of the
 * class and then shared by every caller.
 */
using System.Drawing;

namespace GalneVan.Widgets.BriroNex.Properties
{
    /// <summary>
    /// The views' icons. Their images are missing: each is a blank placeholder of its size.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap page { get; } = new Bitmap(16, 16);
        internal static Bitmap Attachment { get; } = new Bitmap(16, 16);
        /// <summary>
        /// These two are 10 by 10 pixels, while page, Attachment and file_convert are 16 by 16 and
        /// the last five are 24 by 24.
        /// </summary>
        internal static Bitmap Checked_10x10 { get; } = new Bitmap(10, 10);
        internal static Bitmap Unchecked_10x10 { get; } = new Bitmap(10, 10);
        internal static Bitmap file_convert { get; } = new Bitmap(16, 16);
        internal static Bitmap mail { get; } = new Bitmap(24, 24);
        internal static Bitmap tasks { get; } = new Bitmap(24, 24);
        internal static Bitmap calendar { get; } = new Bitmap(24, 24);
        internal static Bitmap notes { get; } = new Bitmap(24, 24);
        internal static Bitmap journal { get; } = new Bitmap(24, 24);
    }
}

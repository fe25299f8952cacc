using System.Collections.Generic;
using System.Drawing;

namespace GalneVan.Widgets.BriroNex.Properties
{
    /// <summary>
    /// The views' icons. Their images are missing: each is a blank placeholder of its size.
    /// </summary>
    internal static class Resources
    {
        private static readonly Dictionary<string, Bitmap> m_Images = new Dictionary<string, Bitmap>();

        private static Bitmap Blank(string p_Name, int p_Size)
        {
            lock (m_Images)
            {
                Bitmap l_Image;
                if (!m_Images.TryGetValue(p_Name, out l_Image))
                    m_Images[p_Name] = l_Image = new Bitmap(p_Size, p_Size);
                return l_Image;
            }
        }

        internal static Bitmap page { get { return Blank(nameof(page), 16); } }
        internal static Bitmap Attachment { get { return Blank(nameof(Attachment), 16); } }
        internal static Bitmap Checked_10x10 { get { return Blank(nameof(Checked_10x10), 10); } }
        internal static Bitmap Unchecked_10x10 { get { return Blank(nameof(Unchecked_10x10), 10); } }
        internal static Bitmap file_convert { get { return Blank(nameof(file_convert), 16); } }
        internal static Bitmap mail { get { return Blank(nameof(mail), 24); } }
        internal static Bitmap tasks { get { return Blank(nameof(tasks), 24); } }
        internal static Bitmap calendar { get { return Blank(nameof(calendar), 24); } }
        internal static Bitmap notes { get { return Blank(nameof(notes), 24); } }
        internal static Bitmap journal { get { return Blank(nameof(journal), 24); } }
    }
}

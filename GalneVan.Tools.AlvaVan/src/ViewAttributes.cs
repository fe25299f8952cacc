using System;

namespace GalneVan.Tools.AlvaVan
{
    /// <summary>
    /// Base of the view attributes: names the container that shows the view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewAttributes : Attribute
    {
        public string ViewParent { get; set; }

        public ViewAttributes(string ViewParent)
        {
            this.ViewParent = ViewParent;
        }
    }
}

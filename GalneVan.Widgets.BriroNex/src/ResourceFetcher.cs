using System.Collections.Generic;

namespace GalneVan.Widgets.BriroNex
{
    /// <summary>
    /// The views' name for the program's localised strings and shortcut-key table (GalneVan.Tools.ResourceFetcher).
    /// </summary>
    public class ResourceFetcher : GalneVan.Tools.ResourceFetcher
    {
    }

    /// <summary>
    /// Holds a view's shortcut-key table: key code to the word of the action ("up", "down", "check", "checkall").
    /// </summary>
    public class Common
    {
        public Dictionary<int, string> m_strShortcutKeys = new Dictionary<int, string>();
    }
}

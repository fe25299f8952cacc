using System;
using System.Collections;

namespace TORTEZA.Writer
{
    /// <summary>
    /// All four fields start as null and nothing here fills them; the ArrayList is untyped, so it
    /// accepts any kind of element as a property entry.
    /// </summary>
    public class NamingConventionForAttachments
    {
        /// <summary>
        /// Properties which will be in place for attachment file name.
        /// </summary>
        public ArrayList AttachmentNamingConventionProperties;
        /// <summary>
        /// Delimiter which separates each property for attachment file name.
        /// </summary>
        public String Delimiter;
        /// <summary>
        /// String written currently in attachment file name at the beginning.
        /// </summary>
        public String Prefix;
        /// <summary>
        /// String written currently in attachment file name at the end.
        /// </summary>
        public String Suffix;
    }
}

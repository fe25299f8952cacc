using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace SYSLocalLibrary
{
    /// <summary>
    /// The program's localisation helper: strings from an assembly's resources by language, and the
    /// shortcut-key table (resource "ShortcutKeys", "keycode=function" pairs split by ';').
    /// </summary>
    public class ClassResourceManager
    {
        private readonly ResourceManager m_objResourceManager;
        public Dictionary<int, string> m_dictShortcutKeys = new Dictionary<int, string>();

        public ClassResourceManager(string p_strBaseName, Assembly p_objAssembly)
        {
            m_objResourceManager = new ResourceManager(p_strBaseName, p_objAssembly);
            string l_strKeys = GetString("ShortcutKeys", null);
            if (l_strKeys == null)
                return;
            foreach (string l_strPair in l_strKeys.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] l_arrParts = l_strPair.Split('=');
                m_dictShortcutKeys[int.Parse(l_arrParts[0].Trim())] = l_arrParts[1].Trim();
            }
        }

        /// <summary>
        /// The text for the key in the language, or null when there is none.
        /// </summary>
        public string GetString(string p_strKey, string p_strLanguage)
        {
            try
            {
                CultureInfo l_objCulture = string.IsNullOrEmpty(p_strLanguage) ? CultureInfo.InvariantCulture : CultureInfo.GetCultureInfo(p_strLanguage);
                return m_objResourceManager.GetString(p_strKey, l_objCulture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}

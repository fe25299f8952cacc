// STAND-IN for the COM library WABLib (a Windows Address Book writer), which cannot be had here; only the
// members the WAB export calls. It keeps the address book in the file Open names, in its own plain text
// format, which is NOT the Windows Address Book format: the first line says so, and each further line is one
// entry of tab-separated Key=Value fields (backslash, tab, CR and LF escaped with a backslash).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace WABLib
{
    public class wjwabClass
    {
        private const string HEADER = "# WABLib stand-in address book: plain text, not the Windows Address Book format";
        private string m_strPath;
        private List<Dictionary<string, string>> m_objEntries = new List<Dictionary<string, string>>();
        private Dictionary<string, string> m_objCurrent;

        /// <summary>
        /// Reads the book from an existing file (an empty file is an empty book): 1, or 0 when it can't.
        /// </summary>
        public int Open(string p_strPath)
        {
            try
            {
                if (!File.Exists(p_strPath))
                    return 0;
                m_objEntries.Clear();
                foreach (string l_strLine in File.ReadAllLines(p_strPath).Skip(1).Where(l => l.Length > 0))
                    m_objEntries.Add(l_strLine.Split('\t').ToDictionary(f => Unescape(f.Substring(0, f.IndexOf('='))), f => Unescape(f.Substring(f.IndexOf('=') + 1)), StringComparer.OrdinalIgnoreCase));
                m_strPath = p_strPath;
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public short GetCount()
        {
            return (short)m_objEntries.Count;
        }

        /// <summary>
        /// 1, selecting the entry, when an entry has this primary address; 0 otherwise.
        /// </summary>
        public int SelectByEmail(string p_strEmail)
        {
            Dictionary<string, string> l_objEntry = m_objEntries.FirstOrDefault(e => string.Equals(Value(e, "Email1Address"), p_strEmail, StringComparison.OrdinalIgnoreCase));
            if (l_objEntry == null)
                return 0;
            m_objCurrent = l_objEntry;
            return 1;
        }

        /// <summary>
        /// Adds and selects a new entry: 1, or 0 when an entry already has this display name.
        /// </summary>
        public int CreateNew(string p_strName, string p_strEmail)
        {
            if (m_strPath == null || m_objEntries.Any(e => string.Equals(Value(e, "DisplayName"), p_strName, StringComparison.OrdinalIgnoreCase)))
                return 0;
            m_objCurrent = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "DisplayName", p_strName }, { "Email1Address", p_strEmail } };
            m_objEntries.Add(m_objCurrent);
            return 1;
        }

        /// <summary>
        /// Sets a field of the selected entry.
        /// </summary>
        public void SetValue(string p_strName, string p_strValue)
        {
            if (m_objCurrent != null)
                m_objCurrent[p_strName] = p_strValue;
        }

        /// <summary>
        /// Writes the book back to its file.
        /// </summary>
        public void Close()
        {
            if (m_strPath == null)
                return;
            File.WriteAllLines(m_strPath, new[] { HEADER }.Concat(m_objEntries.Select(e => string.Join("\t", e.Select(f => Escape(f.Key) + "=" + Escape(f.Value))))));
            m_strPath = null;
            m_objCurrent = null;
        }

        private static string Value(Dictionary<string, string> p_objEntry, string p_strKey)
        {
            string l_strValue;
            return p_objEntry.TryGetValue(p_strKey, out l_strValue) ? l_strValue : null;
        }

        private static string Escape(string p_strText)
        {
            return (p_strText ?? "").Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string p_strText)
        {
            return Regex.Replace(p_strText, @"\\(.)", m => m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value);
        }
    }
}

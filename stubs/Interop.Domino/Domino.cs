// Stand-in for the Lotus Notes / Domino COM interop (Interop.Domino.dll): Notes is a host program that
// does not run here. Only the members that TORTEZA.NSFWriter calls. A database is a plain XML file at its own path
// (<nsf title><folder name/><doc id><item name><v/></item><file name>base64</file><in>folder</in></doc></nsf>),
// so that a run can see what was written. There is no notes.ini: every environment string is empty;
// relative database paths are taken from this assembly's folder (the Notes data folder of a real client).
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Domino
{
    public enum EMBED_TYPE { EMBED_ATTACHMENT = 1454 }

    public interface NotesSession
    {
        void Initialize(string p_strPassword);
        string GetEnvironmentString(string p_strName, bool p_blnSystem);
        NotesDatabase GetDatabase(string p_strServer, string p_strPath, bool p_blnCreateOnFail);
    }

    public class NotesSessionClass : NotesSession
    {
        internal static readonly string DataFolder = Path.GetDirectoryName(typeof(NotesSessionClass).Assembly.Location);

        public void Initialize(string p_strPassword) { }

        /// <summary>The stand-in has no notes.ini: every environment value is empty.</summary>
        public string GetEnvironmentString(string p_strName, bool p_blnSystem)
        {
            return string.Empty;
        }

        public NotesDatabase GetDatabase(string p_strServer, string p_strPath, bool p_blnCreateOnFail)
        {
            return new NotesDatabase(Path.Combine(DataFolder, p_strPath ?? ""));
        }
    }

    public class NotesDatabase
    {
        internal readonly string FilePath;

        internal NotesDatabase(string p_strPath) { FilePath = p_strPath; }

        internal XDocument Load()
        {
            return File.Exists(FilePath) ? XDocument.Load(FilePath) : new XDocument(new XElement("nsf"));
        }

        internal void Store(XDocument p_objDoc)
        {
            p_objDoc.Save(FilePath);
        }

        /// <summary>A copy takes the design (title and folders) and no documents.</summary>
        public NotesDatabase CreateCopy(string p_strServer, string p_strPath, int p_intMaxSizeGB)
        {
            NotesDatabase l_objCopy = new NotesDatabase(Path.Combine(NotesSessionClass.DataFolder, p_strPath));
            XElement l_objRoot = new XElement(Load().Root);
            l_objRoot.Elements("doc").Remove();
            l_objCopy.Store(new XDocument(l_objRoot));
            return l_objCopy;
        }

        /// <summary>The database file's size in bytes.</summary>
        public double Size
        {
            get { return File.Exists(FilePath) ? new FileInfo(FilePath).Length : 0; }
        }

        public string Title
        {
            set { XDocument l_objDoc = Load(); l_objDoc.Root.SetAttributeValue("title", value); Store(l_objDoc); }
        }

        public void EnableFolder(string p_strFolder)
        {
            XDocument l_objDoc = Load();
            if (!l_objDoc.Root.Elements("folder").Any(f => (string)f.Attribute("name") == p_strFolder))
            {
                l_objDoc.Root.Add(new XElement("folder", new XAttribute("name", p_strFolder)));
                Store(l_objDoc);
            }
        }

        public NotesDocument CreateDocument()
        {
            return new NotesDocument(this);
        }
    }

    public class NotesDocument
    {
        private readonly NotesDatabase m_objDatabase;
        internal readonly XElement Element = new XElement("doc");

        internal NotesDocument(NotesDatabase p_objDatabase) { m_objDatabase = p_objDatabase; }

        public void AppendItemValue(string p_strName, object p_objValue)
        {
            XElement l_objItem = new XElement("item", new XAttribute("name", p_strName));
            foreach (object l_objValue in p_objValue is Array ? ((Array)p_objValue).Cast<object>() : new[] { p_objValue })
                l_objItem.Add(new XElement("v", l_objValue is DateTime ? ((DateTime)l_objValue).ToString("s") : Convert.ToString(l_objValue)));
            Element.Add(l_objItem);
            Persist();
        }

        public NotesRichTextItem CreateRichTextItem(string p_strName)
        {
            XElement l_objItem = new XElement("item", new XAttribute("name", p_strName), new XElement("v", ""));
            Element.Add(l_objItem);
            return new NotesRichTextItem(this, l_objItem);
        }

        /// <summary>There are no forms here, so nothing is computed.</summary>
        public bool ComputeWithForm(bool p_blnDoDataTypes, bool p_blnRaiseError)
        {
            return true;
        }

        public bool Save(bool p_blnForce, bool p_blnMakeResponse, bool p_blnMarkRead)
        {
            XDocument l_objDoc = m_objDatabase.Load();
            if (Element.Attribute("id") == null)
                Element.SetAttributeValue("id", l_objDoc.Root.Elements("doc").Count() + 1);
            Element.SetAttributeValue("read", p_blnMarkRead);
            l_objDoc.Root.Elements("doc").Where(d => (string)d.Attribute("id") == (string)Element.Attribute("id")).Remove();
            l_objDoc.Root.Add(Element);
            m_objDatabase.Store(l_objDoc);
            return true;
        }

        public void PutInFolder(string p_strFolder, bool p_blnCreateOnFail)
        {
            if (p_blnCreateOnFail) m_objDatabase.EnableFolder(p_strFolder);
            Element.Add(new XElement("in", p_strFolder));
            Persist();
        }

        /// <summary>Once saved, every change is written through to the file.</summary>
        internal void Persist()
        {
            if (Element.Attribute("id") != null) Save(true, false, (bool)Element.Attribute("read"));
        }
    }

    public class NotesRichTextItem
    {
        private readonly NotesDocument m_objDocument;
        private readonly XElement m_objItem;

        internal NotesRichTextItem(NotesDocument p_objDocument, XElement p_objItem)
        {
            m_objDocument = p_objDocument;
            m_objItem = p_objItem;
        }

        public void AppendText(string p_strText)
        {
            m_objItem.Element("v").Value += p_strText;
            m_objDocument.Persist();
        }

        public NotesEmbeddedObject EmbedObject(EMBED_TYPE p_eType, string p_strClass, string p_strSource, string p_strName)
        {
            m_objDocument.Element.Add(new XElement("file", new XAttribute("item", m_objItem.Attribute("name").Value),
                new XAttribute("name", Path.GetFileName(p_strSource)), Convert.ToBase64String(File.ReadAllBytes(p_strSource))));
            m_objDocument.Persist();
            return new NotesEmbeddedObject();
        }
    }

    public class NotesEmbeddedObject
    {
    }
}

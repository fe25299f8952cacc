// Stand-in for the EWS client library (Microsoft.Exchange.WebServices), which no registry here serves, and
// for the Exchange / Office 365 server it talks to (a host). Only the members Office365EWSWriter calls. The "mailbox" is a
// local folder named by the service's Url, which must be a file: URL: every EWS folder is a directory
// (its class in ".folderclass"), every saved item a file in it: the MIME content as <id>.eml (<id>.ics for
// an appointment) and the other properties set as "Name: value" lines in <id>.txt.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum WellKnownFolderName { MsgFolderRoot }

    public enum MapiPropertyType { Integer }

    public enum SendInvitationsMode { SendToNone }

    public class ServiceResponseException : Exception
    {
        public ServiceResponseException(string p_strMessage) : base(p_strMessage) { }
    }

    public class ServerBusyException : ServiceResponseException
    {
        public ServerBusyException(string p_strMessage) : base(p_strMessage) { }
    }

    public class ExchangeService
    {
        public Uri Url { get; set; }

        internal string GetPath(FolderId p_objId)
        {
            if (Url == null || !Url.IsFile) throw new ServiceResponseException("No Exchange server can be reached here: the service Url must be a file: URL.");
            // A mailbox always has its root folder.
            Directory.CreateDirectory(Path.Combine(Url.LocalPath, WellKnownFolderName.MsgFolderRoot.ToString()));
            return Path.Combine(Url.LocalPath, p_objId.UniqueId);
        }

        public FindFoldersResults FindFolders(FolderId p_objParentId, SearchFilter p_objFilter, FolderView p_objView)
        {
            FindFoldersResults l_objResults = new FindFoldersResults();
            string l_strParent = GetPath(p_objParentId);
            if (!Directory.Exists(l_strParent)) throw new ServiceResponseException("The specified folder could not be found in the store.");
            foreach (string l_strDir in Directory.GetDirectories(l_strParent).Where(d => p_objFilter.Matches(Path.GetFileName(d))).Take(p_objView.PageSize))
            {
                Folder l_objFolder = new Folder(this);
                l_objFolder.DisplayName = Path.GetFileName(l_strDir);
                l_objFolder.Id = new FolderId(p_objParentId.UniqueId + "/" + l_objFolder.DisplayName);
                l_objResults.Folders.Add(l_objFolder);
            }
            return l_objResults;
        }
    }

    public class FolderId
    {
        public FolderId(string p_strUniqueId) { UniqueId = p_strUniqueId; }
        public FolderId(WellKnownFolderName p_eName) : this(p_eName.ToString()) { }
        public string UniqueId { get; private set; }
    }

    public class ItemId
    {
        internal ItemId(string p_strUniqueId) { UniqueId = p_strUniqueId; }
        public string UniqueId { get; private set; }
    }

    public class PropertyDefinition
    {
    }

    public static class FolderSchema
    {
        public static readonly PropertyDefinition DisplayName = new PropertyDefinition();
    }

    public abstract class SearchFilter
    {
        internal abstract bool Matches(string p_strDisplayName);

        public class IsEqualTo : SearchFilter
        {
            private readonly object m_objValue;
            public IsEqualTo(PropertyDefinition p_objProperty, object p_objValue) { m_objValue = p_objValue; }
            internal override bool Matches(string p_strDisplayName) { return string.Equals(p_strDisplayName, Convert.ToString(m_objValue), StringComparison.OrdinalIgnoreCase); }
        }
    }

    public class FolderView
    {
        public FolderView(int p_intPageSize) { PageSize = p_intPageSize; }
        public int PageSize { get; private set; }
    }

    public class FindFoldersResults
    {
        public Collection<Folder> Folders { get; } = new Collection<Folder>();
        public int TotalCount { get { return Folders.Count; } }
    }

    public class Folder
    {
        private readonly ExchangeService m_objService;

        public Folder(ExchangeService p_objService) { m_objService = p_objService; }

        public FolderId Id { get; internal set; }
        public string DisplayName { get; set; }
        public string FolderClass { get; set; }

        public void Save(FolderId p_objParentId)
        {
            FolderId l_objId = new FolderId(p_objParentId.UniqueId + "/" + DisplayName);
            string l_strDir = m_objService.GetPath(l_objId);
            if (!Directory.Exists(m_objService.GetPath(p_objParentId))) throw new ServiceResponseException("The specified folder could not be found in the store.");
            if (Directory.Exists(l_strDir)) throw new ServiceResponseException("A folder with the specified name already exists.");
            Directory.CreateDirectory(l_strDir);
            File.WriteAllText(Path.Combine(l_strDir, ".folderclass"), FolderClass ?? "");
            Id = l_objId;
        }
    }

    public class MimeContent
    {
        public MimeContent(string p_strCharacterSet, byte[] p_arrContent) { Content = p_arrContent; }
        public byte[] Content { get; private set; }
    }

    public class ExtendedPropertyDefinition
    {
        internal readonly int Tag;
        public ExtendedPropertyDefinition(int p_intTag, MapiPropertyType p_eType) { Tag = p_intTag; }
    }

    public abstract class Item
    {
        private readonly ExchangeService m_objService;
        protected readonly Dictionary<string, object> m_objProperties = new Dictionary<string, object>();

        protected Item(ExchangeService p_objService) { m_objService = p_objService; }

        public ItemId Id { get; private set; }
        public MimeContent MimeContent { get; set; }
        public string Subject { set { m_objProperties["Subject"] = value; } }
        public string Body { set { m_objProperties["Body"] = value; } }

        public void SetExtendedProperty(ExtendedPropertyDefinition p_objDefinition, object p_objValue)
        {
            m_objProperties["0x" + p_objDefinition.Tag.ToString("X4")] = p_objValue;
        }

        public void Save(FolderId p_objParentId)
        {
            string l_strDir = m_objService.GetPath(p_objParentId);
            if (!Directory.Exists(l_strDir)) throw new ServiceResponseException("The specified folder could not be found in the store.");
            string l_strId = Guid.NewGuid().ToString("N");
            if (MimeContent != null) File.WriteAllBytes(Path.Combine(l_strDir, l_strId + (this is Appointment ? ".ics" : ".eml")), MimeContent.Content);
            File.WriteAllLines(Path.Combine(l_strDir, l_strId + ".txt"),
                new[] { "Class: " + GetType().Name }.Concat(m_objProperties.Select(p => p.Key + ": " + (p.Value is DateTime ? ((DateTime)p.Value).ToString("s") : Convert.ToString(p.Value)))));
            Id = new ItemId(p_objParentId.UniqueId + "/" + l_strId);
        }
    }

    public class EmailMessage : Item
    {
        public EmailMessage(ExchangeService p_objService) : base(p_objService) { }
    }

    public class Appointment : Item
    {
        public Appointment(ExchangeService p_objService) : base(p_objService) { }

        public DateTime Start { set { m_objProperties["Start"] = value; } }
        public DateTime End { set { m_objProperties["End"] = value; } }
        public string Location { set { m_objProperties["Location"] = value; } }

        public void Save(FolderId p_objParentId, SendInvitationsMode p_eMode)
        {
            Save(p_objParentId);
        }
    }
}

using System;
using System.Collections;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MailExaminerCommon
{
    public enum EncryptionMethods { None, SMIME, SMIME_1, SMIME_BLOB, PGP, OpenPGP = PGP }

    public enum Mode { SIMPLE, Recovery_Mdb, TranferComplete }

    public enum ScanType { NORMAL, RESCAN, Optimized, Quick }

    /// <summary>Which item kinds a search keeps; bChkAll keeps every kind.</summary>
    [Serializable]
    public class CheckItemType
    {
        public bool bChkAll;
        public bool bCkhMail;
        public bool bCkhContact;
        public bool bCkhTask;
        public bool bCkhCalendar;
        public bool bCkhNote;
        public bool bCkhJournal;
        public bool bCkhDistList;
    }

    /// <summary>
    /// Search filter: each bIs*Filter switches the date range ObjDateMailFrom..ObjDateMailTo on for that kind
    /// (a bound left at DateTime.MinValue is open); ObjChkItemType names the kinds kept.
    /// </summary>
    [Serializable]
    public class FilterOption
    {
        public bool bIsEmailFilter;
        public bool bIsCalFilter;
        public bool bIsTaskFilter;
        public bool bIsJournalFilter;
        public bool bIsExcludeDupContacts;
        public DateTime ObjDateMailFrom;
        public DateTime ObjDateMailTo;
        public ArrayList DupContactFields;
        public CheckItemType ObjChkItemType;
    }

    /// <summary>Attachments left out: all, or those whose extension is listed in ExtToExclude.</summary>
    [Serializable]
    public class AttachFilterOptions
    {
        public bool ExcludeAll;
        public bool ExcludeSpecific;
        public string ExtToExclude;
    }

    [Serializable]
    public class decryptionParams
    {
        public EncryptionMethods _enum_encryptoinmethod;
        public string _string_KeyFilePath;
        public string _string_Password;
    }

    /// <summary>What a reader's Get* calls search for.</summary>
    [Serializable]
    public class GetParams
    {
        public FilterOption ObjectFilter;
        public AttachFilterOptions AttachFilter;
        public Mode EnumMode;
        public ArrayList m_List_decryptoinParams;
    }

    [Serializable]
    public class ScanParams
    {
        public object m_ObjScanObjectList;
        public bool m_bSkipSystemFolders;
        public GetParams m_objGetParams;
        public Mode m_objMode;
        public ScanType m_objScanType;
    }

    public class CreateParam
    {
        public string m_strSourcePath;
        public string m_strDestinationPath;
        public string m_strFileType;
        public string m_strDeSerialiseFilePath;
        public bool m_IsDemoVersion;
        public object m_objFileObject;
    }

    public class DeSerialiseParams
    {
        public string m_strSourcePath;
        public string m_strDestinationPath;
        public string m_strType;
        public string m_strDeserialiseFilePath;
    }

    /// <summary>Sent when all items of a folder have been handed on.</summary>
    public class ClsFolderCompletion
    {
        public FolderID m_objFolderID;
        public uint m_uiFolderItemsCnt;
    }
}

using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Exchange.WebServices.Data;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using Folder = TORTEZA.SysMessagingItems.Folder;

namespace Office365EWSWriter
{
    /// <summary>
    /// What one upload needs: the service of the mailbox, and the folder and item to upload.
    /// </summary>
    public struct ThreadParams
    {
        public ExchangeService f_objExchangeService;
        public Folder f_Folder;
        public CreateParams f_objCreateParams;
        public bool IsProcessing;
    }

    /// <summary>
    /// An item saved for a later resume, with its folder and its EML (or ICS) bytes.
    /// </summary>
    [Serializable]
    public class SerializeParams
    {
        public GenericMessageItem GenericMessageItem;
        public Folder SysFolderObj;
        public byte[] TempEmlBytes;
    }

    /// <summary>
    /// Uploads folders and items into an Exchange / Office 365 mailbox over EWS.
    /// </summary>
    public class Office365Engine
    {
        public delegate void ExportDeserialisedObj(SerializeParams p_objSerializeParams);
        public event ExportDeserialisedObj eve_ExportDeserialisedObj;

        public string m_strTempPath;
        public FolderId m_CurrentFolderID;
        public bool isExportStopped;
        public bool m_isItemDeSerialised;
        public int m_noOfSerItem;

        public Microsoft.Exchange.WebServices.Data.Folder AddFolder(string p_strName, string p_strFolderType, ExchangeService p_objService)
        {
            return AddFolder(new FolderId(WellKnownFolderName.MsgFolderRoot), p_strName, p_strFolderType, p_objService);
        }

        /// <summary>
        /// Returns the folder of that name under the parent, creating it with the class of its type
        /// when there is none.
        /// </summary>
        public Microsoft.Exchange.WebServices.Data.Folder AddFolder(FolderId p_objParentId, string p_strName, string p_strFolderType, ExchangeService p_objService)
        {
            FindFoldersResults l_objFound = p_objService.FindFolders(p_objParentId, new SearchFilter.IsEqualTo(FolderSchema.DisplayName, p_strName), new FolderView(1));
            if (l_objFound.TotalCount > 0) return l_objFound.Folders[0];

            Microsoft.Exchange.WebServices.Data.Folder l_objFolder = new Microsoft.Exchange.WebServices.Data.Folder(p_objService);
            l_objFolder.DisplayName = p_strName;
            l_objFolder.FolderClass = GetFolderClass(p_strFolderType);
            l_objFolder.Save(p_objParentId);
            return l_objFolder;
        }

        private static string GetFolderClass(string p_strFolderType)
        {
            string l_strType = (p_strFolderType ?? "").ToUpperInvariant();
            if (l_strType.Contains("CALENDAR") || l_strType.Contains("APPOINTMENT")) return "IPF.Appointment";
            if (l_strType.Contains("CONTACT")) return "IPF.Contact";
            if (l_strType.Contains("TASK")) return "IPF.Task";
            if (l_strType.Contains("JOURNAL")) return "IPF.Journal";
            return "IPF.Note";
        }

        /// <summary>
        /// Uploads a mail from its EML file, or an appointment from its ICS file or else its fields.
        /// Other kinds are not uploaded.
        /// </summary>
        public bool addItem(FolderId p_objFolderId, GenericMessageItem p_objItem, ref ItemInfo p_objItemInfo, ExchangeService p_objService)
        {
            Mail l_objMail = p_objItem as Mail;
            AppointmentItem l_objAppointment = p_objItem as AppointmentItem;
            Item l_objItem = null;

            try
            {
                p_objItemInfo.Subject = p_objItem.Subject;
                if (isExportStopped) return false;

                if (l_objMail != null)
                {
                    EmailMessage l_objMessage = new EmailMessage(p_objService);
                    l_objMessage.MimeContent = new MimeContent("UTF-8", File.ReadAllBytes(l_objMail.m_strEMLFilePath));
                    // PR_MESSAGE_FLAGS = MSGFLAG_READ files the message as received, not as a draft.
                    l_objMessage.SetExtendedProperty(new ExtendedPropertyDefinition(0x0E07, MapiPropertyType.Integer), 1);
                    l_objMessage.Save(p_objFolderId);
                    p_objItemInfo.Type = ItemType.EMail;
                    p_objItemInfo.EmlPath = l_objMail.m_strEMLFilePath;
                    l_objItem = l_objMessage;
                }
                else if (l_objAppointment != null)
                {
                    Appointment l_objEwsAppointment = new Appointment(p_objService);
                    if (File.Exists(l_objAppointment.ICSPath))
                    {
                        l_objEwsAppointment.MimeContent = new MimeContent("UTF-8", File.ReadAllBytes(l_objAppointment.ICSPath));
                    }
                    else
                    {
                        l_objEwsAppointment.Subject = l_objAppointment.Subject;
                        l_objEwsAppointment.Body = l_objAppointment.Body;
                        l_objEwsAppointment.Start = l_objAppointment.Start;
                        l_objEwsAppointment.End = l_objAppointment.End;
                        l_objEwsAppointment.Location = l_objAppointment.Location;
                    }
                    l_objEwsAppointment.Save(p_objFolderId, SendInvitationsMode.SendToNone);
                    p_objItemInfo.Type = ItemType.Appointment;
                    p_objItemInfo.EmlPath = l_objAppointment.ICSPath;
                    l_objItem = l_objEwsAppointment;
                }
                else
                {
                    p_objItemInfo.ErrorMsg = "Item kind not uploaded: " + p_objItem.GetType().Name;
                    return false;
                }

                p_objItemInfo.ExportedEntryID = l_objItem.Id.UniqueId;
                return true;
            }
            catch (Exception ex)
            {
                p_objItemInfo.ErrorMsg = ex.Message;
                Office365EWSWriter.m_objLogFile.LogError("Office365Engine", "addItem", ex);
                return false;
            }
        }

        /// <summary>
        /// Stops the uploads: addItem refuses items until a resume.
        /// </summary>
        public bool StopExportProcess()
        {
            isExportStopped = true;
            return true;
        }

        /// <summary>
        /// Resumes: reads the saved SerializeParams of the file one by one and hands each to
        /// eve_ExportDeserialisedObj.
        /// </summary>
        public bool DeSerializeObjects(string p_strPath)
        {
            if (!File.Exists(p_strPath)) return false;

            BinaryFormatter l_objFormatter = new BinaryFormatter();
            isExportStopped = false;
            m_isItemDeSerialised = true;
            using (FileStream l_objStream = File.OpenRead(p_strPath))
            {
                while (l_objStream.Position < l_objStream.Length)
                {
                    SerializeParams l_objParams = (SerializeParams)l_objFormatter.Deserialize(l_objStream);
                    if (eve_ExportDeserialisedObj != null) eve_ExportDeserialisedObj(l_objParams);
                }
            }
            return true;
        }
    }
}

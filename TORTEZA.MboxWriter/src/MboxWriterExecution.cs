using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using log4net;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.MboxWriter
{
	/// <summary>
	/// Writes the mails of each folder into one mbox file under the destination folder, named
	/// after the folder path (\Inbox\Sub gives Inbox\Sub.mbox). Each message follows a "From "
	/// line, and lines of its text that begin with "From " (after any '>') get one more '>'.
	/// </summary>
	internal class MboxWriterExecution : IWriter
	{
		#region Member Declaration

		internal static ILog m_ObjLogger = LogManager.GetLogger("");
		/// <summary>
		/// Latin-1 maps each byte to one character and back, so a message passes byte for byte.
		/// </summary>
		private static readonly Encoding m_objByteEncoding = Encoding.GetEncoding(28591);
		private Guid m_guid = Guid.NewGuid();
		private string m_DestinationFolderPath;
		/// <summary>
		/// Folder path to its mbox file.
		/// </summary>
		private Dictionary<string, string> m_objMboxFiles = new Dictionary<string, string>();

		#endregion

		public event ExportDriveFull OnExportDriveFull;
		public event ExportFailure OnExportFailure;
		public event ExportSuccess OnExportSuccess;
		public event ExportFileNameChanged onExportFileNameChanged;

		public bool DiskFullContinue { get; set; }

		public MboxWriterExecution(CreateWriterParams p_objCreateParam)
		{
			m_DestinationFolderPath = p_objCreateParam.p_strPath;
		}

		/// <summary>
		/// Makes sure the folder's mbox file exists (created empty when missing; an existing file is appended to).
		/// </summary>
		public bool AddFolder(Folder p_objFolder)
		{
			try
			{
				string l_strKey = p_objFolder.m_folderPath ?? "";
				if (m_objMboxFiles.ContainsKey(l_strKey))
					return true;
				string l_strFile = m_DestinationFolderPath;
				foreach (string l_strSegment in l_strKey.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
					l_strFile = Path.Combine(l_strFile, string.Join("_", l_strSegment.Split(Path.GetInvalidFileNameChars())));
				if (l_strFile == m_DestinationFolderPath)
					l_strFile = Path.Combine(l_strFile, p_objFolder.name ?? "Mailbox");
				l_strFile += ".mbox";
				Directory.CreateDirectory(Path.GetDirectoryName(l_strFile));
				if (!File.Exists(l_strFile))
					File.Create(l_strFile).Close();
				m_objMboxFiles[l_strKey] = l_strFile;
				return true;
			}
			catch (Exception ex)
			{
				m_ObjLogger.Error("MboxWriterExecution->AddFolder :: " + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Appends a mail to its folder's mbox file, from its EML file or, without one, from the
		/// EML MailManipulator makes of it. Other items are not written.
		/// </summary>
		public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
		{
			bool l_blnAdded = false;
			string l_strTempEml = null;
			ItemInfo l_objInfo = new ItemInfo();
			try
			{
				Mail l_objMail = p_objParams.objGenericMsgItem as Mail;
				l_objInfo.Subject = p_objParams.objGenericMsgItem.Subject;
				l_objInfo.FolderPath = p_objFolder.m_folderPath;
				if (l_objMail == null)
				{
					l_objInfo.ErrorMsg = "Exporting item is not a mail.";
				}
				else
				{
					l_objInfo.Type = ItemType.EMail;
					l_objInfo.EmlPath = l_objMail.m_strEMLFilePath;
					l_objInfo.ReaderID = l_objMail.m_objMailID?.m_objFolderID?.m_objMailboxId?.m_strReaderID;
					l_objInfo.ExportedEntryID = l_objMail.m_objMailID?.GetUniqueID();
					if (AddFolder(p_objFolder))
					{
						l_objInfo.SavedFilePath = m_objMboxFiles[p_objFolder.m_folderPath ?? ""];
						string l_strEml = l_objMail.m_strEMLFilePath;
						if (string.IsNullOrEmpty(l_strEml) || !File.Exists(l_strEml))
						{
							string l_strTemp = string.IsNullOrEmpty(p_objParams.TempStorageFolderPath) ? Path.GetTempPath() : p_objParams.TempStorageFolderPath;
							l_strEml = l_strTempEml = Path.Combine(l_strTemp, Guid.NewGuid() + ".eml");
							new MailManipulator().convertEmailItemToEml(ref l_objMail, l_strEml, l_strTemp);
						}
						string l_strMessage = Regex.Replace(m_objByteEncoding.GetString(File.ReadAllBytes(l_strEml)), "^(>*From )", ">$1", RegexOptions.Multiline);
						if (!l_strMessage.EndsWith("\n"))
							l_strMessage += "\n";
						string l_strSender = string.IsNullOrEmpty(l_objMail.SenderEmailAddress) ? "MAILER-DAEMON" : l_objMail.SenderEmailAddress.Replace(" ", "");
						DateTime l_dtSent = l_objMail.SentOn == DateTime.MinValue ? DateTime.Now : l_objMail.SentOn;
						File.AppendAllText(l_objInfo.SavedFilePath, "From " + l_strSender + " " + l_dtSent.ToString("ddd MMM dd HH:mm:ss yyyy", CultureInfo.InvariantCulture) + "\n" + l_strMessage + "\n", m_objByteEncoding);
						l_blnAdded = true;
					}
				}
			}
			catch (Exception ex)
			{
				l_objInfo.ErrorMsg = ex.Message;
				m_ObjLogger.Error("MboxWriterExecution->AddItem :: " + ex.Message);
			}
			finally
			{
				if (l_strTempEml != null && File.Exists(l_strTempEml))
					File.Delete(l_strTempEml);
			}
			if (l_blnAdded)
				RaiseOnExportSuccess(l_objInfo);
			else
				RaiseOnExportFailure(l_objInfo);
			return l_blnAdded;
		}

		public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
		{
			throw new NotImplementedException();
		}

		public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
		{
			throw new NotImplementedException();
		}

		public Guid GetWriterID()
		{
			return m_guid;
		}

		/// <summary>
		/// Nothing to release: every write opens and closes its file.
		/// </summary>
		public void Release()
		{
		}

		public void RaiseOnExportDriveFull()
		{
			if (OnExportDriveFull != null)
				OnExportDriveFull();
		}

		public void RaiseOnExportFailure(ItemInfo p_Info)
		{
			if (OnExportFailure != null)
				OnExportFailure(p_Info);
		}

		public void RaiseOnExportSuccess(ItemInfo p_Info)
		{
			if (OnExportSuccess != null)
				OnExportSuccess(p_Info);
		}

		public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
		{
			if (onExportFileNameChanged != null)
				onExportFileNameChanged(p_objEptFileInfo);
		}
	}
}

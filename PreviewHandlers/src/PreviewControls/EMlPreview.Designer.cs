using AxAcroPDFLib;
using AxWMPLib;
using SelriVel.UI.MailPreview;
using PreviewHandlers.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PreviewHandlers.PreviewControls
{
    public partial class EMlPreview : MailControl, IPreview
    {
        public const string CLASS_NAME = "EMLPreview";
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("");
        private MailControl _mailPreview = null;
        private string _EmlPath = string.Empty;
        private string _string_tempStoragePath = string.Empty;
        private PreviewParam param = new PreviewParam();

        private string path;
        private object PreviewObject = null;
        private TORTEZA.MessagingHelper.MailManipulator mailHeaderMapping = null;
        private System.Collections.ArrayList attachmentobjects = null;
        private TORTEZA.SysMessagingItems.AttachmentID attachmentIds = null;

        /// <summary>
        /// Eml Path
        /// </summary>
        public void Preview(string pPath)
        {
            try
            {
                EMlPreview objPreview = new EMlPreview();
                base.ShowAttachmentPreview = PreviewAttachment.Seperate;
                registerPreviewEvents();
                _EmlPath = pPath;
                _string_tempStoragePath = MailControl.m_strPreViewFolderPath;

                if (mailHeaderMapping == null)
                {
                    mailHeaderMapping = new TORTEZA.MessagingHelper.MailManipulator();
                }

                TORTEZA.MailExaminerCommon.AttachFilterOptions fileoptions = new TORTEZA.MailExaminerCommon.AttachFilterOptions();
                fileoptions.ExcludeAll = false;
                fileoptions.ExcludeSpecific = false;

                string folderpath = Path.GetDirectoryName(pPath);
                mailHeaderMapping.m_objMail = new TORTEZA.SysMessagingItems.Mail();
                mailHeaderMapping.m_objMail.m_objMail_ID = new TORTEZA.SysMessagingItems.MailID(Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), Guid.NewGuid().ToString());

                if (Path.GetExtension(pPath).ToLower().Equals(".emlx") || Path.GetExtension(pPath).ToLower().Equals(".eml") ||
                     Path.GetExtension(pPath).ToLower().Equals(".mht"))
                    mailHeaderMapping.MailHeaderPropertiesMapping(_EmlPath, folderpath, folderpath, fileoptions);
                else//msg file has been processed.
                {
                    mailHeaderMapping.MailHeaderPropertyMapping_MSG(pPath, folderpath, folderpath, fileoptions, ref mailHeaderMapping.m_objMail);//msg file has been processed
                }
                try
                {
                    //creating the eml file of the HTMLBody or the msg file to initialize the body preview properly..
                    if (!string.IsNullOrEmpty(mailHeaderMapping.m_objMail.HTMLBody) && ConvertEmailItemToEml(mailHeaderMapping.m_objMail)) //polulating content for PST based detached messages.
                    {
                        mailHeaderMapping.m_objMail.m_strEMLFilePath = SaveHtmlBodyAsMht(mailHeaderMapping.m_objMail);
                    }
                }
                catch (Exception e)
                {
                }
                AssignPreviewProperties(mailHeaderMapping.m_objMail);
                PreviewObject = mailHeaderMapping.m_objMail;
            }
            catch (Exception e)
            {
                m_objLogFile.LogError(CLASS_NAME, "AssignDataProperties", e);
            }
        }

        #region MORE HELPER METHODS
        protected bool ConvertEmailItemToEml(TORTEZA.SysMessagingItems.Mail p_objMail)
        {
            TORTEZA.MessagingHelper.MailManipulator MailManager = null;
            string Eml_Path = string.Empty;
            bool objReturnEO = false;
            string objStoragePath = null;
            string strMessageId = null;
            try
            {
                if (null != p_objMail)
                {
                    if (!string.IsNullOrEmpty(p_objMail.m_strEMLFilePath))
                        strMessageId = Path.GetFileNameWithoutExtension(p_objMail.m_strEMLFilePath);
                    else
                        strMessageId = System.Guid.NewGuid().ToString();


                    MailManager = new TORTEZA.MessagingHelper.MailManipulator();

                    if (!string.IsNullOrEmpty(_string_tempStoragePath))
                        objStoragePath = _string_tempStoragePath;
                    else
                    {
                        if (File.Exists(_EmlPath))
                            objStoragePath = Path.GetDirectoryName(_EmlPath);
                    }

                    Eml_Path = Path.Combine(objStoragePath, strMessageId + ".eml");

                    try
                    {
                        objReturnEO = MailManager.convertEmailItemToEml(ref p_objMail, Eml_Path, objStoragePath);
                    }
                    catch { }
                    p_objMail.m_strEMLFilePath = Eml_Path;
                }
            }
            catch (Exception mailException)
            {
                m_objLogFile.LogError(CLASS_NAME, "ConvertEmailItemToEml", mailException);
            }
            finally
            {
                p_objMail = null;
                MailManager = null;
                Eml_Path = null;
            }

            return objReturnEO;
        }

        private string SaveHtmlBodyAsMht(TORTEZA.SysMessagingItems.Mail p_objMail)
        {
            string objStoragePath = null;
            string strEmlFilePath = null;
            byte[] mht_Data = null;

            try
            {
                if (!string.IsNullOrEmpty(_string_tempStoragePath))
                    objStoragePath = _string_tempStoragePath;
                else
                {
                    if (File.Exists(_EmlPath))
                        objStoragePath = Path.GetDirectoryName(_EmlPath);
                }

                strEmlFilePath = objStoragePath.TrimEnd('\\') + "\\" + "Body.mht";
                strEmlFilePath = Path.Combine(objStoragePath.TrimEnd('\\'), Path.GetFileNameWithoutExtension(p_objMail.m_strEMLFilePath)) + ".mht";

                mht_Data = File.ReadAllBytes(p_objMail.m_strEMLFilePath);
                File.WriteAllBytes(strEmlFilePath, mht_Data);
            }
            catch (Exception objexc)
            {
                try
                {
                    //copying the eml file as mht file, because the previewer shows the body
                    //when the file is assigned as mht.
                    File.Copy(p_objMail.m_strEMLFilePath, strEmlFilePath);
                }
                catch (Exception e)
                {
                    m_objLogFile.LogError(CLASS_NAME, "SaveHtmlBodyAsMht[Copy File] ::", objexc);
                }
            }
            finally
            {
                p_objMail = null;
                mht_Data = null;
            }

            return strEmlFilePath;
        }

        private byte[] EMlPreview_EventGetSelectedAttachmentData(object SelectedAttachmentTag)
        {
            byte[] Attachement = null;
            string tempStoragePath = string.Empty;
            TORTEZA.MessagingHelper.MailManipulator mailmanipulator = null;
            try
            {
                if (!string.IsNullOrEmpty(_string_tempStoragePath))
                    tempStoragePath = _string_tempStoragePath;
                else
                    tempStoragePath = Path.GetDirectoryName(_EmlPath);

                if (mailmanipulator == null)
                {
                    mailmanipulator = new TORTEZA.MessagingHelper.MailManipulator();
                }

                Attachement = mailmanipulator.GetAttachment(_EmlPath, (TORTEZA.SysMessagingItems.AttachmentID)SelectedAttachmentTag, null, tempStoragePath).AsArray;
            }
            catch (Exception objException)
            {
                m_objLogFile.LogError(CLASS_NAME, " ===> EMlPreview_EventGetSelectedAttachmentData", objException);
            }
            return Attachement;
        }

        private void InitializeComponent()
        {
            this.pnlComboBoxAttachmentsList.SuspendLayout();
            this.SuspendLayout();
            // 
            // EMlPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "EMlPreview";
            this.pnlComboBoxAttachmentsList.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void registerPreviewEvents()
        {
            try
            {
                this.EventGetPreviewData += new MailControl.GetPreviewAttacmentData(EMlPreview_EventGetPreviewData);
                this.EventGetSelectedAttachmentData += new MailControl.GetAttachmentData(EMlPreview_EventGetSelectedAttachmentData);
            }
            catch (Exception objException)
            {
                m_objLogFile.LogError(CLASS_NAME, " ===> registerPreviewEvents ", objException);
            }
        }

        private void AssignPreviewProperties(TORTEZA.SysMessagingItems.Mail pMail)
        {
            TORTEZA.MessagingHelper.MailManipulator MailManager = null;
            int iLoop;
            try
            {
                this.AddValue(AttributeName.SUBJECT, pMail.Subject, null);
                this.AddValue(AttributeName.FROM, pMail.SenderEmailAddress, null);
                this.AddValue(AttributeName.TO, pMail.To, null);
                this.AddValue(AttributeName.CC, pMail.CC, null);
                this.AddValue(AttributeName.BCC, pMail.BCC, null);
                if (!string.IsNullOrEmpty(pMail.FolderPath) || string.IsNullOrEmpty(pMail.m_strEMLFilePath))
                    this.AddValue(AttributeName.LOCATION, pMail.FolderPath, null);
                else
                    this.AddValue(AttributeName.LOCATION, Path.GetDirectoryName(pMail.m_strEMLFilePath), null);
                this.AddValue(AttributeName.DATESENT, pMail.SentOn.ToString(), null);

                if (pMail.Attachments != null && pMail.Attachments.Count > 0)
                {
                    for (iLoop = 0; iLoop < pMail.Attachments.Count; iLoop++)
                    {
                        this.AddAttachment(((TORTEZA.SysMessagingItems.Attachment)pMail.Attachments[iLoop]).FileName, ((TORTEZA.SysMessagingItems.Attachment)pMail.Attachments[iLoop]).Attachment_ID, false, System.Drawing.Color.BlueViolet);
                    }
                }

                if (!string.IsNullOrEmpty(pMail.HTMLBody))
                {
                    if (pMail.m_strEMLFilePath != null && Path.GetExtension(pMail.m_strEMLFilePath).ToLower().Equals(".mht"))
                        this.AddBody(pMail.m_strEMLFilePath);
                    else
                        this.AddBody(pMail.HTMLBody, BodyType.HTML, null);
                }
                else if (!string.IsNullOrEmpty(pMail.Body))
                    this.AddBody(pMail.Body, BodyType.TEXT, null);
                else if (!string.IsNullOrEmpty(pMail.RTFBody))
                {
                    try
                    {
                        MailManager = new TORTEZA.MessagingHelper.MailManipulator();
                        string HTMLBody = MailManager.convertRTF_To_HTML(pMail.RTFBody);
                        MailManager.m_objMail.HTMLBody = HTMLBody;
                        ConvertEmailItemToEml(MailManager.m_objMail);
                        if (HTMLBody != null)
                            pMail.m_strEMLFilePath = SaveHtmlBodyAsMht(MailManager.m_objMail);
                        if (pMail.m_strEMLFilePath != null && Path.GetExtension(pMail.m_strEMLFilePath).ToLower().Equals(".mht"))
                            this.AddBody(pMail.m_strEMLFilePath);
                    }
                    catch (Exception objException)
                    {
                        m_objLogFile.LogError(CLASS_NAME, " AssignPreviewProperties ", objException);
                    }
                }

                PreviewObject = pMail;
            }
            catch (Exception objException)
            {
                m_objLogFile.LogError(CLASS_NAME, " AssignPreviewProperties ", objException);
            }
        }

        public void Preview(PreviewParam pParam)
        {
            try
            {
                registerPreviewEvents();

                _string_tempStoragePath = MailControl.m_strPreViewFolderPath;

                try
                {
                    //creating the eml file of the HTMLBody or the msg file to initialize the body preview properly..
                    if (!string.IsNullOrEmpty(((TORTEZA.SysMessagingItems.Mail)pParam.m_Preview_object).HTMLBody)
                   && ConvertEmailItemToEml((TORTEZA.SysMessagingItems.Mail)pParam.m_Preview_object)) //polulating content for PST based detached messages.
                    {
                        ((TORTEZA.SysMessagingItems.Mail)pParam.m_Preview_object).m_strEMLFilePath = SaveHtmlBodyAsMht((TORTEZA.SysMessagingItems.Mail)pParam.m_Preview_object);
                    }
                }
                catch (Exception e)
                {
                }

                if (pParam.m_Preview_object != null)
                {
                    AssignPreviewProperties((TORTEZA.SysMessagingItems.Mail)pParam.m_Preview_object);
                }
                else if (!string.IsNullOrEmpty(pParam.m_Preview_path))
                {
                    Preview(pParam.m_Preview_path);
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.LogError(CLASS_NAME, " Preview ", objException);
            }
        }

        private Event_Attachment_ReturnParams EMlPreview_EventGetPreviewData(Event_Attachment_InputParams pInputParams)
        {
            Event_Attachment_ReturnParams objReturnEvtParam = null;
            List<TORTEZA.SysMessagingItems.Attachment> AttachmentTagObj = null;

            try
            {
                objReturnEvtParam = new Event_Attachment_ReturnParams();

                AttachmentTagObj = ((TORTEZA.SysMessagingItems.Mail)this.PreviewObject).Attachments.Cast<TORTEZA.SysMessagingItems.Attachment>().Where(AttachmentObject => AttachmentObject.Attachment_ID.GetUniqueID().Equals((((TORTEZA.SysMessagingItems.AttachmentID)pInputParams._SelectedAttachmentTag).GetUniqueID()))).ToList();

                if (AttachmentTagObj != null && AttachmentTagObj[0] != null)
                {
                    if (AttachmentTagObj[0].IsEmbeded && AttachmentTagObj[0].EmbeddedMessage != null)
                        objReturnEvtParam._PreviewObject = AttachmentTagObj[0].EmbeddedMessage;
                    else
                        objReturnEvtParam._Content = AttachmentTagObj[0].AsArray;
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.LogError(CLASS_NAME, " EMlPreview_EventGetPreviewData ", objException);
            }

            return objReturnEvtParam;
        }
        #endregion
    }
}

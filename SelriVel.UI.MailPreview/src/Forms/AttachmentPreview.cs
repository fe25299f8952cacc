/*
 * Shows one email attachment in a dialog, choosing a viewer from the attachment's extension, the
 * requested preview mode and, for Office files, the Office version registered on the machine. The
 * constructor only stores the name, file path, mode and bytes. The Load handler does all the
 * routing: it paints a stretched no-preview image on the panel, or hands the file to the
 * WebBrowser, the DSO framer ActiveX control or a PDF user control. Load's finally block sets
 * MessageClass.obj_isCopyDone to true, the flag that showProcess clears. On closing, the file at
 * the stored path is deleted and the byte array is zeroed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Specialized;
using System.Reflection;
using System.Collections.Generic;
using Microsoft.Win32;
namespace SelriVel.UI.MailPreview.Forms
{
    /// <summary>
    /// This class will Hold Attachment Name and Path.
    /// </summary>
    internal class AttachmentPreview : Form
    {
        #region DataMembers
        /// <summary>
        /// Installed Word, Excel and PowerPoint version buckets. Load rebuilds this from the
        /// registry each time it handles an Office file in ActiveX mode, and because it is static,
        /// every instance of the form shares the latest result.
        /// </summary>
        internal static OfficeComponentVersion OFFICEINSTALLED = null;
        #region Variables
        /// <summary>
        /// Attachment full path .
        /// </summary>
        private string m_AttachmentPath = null;
        /// <summary>
        /// Attachment name .
        /// </summary>
        private string m_strAttchmentName = null;
        /// <summary>
        /// Preview attachment in control.
        /// </summary>
        private MailControl.PreviewAttachmentInControl m_prevAttachInControl = MailControl.PreviewAttachmentInControl.WebBrowser;
        /// <summary>
        /// To maintain handlers for supported extentions.
        /// </summary>
        public static ListDictionary m_objListDictionaryExtension = null;
        #endregion
        /// <summary>
        /// pdf preview control to load pdf in 64-bit 
        /// </summary>
        public MailExaminer.UserControls.SysPDFPreview m_objPdfPreviewControl = null;
        /// <summary>
        /// In memory byte array of the file
        /// </summary>
        public byte[] m_objAttachmentByteArray = null;
        /// <summary>
        /// Set when InitializeComponent throws. The constructor still records its arguments, but
        /// any control created after the failing step stays null.
        /// </summary>
        public bool m_DSO = false;
        #endregion

        #region Controls
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Viewer for WebBrowser mode and the fallback in ActiveX mode for non-Office files and for
        /// Office files whose application is not registered; it also shows the no-preview image by
        /// navigating to it.
        /// </summary>
        public System.Windows.Forms.WebBrowser webBrowser_AttachmentPreview;
        /// <summary>
        /// Host panel for the browser and the framer. Load clears it either to paint the no-preview
        /// image or to host the PDF control.
        /// </summary>
        private System.Windows.Forms.Panel pnlBack;
        /// <summary>
        /// DSO framer ActiveX control that opens Office documents in place inside the form.
        /// </summary>
        private AxDSOFramer.AxFramerControl axFramerControl1;
        #endregion

        #region Constructor
        /// <summary>
        /// Only records state; nothing is loaded until the Load event. Exceptions are logged rather
        /// than rethrown.
        /// </summary>
        public AttachmentPreview(string SelectedAttachmentName, string AttachmentPath, MailControl.PreviewAttachmentInControl prevAttachInControl, byte[] p_objAttachmentByteArray)
        {
            this.components = null;

            try
            {
                // A failing InitializeComponent is caught on its own so that the fields below are
                // still assigned; m_DSO records the failure.
                try
                {
                    this.InitializeComponent();
                }
                catch
                {
                    m_DSO = true;
                }
                // Appends the attachment name to the caption, e.g. 'Attachment Preview' with
                // report.docx becomes 'Attachment Preview(report.docx)'.
                this.Text += "(" + SelectedAttachmentName + ")";
                this.m_prevAttachInControl = prevAttachInControl;
                this.m_AttachmentPath = AttachmentPath;
                this.m_strAttchmentName = SelectedAttachmentName;

                this.m_objAttachmentByteArray = p_objAttachmentByteArray;
            }
            catch (Exception Ex)
            {
                MessageClass.m_objLogFile.LogError("AttachmentPreview",
                    "AttachmentPreview", Ex);
            }
            finally
            {
                // Clears only the parameter; the field assigned above still refers to the same
                // array.
                p_objAttachmentByteArray = null;
            }
        }
        #endregion
        /// <summary>
        /// Function to remove invalid character.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        #region RemoveInvalidCharsFromFileName
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            string sanitisedNameString = filename;

            try
            {
                // Each character the platform forbids in file names becomes an underscore, e.g.
                // 'a:b?.txt' becomes 'a_b_.txt'.
                foreach (char badChar in System.IO.Path.GetInvalidFileNameChars())
                {
                    sanitisedNameString = sanitisedNameString.Replace(badChar, '_');
                }

                // Names longer than 250 characters keep only their first 250, so the extension
                // Load reads comes from the shortened name.
                if (sanitisedNameString.Length > 250)
                {
                    sanitisedNameString = sanitisedNameString.Substring(0, 250);
                }
            }
            catch (System.Exception) { }
            // For a null name, Replace throws; the exception is swallowed and null is returned.
            return sanitisedNameString;
        }
        #endregion

        #region Registar_Dlls
        /// <summary>
        /// Registers a COM file by running regsvr32 with /s for silent mode and blocks until
        /// regsvr32 exits. Exceptions are swallowed.
        /// </summary>
        internal void Registar_Dlls(string filePath)
        {
            try
            {
                // Quoting keeps a path with spaces as one argument, e.g. /s "C:\App Dir\x.ocx".
                string RegisterDll = @"/s " + "\"" + filePath + "\"";

                Process proc = new Process();
                proc.StartInfo.FileName = "regsvr32.exe";
                proc.StartInfo.Arguments = RegisterDll;
                // UseShellExecute must be false for CreateNoWindow and output redirection to take
                // effect.
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.CreateNoWindow = true;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.Start();
                proc.WaitForExit();
                proc.Close();
            }
            catch (System.Exception) { }
        }
        #endregion

        #region Events
        /// <summary>
        /// This event checks for its supportivity of the attachment and loads the
        /// Attachment in Preview browser.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AttachmentPreview_Load(object sender, EventArgs e)
        {
            // Stays null if the checks below throw before the extension is assigned.
            string extension = null;
            try
            {
                try
                {
                    // Writes the no-preview GIF beside the assembly if it is missing, before any
                    // routing happens.
                    CreateNOpreviewAvailable();
                    this.axFramerControl1.Refresh();
                    // No bytes means there is nothing to show. The panel's children are removed
                    // and the no-preview image is painted stretched on the panel itself, and the
                    // return still runs the finally block.
                    if (m_objAttachmentByteArray == null)
                    {
                        this.pnlBack.Controls.Clear();
                        this.pnlBack.BackgroundImage = System.Drawing.Image.FromFile(MessageClass.str_Image_NoPreviewAvailableFilePath);
                        this.pnlBack.BackColor = System.Drawing.Color.White;
                        this.pnlBack.BackgroundImageLayout = ImageLayout.Stretch;
                        this.pnlBack.Visible = true;
                        return;
                    }

                    // The sanitised name replaces the stored one, so later reads see underscores
                    // instead of invalid characters.
                    m_strAttchmentName = RemoveInvalidCharsFromFileName(m_strAttchmentName);
                    string str = m_strAttchmentName;



                    // The extension starts at the last dot, so 'q3.report.XLSX' gives '.XLSX'. A
                    // name with no dot is used whole, so 'README' is looked up as 'README'.
                    if (str.Contains("."))
                    {
                        str = str.Substring(str.LastIndexOf('.'));
                    }
                    else
                    {
                        str = m_strAttchmentName;
                    }




                    extension = str;
                    // Upper-casing before the lookup means '.xlsx' and '.XLSX' are checked as the
                    // same value.
                    bool check = MailControl.m_objSupportedExtention.Contains(extension.ToUpper());
                    if (!check)
                    {
                        this.pnlBack.Controls.Clear();
                        this.pnlBack.BackgroundImage = System.Drawing.Image.FromFile(MessageClass.str_Image_NoPreviewAvailableFilePath);
                        this.pnlBack.BackColor = System.Drawing.Color.White;
                        this.pnlBack.BackgroundImageLayout = ImageLayout.Stretch;
                        this.pnlBack.Visible = true;
                        return;
                    }

                }
                catch (Exception Ex)
                {
                    // Errors in the checks above are logged and routing continues below, possibly
                    // with extension still null.
                    MessageClass.m_objLogFile.LogError("AttachmentPreview",
                        "AttachmentPreview_Load", Ex);
                }
                // WebBrowser mode skips all type routing and navigates straight to the file.
                if (m_prevAttachInControl == MailControl.PreviewAttachmentInControl.WebBrowser)
                {
                    // Removing the handler before adding it keeps exactly one DocumentCompleted
                    // subscription even if Load runs more than once.
                    webBrowser_AttachmentPreview.DocumentCompleted -= webBrowser_AttachmentPreview_DocumentCompleted;
                    webBrowser_AttachmentPreview.DocumentCompleted += webBrowser_AttachmentPreview_DocumentCompleted;
                    webBrowser_AttachmentPreview.Navigate(m_AttachmentPath);
                }
                else if (m_prevAttachInControl == MailControl.PreviewAttachmentInControl.ActivexControl)
                {
                    // Builds the path of dsoframer.ocx in the folder of the executing assembly.
                    string filePath = string.Empty;
                    filePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    filePath = filePath.Trim();
                    filePath += @"\dsoframer.ocx";
                    // The browser is hidden up front; each branch that falls back to it makes it
                    // visible again.
                    webBrowser_AttachmentPreview.Visible = false;
                    // Framer chrome: no menu bar or title bar, but the toolbars and menu shortcuts
                    // stay on.
                    axFramerControl1.Menubar = false;
                    axFramerControl1.MenuAccelerators = true;
                    axFramerControl1.Toolbars = true;
                    axFramerControl1.Titlebar = false;
                    // Checked against the extension of the path, not the display name used for the
                    // support check.
                    bool IsMSOfficeAttachment = IsFileOfTypeMSOffice(m_AttachmentPath);
                    if (IsMSOfficeAttachment)
                    {
                        bool isWord2007Installed = false;
                        bool isExcel2007Installed = false;
                        bool isPPT2007installed = false;

                        // Queries the registry for Word, Excel and PowerPoint on every Office
                        // load. Each field ends up NONE, a 2003-or-below bucket or a 2007-or-above
                        // bucket.
                        OFFICEINSTALLED = new OfficeComponentVersion(GetOfficeComponentPath(OfficeComponent.WORD2003ORBELOW), GetOfficeComponentPath(OfficeComponent.EXCEL2003ORBELOW), GetOfficeComponentPath(OfficeComponent.PPT2003ORBELOW));

                        // Null when the extension is not in the lookup table or the lookup fails;
                        // that case falls back to the browser further down.
                        MSOfficeFileDetails officeFileDetails = GetMSOfficeFileVersionAndType(m_AttachmentPath);
                        if (officeFileDetails != null)
                        {
                            try
                            {
                                // A failure to set the activation policy is ignored so that
                                // opening the file still goes ahead.
                                this.axFramerControl1.ActivationPolicy = DSOFramer.dsoActivationPolicy.dsoKeepUIActiveOnAppDeactive;
                                ;
                            }
                            catch (System.Exception)
                            {
                            }
                            if (officeFileDetails.FileType == MSOfficeFileType.Word)
                            {
                                // With Word registered, a 2007-or-above file opens in the framer
                                // only when Word 2007 or above was found and otherwise shows the
                                // no-preview image. A 2003-or-below file opens in the framer
                                // whatever Word version was found.
                                if (OFFICEINSTALLED.word != OfficeComponent.NONE)
                                {
                                    switch (OFFICEINSTALLED.word)
                                    {
                                        case OfficeComponent.WORD2007ORABOVE:
                                            isWord2007Installed = true;
                                            break;
                                    }
                                    if (officeFileDetails.OfficeVersion == OfficeComponent.WORD2007ORABOVE)
                                    {
                                        if (isWord2007Installed)
                                        {
                                            this.axFramerControl1.Open(m_AttachmentPath);
                                            // Each Word route writes its own short marker to the
                                            // log through LogError, so the log shows which path
                                            // was taken.
                                            MessageClass.m_objLogFile.LogError("AttachmentPreview", "AttachmentPreview_Load", "1");

                                            this.pnlBack.Enabled = true;
                                        }
                                        else
                                        {
                                            // The installed Word is older than the file's format,
                                            // so the framer is hidden and the browser shows the
                                            // no-preview image instead.
                                            this.axFramerControl1.Visible = false;
                                            this.webBrowser_AttachmentPreview.Visible = true;
                                            webBrowser_AttachmentPreview.Navigate(MessageClass.str_Image_NoPreviewAvailableFilePath);
                                            MessageClass.m_objLogFile.LogError("AttachmentPreview", "AttachmentPreview_Load", "2");
                                        }
                                    }
                                    else if (officeFileDetails.OfficeVersion == OfficeComponent.WORD2003ORBELOW)
                                    {
                                        // Both outcomes open the file in the framer; they differ
                                        // only in the log marker.
                                        if (isWord2007Installed)
                                        {
                                            this.axFramerControl1.Open(m_AttachmentPath);
                                            MessageClass.m_objLogFile.LogError("AttachmentPreview", "AttachmentPreview_Load", "3");

                                            this.pnlBack.Enabled = true;
                                        }
                                        else
                                        {
                                            this.axFramerControl1.Open(m_AttachmentPath);
                                            MessageClass.m_objLogFile.LogError("AttachmentPreview", "AttachmentPreview_Load", "4");

                                            this.pnlBack.Enabled = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // No Word entry was found in the registry, so the browser is
                                    // left to open the file itself.
                                    this.axFramerControl1.Visible = false;
                                    this.webBrowser_AttachmentPreview.Visible = true;
                                    MessageClass.m_objLogFile.LogError("AttachmentPreview", "AttachmentPreview_Load", "5");
                                    webBrowser_AttachmentPreview.Navigate(m_AttachmentPath);
                                }
                            }
                            else if (officeFileDetails.FileType == MSOfficeFileType.Excel)
                            {
                                // Same rules as Word: a 2007-or-above workbook needs Excel 2007 or
                                // above, while a 2003-or-below one such as xls or csv opens in the
                                // framer either way.
                                if (OFFICEINSTALLED.excel != OfficeComponent.NONE)
                                {
                                    switch (OFFICEINSTALLED.excel)
                                    {
                                        case OfficeComponent.EXCEL2007ORABOVE:
                                            isExcel2007Installed = true;
                                            break;
                                    }

                                    if (officeFileDetails.OfficeVersion == OfficeComponent.EXCEL2007ORABOVE)
                                    {
                                        if (isExcel2007Installed)
                                        {
                                            this.axFramerControl1.Open(m_AttachmentPath);
                                            this.pnlBack.Enabled = true;
                                        }
                                        else
                                        {
                                            // Excel is older than the workbook format, so the
                                            // no-preview image is shown in the browser.
                                            this.axFramerControl1.Visible = false;
                                            this.webBrowser_AttachmentPreview.Visible = true;
                                            webBrowser_AttachmentPreview.Navigate(MessageClass.str_Image_NoPreviewAvailableFilePath);
                                        }
                                    }
                                    else if (officeFileDetails.OfficeVersion == OfficeComponent.EXCEL2003ORBELOW)
                                    {
                                        // Both outcomes open the workbook in the framer.
                                        if (!isExcel2007Installed)
                                        {
                                            this.axFramerControl1.Open(m_AttachmentPath);
                                            this.pnlBack.Enabled = true;
                                        }
                                        else
                                        {
                                            this.axFramerControl1.Open(m_AttachmentPath);
                                            this.pnlBack.Enabled = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // No Excel entry in the registry: browser fallback on the file
                                    // itself.
                                    this.axFramerControl1.Visible = false;
                                    this.webBrowser_AttachmentPreview.Visible = true;
                                    webBrowser_AttachmentPreview.Navigate(m_AttachmentPath);
                                }
                            }
                            else if (officeFileDetails.FileType == MSOfficeFileType.Powerpoint)
                            {
                                // Same rules again: a 2007-or-above presentation needs PowerPoint
                                // 2007 or above, while a ppt file opens in the framer whatever
                                // version was found.
                                if (OFFICEINSTALLED.ppt != OfficeComponent.NONE)
                                {
                                    switch (OFFICEINSTALLED.ppt)
                                    {
                                        case OfficeComponent.PPT2007ORABOVE:
                                            isPPT2007installed = true;
                                            break;
                                    }
                                    if (officeFileDetails.OfficeVersion == OfficeComponent.PPT2007ORABOVE)
                                    {
                                        if (isPPT2007installed)
                                        {
                                            this.axFramerControl1.Open(m_AttachmentPath);
                                            this.pnlBack.Enabled = true;
                                        }
                                        else
                                        {
                                            // PowerPoint is older than the presentation format, so
                                            // the no-preview image is shown in the browser.
                                            this.axFramerControl1.Visible = false;
                                            this.webBrowser_AttachmentPreview.Visible = true;
                                            webBrowser_AttachmentPreview.Navigate(MessageClass.str_Image_NoPreviewAvailableFilePath);
                                        }
                                    }
                                    else if (officeFileDetails.OfficeVersion == OfficeComponent.PPT2003ORBELOW)
                                    {
                                        // Both outcomes open the presentation in the framer.
                                        if (!isPPT2007installed)
                                        {
                                            this.axFramerControl1.Open(m_AttachmentPath);
                                            this.pnlBack.Enabled = true;
                                        }
                                        else
                                        {
                                            this.axFramerControl1.Open(m_AttachmentPath);
                                            this.pnlBack.Enabled = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // No PowerPoint entry in the registry: browser fallback on the
                                    // file itself.
                                    this.axFramerControl1.Visible = false;
                                    this.webBrowser_AttachmentPreview.Visible = true;
                                    webBrowser_AttachmentPreview.Navigate(m_AttachmentPath);
                                }
                            }
                        }
                        else
                        {
                            // The extension has no table entry: browser fallback on the file
                            // itself.
                            this.axFramerControl1.Visible = false;
                            this.webBrowser_AttachmentPreview.Visible = true;
                            webBrowser_AttachmentPreview.Navigate(m_AttachmentPath);
                        }
                    }
                    else if (extension.ToLower().Equals(".pdf"))
                    {
                        try
                        {
                            // Clearing the panel detaches the browser and the framer from it,
                            // leaving the panel to the PDF control.
                            this.pnlBack.Controls.Clear();
                            // The control is created once per form and reused if Load runs again.
                            if (m_objPdfPreviewControl == null)
                            {
                                m_objPdfPreviewControl = new MailExaminer.UserControls.SysPDFPreview();
                                this.pnlBack.Controls.Add(m_objPdfPreviewControl);
                                {
                                    webBrowser_AttachmentPreview.Visible = false; axFramerControl1.Visible = false;
                                }
                                m_objPdfPreviewControl.Visible = true;
                            }
                            // The null checks cover a form whose InitializeComponent failed part
                            // way.
                            if (webBrowser_AttachmentPreview != null) webBrowser_AttachmentPreview.Visible = false;
                            if (axFramerControl1  != null) axFramerControl1.Visible = false;

                            m_objPdfPreviewControl.Visible = true;
                            this.pnlBack.Dock = DockStyle.Fill;
                            m_objPdfPreviewControl.Dock = DockStyle.Fill;
                            // The path, preview folder and bytes are handed over after the control
                            // is docked in the panel.
                            m_objPdfPreviewControl.FullPath = this.m_AttachmentPath;
                            m_objPdfPreviewControl.PreviewFolderPath = MailControl.m_strPreViewFolderPath;
                            m_objPdfPreviewControl.FileByteArray = m_objAttachmentByteArray;
                        }
                        catch (Exception Ex)
                        {
                            MessageClass.m_objLogFile.LogError("AttachmentPreview",
                                "AttachmentPreview_Load", Ex);
                        }
                        // Only the finally block runs after this return.
                        return;
                    }
                    else
                    {
                        ;
                        // Any other file type in ActiveX mode: the PDF control is hidden, the
                        // framer is removed from the panel and hidden, and the browser fills the
                        // panel.
                        if (m_objPdfPreviewControl != null) m_objPdfPreviewControl.Visible = false;
                        if (axFramerControl1 != null)
                        {
                            this.pnlBack.Controls.Remove(axFramerControl1);
                            axFramerControl1.Visible = false;
                        }
                        this.webBrowser_AttachmentPreview.Visible = true;

                        this.webBrowser_AttachmentPreview.Dock = DockStyle.Fill;
                        // Script errors in the previewed file are suppressed instead of raising
                        // prompts.
                        webBrowser_AttachmentPreview.ScriptErrorsSuppressed = true;
                        // One-shot handler: m_objBrowser_Navigated unsubscribes itself after the
                        // first navigation completes.
                        webBrowser_AttachmentPreview.Navigated += new WebBrowserNavigatedEventHandler(m_objBrowser_Navigated);
                        webBrowser_AttachmentPreview.Navigate(m_AttachmentPath);

                    }
                }
            }
            catch (Exception Ex)
            {
                MessageClass.m_objLogFile.LogError("AttachmentPreview",
                    "AttachmentPreview_Load", Ex);
            }
            finally
            {
                // Runs on every exit, including the early returns. The copy-done flag pairs with
                // showProcess, which sets it to false.
                this.axFramerControl1.Refresh();
                MessageClass.obj_isCopyDone = true;
            }
        }

        /// <summary>
        /// Enables the form once the browser has finished loading the document.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void webBrowser_AttachmentPreview_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {

            // Subscribed by the WebBrowser route of Load; re-enables the whole form once the
            // browser has finished loading the document.
            this.Enabled = true;
        }

        void m_objBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // Forces one refresh after the first navigation, then detaches itself so later
            // navigations are not refreshed.
            webBrowser_AttachmentPreview.Refresh();
            webBrowser_AttachmentPreview.Navigated -= m_objBrowser_Navigated;
        }

        /// <summary>
        /// Places "No Preview Image" to application folder to publish it in case of no preview.
        /// </summary>
        /// <returns></returns>
        public void CreateNOpreviewAvailable()
        {
            byte[] bytesNoPreviewAvailable = null;
            try
            {
                // The bytes are written only when NoPreviewAvailable.gif is missing beside the
                // assembly, so an existing file is left as it is.
                bytesNoPreviewAvailable = MessageClass.NoPreviewAvailableBytes;
                if (!System.IO.File.Exists(
                    System.IO.Path.GetDirectoryName(System.Reflection.Assembly.
                    GetExecutingAssembly().Location) + "\\NoPreviewAvailable.gif"))
                {
                    System.IO.FileStream objFileStream = new System.IO.FileStream(System.IO.Path.GetDirectoryName
                        (System.Reflection.Assembly.GetExecutingAssembly().Location) +
                        "\\NoPreviewAvailable.gif", System.IO.FileMode.Create);
                    objFileStream.Write(bytesNoPreviewAvailable, 0, bytesNoPreviewAvailable.Length);
                    objFileStream.Close();
                }
            }
            catch (Exception Ex)
            {
                // Failures are logged, and the method does not throw to its caller.
                MessageClass.m_objLogFile.LogError("AttachmentPreview",
                    "CreateNOpreviewAvailable", Ex);
            }
            finally
            {
                bytesNoPreviewAvailable = null;
            }
        }
        /// <summary>
        /// Sets the copy-done flag to false; Load's finally block sets it back to true.
        /// </summary>
        internal void showProcess()
        {
            try
            {
                MessageClass.obj_isCopyDone = false;
            }
            catch (Exception Ex)
            {
                MessageClass.m_objLogFile.LogError("AttachmentPreview",
                    "showProcess", Ex);
            }
        }
        #endregion
        #region declarations
        /// <summary>
        /// Each value names both an application and a version bucket, and NONE means the
        /// application was not found. The 2003ORBELOW values also act as the application selector
        /// passed to GetOfficeComponentPath.
        /// </summary>
        internal enum OfficeComponent
        {
            NONE, WORD2003ORBELOW, WORD2007ORABOVE, EXCEL2003ORBELOW, EXCEL2007ORABOVE, PPT2003ORBELOW, PPT2007ORABOVE
        }
        /// <summary>
        /// Application family that an extension belongs to; in the lookup table, csv counts as
        /// Excel.
        /// </summary>
        internal enum MSOfficeFileType
        {
            Word, Powerpoint, Excel
        }
        /// <summary>
        /// Result of the three registry lookups, one version bucket per application.
        /// </summary>
        internal class OfficeComponentVersion
        {
            internal OfficeComponent word;
            internal OfficeComponent excel;
            internal OfficeComponent ppt;
            internal OfficeComponentVersion(OfficeComponent word, OfficeComponent excel, OfficeComponent ppt)
            {
                this.word = word;
                this.excel = excel;
                this.ppt = ppt;
            }
        }
        /// <summary>
        /// One row of the extension table: the extension without its dot, the application family
        /// and the version bucket of that format. The constructor replaces all three field
        /// defaults.
        /// </summary>
        internal class MSOfficeFileDetails
        {
            internal string extension = string.Empty;
            internal MSOfficeFileType FileType = MSOfficeFileType.Word;
            internal OfficeComponent OfficeVersion = OfficeComponent.EXCEL2007ORABOVE;
            internal MSOfficeFileDetails(string ext, MSOfficeFileType filetype, OfficeComponent officeVer)
            {
                extension = ext;
                FileType = filetype;
                OfficeVersion = officeVer;
            }
        }
        #endregion
        #region Functions

        private MSOfficeFileDetails GetMSOfficeFileVersionAndType(string FilePath)
        {
            OfficeComponent officecompnet = OfficeComponent.NONE;
            bool bIsFound = false;
            // The table is rebuilt on every call. Keys are lower-case and have no leading dot.
            Dictionary<string, MSOfficeFileDetails> officeFilesDict = new Dictionary<string, MSOfficeFileDetails>();

            MSOfficeFileDetails item = null;
            try
            {
                officeFilesDict.Add("docx", new MSOfficeFileDetails("docx", MSOfficeFileType.Word, OfficeComponent.WORD2007ORABOVE));
                officeFilesDict.Add("docm", new MSOfficeFileDetails("docm", MSOfficeFileType.Word, OfficeComponent.WORD2007ORABOVE));
                officeFilesDict.Add("dotx", new MSOfficeFileDetails("dotx", MSOfficeFileType.Word, OfficeComponent.WORD2007ORABOVE));
                officeFilesDict.Add("dotm", new MSOfficeFileDetails("dotm", MSOfficeFileType.Word, OfficeComponent.WORD2007ORABOVE));
                //excel
                officeFilesDict.Add("xlsx", new MSOfficeFileDetails("xlsx", MSOfficeFileType.Excel, OfficeComponent.EXCEL2007ORABOVE));
                officeFilesDict.Add("xlsm", new MSOfficeFileDetails("xlsm", MSOfficeFileType.Excel, OfficeComponent.EXCEL2007ORABOVE));
                officeFilesDict.Add("xltx", new MSOfficeFileDetails("xltx", MSOfficeFileType.Excel, OfficeComponent.EXCEL2007ORABOVE));
                officeFilesDict.Add("xltm", new MSOfficeFileDetails("xltm", MSOfficeFileType.Excel, OfficeComponent.EXCEL2007ORABOVE));
                officeFilesDict.Add("xlsb", new MSOfficeFileDetails("xlsb", MSOfficeFileType.Excel, OfficeComponent.EXCEL2007ORABOVE));
                officeFilesDict.Add("xlam", new MSOfficeFileDetails("xlam", MSOfficeFileType.Excel, OfficeComponent.EXCEL2007ORABOVE));
                officeFilesDict.Add("xll", new MSOfficeFileDetails("xll", MSOfficeFileType.Excel, OfficeComponent.EXCEL2007ORABOVE));
                //powerpoint
                officeFilesDict.Add("pptx", new MSOfficeFileDetails("pptx", MSOfficeFileType.Powerpoint, OfficeComponent.PPT2007ORABOVE));
                officeFilesDict.Add("pptm", new MSOfficeFileDetails("pptm", MSOfficeFileType.Powerpoint, OfficeComponent.PPT2007ORABOVE));
                officeFilesDict.Add("potx", new MSOfficeFileDetails("potx", MSOfficeFileType.Powerpoint, OfficeComponent.PPT2007ORABOVE));
                officeFilesDict.Add("potm", new MSOfficeFileDetails("potm", MSOfficeFileType.Powerpoint, OfficeComponent.PPT2007ORABOVE));
                officeFilesDict.Add("ppam", new MSOfficeFileDetails("ppam", MSOfficeFileType.Powerpoint, OfficeComponent.PPT2007ORABOVE));
                officeFilesDict.Add("ppsx", new MSOfficeFileDetails("ppsx", MSOfficeFileType.Powerpoint, OfficeComponent.PPT2007ORABOVE));
                officeFilesDict.Add("ppsm", new MSOfficeFileDetails("ppsm", MSOfficeFileType.Powerpoint, OfficeComponent.PPT2007ORABOVE));
                //below 2007
                officeFilesDict.Add("doc", new MSOfficeFileDetails("doc", MSOfficeFileType.Word, OfficeComponent.WORD2003ORBELOW));

                officeFilesDict.Add("ppt", new MSOfficeFileDetails("ppt", MSOfficeFileType.Powerpoint, OfficeComponent.PPT2003ORBELOW));

                officeFilesDict.Add("csv", new MSOfficeFileDetails("csv", MSOfficeFileType.Excel, OfficeComponent.EXCEL2003ORBELOW));
                officeFilesDict.Add("xls", new MSOfficeFileDetails("xls", MSOfficeFileType.Excel, OfficeComponent.EXCEL2003ORBELOW));
            }
            catch (Exception Ex)
            {
                MessageClass.m_objLogFile.LogError("AttachmentPreview",
                    "isMSOfficeFileOfVersion2007", Ex);
            }
            try
            {

                // A null or empty path, or one without an extension, is logged and gives null, the
                // same result as an unknown extension.
                if (string.IsNullOrEmpty(FilePath))
                {
                    throw new Exception("File Path is null.");
                }
                string sExtension = System.IO.Path.GetExtension(FilePath);
                if (string.IsNullOrEmpty(sExtension))
                {
                    throw new Exception("Invalid File. File does not have any extension");
                }
                // For example, 'C:\tmp\Budget.XLSM' gives '.XLSM', then 'XLSM', then the key
                // 'xlsm', which maps to Excel with the 2007-or-above bucket.
                sExtension = sExtension.TrimStart('.');
                if (officeFilesDict.ContainsKey(sExtension.ToLower()))
                {
                    item = officeFilesDict[sExtension.ToLower()];
                }
            }
            catch (Exception Ex)
            {
                MessageClass.m_objLogFile.LogError("AttachmentPreview",
                    "isMSOfficeFileOfVersion2007", Ex);
            }
            return item;
        }

        /// <summary>
        /// Matches the path's last extension, ignoring case, against the same 22 extensions as the
        /// lookup table. 'notes.DocX' gives true, while 'a.docx.bak' gives false because only
        /// '.bak' is read. A missing path or extension is logged and gives false.
        /// </summary>
        private bool IsFileOfTypeMSOffice(string FilePath)
        {
            bool bIsFound = false;
            string[] extArray = { "docx", "docm", "dotx","dotm",
                                    "xlsx","xlsm","xltx","xltm","xlsb","xlam","xll",
                                    "pptx","pptm","potx","potm","ppam","ppsx","ppsm",
                                    "doc","ppt","csv","xls"};

            try
            {
                if (string.IsNullOrEmpty(FilePath))
                {
                    throw new Exception("File Path is null.");
                }
                string fileExtension = Path.GetExtension(FilePath);
                if (string.IsNullOrEmpty(fileExtension))
                {
                    throw new Exception("Invalid File. File does not have any extension");
                }
                fileExtension = fileExtension.TrimStart('.');
                for (int i = 0; i < extArray.Length; i++)
                {
                    try
                    {
                        if (extArray[i] != "")
                        {
                            if (extArray[i].ToLower() == fileExtension.ToLower())
                            {
                                bIsFound = true;
                                break;
                            }
                        }
                    }
                    catch (Exception Ex)
                    {
                        MessageClass.m_objLogFile.LogError("AttachmentPreview",
                            "IsFileOfTypeMSOffice", Ex);
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageClass.m_objLogFile.LogError("AttachmentPreview",
                    "IsFileOfTypeMSOffice", Ex);
            }
            return bIsFound;
        }

        /// <summary>
        /// Takes a 2003ORBELOW value only as an application selector and returns the bucket
        /// actually found for that application: NONE, 2003-or-below or 2007-or-above.
        /// </summary>
        private OfficeComponent GetOfficeComponentPath(OfficeComponent p_officeComponent)
        {
            string Path = string.Empty;
            string ApplicationName = string.Empty;

            // Any other input leaves the application name empty and ends in NONE.
            switch (p_officeComponent)
            {
                //Word
                case OfficeComponent.WORD2003ORBELOW:
                    ApplicationName = "winword.exe";
                    break;
                //Excel
                case OfficeComponent.EXCEL2003ORBELOW:
                    ApplicationName = "excel.exe";
                    break;
                //Powerpoint
                case OfficeComponent.PPT2003ORBELOW:
                    ApplicationName = "powerpnt.exe";
                    break;
            }
            try
            {

                // The per-user App Paths entry is read first, and the machine-wide entry only when
                // the per-user one gave no path.
                RegistryKey rkLocalMachine = Registry.CurrentUser;
                try
                {
                    rkLocalMachine = rkLocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\" + ApplicationName, false);
                    if (rkLocalMachine != null)
                    {
                        // A key without a Path value makes ToString throw; that is logged, and the
                        // machine-wide key is tried next.
                        Path = rkLocalMachine.GetValue("Path").ToString();
                    }
                }
                catch (Exception Ex)
                {
                    MessageClass.m_objLogFile.LogError("AttachmentPreview",
                        "GetOfficeComponentPath", Ex);
                }
                rkLocalMachine = Registry.LocalMachine;
                if (string.IsNullOrEmpty(Path))
                {
                    try
                    {
                        rkLocalMachine = rkLocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\" + ApplicationName, false);
                        if (rkLocalMachine != null)
                        {
                            // A missing or unreadable machine-wide value is logged and leaves Path
                            // empty, which ends in NONE.
                            Path = rkLocalMachine.GetValue("Path").ToString();
                        }
                    }
                    catch (Exception Ex)
                    {
                        MessageClass.m_objLogFile.LogError("AttachmentPreview",
                            "GetOfficeComponentPath", Ex);
                    }
                }
                if (rkLocalMachine != null)
                    rkLocalMachine.Close();
            }
            catch (Exception Ex)
            {
                MessageClass.m_objLogFile.LogError("AttachmentPreview",
                    "GetOfficeComponentPath", Ex);
                // Any failure outside the two inner lookups reports the application as not
                // installed.
                return OfficeComponent.NONE;
            }
            if (!string.IsNullOrEmpty(Path))
            {
                string version = string.Empty;
                int intVersion = 0;
                // Removing the trailing backslash makes the last segment the folder name, e.g.
                // 'C:\Program Files\Microsoft Office\Office16\' gives 'Office16'.
                Path = Path.TrimEnd('\\');
                // A path with no backslash at all ends in NONE even though a path was found.
                if (Path.LastIndexOf('\\') != -1)
                {
                    version = Path.Substring(Path.LastIndexOf('\\'));
                    version = version.Trim('\\');
                    // A bare 'OFFICE' folder is treated as version 11.
                    if (version.ToUpper() == "OFFICE") version = "11";
                    try
                    {
                        // Only the last two characters are parsed, so 'Office16' gives 16. A
                        // segment shorter than two characters, or one that does not end in two
                        // digits, leaves intVersion at 0, which falls into the 2003-or-below
                        // bucket.
                        if (version.Length >= 2)
                        {
                            version = version.Substring(version.Length - 2);
                            intVersion = Convert.ToInt32(version);
                        }
                    }
                    catch (Exception Ex)
                    {
                        MessageClass.m_objLogFile.LogError("AttachmentPreview",
                            "GetOfficeComponentPath", Ex);
                    }
                    switch (p_officeComponent)
                    {
                        //Word
                        case OfficeComponent.WORD2003ORBELOW:
                            // Version 12 and above counts as 2007 or later; for example, 16 gives
                            // WORD2007ORABOVE and 11 gives WORD2003ORBELOW.
                            if (intVersion >= 12) return OfficeComponent.WORD2007ORABOVE;
                            else return OfficeComponent.WORD2003ORBELOW;
                        //Excel
                        case OfficeComponent.EXCEL2003ORBELOW:
                            if (intVersion >= 12) return OfficeComponent.EXCEL2007ORABOVE;
                            else return OfficeComponent.EXCEL2003ORBELOW;
                        //Powerpoint
                        case OfficeComponent.PPT2003ORBELOW:
                            if (intVersion >= 12) return OfficeComponent.PPT2007ORABOVE;
                            else return OfficeComponent.PPT2003ORBELOW;
                    }
                }
            }
            return OfficeComponent.NONE;
        }

        private void webBrowser_AttachmentPreview_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            try
            {
                string url = e.Url.ToString();
                // When the browser is about to show its own navigation-cancelled or DNS-error
                // page, that navigation is cancelled and the no-preview image is shown instead.
                if (url.StartsWith("res://ieframe.dll/navcancl.htm") || url.StartsWith("res://ieframe.dll/dnserror"))
                {
                    e.Cancel = true;
                    webBrowser_AttachmentPreview.Navigate(MessageClass.str_Image_NoPreviewAvailableFilePath);
                }
            }
            catch (Exception Ex)
            {
                MessageClass.m_objLogFile.LogError("AttachmentPreview",
                    "webBrowser_AttachmentPreview_Navigating", Ex);
            }
        }

        /// <summary>
        /// Deletes the attachment file at the stored path and ignores any failure to do so. It then
        /// zeroes the in-memory bytes before dropping the reference, so the contents no longer
        /// remain readable in this array.
        /// </summary>
        private void AttachmentPreview_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!string.IsNullOrEmpty(m_AttachmentPath))
            {
                if (File.Exists(m_AttachmentPath))
                {
                    try
                    {
                        File.Delete(m_AttachmentPath);
                    }
                    catch { }
                }
            }

            if (null != m_objAttachmentByteArray)
            {
                Array.Clear(m_objAttachmentByteArray, 0, m_objAttachmentByteArray.Length);
                m_objAttachmentByteArray = null;
            }
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only when called through Dispose, not from a
            // finalizer; the base call disposes the form and its child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttachmentPreview));
            this.webBrowser_AttachmentPreview = new System.Windows.Forms.WebBrowser();
            this.pnlBack = new System.Windows.Forms.Panel();
            this.axFramerControl1 = new AxDSOFramer.AxFramerControl();
            this.pnlBack.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axFramerControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // webBrowser_AttachmentPreview
            // 
            this.webBrowser_AttachmentPreview.AllowWebBrowserDrop = false;
            this.webBrowser_AttachmentPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser_AttachmentPreview.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser_AttachmentPreview.Location = new System.Drawing.Point(0, 0);
            this.webBrowser_AttachmentPreview.Margin = new System.Windows.Forms.Padding(0);
            this.webBrowser_AttachmentPreview.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser_AttachmentPreview.Name = "webBrowser_AttachmentPreview";
            this.webBrowser_AttachmentPreview.Size = new System.Drawing.Size(794, 572);
            this.webBrowser_AttachmentPreview.TabIndex = 0;
            // 
            // pnlBack
            // 
            this.pnlBack.Controls.Add(this.webBrowser_AttachmentPreview);
            this.pnlBack.Controls.Add(this.axFramerControl1);
            this.pnlBack.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBack.Location = new System.Drawing.Point(0, 0);
            this.pnlBack.Margin = new System.Windows.Forms.Padding(0);
            this.pnlBack.Name = "pnlBack";
            this.pnlBack.Size = new System.Drawing.Size(794, 572);
            this.pnlBack.TabIndex = 1;
            // 
            // axFramerControl1
            // 
            this.axFramerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axFramerControl1.Enabled = true;
            this.axFramerControl1.Location = new System.Drawing.Point(0, 0);
            this.axFramerControl1.Name = "axFramerControl1";
            this.axFramerControl1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axFramerControl1.OcxState")));
            this.axFramerControl1.Size = new System.Drawing.Size(794, 572);
            this.axFramerControl1.TabIndex = 1;
            // 
            // AttachmentPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(794, 572);
            this.Controls.Add(this.pnlBack);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "AttachmentPreview";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Attachment Preview";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AttachmentPreview_FormClosing);
            this.Load += new System.EventHandler(this.AttachmentPreview_Load);
            this.pnlBack.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axFramerControl1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}

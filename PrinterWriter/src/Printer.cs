/*
 * Prints mail and appointment items. Each item is rendered to a PDF in the temp storage folder by
 * a PDF writer made at construction, sent to a printer through Aspose's PdfViewer, then deleted,
 * and its attachments are printed after it. AddItem is the entry point: it takes printer settings
 * from CreateParamsForPrinter params, records TempStoragePath (read by every conversion and print
 * step), runs ProcessItem and raises OnExportSuccess or OnExportFailure. Embedded mail attachments
 * go back into ProcessItem in embedded mode, which prints only their attachments. Each method
 * catches and logs its own exceptions, so callers get false or no result instead of a throw.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Logger;
using TORTEZA.Writer;
using PDFWriter;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;
using System.Drawing.Printing;




namespace PrinterWriter
{
    /// <summary>
    /// One instance holds per-call state (param, TempStoragePath, m_PrintProcess) that AddItem
    /// overwrites, so calls on the same instance must not overlap.
    /// </summary>
    public class Printer: TORTEZA.Writer.IWriter
    {
        #region Public Members
        /// <summary>
        /// Shared by all instances and set once in the static constructor, so every instance logs
        /// to the same "PrinterWriter" logger.
        /// </summary>
        public static ExceptionLogger m_objLogFile;
        /// <summary>
        /// Backing field for DiskFullContinue; no printing step in this class reads it.
        /// </summary>
        public bool m_blDiskFullContinue;
        #endregion

        #region Private Members
        /// <summary>
        /// Printer name and copy count. It stays null after the parameterless constructor until
        /// AddItem receives a CreateParamsForPrinter, and other param types leave the earlier value
        /// in place.
        /// </summary>
        private CreateParamsForPrinter param;
        private Guid m_WriterId;
        /// <summary>
        /// Stays null if CreatePdfObject fails; ConvertItemToPdf then throws inside its try and
        /// returns false, so every item reports failure.
        /// </summary>
        private IWriter PdfWriter;
        /// <summary>
        /// Set only by AddItem, before ProcessItem runs; PDFs, EML files and attachment copies are
        /// all written under it.
        /// </summary>
        private string TempStoragePath;

        
        private string m_PrinterName;
        /// <summary>
        /// Rebuilt by CreateProcessObject on each AddItem and disposed by Release; only the latest
        /// object is held here.
        /// </summary>
        private Process m_PrintProcess;
        #endregion

        #region Constructor
        /// <summary>
        /// Static constructor
        /// </summary>
        static Printer()
        {
            m_objLogFile = new ExceptionLogger("PrinterWriter");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Printer()
        {
            m_WriterId = Guid.NewGuid();
            // No process object is built here; AddItem creates one before any item is printed.
            CreatePdfObject();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="param"></param>
        public Printer(CreateParamsForPrinter param)
        {
            m_WriterId = Guid.NewGuid();
            this.param = param;
            CreatePdfObject();  // We will need PDfObject to create pdf that we needto print
            CreateProcessObject();
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Create object for pdf writer.
        /// </summary>
        private void CreatePdfObject()
        {
            PDFWriter.PDFWriterFactory objPDFWriter = null;
            TORTEZA.Writer.SysWriterCommon.CreateWriterParams p_objParam = null;


            try
            {
                objPDFWriter = new PDFWriterFactory();
                p_objParam = new TORTEZA.Writer.SysWriterCommon.CreateWriterParams();
                // Built with default CreateWriterParams; output folder and file name are supplied
                // per item by ConvertItemToPdf.
                PdfWriter = objPDFWriter.CreateInstance(p_objParam);

                // Set on the inner PDF writer so conversion goes on when the disk is full rather
                // than stopping there.
                PdfWriter.DiskFullContinue = true;
            }
            catch (Exception ex)
            {
                // After a failure PdfWriter stays null and the constructor still completes
                // normally.
                m_objLogFile.LogError("Printer", "--CreatePdfObject--", ex);
            }
        }


        

        
        /// <summary>
        /// This function prints an item
        /// </summary>
        /// <param name="p_objFolder">Folder</param>
        /// <param name="p_objParams">Folder with create params </param>
        /// <returns></returns>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            m_objLogFile.LogInformation("Printer----In AddItem");

            bool blFlag = false;

            // Only printer-specific params replace param; for a plain CreateParams the previous
            // printer settings, or null, stay in effect.
            if (p_objParams is CreateParamsForPrinter)
            {
                param = (CreateParamsForPrinter)p_objParams;
            }

            // Rebuilt on every call so the shell verb and printer argument match the param just
            // taken above.
            CreateProcessObject();
            
            try
            {
               
                // Must be set before ProcessItem, since conversion, printing and attachment copies
                // all build paths from it. A null p_objParams throws here; the catch logs it, no
                // event is raised and false is returned.
                TempStoragePath = p_objParams.TempStorageFolderPath;
                // false selects top-level mode: the item itself is converted and printed, not just
                // its attachments.
                blFlag = ProcessItem(p_objParams.objGenericMsgItem, false, p_objParams);

                // Either branch raises exactly one event, carrying the outcome of ProcessItem.
                if (blFlag == true)
                {
                    RaiseEvent(p_objParams.objGenericMsgItem, true);
                }
                else
                {
                    RaiseEvent(p_objParams.objGenericMsgItem, false);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Printer", "--AddItem--", ex);
            }

            

            m_objLogFile.LogInformation("Printer----Out AddItem");

            return blFlag;
        }


        /// <summary>
        /// This function Raises either export success or export failure event.
        /// </summary>
        /// <param name="Item"> Item whose event is to be raised</param>
        /// <param name="Status">Status </param>
        private void RaiseEvent(GenericMessageItem Item, bool Status)
        {
            m_objLogFile.LogInformation("Printer----In RaiseEvent");

            ItemInfo objInfo = null;


            try
            {

                    // ItemInfo is built only for appointment and note class types; for any other
                    // type objInfo stays null and the event below still fires with null.
                    switch (Item.m_objIPMClassType)
                    {

                        case IPMClassType.ipmAppointment:

                            AppointmentItem objAppt = Item as AppointmentItem;

                            // ItemInfo is created before any field is read, so if a read throws,
                            // the empty or partly filled ItemInfo is still sent to the event,
                            // because the second try runs regardless.
                            objInfo = new ItemInfo();
                            objInfo.Subject = objAppt.Subject;
                            objInfo.Type = ItemType.Appointment;
                            objInfo.EmlPath = objAppt.ICSPath;
                            // Left empty because PrintFile deletes the printed PDF, so no saved
                            // file remains.
                            objInfo.SavedFilePath = "";
                            objInfo.ReaderID = objAppt.Appointment_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                            objInfo.ExportedEntryID = objAppt.Appointment_ID.GetUniqueID();
                            objInfo.MD5 = objAppt.MD5;
                            objInfo.SHA1 = objAppt.SHA1;

                            break;

                        case IPMClassType.ipmNote:
                            Mail mail = Item as Mail;
                            objInfo = new ItemInfo();
                            objInfo.Subject = mail.Subject; 
                            objInfo.Type = ItemType.EMail;
                            objInfo.EmlPath = mail.m_strEMLFilePath;
                            objInfo.SavedFilePath = "";
                            objInfo.ReaderID = mail.m_objMail_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                            objInfo.ExportedEntryID = mail.m_objMailID.GetUniqueID();
                            objInfo.MD5 = mail.MD5;
                            objInfo.SHA1 = mail.SHA1;
                            break;

                    }
                
                

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Printer", "--RaiseEvent-- switch case : ", ex);
            }

            // A separate try keeps an exception thrown by a subscriber apart from errors in
            // building ItemInfo, and the exit log line is still written.
            try
            {
                if (Status)
                {
                    //Call export success method.

                    if (OnExportSuccess != null)
                    {
                        OnExportSuccess(objInfo);
                    }
                }
                else
                {
                    // Call export failure method.
                    if (OnExportFailure != null)
                    {
                        OnExportFailure(objInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Printer", "--RaiseEvent--", ex);
            }

            m_objLogFile.LogInformation("Printer----Out RaiseEvent");
        }

        /// <summary>
        /// To kill AcroRd32
        /// </summary>
        public void kill_AcroRd32()
        {
            string procName=null;

            try
            {

                m_objLogFile.LogInformation("Printer-------In kill_AcroRd32");

                // Scans every process whose name starts with "Acro" or "Adobe" and stops after the
                // first Kill attempt. A running process is killed only when it is AcroRd32 with
                // the main window title "Adobe Reader", or AdobeARM; other running matches are
                // passed over and the scan goes on.
                foreach (Process theprocess in Process.GetProcesses())
                {
                    if (theprocess.ProcessName.StartsWith("Acro") || theprocess.ProcessName.StartsWith("Adobe"))
                    {
                        procName = null;
                        procName = theprocess.ProcessName.ToString();
                        if (!theprocess.HasExited)
                        {
                            // Gives the process up to 500 ms to exit by itself before its window
                            // title is checked.
                            theprocess.WaitForExit(500);
                            if ((theprocess.MainWindowTitle.ToString() == "Adobe Reader" && procName == "AcroRd32") || theprocess.ProcessName == "AdobeARM")
                            {
                                theprocess.Kill();
                                break;
                            }
                        }
                        else
                        {
                            // For a process already marked exited, Kill is still attempted, and
                            // the loop ends whether or not it throws.
                            try
                            {
                                theprocess.WaitForExit(1000);
                                theprocess.Kill();
                                break;
                            }
                            catch
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Printer", "--kill_AcroRd32--", ex);
            }

            m_objLogFile.LogInformation("Printer-------Out kill_AcroRd32");
        
        }

        /// <summary>
        /// This function process the mail by coverting the current mail to pdf, printing it and then
        /// printing the attachments
        /// </summary>
        /// <param name="p_Item">item to be procesed</param>
        /// <param name="IsEmbeddedMail">additional parameter to distinguish b/w a normal mail and an embedded mail</param>
        /// <param name="p_objParams">Paramaters which contains additional info</param>
        /// <returns>bool</returns>
        private bool ProcessItem(GenericMessageItem p_Item, bool IsEmbeddedMail, CreateParams p_objParams)
        {
            string l_new_Guid = null;

            bool blnSucceed = false;

            m_objLogFile.LogInformation("Printer----In ProcessMail");

            try
            {
                // A fresh GUID is the PDF file name, so each call writes its own file in the temp
                // folder.
                l_new_Guid = Guid.NewGuid().ToString();
                // Embedded mode prints only the item's attachments, and only when
                // SaveAttachAsAppend is false. blnSucceed stays false on this path, and
                // PrintEmbeddedAttachment ignores the result.
                if (IsEmbeddedMail == true) //// Printing an embedded mail 
                {
                    // Print only those attachments which are attached to and embedded mail
                    if (p_Item.Attachments != null && p_objParams.pdfPageDetails.SaveAttachAsAppend == false)
                    {
                        PrintAttachments(p_Item.Attachments, p_objParams); //Print the attachments of the attachment mail
                    }
                }
                else //// Printing an normal mail
                {
                    if (ConvertItemToPdf(p_Item, l_new_Guid, p_objParams))
                    {
                        m_objLogFile.LogError("", "", "Main mail is printted suceessfully");
                        // From here l_new_Guid holds the full path without an extension;
                        // Path.GetFileName below strips it back to the bare GUID for reconversion.
                        l_new_Guid = Path.Combine(TempStoragePath, l_new_Guid);
                        // Print the requested number of copies of the mail and its attachments

                        int totalCopies = 1;
                        if (param != null)
                        {
                            // A value of 0 is treated as one copy, while a negative value skips
                            // the loop and returns false. Example: 3 copies means one conversion
                            // above plus two more in the loop, with the attachments printed after
                            // each copy of the mail.
                            totalCopies = param.NumberOfCopies;

                            if (totalCopies == 0)
                            {
                                totalCopies = 1;
                            }
                        }

                        // PrintFile deletes the printed PDF, so each further copy is converted
                        // again. The result reflects the last copy.
                        for (int i = 0; i < totalCopies; i++)
                        {
                            // The bare GUID name makes the reconversion write to the same path
                            // PrintFile reads. Its result is ignored; if it fails, PrintFile finds
                            // no file and returns false for that copy.
                            if (i > 0) ConvertItemToPdf(p_Item, Path.GetFileName(l_new_Guid), p_objParams);
                            if (PrintFile(l_new_Guid + ".pdf") == true) //First print the main mail
                            {
                                // Adobe processes are cleared both before and after the
                                // attachments print, since attachments may be handed to the same
                                // viewer.
                                kill_AcroRd32();

                                m_objLogFile.LogError("", "", "Total attachment=>" + p_Item.AttachmentCount.ToString());
                                if (p_Item.Attachments != null && p_objParams.pdfPageDetails.SaveAttachAsAppend == false)
                                {
                                    PrintAttachments(p_Item.Attachments, p_objParams); //Saving the attachments of the mail
                                }
                                kill_AcroRd32();
                                blnSucceed = true;
                            }
                            else
                            {
                                blnSucceed = false;
                            }
                        }
                    }
                    else
                    {
                        m_objLogFile.LogInformation("Printer----Convert Mail to PDF Failed.");
                        blnSucceed = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves blnSucceed at its last value, which is false unless an
                // earlier copy printed.
                m_objLogFile.LogError("Printer", "--PrpcessMail--", ex);
            }

            m_objLogFile.LogInformation("Printer----Out ProcessMail");

            return blnSucceed;

        }



        /// <summary>
        /// This function process the calendar item by coverting it to pdf, printing it and then
        /// printing the attachments
        /// </summary>
        /// <param name="p_Calendar">item to be procesed</param>
        /// <param name="IsEmbeddedMail">additional parameter to distinguish b/w a normal item and an embedded item</param>
        /// <param name="p_objParams">Paramaters which contains additional info</param>
        /// <returns>bool</returns>
        private bool ProcessCalendar(AppointmentItem p_Calendar, bool IsEmbeddedMail, CreateParams p_objParams)
        {
            string l_new_Guid = null;

            bool blnSucceed = false;

            m_objLogFile.LogInformation("Printer----In ProcessMail");

            try
            {
                // Mirrors ProcessItem for appointments. Here a NumberOfCopies of 0 is not raised
                // to 1, so the loop does not run and false is returned.
                l_new_Guid = Guid.NewGuid().ToString();
                if (IsEmbeddedMail == true) //// Printing an embedded calendar 
                {
                    // Print only those attachments which are attached to and embedded mail
                    if (p_Calendar.Attachments != null && p_objParams.pdfPageDetails.SaveAttachAsAppend == false)
                    {
                        PrintAttachments(p_Calendar.Attachments, p_objParams); //Print the attachments of the attachment mail
                    }
                }
                else //// Printing an normal calendar
                {
                    if (ConvertItemToPdf(p_Calendar, l_new_Guid, p_objParams))
                    {
                        l_new_Guid = Path.Combine(TempStoragePath, l_new_Guid);

                        int totalCopies = 1;
                        if (param != null)
                        {
                            totalCopies = param.NumberOfCopies;
                        }

                        // PrintFile deletes the printed PDF, so each further copy is converted
                        // again.
                        for (int i = 0; i < totalCopies; i++)
                        {
                            if (i > 0) ConvertItemToPdf(p_Calendar, Path.GetFileName(l_new_Guid), p_objParams);
                            if (PrintFile(l_new_Guid + ".pdf") == true) //First print the main mail
                            {
                                kill_AcroRd32();

                                // There is no null check on Attachments here; PrintAttachments
                                // handles a null list itself.
                                if (p_objParams.pdfPageDetails.SaveAttachAsAppend == false)
                                {
                                    PrintAttachments(p_Calendar.Attachments, p_objParams); 
                                }
                                kill_AcroRd32();
                                blnSucceed = true;
                            }
                            else
                            {
                                blnSucceed = false;
                            }
                        }
                    }
                    else
                    {
                        m_objLogFile.LogInformation("Printer----Convert calendar to PDF Failed.");
                        blnSucceed = false;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Printer", "--ProcessCalendar--", ex);
            }

            m_objLogFile.LogInformation("Printer----Out ProcessCalendar");

            return blnSucceed;

        }





        /// <summary>
        /// This function appends a number to the file to make the name unique
        /// </summary>
        /// <param name="fileName">Name of the file that is to contain the path </param>
        /// <returns> The file name appended with a number </returns>
        private string GetUniqueFileName(string fileName)
        {
            string strFileName = null;
            int intCnt = 0;
            FileInfo objFileInfo = null;
            string filename = null;

            m_objLogFile.LogInformation("Printer----In GetUniqueFileName");

            try
            {

                strFileName = fileName;

                // The counter keeps rising across iterations, and each new candidate is built from
                // the previous candidate's name. Replace removes every occurrence of the extension
                // text in the name, not only the trailing one.
                while (File.Exists(strFileName) == true)
                {
                    objFileInfo = new FileInfo(strFileName);
                    intCnt += 1;
                    filename = objFileInfo.Name;
                    filename = filename.Replace(objFileInfo.Extension, "");

                    strFileName = objFileInfo.DirectoryName + filename + "(" + intCnt.ToString() + ")" + objFileInfo.Extension;

                    filename = null;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Printer", "--GetUniqueFielName--", ex);
            }


            m_objLogFile.LogInformation("Printer----Out GetUniqueFileName");

            return strFileName;
        }

        /// <summary>
        /// This function deletes a file from disk
        /// </summary>
        /// <param name="FileName">Absolute file path</param>
        private void DeleteFile(string FileName)
        {
            try
            {
                // A missing file is not an error; a delete that throws is logged and not rethrown.
                if (File.Exists(FileName) == true)
                {
                    File.Delete(FileName);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Printer", "--DeleteFile--", ex);
            }
        }



        /// <summary>
        /// This function print all the attachements.
        /// </summary>
        /// <param name="ItemAttachments"></param>
        private void PrintAttachments(ArrayList ItemAttachments, CreateParams p_objParams)
        {

            m_objLogFile.LogInformation("Printer----In PrintAttachments");


            try
            {
                if (ItemAttachments != null)
                {
                    if (ItemAttachments.Count > 0)
                    {
                        // The foreach casts each element to Attachment, so an element of another
                        // type throws, and the catch below ends the rest of the list. Embedded
                        // attachments recurse through ProcessItem, so nested mails are printed to
                        // any depth.
                        foreach (Attachment objAttachment in ItemAttachments)
                        {
                            if (!objAttachment.IsEmbeded)
                            {
                                m_objLogFile.LogError("", "", "In Normal attachment");
                                m_objLogFile.LogError("", "", "Printing attachment => " + objAttachment.FileName);
                                PrintNormalAttachment(objAttachment, p_objParams);
                            }
                            else
                            {
                                PrintEmbeddedAttachment(objAttachment, p_objParams);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Printer", "--SaveAllAttachmentsFiles--", ex);
            }

            m_objLogFile.LogInformation("Printer----Out PrintAttachments");

        }



        /// <summary>
        /// This function prints an embedded attachment
        /// </summary>
        /// <param name="attachment"></param>
        private void PrintEmbeddedAttachment(Attachment attachment, CreateParams p_objParams)
        {

            string l_EmbMailPath = null;
            string l_NewGuid = null;
            GenericMessageItem embeddedItem = null;
            Mail embeddedMail = null;

            try
            {

                m_objLogFile.LogInformation("Printer----In PrintEmbeddedAttachment");

                // The attachment's unique ID names the EML file; the path is built before the null
                // check and is unused when there is no embedded message.
                l_NewGuid = attachment.Attachment_ID.GetUniqueID();

                l_EmbMailPath = Path.Combine(TempStoragePath, l_NewGuid + ".eml");
                if (attachment.EmbeddedMessage == null)
                {
                    return;
                }

                embeddedItem = (GenericMessageItem)attachment.EmbeddedMessage;

                MailManipulator objMailManipulator = new MailManipulator();
                // The embedded item must be a Mail; any other type throws InvalidCastException,
                // which is logged, and its attachments are not printed.
                embeddedMail = (Mail)embeddedItem;
                // embeddedMail is passed by ref, so it may be replaced, and whatever object comes
                // back is the one handed to ProcessItem.
                objMailManipulator.convertEmailItemToEml(ref embeddedMail, l_EmbMailPath, TempStoragePath);

                // true selects embedded mode: only this mail's attachments are printed, and the
                // result is ignored.
                ProcessItem(embeddedMail, true, p_objParams); //Print the attachments of the embedded mail.

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Printer", "--PrintEmbeddedAttachment--", ex);
            }

            m_objLogFile.LogInformation("Printer----Out PrintEmbeddedAttachment");

        }



        /// <summary>
        /// This function print a normal attachment
        /// </summary>
        /// <param name="attachment"></param>
        private void PrintNormalAttachment(Attachment attachment, CreateParams p_objParams)
        {
            
            m_objLogFile.LogInformation("Printer----In PrintNormalAttachment");
            string strAttachmentPath = null;
            

            try
            {
                // An attachment with no content is skipped without printing or logging an error.
                if (attachment.AsArray == null || attachment.AsArray.Length == 0)
                {
                    return;
                }


                strAttachmentPath = attachment.Attachment_ID.GetUniqueID();
                // The Extension value is appended as is to the unique ID to form the file name.
                strAttachmentPath = Path.Combine(TempStoragePath, strAttachmentPath + attachment.Extension);

                // An existing file with the same unique ID is printed as it is, not rewritten.
                if (File.Exists(strAttachmentPath) == false)
                {
                    File.WriteAllBytes(strAttachmentPath, attachment.AsArray);
                }



                // PrintFile deletes the copy afterwards, and its result is ignored, so an
                // attachment print failure never fails the item.
                PrintFile(strAttachmentPath);

            }

            catch (Exception ex)
            {
                m_objLogFile.LogError("Printer", "--PrintNormalAttachment--", ex);
            }

            m_objLogFile.LogInformation("Printer----Out PrintNormalAttachment");

        }

       
        /// <summary>
        /// this function create Process object.
        /// </summary>
        private void CreateProcessObject()
        {

            try
            {
                PrinterSettings myprint = new PrinterSettings();
                m_PrintProcess = new Process();


                if (param != null)
                {
                    // A named printer uses the "PrintTo" verb with the name quoted as one
                    // argument, so a name containing spaces stays whole. Otherwise the "Print"
                    // verb targets the default printer.
                    if (param.PrinterName != null && param.PrinterName != "")
                    {
                       
                        m_PrintProcess.StartInfo.Verb = "PrintTo";
                        m_PrintProcess.StartInfo.Arguments = "\"" + param.PrinterName + "\"";
                    }
                    else
                    {
                        m_PrintProcess.StartInfo.Verb = "Print";
                    }
                }
                else
                {
                    m_PrintProcess.StartInfo.Verb = "Print";
                }

                // The process object is only configured here, hidden and with no error dialog; no
                // file name is set and nothing is started.
                m_PrintProcess.StartInfo.CreateNoWindow = true;
                m_PrintProcess.StartInfo.ErrorDialog = false;
                m_PrintProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Printer", "--CreateProcessObject--", ex);
            }
        
        }


        /// <summary>
        /// This function prints the file with the Aspose PDF viewer and deletes it afterwards.
        /// </summary>
        /// <param name="FileToPrint">Path for file</param>
        /// <returns> true/false </returns>
        private bool PrintFile(string FileToPrint)
        {

            m_objLogFile.LogInformation("Printer----In PrintFile");
            bool isSuccess = true;

            try
            {

                // A missing file, or a bind or print that throws, returns false.
                if (File.Exists(FileToPrint) == false)
                {
                    return false;
                }

                // Aspose pdf printing
                string l_Path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // License file path beside the executing assembly.
                l_Path = l_Path + @"\unis000.dat";
                FileProtectionAsposePDF m_objPDFFile = new FileProtectionAsposePDF();

                try
                {
                    // The validation result is only logged; printing goes on whether it succeeds,
                    // fails or throws.
                    bool t_convert = m_objPDFFile.IsValidAsposeLicense(l_Path);
                    
                    m_objLogFile.LogError("", "", "In Aspose PDF license validation" + t_convert.ToString());
                }
                catch (Exception)
                {
                    m_objLogFile.LogError("", "", "license file exception");
                }
                PrinterSettings oPrinterSettings = null;
                PageSettings oPageSettings = null;
                PrintDocument Doc = null;
                try
                {
                    Aspose.Pdf.Facades.PdfViewer v = new Aspose.Pdf.Facades.PdfViewer();
                    v.BindPdf(FileToPrint);
                    v.AutoResize = true;
                    v.AutoRotate = true;
                    v.PrintPageDialog = false;
                   
                    oPrinterSettings = new PrinterSettings();
                    oPageSettings = new PageSettings();
                    
                    Doc = new PrintDocument();
                    
                    // The printer named in param is used, else the system default printer.
                    oPrinterSettings.PrinterName = Doc.PrinterSettings.PrinterName;
                    if (param != null && param.PrinterName != null && param.PrinterName != "")
                    {
                        oPrinterSettings.PrinterName = param.PrinterName;
                    }
                    // PaperSize is in hundredths of an inch: 827 × 1169 is 8.27 × 11.69 in, about
                    // 210 × 297 mm.
                    oPageSettings.PaperSize = new PaperSize("A4", 827, 1169);
                    oPageSettings.Margins = new Margins(0, 0, 0, 0);
                    v.PrintDocumentWithSettings(oPageSettings, oPrinterSettings);
                    v.Close();
                    
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError("Printer", "--PrintFile--", ex);
                    // The file is still deleted below even when printing failed.
                    isSuccess = false;
                }
                finally
                {
                    oPrinterSettings = null;
                    oPageSettings = null;
                    Doc = null;
                }
                m_objLogFile.LogDebug("In File" + FileToPrint);
                // Deletion happens whether or not printing succeeded. If the delete throws, the
                // outer catch logs it and the result from printing is kept.
                if (File.Exists(FileToPrint))
                {
                    m_objLogFile.LogDebug("In File Delete Function if block");
                    File.Delete(FileToPrint);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogDebug("In File Delete Function Exception.");
                m_objLogFile.LogError("Printer", "--File Exist--", ex);
            }

            m_objLogFile.LogInformation("Printer----Out PrintFile");
            return isSuccess;
        }


        #endregion

        #region IWriter Members

        #region Properties
         /// <summary>
        /// Diskfull
        /// </summary>
         public bool DiskFullContinue
         {
             get
             {
                 // Plain field access with no side effects.
                 return m_blDiskFullContinue;
             }
             set
             {
                 m_blDiskFullContinue = value;
             }
         }
        #endregion



       

        #region Methods
        /// <summary>
        /// This function converts a Mail item to a pdf.
        /// </summary>
        /// <param name="genericMessageItem">Generic Item which is to be converted</param>
        /// <param name="f_PdfFileName">file name of the output pdf</param>
        /// <returns></returns>
        private bool ConvertItemToPdf(GenericMessageItem genericMessageItem, string f_PdfFileName, CreateParams p_objParams)
        {
            CreateParams objParams = null;
            bool blSuccess = false;
            m_objLogFile.LogInformation("Printer--In ConvertItemToPdf");

            try
            {

                // A fresh CreateParams keeps the caller's destination settings out of the
                // conversion. Output always goes to TempStoragePath under the given name, and only
                // pdfPageDetails is carried over.
                objParams = new CreateParams();

		objParams.DestinationFolderPath = TempStoragePath;
                objParams.objGenericMsgItem = genericMessageItem;
                objParams.TempStorageFolderPath = TempStoragePath;
                // Attachments are kept out of the PDF; the printing steps handle them separately.
                objParams.ShowAttachment = false;
                objParams.DestinationFileNameWithoutExtension = f_PdfFileName;
                objParams.pdfPageDetails = p_objParams.pdfPageDetails;


                // The PDF writer receives no folder; everything it needs is in objParams.
                blSuccess = PdfWriter.AddItem(null, objParams);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Printer", "--ConvertItemToPdf--", ex);
            }

            m_objLogFile.LogInformation("Printer--Out ConvertItemToPdf");
            return blSuccess; 
        }

        /// <summary>
        /// Releases the print process.
        /// </summary>
        public void Release()
        {
            m_objLogFile.LogInformation("Printer--In Release");

            try
            {
                // Only the current process object is closed; a later AddItem creates a new one, so
                // the instance can still be used.
                if (m_PrintProcess != null)
                {
                    m_PrintProcess.Close();
                    m_PrintProcess.Dispose();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Printer", "--Release--", ex);
            }

            m_objLogFile.LogInformation("Printer--Out Release");
        }

        /// <summary>
        /// Get Writer ID
        /// </summary>
        /// <returns></returns>
        public Guid GetWriterID()
        {
            // Fixed for the instance's lifetime, since it is assigned once in each constructor.
            return m_WriterId;
        }

        /// <summary>
        /// Adds folder
        /// </summary>
        /// <param name="p_objFolder"></param>
        /// <returns></returns>
        public bool AddFolder(Folder p_objFolder)
        {
            // Accepts every folder and does no work.
            return true;
        }

        /// <summary>
        /// Add folder items
        /// </summary>
        /// <param name="p_objFolder"></param>
        /// <param name="p_objParams"></param>
        /// <returns></returns>
        public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            // Batch adding is not supported; items must go through AddItem one at a time.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Adds folder items
        /// </summary>
        /// <param name="p_objFolder"></param>
        /// <param name="p_objItems"></param>
        /// <returns></returns>
        public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            throw new NotImplementedException();
        }


        #endregion

        #region Events

        /// <summary>
        /// OnExportDriveFull
        /// </summary>
        public event ExportDriveFull OnExportDriveFull;

        /// <summary>
        /// OnExportFailure
        /// </summary>
        public event ExportFailure OnExportFailure;

        /// <summary>
        /// OnExportSuccess
        /// </summary>
        public event ExportSuccess OnExportSuccess;

        /// <summary>
        /// RaiseOnExportDriveFull
        /// </summary>
        public void RaiseOnExportDriveFull()
        {
            // Events are raised only through the private RaiseEvent; these public raisers all
            // throw.
            throw new NotImplementedException();
        }

        /// <summary>
        /// RaiseOnExportFailure
        /// </summary>
        /// <param name="p_Info"></param>
        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// RaiseOnExportSuccess
        /// </summary>
        /// <param name="p_Info"></param>
        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// RaiseOnFileNameChanged
        /// </summary>
        /// <param name="p_objEptFileInfo"></param>
        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            throw new NotImplementedException();
        }

		/// <summary>
        /// OnExportFileNameChanged event
        /// </summary>
        public event ExportFileNameChanged onExportFileNameChanged;

        #endregion



        #endregion

    }
}

/*
 * Exports mail, appointments, tasks, contacts, groups and journals into Notes NSF files through
 * Domino COM interop. loadDominoAssembly must first set the session that all instances share; the
 * constructor then opens or creates the mail file and binds the m_LNWriter COM component to its
 * path. AddItem and AddFolderItems pass each item through Add to a per-type writer that builds,
 * saves and files a document, then raise one success or failure event per item. Contacts and
 * groups use a names file and journals a journal file, and each file rolls over to numbered copies
 * once it reaches a non-zero m_Size.
 */
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using TORTEZA.MessagingHelper;
using TORTEZA.MailExaminerCommon;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Mode = TORTEZA.Writer.SysWriterCommon.Mode;

namespace TORTEZA.NSFWriter
{
    /// <summary>
    /// This class implements the Lotus Notes writer, which is used to write
    /// data i.e. messages, calendar, contacts, notes, tasks, etc. to 
    /// Lotus Notes compatible files i.e. (NSF) files.
    /// </summary>
    internal class LN8_5Writer : NSFWriter
    {
        /// <summary>
        /// A delegate for raising an event that tells about the Hard Disk Free Space for exporting Cannot be calculated.
        /// </summary>
        public delegate void ExportDriveFullInfo();
		
        /// <summary>
        /// Shared by every instance and by the static registration and loading methods. Each catch
        /// block in the class writes here with the class name and the calling method's name, so
        /// entries from different methods can be told apart. Many failures are logged and not
        /// rethrown, so this log is often the only trace of why an item or a database step failed.
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("LN8_5Writer");

        /// <summary>
        /// Current application mode.
        /// </summary>
        private Mode m_objMode;

        /// <summary>
        /// Database object.
        /// </summary>
        public Domino.NotesDatabase m_MailNotesDatabase;

        /// <summary>
        /// Names database that receives contacts and contact groups. It stays null until
        /// writeContactsToNsf or writeContactsGroupToNsf first needs it. createNameNSF replaces it
        /// whenever its Notes size reaches m_Size, so contacts can spread over
        /// &lt;base&gt;_Names.nsf, &lt;base&gt;_Names(1).nsf and so on. Release frees it together
        /// with the other databases.
        /// </summary>
        private Domino.NotesDatabase m_NamesNotesDatabase;

        /// <summary>
        /// Journal database, opened or created by createJournalNSF on the first journal item and
        /// replaced on rollover in the same way as the names database. Its files sit next to the
        /// mail file as &lt;base&gt;_Journal.nsf and &lt;base&gt;_Journal(n).nsf, and Release frees
        /// it.
        /// </summary>
        private Domino.NotesDatabase m_JornalNotesDatabase;

        /// <summary>
        /// One Notes session serves every instance in the process. Only loadDominoAssembly assigns
        /// it, and Release on any instance releases and clears it. Every database is reached
        /// through this session, so createNSF, createNameNSF and createJournalNSF all test it
        /// first, and the constructor throws SessionNull when it is still null.
        /// </summary>
        private static Domino.NotesSession m_LotusNotesSession = null;

        /// <summary>
        /// To hold passed path.
        /// </summary>
        private string m_DestionationPath;

        /// <summary>
        /// To hold Name of the passed file.
        /// </summary>
        private string m_NSFFile;

        /// <summary>
        /// To hold HTML export option.
        /// </summary>
        private bool m_IsHTML;

        /// <summary>
        /// To hold size of the file.
        /// </summary>
        private long m_Size;

        /// <summary>
        /// To hold file count.
        /// </summary>
        private int m_Count;

        /// <summary>
        /// Identity of this writer, created once in the constructor and returned unchanged by
        /// GetWriterID for the instance's whole lifetime; each constructed writer gets its own
        /// value.
        /// </summary>
        private Guid m_guid;
        
        private static Hashtable m_WriterIDTable;

        /// <summary>
        /// COM writer bound to the current mail NSF path. Each time createNSF chooses a database it
        /// closes the previous instance and creates and initialises a new one, so this field always
        /// follows m_DestionationPath. Add uses it to file EML-backed mail through AddToView, and
        /// Release closes it.
        /// </summary>
        public PrinoVexLNWriterLib.LotusNotesWriter m_LNWriter = null;

        /// <summary>
        /// Event which is raised when a message gets successfully exported.
        /// </summary>
        public new event ExportSuccess OnExportSuccess1;

        /// <summary>
        /// Event which is raised when exporting fails.
        /// </summary>
        public new event ExportFailure OnExportFailure;

        /// <summary>
        /// Represents an event which tells the Hard Disk space is full i.e for exporting cannot be calculated.
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;

        /// <summary>
        /// Event which notifies the new file name if the file is of long path.
        /// </summary>
        public new event ExportFileNameChanged onExportFileNameChanged; 

        #region constructor

        /// <summary>
        /// Initializes a new instance of the LN8_5Writer class.
        /// </summary>
        /// <param name="p_objCreateParam">Parameters used to create the writer.</param>
        public LN8_5Writer(CreateWriterParams p_objCreateParam)
        {

            // Fields are reset to defaults before the parameters are read. A general exception
            // further down is only logged, so construction can still return with any field not yet
            // assigned holding these values, for example a null mail database or a null COM
            // writer.
            m_MailNotesDatabase = null;
            m_NamesNotesDatabase = null;
            m_JornalNotesDatabase = null;
            m_DestionationPath = null;
            m_NSFFile = null;
            m_IsHTML = false;
            m_Size = 0;
            m_Count = 0;
            m_LNWriter = null;

            try
            {
                // The path is treated as a full NSF file path: its file name gives m_NSFFile, and
                // its directory receives every numbered, names, journal and attachment staging
                // file. A SizeLimit of 0 turns every size check in the class off, because each
                // check is guarded by m_Size != 0.
                m_DestionationPath = p_objCreateParam.p_strPath;
                m_objMode = p_objCreateParam.objMode;
                m_Size = p_objCreateParam.SizeLimit;
                m_IsHTML = p_objCreateParam.IsHtml;


                // Each instance subscribes its own handlers, so raising eDriveFullInfo reaches
                // RaiseOnExportDriveFull and raising onExportFileNameChanged reaches
                // RaiseOnLongPathToExport. These subscriptions turn the writer's own event calls
                // into base-class notifications for whoever listens to the writer.
                this.eDriveFullInfo += LN8_5Writer_eDriveFullInfo;
                this.onExportFileNameChanged += LN8_5Writer_eOnLongPathToExport;


                m_guid = Guid.NewGuid();

                // Kept false, so createNSF runs no size-based rollover during construction;
                // whether a new numbered file is started is decided by the mode alone.
                bool bIsLarger = false;

                try
                {
                    // Creating the LotusNotesWriter COM object fails while the component is
                    // unregistered. In that case the files are copied into the Notes folder and
                    // registered.
                    m_LNWriter = new PrinoVexLNWriterLib.LotusNotesWriter();
                }
                catch (System.Exception)
                {
                    object objNotesPath = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Lotus\Notes\", "Path", null);
                    // After registration m_LNWriter is still null. The createNSF call at the end
                    // of the constructor creates a new LotusNotesWriter instance, which depends on
                    // this registration having completed; RegisterCOMdll waits for regsvr32 to
                    // exit before it returns, so the order holds.
                    RegisterCOMdll("PrinoVexLNWriter.dll");
                }

                if (m_DestionationPath != null)
                {
                    // m_NSFFile is the base of every later file name. For example, a destination
                    // of "out\box.nsf" gives "box", which createNSF turns into box(1).nsf,
                    // createNameNSF into box_Names.nsf and createJournalNSF into box_Journal.nsf.
                    m_NSFFile = System.IO.Path.GetFileNameWithoutExtension(m_DestionationPath);

                    // Strips a trailing "(n)" so numbered rollover files share one base name. For
                    // example "box(3)" becomes "box", and the next file is then tried as
                    // box(1).nsf, box(2).nsf and so on.
                    if (m_NSFFile.Contains("("))
                    {
                        // The cut is made at the last "(" whatever follows it, so a name such as
                        // "Mail (old)" becomes "Mail " with its trailing space kept, and later
                        // numbered, names and journal files are built from that shortened base.
                        m_NSFFile = m_NSFFile.Substring(0, m_NSFFile.LastIndexOf("("));
                    }

                    // The shared session must already be set by loadDominoAssembly; otherwise
                    // construction fails with SessionNull.
                    if (m_LotusNotesSession == null)
                    {
                        throw new NSFWriterException(NSFErrorCode.SessionNull);
                    }
                }
                else
                {
                    // A null path is reported as PathNull through the catch below, which passes
                    // every NSFWriterException straight on to the caller.
                    throw new NSFWriterException(NSFErrorCode.PathNull);
                }

                // Mode.Mail always starts a fresh numbered file, even if the destination already
                // exists.
                m_MailNotesDatabase = createNSF(bIsLarger, m_objMode);
            }
            catch (NSFWriterException _objNsfException)
            {
                throw _objNsfException;
            }
            catch (System.Exception ex)
            {
                // Any other failure is logged and not rethrown, so the caller receives a
                // constructed writer whose mail database or COM writer may still be null. The
                // write methods try createNSF again when they find no mail database, so a later
                // item can still open or create the file.
                m_objLogFile.LogError("LN8_5Writer", "LN8_5Writer (constructor)", ex);
            }
            finally
            {
                // Clearing the parameter only drops this method's own reference; the caller's
                // CreateWriterParams object is not changed.
                p_objCreateParam = null;
            }
        }

        /// <summary>
        /// Event which notifies the new file name if the file is of long path.
        /// </summary>
        /// <param name="p_objEptFileInfo">FileInfo object is passed in the parameter.</param>
        void LN8_5Writer_eOnLongPathToExport(ExportFileInfo p_objEptFileInfo)
        {
            // Subscribed in the constructor, so every onExportFileNameChanged call made by
            // CreateOverflowNSF or AddFolder ends up in the base class's RaiseOnLongPathToExport
            // with the same ExportFileInfo, carrying both the original and the shortened folder
            // name.
            RaiseOnLongPathToExport(p_objEptFileInfo);
        }

        /// <summary>
        /// Handler for eDriveFullInfo. It is invoked from inside the catch blocks of Add and
        /// createNSF, so any exception from RaiseOnExportDriveFull is logged here, with message and
        /// stack trace as separate entries, instead of escaping from within those handlers.
        /// </summary>
        void LN8_5Writer_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("LN8_5Writer", "LN8_5Writer_eDriveFullInfo", ex.Message);
                m_objLogFile.LogError("LN8_5Writer", "LN8_5Writer_eDriveFullInfo", ex.StackTrace);
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Extracts the items to a specified folder.
        /// </summary>
        /// <param name="p_objFolder">A Folder object.</param>
        /// <param name="p_objItems">Arrayof items.</param>
        /// <returns>
        /// true if the items are added; otherwise, false.
        /// </returns>
        public override bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            // Writes every item of the array into the folder and raises one event per item. The
            // result is the value of the shared bIsValid flag after the last item, or false when
            // the outer catch logged an error; a null folder writes nothing, raises no event and
            // returns true.
            String strFolderPath = null;
            bool bIsValid = true;
            ItemInfo objItemInfo = null;

            try
            {
                // A null folder skips the loop entirely. A null items array throws when the
                // foreach starts, which the outer catch logs before false is returned.
                if (p_objFolder != null)
                {
                    // Every item raises exactly one success or failure event, from the finally
                    // block.
                    foreach (GenericMessageItem objMessageItem in p_objItems)
                    {
                        // A fresh ItemInfo per item keeps one item's folder, subject and error
                        // text from leaking into the next item's event.
                        objItemInfo = new ItemInfo();

                        try
                        {
                            strFolderPath = p_objFolder.m_folderPath;
                            objItemInfo.FolderPath = strFolderPath;
                            // The reader ID is read through a chain of folder members; if any link
                            // is null, the NullReferenceException is caught by the general catch
                            // below and the item is reported as failed.
                            objItemInfo.ReaderID = p_objFolder.m_objFolderID.m_objMailboxId.m_strReaderID;

                            // A null entry is not written, yet the finally block still reports it,
                            // as a success when bIsValid is true, with only its folder path and
                            // reader ID filled in.
                            if (objMessageItem != null)
                            {
                                Add(strFolderPath, ref bIsValid, ref objItemInfo, objMessageItem);
                            }
                        }
                        catch (NSFWriterException _objNsfException)
                        {
                            // NSFWriterException escapes the loop, so the remaining items are
                            // neither written nor reported.
                            throw _objNsfException;
                        }
                        catch (System.Exception _objException)
                        {
                            bIsValid = false;
                            m_objLogFile.LogInformation("Executing foreach ->iterating genericmessageitem");
                            m_objLogFile.LogError("LN8_5Writer", "AddFolderItems", _objException);
                        }
                        finally
                        {
                            // bIsValid is not reset per item, so once an item fails, later items
                            // in this call also report failure.
                            if (bIsValid)
                                RaiseOnExportSuccess(objItemInfo);
                            else
                            {
                                // Listeners get only this fixed text; the underlying exception is
                                // available only in the log written by the catch above.
                                objItemInfo.ErrorMsg = "Failed to export";
                                RaiseOnExportFailure(objItemInfo);
                            }

                            objItemInfo = null;
                        }
                    }
                }
            }
            catch (NSFWriterException _objNsfException)
            {
                throw _objNsfException;
            }
            catch (System.Exception _objException)
            {                
                // Reached for failures outside a single item, such as a null array; events already
                // raised for earlier items are not withdrawn.
                bIsValid = false;
                m_objLogFile.LogError("LN8_5Writer", "AddFolderItems", _objException);
            }
            finally
            {
                p_objFolder = null;
                p_objItems = null;
            }

            return bIsValid;
        }

        /// <summary>
        /// Extracts the items to a specified folder.
        /// </summary>
        /// <param name="p_objFolder">A Folder object.</param>
        /// <param name="p_objParams">CreateParams objects.</param>
        /// <returns>
        /// true if all the items are added; otherwise, false.
        /// </returns>
        public override bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            // Same per-item flow as the overload above, but each item is taken from
            // CreateParams.objGenericMsgItem and the result comes from bIsAllItemsExported rather
            // than from the last item's flag.
            String strFolderPath = null;
            bool bIsValid = true;
            ItemInfo objItemInfo = null;
            // Unlike the other overload, the return value reflects whether every item succeeded,
            // not just the last one.
            bool bIsAllItemsExported = true;
            try
            {
                if (p_objFolder != null)
                {
                    for (int iParamIndex = 0; iParamIndex < p_objParams.Length; iParamIndex++)
                    {

                        objItemInfo = new ItemInfo();

                        try
                        {
                            strFolderPath = p_objFolder.m_folderPath;
                            objItemInfo.FolderPath = strFolderPath;
                            objItemInfo.ReaderID = p_objFolder.m_objFolderID.m_objMailboxId.m_strReaderID;

                            // A null objGenericMsgItem is skipped and reported like a written
                            // item, while a null CreateParams entry throws on this access and is
                            // reported as failed by the general catch.
                            if (p_objParams[iParamIndex].objGenericMsgItem != null)
                            {
                                Add(strFolderPath, ref bIsValid, ref objItemInfo, p_objParams[iParamIndex].objGenericMsgItem);
                            }
                        }
                        catch (NSFWriterException _objNsfException)
                        {
                            throw _objNsfException;
                        }
                        catch (System.Exception _objException)
                        {
                            bIsValid = false;
                            m_objLogFile.LogInformation("Executing foreach ->iterating genericmessageitem");
                            m_objLogFile.LogError("LN8_5Writer", "AddFolderItems", _objException);
                        }
                        finally
                        {
                            if (bIsValid)
                                RaiseOnExportSuccess(objItemInfo);
                            else
                            {
                                // Once cleared, bIsAllItemsExported stays false for the rest of
                                // the call, so a single failed item makes the whole call return
                                // false even when every later item succeeds.
                                bIsAllItemsExported = false;
                                objItemInfo.ErrorMsg = "Failed to export";
                                RaiseOnExportFailure(objItemInfo);
                            }

                            objItemInfo = null;
                        }
                    }
                }
            }
            catch (NSFWriterException _objNsfException)
            {
                throw _objNsfException;
            }
            catch (System.Exception _objException)
            {
                bIsValid = false;
                m_objLogFile.LogError("LN8_5Writer", "AddFolderItems", _objException);
            }
            finally
            {
                p_objFolder = null;
                p_objParams = null;
            }

            return bIsAllItemsExported;
        }
        
        /// <summary>
        /// Starts a new numbered NSF and recreates the folder there once the current file has
        /// reached m_Size. A size limit of 0 disables this.
        /// </summary>
        private void CreateOverflowNSF(Folder p_objFolder)
        {
            string strMethodNm = "CreateOverflowNSF";
            
            Domino.NotesDatabase objNotesDb = null;
            bool bIsLarger = false;
            bool bCreated = false;
            string destinationFolderPath = string.Empty;

            try
            {
                // Read before the session check; a null folder throws here and is only logged by
                // the outer catch. AddItem tests the folder for null before calling, so that path
                // is not reached from there.
                destinationFolderPath = p_objFolder.m_folderPath;

                if (m_LotusNotesSession != null)
                {
                    // m_Size of 0 means no limit, so checkSize is skipped.
                    if (m_Size != 0)
                    {
                        // checkSize measures the file at m_DestionationPath, so the decision
                        // follows whichever numbered file is currently being written, not the
                        // original destination.
                        bIsLarger = checkSize();
                    }

                    // Only a full file triggers a new database. Otherwise nothing is created here.
                    if (bIsLarger)
                    {
                        // createNSF(true) picks the next free numbered name, copies the mail
                        // template there, and updates m_DestionationPath, m_MailNotesDatabase and
                        // m_LNWriter, so the item AddItem writes next goes to the new file. If it
                        // returns null, EnableFolder below throws and the exception is only
                        // logged.
                        objNotesDb = createNSF(bIsLarger);
                        // Percent-encoded separators are replaced before the path is split, so a
                        // segment "A%5CB" stays one segment named "A_B" instead of being read as
                        // two folders.
                        destinationFolderPath = replaceCharacters(destinationFolderPath);

                        if (!String.IsNullOrEmpty(destinationFolderPath))
                        {
                            try
                            {
                                string strNewFolder = "";
                                // Only leading separators are trimmed here, so "\Inbox\" becomes
                                // "Inbox\" and its split below yields "Inbox" followed by an empty
                                // segment.
                                destinationFolderPath = destinationFolderPath.TrimStart('\\');
                                // Only a whole path of "Sent" or "Drafts", in any case, is renamed
                                // to the Notes folder names.
                                if (destinationFolderPath.ToUpper() == "SENT")
                                {
                                    destinationFolderPath = "Sent Mail";
                                }

                                if (destinationFolderPath.ToUpper() == "DRAFTS")
                                {
                                    destinationFolderPath = "Drafts Mail";
                                }

                                // Each path segment is limited on its own. A segment over 64 UTF-8
                                // bytes keeps its first 62 bytes.
                                string[] folders = destinationFolderPath.Split(Path.DirectorySeparatorChar);

                                foreach (String folder in folders)
                                {
                                    byte[] folderNameinBytes = Encoding.UTF8.GetBytes(folder);
                                    string folderName;

                                    if (folderNameinBytes.Length > 64)
                                    {
                                        // Truncation works on UTF-8 bytes, not characters. A
                                        // 70-character ASCII segment keeps its first 62
                                        // characters, and a segment of exactly 64 bytes passes
                                        // unchanged. If byte 62 falls inside a multi-byte
                                        // character, the decoder turns the partial sequence into
                                        // the replacement character U+FFFD.
                                        folderName = Encoding.UTF8.GetString(folderNameinBytes, 0, 62);

                                        // Every segment is prefixed with the separator, so
                                        // "Inbox\Sub" is rebuilt as "\Inbox\Sub". That leading
                                        // separator is counted by the 130-byte check below and
                                        // removed only when the name is passed to EnableFolder.
                                        strNewFolder += Path.DirectorySeparatorChar + folderName;
                                    }
                                    else
                                    {
                                        strNewFolder += Path.DirectorySeparatorChar + folder;
                                    }

                                }

                                byte[] foldrNameinBytes = Encoding.UTF8.GetBytes(strNewFolder);


                                // Paths still over 130 UTF-8 bytes go under "UpdatedFolder",
                                // keeping only the last segment. For example "\A\...\Inbox"
                                // becomes "UpdatedFolder\Inbox".
                                if (foldrNameinBytes.Length > 130)
                                {
                                    // The last segment is found after the final backslash, which
                                    // always exists because of the leading separator added above.
                                    // Different long paths ending in the same segment all map to
                                    // one "UpdatedFolder" folder, so their items share it.
                                    string fileNameWithoutExtension = "\\UpdatedFolder\\" + strNewFolder.Substring(strNewFolder.LastIndexOf("\\") + 1);
                                    // EnableFolder creates the folder in the new database when it
                                    // does not yet exist; trimming the leading backslash keeps
                                    // "UpdatedFolder" at the top of the folder hierarchy.
                                    objNotesDb.EnableFolder(fileNameWithoutExtension.TrimStart('\\'));


                                    ExportFileInfo eptFileInfo = new ExportFileInfo();
                                    // OriginalFileName carries the rebuilt path with its leading
                                    // separator, and ChangedFileName the new "\UpdatedFolder\..."
                                    // name, also with a leading separator.
                                    eptFileInfo.OriginalFileName = strNewFolder;
                                    eptFileInfo.ChangedFileName = fileNameWithoutExtension;
                                    // Listeners get both the original and the shortened name so
                                    // the rename can be reported.
                                    if (onExportFileNameChanged != null)
                                    {
                                        onExportFileNameChanged(eptFileInfo);
                                    }
                                }
                                else
                                    objNotesDb.EnableFolder(strNewFolder.TrimStart('\\'));
                                bCreated = true;
                            }
                            catch (System.Exception _objException)
                            {
                                m_objLogFile.LogError("LN8_5Writer", strMethodNm, _objException);
                            }
                        }
                        else
                        {
                            bCreated = false;
                            // Reached when the folder path was empty, or when replaceCharacters
                            // returned an empty string after failing on a null path; no folder is
                            // created in the new file.
                            m_objLogFile.LogError("LN8_5Writer", strMethodNm, "Folder name is null or empty.");
                        }
                    }
                }
                else
                {
                    bCreated = false;
                    m_objLogFile.LogError("LN8_5Writer", strMethodNm, "Lotus notes session is null.");
                }
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", strMethodNm, _objException);
            }
        }

        /// <summary>
        /// Extracts the items to a specified folder.
        /// </summary>
        /// <param name="p_objFolder">A Folder object.</param>
        /// <param name="p_objParams">CreateParams object.</param>
        /// <returns>
        /// true if the items are added; otherwise, false.
        /// </returns>
        public override bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            // Writes one item and raises exactly one success or failure event for it, after first
            // letting CreateOverflowNSF roll over to a new file when the current one is full. With
            // a null folder or null params nothing is written, no event is raised, and the initial
            // true is returned.
            String strFolderPath = null;
            bool bIsValid = true;
            ItemInfo objItemInfo = null;

            try
            {
                if (p_objFolder != null && p_objParams != null)
                {                    
                    // The rollover check runs before the item is written, so the item lands in the
                    // new file when the old one is full.
                    CreateOverflowNSF(p_objFolder);
                    objItemInfo = new ItemInfo();

                    try
                    {
                        strFolderPath = p_objFolder.m_folderPath;
                        objItemInfo.FolderPath = strFolderPath;
                        // Same member chain as in AddFolderItems; a null link fails this item
                        // through the general catch and raises its failure event.
                        objItemInfo.ReaderID = p_objFolder.m_objFolderID.m_objMailboxId.m_strReaderID;

                        if (p_objParams.objGenericMsgItem !=null)
                        {
                            // Add reports failure through the ref flag; this call only sees
                            // exceptions it throws itself.
                            Add(strFolderPath, ref bIsValid, ref objItemInfo, p_objParams.objGenericMsgItem);
                        }                       
                    }
                    catch (NSFWriterException _objNsfException)
                    {
                        throw _objNsfException;
                    }
                    catch (System.Exception _objException)
                    {
                        bIsValid = false;
                        m_objLogFile.LogInformation("Executing foreach ->iterating genericmessageitem");
                        m_objLogFile.LogError("LN8_5Writer", "AddItem", _objException);
                    }
                    finally
                    {
                        // bIsValid here is the flag Add left behind. Add catches every exception
                        // itself, so failures inside the per-type writers arrive through this flag
                        // rather than through the catch blocks above.
                        if (bIsValid)
                            RaiseOnExportSuccess(objItemInfo);
                        else
                        {
                            objItemInfo.ErrorMsg = "Failed to export";
                            RaiseOnExportFailure(objItemInfo);
                        }
                    }
                }
            }
            catch (NSFWriterException _objNsfException)
            {
                throw _objNsfException;
            }
            catch (System.Exception _objException)
            {
                bIsValid = false;
                m_objLogFile.LogError("LN8_5Writer", "AddItem", _objException);
            }
            finally
            {
                p_objFolder = null;
                p_objParams = null;
                objItemInfo = null;
            }

            return bIsValid;
        }

        /// <summary>
        /// Extracts the items to a specified folder.
        /// </summary>
        /// <param name="f_Folder">A Folder object.</param>
        /// <param name="f_objItem">An item object.</param>
        private void Add(string f_Folder, ref bool f_IsValid, ref ItemInfo f_objItemInfo, GenericMessageItem f_objMessageItem)
        {
            // Dispatches on the item's IPM class to the matching writer and fills f_objItemInfo
            // with subject, type and source path for the caller's event. Results come back only
            // through f_IsValid; any exception, including an NSFWriterException from a writer, is
            // caught at the end of this method.
            Mail objMail = null;
            AppointmentItem objAppointment = null;
            TaskItem objTask = null;
            ContactItem objContact = null;
            DistListItem objGroup = null;
            JournalItem objJournal = null;

            try
            {                
                // An IPM class without a case here writes nothing and leaves f_IsValid and the
                // item info's subject and type as they were, so the item is reported with whatever
                // flag the caller passed in.
                switch (f_objMessageItem.m_objIPMClassType)
                {
                    case IPMClassType.Email:
                        objMail = (Mail) f_objMessageItem;
                        // The item info is reset to the mail's own folder and reader, replacing
                        // the values the caller set from the Folder.
                        f_objItemInfo.FolderPath = "";
                        f_objItemInfo.ReaderID = "";
                        f_objItemInfo.FolderPath = objMail.m_strFolderPath;
                        // The mail ID must be a GenericItemID with a complete folder and mailbox
                        // chain; otherwise the cast or the member access throws, and the catch at
                        // the end of this method marks the item as failed.
                        f_objItemInfo.ReaderID = ((GenericItemID)objMail.m_objMail_ID).m_objFolderID.m_objMailboxId.m_strReaderID;
                        
                        // Mail without an EML file is built field by field. Mail with one is
                        // handed to the COM writer as a file.
                        if (string.IsNullOrEmpty(objMail.m_strEMLFilePath))
                        {
                            if (objMail != null && (!String.IsNullOrEmpty(f_Folder)))
                            {
                                // Only this branch assigns f_IsValid for mail; on the EML branch
                                // the flag keeps whatever value the caller passed in, since
                                // AddToView returns nothing that is checked here.
                                f_IsValid = writeMailToNsf(objMail, f_Folder);
                            }
                        }
                        else
                        {
                            try
                            {
                                // The EML file is loaded, given priority headers and written back
                                // before Notes reads it; the using block disposes the email object
                                // even when loading or saving throws.
                                using (Chilkat.Email objEmail = new Chilkat.Email())
                                {
                                    objEmail.LoadEml(objMail.m_strEMLFilePath);
                                    // A missing charset is set to UTF-8 before the file is
                                    // rewritten.
                                    if (string.IsNullOrEmpty(objEmail.Charset))
                                        objEmail.Charset = "utf-8";

                                    // Importance 0, 1 and 2 map to Low, Normal and High. The
                                    // numeric Importance header runs the other way: 3, 2, 1.
                                    switch (objMail.Importance)
                                    {
                                        // Any Importance value other than 0, 1 or 2 adds neither
                                        // header, and the file is saved back with only the charset
                                        // change, if one was needed.
                                        case 0:
                                            objEmail.AddHeaderField("X-Priority", "Low");
                                            objEmail.AddHeaderField("Importance", "3");
                                            break;
                                        case 1:
                                            objEmail.AddHeaderField("X-Priority", "Normal");
                                            objEmail.AddHeaderField("Importance", "2");
                                            break;
                                        case 2:
                                            objEmail.AddHeaderField("X-Priority", "High");
                                            objEmail.AddHeaderField("Importance", "1");
                                            break;
                                    }
                                    // The EML file is overwritten in place with the added headers.
                                    objEmail.SaveEml(objMail.m_strEMLFilePath);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // Header rewriting is best-effort: a failure here is logged and
                                // the file is still handed to AddToView below in whatever state it
                                // is on disk.
                                m_objLogFile.LogError("LN8_5Writer", "Add()", ex);
                            }

                            string emailFilePath = objMail.m_strEMLFilePath;
                            string eForidFolder = "";
                            // Applies the same Sent/Drafts renaming and the 64-byte and 130-byte
                            // limits as AddFolder, so the view name matches the folder created
                            // there.
                            f_Folder = f_Folder.TrimStart('\\');
                            if (f_Folder.ToUpper() == "SENT")
                            {
                                f_Folder = "Sent Mail";
                            }

                            if (f_Folder.ToUpper() == "DRAFTS")
                            {
                                f_Folder = "Drafts Mail";
                            }

                            string[] folders = f_Folder.Split(Path.DirectorySeparatorChar);

                            foreach (String folder in folders)
                            {
                                byte[] folderNameinBytes = Encoding.UTF8.GetBytes(folder);
                                string folderName;

                                if (folderNameinBytes.Length > 64)
                                {
                                    folderName = Encoding.UTF8.GetString(folderNameinBytes, 0, 62);

                                    eForidFolder += Path.DirectorySeparatorChar + folderName;
                                }
                                else
                                {
                                    eForidFolder += Path.DirectorySeparatorChar + folder;
                                }

                            }
                            // Trimming both ends removes the leading separator added to every
                            // segment, so "\Inbox\Sub" becomes "Inbox\Sub" before its length is
                            // measured against the 130-byte limit.
                            eForidFolder = eForidFolder.Trim('\\');

                            byte[] foldrNameinBytes = Encoding.UTF8.GetBytes(eForidFolder);

                            if (foldrNameinBytes.Length > 130)
                            {
                                // The view name uses the same "UpdatedFolder" form as AddFolder,
                                // but no file-name-changed event is raised here; only AddFolder
                                // and CreateOverflowNSF report the rename.
                                string fileNameWithoutExtension = "\\UpdatedFolder\\" + eForidFolder.Substring(eForidFolder.LastIndexOf("\\") + 1);
                                // AddToView writes to whatever database m_LNWriter was last
                                // initialised on by createNSF.
                                m_LNWriter.AddToView(fileNameWithoutExtension.TrimStart('\\'), emailFilePath);
                            }
                            else
                                m_LNWriter.AddToView(eForidFolder, emailFilePath);
                        }
                        // Subject, type and EML path are filled for both branches; for mail built
                        // field by field, EmlPath holds the empty or null path that chose that
                        // branch.
                        f_objItemInfo.Subject = objMail.Subject;
                        f_objItemInfo.Type = ItemType.EMail;
                        f_objItemInfo.EmlPath = objMail.m_strEMLFilePath;
                        break;
                    case IPMClassType.Calendar:                        
                        objAppointment = (AppointmentItem) f_objMessageItem;
                        // Calendar, task, contact, group and journal writers return false for an
                        // empty folder path without raising an error.
                        f_IsValid = writeCalsToNsf(objAppointment, f_Folder);
                        // For appointments the ICS path is reported through the EmlPath slot of
                        // the item info.
                        f_objItemInfo.Subject = objAppointment.Subject;
                        f_objItemInfo.Type = ItemType.Calendar;
                        f_objItemInfo.EmlPath = objAppointment.ICSPath;
                        break;
                    case IPMClassType.Task:
                        objTask = (TaskItem)f_objMessageItem;
                        // Tasks, like appointments and mail, go into the mail database; contacts
                        // and groups go to the names database and journal entries to the journal
                        // database, each with its own rollover.
                        f_IsValid = writeTaskToNsf(objTask, m_DestionationPath, null, f_Folder);
                        f_objItemInfo.Subject = objTask.Subject;
                        f_objItemInfo.Type = ItemType.Task;
                        break;
                    case IPMClassType.Contact:
                        objContact = (ContactItem)f_objMessageItem;
                        f_IsValid = writeContactsToNsf(objContact, m_DestionationPath, null, f_Folder);
                        f_objItemInfo.Subject = objContact.Subject;
                        f_objItemInfo.Type = ItemType.Contact;
                        break;
                    case IPMClassType.ContactGroup:
                        objGroup = (DistListItem)f_objMessageItem;
                        f_IsValid = writeContactsGroupToNsf(objGroup, m_DestionationPath, null, f_Folder);
                        f_objItemInfo.Subject = objGroup.Subject;
                        f_objItemInfo.Type = ItemType.Group;
                        break;
                    case IPMClassType.Journal:
                        objJournal = (JournalItem)f_objMessageItem;
                        f_IsValid = writeJourToNsf(objJournal, m_DestionationPath, null, f_Folder);
                        f_objItemInfo.Subject = objJournal.Subject;
                        f_objItemInfo.Type = ItemType.Journal;
                        break;
                }
            }
            catch (System.Exception exp)
            {
                // Every exception from the writers lands here, including NSFWriterException with
                // DatabaseNull, so Add never throws and callers learn of failure only through
                // f_IsValid.
                f_IsValid = false;
                m_objLogFile.LogError("LN8_5Writer", "Add()", exp);
                // The disk-full signal is detected by message text only.
                if(exp.Message.Contains("Insufficient disk space"))
                {
                    if (eDriveFullInfo != null)
                        eDriveFullInfo();
                }                
            }
            // Nulling these locals does not release any COM objects.
            objMail = null;
            objAppointment = null;
            objTask = null;
            objContact = null;
            objGroup = null;
            objJournal = null;
        }

        /// <summary>
        /// Adds a folder in which exported messages will get stored.
        /// </summary>
        /// <param name="p_objFolder">A Folder object.</param>
        /// <returns></returns>
        public override bool AddFolder(Folder p_objFolder)
        {
            // Creates the destination folder in the current mail file, first rolling over to a new
            // numbered file when the size limit is reached. Returns true only when EnableFolder
            // succeeded; every other outcome, including any exception, gives false.
            Domino.NotesDatabase objNotesDb = null;
            String strFolderPath = null;
            bool bIsValid = false;
            bool bIsLarger = false;
            String strNewFolder = "";
            try
            {
                if (p_objFolder != null)
                {
                    strFolderPath = p_objFolder.m_folderPath;

                    if (m_LotusNotesSession != null)
                    {
                        // Checks the size limit before creating the folder, so folders for a full
                        // file go into the next numbered file.
                        if (m_Size != 0)
                        {
                            bIsLarger = checkSize();
                        }
                        
                        // With bIsLarger false this reuses the open database, or opens the
                        // existing file.
                        objNotesDb = createNSF(bIsLarger);                       
                        
                        // Percent-encoded separators are replaced before the Sent/Drafts test, so
                        // "Sent%2FOld" becomes "Sent_Old" and is not renamed to a Notes folder
                        // name.
                        strFolderPath = replaceCharacters(strFolderPath);                       

                        if (!String.IsNullOrEmpty(strFolderPath))
                        {
                            try
                            {
                                strNewFolder = "";
                                strFolderPath = strFolderPath.TrimStart('\\');
                                // "\Sent" and "sent" both become "Sent Mail", but "\Sent\Old"
                                // keeps its name because the whole path is compared, not its first
                                // segment.
                                if (strFolderPath.ToUpper() == "SENT")
                                {
                                    strFolderPath = "Sent Mail";
                                }

                                if (strFolderPath.ToUpper() == "DRAFTS")
                                {
                                    strFolderPath = "Drafts Mail";
                                }

                                string[] folders = strFolderPath.Split(Path.DirectorySeparatorChar);

                                foreach (String folder in folders)
                                {
                                    byte[] folderNameinBytes = Encoding.UTF8.GetBytes(folder);
                                    string folderName;

                                    // Each segment is measured on its own, so a path of ten
                                    // 20-byte segments passes this step untouched; with its nine
                                    // separators it is 209 bytes and still triggers the 130-byte
                                    // rule below.
                                    if (folderNameinBytes.Length > 64)
                                    {
                                        folderName = Encoding.UTF8.GetString(folderNameinBytes, 0, 62);

                                        strNewFolder += Path.DirectorySeparatorChar + folderName;
                                    }
                                    else
                                    {
                                        strNewFolder += Path.DirectorySeparatorChar + folder;
                                    }

                                }
                                // Unlike CreateOverflowNSF, leading and trailing separators are
                                // removed before the length check here.
                                strNewFolder = strNewFolder.Trim('\\');

                                byte[] foldrNameinBytes = Encoding.UTF8.GetBytes(strNewFolder);


                                // Example: "Archive\<long segment>\Inbox" totalling 150 bytes is
                                // created as "UpdatedFolder\Inbox", and listeners receive the
                                // original trimmed path together with the new name.
                                if (foldrNameinBytes.Length > 130)
                                {
                                    string fileNameWithoutExtension = "\\UpdatedFolder\\" + strNewFolder.Substring(strNewFolder.LastIndexOf("\\") + 1);

                                    objNotesDb.EnableFolder(fileNameWithoutExtension.TrimStart('\\'));


                                    ExportFileInfo eptFileInfo = new ExportFileInfo();
                                    eptFileInfo.OriginalFileName = strNewFolder;
                                    eptFileInfo.ChangedFileName = fileNameWithoutExtension;
                                    if (onExportFileNameChanged != null)
                                    {
                                        onExportFileNameChanged(eptFileInfo);
                                    }

                                }
                                else
                                    objNotesDb.EnableFolder(strNewFolder);

                                // Set only after EnableFolder returns, so a Notes error while
                                // creating the folder leaves the result false and is logged by the
                                // catch below.
                                bIsValid = true;
                            }
                            catch (System.Exception ex)
                            {
                                m_objLogFile.LogError("LN8_5Writer", "AddFolder", ex);
                            }
                        }
                        else
                        {
                            bIsValid = false;
                            m_objLogFile.LogError("LN8_5Writer", "AddFolder", "Folder Name is null or empty.");
                        }
                    }
                    else
                    {
                        bIsValid = false;
                        m_objLogFile.LogError("LN8_5Writer", "AddFolder", "Lotus notes session is null.");
                    }
                }
                else
                {
                    bIsValid = false;
                    m_objLogFile.LogError("LN8_5Writer", "AddFolder", "Folder Name is null or empty.");    
                }
            }
            catch (NSFWriterException _objNsfException)
            {
                // AddFolder turns every exception, NSFWriterException included, into a logged
                // false result instead of rethrowing it.
                bIsValid = false;
                m_objLogFile.LogError("LN8_5Writer", "AddFolder", _objNsfException);
            }
            catch (System.Exception _objException)
            {
                bIsValid = false;                
                m_objLogFile.LogError("LN8_5Writer", "AddFolder", _objException);
            }
            finally
            {                
                objNotesDb = null;
                p_objFolder = null;
            }

            return bIsValid;
        }

        /// <summary>
        /// Gets the unique identifier for exported entity.
        /// </summary>
        /// <returns>Guid of the writer.</returns>
        public override Guid GetWriterID()
        {
            // Returns the Guid assigned in the constructor, the same value on every call.
            return m_guid;
        }

        /// <summary>
        /// Releases memmory and cleans up resources.
        /// </summary>
        public override void Release()
        {
            // Releases in a fixed order: COM writer, shared session, then the mail, names and
            // journal databases. Any exception stops the remaining releases and is only logged.
            try
            {
                if (m_LNWriter != null)
                {
                    // Closes the COM writer's handle on the current NSF before the Domino objects
                    // are released.
                    m_LNWriter.DataBaseClose();
                    m_LNWriter = null;
                }
                if (m_LotusNotesSession != null)
                {
                    // The session field is static, so this clears it for every instance, and
                    // loadDominoAssembly must run again before another writer is constructed.
                    Marshal.ReleaseComObject(m_LotusNotesSession);
                    m_LotusNotesSession = null;
                }

                if (m_MailNotesDatabase != null)
                {
                    // Each field is set to null after release. A later write then finds no mail
                    // database, createNSF finds no session and returns null, and the writer throws
                    // DatabaseNull, which Add turns into a failed item.
                    Marshal.ReleaseComObject(m_MailNotesDatabase);
                    m_MailNotesDatabase = null;
                }

                if (m_NamesNotesDatabase != null)
                {
                    Marshal.ReleaseComObject(m_NamesNotesDatabase);
                    m_NamesNotesDatabase = null;
                }

                if (m_JornalNotesDatabase != null)
                {
                    Marshal.ReleaseComObject(m_JornalNotesDatabase);
                    m_JornalNotesDatabase = null;
                }
            }
            catch (System.Exception ex)
            {
                m_objLogFile.LogError("LN8_5Writer", "Release",ex);
            }                        
        }

        #endregion


        #region Private methods
        /// <summary>
        /// writes EML to NSF file 
        /// </summary>
        /// <param name="p_objMail">Email object</param>
        /// <param name="p_strEMLPath">EML path </param>
        /// <param name="p_strFolder">Folder name</param>
        /// <returns></returns>
        private bool writeEMLtoNSF(Mail p_objMail, string p_strEMLPath, string p_strFolder)
        {
            // Writes one EML file into a folder. In non-HTML mode it is parsed into a Mail and
            // written field by field through writeMailToNsf; in HTML mode the folder is created in
            // the mail database and the file is handed to a dedicated COM writer. Only a null mail
            // database is rethrown, as DatabaseNull; other failures return false.
            String strFolderPath = string.Empty;

            String strReplace = string.Empty;
            Boolean bIsValid = true;
            String strFolderName = null;
            bool bIsLarger = false;
            MailManipulator objMailManipulator = null;
            Mail objNewMail = null;

            try
            {
                // Empty segments are dropped, so "\Inbox\Sub\" yields "Inbox" and "Sub", and the
                // last one is the folder name.
                char[] p = { '\\' };
                // A null folder throws here and returns false through the general catch; a folder
                // made only of separators leaves the array empty, and the index on the next line
                // then throws with the same result.
                string[] splitFolderLocation = p_strFolder.Split(p, StringSplitOptions.RemoveEmptyEntries);
                strFolderName = splitFolderLocation[splitFolderLocation.Length - 1];

                // Paths over 120 characters keep their first two segments plus "LongPath". Such a
                // path needs at least two segments.
                if (p_strFolder.Length > 120)
                {
                    // Example: a 130-character "\Archive\Projects\..." path becomes
                    // "Archive\Projects\LongPath", so every item from a deep folder under those
                    // two segments lands in one shared folder.
                    string foldername = splitFolderLocation[0] + "\\" + splitFolderLocation[1];
                    p_strFolder = foldername + Path.DirectorySeparatorChar + "LongPath";
                }

                if (!(string.IsNullOrEmpty(p_strEMLPath)) && !(string.IsNullOrEmpty(p_strFolder)))
                {                   
                    // In non-HTML mode the EML is parsed into a Mail and written as a document. In
                    // HTML mode the file is passed to a separate COM writer instance.
                    if (m_IsHTML == false)
                    {
                        objMailManipulator = new MailManipulator();

                        AttachFilterOptions objAttachFilterOptions = new AttachFilterOptions();

                        // The parsed mail takes over the source item's ID, so the Mail written
                        // below carries the same ID as the item being exported.
                        objMailManipulator.m_objMail.m_objMail_ID = (p_objMail.m_objMail_ID);

                        // MailHeaderPropertiesMapping parses the EML into
                        // objMailManipulator.m_objMail, and its result decides whether anything is
                        // written; default AttachFilterOptions and a null third argument are
                        // passed.
                        bIsValid = objMailManipulator.MailHeaderPropertiesMapping(p_strEMLPath, p_strFolder, null, objAttachFilterOptions);

                        if (bIsValid)
                        {
                            objNewMail = objMailManipulator.m_objMail;

                            if (objNewMail != null)
                            {
                                writeMailToNsf((Mail)objNewMail, p_strFolder);
                            }
                            else
                            {
                                bIsValid = false;
                                m_objLogFile.LogInformation("Mail object  is null");
                            }
                        }
                        else
                        {
                            bIsValid = false;
                            m_objLogFile.LogInformation("unsuccesfull conversion eml to mail object(sysmesagingitem)");
                        }                                                         
                    }
                    else
                    {
                        m_objLogFile.LogInformation("HTML OPTION CALL TO CPP DLL");

                        Boolean bCreated = false;
                        // A separate COM writer instance is created for this file, independent of
                        // m_LNWriter, and is used only within this branch.
                        PrinoVexLNWriterLib.LotusNotesWriter objLNWriter = new PrinoVexLNWriterLib.LotusNotesWriter();
                        m_objLogFile.LogInformation("1");


                        if (this.m_Size != 0)
                        {
                            m_objLogFile.LogInformation("1");
                            bIsLarger = checkSize();
                        }                       	       

                        // HTML mode needs an already open mail database; this branch does not
                        // create one and fails with DatabaseNull instead.
                        if (m_MailNotesDatabase != null)
                        {

                            m_objLogFile.LogInformation("2");

                            // Folder names over 55 characters are replaced with "LongFolderName".
                            if (strFolderName.Length > 55)//we are trimming it to 55 because any folderName greater that 55 is not supported by notes
                            {
                                m_objLogFile.LogInformation("3");

                                strFolderName = "LongFolderName";

                            }                         

                            m_objLogFile.LogInformation("4");
                                // Only the trailing separator is trimmed, so "\Inbox\" reaches
                                // EnableFolder as "\Inbox" with its leading separator kept.
                                bCreated = createFolder(p_strFolder.TrimEnd('\\'));
                            

                            m_objLogFile.LogInformation("5");

                           
                            if (objLNWriter != null && bCreated)
                            {
                                m_objLogFile.LogInformation("6");

                                // This writer instance is opened, used and closed for a single EML
                                // file, separately from m_LNWriter.
                                objLNWriter.Initialize(null, m_DestionationPath, null);
                                m_objLogFile.LogInformation("7");

                                // The view is named by the same trimmed path passed to
                                // createFolder, so the file is added to the folder just created.
                                objLNWriter.AddToView(p_strFolder.TrimEnd('\\'), p_strEMLPath);
                                m_objLogFile.LogInformation("8");

                                objLNWriter.DataBaseClose();
                                m_objLogFile.LogInformation("9");
                                
                                m_objLogFile.LogInformation("10");


                                // The COM writer's ErrorMsg is read after closing and only written
                                // to the log; it does not change bIsValid.
                                m_objLogFile.LogInformation(" " + objLNWriter.ErrorMsg);
                                Marshal.ReleaseComObject(objLNWriter);
                            }
                            else
                            {
                                // Reached when createFolder returned false or no writer instance
                                // exists; the EML file is not written and false is returned.
                                bIsValid = false;

                                m_objLogFile.LogError("LN8_5Writer","writeEMLtoNSF"," LotusNotesWriter object is null ");
                            }
                        }
                        else
                        {
                            bIsValid = false;
                            // A missing mail database is fatal and is rethrown to the caller.
                            throw new NSFWriterException(NSFErrorCode.DatabaseNull);
                        }
                    }
                }
                else
                {
                    bIsValid = false;
                    m_objLogFile.LogInformation("MethodwriteEMLtoNSF parameters are empty or null");
                }
            }
            catch (NSFWriterException n)
            {
                throw n;
            }
            catch (System.Exception e1)
            {
                bIsValid = false;
                m_objLogFile.LogError("LN8_5Writer", "writeEMLtoNSF", e1);
            }
            finally
            {
                objMailManipulator = null;
            }                                   

            return bIsValid;
        }

        /// <summary>
        /// This method will return the folder created status.
        /// </summary>
        /// <param name="p_strFolder"> Folder Path</param>
        /// <returns></returns>
        private bool createFolder(string p_strFolder)
        {
            // Creates the folder in the mail database only. Returns false when there is no mail
            // database or when EnableFolder throws, the latter being logged.
            bool bIsSucess = false;

            try
            {
                if (m_MailNotesDatabase != null)
                {
                    m_MailNotesDatabase.EnableFolder(p_strFolder);
                    bIsSucess = true;
                }
            }
            catch (System.Exception ex)
            {
                m_objLogFile.LogError("LN8_5Writer", "createFolder", ex);
            }

            return bIsSucess;
        }

        
        /// <summary>
        /// Returns the mail database to write into: a new numbered copy when p_IsLarger is set or
        /// the file is missing, otherwise the already-open file. It also rebinds m_LNWriter to that
        /// path.
        /// </summary>
        private Domino.NotesDatabase createNSF(bool p_IsLarger)
        {
            Domino.NotesDatabase objNotesDb = null;
            Domino.NotesDatabase drafMail = null;
            string strTemplate = null;

            try
            {
                if (m_LotusNotesSession != null)
                {
                    // Rollover forgets the current mail database before searching for a free name.
                    // The loop always ends on a name that does not exist, so the branch below
                    // copies the template into it.
                    if (p_IsLarger)
                    {
                        string strTempLocation = null;
                        string strDirectory = null;
                        int iCount = 0;
                        m_MailNotesDatabase = null;

                        strTempLocation = m_DestionationPath;
                        strDirectory = System.IO.Path.GetDirectoryName(m_DestionationPath);

                        // Finds the first free name. For example, with "out\box.nsf" and
                        // box(1).nsf both present, it picks "out\box(2).nsf".
                        while (System.IO.File.Exists(strTempLocation))
                        {

                            // Numbers are tried from 1 on every rollover, so earlier numbered
                            // files are probed again before a free one is found; the base comes
                            // from m_NSFFile, not from the current numbered file.
                            strTempLocation = strDirectory + "\\" + m_NSFFile + "(" + ++iCount + ").nsf";

                        }

                        m_DestionationPath = strTempLocation;
                    }

                    // Also reached without rollover when the destination file has not been created
                    // yet, in which case the original path itself is used.
                    if (!System.IO.File.Exists(m_DestionationPath))
                    {
                        // New files are copies of the mail template named in the Notes
                        // environment.
                        strTemplate = m_LotusNotesSession.GetEnvironmentString(CommonMessageLiterals.MailTemplate, true);

                        // The template file name from the Notes environment is trimmed and opened
                        // with an empty server name, which means a local database; CreateCopy then
                        // creates the new NSF at m_DestionationPath and the title is set on the
                        // copy.
                        objNotesDb = m_LotusNotesSession.GetDatabase("", strTemplate.Trim(), false);
                        objNotesDb = objNotesDb.CreateCopy("", m_DestionationPath, CommonMessageLiterals.Size);
                        objNotesDb.Title = CommonMessageLiterals.NSFTittle;
                        drafMail = objNotesDb;

                        m_MailNotesDatabase = drafMail;
                        // The old COM writer is closed before a new one is opened on the new path,
                        // so the two never hold different files open at once.
                        if (m_LNWriter != null)
                            m_LNWriter.DataBaseClose();

                        m_LNWriter = new PrinoVexLNWriterLib.LotusNotesWriter();
                        // The new COM writer is initialised on the same path as
                        // m_MailNotesDatabase, so AddToView and the Domino documents written by
                        // the other methods target one file.
                        m_LNWriter.Initialize(null, m_DestionationPath, null);
                    }
                    else
                    {
                        // The file exists but nothing is open in this instance, so a new numbered
                        // file is started instead of appending to a file from another run.
                        if (m_MailNotesDatabase == null)
                        {
                            string strTempLocation = null;
                            string strDirectory = null;
                            int iCount = 0;
                            m_MailNotesDatabase = null;

                            strTempLocation = m_DestionationPath;
                            strDirectory = System.IO.Path.GetDirectoryName(m_DestionationPath);

                            while (System.IO.File.Exists(strTempLocation))
                            {

                                strTempLocation = strDirectory + "\\" + m_NSFFile + "(" + ++iCount + ").nsf";

                            }

                            // Example: with box.nsf present and no database open in this instance,
                            // the new file is box(1).nsf, or box(2).nsf when box(1).nsf also
                            // exists.
                            m_DestionationPath = strTempLocation;

                            strTemplate = m_LotusNotesSession.GetEnvironmentString(CommonMessageLiterals.MailTemplate, true);
                            objNotesDb = m_LotusNotesSession.GetDatabase("", strTemplate.Trim(), false);
                            objNotesDb = objNotesDb.CreateCopy("", m_DestionationPath, CommonMessageLiterals.Size);
                            objNotesDb.Title = CommonMessageLiterals.NSFTittle;
                            drafMail = objNotesDb;

                            m_MailNotesDatabase = drafMail;
                            if (m_LNWriter != null)
                                m_LNWriter.DataBaseClose();

                            m_LNWriter = new PrinoVexLNWriterLib.LotusNotesWriter();
                            m_LNWriter.Initialize(null, m_DestionationPath, null);
                        }
                        else
                        {
                            // Reopens the current file by path; the database in
                            // m_MailNotesDatabase is replaced by this handle.
                            drafMail = m_LotusNotesSession.GetDatabase("", m_DestionationPath, false);
                            m_MailNotesDatabase = drafMail;

                            if (m_LNWriter != null)
                                m_LNWriter.DataBaseClose();

                            m_LNWriter = new PrinoVexLNWriterLib.LotusNotesWriter();
                            // This branch runs on every call that finds a database already open,
                            // including each AddFolder call, so the COM writer is closed and
                            // reinitialised on the same path every time.
                            m_LNWriter.Initialize(null, m_DestionationPath, null);
                        }
                    }
                }
                else
                {
                    // Without a session nothing is opened and null is returned; writeMailToNsf,
                    // writeTaskToNsf and writeCalsToNsf then throw DatabaseNull.
                    m_objLogFile.LogError("LN8_5Writer", "createNSF", "Lotus notes session is null.");
                }
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "createNSF", _objException);

                //adding Exception Message validation on Insufficent Disk Space to avoide Freeze during Execution
                if (_objException.Message.Contains("Insufficient disk space"))
                {
                    if (eDriveFullInfo != null)
                        this.eDriveFullInfo();
                }
            }

            return drafMail;
        }

        /// <summary>
        /// Used by the constructor. Mail mode always numbers a new file; other modes reuse an
        /// existing file.
        /// </summary>
        private Domino.NotesDatabase createNSF(bool p_IsLarger, TORTEZA.Writer.SysWriterCommon.Mode p_NSFFileMode)
        {
            string strMethodNm = "createNSF";
            Domino.NotesDatabase objNotesDb = null;
            Domino.NotesDatabase drafMail = null;
            string strTemplate = null;

            try
            {
                if (m_LotusNotesSession != null)
                {
                    if (p_IsLarger)
                    {
                        string strTempLocation = null;
                        string strDirectory = null;
                        int iCount = 0;
                        m_MailNotesDatabase = null;

                        strTempLocation = m_DestionationPath;
                        strDirectory = Path.GetDirectoryName(m_DestionationPath);

                        while (File.Exists(strTempLocation))
                        {

                            strTempLocation = strDirectory + "\\" + m_NSFFile + "(" + ++iCount + ").nsf";
                        }

                        m_DestionationPath = strTempLocation;
                    }

                    // Mail mode numbers the file even when it was not asked to roll over: with no
                    // box.nsf present the loop does not run and box.nsf itself is created; with
                    // box.nsf present the new file is box(1).nsf.
                    if (p_NSFFileMode == Mode.Mail)
                    {
                        string strTempLocation = null;
                        string strDirectory = null;
                        int iCount = 0;
                        m_MailNotesDatabase = null;

                        strTempLocation = m_DestionationPath;

                        strDirectory = Path.GetDirectoryName(m_DestionationPath);
                        while (File.Exists(strTempLocation))
                        {                            
                            strTempLocation = strDirectory + "\\" + m_NSFFile + "(" + ++iCount + ").nsf";
                        }

                        m_DestionationPath = strTempLocation;

                        strTemplate = m_LotusNotesSession.GetEnvironmentString(CommonMessageLiterals.MailTemplate, true);

                        // drafMail first holds the template database and is then replaced by the
                        // copy, which the constructor stores in m_MailNotesDatabase.
                        drafMail = m_LotusNotesSession.GetDatabase("", strTemplate.Trim(), false);
                        objNotesDb = drafMail.CreateCopy("", m_DestionationPath, CommonMessageLiterals.Size);
                        objNotesDb.Title = CommonMessageLiterals.NSFTittle;
                        drafMail = objNotesDb;

                        if (m_LNWriter != null)
                            m_LNWriter.DataBaseClose();

                        m_LNWriter = new PrinoVexLNWriterLib.LotusNotesWriter();
                        m_LNWriter.Initialize(null, m_DestionationPath, null);

                    }
                    else if (!File.Exists(m_DestionationPath))
                    {
                        // Other modes copy the template only when the destination is missing and
                        // otherwise open the existing file, so a non-mail export can add to a file
                        // left by an earlier run.
                        strTemplate = m_LotusNotesSession.GetEnvironmentString(CommonMessageLiterals.MailTemplate, true);
                        drafMail = m_LotusNotesSession.GetDatabase("", strTemplate.Trim(), false);
                        objNotesDb = drafMail.CreateCopy("", m_DestionationPath, CommonMessageLiterals.Size);
                        objNotesDb.Title = CommonMessageLiterals.NSFTittle;
                        drafMail = objNotesDb;

                        if (m_LNWriter != null)
                            m_LNWriter.DataBaseClose();

                        m_LNWriter = new PrinoVexLNWriterLib.LotusNotesWriter();
                        m_LNWriter.Initialize(null, m_DestionationPath, null);
                    }
                    else
                    {
                        // This branch leaves m_MailNotesDatabase untouched; the constructor
                        // assigns the returned database.
                        drafMail = m_LotusNotesSession.GetDatabase("", m_DestionationPath, false);

                        if (m_LNWriter != null)
                            m_LNWriter.DataBaseClose();

                        m_LNWriter = new PrinoVexLNWriterLib.LotusNotesWriter();
                        m_LNWriter.Initialize(null, m_DestionationPath, null);
                    }
                }
                else 
                {
                    // This SessionNull is caught by the general catch below, logged and not
                    // rethrown, so the method returns null instead of throwing.
                    throw new NSFWriterException(NSFErrorCode.SessionNull);
                }
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", strMethodNm, _objException);

                //adding Exception Message validation on Insufficent Disk Space to avoide Freeze during Execution
                if (_objException.Message.Contains("Insufficient disk space"))
                {
                    if (eDriveFullInfo != null)
                        this.eDriveFullInfo();
                    // On the disk-space message null is returned at once, after eDriveFullInfo has
                    // been raised, so the constructor stores a null mail database.
                    return null;
                }
            }

            return drafMail;
        }


        /// <summary>
        /// This method will return the names database created next to the destination NSF.
        /// </summary>
        /// <param name="p_IsLarger">Create Copy of NBF, If the NSF file size is greater than user specified Size.</param>
        /// <returns></returns>
        private Domino.NotesDatabase createNameNSF(bool p_IsLarger)
        {

            Domino.NotesDatabase objNotesDb = null;
            Domino.NotesDatabase drafMail = null;
            string strTemplate = null;
            string strButaName = null;
            string strNSFDirectory = null;
            string strTempLocation = null;

            try
            {
                strTempLocation = m_DestionationPath;

                strNSFDirectory = Path.GetDirectoryName(m_DestionationPath);
                // Contacts and groups go to "<base>_Names.nsf" next to the mail file, with
                // rollovers named "<base>_Names(n).nsf".
                strTempLocation = strNSFDirectory + "\\" + m_NSFFile + "_Names.nsf";
                if (m_LotusNotesSession != null)
                {
                    // When the names file exists and no rollover is requested, it is opened and
                    // added to, even if it came from an earlier run; createNSF instead numbers a
                    // new mail file when none is open.
                    if (p_IsLarger)
                    {
                        int iCount = 0;
                        m_NamesNotesDatabase = null;
                        while (File.Exists(strTempLocation))
                        {
                            // Example: with box_Names.nsf and box_Names(1).nsf present, rollover
                            // creates box_Names(2).nsf. The loop always ends on a missing name, so
                            // the copy branch below runs.
                            strTempLocation = strNSFDirectory + "\\" + m_NSFFile + "_Names(" + ++iCount + ").nsf";

                        }

                    }

                    if (!File.Exists(strTempLocation))
                    {
                        strTemplate = m_LotusNotesSession.GetEnvironmentString(CommonMessageLiterals.MailTemplate, true);
                        strButaName = "pernames.ntf";
                        // The names database is copied from the personal address book template,
                        // not the mail template.
                        objNotesDb = m_LotusNotesSession.GetDatabase("", strButaName, false);
                        objNotesDb = objNotesDb.CreateCopy("", strTempLocation, CommonMessageLiterals.Size);
                        objNotesDb.Title = CommonMessageLiterals.NSFNamesTittle;
                        drafMail = objNotesDb;
                    }
                    else
                    {
                        drafMail = m_LotusNotesSession.GetDatabase("", strTempLocation, false);
                    }
                }
                else
                {
                    // Unlike the mode overload of createNSF, this SessionNull reaches the caller,
                    // because the NSFWriterException catch below rethrows it before the general
                    // catch can log it.
                    throw new NSFWriterException(NSFErrorCode.SessionNull);
                }
            }
            catch (NSFWriterException _objNsfException)
            {
                throw _objNsfException;
            }
            catch (System.Exception _objException)
            {
                // Other failures are logged and null is returned, since drafMail is only assigned
                // once the copy or open has succeeded; the contact writers then throw
                // DatabaseNull.
                m_objLogFile.LogError("LN8_5Writer", "createNameNSF", _objException);
            }

            return drafMail;

        }




        /// <summary>
        /// This method will return the journal database created next to the destination NSF.
        /// </summary>
        /// <param name="p_IsLarger">Create Copy of NBF, If the NSF file size is greater than user specified Size.</param>
        /// <returns></returns>
        private Domino.NotesDatabase createJournalNSF(bool p_IsLarger)
        {
            Domino.NotesDatabase objNotesDb = null;
            Domino.NotesDatabase drafMail = null;
            string strTemplate = "";

            try
            {
                string check = m_DestionationPath;
                string strDirectory = System.IO.Path.GetDirectoryName(m_DestionationPath);
                // Journal entries go to "<base>_Journal.nsf" next to the mail file.
                check = strDirectory + "\\" + m_NSFFile + "_Journal.nsf";

                if (m_LotusNotesSession != null)
                {
                    if (p_IsLarger)
                    {
                        int iCount = 0;

                        // On rollover the search starts from the journal path; m_DestionationPath
                        // keeps the mail path.
                        while (File.Exists(check))
                        {
                            check = strDirectory + "\\" + m_NSFFile + "_Journal(" + ++iCount + ").nsf";
                        }
                    }

                    if (!File.Exists(check))
                    {
                        // New journal files are copied from notebook8.ntf, opened by file name on
                        // the local machine, and given the journal title.
                        string strNSFTemplate = "notebook8.ntf";
                        string strButaName = CommonMessageLiterals.JournalTemplate;
                        // this code is not using at all
                        strTemplate = m_LotusNotesSession.GetEnvironmentString(strButaName, true);
                        drafMail = m_LotusNotesSession.GetDatabase("", strNSFTemplate, false);
                        objNotesDb = drafMail.CreateCopy("", check, CommonMessageLiterals.Size);
                        objNotesDb.Title = CommonMessageLiterals.NSFJournalTittle;
                        drafMail = objNotesDb;
                        string strTempPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
                    }
                    else
                    {
                        // An existing journal file is opened and added to when no rollover is
                        // requested, including one left by an earlier run.
                        drafMail = m_LotusNotesSession.GetDatabase("", check, false);
                    }
                }
                else
                {
                    throw new NSFWriterException(NSFErrorCode.SessionNull);
                }
            }
            catch (NSFWriterException _objNsfException)
            {
                // SessionNull is passed on to writeJourToNsf, which rethrows it as well; Add then
                // catches it and reports the item as failed.
                throw _objNsfException;
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "createJournalNSF", _objException);
            }

            return drafMail;
        }

        /// <summary>
        /// Writes one contact into the names database, creating or rolling that database over
        /// first, and files it under a folder prefixed with the NSF base name. Returns the document
        /// writer's result, false for a general exception, and throws DatabaseNull when no names
        /// database could be obtained.
        /// </summary>
        private bool writeContactsToNsf(ContactItem p_objContacts, String p_strDestinationPath, String p_strContactsCount, string p_strFolder)
        {
            String strFolderPath = "";
            String strReplace = "";
            Boolean bIsValid = true;
            string strTempPath = null;
            bool bIsLarger = false;

            try
            {
                if (this.m_Size != 0)
                {
                    // The names rollover uses the database's own Size from Notes, not checkSize,
                    // which only measures the mail file. Example: with m_Size 1048576 and a names
                    // Size of 1049000, createNameNSF(true) starts the next numbered names file.
                    bIsLarger = m_NamesNotesDatabase != null && m_NamesNotesDatabase.Size >= m_Size;
                }
                // The names database is created on first use and again whenever the size limit is
                // reached.
                if (m_NamesNotesDatabase == null || bIsLarger)
                {
                    // On the first contact the database is null and bIsLarger is false, so
                    // createNameNSF opens an existing <base>_Names.nsf or creates it from the
                    // template.
                    m_NamesNotesDatabase = createNameNSF(bIsLarger);
                }

                if (m_NamesNotesDatabase != null)
                {
                    // A null folder throws here and is turned into false by the general catch
                    // below.
                    p_strFolder = p_strFolder.TrimStart('\\').TrimEnd('\\');
                    // Contact folders are prefixed with the NSF base name. For example "Contacts"
                    // in box.nsf becomes "box\Contacts".
                    strTempPath = m_NSFFile + "\\" + p_strFolder;
                    if (!string.IsNullOrEmpty(strTempPath))
                    {
                        strFolderPath = strTempPath.Trim('\\');
                        // replaceCharacters runs on the prefixed path, so "Work%2FOld" exported
                        // from box.nsf is filed as "box\Work_Old".
                        strReplace = replaceCharacters(strFolderPath);
                    }
                    else
                    {
                        m_objLogFile.LogInformation("FOLDER PATH EMPTY");
                        bIsValid = false;

                        return bIsValid;
                    }

                    // The new document goes to assigningPropertiesToContactDoc, which sets every
                    // field, embeds attachments, saves it and files it; its return value becomes
                    // this method's result.
                    Domino.NotesDocument objContactsDoc = m_NamesNotesDatabase.CreateDocument();

                    if (objContactsDoc != null)
                        bIsValid = assigningPropertiesToContactDoc(objContactsDoc, p_objContacts, strReplace);
                    else
                        m_objLogFile.LogError("LN8_5Writer", "writeContactsToNsf", "Document Null");
                }
                else
                {
                    bIsValid = false;
                    throw new NSFWriterException(NSFErrorCode.DatabaseNull);
                }
            }
            catch (NSFWriterException _objNsfException)
            {
                throw _objNsfException;
            }
            catch (System.Exception _objException)
            {
                bIsValid = false;
                m_objLogFile.LogError("LN8_5Writer", "writeContactsToNsf", _objException);
            }
            return bIsValid;
        }
        /// <summary>
        /// Same flow as writeContactsToNsf, sharing the names database and its Size-based rollover,
        /// but the folder name is used without the NSF base-name prefix.
        /// </summary>
        private bool writeContactsGroupToNsf(DistListItem p_objContacts, string p_strDestinationPath, string p_strContactsCount, string p_strFolder)
        {
            String strFolderPath = "";
            String strReplace = "";
            Boolean bIsValid = true;
            string strTempPath = null;
            bool bIsLarger = false;

            try
            {
                if (this.m_Size != 0)
                {
                    bIsLarger = m_NamesNotesDatabase != null && m_NamesNotesDatabase.Size >= m_Size;
                }

                if (m_NamesNotesDatabase == null || bIsLarger)
                {
                    m_NamesNotesDatabase = createNameNSF(bIsLarger);

                }

                if (m_NamesNotesDatabase != null)
                {
                    p_strFolder = p_strFolder.TrimStart('\\').TrimEnd('\\');
                    // Example: "\Groups\" is trimmed to "Groups" and filed under that name in the
                    // names database.
                    strTempPath = p_strFolder;
                    if (!string.IsNullOrEmpty(strTempPath))
                    {
                        strFolderPath = strTempPath.Trim('\\');
                        strReplace = replaceCharacters(strFolderPath);
                    }
                    else
                    {
                        m_objLogFile.LogInformation("PATH IS EMPTY");
                        bIsValid = false;

                        return bIsValid;
                    }

                    Domino.NotesDocument objContactsDoc = m_NamesNotesDatabase.CreateDocument();

                    if (objContactsDoc != null)
                        bIsValid = assigningPropertiesToContactGroupDoc(objContactsDoc, p_objContacts, strReplace);
                    else
                        m_objLogFile.LogError("LN8_5Writer", "writeContactsGroupToNsf", "Document Null");
                }
                else
                {
                    bIsValid = false;
                    throw new NSFWriterException(NSFErrorCode.DatabaseNull);
                }
            }
            catch (NSFWriterException _objNsfException)
            {
                throw _objNsfException;
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "writeContactsGroupToNsf", _objException);
                bIsValid = false;
            }
            return bIsValid;
        }

        /// <summary>
        /// Writes one task into the mail database. Its rollover uses checkSize on the mail file,
        /// the same test as mail and appointments, so all three share one series of numbered files.
        /// </summary>
        private bool writeTaskToNsf(TaskItem p_objTask, String p_strDestinationPath, String p_strTaskCount, string p_strFolderName)
        {
            String strFolderPath = "";
            String strReplace = "";
            Boolean bIsValid = true;
            string strTempPath = null;
            bool bIsLarger = false;

            try
            {
                if (this.m_Size != 0)
                {
                    bIsLarger = checkSize();
                }

                // Tasks are written into the mail database, not a separate file.
                if (m_MailNotesDatabase == null || bIsLarger)
                {
                    // Reached with false only when no mail database is open; createNSF then
                    // creates the destination if it is missing or numbers a new file beside it if
                    // it exists. With true it moves to the next free numbered name.
                    m_MailNotesDatabase = createNSF(bIsLarger);

                }

                if (m_MailNotesDatabase != null)
                {
                    // A null folder name throws here and the catch returns false; a name made only
                    // of separators becomes empty and returns false without writing.
                    p_strFolderName = p_strFolderName.TrimStart('\\').TrimEnd('\\');
                    strTempPath = p_strFolderName;
                    if (!string.IsNullOrEmpty(strTempPath))
                    {
                        strFolderPath = strTempPath.Trim('\\');
                        strReplace = replaceCharacters(strFolderPath);
                    }
                    else
                    {
                        m_objLogFile.LogInformation("FOLDER PATH EMPTY");
                        bIsValid = false;

                        return bIsValid;
                    }
                    Domino.NotesDocument objTaskDoc = m_MailNotesDatabase.CreateDocument();

                    if (objTaskDoc != null)
                        bIsValid = assigningPropertiesToTaskDoc(objTaskDoc, p_objTask, strReplace);
                    else
                        m_objLogFile.LogError("LN8_5Writer", "writeTaskToNsf", "Document Null");
                }
                else
                {
                    bIsValid = false;
                    throw new NSFWriterException(NSFErrorCode.DatabaseNull);
                }
            }
            catch (NSFWriterException _objNsfException)
            {
                throw _objNsfException;
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "writeTaskToNsf", _objException);
                bIsValid = false;
            }

            return bIsValid;
        }

        /// <summary>
        /// Writes one appointment into the mail database, using the same checkSize rollover and
        /// folder trimming as writeTaskToNsf, then hands the new document to
        /// assigningPropertiesToCalDoc.
        /// </summary>
        private bool writeCalsToNsf(AppointmentItem p_objCal, string p_strFolder)
        {
            String strFolderPath = "";
            String strReplace = null;
            Boolean bIsValid = true;
            string strTempPath = null;
            bool bIsLarger = false;

            try
            {
                if (this.m_Size != 0)
                {
                    bIsLarger = checkSize();
                }

                if (m_MailNotesDatabase == null || bIsLarger)
                {
                    m_MailNotesDatabase = createNSF(bIsLarger);
                }

                if (m_MailNotesDatabase != null)
                {
                    p_strFolder = p_strFolder.TrimStart('\\').TrimEnd('\\');
                    strTempPath = p_strFolder;

                    if (!string.IsNullOrEmpty(strTempPath))
                    {
                        strFolderPath = strTempPath.Trim('\\');
                        // Unlike AddFolder, no Sent/Drafts renaming or byte-length limit is
                        // applied to this folder name; only trimming and percent replacement.
                        strReplace = replaceCharacters(strFolderPath);

                    }
                    else
                    {
                        m_objLogFile.LogInformation("path is empty");
                        bIsValid = false;

                        return bIsValid;
                    }

                    Domino.NotesDocument objCalDoc = m_MailNotesDatabase.CreateDocument();

                    if (objCalDoc != null)
                        bIsValid = assigningPropertiesToCalDoc(objCalDoc, p_objCal, strReplace);
                    else
                        m_objLogFile.LogError("LN8_5Writer", "writeCalsToNsf", "Document Null");
                }
                else
                {
                    bIsValid = false;
                    throw new NSFWriterException(NSFErrorCode.DatabaseNull);
                }
            }
            catch (NSFWriterException _objNsfException)
            {
                throw _objNsfException;
            }
            catch (System.Exception _objException)
            {
                bIsValid = false;
                m_objLogFile.LogError("LN8_5Writer", "writeCalsToNsf", _objException);
            }

            return bIsValid;

        }

        /// <summary>
        /// Writes one journal entry into the journal database, which is opened lazily and rolled
        /// over by its own Notes Size rather than by checkSize.
        /// </summary>
        private bool writeJourToNsf(JournalItem p_objJournal, String p_strDestinationPath, String p_strJourCount, String p_strFolder)
        {
            String strFolderPath = null;
            String strReplace = "";

            Boolean bIsValid = true;
            string strTempPath = null;
            bool bIsLarger = false;

            try
            {
                if (this.m_Size != 0)
                {
                    // Example: with m_Size 1048576 and a journal Size of 1048576, the >= test is
                    // true and createJournalNSF(true) starts the next numbered journal file.
                    bIsLarger = m_JornalNotesDatabase != null && m_JornalNotesDatabase.Size >= m_Size;
                }

                // The journal database is created lazily, like the names database.
                if (m_JornalNotesDatabase == null || bIsLarger)
                {
                    m_JornalNotesDatabase = createJournalNSF(bIsLarger);
                }

                if (m_JornalNotesDatabase != null)
                {
                    p_strFolder = p_strFolder.TrimStart('\\').TrimEnd('\\');
                    strTempPath = p_strFolder;

                    if (!string.IsNullOrEmpty(strTempPath))
                    {
                        strFolderPath = strTempPath.Trim('\\');
                        strReplace = replaceCharacters(strFolderPath);
                    }
                    else
                    {
                        // An empty folder returns false without a log entry, unlike the other
                        // writers, which log the empty path first.
                        bIsValid = false;
                        return bIsValid;
                    }
                    Domino.NotesDocument objJournDoc = m_JornalNotesDatabase.CreateDocument();

                    if (objJournDoc != null)
                        bIsValid = assigningPropertiesToJourDoc(objJournDoc, p_objJournal, strReplace);
                    else
                        m_objLogFile.LogError("LN8_5Writer", "writeJourToNsf", "Document Null");
                }
                else
                {
                    bIsValid = false;
                    throw new NSFWriterException(NSFErrorCode.DatabaseNull);
                }
            }
            catch (NSFWriterException _objNsfException)
            {
                bIsValid = false;
                throw _objNsfException;
            }
            catch (System.Exception _objException)
            {
                bIsValid = false;
                m_objLogFile.LogError("LN8_5Writer", "writeJourToNsf", _objException);
            }

            return bIsValid;
        }

        /// <summary>
        /// Writes one Mail object into the mail database as a Memo document, rolling over first
        /// when checkSize reports the current file full.
        /// </summary>
        private bool writeMailToNsf(Mail p_objMail, String p_FolderPath)
        {
            String strFolderPath = "";
            String strReplace = "";
            Boolean bIsValid = true;

            String strSentOn = null;
            String strCreationTime = null;
            String strReceivedDates = null;
            string strTempPath = null;
            bool bIsLarger = false;
            try
            {
                if (this.m_Size != 0)
                {
                    bIsLarger = checkSize();
                }

                // checkSize looks at m_DestionationPath, which is the current mail file at this
                // point.
                if (m_MailNotesDatabase == null || bIsLarger)
                {
                    m_MailNotesDatabase = createNSF(bIsLarger);
                }                

                if (m_MailNotesDatabase != null)
                {
                    // Both ends are trimmed, so "\Inbox\" becomes "Inbox"; this trimmed name is
                    // also what selects the date items later.
                    p_FolderPath = p_FolderPath.TrimStart('\\').TrimEnd('\\');
                    strTempPath = p_FolderPath;

                    if (!string.IsNullOrEmpty(strTempPath))
                    {
                        strFolderPath = strTempPath.Trim('\\');
                        strReplace = replaceCharacters(strFolderPath);
                    }
                    else
                    {
                        m_objLogFile.LogInformation("writeMailToNsf() ->PATH IS EMPTY");
                        bIsValid = false;

                        return bIsValid;
                    }

                    // The document writer receives both the cleaned name, used for filing, and the
                    // trimmed original, whose last segment decides which date items are written.
                    Domino.NotesDocument objMailDoc = m_MailNotesDatabase.CreateDocument();

                    if (objMailDoc != null)
                        bIsValid = assigningPropertiesToMailDoc(objMailDoc, p_objMail, strReplace, p_FolderPath);
                    else
                        m_objLogFile.LogError("LN8_5Writer", "writeMailToNsf", "Document Null");
                }
                else
                {
                    bIsValid = false;
                    throw new NSFWriterException(NSFErrorCode.DatabaseNull);
                }
            }
            catch (NSFWriterException _objNsfException)
            {
                throw _objNsfException;
            }
            catch (System.Exception _objException)
            {
                bIsValid = false;
                m_objLogFile.LogError("LN8_5Writer", "writeMailToNsf", _objException);
            }
            return bIsValid;
        }

        /// <summary>
        /// This method determins as to whether the destination file has reached the maximum size and returns true if so
        /// </summary>
        private bool checkSize()
        {
            // Compares the on-disk length of the current mail file with m_Size. Example: with
            // m_Size 1048576, a 1048576-byte file returns true and a 1048575-byte one false. A
            // missing file or any IO error returns false, so no rollover happens in those cases.
            try
            {
                long lFileSize = 0;

                if (File.Exists(m_DestionationPath))
                {
                    FileInfo objFileInfo = new FileInfo(m_DestionationPath);

                    lFileSize = objFileInfo.Length;

                    if (lFileSize >= m_Size)
                    {
                        return true;
                    }
                }
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "CheckSize", _objException);
            }
            return false;
        }

        /// <summary>
        /// Fills a Person document from the contact, embeds attachments, saves it and files it in
        /// p_replace in the names database. Returns false for a null document, an empty folder name
        /// or a general exception.
        /// </summary>
        private bool assigningPropertiesToContactDoc(Domino.NotesDocument MailDoc, ContactItem p_objContacts, string p_replace)
        {
            bool bIsValid = true;
            Domino.NotesRichTextItem objRichTextAttached = null;
            Domino.NotesEmbeddedObject objEmbdObj = null;
            try
            {
                if ((MailDoc != null) && (!String.IsNullOrEmpty(p_replace)))
                {
                    // Each helper call skips empty values and logs the field name, so an unset
                    // contact property leaves its item out instead of writing an empty one.
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonItemLiterals.Form, "Person");
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.FirstName, p_objContacts.FirstName);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.MiddleInitial, p_objContacts.MiddleName);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.LastName, p_objContacts.LastName);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.AltFullName, p_objContacts.NickName);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.Comment, p_objContacts.Body);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.Department, p_objContacts.Department);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.CompanyName, p_objContacts.CompanyName);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.JobTitle, p_objContacts.JobTitle);
                    // The primary telephone number is written to two items, PhoneNumber_6 here and
                    // PhoneNumber further down.
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.PhoneNumber_6, p_objContacts.PrimaryTelephoneNumber);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.OfficePhoneNumber, p_objContacts.BusinessTelephoneNumber);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.OfficeFaxPhoneNumber, p_objContacts.BusinessFaxNumber);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.OfficeCity, p_objContacts.BusinessAddressCity);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.OfficeZip, p_objContacts.BusinessAddressPostalCode);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.OfficeState, p_objContacts.BusinessAddressState);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.OfficeStreetAddress, p_objContacts.BusinessAddressStreet);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.OfficeCountry, p_objContacts.BusinessAddressCountry);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.PhoneNumber, p_objContacts.PrimaryTelephoneNumber);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.HomePhoneNumber2, p_objContacts.Home2TelephoneNumber);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.HomeFaxPhoneNumber, p_objContacts.HomeFaxNumber);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.City, p_objContacts.HomeAddressCity);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.Country, p_objContacts.HomeAddressCountry);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.Zip, p_objContacts.HomeAddressPostalCode);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.State, p_objContacts.HomeAddressState);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.StreetAddress, p_objContacts.HomeAddressStreet);

                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.OtherCity, p_objContacts.OtherAddressCity);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.OtherCountry, p_objContacts.OtherAddressCountry);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.OtherZip, p_objContacts.OtherAddressPostalCode);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.OtherState, p_objContacts.OtherAddressState);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.OtherStreetAddress, p_objContacts.OtherAddressStreet);

                    // MailAddress receives the third email address, while the first and second go
                    // to dspEmail1 and dspEmail2.
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.MailAddress, p_objContacts.Email3Address);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.dspEmail1, p_objContacts.Email1Address);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.dspEmail2, p_objContacts.Email2Address);
                    // MiscPhone1 and MiscPhone2 receive the first and second email addresses, the
                    // same values as dspEmail1 and dspEmail2.
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.MiscPhone1, p_objContacts.Email1Address);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.MiscPhone2, p_objContacts.Email2Address);

                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.CellPhoneNumber, p_objContacts.MobileTelephoneNumber);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.Spouse, p_objContacts.Spouse);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.ManagerName, p_objContacts.ManagerName);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.AssistantName, p_objContacts.AssistantName);

                    //For birthday and anniversary date.
                    if (p_objContacts.Birthday != DateTime.MinValue)
                        MailDoc.AppendItemValue(CommonContactsLiterals.BirthdayDate, p_objContacts.Birthday);

                    // DateTime.MinValue marks an unset date; set dates are appended directly with
                    // AppendItemValue rather than through the string helper, so they are stored as
                    // date values.
                    if (p_objContacts.Anniversary != DateTime.MinValue)
                        MailDoc.AppendItemValue(CommonContactsLiterals.AniversryDate, p_objContacts.Anniversary);

                    //For attachments.
                    if (p_objContacts.Attachments!= null)
                    {
                        if (p_objContacts.Attachments.Count > 0)
                        {

                            // One rich text item holds every attachment, so all embedded files of
                            // the contact end up in the same item.
                            objRichTextAttached = MailDoc.CreateRichTextItem(CommonItemLiterals.Attachment);

                            for (int i = 0; i < p_objContacts.Attachments.Count; i++)
                            {
                                try
                                {
                                    Attachment objAttachment = (Attachment) p_objContacts.Attachments[i];
                                    // Attachments are staged in an "Attach" folder next to the NSF
                                    // and deleted after embedding. Two attachments with the same
                                    // file name reuse the same temporary path.
                                    string destinationFilePath = Path.GetDirectoryName(m_DestionationPath) + Path.DirectorySeparatorChar + "Attach";
                                    if (!System.IO.Directory.Exists(destinationFilePath))
                                    {
                                        System.IO.Directory.CreateDirectory(destinationFilePath);
                                    }
                                    // Only the file name of the attachment is kept; any directory
                                    // part in FileName is dropped by Path.GetFileName.
                                    destinationFilePath = destinationFilePath + Path.DirectorySeparatorChar + Path.GetFileName(objAttachment.FileName);
                                    byte[] attachmentContent = objAttachment.AsArray;

                                    try
                                    {
                                        System.IO.File.WriteAllBytes(destinationFilePath, attachmentContent);
                                    }
                                    catch (Exception _objException)
                                    {
                                        m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToContactDoc", "Exception in write bytes", _objException);
                                    }
                                    // Embedding runs even if the write above failed; an exception
                                    // from EmbedObject is caught by the per-attachment handler, so
                                    // one bad attachment does not stop the others.
                                    objEmbdObj = objRichTextAttached.EmbedObject(Domino.EMBED_TYPE.EMBED_ATTACHMENT, "", destinationFilePath, CommonItemLiterals.Attachment);
                                    // The staged copy is deleted once embedded; the Attach folder
                                    // itself is left in place.
                                    if (System.IO.File.Exists(destinationFilePath))
                                        System.IO.File.Delete(destinationFilePath);
                                }
                                catch (System.Exception _objException)
                                {
                                    m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToContactDoc", _objException);
                                }
                            }
                        }
                    }

                    // The document is saved before EnableFolder and PutInFolder, which need a
                    // saved note.
                    MailDoc.Save(false, false, true);
                    m_NamesNotesDatabase.EnableFolder(p_replace);
                    MailDoc.PutInFolder(p_replace, true);
                    return bIsValid = true;
                }
                else
                {
                    bIsValid = false;
                    m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToContactDoc", "DOCUMENT is null OR FOLDERPATH is null");
                }
            }

            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToContactDoc", _objException);
                bIsValid = false;

            }
            return bIsValid;
        }

        private bool assigningPropertiesToContactGroupDoc(Domino.NotesDocument MailDoc, DistListItem p_objContactGroup, string p_replace)
        {
            bool bIsValid = true;
            try
            {
                if ((MailDoc != null) && (!String.IsNullOrEmpty(p_replace)))
                {

                    // The document is marked as a Group in both Type and Form, and ListName takes
                    // the distribution list's name.
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonItemLiterals.Type, CommonContactsLiterals.Group);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonItemLiterals.Form, CommonContactsLiterals.Group);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.ListName, p_objContactGroup.DLName);
                    // Throws when the item has no "DisplayName" custom property. That is caught
                    // below, and the group is reported as failed.
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonContactsLiterals.DisplayName, p_objContactGroup.m_objCustomPropertiesHash["DisplayName"].ToString());

                    MailDoc.Save(false, false, true);
                    m_NamesNotesDatabase.EnableFolder(p_replace);
                    MailDoc.PutInFolder(p_replace, true);
                }
                else
                {
                    bIsValid = false;
                    m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToContactGroupDoc", "DOCUMENT is null OR FOLDERPATH is null");
                }
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToContactGroupDoc", _objException);
                bIsValid = false;

            }
            return bIsValid;
        }

        private bool assigningPropertiesToTaskDoc(Domino.NotesDocument TaskDoc, TaskItem obj_Task, string p_replace)
        {
            bool bIsValid = true;
            Domino.NotesRichTextItem objRichTextAttached = null;
            Domino.NotesEmbeddedObject objEmbdObj = null;
            try
            {
                if ((TaskDoc != null) && (!String.IsNullOrEmpty(p_replace)))
                {
                    TaskDoc = assigningPropertiesToMail(TaskDoc, CommonItemLiterals.Subject, obj_Task.Subject);
                    Domino.NotesRichTextItem objMsgBody = TaskDoc.CreateRichTextItem(CommonItemLiterals.Body);
                    objMsgBody.AppendText(obj_Task.Body);

                    TaskDoc = assigningPropertiesToMail(TaskDoc, CommonItemLiterals.Form, "Task");

                    // Unset dates (DateTime.MinValue) are not written.
                    if (obj_Task.StartDate != DateTime.MinValue)
                    {
                        TaskDoc.AppendItemValue(CommonItemLiterals.STARTDATE, obj_Task.StartDate);
                    }

                    if (obj_Task.DueDate != DateTime.MinValue)
                    {
                        TaskDoc.AppendItemValue(CommonTaskLiterals.DueDate, obj_Task.DueDate);

                    }

                    if (!string.IsNullOrEmpty(obj_Task.SenderEmailAddress))
                    {
                        TaskDoc.AppendItemValue(CommonItemLiterals.From, obj_Task.SenderEmailAddress);
                    }

                    if (obj_Task.Importance >= 0)
                    {
                        // Only low (0) and high (2) are written, as "3" and "1". Normal importance
                        // leaves the field unset.
                        switch (obj_Task.Importance)
                        {
                            case 0:
                                TaskDoc.AppendItemValue(CommonTaskLiterals.Importance, "3");
                                break;
                            case 2:
                                TaskDoc.AppendItemValue(CommonTaskLiterals.Importance, "1");//HIGH
                                break;
                        }
                    }

                    if (obj_Task.Attachments != null)
                    {
                        if (obj_Task.Attachments.Count > 0)
                        {

                            objRichTextAttached = TaskDoc.CreateRichTextItem("Attachment");

                            for (int i = 0; i < obj_Task.Attachments.Count; i++)
                            {
                                try
                                {
                                    // Attachments are staged, embedded and deleted one by one in
                                    // the same Attach folder next to the NSF that the other
                                    // document writers use.
                                    Attachment objAttachment = (Attachment) obj_Task.Attachments[i];
                                    string destinationFilePath = Path.GetDirectoryName(m_DestionationPath) + Path.DirectorySeparatorChar + "Attach";
                                    if (!System.IO.Directory.Exists(destinationFilePath))
                                    {
                                        System.IO.Directory.CreateDirectory(destinationFilePath);
                                    }
                                    destinationFilePath = destinationFilePath + Path.DirectorySeparatorChar + Path.GetFileName(objAttachment.FileName);
                                    byte[] attachmentContent = objAttachment.AsArray;

                                    try
                                    {
                                        System.IO.File.WriteAllBytes(destinationFilePath, attachmentContent);
                                    }
                                    catch (Exception _objException)
                                    {
                                        m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToTaskDoc", "Exception in write bytes", _objException);
                                    }
                                    objEmbdObj = objRichTextAttached.EmbedObject(Domino.EMBED_TYPE.EMBED_ATTACHMENT, "", destinationFilePath, "Attachment");
                                    if (System.IO.File.Exists(destinationFilePath))
                                        System.IO.File.Delete(destinationFilePath);
                                }
                                catch (System.Exception _objExcepiton)
                                {
                                    m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToTaskDoc", _objExcepiton);
                                }
                            }
                        }
                    }

                    // Saved with markRead set, then filed; EnableFolder creates the folder first
                    // when it does not exist yet.
                    TaskDoc.Save(false, false, true);
                    m_MailNotesDatabase.EnableFolder(p_replace);
                    TaskDoc.PutInFolder(p_replace, true);
                }
                else
                {
                    bIsValid = false;
                    m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToTaskDoc", "Document object is null");
                }
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToTaskDoc", _objException);
                bIsValid = false;
            }

            return bIsValid;
        }

        /// <summary>
        /// Builds a Memo document from the mail: recipients, body, sender, priority, sensitivity
        /// and dates, then attachments, then saves it and files it in p_replace. The document and
        /// the last attachment objects are released at the end.
        /// </summary>
        private bool assigningPropertiesToMailDoc(Domino.NotesDocument MailDoc, Mail p_objMail, string p_replace, String p_strFolder)
        {
            bool bIsValid = true;
            Domino.NotesRichTextItem objRichTextAttached = null;
            Domino.NotesEmbeddedObject objEmbdObj = null;
            try
            {
                if ((MailDoc != null) && (!String.IsNullOrEmpty(p_replace)))
                {
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonItemLiterals.Subject, p_objMail.Subject);

                    if (!string.IsNullOrEmpty(p_objMail.To))
                    {
                        // Recipient lists are split on ';' into multi-value items. An entry with a
                        // trailing ';' adds an empty value.
                        string[] sendTo = p_objMail.To.Split(';');
                        // Example: "x;y" becomes the two SendTo values "x" and "y"; spaces after a
                        // ';' are kept as part of the next value.
                        MailDoc = assigningPropertiesToMail(MailDoc, CommonMailLiterals.SendTo, sendTo);
                    }
                    if (!string.IsNullOrEmpty(p_objMail.BCC))
                    {
                        string[] bcc = p_objMail.BCC.Split(';');
                        MailDoc = assigningPropertiesToMail(MailDoc, CommonMailLiterals.BlindCopyTo, bcc);
                    }
                    if (!string.IsNullOrEmpty(p_objMail.CC))
                    {
                        string[] cc = p_objMail.CC.Split(';');
                        MailDoc = assigningPropertiesToMail(MailDoc, CommonMailLiterals.CopyTo, cc);
                    }
                    Domino.NotesRichTextItem objMsgBody = MailDoc.CreateRichTextItem(CommonItemLiterals.Body);
                    objMsgBody.AppendText(p_objMail.Body);

                    MailDoc = assigningPropertiesToMail(MailDoc, CommonItemLiterals.From, p_objMail.SenderEmailAddress);

                    MailDoc = assigningPropertiesToMail(MailDoc, CommonItemLiterals.Form, CommonMailLiterals.Memo);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonItemLiterals.Type, CommonMailLiterals.Memo);

                    // Importance 0 writes only a low DeliveryPriority; 2 writes a high
                    // DeliveryPriority plus Importance "1"; 1 and any other value write neither
                    // item.
                    if (p_objMail.Importance >= 0)
                    {
                        switch (p_objMail.Importance)
                        {
                            case 0:
                                MailDoc.AppendItemValue(CommonMailLiterals.DeliveryPriority, CommonMailLiterals.Importance_L);
                                break;
                            case 2:
                                MailDoc.AppendItemValue(CommonMailLiterals.DeliveryPriority, CommonMailLiterals.Importance_H);
                                MailDoc.AppendItemValue(CommonMailLiterals.Importance, ("1"));
                                break;
                        }
                    }

                    // Sensitivity 1, 2 and 3 all set KeepPrivate and OrgConfidential to "1"; 0 and
                    // any other value set neither.
                    if (p_objMail.Sensitivity >= 0)
                    {
                        switch (p_objMail.Sensitivity)
                        {
                            case 1:
                                MailDoc.AppendItemValue(CommonMailLiterals.KeepPrivate, "1");
                                MailDoc.AppendItemValue(CommonMailLiterals.OrgConfidential, "1");
                                break;
                            case 2:
                                MailDoc.AppendItemValue(CommonMailLiterals.KeepPrivate, "1");
                                MailDoc.AppendItemValue(CommonMailLiterals.OrgConfidential, "1");
                                break;
                            case 3:
                                MailDoc.AppendItemValue(CommonMailLiterals.KeepPrivate, "1");
                                MailDoc.AppendItemValue(CommonMailLiterals.OrgConfidential, "1");
                                break;
                        }
                    }

                    // Form formulas run before the date items below are appended, so they cannot
                    // overwrite those dates.
                    MailDoc.ComputeWithForm(true, false);

                    // Example: "Archive\SentItems" yields "SentItems", so only PostedDate is
                    // written; a folder named "Sent" does not match and takes the default branch.
                    string[] path = p_strFolder.Split('\\');

                    // The date fields depend on the last path segment. Names other than SENTITEMS
                    // and DRAFTS are treated as received mail.
                    if (!string.IsNullOrEmpty(path[path.Length - 1]))
                    {
                        switch (path[path.Length - 1].ToUpper())
                        {
                            case "SENTITEMS":
                                MailDoc.AppendItemValue(CommonMailLiterals.PostedDate, p_objMail.SentOn);
                                break;
                            case "DRAFTS":
                                MailDoc.AppendItemValue(CommonMailLiterals.DocCreatedDate, p_objMail.CreationTime);
                                MailDoc.AppendItemValue(CommonMailLiterals.DisplayDate, p_objMail.CreationTime);
                                break;
                            default:                                
                                // In the default branch DeliveredDate is always written, while
                                // PostedDate is skipped when SentOn is unset.
                                MailDoc.AppendItemValue(CommonMailLiterals.DeliveredDate, p_objMail.ReceivedDateTime);
                                if (p_objMail.SentOn != DateTime.MinValue)
                                    MailDoc.AppendItemValue(CommonMailLiterals.PostedDate, p_objMail.SentOn);
                                break;
                        }
                    }

                    if (p_objMail.Attachments != null)
                    {
                        if (p_objMail.Attachments.Count > 0)
                        {
                            objRichTextAttached = MailDoc.CreateRichTextItem(CommonItemLiterals.Attachment);

                            for (int i = 0; i < p_objMail.Attachments.Count; i++)
                            {
                                try
                                {
                                    Attachment objAttachment = (Attachment) p_objMail.Attachments[i];
                                    string destinationFilePath = Path.GetDirectoryName(m_DestionationPath) + Path.DirectorySeparatorChar + "Attach";
                                    if (!System.IO.Directory.Exists(destinationFilePath))
                                    {
                                        System.IO.Directory.CreateDirectory(destinationFilePath);
                                    }
                                    destinationFilePath = destinationFilePath + Path.DirectorySeparatorChar + Path.GetFileName(objAttachment.FileName);
                                    byte[] attachmentContent = objAttachment.AsArray;                               

                                    try
                                    {                                        
                                        System.IO.File.WriteAllBytes(destinationFilePath, attachmentContent);
                                                                             
                                    }
                                    catch (Exception _objException)
                                    {
                                        m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToMailDoc", "Exception in write bytes", _objException);
                                    }

                                    objEmbdObj = objRichTextAttached.EmbedObject(Domino.EMBED_TYPE.EMBED_ATTACHMENT, "", destinationFilePath, CommonItemLiterals.Attachment);
                                    if (System.IO.File.Exists(destinationFilePath))
                                        System.IO.File.Delete(destinationFilePath);
                                }
                                catch (System.Exception _objException)
                                {
                                    string s = p_objMail.Attachments[i].ToString();
                                    m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToMailDoc", _objException);
                                }
                            }
                        }
                    }

                    //save the MailDoc                    
                    if (p_objMail.UnRead)
                    {
                        // Save's third argument is markRead: unread mail is saved without marking
                        // it read, so its unread state carries into the NSF; all other mail is
                        // saved as read.
                        MailDoc.Save(false, false, false);
                        m_MailNotesDatabase.EnableFolder(p_replace);
                        MailDoc.PutInFolder(p_replace, true);
                    }
                    else
                    {
                        MailDoc.Save(false, false, true);
                        m_MailNotesDatabase.EnableFolder(p_replace);
                        MailDoc.PutInFolder(p_replace, true);
                    }
                }
                else
                {
                    bIsValid = false;
                    m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToMailDoc", "Document object is null or folder path null");
                }

                //releasing com object for mail doc,attachment object and rich text object
                System.Runtime.InteropServices.Marshal.ReleaseComObject(MailDoc);

                if (objEmbdObj != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(objEmbdObj);
                if (objRichTextAttached != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(objRichTextAttached);
            }
            catch (System.Exception _objException)
            {
                bIsValid = false;
                m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToMailDoc", _objException);
            }
            return bIsValid;
        }

        /// <summary>
        /// Builds an Appointment document with people, dates, reminder and recurrence, embeds
        /// attachments, lets the form compute its fields, then saves it and files it in the mail
        /// database.
        /// </summary>
        private bool assigningPropertiesToCalDoc(Domino.NotesDocument CalDoc, AppointmentItem p_objCal, string p_replace)
        {
            bool bIsValid = true;

            Domino.NotesRichTextItem objRichTextAttached = null;
            Domino.NotesEmbeddedObject objEmbdObj = null;
            try
            {
                if ((CalDoc != null) && (!String.IsNullOrEmpty(p_replace)))
                {
                    CalDoc = assigningPropertiesToMail(CalDoc, CommonItemLiterals.Subject, p_objCal.Subject);
                    Domino.NotesRichTextItem objMsgBody = CalDoc.CreateRichTextItem(CommonItemLiterals.Body);
                    objMsgBody.AppendText(p_objCal.Body);

                    CalDoc = assigningPropertiesToMail(CalDoc, CommonItemLiterals.From, p_objCal.SenderEmailAddress);
                    // The sender is written as From, Chair and AltChair, so the same address
                    // appears in all three items.
                    CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.AltChair, p_objCal.SenderEmailAddress);
                    CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.Chair, p_objCal.SenderEmailAddress);
                    // CC and BCC are written as single strings here, whereas mail splits them on
                    // ';' into multiple values.
                    CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.CopyTo, p_objCal.CC);
                    CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.BlindCopyTo, p_objCal.BCC);

                    CalDoc = assigningPropertiesToMail(CalDoc, CommonItemLiterals.Form, "Appointment");
                    CalDoc = assigningPropertiesToMail(CalDoc, CommonItemLiterals.Type, "Appointment");

                    // Resources become FYI attendees: the split list is written to four items.
                    if (p_objCal.Resources != null && p_objCal.Resources != "")
                    {
                        string[] FYIAttendees = p_objCal.Resources.Split(new char[] { ';' });

                        CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.AltFYINames, FYIAttendees);
                        CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.FYIAttendees, FYIAttendees);
                        CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.INetFYINames, FYIAttendees);
                        CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.tmpFYIAttendees, FYIAttendees);
                    }

                    // Required attendees are written to four items, and optional attendees, below,
                    // to three.
                    if (!string.IsNullOrEmpty(p_objCal.RequiredAttendees))
                    {
                        string[] AltRequiredNames = p_objCal.RequiredAttendees.Split(';');
                        
                        CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.RequiredAttendees, AltRequiredNames);
                        CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.AltRequiredNames, AltRequiredNames);
                        CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.INetRequiredNames, AltRequiredNames);
                        CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.tmpRequiredAttendees, AltRequiredNames);
                    }

                    if (!string.IsNullOrEmpty(p_objCal.OptionalAttendees))
                    {
                        string[] AltOptionalNames = p_objCal.OptionalAttendees.Split(';');
                       
                        CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.AltOptionalNames, AltOptionalNames);
                        CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.INetOptionalNames, AltOptionalNames);
                        CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.tmpOptionalAttendees, AltOptionalNames);
                    }

                    //appointment type
                    CalDoc.AppendItemValue(CommonCalLiterals.AppointmentType, ("0")); // "0" means type 0

                    CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.Location, p_objCal.Location);

                    CalDoc = assigningPropertiesToMail(CalDoc, CommonItemLiterals.Categories, p_objCal.Categories);


                    CalDoc.AppendItemValue(CommonItemLiterals.CalendarDateTime, p_objCal.Start);
                    // Start and end are written to each date and time item that a Notes calendar
                    // entry reads.
                    CalDoc.AppendItemValue(CommonItemLiterals.STARTDATETIME, p_objCal.Start);// without AppendItemValue method the values were not going into the document
                    CalDoc.AppendItemValue(CommonItemLiterals.EndDateTime, p_objCal.End);
                    CalDoc.AppendItemValue(CommonItemLiterals.STARTDATE, p_objCal.Start);
                    CalDoc.AppendItemValue(CommonItemLiterals.EndDate, p_objCal.End);
                    CalDoc.AppendItemValue(CommonItemLiterals.StartTime, p_objCal.Start);
                    CalDoc.AppendItemValue(CommonItemLiterals.EndTime, p_objCal.End);

                    // The reminder is written only when ReminderSet is true; Alarm is set through
                    // the string helper and the offset as the raw ReminderMinutesBeforeStart
                    // value.
                    if (p_objCal.ReminderSet)
                    {
                        CalDoc = assigningPropertiesToMail(CalDoc, CommonCalLiterals.Alarm, "1");
                        // The reminder offset is in minutes, matching the "M" unit.
                        CalDoc.AppendItemValue(CommonCalLiterals.AlarmOffset, p_objCal.ReminderMinutesBeforeStart);
                        CalDoc.AppendItemValue(CommonCalLiterals.AlarmUnit, "M");
                    }

                    //schedule tab
                    setReccurringEntries(ref CalDoc, p_objCal);

                    if (p_objCal.Attachments != null)
                    {
                        if (p_objCal.Attachments.Count > 0)
                        {
                            objRichTextAttached = CalDoc.CreateRichTextItem(CommonItemLiterals.Attachment);

                            for (int i = 0; i < p_objCal.Attachments.Count; i++)
                            {
                                try
                                {
                                    Attachment objAttachment = (Attachment) p_objCal.Attachments[i];
                                    string destinationFilePath = Path.GetDirectoryName(m_DestionationPath) + Path.DirectorySeparatorChar + "Attach";
                                    if (!System.IO.Directory.Exists(destinationFilePath))
                                    {
                                        System.IO.Directory.CreateDirectory(destinationFilePath);
                                    }
                                    destinationFilePath = destinationFilePath + Path.DirectorySeparatorChar + Path.GetFileName(objAttachment.FileName);
                                    byte[] attachmentContent = objAttachment.AsArray;

                                    
                                    try
                                    {
                                        System.IO.File.WriteAllBytes(destinationFilePath, attachmentContent);
                                    }
                                    catch (Exception _objException)
                                    {
                                        m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToCalDoc", "Exception in write bytes", _objException);
                                    }
                                    objEmbdObj = objRichTextAttached.EmbedObject(Domino.EMBED_TYPE.EMBED_ATTACHMENT, "", destinationFilePath, CommonItemLiterals.Attachment);
                                    if (System.IO.File.Exists(destinationFilePath))
                                        System.IO.File.Delete(destinationFilePath);
                                }
                                catch (System.Exception _objException)
                                {
                                    m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToCalDoc", _objException);
                                }
                            }
                        }
                    }


                    // Form formulas run after all items are set, then the document is saved and
                    // filed.
                    CalDoc.ComputeWithForm(true, false);
                    CalDoc.Save(false, false, true);                    
                    m_MailNotesDatabase.EnableFolder(p_replace);
                    CalDoc.PutInFolder(p_replace, true);
                }
                else
                {
                    bIsValid = false;
                    m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToCalDoc", "Document object is null or folder path is null");
                }
                //releasing com object for mail doc,attachment object and rich text object
                System.Runtime.InteropServices.Marshal.ReleaseComObject(CalDoc);

                if (objEmbdObj != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(objEmbdObj);
                if (objRichTextAttached != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(objRichTextAttached);
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToCalDoc", _objException);
                bIsValid = false;
                bIsValid = false;
            }

            return bIsValid;
        }

        /// <summary>
        /// Builds a journal-entry document from the item, embeds attachments, saves it and files it
        /// in the journal database.
        /// </summary>
        private bool assigningPropertiesToJourDoc(Domino.NotesDocument MailDoc, JournalItem p_objJournal, string p_replace)
        {
            bool bIsValid = true;

            Domino.NotesRichTextItem objRichTextAttached = null;
            Domino.NotesEmbeddedObject objEmbdObj = null;
            try
            {
                if ((MailDoc != null) && (!String.IsNullOrEmpty(p_replace)))
                {

                    MailDoc = assigningPropertiesToMail(MailDoc, CommonItemLiterals.Form, CommonJournalLiterals.JournalEntry);
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonItemLiterals.Subject, p_objJournal.Subject);
                    // The body is written as a plain text item, not as rich text as for tasks,
                    // mail and appointments.
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonItemLiterals.Body, p_objJournal.Body);

                    // Start and CreationTime are stored as strings formatted by ToString in the
                    // current culture, not as date values.
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonJournalLiterals.DairyDate, p_objJournal.Start.ToString());
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonJournalLiterals.TimeCreated, p_objJournal.CreationTime.ToString());
                    MailDoc = assigningPropertiesToMail(MailDoc, CommonItemLiterals.Categories, p_objJournal.Categories);

                    if (p_objJournal.Attachments != null)
                    {
                        if (p_objJournal.Attachments.Count > 0)
                        {

                            objRichTextAttached = MailDoc.CreateRichTextItem(CommonItemLiterals.Attachment);

                            for (int i = 0; i < p_objJournal.Attachments.Count; i++)
                            {
                                try
                                {
                                    Attachment objAttachment = (Attachment) p_objJournal.Attachments[i];
                                    string destinationFilePath = Path.GetDirectoryName(m_DestionationPath) + Path.DirectorySeparatorChar + "Attach";
                                    if (!System.IO.Directory.Exists(destinationFilePath))
                                    {
                                        System.IO.Directory.CreateDirectory(destinationFilePath);
                                    }
                                    destinationFilePath = destinationFilePath + System.IO.Path.DirectorySeparatorChar + System.IO.Path.GetFileName(objAttachment.FileName);
                                    byte[] attachmentContent = objAttachment.AsArray;


                                    try
                                    {
                                        System.IO.File.WriteAllBytes(destinationFilePath, attachmentContent);
                                    }
                                    catch (Exception _objException)
                                    {
                                        m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToJourDoc", "Exception in write bytes", _objException);
                                    }
                                    objEmbdObj = objRichTextAttached.EmbedObject(Domino.EMBED_TYPE.EMBED_ATTACHMENT, "", destinationFilePath, CommonItemLiterals.Attachment);
                                    if (System.IO.File.Exists(destinationFilePath))
                                        System.IO.File.Delete(destinationFilePath);
                                }
                                catch (System.Exception _objException)
                                {
                                    m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToJourDoc", _objException);
                                }
                            }
                        }
                    }



                    MailDoc.Save(false, false, true);
                    // Folders are created in the journal database, independent of folders in the
                    // mail file.
                    m_JornalNotesDatabase.EnableFolder(p_replace);
                    MailDoc.PutInFolder(p_replace, true);
                }
                else
                {
                    bIsValid = false;
                    m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToJourDoc", "Document object is null or folder path is null");
                }
            }
            catch (System.Exception _objException)
            {
                bIsValid = false;
                m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToJourDoc", _objException);
            }
            return bIsValid;
        }

        /// <summary>
        /// This method will assign the property in mail document if the values is not null or empty.
        /// </summary>
        /// <param name="MailDoc">notes document object</param>
        /// <param name="p_fieldName">property name</param>
        /// <param name="p_fieldValue">property value</param>
        /// <returns></returns>
        private Domino.NotesDocument assigningPropertiesToMail(Domino.NotesDocument MailDoc, string p_fieldName, string p_fieldValue)
        {
            // Returns the same document it received, so calls chain as MailDoc =
            // assigningPropertiesToMail(...). AppendItemValue failures are logged and do not stop
            // the remaining fields.
            try
            {
                if (!string.IsNullOrEmpty(p_fieldValue))
                {
                    MailDoc.AppendItemValue(p_fieldName, p_fieldValue);
                }
                else
                {
                    // Empty values are logged with the field name and otherwise ignored, so a
                    // contact with many unset fields produces one log entry per field.
                    m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToMail", "field value null " + p_fieldName);
                }
            }
            catch (System.Exception ex)
            {
                m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToMail", ex);              
            }

            return MailDoc;
        }

        /// <summary>
        /// Array values are written as is, with no empty check.
        /// </summary>
        private Domino.NotesDocument assigningPropertiesToMail(Domino.NotesDocument MailDoc, string p_fieldName, string[] p_fieldValue)
        {
            // A null array reaches AppendItemValue directly; whatever that throws is logged and
            // the document is still returned to the caller.
            try
            {

                MailDoc.AppendItemValue(p_fieldName, p_fieldValue);

            }
            catch (System.Exception ex)
            {
                m_objLogFile.LogError("LN8_5Writer", "assigningPropertiesToMail(field array)", ex);
            }

            return MailDoc;
        }

        private static void loadRequiredAssemblies()
        {
        }

        /// <summary>
        /// Read reg from the machine.
        /// </summary>
        /// <returns></returns>
        private static string readRegistry()
        {
            // Reads the CurVer key of the Lotus.NotesSession class registration, whose value holds
            // a version-specific name such as "Lotus.NotesSession.7.0", which loadDominoAssembly
            // matches.
            String strLotusVersion = null;
            String strRegKeyVersion = @"Lotus.NotesSession\CurVer";

            try
            {
                RegistryKey objReg = Registry.ClassesRoot.OpenSubKey(strRegKeyVersion);
                if (objReg == null)
                {
                    // A missing key is reported as VersionNull and rethrown below to
                    // loadDominoAssembly's caller.
                    throw new NSFWriterException(NSFErrorCode.VersionNull);
                }

                // Only the first value found is used; a key with no values leaves the result null,
                // and loadDominoAssembly then throws VersionNull.
                String[] ArryVersionNames = objReg.GetValueNames();
                foreach (String strRegValName in ArryVersionNames)
                {
                    strLotusVersion = objReg.GetValue(strRegValName).ToString();
                    break;
                }
            }
            catch (NSFWriterException _objNsfException)
            {
                throw _objNsfException;
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "readRegistry", _objException);
            }

            return strLotusVersion;
        }

        /// <summary>
        ///  this method is used to register the COM dll at engine machine
        /// </summary>
        /// <param name="dllName"></param>
        /// <returns></returns>
        internal static bool RegisterCOMdll(string dllName)
        {
            try
            {
                // Copies the writer component and its companion files from the application folder
                // into the Notes install folder, then registers the component from there.
                string strLotusNotesPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), dllName);
                // The Notes install folder comes from the machine-wide Path value; if it is
                // absent, ToString throws, and the method logs the error and returns false.
                object objvalue = (object)Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Lotus\Notes\", "Path", null);
                string strNotesDllPath = Path.Combine(objvalue.ToString(), @"PrinoVexLNWriter.dll");

                // Each file is copied only when it exists next to this assembly, and then
                // overwrites any copy already in the Notes folder.
                if (File.Exists(strLotusNotesPath))
                    File.Copy(strLotusNotesPath, strNotesDllPath, true);

                strLotusNotesPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "lcppn.dll");
                strNotesDllPath = Path.Combine(objvalue.ToString(), "lcppn.dll");
                if (File.Exists(strLotusNotesPath))
                    File.Copy(strLotusNotesPath, strNotesDllPath, true);

                strLotusNotesPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ChilkatRelDll.lib");
                strNotesDllPath = Path.Combine(objvalue.ToString(), "ChilkatRelDll.lib");
                if (File.Exists(strLotusNotesPath))
                    File.Copy(strLotusNotesPath, strNotesDllPath, true);

                strLotusNotesPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "CkBaseRelDll.lib");
                strNotesDllPath = Path.Combine(objvalue.ToString(), "CkBaseRelDll.lib");
                if (File.Exists(strLotusNotesPath))
                    File.Copy(strLotusNotesPath, strNotesDllPath, true);


                strLotusNotesPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "lcppn80.dll");
                strNotesDllPath = Path.Combine(objvalue.ToString(), "lcppn80.dll");
                if (File.Exists(strLotusNotesPath))
                    File.Copy(strLotusNotesPath, strNotesDllPath, true);


                // Registration always targets the copy in the Notes folder, whether or not a copy
                // was made above.
                strNotesDllPath = Path.Combine(objvalue.ToString(), @"PrinoVexLNWriter.dll");
                // The path is quoted because the Notes folder may contain spaces; /s suppresses
                // the regsvr32 dialog.
                string args = @"/s """ + strNotesDllPath + @"""";

                Process proc = new Process();
                proc.StartInfo.FileName = "regsvr32.exe";
                proc.StartInfo.Arguments = args;                
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.CreateNoWindow = true;
                proc.StartInfo.RedirectStandardOutput = true;
                // The method returns true once regsvr32 has run to completion; its exit code is
                // not consulted.
                proc.Start();
                // Registration runs synchronously, so the component is registered once this method
                // returns.
                proc.WaitForExit();
                proc.Close();                
                return true;
            }
            catch (System.Exception ex)
            {
                m_objLogFile.LogError("LN8_5Writer", "RegisterCOMdll", ex);
                return false;
            }
        }



        /// <summary>
        /// Register the Dll.
        /// </summary>
        private static void registerDll()
        {
            try
            {
                // The string constant makes the branch below run on every call.
                string strRegisterDLLs = "true";

                if (Convert.ToBoolean(strRegisterDLLs))
                {
                    //readRegistry registry used to find notes installation directory.
                    object objvalue = (object)Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Lotus\Notes\", "Path", null);

                    // A missing Path value makes ToString throw, which the catch below logs, and
                    // nothing is registered.
                    string strNotespath = objvalue.ToString();
                    // RegisterLNCOM combines DLL names onto this folder path.

                    if (!string.IsNullOrEmpty(strNotespath))
                    {
                        bool bregister = RegisterLNCOM(strNotespath);
                    }
                }
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "registerDll", _objException);
            }


        }

        /// <summary>
        ///  this method is used to register the LN notes domino dll file at engine machine
        /// </summary>
        /// <param name="strLotusNotesPath">path of the notes installation.</param>
        /// <returns></returns>
        private static bool RegisterLNCOM(string strLotusNotesPath)
        {
            // Registers two components in order, each after optionally overwriting the Notes
            // folder copy with the one beside this assembly. Returns true once both regsvr32 runs
            // finished, false when any step threw.
            bool bregister = false;
            try
            {
                // nlsxbe.dll is registered first and the writer component after it.
                string strDominoPath = Path.Combine(strLotusNotesPath, @"nlsxbe.dll");
                string strTemp = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (File.Exists(Path.Combine(strTemp, "nlsxbe.dll")))
                    File.Copy(Path.Combine(strTemp, "nlsxbe.dll"), strDominoPath, true);


                string args = @"/s """ + strDominoPath + @"""";

                Process proc = new Process();
                proc.StartInfo.FileName = "regsvr32.exe";
                proc.StartInfo.Arguments = args;                
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.CreateNoWindow = true;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.Start();
                proc.WaitForExit();
                proc.Close();          
              
                // The writer component is copied and registered in the same Notes folder as in
                // RegisterCOMdll, so both paths leave it in one place.
                string strPrinoVexDllPath = Path.Combine(strLotusNotesPath, @"PrinoVexLNWriter.dll");
                strTemp = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (File.Exists(Path.Combine(strTemp, "PrinoVexLNWriter.dll")))
                    File.Copy(Path.Combine(strTemp, "PrinoVexLNWriter.dll"), strPrinoVexDllPath, true);

                args = @"/s """ + strPrinoVexDllPath + @"""";

                Process proc1 = new Process();
                proc1.StartInfo.FileName = "regsvr32.exe";
                proc1.StartInfo.Arguments = args;                
                proc1.StartInfo.UseShellExecute = false;
                proc1.StartInfo.CreateNoWindow = true;
                proc1.StartInfo.RedirectStandardOutput = true;
                proc1.Start();
                proc1.WaitForExit();
                proc1.Close();
                bregister = true;              
            }
            catch (Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "RegisterLNCOM", _objException);
            }

            return bregister;
        }

        /// <summary>
        /// This method will find the version of domino from the user machine and load the matching assembly to create the notes session.
        /// </summary>
        internal static void loadDominoAssembly()
        {
            // Runs only while the shared session is null, so repeated calls after a session exists
            // do nothing.
            string currentVersion = "";

            try
            {
                if (m_LotusNotesSession == null)
                {
                    // A null or empty version leads to VersionNull, which is rethrown to the
                    // caller.
                    currentVersion = readRegistry();
                    Assembly asm = null;

                    if (!string.IsNullOrEmpty(currentVersion))
                    {
                        // Three versions have their own interop folder under Assembly; any other
                        // version string loads the copy under Assembly\Default.
                        switch (currentVersion)
                        {
                            case "Lotus.NotesSession.6.5":
                                asm = Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assembly\\6.5\\Interop.Domino.dll"));
                                break;
                            case "Lotus.NotesSession.6.53":
                                asm = Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assembly\\6.53\\Interop.Domino.dll"));
                                break;
                            case "Lotus.NotesSession.7.0":
                                asm = Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assembly\\7.0\\Interop.Domino.dll"));
                                break;
                            default:
                                asm = Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assembly\\Default\\Interop.Domino.dll"));
                                break;
                        }


                        Type[] _objTypes = asm.GetTypes();
                        Type _objDomino = null;
                        String serverName = null;

                        // If no type has that name, _objDomino stays null, CreateInstance throws,
                        // and the inner catch runs registerDll.
                        foreach (Type objType in _objTypes)
                        {
                            // The session class is looked up by name in the loaded interop
                            // assembly rather than referenced at compile time.
                            if (objType.Name == "NotesSessionClass")
                            {
                                _objDomino = objType;
                                break;
                            }
                        }

                        try
                        {
                            // The created object is cast to the interop interface used throughout
                            // this class; if the cast fails, the inner catch runs registerDll and
                            // the field stays null.
                            m_LotusNotesSession = (Domino.NotesSession)Activator.CreateInstance(_objDomino);
                            m_LotusNotesSession.Initialize(serverName);
                            // Opening the mail template here checks that the session works. Any
                            // failure triggers DLL registration and leaves the session unset or
                            // uninitialised.
                            String strTemplate = m_LotusNotesSession.GetEnvironmentString(CommonMessageLiterals.MailTemplate, true);
                            Domino.NotesDatabase objNotesDb = m_LotusNotesSession.GetDatabase("", strTemplate.Trim(), false);
                        }
                        catch (Exception)
                        {
                            // After registration the session is not created again in this call.
                            // The field may already hold an instance that failed to initialise,
                            // and a later call then skips creation because it is not null.
                            registerDll();
                        }
                    }
                    else
                    {
                        throw new NSFWriterException(NSFErrorCode.VersionNull);
                    }
                }
            }
            catch (NSFWriterException _objNsfException)
            {
                throw _objNsfException;
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "loadDominoAssembly", _objException);
            }
        }

        /// <summary>
        /// This method replace the special characters like % with _ and return the remining string
        /// </summary>
        /// <param name="p_TrimText">Input string which needs to be replaced.</param>
        /// <returns></returns>
        private string replaceCharacters(string p_TrimText)
        {
            string tempText = "";
            // Undoes URL-encoded separators in folder names. For example "Work%2FOld%5CA" becomes
            // "Work_Old_A". A null input returns "".
            try
            {
                // Replacements run in a fixed order, %5C, then %25, then %2F, and match only
                // upper-case hex. Example: "A%252F" becomes "A_2F", and "A%2f" is left as is.
                tempText = p_TrimText.Replace("%5C", "_");

                if (tempText.Contains("%25"))
                    tempText = tempText.Replace("%25", "_");

                if (tempText.Contains("%2F"))
                    tempText = tempText.Replace("%2F", "_");
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "replaceCharacters", _objException);
            }

            return tempText;

        }

        /// <summary>
        /// This method will set the week days for the recurring entries.
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="CalDoc"></param>
        /// <param name="count"></param>
        private void CalculateWday(int[] arr, ref Domino.NotesDocument CalDoc, int count)
        {
            // count must equal the number of 1 entries in arr, because wkday is sized by it: a
            // larger count leaves null slots, while a smaller one throws, which is logged, and
            // nothing is appended.
            string[] wkday = new string[count];
            int j = 0;

            try
            {
                for (int i = 0; i < arr.Length; i++)
                {
                    // Each set index i contributes the text of i, in ascending order. Example: arr
                    // {1,0,1,0,0,0,0} with count 2 gives {"0","2"}. Entries past index 6 match no
                    // case and are ignored.
                    switch (i)
                    {
                        case 0:
                            if (arr[i] == 1)
                            {
                                wkday[j] = "0";
                                j += 1;
                            }
                            break;
                        case 1:
                            if (arr[i] == 1)
                            {
                                wkday[j] = "1";
                                j += 1;
                            }
                            break;
                        case 2:
                            if (arr[i] == 1)
                            {
                                wkday[j] = "2";
                                j += 1;
                            }
                            break;
                        case 3:
                            if (arr[i] == 1)
                            {
                                wkday[j] = "3";
                                j += 1;
                            }
                            break;
                        case 4:
                            if (arr[i] == 1)
                            {
                                wkday[j] = "4";
                                j += 1;
                            }
                            break;
                        case 5:
                            if (arr[i] == 1)
                            {
                                wkday[j] = "5";
                                j += 1;
                            }
                            break;
                        case 6:
                            if (arr[i] == 1)
                            {
                                wkday[j] = "6";
                                j += 1;
                            }
                            break;
                    }
                }

                // The strings are appended as one multi-valued RepeatAdjust item.
                CalDoc.AppendItemValue(CommonCalLiterals.RepeatAdjust, wkday);
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "CalculateWday", _objException);
            }
        }

        /// <summary>
        /// This method will set the recurring entries for calendar
        /// </summary>
        /// <param name="CalDoc"></param>
        /// <param name="p_objCal"></param>
        private void setReccurringEntries(ref Domino.NotesDocument CalDoc, AppointmentItem p_objCal)
        {
            try
            {
                // A null recurrence writes nothing, so the appointment is saved as a single entry.
                Recurrence objRecurrence = p_objCal.RecurrenceObject;

                if (objRecurrence != null)
                {
                    // Only items with a recurrence object are marked as repeating.
                    CalDoc.AppendItemValue(CommonCalLiterals.Repeats, "1");
                    CalDoc.AppendItemValue(CommonCalLiterals.OrgRepeats, "1");
                    switch (objRecurrence.RecurrencePattern)
                    {
                        case RecType.RecDaily:
                            // Daily items write the interval as a string, while the weekly,
                            // monthly and yearly branches append Interval as its own value.
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatFor, objRecurrence.DailyRecurrence.Occurrence);
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatUnit, @"D");
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatInterval, objRecurrence.DailyRecurrence.Interval.ToString());
                            // An empty RepeatforUnit defaults to the unit letter of the pattern: D
                            // here, W for weekly and M for monthly.
                            if (string.IsNullOrEmpty(objRecurrence.DailyRecurrence.RepeatforUnit))
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatForUnit, @"D");
                            }
                            else
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatForUnit, objRecurrence.DailyRecurrence.RepeatforUnit);
                            }
                            // NoEndDate selects RepeatHow_U; otherwise RepeatHow_F is written, the
                            // same choice as in each other pattern branch.
                            if (objRecurrence.DailyRecurrence.NoEndDate)
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatHow, CommonCalLiterals.RepeatHow_U);
                            }
                            else
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatHow, CommonCalLiterals.RepeatHow_F);
                            }
                            break;
                        case RecType.RecWeekly:
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatUnit, @"W");
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatFor, objRecurrence.WeeklyRecurrence.Occurrence);
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatInterval, objRecurrence.WeeklyRecurrence.Interval);
                            // Weekly items append the WeekDays value directly; CalculateWday and
                            // determineRecurrence are not called here.
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatAdjust, objRecurrence.WeeklyRecurrence.WeekDays);
                            if (string.IsNullOrEmpty(objRecurrence.WeeklyRecurrence.RepeatforUnit))
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatForUnit, @"W");
                            }
                            else
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatForUnit, objRecurrence.WeeklyRecurrence.RepeatforUnit);
                            }
                            if (objRecurrence.WeeklyRecurrence.NoEndDate)
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatHow, CommonCalLiterals.RepeatHow_U);
                            }
                            else
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatHow, CommonCalLiterals.RepeatHow_F);
                            }
                            break;
                        case RecType.RecMonthly:
                            // A day-of-month pattern writes MD with DayOfMonth; every other
                            // monthly sub-type writes MP with Week_Day.
                            if (objRecurrence.MonthlyRecurrence.RecSubType == RecSubType.RepeatDayOfMonthPattern)
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatUnit, "MD");
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatAdjust, objRecurrence.MonthlyRecurrence.DayOfMonth);
                            }
                            else
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatUnit, "MP");
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatAdjust, objRecurrence.MonthlyRecurrence.Week_Day);
                            }

                            if (string.IsNullOrEmpty(objRecurrence.MonthlyRecurrence.RepeatforUnit))
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatForUnit, "M");
                            }
                            else
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatForUnit, objRecurrence.MonthlyRecurrence.RepeatforUnit);
                            }

                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatFor, objRecurrence.MonthlyRecurrence.Occurrence);

                            // For monthly items RepeatForUnit is appended a second time, so the
                            // item holds two values.
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatForUnit, objRecurrence.MonthlyRecurrence.RepeatforUnit);
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatInterval, objRecurrence.MonthlyRecurrence.Interval);

                            if (objRecurrence.MonthlyRecurrence.NoEndDate)
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatHow, CommonCalLiterals.RepeatHow_U);
                            }
                            else
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatHow, CommonCalLiterals.RepeatHow_F);
                            }
                            break;
                        case RecType.RecYearly:
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatFor, objRecurrence.YearlyRecurrence.Occurrence);
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatForUnit, objRecurrence.YearlyRecurrence.RepeatforUnit);
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatUnit, @"YD");
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatInterval, objRecurrence.YearlyRecurrence.Interval);
                            if (objRecurrence.YearlyRecurrence.NoEndDate)
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatHow, CommonCalLiterals.RepeatHow_U);
                            }
                            else
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatHow, CommonCalLiterals.RepeatHow_F);
                            }

                            if (string.IsNullOrEmpty(objRecurrence.YearlyRecurrence.RepeatforUnit))
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatForUnit, "Y");
                            }
                            else
                            {
                                CalDoc.AppendItemValue(CommonCalLiterals.RepeatForUnit, objRecurrence.YearlyRecurrence.RepeatforUnit);
                            }
                            break;
                    }
                    // Maps weekend handling to the one-letter RepeatWeekends codes.
                    switch (objRecurrence.MoveRecurrence)
                    {
                        case MoveRecurrence.NoMove:
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatWeekends, "D");
                            break;
                        case MoveRecurrence.MoveToWeekDay:
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatWeekends, "F");
                            break;
                        case MoveRecurrence.MoveToFollowingWeekday:
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatWeekends, "M");
                            break;
                        case MoveRecurrence.MoveToMondayOtherDays:
                            CalDoc.AppendItemValue(CommonCalLiterals.RepeatWeekends, "N");
                            break;
                    }
                    // These dates are written for every recurring item, including one whose
                    // pattern matched no case above; RecurrenceEndDate fills both RepeatEndDates
                    // and RepeatUntil.
                    CalDoc.AppendItemValue(CommonCalLiterals.RepeatStartDate, objRecurrence.RecurrenceStartDate);
                    CalDoc.AppendItemValue(CommonCalLiterals.RepeatEndDates, objRecurrence.RecurrenceEndDate);
                    CalDoc.AppendItemValue(CommonCalLiterals.RepeatUntil, objRecurrence.RecurrenceEndDate);

                }

            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "setReccurringEntries", _objException);
            }
        }

        /// <summary>
        /// This method will set the month of day for the recurring entries.
        /// </summary>
        /// <param name="arr"></param>
        /// <returns></returns>
        private string CalculateMday(int[] arr)
        {
            // Returns the index of the last set entry as text, so a later 1 overwrites an earlier
            // one. Example: {0,1,0,1,0,0,0} gives "3"; no set entry gives "", and a null array
            // ends in the catch, which returns null.
            string month = "";
            try
            {
                for (int i = 0; i < arr.Length; i++)
                {
                    switch (i)
                    {
                        case 0:
                            if (arr[i] == 1)
                                month = "0";
                            break;
                        case 1:
                            if (arr[i] == 1)
                                month = "1";
                            break;
                        case 2:
                            if (arr[i] == 1)
                                month = "2";
                            break;
                        case 3:
                            if (arr[i] == 1)
                                month = "3";
                            break;
                        case 4:
                            if (arr[i] == 1)
                                month = "4";
                            break;
                        case 5:
                            if (arr[i] == 1)
                                month = "5";
                            break;
                        case 6:
                            if (arr[i] == 1)
                                month = "6";
                            break;

                    }
                }
                return month;
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", " CalculateMday", _objException);
                return null;
            }

        }

        /// <summary>
        /// This method will return the Week days along its position in array
        /// </summary>
        /// <param name="num"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private int[] getWeekDay(int num, out int count)
        {
            // Turns the low seven bits of num into flags and a count. Example: num 5 (1 + 4) gives
            // {1,0,1,0,0,0,0} with count 2; bits from 128 upward are ignored.
            count = 0;

            int[] arr = new int[7];
            int[] wkday = new int[7] { 1, 2, 4, 8, 16, 32, 64 };

            try
            {
                if ((1 & num) == 1)
                {
                    arr[0] = 1;//0
                    count += 1;
                }

                if ((2 & num) == 2)
                {
                    arr[1] = 1;//1
                    count += 1;
                }
                if ((4 & num) == 4)
                {
                    arr[2] = 1;//2
                    count += 1;
                }
                if ((8 & num) == 8)
                {
                    arr[3] = 1;//3
                    count += 1;
                }
                if ((16 & num) == 16)
                {
                    arr[4] = 1;//4
                    count += 1;
                }
                if ((32 & num) == 32)
                {
                    arr[5] = 1;//5
                    count += 1;
                }
                if ((64 & num) == 64)
                {
                    arr[6] = 1;//6
                    count += 1;
                }
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "getWeekDay", _objException);
            }
            return arr;
        }

        /// <summary>
        /// This method will check the recurrence type.
        /// </summary>
        /// <param name="num"></param>
        /// <param name="CalDoc"></param>
        /// <returns></returns>
        private void determineRecurrence(int num, ref Domino.NotesDocument CalDoc)
        {
            try
            {
                // The count from getWeekDay sizes the array in CalculateWday, so both must come
                // from the same mask.
                int count = 0;

                // Example: num 10 sets bits 2 and 8, giving flags at indexes 1 and 3, a count of 2
                // and a RepeatAdjust of {"1","3"}.
                int[] arr = getWeekDay(num, out count);
                CalculateWday(arr, ref CalDoc, count);
            }
            catch (System.Exception _objException)
            {
                m_objLogFile.LogError("LN8_5Writer", "determineRecurrence", _objException);
            }
        }
        #endregion

    }
}

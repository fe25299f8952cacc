/*
 * Writes mailbox folders and items into an Exchange mailbox through EWS, handing the server calls
 * to Office365Engine and reporting each item through success, failure and completion events.
 * AddFolder has to create a folder path first, because it fills the path-to-FolderId cache that
 * GetFolderID reads, and AddItem cannot write into a path that is not cached. AddItem writes
 * inline when the configured thread count is 1. Otherwise it queues the item on the thread pool
 * through two alternating ThreadParams slots, throttled by a counter and an AutoResetEvent that
 * ThreadPoolCallBack releases. Resume asks the engine to deserialise from a per-instance .dat
 * path, with ExportSerializdsItem subscribed to receive each item and pass it back to AddItem.
 */
using TORTEZA.Writer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using TORTEZA.SysMessagingItems;
using Microsoft.Exchange.WebServices.Data;
using Folder = TORTEZA.SysMessagingItems.Folder;

namespace Office365EWSWriter
{
    public class Office365EWSWriter : TORTEZA.Writer.IMailboxWriter.ImailBoxWriter2
    {
        #region "Variables"
        /// <summary>
        /// One logger shared by every instance, created by the static constructor before any
        /// instance exists.
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile;
        public event TORTEZA.Writer.IMailboxWriter.UserAuthentication eve_UserAuthentication;
        public event TORTEZA.Writer.IMailboxWriter.ExportCompleted OnExportCompleted;
        /// <summary>
        /// Both the service and the engine are public, so callers can reach them directly;
        /// AddFolder and AddItem take their service from m_objArrParams rather than from this
        /// field.
        /// </summary>
        public ExchangeService m_objExhangeService;
        public Office365Engine m_objOffice365Engine;
        internal Guid m_writerGUID;
        /// <summary>
        /// Cache from normalized folder path (see AddFolder) to the FolderId the engine created;
        /// GetFolderID only reads it and Release empties it.
        /// </summary>
        private Dictionary<string, FolderId> m_objFolderColl;
        /// <summary>
        /// Wakes one AddItem caller that is blocked at the thread limit; ThreadPoolCallBack sets it
        /// after each pooled item finishes.
        /// </summary>
        private AutoResetEvent m_objResetEvent;
        /// <summary>
        /// Number of items queued to the pool and not yet finished, changed only through
        /// Interlocked.
        /// </summary>
        private int m_intThreadCount;
        /// <summary>
        /// Toggles 0/1 under lock(this) to choose which of the two ThreadParams slots the next
        /// pooled item uses.
        /// </summary>
        private int m_intFlag;
        /// <summary>
        /// Two slots whose f_objExchangeService the caller must fill before AddFolder or AddItem
        /// run; slot 0 also serves the single-thread path and folder creation.
        /// </summary>
        public ThreadParams[] m_objArrParams;
        private string SerializeobjPath ;
        private Queue m_objQueue;
        private bool m_IsPaused;
        private bool m_isItemSerialised;
        /// <summary>
        /// Count of deserialised items taken from the engine in DeSerialize and compared against
        /// m_noOfExpoertedSerItem to detect the end of a resume.
        /// </summary>
        private int m_noOfSerItem;
        private int m_noOfExpoertedSerItem;
        private List<string[]> m_SkippedMailList;
        /// <summary>
        /// Ends up at most 5 after construction, and falls back to 1 when the setting is missing or
        /// does not parse; the value 1 selects the inline path in AddItem.
        /// </summary>
        private int m_MaxThreadCount;
        private string m_strTempPath;
        public event TORTEZA.Writer.ExportDriveFull OnExportDriveFull;
        public event TORTEZA.Writer.ExportFailure OnExportFailure;
        public event TORTEZA.Writer.ExportSuccess OnExportSuccess;
        public event TORTEZA.Writer.ExportFileNameChanged onExportFileNameChanged;
        public event TORTEZA.Writer.IMailboxWriter.OnChunkAppend eveChunkAppend;
        public event TORTEZA.Writer.IMailboxWriter.GetLastErrorCode eveGetLastErrorCode;
        #endregion

        #region "Constructor"
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Office365EWSWriter()
        {
            // Constructed with an empty string.
            m_objLogFile = new Logger.ExceptionLogger("");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Office365EWSWriter(string p_strTempPath)
        {
            this.m_objExhangeService = null;
            this.m_objOffice365Engine = null;
            this.m_objFolderColl = new Dictionary<string, FolderId>();
            this.m_objResetEvent = null;
            this.m_intThreadCount = 0;
            this.m_intFlag = 0;
            this.m_objArrParams = new ThreadParams[2];
            SerializeobjPath = null;
            m_objQueue = new Queue();
            m_IsPaused = false;
            m_isItemSerialised = false;
            m_noOfSerItem = 0;
            m_noOfExpoertedSerItem = 0;
            this.m_SkippedMailList = new List<string[]>();
            this.m_MaxThreadCount = 1;
            this.m_strTempPath = "";

            try
            {
                // A failure to create the folder is swallowed; the .dat path below is still built,
                // so any problem shows up later when the engine uses it.
                if (!Directory.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SerializedObjects\\"))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SerializedObjects\\");
                }
            }
            catch (Exception ex) { }

            // Each writer gets its own file name from a fresh GUID, so several writers can share
            // the folder next to the assembly; this GUID is separate from m_writerGUID.
            SerializeobjPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SerializedObjects\\" + Guid.NewGuid().ToString() + ".dat";
            this.m_writerGUID = Guid.NewGuid();
            this.m_strTempPath = p_strTempPath;
            this.m_objOffice365Engine = new Office365Engine();
            this.m_objOffice365Engine.m_strTempPath = m_strTempPath;
            this.m_objResetEvent = new AutoResetEvent(false);
            this.m_objResetEvent.Reset();
            try
            {
                // Example: a setting of "8" becomes 5 and "3" stays 3. A missing key makes
                // ToString throw, and text such as "abc" makes Convert throw; both land in the
                // catch below and give 1.
                this.m_MaxThreadCount = Convert.ToInt32(ConfigurationManager.AppSettings["MaxThreadCount"].ToString());
                if (this.m_MaxThreadCount > 5) this.m_MaxThreadCount = 5;
            }
            catch (Exception ex)
            {
                this.m_MaxThreadCount = 1;
            }
        }
        #endregion

        /// <summary>
        /// used to stop export process
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean StopMailboxWriter()
        {
            Boolean l_blnPause = false;
            try
            {

                // Returns whatever the engine reports. ExportSerializdsItem checks the engine's
                // isExportStopped before each replayed item, so stopping also halts a resume.
                l_blnPause = this.m_objOffice365Engine.StopExportProcess();
            }
            catch (Exception ex) 
            {
            }
            // False when the engine call throws.
            return l_blnPause;
        }

        /// <summary>
        /// Get the list of skipped items
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Object GetSkippedMailList()
        {
            // Returns the list instance itself, typed as object, so callers cast it to
            // List<string[]> and see later changes.
            return this.m_SkippedMailList;
        }

        /// <summary>
        /// resumes the export process if paused
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean Resume()
        {
            string l_methodName = "Serialize";

            try
            {
                // Uses the .dat path built in the constructor; the result of DeSerialize is
                // dropped, so true means only that the call returned without throwing.
                DeSerialize(SerializeobjPath);
                return true;
            }
            catch (Exception ex)
            {
                Office365EWSWriter.m_objLogFile.LogError("Office365EWSWriter", l_methodName, ex);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean Serialize(String SerializeobjPath)
        {
            string l_methodName = "Serialize";
            Boolean l_blnPause = false;
            try
            {
            }
            catch (Exception ex)
            {
                Office365EWSWriter.m_objLogFile.LogError("Office365EWSWriter", l_methodName, ex);
            }
            return l_blnPause;
        }

        /// <summary>
        /// exports the serialized items, or reports completion if there are none
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean DeSerialize(String SerializeobjPath)
        {
            string l_methodName = "DeSerialize";
            Boolean l_blnPause = false;
            try
            {
                // When nothing is marked as serialised there is nothing to replay, so completion
                // is raised at once.
                if (m_isItemSerialised)
                {
                    // Subscribed before DeSerializeObjects runs so that items the engine raises
                    // through this event reach ExportSerializdsItem.
                    this.m_objOffice365Engine.eve_ExportDeserialisedObj += new Office365Engine.ExportDeserialisedObj(ExportSerializdsItem);
                    // Copied before deserialising starts so ThreadPoolCallBack has the target
                    // count when the first pooled item finishes.
                    this.m_noOfSerItem = this.m_objOffice365Engine.m_noOfSerItem;
                    l_blnPause = this.m_objOffice365Engine.DeSerializeObjects(SerializeobjPath);
                }
                else
                {
                    RaiseExportCompleted();
                }
            }
            catch (Exception ex)
            {
                Office365EWSWriter.m_objLogFile.LogError("Office365EWSWriter", l_methodName, ex);
            }
            return l_blnPause;
        }

        /// <summary>
        /// handler to deserialise object to export
        /// </summary>
        /// <param name="p_objSerializeParams"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExportSerializdsItem(SerializeParams p_objSerializeParams)
        {
            FileStream l_objEmlStream = null;
            GenericMessageItem l_objGenericMsgItem;
            Folder l_objSysFolder;

            try
            {
                // Each replayed item is skipped once the engine reports the export as stopped.
                if (!this.m_objOffice365Engine.isExportStopped)
                {
                    l_objGenericMsgItem = p_objSerializeParams.GenericMessageItem;
                    l_objSysFolder = p_objSerializeParams.SysFolderObj;

                    try
                    {
                        // Compares the exact runtime type name, so a subclass of Mail or
                        // AppointmentItem matches no case and gets no file written.
                        switch (l_objGenericMsgItem.GetType().ToString().ToUpperInvariant())
                        {
                            case "TORTEZA.SYSMESSAGINGITEMS.MAIL":
                                // FileMode.Create overwrites any existing file at the item's EML
                                // path with the serialised bytes.
                                l_objEmlStream = new FileStream(((Mail)l_objGenericMsgItem).m_strEMLFilePath, FileMode.Create, FileAccess.Write);
                                break;

                            case "TORTEZA.SYSMESSAGINGITEMS.APPOINTMENTITEM":
                                l_objEmlStream = new FileStream(((AppointmentItem)l_objGenericMsgItem).ICSPath, FileMode.Create, FileAccess.Write);
                                break;

                            case "TORTEZA.SYSMESSAGINGITEMS.CONTACTITEM":
                                break;

                            case "TORTEZA.SYSMESSAGINGITEMS.TASKITEM":
                                break;

                            case "TORTEZA.SYSMESSAGINGITEMS.JOURNALITEM":
                                break;

                            case "TORTEZA.SYSMESSAGINGITEMS.DISTLISTITEM":
                                break;

                            case "TORTEZA.SYSMESSAGINGITEMS.NOTEITEM":
                                break;
                        }

                        // Only mail and appointment items get a file; the other listed types go
                        // straight on to AddItem with no file written.
                        if (l_objEmlStream != null)
                        {
                            l_objEmlStream.Write(p_objSerializeParams.TempEmlBytes, 0, p_objSerializeParams.TempEmlBytes.Length);
                            l_objEmlStream.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed file write is logged but does not stop the item from being
                        // passed to AddItem.
                        m_objLogFile.LogError("Office365EWSWriter", "-> ExportSerializdsItem: ", ex);
                    }
                    CreateParams l_objParams = new CreateParams();
                    l_objParams.objGenericMsgItem = l_objGenericMsgItem;
                    // Goes through the normal AddItem path, so replayed items share the thread
                    // limit and the success and failure events with live items.
                    this.AddItem(l_objSysFolder, l_objParams);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365EWSWriter", "-> ExportSerializdsItem: ", ex);
            }
        }

        /// <summary>
        /// Creates folder if folder doesn't exists
        /// </summary>
        /// <param name="p_objFolder"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddFolder(Folder p_objFolder)
        {
            String l_strMethodName = "AddFolder";
            Boolean l_blnFlag = false;
            Microsoft.Exchange.WebServices.Data.Folder l_objFolder = null;
            char[] l_seperator = { '\\' };
            String[] l_arrFolders = null;
            int l_intTryCount;

            try
            {
                // A null or empty path returns false without any server call.
                if (String.IsNullOrEmpty(p_objFolder.m_folderPath)) return l_blnFlag;

                l_intTryCount = 1;
                // Up to three attempts; every pass re-walks the whole path, and segments created
                // on an earlier pass come from the cache.
                while (l_intTryCount <= 3)
                {
                    try
                    {
                        // Stops the retries as soon as an earlier attempt succeeded.
                        if (l_blnFlag)
                        {
                            break;
                        }
                        l_arrFolders = p_objFolder.m_folderPath.Split(l_seperator, StringSplitOptions.RemoveEmptyEntries);
                        String l_strPathCollection = "\\";
                        FolderId l_objFolderId = null;
                        String l_strFolderType = null;
                        foreach (String l_strCurrFolder in l_arrFolders)
                        {
                            // The segment equal to the mailbox name is created with type "Note";
                            // every other segment takes the folder's m_FolderType as text.
                            if (String.Equals(l_strCurrFolder, p_objFolder.m_strMailboxName)) l_strFolderType = "Note"; else l_strFolderType = p_objFolder.m_FolderType + "";
                            // Keys are built as "\" plus "\" plus each segment, so the path
                            // "Inbox\Sub" yields the keys "\\Inbox" and "\\Inbox\Sub". GetFolderID
                            // turns the paths it is given into this same form.
                            l_strPathCollection = l_strPathCollection + "\\" + l_strCurrFolder;
                            if (this.m_objFolderColl.ContainsKey(l_strPathCollection))
                            {
                                l_objFolderId = this.m_objFolderColl[l_strPathCollection];
                            }
                            else
                            {
                                // A null parent means no earlier segment was cached or created in
                                // this pass, so the engine creates the folder without a parent id.
                                if (l_objFolderId == null)
                                {
                                    l_objFolder = this.m_objOffice365Engine.AddFolder(l_strCurrFolder, l_strFolderType, this.m_objArrParams[0].f_objExchangeService);
                                }
                                else
                                {
                                    l_objFolder = this.m_objOffice365Engine.AddFolder(l_objFolderId, l_strCurrFolder, l_strFolderType, this.m_objArrParams[0].f_objExchangeService);
                                }
                                l_objFolderId = l_objFolder.Id;
                                // Cached under the key built so far, so later segments and
                                // GetFolderID find it.
                                this.m_objFolderColl.Add(l_strPathCollection, l_objFolder.Id);
                            }
                        }
                        // l_objFolder is set only when the engine created a folder, so a path
                        // whose segments were all cached leaves the flag false through all three
                        // passes.
                        if (l_objFolder != null) l_blnFlag = true;
                    }
                    catch (ServerBusyException exServerBusy)
                    {
                        l_blnFlag = false;
                        m_objLogFile.LogError("Office365EWSWriter", l_strMethodName, exServerBusy);
                        // Waits 180000 ms, three minutes, before the next attempt.
                        Thread.Sleep(180000);
                    }
                    catch (Exception ex)
                    {
                        l_blnFlag = false;
                        // When the DNS check fails, nothing is logged and the next attempt starts
                        // without waiting.
                        if (InternetConnection())
                        {
                            m_objLogFile.LogError("Office365EWSWriter", l_strMethodName, ": " + ex.Message + " : " + l_intTryCount);
                            // These connection and database messages get a 60000 ms, one minute,
                            // wait before the retry; other errors retry immediately.
                            if (ex.Message.Contains("The underlying connection was closed") || ex.Message.Contains("Unable to read data from the transport connection") || ex.Message.Contains("The mailbox database is temporarily unavailable"))
                            {
                                Thread.Sleep(60000);
                            }
                        }
                    }
                    l_intTryCount = l_intTryCount + 1;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365EWSWriter", l_strMethodName, ex);
            }
            return l_blnFlag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Adds item to the folder
        /// </summary>
        /// <param name="p_objFolder"></param>
        /// <param name="p_objParams"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            String l_strMethodName = "AddItem";
            Boolean l_blnFlag = true;
            ItemInfo l_objItemInfo;
            FolderId l_objFolderId;
            CreateParams l_objThreadParams;

            try
            {
                // With a null folder or params nothing is written and true is returned.
                if(p_objFolder != null && p_objParams != null) 
                {
                    // Inline path: writes on the calling thread and raises success or failure
                    // before returning, with slot 0's service.
                    if (this.m_MaxThreadCount == 1)
                    {
                        l_objItemInfo = new ItemInfo();
                        l_objItemInfo.ReaderID = this.m_writerGUID.ToString();
                        // Starts false so that an uncached folder reports failure.
                        l_blnFlag = false;

                        l_objFolderId = GetFolderID(p_objFolder.m_folderPath);
                        if (l_objFolderId != null)
                        {
                            // The first folder id used is stored on the engine and not replaced by
                            // later items.
                            if (m_objOffice365Engine.m_CurrentFolderID == null) m_objOffice365Engine.m_CurrentFolderID = l_objFolderId;
                            l_blnFlag = this.m_objOffice365Engine.addItem(l_objFolderId, p_objParams.objGenericMsgItem, ref l_objItemInfo, this.m_objArrParams[0].f_objExchangeService);
                        }
                        if (l_objFolderId == null)
                        {
                            m_objLogFile.LogError("Office365EWSWriter", "p_objFolder.m_folderPath is getting null at writer side " + p_objFolder.m_folderPath, "");
                        }
                        if (l_blnFlag)
                        {
                            RaiseOnExportSuccess(l_objItemInfo);
                        }
                        else
                        {
                            RaiseOnExportFailure(l_objItemInfo);
                        }
                    }
                    else
                    {
                        l_objThreadParams = p_objParams;

                        // Increment returns the new count. When it reaches the limit, the caller
                        // blocks until a finished pooled item sets the event; with a limit of 3,
                        // the third concurrent call waits.
                        if (Interlocked.Increment(ref this.m_intThreadCount) >= this.m_MaxThreadCount)
                        {
                            if (this.m_intThreadCount >= this.m_MaxThreadCount)
                            {
                                this.m_objResetEvent.WaitOne();
                            }
                        }
                        // Locking this serialises the slot choice and the toggle, so two callers
                        // cannot both read the same m_intFlag value.
                        lock (this)
                        {
                            if (m_intFlag == 0)
                            {
                                this.m_objArrParams[0].f_Folder = p_objFolder;
                                this.m_objArrParams[0].f_objCreateParams = l_objThreadParams;
                                // The slot object itself is queued, and its f_Folder and
                                // f_objCreateParams are overwritten by the next call that picks
                                // the same slot.
                                ThreadPool.QueueUserWorkItem(new WaitCallback(this.ThreadPoolCallBack), this.m_objArrParams[0]);
                                m_intFlag = 1;
                            }
                            else
                            {
                                this.m_objArrParams[1].f_Folder = p_objFolder;
                                this.m_objArrParams[1].f_objCreateParams = l_objThreadParams;
                                ThreadPool.QueueUserWorkItem(new WaitCallback(this.ThreadPoolCallBack), this.m_objArrParams[1]);
                                m_intFlag = 0;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365EWSWriter", l_strMethodName, ex);
            }
            // The pooled path returns true right after queuing, so the real outcome arrives only
            // through the events.
            return l_blnFlag;
        }

        /// <summary>
        /// ThreadPool callback function
        /// </summary>
        /// <param name="p_objThreadParams"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ThreadPoolCallBack(object p_objThreadParams)
        {
            String l_strMethodName = "ThreadPoolCallBack";
            ThreadParams l_objTheadParams = (ThreadParams)p_objThreadParams;
            Boolean l_blnFlag = false;

            try
            {
                // Returning here still runs the finally block, so the thread counter and the event
                // are released. No failure event is raised, and the item does not count toward
                // completion.
                FolderId l_objFolderId = GetFolderID(l_objTheadParams.f_Folder.m_folderPath);
                if (l_objFolderId == null)
                {
                    return;
                }
                if (m_objOffice365Engine.m_CurrentFolderID == null) m_objOffice365Engine.m_CurrentFolderID = l_objFolderId;
                ItemInfo l_objItemInfo = new ItemInfo();
                l_objItemInfo.ReaderID = this.m_writerGUID.ToString();
                GenericMessageItem l_objGenericMsgItem = l_objTheadParams.f_objCreateParams.objGenericMsgItem;
                int l_intExportedCount = -1;

                if (l_objFolderId != null)
                {
                    // Uses the service stored in this slot, not always slot 0's.
                    l_blnFlag = this.m_objOffice365Engine.addItem(l_objFolderId, l_objGenericMsgItem, ref l_objItemInfo, l_objTheadParams.f_objExchangeService);
                    if (this.m_objOffice365Engine.m_isItemDeSerialised)
                    {
                        // Interlocked.Increment returns the new total, so exactly one callback
                        // sees the value equal to m_noOfSerItem. With 3 serialised items, the
                        // third to finish gets 3.
                        l_intExportedCount = Interlocked.Increment(ref this.m_noOfExpoertedSerItem);
                    }
                }

                if (l_blnFlag)
                {
                    RaiseOnExportSuccess(l_objItemInfo);
                    // Only the pooled path counts deserialised items; the inline path in AddItem
                    // never raises completion.
                    if (this.m_objOffice365Engine.m_isItemDeSerialised && l_intExportedCount == this.m_noOfSerItem)
                    {
                        RaiseExportCompleted();
                    }
                }
                else
                {
                    // Completion is raised once the exported count of deserialised items equals
                    // the count captured in DeSerialize, whether the last item succeeds or fails.
                    if (this.m_objOffice365Engine.m_isItemDeSerialised && l_intExportedCount == this.m_noOfSerItem)
                    {
                        RaiseExportCompleted();
                    }
                    RaiseOnExportFailure(l_objItemInfo);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365EWSWriter", l_strMethodName, ex);
            }
            finally
            {
                // Decrementing and then setting the event lets one blocked AddItem caller through
                // for each finished item.
                Interlocked.Decrement(ref this.m_intThreadCount);
                this.m_objResetEvent.Set();
                l_objTheadParams.IsProcessing = false;
                // Forces a full garbage collection after every pooled item.
                GC.Collect();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean InternetConnection()
        {
            try
            {
                // Resolves a fixed public host by DNS. Any lookup failure, including no network,
                // returns false; AddFolder uses the result to decide whether to log and wait.
                System.Net.IPHostEntry objIP = System.Net.Dns.GetHostEntry("www.google.com");
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal FolderId GetFolderID(String p_folderPath)
        {
            String l_strMethodName = "GetFolderID";
            FolderId l_objReturn = null;

            try
            {
                // The path is put in the key form of AddFolder, so "\box\Inbox\" finds "\\box\Inbox".
                // No folder is ever created here; an unknown path returns null.
                p_folderPath = "\\\\" + String.Join("\\", p_folderPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries));
                // A null path makes Split throw; the catch logs it and null is returned.
                if (this.m_objFolderColl.ContainsKey(p_folderPath)) l_objReturn = this.m_objFolderColl[p_folderPath];
            }
            catch (Exception exBind) { m_objLogFile.LogError("Office365EWSWriter", l_strMethodName, exBind); }
            return l_objReturn;
        }

        #region "ImailBoxWriter2 Members"
        public System.Boolean DiskFullContinue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Both accessors throw NotSupportedException, so callers must not use this
                // property on this writer.
                throw new System.NotSupportedException();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                throw new System.NotSupportedException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Guid GetWriterID()
        {
            // The same GUID is stamped as ReaderID on every ItemInfo this writer reports.
            return this.m_writerGUID;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseOnExportDriveFull()
        {
            throw new System.NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            // Raising with no subscriber is silently skipped; the same holds for the completion
            // and success raisers below.
            if (this.OnExportFailure != null) this.OnExportFailure(p_Info);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseExportCompleted()
        {
            if (this.OnExportCompleted != null) this.OnExportCompleted();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (this.OnExportSuccess != null) this.OnExportSuccess(p_Info);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            throw new System.NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Release()
        {
            // Emptying the cache makes later GetFolderID calls return null until AddFolder runs
            // again, so items added in between are not written.
            if (this.m_objFolderColl != null) this.m_objFolderColl.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AppendChunk(Folder objFolder, DocumentChunk objDocumentChunk)
        {
            throw new System.NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean Deseriallize(String p_DeserializePath)
        {
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Data.DataTable GetMigratedIDCollection(String p_dataFilePath)
        {
            throw new NotSupportedException();
        }
        #endregion

    }

}

/*
 * Turns the items of one recovered folder into typed found-events. FolderItemsFound walks item
 * indexes from 0 up to TotalRecoverableEmails and wraps each in a FolderExportJob for
 * ProcessFolderItem. While scanning, jobs run on the thread pool, each with a wait handle;
 * otherwise they run inline. ProcessFolderItem fetches the item, updates progress and routes it by
 * type to processMail, processTask, processCalendar or a raise...FoundEvent method, which stamps
 * IDs and paths, handles attachments, applies the optional filter and fires the subscriber
 * delegate. Each handler that returns true bumps the shared errorCount, which FolderItemsFound
 * reports as mailCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Data;
using System.Windows.Forms;
using TORTEZA.MessagingHelper;
using FileSystemItems;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;
using System.Globalization;
using System.Security;
using System.Security.Cryptography;
using NPS.Libewfcs;
using TORTEZA.DDStreamReader;
using log4net;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using System.Reflection;
using System.Runtime.CompilerServices;
using TORTEZA.SysReader2Helper;
using TORTEZA.MailExaminerCommon;
using PrinoVex.Recovery.Email;
using MailFolders;
using PstIndex;

namespace PrinoVex.Recovery.Email
{
    public abstract partial class PSTReaderManager : IReader2, IReader
    {
        #region Abstract Functions

        /// <summary>
        /// Copies the folder-type code of the recovered folder onto the reader folder, setting both
        /// m_FolderType and the FolderID copy so the two always agree. The code is lower-cased
        /// first, so "0000000B" and "0000000b" both map to Journal. Any unlisted code falls to
        /// Mail.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetFolderType(Folder folderLocal, TORTEZA.SysMessagingItems.Folder readerFolder)
        {
            // With no code, the reader folder is left exactly as it was, including a null
            // FolderID.
            if (folderLocal.DefaultFolderType == null) return;

            // The FolderID is created on demand because the switch below writes into it.
            if (readerFolder.m_objFolderID == null)
                readerFolder.m_objFolderID = new FolderID();
            switch (folderLocal.DefaultFolderType.ToLower())
            {
                case "00000003":
                    {
                        readerFolder.m_FolderType = FolderType.Contact;
                        readerFolder.m_objFolderID.m_FolderType = (short)FolderType.Contact;
                        break;
                    }
                case "0000000b":
                    {
                        readerFolder.m_FolderType = FolderType.Journal;
                        readerFolder.m_objFolderID.m_FolderType = (short)FolderType.Journal;
                        break;
                    }
                case "00000009":
                    {
                        readerFolder.m_FolderType = FolderType.Mail;
                        readerFolder.m_objFolderID.m_FolderType = (short)FolderType.Mail;
                        break;
                    }
                case "0000000f":
                    {
                        readerFolder.m_FolderType = FolderType.Task;
                        readerFolder.m_objFolderID.m_FolderType = (short)FolderType.Task;
                        break;
                    }
                case "0000000a":
                    {
                        readerFolder.m_FolderType = FolderType.Deleted;
                        readerFolder.m_objFolderID.m_FolderType = (short)FolderType.Deleted;
                        break;
                    }
                case "0000000c":
                    {
                        readerFolder.m_FolderType = FolderType.Outbox;
                        readerFolder.m_objFolderID.m_FolderType = (short)FolderType.Outbox;
                        break;
                    }
                default:
                    {
                        readerFolder.m_FolderType = FolderType.Mail;
                        readerFolder.m_objFolderID.m_FolderType = (short)FolderType.Mail;
                        break;
                    }
            }
        }

        /// <summary>
        /// Wraps the folder's path under BasePath with a leading and trailing backslash; for
        /// example, BasePath "X" and systemPath "Inbox" give "\X\Inbox\".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string BuildFolderPath(string systemPath)
        {
            StringBuilder sbAbsolutePath = new StringBuilder("\\");
            sbAbsolutePath.Append(BasePath);
            sbAbsolutePath.Append("\\");
            sbAbsolutePath.Append(systemPath);
            sbAbsolutePath.Append("\\");
            return sbAbsolutePath.ToString();
        }

        /// <summary>
        /// Decides whether a tree row passes the mail date filter. A null filter or row passes.
        /// When the filter is not an email filter, every row passes. Otherwise only rows whose
        /// NodeType contains "D" are date-tested, and the rest pass untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool MatchesFilter(FilterOption filterOption, DataRow dr)
        {
            bool isValidForDateFilter = false;
            // Stays at MinValue when the row has no MonthYear column, so such a row passes only if
            // the filter range starts at MinValue.
            DateTime compareMonthYear = DateTime.MinValue;

            try
            {
                if (filterOption == null || dr == null)
                    return true;

                if (filterOption.bIsEmailFilter)
                {
                    // A row with a NodeType column but no "D" in it, in either case, returns true
                    // without any date check.
                    if (dr.Table.Columns.Contains("NodeType")) if (-1 == dr["NodeType"].ToString().IndexOf("D", StringComparison.OrdinalIgnoreCase)) return true;

                    // MonthYear must be a string that DateTime.Parse accepts under the current
                    // culture. A DBNull value or an unparsable text throws, and the catch below
                    // then leaves the result false.
                    if (dr.Table.Columns.Contains("MonthYear"))
                        compareMonthYear = DateTime.Parse((string)dr["MonthYear"]);
                    // Both bounds are inclusive, so a month equal to ObjDateMailFrom or
                    // ObjDateMailTo still matches.
                    if (compareMonthYear >= filterOption.ObjDateMailFrom && compareMonthYear <= filterOption.ObjDateMailTo)
                        isValidForDateFilter = true;
                    else
                        isValidForDateFilter = false;
                }
                else
                {
                    isValidForDateFilter = true;
                }
            }
            catch (Exception excError)
            {
                Logger.Fatal(excError.Message);
                Logger.Fatal(excError.StackTrace);
            }
            return isValidForDateFilter;
        }

        /// <summary>
        /// Maps a folder-type code string to a FolderType value as an int, for MailFoundParams.
        /// Unlike SetFolderType, the match is case-sensitive, so "0000000B" falls to the default. A
        /// null code also lands in the default and yields Mail.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetFolderTypeCode(string strFolderType)
        {
            int itemType = 0;

            try
            {
                switch (strFolderType)
                {
                    case "00000009":
                        itemType = (int)FolderType.Mail;
                        break;
                    case "0000000c":
                        itemType = (int)FolderType.Outbox;
                        break;
                    case "0000000f":
                        itemType = (int)FolderType.Task;
                        break;
                    case "0000000b":
                        itemType = (int)FolderType.Journal;
                        break;
                    case "00000003":
                        itemType = (int)FolderType.Contact;
                        break;
                    case "0000000a":
                        itemType = (int)FolderType.Deleted;
                        break;
                    default:
                        itemType = (int)FolderType.Mail;
                        break;
                }
            }
            catch (Exception excError)
            {
                Logger.Error(excError.Message);
                Logger.Error(excError.StackTrace);
            }
            return itemType;
        }

        /// <summary>
        /// Returns true only when the open file ends in ".OST" (any case) and fullPath exactly
        /// matches one of the listed names. The List.Contains match is case-sensitive and
        /// whole-string. For any other file the result is always false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsAllowedName(string fullPath)
        {
            List<string> listDefaultFolder = null;
            bool isDefaultFolder = false;
            if (this.FilePath != null && this.FilePath.EndsWith(".OST", StringComparison.OrdinalIgnoreCase))
            {
                listDefaultFolder = new List<string> { "Deleted Items", "Outbox", "Sync Issues", "Sync Issues/Local Failures", "Sync Issues/Server Failures", "IPM_COMMON_VIEWS", "IPM_ARCHIVE", "RSS Feeds", "Conversation Action Settings", "Junk E-mail", "Common Views", "Receipt Actions", "Quarantine", "Calendar Logging"};
                if (listDefaultFolder.Contains(fullPath))
                    isDefaultFolder = true;
                else
                    isDefaultFolder = false;
            }
            return isDefaultFolder;
        }
        #endregion 

        #region Generically Usable Functions

        /// <summary>
        /// Looks up requiredNID in RecordIndex and accepts the record only if it is non-null and
        /// Offset2 plus Kind stays within fileSize. The record argument is overwritten by the
        /// lookup even when the method returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool TryGetRecord(ref RecordBase record, long requiredNID)
        {
            return RecordIndex.TryGet(requiredNID, out record) && ((record != null) && (record.Offset2 + record.Kind <= fileSize));
        }


        // This method puts all the Mails in given folder into the respective bucket
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FolderItemsFound(Folder pFolder, out int mailCount, bool p_bUpdatePercentage, GetParams getParams)
        {
            // mailCount stays 0 on every early exit: a null folder, an uninitialised reader, an
            // empty folder, or cancellation during the scan.
            mailCount = 0;
            AttachFilterOptions attachFilter = null;

            FolderExportJob MT = null;
            List<ManualResetEvent> handles = null;
            List<FolderExportJob> MTs = null;
            ManualResetEvent nodeResult = null;
            // With one thread allowed, at most one job is in flight; the pool only keeps the scan
            // off the caller's thread.
            int maxThreadCount = 1;
            //Check if Folder Pointer is Null
            if (pFolder == null)
                return;
            try
            {
            if (IsInitialized)
                {
                    int i = 0;
                    if (getParams != null) attachFilter = getParams.AttachFilter;
                    if (pFolder.TotalRecoverableEmails > 0)
                    {
                        // errorCount is shared with ProcessFolderItem, which increments it for
                        // each item that a handler accepted, so it is reset before each folder.
                        errorCount = 0;
                        MTs = new List<FolderExportJob>();
                        handles = new List<ManualResetEvent>();
                        // Add all the Mails in bucket
                        
                        int iIndex = 0;

                        // Scanning path: jobs run on the thread pool, and their ManualResetEvents
                        // throttle how many are outstanding.
                        if (IsScanning)
                        {
                            for (i = 0; i < pFolder.TotalRecoverableEmails; i++, iIndex++)
                            {
                                if (IsCancelled)
                                {
                                    // Returning here skips the final WaitAll, so a job already
                                    // queued may still finish after this method has exited.
                                    return;
                                }
                                // In demo mode the scan stops once more than 24 items have been
                                // accepted.
                                if (IsDemoMode && errorCount > 24)
                                    break;


                                // Until the pool is full, a new job and event are created for item
                                // i, and the event sits at the same index in handles as the job in
                                // MTs.
                                if (handles.Count < maxThreadCount)
                                {
                                    MT = new FolderExportJob(pFolder, p_bUpdatePercentage, getParams, i);
                                    nodeResult = new ManualResetEvent(false);
                                    MT.CompletionSignal = nodeResult;
                                    handles.Add(nodeResult);
                                    MTs.Add(MT);
                                    ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessFolderItem), MT);
                                }
                                else
                                {
                                    // Once full, the method waits for any job to finish and then
                                    // reuses that job and its event for item i. ProcessFolderItem
                                    // reads the item index from MaxItems.
                                    WaitHandle[] hndls = handles.ToArray();
                                    int balance = WaitHandle.WaitAny(hndls);
                                    nodeResult = handles[balance];
                                    // The event must be reset before requeueing, or the next
                                    // WaitAny or the final WaitAll would see the old signal and
                                    // not wait for this run.
                                    nodeResult.Reset();
                                    MT = MTs[balance];
                                    MT.CompletionSignal = nodeResult;
                                    MT.MaxItems = i;
                                    ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessFolderItem), MT);
                                }
                            }
                            WaitHandle[] p = handles.ToArray();
                            // Blocks until the last queued jobs have signalled, so that errorCount
                            // is final before it is read.
                            WaitHandle.WaitAll(p);
                        }
                        else
                        {
                            // Non-scanning path: items are processed one by one on the caller's
                            // thread.
                            for (i = 0; i < pFolder.TotalRecoverableEmails; i++, iIndex++)
                            {
                                // Stops as soon as CurrentFolderId no longer names this folder,
                                // for instance when another folder has been selected, and it
                                // discards the count.
                                if (!CurrentFolderId.Equals(pFolder.FolderID.ToString()))
                                {
                                    errorCount = 0;
                                    break;
                                }
                                // Demo mode caps this path at item indexes 0 to 24, which is 25
                                // items.
                                if (IsDemoMode && i > 24)
                                    break;
                                if (IsCancelled) break;
                                MT = new FolderExportJob(pFolder, p_bUpdatePercentage, getParams, i);
                                ProcessFolderItem(MT);
                            }
                        }
                        // Reports how many items a handler accepted, not how many were read.
                        mailCount = errorCount;
                    }
                }
            }
            catch (Exception excError)
            {
                Logger.Fatal(excError.Message);
                Logger.Fatal(excError.StackTrace);
            }
            finally
            {
                if (handles != null)
                {
                    handles.Clear();
                    handles = null;
                }

                if (MTs != null)
                {
                    MTs.Clear();
                    MTs = null;
                }

                attachFilter = null;
            }
        }

        /// <summary>
        /// Folds two 64-bit values into 16 bits. It keeps the low 32 bits of each, XORs them, then
        /// XORs the high half into the low half. For example, NID 0 and BID 0x00010002 give
        /// 0x00010002, then 0x00010002 ^ 0x0001 = 0x00010003, and the result is 0x0003.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ushort CombineHash(long pCurrent_BBT_NID, long BID)
        {
            uint crc = (uint)pCurrent_BBT_NID;
            crc ^= (uint)BID;
            crc = ((crc >> 16) ^ crc);
            return (ushort)crc;
        }

        /// <summary>
        /// Thread-pool callback, also called inline, that handles one item of a job. Every exit
        /// path, including the early returns inside the try, reaches the finally block, which sets
        /// CompletionSignal so that a waiter in FolderItemsFound is never left blocked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessFolderItem(object p_arg)
        {
            if (p_arg == null)
                return;

            // On cancellation the signal is still set, so WaitAny and WaitAll in FolderItemsFound
            // can return.
            if (IsCancelled)
            {
                FolderExportJob cancelledJob = p_arg as FolderExportJob;
                if (cancelledJob != null && cancelledJob.CompletionSignal != null)
                    cancelledJob.CompletionSignal.Set();
                return;
            }

            FolderExportJob multiThreaded = (FolderExportJob)p_arg;
            Folder pframes = multiThreaded.Folder;
            // The job's IncludeSubfolders value is used here as the switch for progress updates.
            bool p_bUpdatePercentage = multiThreaded.IncludeSubfolders;
            GetParams p_objGetParams = multiThreaded.Params;
            MailFoundParams p_MailFoundParams = null;
            AttachFilterOptions attachFilters = p_objGetParams != null ? p_objGetParams.AttachFilter : null;
            object outArgFolder = null;
            // Despite the name, this holds the item index taken from MaxItems; it is passed to
            // GetItem and stored in MailFoundParams.
            int itemType = multiThreaded.MaxItems;
            int eTypeOfItem = 0;
            bool processed = false;
            try
            {
                // Get the Item from the given NIDs
                if (!pframes.GetItem(itemType, out outArgFolder, ref eTypeOfItem, attachFilters, p_objGetParams) || outArgFolder == null)
                {
                    return;
                }
                // An item whose type the parameters filter out is dropped silently and is not
                // counted.
                if (IsItemTypeFiltered(p_objGetParams, eTypeOfItem)) return;
                //Increse the Count of Total Mail Item
                if (p_bUpdatePercentage)
                {
                    // Progress is reported only when the computed percentage rises above the last
                    // one reported, which avoids a callback for every item. ProcessedCount and
                    // m_iPrevPercentage are updated without locking.
                    ProcessedCount++;
                    short pCount = (short)CalculatePercentage();
                    if (pCount > m_iPrevPercentage)
                    {
                        m_iPrevPercentage = (short)pCount;
                        updateReaderPercentage(pCount);
                    }
                }

                // DefaultFolderType goes through the case-sensitive mapping here, unlike
                // SetFolderType.
                int folderControl = GetFolderTypeCode(pframes.DefaultFolderType);
                p_MailFoundParams = new MailFoundParams(true, pframes.FolderID, pframes.AbsolutePath, outArgFolder, itemType, folderControl);
                p_MailFoundParams.SearchOptions = p_objGetParams;
                // Each branch casts the item to its concrete type and clears GenericItem before
                // calling its handler. Mail keeps GenericItem, since processMail filters on it. An
                // unlisted type leaves processed false.
                switch (eTypeOfItem)
                {
                    case (int)ReaderType.Type_Mail:
                        processed = processMail(p_objGetParams, p_MailFoundParams);
                        break;

                    case (int)ReaderType.Type_Contact:
                        p_MailFoundParams.Contact = (TORTEZA.SysMessagingItems.ContactItem)outArgFolder;
                        p_MailFoundParams.GenericItem = null;
                        processed = raiseContactFoundEvent(ref p_MailFoundParams);
                        break;

                    case (int)ReaderType.Type_Task:
                        p_MailFoundParams.Task = (TaskItem)outArgFolder;
                        p_MailFoundParams.GenericItem = null;
                        processed = processTask(p_objGetParams, p_MailFoundParams);
                        break;

                    case (int)ReaderType.Type_Calender:
                        p_MailFoundParams.Appointment = (TORTEZA.SysMessagingItems.AppointmentItem)outArgFolder;
                        p_MailFoundParams.GenericItem = null;
                        processed = processCalendar(p_objGetParams, p_MailFoundParams);
                        break;
                    case (int)ReaderType.Type_Note:
                        p_MailFoundParams.Note = (TORTEZA.SysMessagingItems.NoteItem)outArgFolder;
                        p_MailFoundParams.GenericItem = null;
                        processed = raiseNoteFoundEvent(ref p_MailFoundParams);
                        break;

                    case (int)ReaderType.Type_Journal:
                        p_MailFoundParams.Journal = (TORTEZA.SysMessagingItems.JournalItem)outArgFolder;
                        p_MailFoundParams.GenericItem = null;
                        processed = raiseJournalFoundEvent(ref p_MailFoundParams);
                        break;
                    case (int)ReaderType.Type_Distribution:
                        p_MailFoundParams.DistList = (DistListItem)outArgFolder;
                        p_MailFoundParams.GenericItem = null;
                        processed = raiseDistListFoundEvent(ref p_MailFoundParams);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception expError)
            {
                Logger.Error(expError.Message);
                Logger.Error(expError.StackTrace);
            }
            finally
            {
                // Only items whose handler returned true are counted; the Interlocked increment
                // keeps the count exact when jobs run on pool threads.
                if (processed)
                    Interlocked.Increment(ref errorCount);
                if (multiThreaded.CompletionSignal != null)
                    multiThreaded.CompletionSignal.Set();
            }
        }

        /// <summary>
        /// The column that holds a property: the one named by its hex tag, or the one renamed from
        /// it (the renaming keeps the tag in the column's "PropTag" property).
        /// </summary>
        internal static string FindColumnName(DataTable objTable, string strHexTag)
        {
            // A direct column hit returns at once. If the tag is neither a column name nor any
            // column's PropTag, the tag itself is returned, and it may not exist as a column.
            if (!objTable.Columns.Contains(strHexTag))
            {
                foreach (DataColumn objCol in objTable.Columns)
                {
                    if (strHexTag.Equals(objCol.ExtendedProperties["PropTag"]))
                        return objCol.ColumnName;
                }
            }
            return strHexTag;
        }

        /// <summary>
        /// Returns the text from the last dot onward, dot included; for example, "a.b.txt" gives
        /// ".txt". A name with no dot, or a null or empty name, gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string GetFileExtension(string p_strFileName)
        {
            string strExtension = null;

            try
            {
                if (!string.IsNullOrEmpty(p_strFileName))
                {
                    if (p_strFileName.Contains("."))
                    {
                        strExtension = p_strFileName.Substring(p_strFileName.LastIndexOf('.'));
                    }
                }
            }
            catch (Exception excError)
            {

            }
            return strExtension;
        }

        /// <summary>
        /// This function will raise the event to inform the parent and according to the data processed by the child class.
        /// </summary>
        /// <param name="p_objGetParams">Message Reader get parameters</param>
        /// <param name="p_MailFoundParams">Builder-Params containing info regarding the mail found</param>
        /// <returns>bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool processMail(GetParams p_objGetParams, MailFoundParams p_MailFoundParams)
        {
            bool raiseMailFoundEvent = false;
            SysReader2CommanMethods readerMethods = null;
            try
            {
                // Create the Builder Params with found parameters and mailItems
                if (scanOptions != null && Mode.Recovery_Mdb == scanOptions.m_objMode)
                    p_MailFoundParams.HasMatch = true;
                if ((p_objGetParams != null) && (Mode.Recovery_Mdb == p_objGetParams.EnumMode))
                    p_MailFoundParams.HasMatch = true;

                if ((p_objGetParams != null && p_objGetParams.ObjectFilter != null) && p_objGetParams.ObjectFilter.bIsEmailFilter)
                {
                    readerMethods = new SysReader2CommanMethods();
                    // The filter is run against GenericItem, which ProcessFolderItem leaves set
                    // for mail.
                    readerMethods.applyFilter(ref raiseMailFoundEvent, p_objGetParams, p_MailFoundParams.GenericItem, TORTEZA.SysReader2Helper.MailItemType.FilterParam);
                }
                else
                    raiseMailFoundEvent = true;

                if (raiseMailFoundEvent)
                    RaiseMailFoundEvent(ref p_MailFoundParams, p_MailFoundParams.HasMatch); // Raise Event to form Mail Item and populate in mainloader's MailItemCollection

                raiseMailFoundEvent = true;
            }
            catch (Exception expMailFinding)
            {
                Logger.Error(expMailFinding.Message);
                Logger.Error(expMailFinding.StackTrace);
            }
            finally
            {
                readerMethods = null;
            }

            return raiseMailFoundEvent;
        }

        /// <summary>
        /// This function will raise the event to inform the parent and according to the data processed by the child class
        /// </summary>
        /// <param name="p_objGetParams">Message Reader get parameters</param>
        /// <param name="p_MailFoundParams">Builder-Params containing info regarding the mail found</param>
        /// <returns>bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool processTask(GetParams p_objGetParams, MailFoundParams p_MailFoundParams)
        {
            // Unlike processMail, this returns the filter verdict itself, so a task rejected by
            // the task filter is not counted by ProcessFolderItem.
            bool raiseMailFoundEvent = false;
            SysReader2CommanMethods readerMethods = null;
            try
            {
                if ((p_objGetParams != null && p_objGetParams.ObjectFilter != null) && p_objGetParams.ObjectFilter.bIsTaskFilter)
                {
                    readerMethods = new SysReader2CommanMethods();
                    // The TaskItem set by ProcessFolderItem is what gets filtered, with the
                    // TaskParam item type.
                    readerMethods.applyFilter(ref raiseMailFoundEvent, p_objGetParams, p_MailFoundParams.Task, TORTEZA.SysReader2Helper.MailItemType.TaskParam);
                }
                else
                    raiseMailFoundEvent = true;

                if (raiseMailFoundEvent)
                    raiseTaskFoundEvent(ref p_MailFoundParams);
            }
            catch (Exception expMailFinding)
            {
                Logger.Error(expMailFinding.Message);
                Logger.Error(expMailFinding.StackTrace);
            }
            finally
            {
                readerMethods = null;
            }

            return raiseMailFoundEvent;
        }

        /// <summary>
        /// This function will raise the event to inform the parent and according to the data processed by the child class
        /// </summary>
        /// <param name="p_objGetParams">Message Reader get parameters</param>
        /// <param name="p_MailFoundParams">Builder-Params containing info regarding the mail found</param>
        /// <returns>bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool processCalendar(GetParams p_objGetParams, MailFoundParams p_MailFoundParams)
        {
            // Returns the calendar filter verdict, true when no calendar filter is active, and
            // false if anything throws.
            bool raiseMailFoundEvent = false;
            SysReader2CommanMethods readerMethods = null;
            try
            {
                if ((p_objGetParams != null && p_objGetParams.ObjectFilter != null) && p_objGetParams.ObjectFilter.bIsCalFilter)
                {
                    readerMethods = new SysReader2CommanMethods();
                    // The Appointment set by ProcessFolderItem is filtered with the CalParam item
                    // type.
                    readerMethods.applyFilter(ref raiseMailFoundEvent, p_objGetParams, p_MailFoundParams.Appointment, TORTEZA.SysReader2Helper.MailItemType.CalParam);
                }
                else
                    raiseMailFoundEvent = true;

                if (raiseMailFoundEvent)
                    raiseCalendarFoundEvent(ref p_MailFoundParams);
            }
            catch (Exception expMailFinding)
            {
                Logger.Error(expMailFinding.Message);
                Logger.Error(expMailFinding.StackTrace);
            }
            return raiseMailFoundEvent;
        }

        /// <summary>
        /// This function will raise the event to inform a Note is found and the child class is suppose to process the data accordingly
        /// </summary>
        /// <param name="p_objParams">Builder-Params containing info regarding the note found</param>
        /// <returns>bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool raiseNoteFoundEvent(ref MailFoundParams p_objParams)
        {
            // Returns true after stamping and raising the event, even when no handler is attached
            // or RaiseEvents is false. It returns false on cancellation or on an exception.
            bool raiseNoteFoundEvent = false;
            try
            {
                // The note ID is built from the reader ID, the mailbox ID, the folder ID and
                // MessageCount. It gets the same folder-type code as the folder.
                p_objParams.Note.Note_ID = new NoteID(m_strReaderID, m_strMailBoxID, p_objParams.FolderId.ToString(), p_objParams.MessageCount.ToString());
                p_objParams.Note.Note_ID.m_objFolderID.m_FolderType = p_objParams.FolderType;
                p_objParams.Note.FolderPath = BuildFolderPath(p_objParams.FolderPath);
                if (p_objParams.Note != null && p_objParams.Note.Attachments != null && p_objParams.Note.Attachments.Count > 0)
                {
                    // Attachments are processed under the note's ID before the event fires, so
                    // they are handled even if the event is then skipped by cancellation.
                    ProcessAttachments(p_objParams.Note.Note_ID.strNoteID, p_objParams.Note.Attachments, Convert.ToString(p_objParams.FolderId), p_objParams.RaiseEvents, IPMClassType.IPM_STICKYNOTE, p_objParams.Note.Note_ID);
                }
                // Raise event
                if (p_objParams.RaiseEvents && noteFound != null)
                {
                    if (IsCancelled)
                    {
                        return false;
                    }
                    noteFound(p_objParams.Note);
                }
                raiseNoteFoundEvent = true;
            }
            catch (Exception expMailFinding)
            {
                Logger.Fatal("PSTReaderManager: raiseNoteFoundEvent" + expMailFinding.Message);
                Logger.Fatal(expMailFinding.StackTrace);
            }
            return raiseNoteFoundEvent;
        }

        /// <summary>
        /// This function will raise the event to inform a Journal is found and the child class is suppose to process the data accordingly
        /// </summary>
        /// <param name="p_objParams">Builder-Params containing info regarding the journal found</param>
        /// <returns>bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool raiseJournalFoundEvent(ref MailFoundParams p_objParams)
        {
            // The journal filter is applied only after the ID, the path and the attachments are
            // set. A rejected journal skips the event but still returns true, so ProcessFolderItem
            // counts it.
            bool raiseJournalFoundEvent = false;
            bool processJournalFoundEvent = false;
            SysReader2CommanMethods readerMethods = null;
            try
            {
                // The journal ID is built from the reader ID, the mailbox ID, the folder ID and
                // MessageCount, and carries the folder's type code.
                p_objParams.Journal.Journal_ID = new JournalID(m_strReaderID, m_strMailBoxID, p_objParams.FolderId.ToString(), p_objParams.MessageCount.ToString());
                p_objParams.Journal.Journal_ID.m_objFolderID.m_FolderType = p_objParams.FolderType;
                p_objParams.Journal.FolderPath = BuildFolderPath(p_objParams.FolderPath);
                if (p_objParams.Journal != null && p_objParams.Journal.Attachments != null && p_objParams.Journal.Attachments.Count > 0)
                {
                    ProcessAttachments(p_objParams.Journal.Journal_ID.strJournalID, p_objParams.Journal.Attachments, Convert.ToString(p_objParams.FolderId), p_objParams.RaiseEvents, IPMClassType.IPM_JOURNAL, p_objParams.Journal.Journal_ID);
                }

                // The filter settings come from SearchOptions, which ProcessFolderItem copied from
                // the call parameters.
                if (p_objParams.SearchOptions != null && p_objParams.SearchOptions.ObjectFilter != null && p_objParams.SearchOptions.ObjectFilter.bIsJournalFilter)
                {
                    readerMethods = new SysReader2CommanMethods();
                    readerMethods.applyFilter(ref processJournalFoundEvent, p_objParams.SearchOptions, p_objParams.Journal, TORTEZA.SysReader2Helper.MailItemType.JournalParam);
                }
                else
                    processJournalFoundEvent = true;
                // Raise event
                if (p_objParams.RaiseEvents && journalFound != null && processJournalFoundEvent)
                {
                    if (IsCancelled)
                    {
                        // Cancellation at this point returns false after attachments have already
                        // been processed.
                        return false;
                    }
                    journalFound(p_objParams.Journal);
                }
                raiseJournalFoundEvent = true;
            }
            catch (Exception expJournalFinding)
            {
                Logger.Fatal("PSTReaderManager: raiseJournalFoundEvent" + expJournalFinding.Message);
                Logger.Fatal(expJournalFinding.StackTrace);
            }
            return raiseJournalFoundEvent;
        }

        /// <summary>
        /// This function will raise the event to inform a ToDo is found and the child class is suppose to process the data accordingly
        /// </summary>
        /// <param name="p_objParams">Builder-Params containing info regarding the ToDo found</param>
        /// <returns>bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool raiseTaskFoundEvent(ref MailFoundParams p_objParams)
        {
            // Called by processTask only after the task has passed its filter. It returns true
            // even with no subscriber, and false on cancellation or an exception.
            bool raiseTaskFoundEvent = false;
            try
            {
                // The task ID is built from the reader ID, the mailbox ID, the folder ID and
                // MessageCount. Its folder-type code is copied from the parameters.
                p_objParams.Task.Task_ID = new TaskID(m_strReaderID, m_strMailBoxID, p_objParams.FolderId.ToString(), p_objParams.MessageCount.ToString());
                p_objParams.Task.Task_ID.m_objFolderID.m_FolderType = p_objParams.FolderType;
                p_objParams.Task.FolderPath = BuildFolderPath(p_objParams.FolderPath);
                if (p_objParams.Task != null && p_objParams.Task.Attachments != null && p_objParams.Task.Attachments.Count > 0)
                {
                    // Attachments are processed under the task's ID before the taskFound delegate
                    // runs.
                    ProcessAttachments(p_objParams.Task.Task_ID.strTaskID, p_objParams.Task.Attachments, Convert.ToString(p_objParams.FolderId), p_objParams.RaiseEvents, IPMClassType.IPM_TASK, p_objParams.Task.Task_ID);
                }
                // Raise event
                if (p_objParams.RaiseEvents && taskFound != null)
                {
                    if (IsCancelled)
                    {
                        return false;
                    }
                    taskFound(p_objParams.Task);
                }
                raiseTaskFoundEvent = true;
            }
            catch (Exception expTaskFinding)
            {
                Logger.Fatal("PSTReaderManager: raiseTaskFoundEvent" + expTaskFinding.Message);
                Logger.Fatal(expTaskFinding.StackTrace);
            }
            return raiseTaskFoundEvent;
        }


        #endregion
    }
}

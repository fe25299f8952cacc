/*
 * Holds one folder of a recovered mail store as a node in a folder tree, together with the list of
 * item headers that can be recovered from it. A folder is filled from a DataRow, or LoadSubFolders
 * builds the child folders from a folder table. LoadChildIds then records the IDs of its children,
 * and LinkSubFolders turns the parent ID and child IDs into object links over a shared array of
 * every folder, so LoadChildIds must run first. LoadEmails or LoadEmailsFromReader fill the header
 * list. The GetFirstSubFolder and GetNextSubFolder pair walk the children through a cursor kept on
 * the folder. GetItem asks the shared reader to recover one header and converts the result into a
 * typed item.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using Blocks.Extended;
using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;
using Blocks.Headers;
using Cryptography.Loader;
namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Folder class
    /// </summary>
    [Serializable]
    public class Folder
    {
        #region * properties *

        /// <summary>
        /// Gets Total number of recoverable emails
        /// </summary>
        public int TotalRecoverableEmails
        {
            // Returns 0 instead of throwing while no list exists yet. The list is created lazily
            // by AddEmail or LoadEmails, or it is taken over from the reader or from a copied
            // folder.
            get { return ((m_lstRecoverableEmails != null) ? m_lstRecoverableEmails.Count : 0); }
        }

        /// <summary>
        /// Gets Total number of recoverable sub-folders
        /// </summary>
        public int TotalRecoverableSubfolders
        {
            get
            {
                int TotalRecoverableSubFld = 0;

                // Counts subFolderArray, which only LinkSubFolders and the copy constructor fill.
                // Children added through AddSubFolder go to the subFolders list and are not
                // counted here. Slots that LinkSubFolders leaves null are still counted.
                TotalRecoverableSubFld = ((subFolderArray != null) ? subFolderArray.Length : 0);

                return TotalRecoverableSubFld;

            }
        }

        /// <summary>
        /// Gets total item count form this folder
        /// </summary>
        public int TotalItems
        {
            get
            {
                // Comes from the PR_CONTENT_COUNT column, not from the recoverable-header list, so
                // it can differ from TotalRecoverableEmails.
                return m_iTotalItems;
            }
        }
        /// <summary>
        /// Gets total unreaded mails
        /// </summary>
        public int UnreadItems
        {
            get
            {
                // Comes from the PR_CONTENT_UNREAD column and stays 0 when that column is missing,
                // empty or not numeric.
                return m_iUnreadItems;
            }
        }

        /// <summary>
        /// Gets true if this folder has any sub-folders
        /// </summary>
        public bool HasSubFolder
        {
            get
            {
                // Only AddSubFolder and the copy constructor set this flag. LinkSubFolders does
                // not, so it can read false while subFolderArray has entries.
                return m_HasSubFolder;

            }
        }

        /// <summary>
        /// Gets true if this folder is marked deleted in the database
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                // True only when the Deleted cell parses to the integer 1.
                return m_IsDeleted;
            }
        }

        /// <summary>
        /// Gets/Sets name of the current folder
        /// </summary>
        public string Name
        {
            get 
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }

        }

        /// <summary>
        /// Gets the absolute path for the folder
        /// </summary>
        public string AbsolutePath
        {
            get
            {
                // Set from the AbsolutePath column or by SetAbsolutePath. It is an empty string
                // after either constructor until one of those runs.
                return m_sFolderAbsolutePath;

            }
        }

        /// <summary>
        /// Gets/Sets the comment of the folder
        /// </summary>
        public string Comment
        {
            get
            {
                return m_sComment;

            }
            set
            {
                m_sComment = value;
            }
        }

        /// <summary>
        /// Gets the default type of the folder
        /// </summary>
        public string DefaultFolderType
        {
            get
            {
                // Starts as "IPF.Note" in both constructors and is replaced only when a
                // PR_CONTAINER_CLASS_W cell is present and not empty.
                return m_sFolderType;
            }
        }

        /// <summary>
        /// Gets/Sets the this folder Id
        /// </summary>
        public long FolderID
        {
            get
            {
                return m_lFolderID;
            }
            set
            {
                m_lFolderID = value;
            }

        }

        /// <summary>
        /// Gets/Sets the parent folder Id
        /// </summary>
        public long ParentID
        {
            get 
            {
                return m_lParentFolderID;
            }
            set
            {
                m_lParentFolderID = value;
            }
        }

        #endregion

        #region * private methods *

        /// <summary>
        /// Adds a sub folder
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        internal bool AddSubFolder(Folder o)
        {
            // Returns false for a null child. Otherwise it sets the has-children flag, appends the
            // child to subFolders and appends its ID to m_lstAllFolder, creating each list on
            // first use.
            bool bSuccess = false;
            if (o == null)
                return bSuccess;

            try
            {
                if (!this.m_HasSubFolder)
                    this.m_HasSubFolder = true;


                if (subFolders == null)
                    subFolders = new List<Folder>();

                // Only the subFolders list grows here. The navigation methods read subFolderArray,
                // so a child added this way cannot be reached by GetFirstSubFolder until
                // LinkSubFolders rebuilds that array.
                subFolders.Add(o);

                if (m_lstAllFolder == null)
                    m_lstAllFolder = new List<long>();

                // Duplicates are not checked, so adding the same folder twice records its ID
                // twice. A later LinkSubFolders would then fill two slots with the same object.
                // LoadChildIds discards these IDs because it replaces the list.
                m_lstAllFolder.Add(o.m_lFolderID);

                

                bSuccess = true;

            }
            catch (Exception)
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Sets parent folder
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        internal bool SetParentFolder(Folder o)
        {
            bool bSuccess = false;
            if (o == null)
                return bSuccess;

            try
            {
                // The first parent assigned stays; a later call with a different folder leaves the
                // existing link unchanged.
                if (parentFolder == null)
                    parentFolder = o;

            }
            catch (Exception)
            {
            }

            return bSuccess;
        }



        /// <summary>
        /// Adds mail recoverable emails
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        internal bool AddEmail(ExtendedBlockHeader o)
        {
            // A null header returns false and the list is left untouched.
            bool bSuccess = false;
            if (o == null)
                return bSuccess;

            try
            {
                if (m_lstRecoverableEmails == null)
                    m_lstRecoverableEmails = new List<BlockHeader>();

                // Stored through its BlockHeader base type. GetItem and TryGetEmail later wrap it
                // again in a new ExtendedBlockHeader.
                m_lstRecoverableEmails.Add((BlockHeader)o); 
                bSuccess = true;

            }
            catch (Exception)
            {
            }

            return bSuccess;
        }

        #endregion

        #region * constructors *

        /// <summary>
        /// Shallow copying from passed folder object
        /// </summary>
        /// <param name="p_objFldToCopy"></param>
        public Folder(Folder p_objFldToCopy, PSTReaderManager p_objGenericReader)
        {
            // Assign all the properties
            reader = p_objGenericReader;
            // The header list and the child-ID list are shared references with the source folder,
            // so a change to either list shows through both folders.
            m_lstAllFolder = p_objFldToCopy.m_lstAllFolder;
            m_lstRecoverableEmails = p_objFldToCopy.m_lstRecoverableEmails;
            m_lFolderID = p_objFldToCopy.m_lFolderID;
            // The parent link, the subFolders list and the walk cursor are not copied. A copied
            // folder therefore returns false from GetParentFolder and starts its walk at index 0.
            m_lParentFolderID = p_objFldToCopy.ParentID;
            m_sFolderAbsolutePath = p_objFldToCopy.AbsolutePath;
            m_HasSubFolder = p_objFldToCopy.m_HasSubFolder;
            m_IsDeleted = p_objFldToCopy.m_IsDeleted;
            m_Name = p_objFldToCopy.Name;
            m_sComment = p_objFldToCopy.Comment;
            m_iTotalItems = p_objFldToCopy.TotalItems;
            m_iUnreadItems = p_objFldToCopy.UnreadItems;
            m_sFolderType = p_objFldToCopy.m_sFolderType;

                // Children are copied recursively and each copy is given the new reader, so the
                // copied tree shares no Folder objects with the source. Null slots stay null. A
                // null or empty source array leaves subFolderArray null on the copy.
                if (p_objFldToCopy.subFolderArray!=null && p_objFldToCopy.subFolderArray.Length !=0)
                {
                    subFolderArray = new Folder[p_objFldToCopy.subFolderArray.Length];
                    for (int i = 0; i < p_objFldToCopy.subFolderArray.Length; i++)
                    {
                        Folder objTemp = p_objFldToCopy.subFolderArray[i];
                        if (objTemp != null)
                        {
                            subFolderArray[i] = new Folder();
                            subFolderArray[i] = new Folder(objTemp, p_objGenericReader);
                        }
                    }
                }
        } 
        /// <summary>
        /// Basic setup of Folder Ojbect
        /// </summary>
        public Folder()
        {
            // Reset all the properties of this object
            m_iTotalItems=0;
            // The lists, the arrays, the parent and the reader keep their default null here. Every
            // method that uses them checks for null or creates them first.
            m_iUnreadItems=0;
            m_iCurrSubFolderPos = 0;
            m_HasSubFolder = false;
            m_IsDeleted = false;
            m_lFolderID = 0;
            m_lParentFolderID = 0;
            m_Name = "";
            m_sFolderAbsolutePath = "";
            m_sComment = "";
            m_sFolderType = "IPF.Note";
        }

        /// <summary>
        /// Applies the same defaults as the parameterless constructor and also clears every
        /// reference field. The DataRow constructor runs it so that each column left unread keeps a
        /// known value.
        /// </summary>
        private void ResetFolder()
        {
            // Reset all the properties of this object
            m_iTotalItems = 0;
            m_iUnreadItems = 0;
            m_iCurrSubFolderPos = 0;
            m_HasSubFolder = false;
            m_IsDeleted = false;
            m_lFolderID = 0;
            m_lParentFolderID = 0;
            m_Name = "";
            m_sFolderAbsolutePath = "";
            m_sComment = "";
            m_sFolderType = "IPF.Note";
            m_lstRecoverableEmails = null;
            m_lstAllFolder = null;
            subFolderArray = null;
            parentFolder = null;
            reader = null;
        }
        /// <summary>
        /// Folder constructor with all required arguments
        /// </summary>
        /// <param name="data"></param>
        /// <param name="p_PSTReaderGenericObj"></param>
        internal Folder(DataRow data, PSTReaderManager p_PSTReaderGenericObj)
        {
            // Intialize folder object
            this.ResetFolder();

            int column = 0;
            string sItemType="";
            string sColumnName = "";

            // The reader is kept for later use by LinkSubFolders, LoadEmailsFromReader and
            // GetItem. The column loop below also uses it to turn hex column names into property
            // names.
            reader = p_PSTReaderGenericObj;
            // Read the information of specified record
            // and fill it to current object
            for (int i = 0; i < data.Table.Columns.Count; i++)
            {
                // Each column has its own try block, so a cell that fails to cast or parse skips
                // only that column and its field keeps the ResetFolder default.
                try
                {
                    sColumnName = data.Table.Columns[i].ColumnName;

                    // DBNull and empty strings are skipped before any parsing. A cell holding a
                    // non-string value throws on the cast and is skipped by the catch.
                    if ((data[sColumnName] == System.DBNull.Value) || string.IsNullOrEmpty((string)data[sColumnName]))
                        continue;

                    switch (sColumnName)
                    {
                        case "0X0E38":
                            // The ID text is parsed as a decimal long. For example, "290" gives
                            // 290, while text such as "0x122" throws, and the ID stays 0.
                            m_lFolderID = long.Parse((string)data["0X0E38"]);
                            break;
                        case "ParentID":
                            {
                                m_lParentFolderID = long.Parse((string)data["ParentID"]);
                                break;
                            }
                        case "AbsolutePath":
                            {
                                m_sFolderAbsolutePath = (string)data["AbsolutePath"];
                                break;
                            }
                        case "Deleted":
                            {
                                // Text "1" marks the folder deleted and any other integer leaves
                                // it false. Non-numeric text throws and leaves the default of
                                // false.
                                m_IsDeleted = int.Parse((string)data["Deleted"]) == 1;
                                break;
                            }


                        default:
                            {
                                // Any other column name is read as a hexadecimal number. For
                                // example, a column named "1A" gives 26. A name that is not hex
                                // throws FormatException and the column is skipped.
                                column = int.Parse(sColumnName, System.Globalization.NumberStyles.HexNumber);

                               
                                // The reader maps the numeric tag to a property name. Only the
                                // five names below are stored, and any other name, or a tag the
                                // reader does not know, is ignored.
                                if (p_PSTReaderGenericObj.getItemNameFrmItemType(column, ref sItemType))
                                {
                                    switch (sItemType)
                                    {
                                        case "PR_DISPLAY_NAME_W":
                                            this.m_Name = (string)data[sColumnName];
                                            break;
                                        case "PR_COMMENT_W":
                                            this.m_sComment = (string)data[sColumnName];
                                            break;
                                        case "PR_CONTENT_COUNT":
                                            // The count is parsed as a decimal int. A value too
                                            // large for int, or one that is not a number, throws
                                            // and leaves the count at 0.
                                            this.m_iTotalItems = int.Parse((string)data[sColumnName]);
                                            break;
                                        case "PR_CONTENT_UNREAD":
                                            this.m_iUnreadItems = int.Parse((string)data[sColumnName]);
                                            break;
                                        case "PR_CONTAINER_CLASS_W":
                                            {
                                                this.m_sFolderType = (string)data[sColumnName];
                                                break;
                                            }
                                    }
                                }
                                break;

                            }


                    }//End of Switch(column)

                }
                catch (Exception exp)
                {
                    exp.StackTrace.ToString();
                }

            }//End of for(i)

        }

        /// <summary>
        /// Gets all sub folder Ids associated with this folder
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        internal bool LoadChildIds(ref DataTable o)
        {

                // The child-ID list is replaced on every call, so IDs added earlier through
                // AddSubFolder are dropped. The Select filter is built from two decoded resource
                // strings placed around this folder's decimal ID.
                try
                {

                    // Set all sub folder Ids associated with this folder
                    this.m_lstAllFolder = new List<long>();

                    // This will get only sub folders
                    DataRow[] rows = o.Select(CryptoLoader.DecodeResourceString(3668) + this.m_lFolderID.ToString() + CryptoLoader.DecodeResourceString(3702));
                    // With no matching rows the method returns false, but m_lstAllFolder is
                    // already a new empty list. LinkSubFolders then stops at its Count check and
                    // builds no children.
                    if (rows == null || rows.Length==0)
                        return false;

                    // Iterate through each rows and get corresponding values
                    for (int i = 0; i < rows.Length; i++)
                    {
                        // If this is top most folder just skip it to continue and add rest of the folders.
                        if (this.m_lFolderID == 0x122 && long.Parse((string)rows[i]["0X0E38"]) == 0x122)
                        {
                            continue;
                        }
                        // A cell that fails to parse throws, and the catch returns false with the
                        // list holding only the IDs added before that row.
                        m_lstAllFolder.Add(long.Parse((string)rows[i]["0X0E38"]));
                    }


                        return true;
                }
                catch (Exception)
                {
                    return false;
                }
        }


        /// <summary>
        /// Links the parent folder and the sub folders from all folder table
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        internal bool LinkSubFolders(ref Folder[] o)
        {
            // Runs in two phases over the shared array o. First it finds this folder's parent,
            // then it replaces each ID in m_lstAllFolder with the matching folder object. Each
            // lookup is a linear scan, so linking n folders costs about n squared comparisons.
            bool bSuccess = false;
            
            try
            {
                int i = 0;
                // Find the parent folder form the collection
                // if found assign it to parent folder object
                for (; i < o.Length;i++)
                {
                    // Takes the first folder whose ID equals the parent ID. A null entry in o
                    // throws here, and the catch returns false before any link is made.
                    if (o[i].FolderID == this.m_lParentFolderID)
                    {

                        if (reader != null && reader.isOpen)
                        {
                            // While the reader is open, the parent is linked first when it has no
                            // parent yet, so links spread upward through the tree. The folder with
                            // ID 290, the same value as the 0x122 checked in LoadChildIds, skips
                            // this step.
                            if (this.m_lFolderID != 290 && o[i].parentFolder == null)
                                o[i].LinkSubFolders(ref o);
                        }
                        bSuccess = true;
                        break;
                    }

                }

                // After the break, i still holds the index of the match. When no folder matches,
                // the loop ends with i equal to o.Length, and this guard keeps that index from
                // being used.
                if (bSuccess)
                    this.parentFolder = o[i];

                // The flag is reused for the child search. Returning false below therefore means
                // only that there were no child IDs; the parent link may already be set.
                bSuccess = false;

                if (this.m_lstAllFolder == null || this.m_lstAllFolder.Count <= 0)
                    return false;

                // Get all child folder objects and assign it.
                this.subFolderArray = new Folder[m_lstAllFolder.Count];

                if (this.subFolderArray == null || subFolderArray.Length < 0)
                    return false;
                // Get each folder and assign it.

                for (int j = 0; j < m_lstAllFolder.Count; j++)
                {
                    bSuccess = false;
                    // An ID with no folder in o leaves its slot null. For example, IDs [5, 9] with
                    // only folder 9 present give [null, folder 9], and TotalRecoverableSubfolders
                    // reports 2.
                    for (i = 0; i < o.Length; i++)
                    {
                        if (o[i].FolderID == m_lstAllFolder[j])
                        {
                            bSuccess = true;
                            break;
                        }
                    }
                    if (bSuccess)
                        this.subFolderArray[j] = o[i];

                }// End of For j


                // Returns true even when some slots stay null. Code walking subFolderArray has to
                // allow for null children.
                return true;

            }
            catch (Exception)
            {
                // Error occured, Return false
                return false;
            }
        }

        /// <summary>
        /// Set Absolute Folder path
        /// </summary>
        /// <returns></returns>
        internal void SetAbsolutePath(string o)
        {
            // Overwrites the path without checks, so null is stored as given.
            this.m_sFolderAbsolutePath = o;
        }


        /// <summary>
        /// Sort emails, inorder to get latest mails first
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private ArrayList SortMails(System.Collections.ArrayList o)
        {
            try
            {
                // Selection sort by FirstId in ascending order, done in place on o. The comparison
                // is against the current minimum found so far.
                for (int i = 0; i < o.Count; ++i)
                {
                    // Example: FirstId values [7, 3, 5]. The pass for i = 0 finds 3 at index 1 and
                    // swaps, giving [3, 7, 5]. The pass for i = 1 finds 5 and swaps, giving [3, 5,
                    // 7]. Equal values can change their relative order.
                    BlockHeader p_objTemp = (BlockHeader)o[i];
                    int j = i;
                    for (int k = i + 1; k < o.Count; ++k)
                    {
                        BlockHeader x = (BlockHeader)o[k];
                        if(p_objTemp.FirstId > x.FirstId)
                        {
                            j = k;
                            p_objTemp = x;
                        }
                    }
                    if (i != j)
                    {
                        BlockHeader temp = (BlockHeader)o[j];
                        o[j] = o[i];
                        o[i] = temp;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Returns the same list instance it was given. If an element is not a BlockHeader, the
            // cast throws and the list is returned only partly sorted.
            return o;
        }

        
        /// <summary>
        /// Takes the recoverable items of this folder from the reader
        /// </summary>
        /// <returns></returns>
        internal bool LoadEmailsFromReader()
        {
            bool bSuccess = false;
            try
            {
                // Reads the reader's lists, which are keyed by folder ID, and returns false when
                // the reader or its dictionary is missing or empty.
                if (reader != null && reader.attachmentListByOffset != null && reader.attachmentListByOffset.Count > 0)
                {
                    List<BlockHeader> alRecoverableMails = null;
                    if (reader.attachmentListByOffset.TryGetValue(m_lFolderID, out alRecoverableMails))
                    {
                        // The folder takes the reader's list object itself, and the entry is then
                        // removed. A second call for the same folder returns false and keeps the
                        // list from the first call.
                        m_lstRecoverableEmails = alRecoverableMails;
                        reader.attachmentListByOffset.Remove(m_lFolderID);
                        bSuccess = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return bSuccess;

        }
        /// <summary>
        /// Gets recoverable emails
        /// </summary>
        /// <param name="o"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        internal bool LoadEmails(PSTReaderManager o, System.Collections.ArrayList s)
        {
            // Any existing list is replaced with a new one before the scan. The folder ends with
            // an empty or partial list when nothing matches or an error stops the loop.
            try
            {
                m_lstRecoverableEmails = new List<BlockHeader>();

                ExtendedBlockHeader mf;
                // Each element of s is unboxed as a long, so an element of any other type throws.
                // The catch logs it and returns false.
                foreach (long offset in s)
                {
                    if (o.TryGetRecord(offset, out mf))
                    {
                        // A record whose Version equals this folder's ID belongs here. Its nested
                        // Items are not scanned in this branch, so matching nested headers inside
                        // an owned record are not added.
                        if (mf.Version == m_lFolderID)
                        {
                            BlockHeader objMailItem = new BlockHeader(mf);
                            m_lstRecoverableEmails.Add(objMailItem);
                            // A matched record with no nested items is removed from the reader, so
                            // later folders scanning the same offsets no longer find it. Records
                            // with nested items stay available.
                            if (mf.Items == null)
                                o.RemoveRecord(offset);
                        }
                        else
                        {
                            if (mf.Items != null)
                            {

                                // Nested headers are added one by one when their Version matches.
                                // Example: offset 100 is owned with no items and is added and
                                // removed. Offset 200 belongs elsewhere but holds two headers for
                                // this folder. Both are added, giving three headers.
                                foreach (ExtendedBlockHeader objInternal in mf.Items)
                                {
                                    if (objInternal.Version == m_lFolderID)
                                    {
                                        BlockHeader objMailItem = new BlockHeader(objInternal);
                                        m_lstRecoverableEmails.Add(objMailItem);
                                    }
                                }
                            }
                        }



                    }


                }

                return true;

            }
            catch (Exception exc)
            {
                // Uses the static logger, so it needs no reader instance. The method then reports
                // failure to the caller.
                PSTReaderManager.Logger.Error(exc.Message);
                PSTReaderManager.Logger.Error(exc.StackTrace);
                return false;
            }


        }

        #endregion

        #region * public methods *

        /// <summary>
        /// Gets all columns for Folder object
        /// </summary>
        /// <param name="il"></param>
        /// <param name="lstArray"></param>
        internal bool LoadSubFolders(ref DataTable il, out Folder[] lstArray)
        {
            // Builds one new Folder for each child row of this folder, using this folder's reader
            // to name the hex columns. The new folders have no reader, parent or child links.
            // GetItem on them returns false until a reader is set.
            DataRow rowContent;
            int column = 0;
            string sItemType = "";
            string sColumnName = "";
            lstArray = new Folder[0];

            // This will get only sub folders

            DataRow[] rows = il.Select(CryptoLoader.DecodeResourceString(3708)+ this.m_lFolderID.ToString());
            // Create list
            lstArray = new Folder[rows.Length];
            // With zero rows the method returns false, and lstArray is the empty array created
            // from the row count.
            if (rows == null || rows.Length == 0)
                return false;

            
            // Iterate through each rows and get corresponding values
            for (int x = 0; x < rows.Length; x++)
            {
                rowContent = rows[x];
                lstArray[x] = new Folder();
                for (int i = 0; i < rowContent.Table.Columns.Count; i++)
                {
                    try
                    {
                        // Unlike the DataRow constructor, DBNull cells are not skipped first. The
                        // string cast throws and only that column is dropped, which gives the same
                        // result. Empty strings are still assigned to the name and comment fields.
                        sColumnName = rowContent.Table.Columns[i].ColumnName;
                        switch (sColumnName)
                        {
                            case "0X0E38":
                                // As in the DataRow constructor, this method parses the ID cells
                                // from strings and column names as hex numbers. A cell that
                                // fails to parse throws, and only that column is
                                // skipped.
                                lstArray[x].m_lFolderID = long.Parse((string)rowContent["0X0E38"]);
                                break;
                            case "ParentID":
                                lstArray[x].m_lParentFolderID = long.Parse((string)rowContent["ParentID"]);
                                break;
                            case "AbsolutePath":
                                lstArray[x].m_sFolderAbsolutePath = (string)rowContent["AbsolutePath"];
                                break;
                            case "Deleted":
                                // As in the DataRow constructor, only the text "1" marks the
                                // folder deleted.
                                lstArray[x].m_IsDeleted = int.Parse((string)rowContent["Deleted"]) == 1;
                                break;


                            default:
                                {

                                    column = int.Parse(sColumnName, System.Globalization.NumberStyles.HexNumber);
                                    // Uses this folder's reader. If that reader is null, every hex
                                    // column throws and is skipped, so the new folders keep their
                                    // default name, comment, counts and type.
                                    if (reader.getItemNameFrmItemType(column, ref sItemType))
                                    {
                                        switch (sItemType)
                                        {
                                            case "PR_DISPLAY_NAME_W":
                                                lstArray[x].m_Name = (string)rowContent[sColumnName];
                                                break;
                                            case "PR_COMMENT_W":
                                                lstArray[x].m_sComment = (string)rowContent[sColumnName];
                                                break;
                                            case "PR_CONTENT_COUNT":
                                                lstArray[x].m_iTotalItems = int.Parse((string)rowContent[sColumnName]);
                                                break;
                                            case "PR_CONTENT_UNREAD":
                                                lstArray[x].m_iUnreadItems = int.Parse((string)rowContent[sColumnName]);
                                                break;
                                            case "PR_CONTAINER_CLASS_W":
                                                {
                                                    lstArray[x].m_sFolderType = (string)rowContent[sColumnName];
                                                    break;
                                                }
                                        }
                                    }
                                    break;

                                }


                        }//End of Switch(column)

                    }
                    catch (Exception)
                    {
                        continue;
                    }

                }//End of for(i)
            }//End of for(x)

            return true;


        }

        public bool GetParentFolder(out Folder p_FolderObj)
        {
            // Returns false with a null output when no parent has been linked, for example on a
            // root folder or on a copy made by the copy constructor.
            p_FolderObj = null;
            if (parentFolder != null)
                p_FolderObj = parentFolder;
            else
                return false;
            return true;
        }

        /// <summary>
        /// Gets the first sub folder of current folder instance
        /// </summary>
        /// <returns></returns>
        public bool GetFirstSubFolder(out Folder p_FirstSubFolder)
        {
            // Resets the shared cursor to 0 and returns true even when slot 0 holds null.
            p_FirstSubFolder = null;
            if (subFolderArray != null && subFolderArray.Length != 0)
            {
                // Return first folder instance
                p_FirstSubFolder = subFolderArray[0];
                m_iCurrSubFolderPos = 0;

                return true;
            }
            else
                return false;
        }

       
        
        /// <summary>
        /// Gets the next sub folder of current folder instance
        /// </summary>
        /// <returns></returns>
        public bool GetNextSubFolder(out Folder p_NextSubFolder)
        {
            p_NextSubFolder =null;
            // Walking starts at index 0 through GetFirstSubFolder. Each call moves the shared
            // position forward, and GetFirstSubFolder resets it, so a walk can be repeated.
            if (subFolderArray != null && subFolderArray.Length != 0 && subFolderArray.Length > (m_iCurrSubFolderPos + 1))
            {
                // Set the current folder position to next folder
                p_NextSubFolder = subFolderArray[++m_iCurrSubFolderPos];
                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Gets the folder 
        /// </summary>
        /// <returns></returns>
        public bool GetFolder(int p_Index, out Folder p_FirstSubFolder)
        {
            p_FirstSubFolder = null;
            // Reads by index without moving the walk cursor. It returns true for a null slot that
            // LinkSubFolders left unfilled.
            if (subFolderArray != null && subFolderArray.Length != 0 && p_Index >=0 && p_Index < subFolderArray.Length)
            {
                // Return first folder instance
                p_FirstSubFolder = subFolderArray[p_Index];
                return true;
            }
            else
                return false;
        }

       
        
        /// <summary>
        /// Gets specified item content from this folder.
        /// </summary>
        /// <param name="p_Index"></param>
        /// <param name="p_GenericObj"></param>
        /// <param name="p_iMailItemType"></param>
        /// <param name="p_oAttachFilter"></param>
        /// <returns></returns>
        public bool GetItem(int p_Index, out Object p_GenericObj, ref int p_iMailItemType, AttachFilterOptions p_oAttachFilter)
        {
            p_GenericObj = null;
            // The type code is cleared before recovery. recoverItem is expected to write the real
            // code, which then chooses the conversion below.
            p_iMailItemType = 0;

            // This first guard accepts an index equal to Count. The check inside the reader branch
            // allows only indices below Count, so such an index ends at that else branch and
            // returns false.
            if (!((m_lstRecoverableEmails != null && (m_lstRecoverableEmails.Count>0) && (p_Index >= 0) && (p_Index <= m_lstRecoverableEmails.Count))))
                return false;

            // Get the corresponding message item internal for given index
            DataTable dtVerion = null;
            DataTable dtProps = null;
            DataTable dtMatchingStrs = null;
            DataRow drMsgItem = null;
            BlockHeader objMsgInternal = null;
            ExtendedBlockHeader objMsgInternalToSend = null;

            if (reader != null)
            {

                if (m_lstRecoverableEmails != null && p_Index < m_lstRecoverableEmails.Count)
                {
                    objMsgInternal = m_lstRecoverableEmails[p_Index]; 
                    
                    // Each call wraps the stored header in a new ExtendedBlockHeader with a second
                    // argument of 0, so nothing is cached between calls for the same index.
                    objMsgInternalToSend = new ExtendedBlockHeader(objMsgInternal,0);
                }
                else
                    return false;

                dtVerion = new DataTable();
                // The row comes from a new empty table and is passed by ref, so recoverItem can
                // fill it or replace it. It returns the property tables through the out
                // parameters.
                drMsgItem = dtVerion.NewRow();

                // Since we need to deal with filters we need to send it the low level function
                if (!reader.recoverItem(objMsgInternalToSend, ref drMsgItem, out dtProps, out dtMatchingStrs, ref p_iMailItemType, p_oAttachFilter))
                    return false;

            }
            else
                return false;

            // Convert to appropriate message item

            try
            {
                bool bFriend = false;

                // With an initialized reader, each type is converted through MailRecordSet and a
                // mapper whose constructor fills the item. The mapper variable is not read
                // afterwards. Otherwise the item classes are built directly from the checksum and
                // the raw tables.
                if (reader != null && reader.IsInitialized)
                    bFriend = true;

                // A code that matches none of the constants, including 0, leaves the output null,
                // so the method returns false.
                switch (p_iMailItemType)
                {
                    case MESSAGE_TYPE_MAIL:
                        if (bFriend)
                        {
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            SysMessagingMailMapper objMapper = new SysMessagingMailMapper(objConvertor);
                            p_GenericObj = objConvertor.MailItem;
                        }
                        else
                        {
                            p_GenericObj = new EmailItem(objMsgInternalToSend.Checksum, drMsgItem, dtProps, dtMatchingStrs);
                        }
                        break;
                    case MESSAGE_TYPE_CONTACT:
                        if (bFriend)
                        {
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            SysMessagingContactMapper objMapper = new SysMessagingContactMapper(objConvertor);
                            p_GenericObj = objConvertor.Contact;
                        }
                        else
                        {
                            p_GenericObj = new ContactItem(objMsgInternalToSend.Checksum, drMsgItem, dtProps);
                        }
                        break;
                    case MESSAGE_TYPE_APPOINTMENT:
                        if (bFriend)
                        {
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            SysAppointmentMapper objMapper = new SysAppointmentMapper(objConvertor);
                            p_GenericObj = objConvertor.Appointment;
                        }
                        else
                        {
                            p_GenericObj = new AppointmentItem(objMsgInternalToSend.Checksum, drMsgItem, dtProps, dtMatchingStrs);
                        }
                        break;
                    case MESSAGE_TYPE_NOTE:
                        if (bFriend)
                        {
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            SysMessagingNoteMapper objMapper = new SysMessagingNoteMapper(objConvertor);
                            p_GenericObj = objConvertor.Note;
                        }
                        else
                        {
                            p_GenericObj = new NoteItem(objMsgInternalToSend.Checksum, drMsgItem, dtProps);
                        }
                        break;
                    case MESSAGE_TYPE_TASK:
                        if (bFriend)
                        {
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            SysMessagingTaskMapper objMapper = new SysMessagingTaskMapper(objConvertor);
                            p_GenericObj = objConvertor.Task;
                        }
                        else
                        {
                            // Tasks take the MailRecordSet path even without an initialized
                            // reader. The mapper is created only for the work its constructor
                            // does.
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            new SysMessagingTaskMapper(objConvertor);
                            p_GenericObj = objConvertor.Task;
                        }
                        break;
                    case MESSAGE_TYPE_JOURNAL:
                        if (bFriend)
                        {
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            SysMessagingJournalMapper objMapper = new SysMessagingJournalMapper(objConvertor);
                            p_GenericObj = objConvertor.Journal;
                        }
                        else
                        {
                            p_GenericObj = new JournalItem(objMsgInternalToSend.Checksum, drMsgItem, dtProps);
                        }
                        break;
                    case MESSAGE_TYPE_DISTLIST:
                        if (bFriend)
                        {
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            SysMessagingDistListMapper objMapper = new SysMessagingDistListMapper(objConvertor);
                            p_GenericObj = objConvertor.DistList;
                        }
                        else
                        {
                            // Distribution lists also take the mapper path in both branches, as
                            // tasks do.
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            new SysMessagingDistListMapper(objConvertor);
                            p_GenericObj = objConvertor.DistList;
                        }
                        break;

                }

            }
            catch (Exception )
            {
            }

            // An exception during conversion is swallowed, and any type that produced no object
            // reports failure here.
            if (p_GenericObj == null)
                return false;


            return true;


        }

        internal bool TryGetEmail(int i, out ExtendedBlockHeader objMsgInternalToSend)
        {
            bool bRetVal = false;
            objMsgInternalToSend = null;

            try
            {
                // Uses the same index bounds as GetItem, so an index equal to Count passes this
                // check. It fails the inner check and returns false.
                if (!((m_lstRecoverableEmails != null && (m_lstRecoverableEmails.Count > 0) && (i >= 0) && (i <= m_lstRecoverableEmails.Count))))
                    return false;

                // Get the corresponding message item internal for given index
             
                BlockHeader objMsgInternal = null;

                    if (m_lstRecoverableEmails != null && i < m_lstRecoverableEmails.Count)
                    {
                        objMsgInternal = m_lstRecoverableEmails[i];

                        // Wraps the header the same way GetItem does but does not contact the
                        // reader. The result can be used without recovering the item.
                        objMsgInternalToSend = new ExtendedBlockHeader(objMsgInternal, 0);
                        bRetVal = true;
                    }

            }
            catch (Exception )
            {
            
            }


            return bRetVal;
        }

        /// <summary>
        /// A mail counts as blank only when the send and receive dates are MinValue, To and both
        /// sender fields are empty, Size is 0 and there are no attachments. In addition, either all
        /// four bodies are empty or the HTML or RTF body is shorter than 20 characters.
        /// </summary>
        private bool CheckParameters(TORTEZA.SysMessagingItems.Mail objRetItem)
        {
            bool isBlankMail = false;

                if (objRetItem.SentOn == DateTime.MinValue &&
                   objRetItem.ReceivedDateTime == DateTime.MinValue &&
                   string.IsNullOrEmpty(objRetItem.To) &&
                   string.IsNullOrEmpty(objRetItem.SenderEmailAddress) &&
                   string.IsNullOrEmpty(objRetItem.SenderName) &&
                   objRetItem.Size == 0
                   )
                {
                    // Check for attachment for blank Mail
                    if (objRetItem.Attachments == null || objRetItem.Attachments.Count == 0)
                    {

                        // Check for body for blank Mail
                        if (string.IsNullOrEmpty(objRetItem.HTMLBody) &&
                            string.IsNullOrEmpty(objRetItem.RTFBody) &&
                            string.IsNullOrEmpty(objRetItem.Body) &&
                            string.IsNullOrEmpty(objRetItem.BodyPrefix)
                            )
                        {
                            isBlankMail = true;
                        }
                        else // If body has very little data then it is also considered as Blank Mail
                        {
                            bool bIsBlank = false;
                            // Only the HTML and RTF lengths are tested. For example, an empty HTML
                            // and RTF body with a plain Body of "x" is not blank, while an
                            // HTMLBody of "<p></p>" (7 characters) is blank.
                            if (!string.IsNullOrEmpty(objRetItem.HTMLBody) && objRetItem.HTMLBody.Length < 20)
                                bIsBlank = true;
                            if (!string.IsNullOrEmpty(objRetItem.RTFBody) && objRetItem.RTFBody.Length < 20)
                                bIsBlank = true;

                            if (bIsBlank)
                                isBlankMail = true;

                        }
                    }
                }

            return isBlankMail;
        }


        /// <summary>
        /// Gets specified item content from this folder.
        /// </summary>
        /// <param name="p_Index"></param>
        /// <param name="p_GenericObj"></param>
        /// <param name="p_iMailItemType"></param>
        /// <param name="p_oAttachFilter"></param>
        /// <param name="p_objParams"></param>
        /// <returns></returns>
        public bool GetItem(int p_Index, out Object p_GenericObj, ref int p_iMailItemType, AttachFilterOptions p_oAttachFilter, GetParams p_objParams)
        {
            // Follows the same steps as the overload above. It also passes p_objParams to
            // recoverItem and can reject blank mails in the initialized-reader path.
            p_GenericObj = null;
            p_iMailItemType = 0;

            if (!((m_lstRecoverableEmails != null && (m_lstRecoverableEmails.Count>0) && (p_Index >= 0) && (p_Index <= m_lstRecoverableEmails.Count))))
                return false;

            // Get the corresponding message item internal for given index
            DataTable dtVerion = null;
            DataTable dtProps = null;
            DataTable dtMatchingStrs = null;
            DataRow drMsgItem = null;
            BlockHeader objMsgInternal = null;
            ExtendedBlockHeader objMsgInternalToSend = null;

            if (reader != null)
            {

                if (m_lstRecoverableEmails != null && p_Index < m_lstRecoverableEmails.Count)
                {
                    objMsgInternal = m_lstRecoverableEmails[p_Index]; 
                    
                    objMsgInternalToSend = new ExtendedBlockHeader(objMsgInternal,0);
                }
                else
                    return false;

                dtVerion = new DataTable();
                drMsgItem = dtVerion.NewRow();

                // Since we need to deal with filters we need to send it the low level function
                if (!reader.recoverItem(objMsgInternalToSend, ref drMsgItem, out dtProps, out dtMatchingStrs, ref p_iMailItemType, p_oAttachFilter, p_objParams))
                    return false;

            }
            else
                return false;

            // Convert to appropriate message item

            try
            {
                
                bool bFriend = false;
                bool bCheckBlankMail = false;

                if (reader != null && reader.IsInitialized)
                    bFriend = true;


                // The blank check applies to type 0 rows with more than 5 columns and to rows of
                // any type with 6 to 19 columns. Type 0 is also relabelled as mail here. Example:
                // a type 0 row with 25 columns becomes mail and is checked. A type 0 row with 3
                // columns stays 0, produces no item and returns false.
                if ((p_iMailItemType == 0 && drMsgItem != null && drMsgItem.ItemArray != null && drMsgItem.ItemArray.Length > 5) ||
                    (drMsgItem != null && drMsgItem.ItemArray != null && drMsgItem.ItemArray.Length > 5 && drMsgItem.ItemArray.Length <20))
                {
                    if (p_iMailItemType == 0)
                        p_iMailItemType = MESSAGE_TYPE_MAIL;

                    bCheckBlankMail = true;
                }

                switch (p_iMailItemType)
                {
                    case MESSAGE_TYPE_MAIL:
                        if (bFriend)
                        {
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            SysMessagingMailMapper objMapper = new SysMessagingMailMapper(objConvertor);
                            p_GenericObj = objConvertor.MailItem;

                            // A size of 0 becomes 1. Unlike CheckParameters, the blank test below
                            // looks at Subject instead of Size, so this change does not affect it.
                            if (objConvertor.MailItem.Size == 0)
                                objConvertor.MailItem.Size = 1;
                            if (bCheckBlankMail)
                            {
                                // Blank mails are rejected only here, in the initialized-reader
                                // path; EmailItem objects are never filtered. When false is
                                // returned below, p_GenericObj already holds the mail object.
                                if (objConvertor.MailItem.SentOn == DateTime.MinValue &&
                                    objConvertor.MailItem.ReceivedDateTime == DateTime.MinValue &&
                                    string.IsNullOrEmpty(objConvertor.MailItem.To) &&
                                    string.IsNullOrEmpty(objConvertor.MailItem.SenderEmailAddress) &&
                                    string.IsNullOrEmpty(objConvertor.MailItem.SenderName) &&
                                    string.IsNullOrEmpty(objConvertor.MailItem.Subject)
                                    )
                                {
                                    // Check for attachment for blank Mail
                                    if (objConvertor.MailItem.Attachments == null || objConvertor.MailItem.Attachments.Count == 0)
                                    {

                                        // Check for body for blank Mail
                                        if (string.IsNullOrEmpty(objConvertor.MailItem.HTMLBody) &&
                                            string.IsNullOrEmpty(objConvertor.MailItem.RTFBody) &&
                                            string.IsNullOrEmpty(objConvertor.MailItem.Body) &&
                                            string.IsNullOrEmpty(objConvertor.MailItem.BodyPrefix)
                                            )
                                        {

                                            return false;
                                        }
                                        else // If body has very little data then it is also considered as Blank Mail
                                        {
                                            bool bIsBlank = false;
                                            // Example: an HTMLBody of "<html></html>" has 13
                                            // characters and is treated as blank. A body of 20
                                            // characters or more is kept.
                                            if (!string.IsNullOrEmpty(objConvertor.MailItem.HTMLBody) && objConvertor.MailItem.HTMLBody.Length < 20)
                                                bIsBlank = true;
                                            if (!string.IsNullOrEmpty(objConvertor.MailItem.RTFBody) && objConvertor.MailItem.RTFBody.Length < 20)
                                                bIsBlank = true;

                                            if (bIsBlank)
                                                return false;

                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            p_GenericObj = new EmailItem(objMsgInternalToSend.Checksum, drMsgItem, dtProps, dtMatchingStrs);
                        }
                        break;
                    case MESSAGE_TYPE_CONTACT:
                        if (bFriend)
                        {
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            SysMessagingContactMapper objMapper = new SysMessagingContactMapper(objConvertor);
                            p_GenericObj = objConvertor.Contact;
                        }
                        else
                        {
                            p_GenericObj = new ContactItem(objMsgInternalToSend.Checksum, drMsgItem, dtProps);
                        }
                        
                        break;
                    case MESSAGE_TYPE_APPOINTMENT:
                        if (bFriend)
                        {
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            SysAppointmentMapper objMapper = new SysAppointmentMapper(objConvertor);
                            p_GenericObj = objConvertor.Appointment;
                        }
                        else
                        {
                            p_GenericObj = new AppointmentItem(objMsgInternalToSend.Checksum, drMsgItem, dtProps, dtMatchingStrs);
                        }
                        break;
                    case MESSAGE_TYPE_NOTE:
                        if (bFriend)
                        {
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            SysMessagingNoteMapper objMapper = new SysMessagingNoteMapper(objConvertor);
                            p_GenericObj = objConvertor.Note;
                        }
                        else
                        {
                            p_GenericObj = new NoteItem(objMsgInternalToSend.Checksum, drMsgItem, dtProps);
                        }
                        
                        break;
                    case MESSAGE_TYPE_TASK:
                        if (bFriend)
                        {
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            SysMessagingTaskMapper objMapper = new SysMessagingTaskMapper(objConvertor);
                            p_GenericObj = objConvertor.Task;
                        }
                        else
                        {
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            new SysMessagingTaskMapper(objConvertor);
                            p_GenericObj = objConvertor.Task;
                        }
                       
                        break;
                    case MESSAGE_TYPE_JOURNAL:
                        if (bFriend)
                        {
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            SysMessagingJournalMapper objMapper = new SysMessagingJournalMapper(objConvertor);
                            p_GenericObj = objConvertor.Journal;
                        }
                        else
                        {
                            p_GenericObj = new JournalItem(objMsgInternalToSend.Checksum, drMsgItem, dtProps);
                        }
                        
                        break;
                    case MESSAGE_TYPE_DISTLIST:
                        if (bFriend)
                        {
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            SysMessagingDistListMapper objMapper = new SysMessagingDistListMapper(objConvertor);
                            p_GenericObj = objConvertor.DistList;
                        }
                        else
                        {
                            ItemMapping.MailRecordSet objConvertor = new ItemMapping.MailRecordSet(drMsgItem, dtProps, dtMatchingStrs);
                            new SysMessagingDistListMapper(objConvertor);
                            p_GenericObj = objConvertor.DistList;
                        }
                        break;

                }
            }
            catch (Exception exc)
            {
                // Conversion errors are logged rather than thrown. Whether the call succeeds
                // depends only on whether an object was assigned before the error.
                PSTReaderManager.Logger.Error(exc.Message);
                PSTReaderManager.Logger.Error(exc.StackTrace);
            }

            if (p_GenericObj == null)
                return false;

            return true;


        }
        #endregion
        #region * private variables *
        /// <summary>
        /// These codes are compared with the value recoverItem writes into the type parameter. A
        /// code not listed here produces no item from either GetItem overload.
        /// </summary>
        private const int MESSAGE_TYPE_CONTACT = 1;
        private const int MESSAGE_TYPE_APPOINTMENT = 2;
        private const int MESSAGE_TYPE_DISTLIST = 3;
        private const int MESSAGE_TYPE_MAIL = 4;
        private const int MESSAGE_TYPE_NOTE = 5;
        private const int MESSAGE_TYPE_TASK = 6;
        private const int MESSAGE_TYPE_JOURNAL = 13;

        private bool m_HasSubFolder;
        private bool m_IsDeleted;
        private int m_iTotalItems;
        private int m_iUnreadItems;
        /// <summary>
        /// Cursor into subFolderArray, set to 0 by GetFirstSubFolder and moved forward by
        /// GetNextSubFolder.
        /// </summary>
        private int m_iCurrSubFolderPos;
        /// <summary>
        /// Matched against header and record Version values in LoadEmails, used as the dictionary
        /// key in LoadEmailsFromReader and compared in LinkSubFolders.
        /// </summary>
        private long m_lFolderID;
        private long m_lParentFolderID;
        private string m_Name;
        private string m_sFolderAbsolutePath;
        private string m_sComment;
        private string m_sFolderType;

        /// <summary>
        /// Null until it is loaded or added to. It may be the same list object as the one in a
        /// copied folder or in the reader's dictionary entry.
        /// </summary>
        private List<BlockHeader> m_lstRecoverableEmails;
        /// <summary>
        /// Child folder IDs filled by LoadChildIds or AddSubFolder. LinkSubFolders turns them into
        /// subFolderArray in the same order.
        /// </summary>
        private List<long> m_lstAllFolder;
        
        /// <summary>
        /// Written only by AddSubFolder. The navigation methods and the subfolder count read
        /// subFolderArray instead.
        /// </summary>
        internal List<Folder> subFolders;

        /// <summary>
        /// The source for the subfolder count and for all navigation methods. Slots may be null
        /// when a child ID had no matching folder.
        /// </summary>
        internal Folder[] subFolderArray;
        internal Folder parentFolder;

        /// <summary>
        /// Null after ResetFolder and the parameterless constructor. GetItem returns false and
        /// LoadEmailsFromReader does nothing until a reader is assigned.
        /// </summary>
        internal PSTReaderManager reader;

        #endregion
    }
}

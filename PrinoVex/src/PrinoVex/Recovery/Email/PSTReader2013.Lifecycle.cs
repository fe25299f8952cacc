/*
 * Opens, scans and closes a PST reader for the 2013 format, and resolves folders by ID or path
 * once a scan has finished. Each constructor checks a caller key against a decoded resource
 * string, sets up logging, and calls Close to reset the shared caches before any other state is
 * set. Open drives the scan, filling m_dTblFolders and m_FolderObj, which the folder lookups later
 * match row by row. The other private and internal helpers check on-disk page headers and
 * trailers, locate the header marker, and test per-block allocation bits.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Data;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using Blocks.Extended;
using Cryptography.Loader;
using Formats;
using PstIndex;
using Records.ItemRecord;
namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader2013 : PSTReaderManager
    {
        #region Constructor
        /// <summary>
        /// Builds an unopened reader with IsInitialized false; no file is loaded until Open is
        /// called.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PSTReader2013(string p_strkey)
        {


            // A null or empty key throws here, before the key comparison or any logging setup
            // runs.
            if (string.IsNullOrEmpty(p_strkey)) throw new ArgumentNullException(p_strkey);

            // Any key that differs from the decoded resource string fails with a plain Exception,
            // so no state is touched.
            if (!CryptoLoader.DecodeResourceString(20148).Equals(p_strkey))
                throw new Exception();

            // Reads the xml configuration file where the various settings for the 
            // log4net is stored.
            log4net.Config.XmlConfigurator.Configure();
            // Close is called for its side effects: it creates the empty lists, tables and
            // dictionaries that the scan code fills later.
            this.Close();
            this.m_FolderObj = null;
            PSTReaderManager.IsCancelled = false;
            this.IsInitialized = false;
        }

        /// <summary>
        /// Builds a 2013-format reader that works from a temp folder; the flag decides whether it
        /// gets its own reader ID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PSTReader2013
            (bool p_bIsIReadersInstance, string p_strTempFolderPath, string p_strkey)
        {


            if (string.IsNullOrEmpty(p_strkey)) throw new ArgumentNullException(p_strkey);

            if (!CryptoLoader.DecodeResourceString(20148).Equals(p_strkey))
                throw new Exception();

            // Reads the xml configuration file where the various settings for the 
            // log4net is stored.
            log4net.Config.XmlConfigurator.Configure();
            this.Close();
            this.m_FolderObj = null;
            PSTReaderManager.IsCancelled = false;
            this.IsInitialized = p_bIsIReadersInstance;
            m_StrFileFormat = BitFormat.Format2013Bit.ToString();
            this.m_strTempFolderPath = p_strTempFolderPath;
            // A fresh GUID string becomes the reader ID only when IsInitialized is true; otherwise
            // m_strReaderID keeps its prior value.
            if (this.IsInitialized)
            {
                m_objInstanceGuid = Guid.NewGuid();
                m_strReaderID = Convert.ToString(m_objInstanceGuid);
            }
        }

        /// <summary>
        /// Same as the temp-folder constructor, but it also takes block offsets and sizes supplied
        /// by the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PSTReader2013
          (bool p_bIsIReadersInstance, string p_strTempFolderPath, string p_strkey, List<long> p_lngOffsets, List<long> p_lngSizes)
        {


            if (string.IsNullOrEmpty(p_strkey)) throw new ArgumentNullException(p_strkey);

            if (!CryptoLoader.DecodeResourceString(20148).Equals(p_strkey))
                throw new Exception();

            // Reads the xml configuration file where the various settings for the 
            // log4net is stored.
            log4net.Config.XmlConfigurator.Configure();
            this.Close();
            // These are set after Close; the Close shown here does not reset BlockOffsets or
            // FileSizes.
            BlockOffsets = p_lngOffsets;
            FileSizes = p_lngSizes;
            this.m_FolderObj = null;
            PSTReaderManager.IsCancelled = false;
            this.IsInitialized = p_bIsIReadersInstance;
            m_StrFileFormat = BitFormat.Format2013Bit.ToString();
            this.m_strTempFolderPath = p_strTempFolderPath;
            if (this.IsInitialized)
            {
                m_objInstanceGuid = Guid.NewGuid();
                m_strReaderID = Convert.ToString(m_objInstanceGuid);
            }
        }

        /// <summary>
        /// Sets only the key check, the reset and the IsInitialized flag; it does not set the file
        /// format or the temp folder.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PSTReader2013(bool p_bIsIReadersInstance, string p_strkey)
        {


            if (string.IsNullOrEmpty(p_strkey)) throw new ArgumentNullException(p_strkey);

            if (!CryptoLoader.DecodeResourceString(20148).Equals(p_strkey))
                throw new Exception();

            // Reads the xml configuration file where the various settings for the 
            // log4net is stored.
            log4net.Config.XmlConfigurator.Configure();
            this.Close();
            this.m_FolderObj = null;
            PSTReaderManager.IsCancelled = false;
            this.IsInitialized = p_bIsIReadersInstance;
        }

        /// <summary>
        /// Builds the reader and opens the named file at once in fast mode, without recovering
        /// deleted items.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PSTReader2013(string strFileName, string p_strkey)
        {


            if (string.IsNullOrEmpty(p_strkey)) throw new ArgumentNullException(p_strkey);

            if (!CryptoLoader.DecodeResourceString(20148).Equals(p_strkey))
                throw new Exception();

            // Reads the xml configuration file where the various settings for the 
            // log4net is stored.
            log4net.Config.XmlConfigurator.Configure();
            this.IsInitialized = false;
            this.Close();
            // With bThoroughScan false, Open takes the LoadFolders path; the constructor does not
            // expose its return value.
            Open(strFileName, false, false);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Close the PST file.
        /// </summary>
        /// <returns>Returns true is the PST file closed successfully otherwise false.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Close()
        {
            // Resets every per-file cache to a new empty instance, so the next Open starts with no
            // leftover nodes, leaves or items.
            try
            {
                //Folder Object
                this.m_FolderObj = null;
                PSTReaderManager.IsCancelled = false;
                DescriptorNodeOffsets = new List<long>();
                IndexNodeOffsets = new List<long>();
                extraIds = new List<long>();
                m_dTblFolders = new DataTable();
                hasMessages = false;
                hasAttachments = false;
                nodeCacheByOffset = new Dictionary<long, RecordBase>();
                leafByRecordId = new Dictionary<long, ExtendedBlockHeader>();
                itemByTypeId = new Dictionary<int, ItemInfo>();
                // The log line is written before FilePath is cleared, so it still names the file
                // being closed.
                PSTReaderManager.Logger.Info(CryptoLoader.DecodeResourceString(20228) + FilePath + CryptoLoader.DecodeResourceString(20256));
                FilePath = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                FilePath = string.Empty;
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Reads a 24-byte page header at i_lngOffSet and, when it looks valid, returns a
        /// RecordBase whose Kind is the page type and whose Offset2 is the computed page start.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool TryReadPageNode(long i_lngOffSet, out long o_lngNbtentries, out RecordBase o_objNodeID)
        {
            bool blnRetVal = false;
            o_objNodeID = null;
            o_lngNbtentries = 0;

            // The header is 24 bytes: a ushort type at byte 0, six skipped bytes, and an Int64
            // entry count at byte 8.
            short sPageSize = 24;

            try
            {
                byte[] byBTPage = null;

                if (ReadData(i_lngOffSet, sPageSize, out byBTPage))
                {
                    ushort ushtPageType = 8192;
                    ushort ushtminPageType = 64;

                    MemoryStream objMemstream = new MemoryStream(byBTPage);
                    BinaryReader objBinReader = new BinaryReader(objMemstream);

                    ushort ushtTempPageType = objBinReader.ReadUInt16();

                    // The type is accepted only in the range 64 to 8192 inclusive; anything else
                    // leaves the result false and the outputs at their defaults.
                    if (ushtTempPageType >= ushtminPageType && ushtTempPageType <= ushtPageType)
                    {
                        objMemstream.Position += 6;

                        o_lngNbtentries = (objBinReader.ReadInt64());

                        // The entry count must be a positive multiple of 4; for example 8 passes,
                        // while 6 or 0 fail.
                        if (o_lngNbtentries >= 4 && o_lngNbtentries % 4 == 0)
                        {
                            o_objNodeID = new RecordBase();
                            o_objNodeID.Kind = ushtTempPageType;

                            long pageTrailerStartOffSet = i_lngOffSet + sPageSize;
                            // Offset2 is the end of the header minus the span that AlignToBlock
                            // returns for this kind. validatePageTrailer adds that span back to
                            // locate the same 24 bytes.
                            o_objNodeID.Offset2 = pageTrailerStartOffSet - AlignToBlock(ushtTempPageType, sPageSize, 512L);

                            blnRetVal = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return blnRetVal;
        }

        /// <summary>
        /// Checks the 24 bytes that end at Offset2 plus the aligned span: the ushort type must
        /// equal Kind and the Int64 at byte 8 must equal p_lID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override bool validatePageTrailer(RecordBase nodeToValidate, long p_lID)
        {
            MemoryStream objMemstream = null;
            BinaryReader objBinReader = null;
            byte[] bytArr = null;
            bool blnRetVal = false;

            short sPageSize = 24;

            try
            {
                // Called with the same kind, 24 and 512 as in TryReadPageNode, this gives the same
                // span. Worked example: for a node read at offset O, Offset2 + span - 24 equals O,
                // so the same header is re-read.
                long lOffsetTocheck = AlignToBlock(nodeToValidate.Kind, sPageSize, 512L);

                // Rejects a trailer that would run past fileSize, with no read attempted.
                if (nodeToValidate.Offset2 + lOffsetTocheck > fileSize)
                    blnRetVal = false;
                else
                {
                    long lOffset = nodeToValidate.Offset2 + lOffsetTocheck - sPageSize;

                    // The result of ReadData is not checked here. A null buffer makes the
                    // MemoryStream constructor throw, and the catch then returns false.
                    ReadData(lOffset, sPageSize, out bytArr);
                    objMemstream = new MemoryStream(bytArr);
                    objBinReader = new BinaryReader(objMemstream);

                    ushort ushtType = objBinReader.ReadUInt16();

                    objMemstream.Position += 6;

                    long lngOffSetInFile = objBinReader.ReadInt64();

                    if (ushtType != nodeToValidate.Kind || lngOffSetInFile != p_lID)
                        blnRetVal = false;
                    else if (ushtType == nodeToValidate.Kind && lngOffSetInFile == p_lID)
                        blnRetVal = true;
                }
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                return false;
            }
            finally
            {
                // Both readers are closed in finally, so they are released on the success,
                // mismatch and exception paths.
                bytArr = null;
                if (objBinReader != null)
                {
                    objBinReader.Close();
                    objBinReader = null;
                }
                if (objMemstream != null)
                {
                    objMemstream.Close();
                    objMemstream = null;
                }
            }
            return blnRetVal;
        }

        /// <summary>
        /// It return to the calling application whether the item 
        /// found at a particular offset of a particulat size is 
        /// permanently deleted.
        /// </summary>
        /// <param name="p_lOffset">offset of an item in a pst file.</param>
        /// <param name="p_iSize">size of the item</param>
        /// <returns>
        /// True in case the item is deleted permanently in outlook. If the item is not
        /// deleted permanently in outlook or if any exception occurs it returns false.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool isItemDeletedPermanently(long p_lOffset, int p_iSize)
        {
            // Tests one bit in the map page at the start of the block that holds p_lOffset; a zero
            // bit is reported as deleted. Failures are logged and return false.
            bool isDeleted = false;
            // read from offset
            int iOffset = 139264;

            // offset for the next page
            int iNextPageOffset = 16678912;
            try
            {
                // determine the block
                long currentBlockNumber = (p_lOffset - iOffset) / iNextPageOffset;
                // Blocks start at 139264 and repeat every 16678912 bytes. Worked example: for
                // p_lOffset = 139264 + 16678912 + 9728, the block number is 1 and blockOffset is
                // 16818176.
                long blockOffset = iOffset + currentBlockNumber * iNextPageOffset;

                // Only the first 4096 bytes of the block are read. Continuing the example,
                // offsetFromBlockStart 9728 gives pageNumber 2 and ByteNumberInPage (9728/512)%8 =
                // 3.
                byte[] buffer = null;
                if (ReadData(blockOffset, 4096, out buffer))
                {
                    // OfsetFromBlockStart
                    long offsetFromBlockStart = p_lOffset - blockOffset;

                    //  find the offset the flag is located
                    int pageNumber = (int)(offsetFromBlockStart / 4096);

                    // find the byte offset within the page
                    int ByteNumberInPage = (int)((offsetFromBlockStart / 512) % 8);

                    // read the bit
                    UInt16 sNumber = BitConverter.ToUInt16(buffer, pageNumber);
                    // The UInt16 read at byte index pageNumber is shifted left by 8, which moves
                    // the byte at that index into the high byte; the byte after it is dropped.
                    sNumber = (UInt16)(sNumber << (UInt16)8);
                    UInt16 shtNumber2 = 0x8000;

                    // The mask starts at 0x8000 and moves right by ByteNumberInPage. In the
                    // example it becomes 0x1000, which tests the fourth bit from the top of
                    // buffer[2].
                    if (ByteNumberInPage > 0)
                        shtNumber2 = (UInt16)(shtNumber2 >> ByteNumberInPage);
                    if ((sNumber & shtNumber2) == 0)
                        isDeleted = true;

                }
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.Message);
            }
            return isDeleted;
        }

        /// <summary>
        /// Looks for the marker 33924 at the expected position 143336 in the first 256000 bytes. If
        /// it is not there, scans for it and stores the shift in pageOffset.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool LocateHeaderOffset()
        {
            byte[] bytBuffHeaderSection1;
            long x = 143336;
            UInt32 symbol;
            UInt64 xyz;
            int i;

            System.IO.Stream objStream_Local = null;
            BinaryReader objreader2 = null;
            try
            {
                // When a source reader exists, its stream position is reset to 0 and left just
                // past the bytes read.
                if (sourceReader != null)
                {
                    sourceReader.BaseStream.Position = 0;
                    bytBuffHeaderSection1 = sourceReader.ReadBytes(256000);
                }
                else
                {
                    ReadData(0, 256000, out bytBuffHeaderSection1);
                }
                objStream_Local = new MemoryStream(bytBuffHeaderSection1);

                objreader2 = new BinaryReader(objStream_Local);

                objStream_Local.Seek(x, SeekOrigin.Begin);
                symbol = objreader2.ReadUInt32();
                // An exact hit returns at once and leaves pageOffset unchanged. A buffer shorter
                // than 143340 bytes throws here, and the method returns false.
                if (symbol == 33924u)
                {
                    return true;
                }

                // Checks every byte position, not only aligned ones, and stops 16 bytes before the
                // end so the 4-byte and 8-byte reads below stay inside the buffer.
                for (i = 0; i < objStream_Local.Length - 16; i++)
                {
                    objStream_Local.Seek(i, SeekOrigin.Begin);
                    symbol = objreader2.ReadUInt32();
                    if (symbol == 33924u)
                    {
                        // The four bytes after the marker are skipped, so the UInt64 is read from
                        // i + 8 and must equal 139264 to count as a match.
                        objStream_Local.Seek(4, SeekOrigin.Current);
                        xyz = objreader2.ReadUInt64();
                        // Matches before or after the expected position give a negative or
                        // positive pageOffset. For example, a marker at 143848 gives 512. A match
                        // at exactly 143336 was already handled above.
                        if (i < x)
                        {
                            if (xyz == 139264ul)
                            {
                                pageOffset = i - x;
                                break;
                            }
                        }
                        else if (i > x)
                        {
                            if (xyz == 139264ul)
                            {
                                pageOffset = i - x;
                                break;
                            }
                        }
                    }
                }
                // symbol holds the last value read, so the result is true after a break, and
                // otherwise only if the final position checked held the marker.
                if (symbol == 33924u)
                    return true;
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Open a PST file in a way that it can be read by using the functions provided here.
        /// </summary>
        /// <param name="strFileName">
        /// File path with file name of the PST to be loaded.
        /// </param>
        /// <param name="bThoroughScan">
        /// Sets if a thorough scan is to be carried out or a fast scan.
        /// </param>
        /// <param name="bRecoverDeletedItems">
        /// True when the process should recover only permanently deleted items.  
        /// If False then it recovers all the items even which are not permanently deleted.
        /// </param>
        /// <returns>True in case the PST is open successfully otherwise False.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Open(string strFileName, bool bThoroughScan, bool bRecoverDeletedItems)
        {
            // Stays true unless the chosen load step fails; a cancelled scan or an exception
            // returns false directly.
            bool OldPSTFlg = true;
            try
            {
                scanMode = 0;

                FilePath = strFileName;
                // The source is loaded before the mailbox-found event fires and before InitVars,
                // so handlers and the scan see the new file.
                LoadSourceFile(strFileName);
                if (IsInitialized)
                    RaiseMailBoxFoundEvent();
                // initialize the variables to their default values
                InitVars();

                ScanFile(strFileName);
                // When the scan is cancelled, the method returns without ClearVars and without the
                // 100 percent progress callbacks.
                if (PSTReaderManager.IsCancelled)
                {
                    return false;
                }
                // The scan flags are stored in hasMessages and hasAttachments, which Close later
                // resets to false.
                hasMessages = bThoroughScan;
                hasAttachments = bRecoverDeletedItems;
                // A thorough scan is finished by IsReady; a fast scan builds the folder list with
                // LoadFolders.
                if (bThoroughScan)
                {
                    if (OldPSTFlg && !IsReady())
                        OldPSTFlg = false;
                }
                else if (!bThoroughScan)
                {
                    if (OldPSTFlg && !LoadFolders())
                        OldPSTFlg = false;
                }
                // ClearVars runs whether or not the load step succeeded.
                ClearVars();
                // The 100 percent notices go to the item handler and the reader percentage only on
                // success.
                if (OldPSTFlg && itemFoundHandler != null)
                {
                    itemFoundHandler(100, 0);
                }
                if (OldPSTFlg)
                    updateReaderPercentage(100);
                // This info line is written on success and on failure alike; only an exception
                // skips it.
                PSTReaderManager.Logger.Info(CryptoLoader.DecodeResourceString(20300) + strFileName + CryptoLoader.DecodeResourceString(20328));
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
                return false;
            }
            return OldPSTFlg;
        }

        /// <summary>
        /// Returns a Folder object having all the folders in the pst file.
        /// </summary>
        /// <returns>A Folder object containing all the folders in pst file(if any).</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Folder[] GetAllFolders()
        {
            // Returns the field's array reference; it is null before folders are loaded and after
            // Close.
            Folder[] objFolderObj = null;
            if (m_FolderObj != null)
                objFolderObj = m_FolderObj;
            return objFolderObj;
        }

        /// <summary>
        /// Gets the folder object for a particular folder with given folder id.
        /// </summary>
        /// <param name="p_FolderObj">Folder object</param>
        /// <param name="p_strFolderID">Folder ID</param>
        /// <returns>
        /// True in case the folder is found otherwise false.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool GetFolderObject(out Folder p_FolderObj, string p_strFolderID)
        {
            p_FolderObj = null;
            try
            {
                // Matches the first row whose folder ID column equals p_strFolderID. Rows with
                // DBNull are skipped before the string cast.
                if (m_dTblFolders != null && m_dTblFolders.Rows.Count > 0)
                {
                    for (int i = 0; i < m_dTblFolders.Rows.Count; i++)
                    {
                        if (m_dTblFolders.Rows[i][CryptoLoader.DecodeResourceString(3360)] != DBNull.Value && (string)m_dTblFolders.Rows[i][CryptoLoader.DecodeResourceString(3360)] == p_strFolderID)
                        {
                            // The row index is also used as the array index, so row i of
                            // m_dTblFolders must line up with m_FolderObj[i]. An out-of-range
                            // index is caught and gives false.
                            p_FolderObj = m_FolderObj[i];
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Gets the folder object for a particular folder with given folder path
        /// </summary>
        /// <param name="p_FolderObj">Folder object</param>
        /// <param name="p_strFolderPath">Folder path</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetFolderByFolderPath(out Folder p_FolderObj, string p_strFolderPath)
        {
            p_FolderObj = null;
            try
            {
                if (m_dTblFolders != null && m_dTblFolders.Rows.Count > 0)
                {
                    for (int i = 0; i < m_dTblFolders.Rows.Count; i++)
                    {
                        // Works like the ID lookup but on the path column; the == test is an
                        // ordinal, case-sensitive string comparison, and the first matching row
                        // wins.
                        if (m_dTblFolders.Rows[i][CryptoLoader.DecodeResourceString(3404)] != DBNull.Value && (string)m_dTblFolders.Rows[i][CryptoLoader.DecodeResourceString(3404)] == p_strFolderPath)
                        {
                            p_FolderObj = m_FolderObj[i];
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PSTReaderManager.Logger.Fatal(ex.Message);
                PSTReaderManager.Logger.Fatal(ex.StackTrace);
            }
            return false;
        }
        #endregion
    }
}

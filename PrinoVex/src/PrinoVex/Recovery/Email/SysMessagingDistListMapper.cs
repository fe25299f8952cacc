/*
 * Builds a distribution-list item from one data row of a mail record set. The constructor creates
 * the item, resets its properties to defaults, copies values from the row's columns, then calls
 * readAttachments with the record set's first table. Columns are matched by fixed hex-style names
 * in one switch, and each column is handled in its own try block, so a bad value is logged and the
 * remaining columns still map. Two columns hold a packed member list as hex text;
 * parseRowToMessageEntryIDs splits it into DistListEntry records and adds those whose e-mail ID is
 * not already present. Defaults must be set before the row is read, because row values overwrite
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using TORTEZA.SysMessagingItems;
using ItemMapping;
using System.IO;
namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Mapper for distribution-list items. All of the work runs in the constructor, so a new
    /// instance leaves the passed record set holding a fully filled DistList.
    /// </summary>
    [Serializable]
    public class SysMessagingDistListMapper : SysMessagingMapper
    {
        /// <summary>
        /// Constructor to parse the items and  prepare the Data
        /// </summary>
        /// <param name="p_objSysItemParams">MailRecordSet</param>
        internal SysMessagingDistListMapper(MailRecordSet p_objSysItemParams)
        {
            // Any DistList already on the record set is replaced by a new item; the steps below
            // change this one object in place.
            p_objSysItemParams.DistList = new DistListItem();
            InitSysMessagingItem(p_objSysItemParams.DistList);
            // The boolean result is ignored. With a null SourceRow the fill returns false at once
            // and the item keeps the defaults set just above.
            FillDistItemData((DistListItem)p_objSysItemParams.DistList, p_objSysItemParams.SourceRow);
            // Attachments are read only after the row fields are in place, on the same item
            // object.
            readAttachments(p_objSysItemParams.DistList, p_objSysItemParams.FirstTable);
        }

        /// <summary>
        /// Sets every listed property to a known starting value so that columns absent from the
        /// row, or empty in it, leave a defined result rather than whatever a new DistListItem
        /// holds. Most defaults are null, false, zero or DateTime.MinValue; the exceptions are
        /// noted below.
        /// </summary>
        private void InitSysMessagingItem(DistListItem o)
        {
            o._Reserved4 = 0;
            o._Reserved5 = 0;
            o.AlternateRecipientAllowed = false;
            o.AutoForwarded = false;
            o.BCC = null;
            o.BillingInformation = null;
            o.Body = null;
            o.BodyFormat = 0;
            o.Categories = null;
            o.CC = null;
            o.Companies = null;
            o.ConversationIndex = null;
            o.ConversationTopic = null;
            o.CreationTime = DateTime.MinValue;
            o.DeferredDeliveryTime = DateTime.MinValue;
            o.DeleteAfterSubmit = false;
            o.Department = null;
            o.DownloadPictures = false;
            o.EntryID = null;
            o.ExpiryTime = DateTime.MinValue;
            o.FileAs = null;
            o.FileUnderId = 0;
            // Flags starts at 1. The flags column replaces it as a whole, not bit by bit.
            o.Flags = 1;
            o.FlagDueBy = DateTime.MinValue;
            o.FlagIcon = 0;
            o.FlagRequest = null;
            o.FlagStatus = 0;
            o.HidePaperClip = false;
            o.HTMLBody = null;
            o.IMAddress = null;
            // The row's "001A001F" column can overwrite IPMClass later, while m_objIPMClassType
            // stays DistList whatever that column says.
            o.IPMClass = "IPM.DistList";
            o.m_objIPMClassType = IPMClassType.DistList;
            // Importance starts at 1. The importance column changes it only for values 0 to 2.
            o.Importance = 1;
            o.InternetCodepage = 0;
            o.Journal = false;
            o.Language = null;
            o.LastModificationTime = DateTime.MinValue;
            // Members starts as null with a count of 0. parseRowToMessageEntryIDs creates the list
            // the first time a member column is met.
            o.MemberCount = 0;
            o.Members = null;
            o.MessageClass = null;
            o.Mileage = null;
            o.Modified = false;
            o.Mileage = null;
            o.Modified = false;
            o.NoAging = false;
            o.OriginatorDeliveryReportRequested = false;
            o.OutlookInternalVersion = 0;
            o.OutlookVersion = null;
            o.ReadReceiptRequested = false;
            o.ReceivedByEntryID = null;
            o.ReceivedByName = null;
            o.ReceivedOnBehalfOfEntryID = null;
            o.ReceivedOnBehalfOfName = null;
            o.ReceivedTime = DateTime.MinValue;
            o.RecipientReassignmentProhibited = false;
            o.ReferredBy = null;
            o.ReminderOverrideDefault = false;
            o.ReminderPlaySound = false;
            o.ReminderSet = false;
            o.ReminderSoundFile = null;
            o.ReminderTime = DateTime.MinValue;
            o.ReplyRecipientNames = null;
            o.RTFBody = null;
            o.SenderEmailAddress = null;
            o.SenderEmailType = null;
            o.SenderEntryID = null;
            o.SenderName = null;
            o.Sensitivity = 0;
            // Sent starts true. Only the flags column can clear it, when bit 8 is set there.
            o.Sent = true;
            o.SentOn = DateTime.MinValue;
            o.SentOnBehalfOfEmailAddress = null;
            o.SentOnBehalfOfEmailType = null;
            o.SentOnBehalfOfEntryID = null;
            o.SentOnBehalfOfName = null;
            o.Size = 0;
            o.Subject = null;
            o.Submitted = false;
            o.Title = null;
            o.To = null;
            o.UnRead = false;
            o.VotingOptions = null;
            o.VotingResponse = null;
            o.ReplyRequested = false;
            o.ResponseRequested = false;
            o.ReminderMinutesBeforeStart = 0;
            o.TaskMode = 0;
            o.AddressCountryCode = null;
            o.Location = null;
        }
        /// <summary>
        /// Custom method to convert hex string to datatype.
        /// </summary>
        /// <param name="p_sHex">Value which we want to convert to bytes array</param>
        /// <returns>Binary array</returns>
        private byte[] StringtoHexConversion(string p_sHex)
        {
            // A null input gives null rather than an empty array.
            if (p_sHex == null)
                return null;

            int iTemp = p_sHex.Length;
            // Text of odd length cannot be split into two-character pairs, so "ABC" returns null.
            if (iTemp % 2 == 1)
                return null;

            int iLength = iTemp / 2;
            byte[] bbHex = new byte[iLength];

            try
            {
                // Each pair of characters is read as one hex byte, so "0A1F" gives {0x0A, 0x1F}.
                // If a pair is not hex, the exception stops the loop and the array is returned
                // with the remaining bytes left at zero: "0AZZ" gives {0x0A, 0x00}.
                for (int x = 0; x != iLength; x++)
                    bbHex[x] = (byte)int.Parse(p_sHex.Substring(x * 2, 2), System.Globalization.NumberStyles.HexNumber);
            }
            catch (Exception)
            {

            }

            return bbHex;

        }
        /// <summary>
        /// Method to fill the DL Item Data
        /// </summary>
        private bool FillDistItemData(DistListItem o, DataRow s)
        {
            string originator = string.Empty;
            string recipient = string.Empty;
            // A null row returns false before anything is written, so the item keeps its defaults.
            if (s == null)
                return false;
            o.m_objIPMClassType = IPMClassType.DistList;
            // Every column of the row's table is visited. Column names that match no case below
            // are ignored.
            foreach (DataColumn dc in s.Table.Columns)
            {
                // Each column has its own try block, so a failed cast or parse on one column is
                // logged and the loop moves on to the next column.
                try
                {
                    // Null and empty values are skipped, so an empty cell never overwrites a
                    // default set in InitSysMessagingItem.
                    if (s[dc] == System.DBNull.Value || String.IsNullOrEmpty(s[dc].ToString()))
                    {
                        continue;
                    }

                    switch (dc.ColumnName)
                    {
                        case "09030962":
                            // Boolean columns become true only when the text is exactly "True",
                            // the form Boolean.ToString gives. Any other text, including "true" or
                            // "1", gives false.
                            o.AlternateRecipientAllowed = (s[dc].ToString() == "True") ? true : false;
                            break;
                        case "0E02001F":
                            o.BCC = s[dc].ToString();
                            break;
                        case "0E08001F":
                            o.BillingInformation = s[dc].ToString();
                            break;
                        case "1000001F":
                            o.Body = s[dc].ToString();
                            break;
                        case "0C1F0003":
                            o.BodyFormat = this.ConvertToInt(s, dc);
                            break;
                        case "0E3A001F":
                            o.Categories = s[dc].ToString();
                            break;
                        case "0E03001F":
                            o.CC = s[dc].ToString();
                            break;
                        case "15C00003":
                            o.CheckSum = this.ConvertToInt(s, dc);
                            break;
                        case "0E0D001F":
                            o.Companies = s[dc].ToString();
                            break;
                        case "0E480102":
                            o.Contacts = s[dc].ToString();
                            break;
                        case "00710102":
                            try
                            {
                                // Only a byte[] value is stored, as uppercase hex with the dashes
                                // removed, so {0x01, 0xAB} becomes "01AB". Any other type leaves
                                // ConversationIndex null, and the inner catch swallows errors for
                                // this column only.
                                if (s[dc].GetType().ToString().Equals("System.Byte[]", StringComparison.OrdinalIgnoreCase))
                                    o.ConversationIndex = BitConverter.ToString((byte[])s[dc]).Replace("-", "");
                            }
                            catch
                            {

                            }
                            break;
                        case "0070001F":
                            o.ConversationTopic = s[dc].ToString();
                            break;
                        case "30070040":
                            // Date columns use DateTime.Parse with the current culture. Text that
                            // is not a date throws and is logged by the catch at the end of the
                            // loop, and the default DateTime.MinValue stays.
                            if (s[dc] != System.DBNull.Value && s[dc].ToString() != "")
                                o.CreationTime = System.DateTime.Parse(s[dc].ToString());
                            break;
                        case "0FF60102":
                            o.DLName = s[dc].ToString();
                            break;

                        case "0E050040":
                            if (s[dc] != System.DBNull.Value && s[dc].ToString() != "")
                                o.FlagDueBy = System.DateTime.Parse(s[dc].ToString());
                            break;
                        case "10900003":
                            o.FlagIcon = this.ConvertToInt(s, dc);
                            break;
                        case "00081003":
                            o.FlagRequest = s[dc].ToString();
                            break;
                        case "0E070003":
                            {
                                // Bit 1 of the flags value clears UnRead and bit 8 clears Sent.
                                // For example, t = 9 gives UnRead false and Sent false, while t =
                                // 0 gives both true; Flags then takes the whole raw value.
                                int t = this.ConvertToInt(s, dc);
                                int maskedFlags = 0;
                                maskedFlags = ((t & 1) == 1) ? maskedFlags | 1 : maskedFlags;
                                o.UnRead = ((t & 1) == 1) ? false : true;
                                maskedFlags = ((t & 8) == 8) ? maskedFlags | 8 : maskedFlags;
                                o.Sent = ((t & 8) == 8) ? false : true;
                                o.Flags = t;
                            }
                            break;
                        case "11010102":
                            o.HidePaperClip = (s[dc].ToString() == "True") ? true : false;
                            break;
                        case "10130102":
                            // The raw bytes are taken as code page 1252 text, converted to UTF-8
                            // bytes, and decoded back into a string. A value that is not a byte[]
                            // fails the cast and is logged.
                            o.HTMLBody = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.Convert(System.Text.Encoding.GetEncoding("1252"), System.Text.Encoding.UTF8, (byte[])s[dc]));
                            break;

                        case "00170003":
                            {
                                int t = this.ConvertToInt(s, dc);
                                // Only 0, 1 or 2 are accepted. Any other number leaves Importance
                                // at its default of 1.
                                if (t == 2 || t == 1 || t == 0)
                                    o.Importance = t;
                            }
                            break;
                        case "0C2F0003":
                            o.InternetCodepage = this.ConvertToInt(s, dc);
                            break;
                        case "30080040":
                            if (s[dc] != System.DBNull.Value && s[dc].ToString() != "")
                                o.LastModificationTime = System.DateTime.Parse(s[dc].ToString());
                            break;
                        case "001A001F":
                            o.IPMClass = s[dc].ToString();
                            break;
                        case "0FFE0102":
                            // This column and "0FFD0102" both feed the same member list. The value
                            // must be a string, or the cast throws and is logged. Members from
                            // both columns are merged, with duplicate e-mail IDs dropped.
                            this.parseRowToMessageEntryIDs(((string)s[dc]), ref o);
                            break;
                        case "0E020003":
                            o.Mileage = s[dc].ToString();
                            break;
                        case "36000003":
                            o.NoAging = (s[dc].ToString() == "True") ? true : false;
                            break;
                        case "0FFD0102":
                            this.parseRowToMessageEntryIDs(((string)s[dc]), ref o);
                            break;
                        case "00230003":
                            o.OriginatorDeliveryReportRequested = (s[dc].ToString() == "True") ? true : false;
                            break;
                        case "80D80003":
                            o.OutlookInternalVersion = this.ConvertToInt(s, dc);
                            break;
                        case "80D90102":
                            o.OutlookVersion = s[dc].ToString();
                            break;
                        case "0023001F":
                            o.ReadReceiptRequested = (s[dc].ToString() == "True") ? true : false;
                            break;
                        case "0FFF0102":
                            o.ReceivedByName = s[dc].ToString();
                            break;
                        case "0E060040":
                            if (s[dc] != System.DBNull.Value && s[dc].ToString() != "")
                                o.ReceivedTime = System.DateTime.Parse(s[dc].ToString());
                            break;
                        case "0002000B":
                            o.RecipientReassignmentProhibited = (s[dc].ToString() == "True") ? true : false;
                            break;
                        case "8001000B":
                            o.ReminderSet = (s[dc].ToString() == "True") ? true : false;
                            break;
                        case "80020040":
                            if (s[dc] != System.DBNull.Value && s[dc].ToString() != "")
                                o.ReminderTime = System.DateTime.Parse(s[dc].ToString());
                            break;
                        case "10090102":
                            string s_RTFBody;
                            // The out value from TryDecodeBody is assigned whatever its return
                            // value is.
                            TryDecodeBody((byte[])s[dc], out s_RTFBody);
                            o.RTFBody = s_RTFBody;
                            break;
                        case "0C1A001F":
                            o.SenderEmailAddress = s[dc].ToString();
                            break;
                        case "0C1E001F":
                            o.SenderEmailType = s[dc].ToString();
                            break;
                        case "0C190102":
                            // A byte[] entry ID is stored as dash-free uppercase hex. A value of
                            // any other type fails the cast and is logged.
                            o.SenderEntryID = ((byte[])s[dc]) == null ? "" : BitConverter.ToString((byte[])s[dc]).Replace("-", "");
                            break;
                        case "0C1F001F":
                            o.SenderName = s[dc].ToString();
                            break;
                        case "00360003":
                            {
                                int t = this.ConvertToInt(s, dc);
                                // Only values 0 to 3 are accepted. Any other value keeps the
                                // default of 0.
                                if (t == 3 || t == 0 || t == 1 || t == 2)
                                    o.Sensitivity = t;
                            }
                            break;
                        case "00390040":
                            if (s[dc] != System.DBNull.Value && s[dc].ToString() != "")
                                o.SentOn = System.DateTime.Parse(s[dc].ToString());
                            break;
                        case "0065001F":
                            o.SentOnBehalfOfEmailAddress = s[dc].ToString();
                            break;
                        case "0043001F":
                            o.SentOnBehalfOfEmailType = s[dc].ToString();
                            break;
                        case "00420102":
                            o.SentOnBehalfOfEntryID = ((byte[])s[dc]) == null ? "" : BitConverter.ToString((byte[])s[dc]).Replace("-", "");
                            break;
                        case "0042001F":
                            o.SentOnBehalfOfName = s[dc].ToString();
                            break;
                        case "0E080003":
                            o.Size = this.ConvertToInt(s, dc);
                            break;
                        case "0E1D001F":
                            o.Subject = s[dc].ToString();
                            break;
                        case "0E04001F":
                            o.To = s[dc].ToString();
                            break;

                        //Calendar Properties

                        case "0FFB0003":
                            // These integer columns are cast to string and parsed. A non-string or
                            // non-numeric value throws, is logged, and leaves the field unchanged.
                            o.ReminderMinutesBeforeStart = int.Parse((string)s[dc]);
                            break;
                        case "00000003":
                            o.Private = (s[dc].ToString() == "True") ? true : false;
                            break;
                        case "00440003":
                            o.TaskMode = int.Parse((string)s[dc]);
                            break;
                        //Contact Properties

                        case "8005001F":
                            o.FileAs = s[dc].ToString();
                            break;
                        case "00150003":
                            o.ABPArrayType = int.Parse((string)s[dc]);
                            break;
                        case "000A0003":
                            o.Journal = (s[dc].ToString() == "True") ? true : false;
                            break;

                        case "0FEE0102":
                            o.FileUnderId = int.Parse((string)s[dc]);
                            break;
                        case "0FF10003":
                            o.IMAddress = s[dc].ToString();
                            break;
                        case "36080102":
                            o.ReferredBy = (string)s[dc];
                            break;

                        case "40020003":
                            o.Department = s[dc].ToString();
                            break;
                        case "66390003":
                            o.AddressCountryCode = s[dc].ToString();
                            break;
                        case "6613001E":
                            o.BusinessCity = s[dc].ToString();
                            break;
                        case "67C00003":
                            o.BusinessCountry = s[dc].ToString();
                            break;
                        case "69330003":
                            o.BusinessState = s[dc].ToString();
                            break;
                        case "0E27001F":
                            o.Company = s[dc].ToString();
                            break;
                        case "66D9001E":
                            o.DepartmentName = s[dc].ToString();
                            break;
                        case "66F6001E":
                            o.DisplayNamePrefix = s[dc].ToString();
                            break;
                        case "66920102":
                            o.Keyword2 = s[dc].ToString();
                            break;
                        case "00210003":
                            o.Language = s[dc].ToString();
                            break;
                        case "4010001F":
                            o.Location = s[dc].ToString();
                            break;
                        case "0026000B":
                            o.Priority = int.Parse((string)s[dc]);
                            break;
                        case "10080003":
                            o.ReplyRequested = (s[dc].ToString() == "True") ? true : false;
                            break;
                        case "00630003":
                            o.ResponseRequested = (s[dc].ToString() == "True") ? true : false;
                            break;
                        case "0F02001F":
                            o.SubjectPrefix = s[dc].ToString();
                            break;
                        case "3A53001E":
                            o.Title = s[dc].ToString();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The column name, message and stack trace are logged at Fatal level, yet
                    // processing carries on with the next column.
                    PSTReaderManager.Logger.Fatal("Attribute " + dc.ColumnName);
                    PSTReaderManager.Logger.Fatal(ex.Message);
                    PSTReaderManager.Logger.Fatal(ex.StackTrace);
                }
            }
            // Returns true whenever the row is not null, even if some columns failed and were only
            // logged.
            return true;
        }

        /// <summary>
        /// Turns hex text into bytes and returns false for odd-length input. The length check
        /// covers the full text including any "0x" prefix, so "0x0A" passes and becomes {0x0A}. A
        /// non-hex pair makes byte.Parse throw, and this method does not catch it.
        /// </summary>
        private bool StringtoHexConversion(string p_sString, out byte[] p_bContentBytes)
        {
            p_bContentBytes = null;

            if ((p_sString.Length % 2) != 0)
                return false;

            if (p_sString.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
            {
                p_sString = p_sString.Substring(2);
            }

            int numberChars = p_sString.Length / 2;

            p_bContentBytes = new byte[numberChars];

            for (int index = 0; index < numberChars; index++)
                p_bContentBytes[index] = byte.Parse(p_sString.Substring(index * 2, 2), System.Globalization.NumberStyles.HexNumber);

            return true;
        }
        /// <summary>
        /// Parses a packed member list held as hex text. After decoding, the bytes start with a
        /// 4-byte count N, then N 4-byte offsets, then one section per offset. Each section yields
        /// a name, type and e-mail ID that are appended to o.Members.
        /// </summary>
        private void parseRowToMessageEntryIDs(string p_sEntry, ref DistListItem o)
        {
            // MemberCount is set to the current list size first, so the increments below continue
            // from any members added by an earlier column.
            o.MemberCount = (o.Members == null) ? 0 : o.Members.Count;
            if (o.Members == null)
                o.Members = new ArrayList();

            if (string.IsNullOrEmpty(p_sEntry))
                return;
            int iStrLength = ((p_sEntry.Length / 2) + ((p_sEntry.Length / 2) == 0 ? 0 : 1));
            byte[] bEntry = new byte[iStrLength];
            // Odd-length text returns here with nothing added. Non-hex text throws from this call,
            // which sits outside the try below, so the error reaches the per-column catch in
            // FillDistItemData and is logged.
            if (!StringtoHexConversion(p_sEntry, out bEntry))
                return;
            byte[] bTarget = new byte[0];

            MemoryStream stream = null;
            BinaryReader reader = null;
            MemoryStream stream1 = null;
            BinaryReader reader1 = null;
            string[] tempVar = null;

            ArrayList posList = null;
            int numberofEntryIDs = 0;
            int eachPos = 0;
            int startPos = 0;
            int sectionLen = 0;
            int lastPos = 0;
            string emailId = string.Empty;
            StringBuilder sb = new StringBuilder();
            // Any error while reading the header or offsets ends the method without a message, and
            // members added earlier stay in the list.
            try
            {
                if (bEntry == null || bEntry.Length < 4)
                    return;
                stream = new MemoryStream(bEntry);
                reader = new BinaryReader(stream);
                // BinaryReader reads little-endian, so the bytes 02 00 00 00 give a count of 2.
                numberofEntryIDs = reader.ReadInt32();
                // The count word and N offsets must fit, with at least one byte left over. For N =
                // 2 the buffer needs more than 12 bytes. A negative N passes this test, but then
                // no offsets are read and the check against posList.Count below returns.
                if (!((numberofEntryIDs * 4) + 4 < bEntry.Length))
                    return;
                posList = new ArrayList();
                for (int i = 0; i < numberofEntryIDs; i++)
                {
                    // An offset is kept only if it lies inside the buffer and is greater than the
                    // last kept offset. The first offset only has to be in range.
                    eachPos = reader.ReadInt32();
                    if (eachPos > 0 && eachPos < bEntry.Length)
                    {
                        if (eachPos > lastPos || i == 0)
                        {
                            posList.Add(eachPos);
                            lastPos = eachPos;
                        }
                    }
                }

                // If any offset was rejected, nothing is parsed. For example, offsets 12 then 8
                // drop the second one, the counts no longer match, and the method returns with no
                // members added.
                if (!(numberofEntryIDs == posList.Count))
                    return;
                for (int i = 0; i < posList.Count; i++)
                {
                    try
                    {
                        startPos = (int)posList[i];
                        // A section runs up to the next offset, and the last one runs to the end
                        // of the buffer. For a 100-byte buffer with offsets 12 and 57, the
                        // sections are 45 and 43 bytes long.
                        if (i == posList.Count - 1)
                            sectionLen = bEntry.Length - (int)posList[i];
                        else
                            sectionLen = (int)posList[i + 1] - (int)posList[i];
                        if (sectionLen > 0)
                        {
                            bTarget = new byte[sectionLen];
                            Array.Copy(bEntry, startPos, bTarget, 0, sectionLen);

                            stream1 = new MemoryStream(bTarget);
                            reader1 = new BinaryReader(stream1);

                            // A 4-byte length is read at the start, then two 16-bit values at
                            // offsets 20 and 22. A section shorter than 24 bytes makes these reads
                            // throw, and the inner catch drops only that section.
                            int length = reader1.ReadInt32();
                            stream1.Seek(20, SeekOrigin.Begin);
                            int state = (reader1.ReadInt16() & 0xFFFF);
                            int flag = ((reader1.ReadInt16() & 0xFFFF));
                            // A 45-byte section whose length, state and flag are all zero is
                            // skipped and adds no member.
                            if (sectionLen == 45 && length == 0 && state == 0 && flag == 0)
                                continue;

                            string dlEntry = null;
                            // Flag bit 0x8000 means UTF-16 text from byte 24, bit 0x0001 means
                            // ASCII text from byte 24, and otherwise UTF-16 is read from byte 45.
                            // A section under 45 bytes on that last path throws and is dropped.
                            if ((flag & 0x8000) == 0x8000)
                                dlEntry = System.Text.Encoding.Unicode.GetString(bTarget, 24, bTarget.Length - 24);
                            else if ((flag & 0x0001) == 0x0001)
                                dlEntry = System.Text.Encoding.ASCII.GetString(bTarget, 24, bTarget.Length - 24);
                            else
                            {
                                dlEntry = System.Text.Encoding.Unicode.GetString(bTarget, 45, bTarget.Length - 45);
                            }
                            if (dlEntry != "" && dlEntry != null)
                            {
                                // The text is split on NUL characters. The first three parts are
                                // taken as name, type and e-mail ID, in that order.
                                tempVar = dlEntry.Split('\0');
                            }
                            DistListEntry dlRecipient = new DistListEntry();

                            if (tempVar != null)
                            {
                                if (tempVar.Length >= 3)
                                {
                                    dlRecipient.Name = tempVar[0];
                                    dlRecipient.Type = tempVar[1];
                                    dlRecipient.EmailID = tempVar[2];
                                }
                                else if (tempVar.Length == 2)
                                {
                                    dlRecipient.Name = tempVar[0];
                                    dlRecipient.Type = tempVar[1];
                                }
                                else
                                {
                                    dlRecipient.Name = tempVar[0];
                                }

                                // Duplicates are found by comparing EmailID alone. Entries with no
                                // e-mail ID all compare equal on null, so only the first of them
                                // is kept.
                                IEnumerable<DistListEntry> dupEntryCheck = o.Members.Cast<DistListEntry>().Where(p => p.EmailID == dlRecipient.EmailID);

                                if (dupEntryCheck.Count() == 0)
                                {
                                    o.Members.Add(dlRecipient);
                                    o.MemberCount++;
                                }
                            }
                            reader1.Close();
                            stream1.Close();
                        }
                    }
                    catch (Exception) //one of iteration failure should not influence others
                    {

                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}

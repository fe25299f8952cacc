using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Every instance field of this class takes part in serialization. This includes the decoded
    /// bodies and the hex entry IDs, so a field added here changes the serialized form.
    /// </summary>
    [Serializable()]
    public class JournalItem : GenericMessageItem
    {
        #region Constructors

        /// <summary>
        /// Creates a Journal Item object using the DataRow.
        /// </summary>
        internal JournalItem(Int64 p_msgID, DataRow p_objDataRow, DataTable p_Attachments)
        {
            // The entry is built in three steps, and the order matters. Defaults are set first,
            // then any column present in the row overwrites its own field, and only then are
            // attachments read. Any field without a usable column keeps the value set here.
            ResetAllMembers();
            // m_IsDeleted is set to true here and then to false two steps later, before the row is
            // read. While the row is being filled, it is false.
            m_IsDeleted = true;
            m_msgID = p_msgID;
            // The attachment table is stored before the row is read and is then passed to
            // readAttachments. Both the stored table and the attachments come from the same
            // p_Attachments instance.
            m_msgAttachments = p_Attachments;
            m_IsDeleted = false;
            // The boolean result is ignored. A null row leaves every field at its reset default,
            // and attachments are still read.
            FillMemberVariablesFromDataRow(p_objDataRow);
            // Attachments are read last, after the message properties are filled.
            readAttachments(p_Attachments);
        }
        #endregion

        #region Private Methods
        ///<summary>
        /// This method resets all the members to default values.
        ///</summary>
        private void ResetAllMembers()
        {
            /*Reserved Fields*/
            m_Reserved4 = 0;
            m_Reserved5 = 0;  
            m_AlternateRecipientAllowed = false;
            m_AutoForwarded = false;
            m_BCC = null;
            m_BillingInformation = null;
            m_Body = null;
            m_BodyFormat = 0;            
            m_Categories = null;
            m_CC = null;            
            m_Companies = null;
            m_ContactNames = null;
            m_ConversationIndex = null;
            m_ConversationTopic = null;
            // CreationTime, like ReceivedTime, defaults to DateTime.MinValue rather than the
            // midnight-of-construction value used by the other dates.
            m_CreationTime = DateTime.MinValue;
            // DateTime.Parse of a time with no date takes the current date. This default is
            // therefore midnight on the day the entry is built, so two entries built on different
            // days get different defaults. The same applies to every date below that is reset this
            // way.
            m_DeferredDeliveryTime = DateTime.Parse("12:00:00 AM");
            m_DeleteAfterSubmit = false;            
            m_DocPosted = false;
            m_DocPrinted = false;
            m_DocRouted = false;
            m_DocSaved = false;
            m_DownloadPictures = false;
            m_Duration = 0;
            m_End = DateTime.Parse("12:00:00 AM");
            m_EntryID = null;
            m_ExpiryTime = DateTime.Parse("12:00:00 AM");
            // The default Flags of 1 matches the default Read of true, which keeps bit 1 and Read
            // consistent when no Flags column is present. Sent stays false in that case, although
            // a Flags column with bit 8 clear would set it to true.
            m_Flags = 1;
            m_FlagDueBy = DateTime.Parse("12:00:00 AM");
            m_FlagIcon = 0;
            m_FlagRequest = null;
            m_FlagStatus = 0;
            m_HidePaperClip = false;
            m_HTMLBody = null;            
            // Importance defaults to 1, the middle of the 0 to 2 range accepted when it is filled.
            // Out-of-range stored values fall back to this value.
            m_Importance = 1;
            // MessageClass reads m_IPMClass, so "IPM" is what MessageClass returns when the row
            // has no class column.
            m_IPMClass = "IPM";
            m_InternetCodepage = 0;
            m_LastModificationTime = DateTime.Parse("12:00:00 AM");
            // This field is only reset; the MessageClass property and the loader both use
            // m_IPMClass instead.
            m_m_IPMClass = null;
            m_Mileage = null;
            m_Modified = false;
            m_NoAging = false;
            m_OriginatorDeliveryReportRequested = false;
            m_OutlookInternalVersion = 0;
            m_OutlookVersion = null;
            // Read defaults to true together with Flags 1. UnRead is a separate field that
            // defaults to false and is never filled from the row, so UnRead is not derived from
            // Read.
            m_Read = true;
            m_ReadReceiptRequested = false;
            m_ReceivedByEntryID = null;
            m_ReceivedByName = null;
            m_ReceivedOnBehalfOfEntryID = null;
            m_ReceivedOnBehalfOfName = null;
            m_ReceivedTime = DateTime.MinValue;
            m_RecipientReassignmentProhibited = false;
            m_ReminderOverrideDefault = false;
            m_ReminderPlaySound = false;
            m_ReminderSet = false;
            m_ReminderSoundFile = null;
            m_ReminderTime = DateTime.Parse("12:00:00 AM");
            m_ReplyRecipientNames = null;
            m_RTFBody = null;
            m_SenderEmailAddress = null;
            m_SenderEmailType = null;
            m_SenderEntryID = null;
            m_SenderName = null;
            // Sensitivity defaults to 0, which is also the fallback for stored values outside 0 to
            // 3.
            m_Sensitivity = 0;
            m_Sent = false;
            m_SentOn = DateTime.Parse("12:00:00 AM");
            m_SentOnBehalfOfEmailAddress = null;
            m_SentOnBehalfOfEmailType = null;
            m_SentOnBehalfOfEntryID = null;
            m_SentOnBehalfOfName = null;
            m_Size = 0;
            m_Start = DateTime.Parse("12:00:00 AM");
            m_Subject = null;
            m_Submitted = false;
            m_To = null;
            m_Type = null;
            // UnRead has no case in the loader, so it is always false unless set through its
            // property.
            m_UnRead = false;            
            m_VotingOptions = null;
            m_VotingResponse = null;
            m_ReminderMinutesBeforeStart = 0;                                    
            m_Private = false;
            m_CommonStart = DateTime.Parse("12:00:00 AM");
            m_CommonEnd = DateTime.Parse("12:00:00 AM");
            m_TaskMode = 0;                       
            m_TypeDescription = null;
            m_LogFlags = 0;
            m_Priority = 0;
        }

        /// <summary>
        /// Fills the Journal Item member variables from the Data Row.
        /// </summary>
        /// <param name="drFieldsRow">Data Row holding the message properties.</param>
        /// <returns>True if successful.</returns>
        private bool FillMemberVariablesFromDataRow(DataRow drFieldsRow)
        {
            // A null row returns false before any field is touched. The reset defaults then stand
            // for every property.
            if (drFieldsRow == null)
            {
                return false;
            }
            // Each column is handled inside its own try block, so the loop always visits all
            // columns, in table order. The result is true whenever the row is not null, even if
            // every column failed.
            foreach (DataColumn drColumn in drFieldsRow.Table.Columns)
            {
                try
                {
                    // DBNull columns are skipped, so the matching field keeps its reset default. A
                    // nullable database value therefore never overwrites a default with null.
                    if (drFieldsRow[drColumn] != DBNull.Value)
                    {
                        // Values whose text is empty are skipped as well. For example, an empty
                        // Subject leaves m_Subject null rather than "". Because of this outer
                        // check, the date cases below never reach DateTime.Parse with an empty
                        // string.
                        if (!String.IsNullOrEmpty(drFieldsRow[drColumn].ToString()))
                        {
                            // Columns are matched by exact, case-sensitive name. A column whose
                            // name matches no case is ignored, and so is one spelled with
                            // different casing.
                            switch (drColumn.ColumnName)
                            {
                                case "AlternateRecipientAllowed":
                                    // A boolean is true only when the value's text is exactly
                                    // "True". A DataRow boolean prints as "True" or "False". Text
                                    // such as "true", "1" or "yes" gives false.
                                    m_AlternateRecipientAllowed = (drFieldsRow[drColumn].ToString() == ("True") ? true : false);
                                    break;
                                case "BCC":
                                    m_BCC = drFieldsRow[drColumn].ToString();
                                    break;
                                case "BillingInformation":
                                    m_BillingInformation = drFieldsRow[drColumn].ToString();
                                    break;
                                case "Body":
                                    m_Body = drFieldsRow[drColumn].ToString();
                                    break;
                                case "BodyFormat":
                                    // int.Parse uses the current culture and accepts only whole
                                    // numbers. A value such as "2.0", or one outside the Int32
                                    // range, throws and is skipped by the catch, leaving 0.
                                    m_BodyFormat = int.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "Categories":
                                    m_Categories = drFieldsRow[drColumn].ToString();
                                    break;
                                case "CC":
                                    m_CC = drFieldsRow[drColumn].ToString();
                                    break;
                                case "Companies":
                                    m_Companies = drFieldsRow[drColumn].ToString();
                                    break;
                                case "Contacts":
                                    m_Contacts = drFieldsRow[drColumn].ToString();
                                    break;
                                case "ConversationIndex":
                                    m_ConversationIndex = drFieldsRow[drColumn].ToString();
                                    break;
                                case "ConversationTopic":
                                    m_ConversationTopic = drFieldsRow[drColumn].ToString();
                                    break;
                                case "CreationTime":
                                    // This inner test repeats the outer DBNull and empty checks,
                                    // so it never changes the result. It is the form used by most
                                    // of the date cases.
                                    if (drFieldsRow[drColumn] != DBNull.Value)
                                        if (drFieldsRow[drColumn].ToString() != "")
                                            m_CreationTime = DateTime.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "DocPosted":
                                    m_DocPosted = (drFieldsRow[drColumn].ToString() == "True" ? true : false);
                                    break;
                                case "DocPrinted":
                                    m_DocPrinted = (drFieldsRow[drColumn].ToString() == "True" ? true : false);
                                    break;
                                case "DocRouted":
                                    m_DocRouted = (drFieldsRow[drColumn].ToString() == "True" ? true : false);
                                    break;
                                case "DocSaved":
                                    m_DocSaved = (drFieldsRow[drColumn].ToString() == "True" ? true : false);
                                    break;
                                case "Duration":
                                    // Duration is stored as a whole number of minutes. Text that
                                    // is not an integer leaves 0.
                                    m_Duration = int.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "End":
                                    if (drFieldsRow[drColumn] != DBNull.Value)
                                        if (drFieldsRow[drColumn].ToString() != "")
                                            m_End = DateTime.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "FlagDueBy":
                                    if (drFieldsRow[drColumn] != DBNull.Value)
                                        if (drFieldsRow[drColumn].ToString() != "")
                                            m_FlagDueBy = DateTime.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "FlagIcon":
                                    // FlagIcon is taken as a plain integer with no range check,
                                    // unlike Importance and Sensitivity.
                                    m_FlagIcon = int.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "FlagRequest":
                                    m_FlagRequest = drFieldsRow[drColumn].ToString();
                                    break;
                                case "Flags":
                                    // The Flags value is an integer bit mask, and only two of its
                                    // bits are kept. Bit 1 is the read bit and bit 8 is the unsent
                                    // bit; every other bit is dropped. For example, 9 (1 + 8)
                                    // gives Flags 9, Read true and Sent false. A value of 6 gives
                                    // Flags 0, Read false and Sent true. A value of 0 gives Flags
                                    // 0, Read false and Sent true. If the text is not an integer,
                                    // int.Parse throws, the catch below skips the column, and
                                    // m_Flags, m_Read and m_Sent keep their reset values of 1,
                                    // true and false.
                                    int workInt = int.Parse(drFieldsRow[drColumn].ToString());
                                    int tempInt = 0;

                                    // tempInt is rebuilt from zero, so Flags holds only the bits
                                    // this class understands. A later reader can rely on m_Flags
                                    // containing no bit other than 1 and 8.
                                    tempInt = ((workInt & 1) == 1) ? tempInt | 1 : tempInt;
                                    // Read is set from the same bit that is copied into tempInt,
                                    // so Read and bit 1 of Flags always agree after this case
                                    // runs.
                                    m_Read = (((workInt & 1) == 1) ? true : false);

                                    // Bit 8 is copied the same way as bit 1. If another bit is to
                                    // be carried into Flags, add it here as well, or it is lost
                                    // when m_Flags is overwritten.
                                    tempInt = ((workInt & 8) == 8) ? tempInt | 8 : tempInt;
                                    // Sent is the inverse of the unsent bit. A set bit 8 means the
                                    // item was never sent, so Sent is false. When the bit is
                                    // clear, Sent is true.
                                    m_Sent = (((workInt & 8) == 8) ? false : true);

                                    m_Flags = tempInt;
                                    break;
                                case "HidePaperClip":
                                    m_HidePaperClip = (drFieldsRow[drColumn].ToString() == "True" ? true : false);
                                    break;
                                case "HTMLBody":
                                    // The stored HTML body is raw bytes in UTF-16 little-endian,
                                    // which is what Encoding.GetEncoding("Unicode") returns. The
                                    // bytes are re-encoded to UTF-8 and then decoded, which yields
                                    // the same text as decoding the UTF-16 bytes directly. For
                                    // example, bytes 48 00 69 00 become "Hi". An odd trailing byte
                                    // is decoded as a replacement character rather than failing.
                                    // If the column does not hold a byte[], the cast throws, the
                                    // catch skips the column, and HTMLBody stays null.
                                    m_HTMLBody = System.Text.Encoding.UTF8.GetString(
                                                    System.Text.Encoding.Convert(
                                                        System.Text.Encoding.GetEncoding("Unicode"),
                                                        System.Text.Encoding.UTF8,
                                                        (byte[])drFieldsRow[drColumn]
                                                        )
                                                    );
                                    break;
                                case "Importance":
                                    int mailImportance = int.Parse(drFieldsRow[drColumn].ToString());
                                    // Only 0, 1 and 2 are accepted. Any other integer, such as 5
                                    // or -1, leaves Importance at its reset value of 1, so a bad
                                    // stored value cannot push the property outside that range.
                                    // Text that is not an integer is skipped by the catch with the
                                    // same result.
                                    if (mailImportance == 0 || mailImportance == 1 || mailImportance == 2)
                                        m_Importance = mailImportance;
                                    break;
                                case "InternetCodepage":
                                    // Any integer is kept, with no check against known code pages.
                                    // 0 remains when the column is absent.
                                    m_InternetCodepage = int.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "LastModificationTime":
                                    if (drFieldsRow[drColumn] != DBNull.Value)
                                        if (drFieldsRow[drColumn].ToString() != "")
                                            m_LastModificationTime = DateTime.Parse(drFieldsRow[drColumn].ToString());
                                    // When this column is skipped, LastModificationTime keeps the
                                    // midnight-of-construction default. That default is not
                                    // DateTime.MinValue, so code must not test for MinValue to
                                    // find a missing time.
                                    break;
                                case "m_IPMClass":
                                    // The column named "m_IPMClass" fills m_IPMClass, which the
                                    // MessageClass property reads. When the column is missing or
                                    // empty, the reset value "IPM" remains.
                                    m_IPMClass = drFieldsRow[drColumn].ToString();
                                    break;
                                case "Mileage":
                                    m_Mileage = drFieldsRow[drColumn].ToString();
                                    break;
                                case "NoAging":
                                    m_NoAging = (drFieldsRow[drColumn].ToString() == "True" ? true : false);
                                    break;
                                case "OriginatorDeliveryReportRequested":
                                    m_OriginatorDeliveryReportRequested = (drFieldsRow[drColumn].ToString() == "True" ? true : false);
                                    break;
                                case "OutlookInternalVersion":
                                    m_OutlookInternalVersion = int.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "OutlookVersion":
                                    m_OutlookVersion = drFieldsRow[drColumn].ToString();
                                    break;
                                case "ReadReceiptRequested":
                                    m_ReadReceiptRequested = (drFieldsRow[drColumn].ToString() == "True" ? true : false);
                                    break;
                                case "ReceivedByName":
                                    m_ReceivedByName = drFieldsRow[drColumn].ToString();
                                    break;
                                case "ReceivedTime":
                                    if (drFieldsRow[drColumn] != DBNull.Value)
                                        if (drFieldsRow[drColumn].ToString() != "")
                                            m_ReceivedTime = DateTime.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "RecipientReassignmentProhibited":
                                    m_RecipientReassignmentProhibited = (drFieldsRow[drColumn].ToString() == "True" ? true : false);
                                    break;
                                case "ReminderSet":
                                    m_ReminderSet = (drFieldsRow[drColumn].ToString() == "True" ? true : false);
                                    break;
                                case "ReminderTime":
                                    if (drFieldsRow[drColumn] != DBNull.Value)
                                        if (drFieldsRow[drColumn].ToString() != "")
                                            m_ReminderTime = DateTime.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "RTFBody":
                                    string strLogViewValues = string.Empty;

                                    // The RTF body is stored compressed and is expanded by the
                                    // base class helper. Its boolean result is ignored, so
                                    // whatever it writes to the out string becomes RTFBody, and
                                    // the string.Empty start value is kept if the helper leaves it
                                    // unchanged. A column that is not a byte[] fails the cast and
                                    // leaves RTFBody null.
                                    GenericMessageItem.TryDecompress(((byte[])drFieldsRow[drColumn]), out strLogViewValues);
                                    m_RTFBody = strLogViewValues;
                                    break;
                                case "SenderEmailAddress":
                                    m_SenderEmailAddress = drFieldsRow[drColumn].ToString();
                                    break;
                                case "SenderEmailType":
                                    m_SenderEmailType = drFieldsRow[drColumn].ToString();
                                    break;
                                case "SenderEntryID":
                                    // The binary entry ID is turned into an uppercase hex string
                                    // without separators. For example, bytes 01 AB FF give
                                    // "01-AB-FF" from BitConverter, and then "01ABFF". Two hex
                                    // characters are produced per byte. A non-byte[] column fails
                                    // the cast and leaves the field null.
                                    m_SenderEntryID = ((byte[])drFieldsRow[drColumn]) == null ? "" : (BitConverter.ToString((byte[])drFieldsRow[drColumn])).Replace("-", "");
                                    break;
                                case "SenderName":
                                    m_SenderName = drFieldsRow[drColumn].ToString();
                                    break;
                                case "Sensitivity":
                                    int iSensitivity = int.Parse(drFieldsRow[drColumn].ToString());
                                    // Only 0 to 3 are accepted. Any other value leaves Sensitivity
                                    // at its reset value of 0.
                                    if (iSensitivity == 0 || iSensitivity == 1 || iSensitivity == 2 || iSensitivity == 3)
                                        m_Sensitivity = iSensitivity;
                                    break;
                                case "SentOn":
                                    if (drFieldsRow[drColumn] != DBNull.Value)
                                        if (drFieldsRow[drColumn].ToString() != "")
                                            m_SentOn = DateTime.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "SentOnBehalfOfEmailAddress":
                                    m_SentOnBehalfOfEmailAddress = drFieldsRow[drColumn].ToString();
                                    break;
                                case "SentOnBehalfOfEmailType":
                                    m_SentOnBehalfOfEmailType = drFieldsRow[drColumn].ToString();
                                    break;
                                case "SentOnBehalfOfEntryID":
                                    // This uses the same hex conversion as SenderEntryID, so both
                                    // entry IDs can be compared as strings. Bytes 00 1F give
                                    // "001F".
                                    m_SentOnBehalfOfEntryID = ((byte[])drFieldsRow[drColumn]) == null ? "" : (BitConverter.ToString((byte[])drFieldsRow[drColumn])).Replace("-", "");                                  
                                    break;
                                case "SentOnBehalfOfName":
                                    m_SentOnBehalfOfName = drFieldsRow[drColumn].ToString();
                                    break;
                                case "Size":
                                    // Size is an Int32, so a stored size above 2,147,483,647
                                    // overflows int.Parse. The column is then skipped and Size
                                    // stays 0.
                                    m_Size = int.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "Start":
                                    if (drFieldsRow[drColumn] != DBNull.Value)
                                        if (drFieldsRow[drColumn].ToString() != "")
                                            m_Start = DateTime.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "Subject":
                                    m_Subject = drFieldsRow[drColumn].ToString();
                                    break;
                                case "To":
                                    m_To = drFieldsRow[drColumn].ToString();
                                    break;
                                case "Type":
                                    m_Type = drFieldsRow[drColumn].ToString();
                                    break;
                                case "ReminderMinutesBeforeStart":
                                    // There is no range check, so a negative stored value is kept
                                    // as is.
                                    m_ReminderMinutesBeforeStart = int.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "Private":
                                    m_Private = (drFieldsRow[drColumn].ToString() == "True" ? true : false);
                                    break;
                                case "CommonStart":
                                    // This date has no inner empty check of its own. The outer
                                    // IsNullOrEmpty test already guarantees non-empty text here. A
                                    // parse failure is caught and leaves the midnight default.
                                    m_CommonStart = DateTime.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "CommonEnd":
                                    m_CommonEnd = DateTime.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "TaskMode":
                                    m_TaskMode = int.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "TypeDescription":
                                    m_TypeDescription = drFieldsRow[drColumn].ToString();
                                    break;
                                case "LogFlags":
                                    // LogFlags is kept as the whole stored integer. Unlike Flags,
                                    // none of its bits are masked or split out.
                                    m_LogFlags = int.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                                case "Priority":
                                    m_Priority = int.Parse(drFieldsRow[drColumn].ToString());
                                    break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure on one column skips only that column; the loop continues with
                    // the remaining columns. This covers a parse error, an invalid cast or a
                    // decompression error. The skipped field keeps its value from ResetAllMembers,
                    // so a single corrupt property never stops the rest of the row from loading.
                    // The exception is discarded without being logged.
                    continue;
                }
            }
            return true;
        }

        #region Properties

        /*All Properties available to Journal Item */
        #region Reserved Fields
        private Int32 m_Reserved4;
        public Int32 _Reserved4
        {
            // NoInlining makes the JIT compile each accessor as its own method, never folded into
            // the caller. Every property below carries the same attribute on both its get and its
            // set.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Reserved4;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Reserved4 = value;
            }
        }

        private Int32 m_Reserved5;
        public Int32 _Reserved5
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Reserved5;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Reserved5 = value;
            }
        }
        #endregion Reserved Fields
        #region Visible Props
        /// <summary>
        /// Specifies whether the message may be delivered to an alternate recipient.
        /// </summary>
        private bool m_AlternateRecipientAllowed;
        public bool AlternateRecipientAllowed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_AlternateRecipientAllowed;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_AlternateRecipientAllowed = value;
            }
        }

        /// <summary>
        /// True if the message has been auto-forwarded; otherwise false.
        /// </summary>
        private bool m_AutoForwarded;
        public bool AutoForwarded
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_AutoForwarded;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_AutoForwarded = value;
            }
        }

        /// <summary>
        /// A string that contains a semicolon-delimited list of display names for blind carbon copy (BCC) recipients. This list is not necessarily formatted the way you might expect. For example, the list may not contain semicolons between recipients and may contain extra spaces between recipients. If you want to find a recipient in this collection, first sanitize the collection using a Split function, and then iterate through the collection using the InStr function.
        /// </summary>
        private string m_BCC;
        public string BCC
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_BCC;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_BCC = value;
            }
        }

        /// <summary>
        /// A string that contains Billing Information.
        /// </summary>
        private string m_BillingInformation;
        public string BillingInformation
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_BillingInformation;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_BillingInformation = value;
            }
        }

        /// <summary>
        /// Specifies the message body.
        /// </summary>
        private string m_Body;
        public string Body
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Body;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Body = value;
            }
        }

        /// <summary>
        /// Specifies the format of the message body.
        /// </summary>
        private int m_BodyFormat;
        public int BodyFormat
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_BodyFormat;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_BodyFormat = value;
            }
        }

        /// <summary>
        /// A string that contains all the categories assigned to this message. Categories are delimited by commas (,).
        /// </summary>
        private string m_Categories;
        public string Categories
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Categories;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Categories = value;
            }
        }

        /// <summary>
        /// A string that contains a semicolon-delimited list of display names for recipients who will be copied (CC:) on the message. This list is not necessarily formatted the way you might expect. For example, the list may not contain semicolons between recipients and may contain extra spaces between recipients. If you want to find a recipient in this collection, first sanitize the collection using a Split function, and then iterate through the collection using the InStr function.
        /// </summary>
        private string m_CC;
        public string CC
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_CC;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_CC = value;
            }
        }

        /// <summary>
        /// A string that contains a semicolon-delimited list of companies assigned to the item. The recipients are not resolved.
        /// </summary>
        private string m_Companies;
        public string Companies
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Companies;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Companies = value;
            }
        }

        /// <summary>
        /// A string that contains a semicolon-delimited list of contact names associated with the item. The recipients are not resolved.
        /// </summary>
        private string m_ContactNames;
        public string ContactNames
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ContactNames;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ContactNames = value;
            }
        }

        /// <summary>
        /// A string that contains a semicolon-delimited list of contacts associated with the item.
        /// </summary>
        private string m_Contacts;
        public string Contacts
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Contacts;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Contacts = value;
            }
        }

        /// <summary>
        /// A string that contains the index of the current e-mail conversation.
        /// </summary>
        private string m_ConversationIndex;
        public string ConversationIndex
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ConversationIndex;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ConversationIndex = value;
            }
        }

        /// <summary>
        /// A string that contains the topic of the conversation the item belongs to.
        /// </summary>
        private string m_ConversationTopic;
        public string ConversationTopic
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ConversationTopic;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ConversationTopic = value;
            }
        }

        /// <summary>
        /// A Date value that represents the date and time this object was created.
        /// </summary>
        private DateTime m_CreationTime;
        public DateTime CreationTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_CreationTime;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_CreationTime = value;
            }
        }

        /// <summary>
        /// Specifies the date and time the sent message should be delivered.
        /// </summary>
        private DateTime m_DeferredDeliveryTime;
        public DateTime DeferredDeliveryTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_DeferredDeliveryTime;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_DeferredDeliveryTime = value;
            }
        }

        /// <summary>
        /// Specifies whether the object is deleted after it is submitted.
        /// </summary>
        private bool m_DeleteAfterSubmit;
        public bool DeleteAfterSubmit
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_DeleteAfterSubmit;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_DeleteAfterSubmit = value;
            }
        }

        /// <summary>
        /// Specifies whether the journaled document has been posted.
        /// </summary>
        private bool m_DocPosted;
        public bool DocPosted
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_DocPosted;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_DocPosted = value;
            }
        }

        /// <summary>
        /// Specifies whether the journaled document has been printed.
        /// </summary>
        private bool m_DocPrinted;
        public bool DocPrinted
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_DocPrinted;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_DocPrinted = value;
            }
        }

        /// <summary>
        /// Specifies whether the journaled document has been routed.
        /// </summary>
        private bool m_DocRouted;
        public bool DocRouted
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_DocRouted;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_DocRouted = value;
            }
        }

        /// <summary>
        /// Specifies whether the journaled document has been saved.
        /// </summary>
        private bool m_DocSaved;
        public bool DocSaved
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_DocSaved;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_DocSaved = value;
            }
        }

        /// <summary>
        /// Specifies whether the e-mail program should download and display all pictures in this message.
        /// </summary>
        private bool m_DownloadPictures;
        public bool DownloadPictures
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_DownloadPictures;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_DownloadPictures = value;
            }
        }

        /// <summary>
        /// An integer that represents the duration of the journal entry in minutes.
        /// </summary>
        private int m_Duration;
        public int Duration
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Duration;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Duration = value;
            }
        }

        /// <summary>
        /// A Date value that represents the end date and time of the journal entry.
        /// </summary>
        private DateTime m_End;
        public DateTime End
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_End;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_End = value;
            }
        }

        /// <summary>
        /// A string that contains the Entry ID that uniquely identifies the object in the message store.
        /// </summary>
        private string m_EntryID;
        public string EntryID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_EntryID;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_EntryID = value;
            }
        }

        /// <summary>
        /// Specifies the date at which the item becomes invalid.
        /// </summary>
        private DateTime m_ExpiryTime;
        public DateTime ExpiryTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ExpiryTime;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ExpiryTime = value;
            }
        }

        /// <summary>
        /// Specifies the flags for a message. They can be set in combination to produce one or more of the following results.
        /// </summary>
        private int m_Flags;
        public int Flags
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Flags;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Flags = value;
            }
        }

        /// <summary>
        /// A Date value that represents the date and time by which the message should be completed.
        /// </summary>
        private DateTime m_FlagDueBy;
        public DateTime FlagDueBy
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_FlagDueBy;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_FlagDueBy = value;
            }
        }

        /// <summary>
        /// Specifies the icon to be displayed when a message is flagged.
        /// </summary>
        private int m_FlagIcon;
        public int FlagIcon
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_FlagIcon;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_FlagIcon = value;
            }
        }

        /// <summary>
        /// Specifies the flag text that appears in the message header when a message is flagged for follow-up.
        /// </summary>
        private string m_FlagRequest;
        public string FlagRequest
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_FlagRequest;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_FlagRequest = value;
            }
        }

        /// <summary>
        /// Represents the status of an item that has been marked with a flag.
        /// </summary>
        private int m_FlagStatus;
        public int FlagStatus
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_FlagStatus;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_FlagStatus = value;
            }
        }

        /// <summary>
        /// Specifies whether an icon indicating the presence of an attachment is hidden.
        /// </summary>
        private bool m_HidePaperClip;
        public bool HidePaperClip
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_HidePaperClip;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_HidePaperClip = value;
            }
        }

        /// <summary>
        /// Specifies the body of the item in Hypertext Markup Language (HTML).
        /// </summary>
        private string m_HTMLBody;
        public string HTMLBody
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_HTMLBody;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_HTMLBody = value;
            }
        }

        /// <summary>
        /// Indicates the importance level for the item.
        /// </summary>
        private int m_Importance;
        public int Importance
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Importance;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Importance = value;
            }
        }

        /// <summary>
        /// An integer that represents the code page of the original message; zero if the message has no encoding specified.
        /// </summary>
        private int m_InternetCodepage;
        public int InternetCodepage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_InternetCodepage;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_InternetCodepage = value;
            }
        }

        /// <summary>
        /// A Date value that represents the time when the object was last modified.
        /// </summary>
        private DateTime m_LastModificationTime;
        public DateTime LastModificationTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_LastModificationTime;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_LastModificationTime = value;
            }
        }

        /// <summary>
        /// A string that contains the message class for the item.
        /// </summary>
        private string m_m_IPMClass;
        /// <summary>
        /// The getter and setter use m_IPMClass, which the loader fills from the "m_IPMClass"
        /// column and which defaults to "IPM". The m_m_IPMClass field declared just above is not
        /// used by this property.
        /// </summary>
        public string MessageClass
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_IPMClass;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_IPMClass = value;
            }
        }

        /// <summary>
        /// A string that contains any mileage associated with this item.
        /// </summary>
        private string m_Mileage;
        public string Mileage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Mileage;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Mileage = value;
            }
        }

        /// <summary>
        /// Specifies whether the item has been modified.
        /// </summary>
        private bool m_Modified;
        public bool Modified
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Modified;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Modified = value;
            }
        }

        /// <summary>
        /// Specifies whether the message is exempted from automatic archiving. 
        /// </summary>
        private bool m_NoAging;
        public bool NoAging
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_NoAging;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_NoAging = value;
            }
        }

        /// <summary>
        /// True if the message originator has requested a delivery report; otherwise false.
        /// </summary>
        private bool m_OriginatorDeliveryReportRequested;
        public bool OriginatorDeliveryReportRequested
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_OriginatorDeliveryReportRequested;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_OriginatorDeliveryReportRequested = value;
            }
        }

        /// <summary>
        /// Specifies the internal build number of the client that was used to create the item.
        /// </summary>
        private int m_OutlookInternalVersion;
        public int OutlookInternalVersion
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_OutlookInternalVersion;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_OutlookInternalVersion = value;
            }
        }

        /// <summary>
        /// A string contains the version of the client that was used to create the item.
        /// </summary>
        private string m_OutlookVersion;
        public string OutlookVersion
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_OutlookVersion;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_OutlookVersion = value;
            }
        }

        /// <summary>
        /// Specifies whether the item has been read, taken from the read bit of the message flags.
        /// </summary>
        private bool m_Read;
        /// <summary>
        /// Read comes from bit 1 of the stored Flags. Setting it through this property does not
        /// update Flags.
        /// </summary>
        public bool Read
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Read;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Read = value;
            }
        }

        /// <summary>
        /// true if a read receipt is requested for the item; otherwise false.
        /// </summary>
        private bool m_ReadReceiptRequested;
        public bool ReadReceiptRequested
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ReadReceiptRequested;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ReadReceiptRequested = value;
            }
        }

        /// <summary>
        /// A string that contains the Entry ID of the receiving user.
        /// </summary>
        private string m_ReceivedByEntryID;
        public string ReceivedByEntryID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ReceivedByEntryID;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ReceivedByEntryID = value;
            }
        }

        /// <summary>
        /// A string that contains the display name of the receiving user.
        /// </summary>
        private string m_ReceivedByName;
        public string ReceivedByName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ReceivedByName;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ReceivedByName = value;
            }
        }

        /// <summary>
        /// A string that contains the Entry ID of the user on whose behalf the item was received.
        /// </summary>
        private string m_ReceivedOnBehalfOfEntryID;
        public string ReceivedOnBehalfOfEntryID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ReceivedOnBehalfOfEntryID;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ReceivedOnBehalfOfEntryID = value;
            }
        }

        /// <summary>
        /// A string that contains the display name of the user on whose behalf the item was received.
        /// </summary>
        private string m_ReceivedOnBehalfOfName;
        public string ReceivedOnBehalfOfName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ReceivedOnBehalfOfName;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ReceivedOnBehalfOfName = value;
            }
        }

        /// <summary>
        /// A Date value that represents the date and time at which the message item was received.
        /// </summary>
        private DateTime m_ReceivedTime;
        public DateTime ReceivedTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ReceivedTime;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ReceivedTime = value;
            }
        }

        /// <summary>
        /// Specifies whether the recipients can be reassigned for this item. 
        /// </summary>
        private bool m_RecipientReassignmentProhibited;
        public bool RecipientReassignmentProhibited
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_RecipientReassignmentProhibited;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_RecipientReassignmentProhibited = value;
            }
        }

        /// <summary>
        /// Specifies whether the reminder overrides the default reminder behavior. 
        /// </summary>
        private bool m_ReminderOverrideDefault;
        public bool ReminderOverrideDefault
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ReminderOverrideDefault;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ReminderOverrideDefault = value;
            }
        }

        /// <summary>
        /// Determines whether the custom sound is automatically played. 
        /// </summary>
        private bool m_ReminderPlaySound;
        public bool ReminderPlaySound
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ReminderPlaySound;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ReminderPlaySound = value;
            }
        }

        /// <summary>
        /// Specifies whether a reminder is set for the message. 
        /// </summary>
        private bool m_ReminderSet;
        public bool ReminderSet
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ReminderSet;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ReminderSet = value;
            }
        }

        /// <summary>
        /// Path and file name of the custom reminder sound.
        /// </summary>
        private string m_ReminderSoundFile;
        public string ReminderSoundFile
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ReminderSoundFile;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ReminderSoundFile = value;
            }
        }

        /// <summary>
        /// Specifies the date and time at which the reminder will occur. 
        /// </summary>
        private DateTime m_ReminderTime;
        public DateTime ReminderTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ReminderTime;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ReminderTime = value;
            }
        }

        /// <summary>
        /// A string that contains the display names of the recipients who should receive replies.
        /// </summary>
        private string m_ReplyRecipientNames;
        public string ReplyRecipientNames
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ReplyRecipientNames;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ReplyRecipientNames = value;
            }
        }

        /// <summary>
        /// Specifies the body of the item in rich text format, decompressed from the stored data.
        /// </summary>
        private string m_RTFBody;
        public string RTFBody
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_RTFBody;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_RTFBody = value;
            }
        }

        /// <summary>
        /// A string that contains the email address for the message sender.
        /// </summary>
        private string m_SenderEmailAddress;
        public string SenderEmailAddress
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_SenderEmailAddress;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_SenderEmailAddress = value;
            }
        }

        /// <summary>
        /// A string that represents the type for the message sender, SMTP for example.
        /// </summary>
        private string m_SenderEmailType;
        public string SenderEmailType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_SenderEmailType;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_SenderEmailType = value;
            }
        }

        /// <summary>
        /// A string that contains the Entry ID for the message sender.
        /// </summary>
        private string m_SenderEntryID;
        public string SenderEntryID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_SenderEntryID;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_SenderEntryID = value;
            }
        }

        /// <summary>
        /// A string that contains the display name of the message sender.
        /// </summary>
        private string m_SenderName;
        public string SenderName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_SenderName;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_SenderName = value;
            }
        }

        /// <summary>
        /// Specifies whether a message is marked as Personal, Private, or Company Confidential. 
        /// </summary>
        private int m_Sensitivity;
        public int Sensitivity
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Sensitivity;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Sensitivity = value;
            }
        }

        /// <summary>
        /// True unless the unsent bit of the message flags is set.
        /// </summary>
        private bool m_Sent;

        /// <summary>
        /// A Date value that represents the date and time the message was sent.
        /// </summary>
        private DateTime m_SentOn;
        public DateTime SentOn
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_SentOn;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_SentOn = value;
            }
        }

        /// <summary>
        /// A string that contains the email address of the user on whose behalf the message was sent.
        /// </summary>
        private string m_SentOnBehalfOfEmailAddress;
        public string SentOnBehalfOfEmailAddress
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_SentOnBehalfOfEmailAddress;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_SentOnBehalfOfEmailAddress = value;
            }
        }

        /// <summary>
        /// A string that represents the type of format used for the message email address, SMTP for example.
        /// </summary>
        private string m_SentOnBehalfOfEmailType;
        public string SentOnBehalfOfEmailType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_SentOnBehalfOfEmailType;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_SentOnBehalfOfEmailType = value;
            }
        }

        /// <summary>
        /// A string that contains the Entry ID of the user on whose behalf the message was sent.
        /// </summary>
        private string m_SentOnBehalfOfEntryID;
        public string SentOnBehalfOfEntryID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_SentOnBehalfOfEntryID;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_SentOnBehalfOfEntryID = value;
            }
        }

        /// <summary>
        /// A string that contains the display name of the user on whose behalf the message was sent.
        /// </summary>
        private string m_SentOnBehalfOfName;
        public string SentOnBehalfOfName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_SentOnBehalfOfName;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_SentOnBehalfOfName = value;
            }
        }

        /// <summary>
        /// An integer that represents the size (in bytes) of the object.
        /// </summary>
        private int m_Size;
        public int Size
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Size;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Size = value;
            }
        }

        /// <summary>
        /// A Date value that represents the start date and time of the journal entry.
        /// </summary>
        private DateTime m_Start;
        public DateTime Start
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Start;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Start = value;
            }
        }

        /// <summary>
        /// A string that contains the contents of the Subject field.
        /// </summary>
        private string m_Subject;
        public string Subject
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Subject;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Subject = value;
            }
        }

        /// <summary>
        /// Specifies whether an item has been submitted by the user. 
        /// </summary>
        private bool m_Submitted;
        public bool Submitted
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Submitted;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Submitted = value;
            }
        }

        /// <summary>
        /// A string that contains a semicolon-delimited list of display names for the recipients of the item. This list is not necessarily formatted the way you might expect. For example, the list may not contain semicolons between recipients and may contain extra spaces between recipients. If you want to find a recipient in this collection, first sanitize the collection using a Split function, and then iterate through the collection using the InStr function.
        /// </summary>
        private string m_To;
        public string To
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_To;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_To = value;
            }
        }

        /// <summary>
        /// A string that contains the type of the journal entry.
        /// </summary>
        private string m_Type;
        public string Type
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Type;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Type = value;
            }
        }

        /// <summary>
        /// True if the message has not been read; otherwise false.
        /// </summary>
        private bool m_UnRead;
        public bool UnRead
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_UnRead;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_UnRead = value;
            }
        }

        /// <summary>
        /// A string that contains a sequence of voting options, delimited by semicolons.
        /// </summary>
        private string m_VotingOptions;
        public string VotingOptions
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_VotingOptions;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_VotingOptions = value;
            }
        }

        /// <summary>
        /// A string that contains the selected voting response.
        /// </summary>
        private string m_VotingResponse;
        public string VotingResponse
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_VotingResponse;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_VotingResponse = value;
            }
        }

        /// <summary>
        /// An integer that specifies how many minutes before the start a reminder is displayed.
        /// </summary>
        private int m_ReminderMinutesBeforeStart;
        public int ReminderMinutesBeforeStart
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ReminderMinutesBeforeStart;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ReminderMinutesBeforeStart = value;
            }
        }

        /// <summary>
        /// Specifies whether or not the item is private.
        /// </summary>
        private bool m_Private;
        public bool Private
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Private;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Private = value;
            }
        }

        /// <summary>
        /// The common start date and time of the item.
        /// </summary>
        private DateTime m_CommonStart;
        public DateTime CommonStart
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_CommonStart;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_CommonStart = value;
            }
        }

        /// <summary>
        /// The common end date and time of the item.
        /// </summary>
        private DateTime m_CommonEnd;
        public DateTime CommonEnd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_CommonEnd;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_CommonEnd = value;
            }
        }

        /// <summary>
        /// An integer that specifies the task mode of the item.
        /// </summary>
        private int m_TaskMode;
        public int TaskMode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_TaskMode;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_TaskMode = value;
            }
        }

        /// <summary>
        /// This field holds the stored type description text. It is null when the column is absent
        /// or empty.
        /// </summary>
        private string m_TypeDescription;
        public string TypeDescription
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_TypeDescription;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_TypeDescription = value;
            }
        }

        /// <summary>
        /// Indicates the log flags of the journal entry.
        /// </summary>
        private int m_LogFlags;
        public int LogFlags
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_LogFlags;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_LogFlags = value;
            }
        }

        /// <summary>
        /// Priority is a stored integer with no range check. It is kept separate from Importance
        /// and defaults to 0.
        /// </summary>
        private int m_Priority;
        public int Priority
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Priority;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Priority = value;
            }
        }
        #endregion

        #endregion

        #endregion
    }
}

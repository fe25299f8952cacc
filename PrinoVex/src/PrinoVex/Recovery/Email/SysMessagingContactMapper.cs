/*
 * Builds one recovered contact as a filled ContactItem and stores it on the MailRecordSet passed
 * in. The constructor runs three steps in a fixed order. SetContactDefaults puts the item into a
 * known baseline. SetContactProperties walks the source DataRow's columns and converts each
 * recognised one into its field, handling text, dates, numbers and binary blobs. readAttachments
 * then receives the filled item and the record set's first table. A column that fails to convert
 * is logged and skipped, so a partly broken row still gives an item with every column that did
 * convert.
 */
using System;
using System.Text;
using System.Collections;
using TORTEZA.Reader;
using SysMessagingItems = TORTEZA.SysMessagingItems;
using ItemMapping;
using System.Data;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.IO;
using log4net;

namespace PrinoVex.Recovery.Email
{
    #region SysMessagingContactMapper class implementation

    /// <summary>
    /// Maps one recovered contact row onto a ContactItem. All of the work runs in the constructor,
    /// and the result is stored back on the passed MailRecordSet as its Contact.
    /// </summary>
    [Serializable]
    public class SysMessagingContactMapper : SysMessagingMapper
    {
        /// <summary>
        /// Runs once per contact record. A null p_objSysItemParams fails on the first statement
        /// with a NullReferenceException, before any item exists. If SourceRow is null,
        /// SetContactProperties returns false without touching the item. That result is ignored
        /// here, so the contact keeps only its defaults and its attachments are still read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SysMessagingContactMapper(MailRecordSet p_objSysItemParams)
            : base()
        {
            // A fresh item is built for every record. Defaults are set before the row is copied,
            // so any column that is missing or empty leaves its field at a known value instead of
            // whatever the new object starts with.
            p_objSysItemParams.Contact = new SysMessagingItems.ContactItem();
            SetContactDefaults((SysMessagingItems.ContactItem)p_objSysItemParams.Contact);
            
            // Row values must be copied after the defaults; swapping these two calls would wipe
            // every recovered value.
            SetContactProperties((SysMessagingItems.ContactItem)p_objSysItemParams.Contact, p_objSysItemParams.SourceRow);
            // Attachments are read last, from the first table of the record set, onto the item
            // that is already filled.
            readAttachments(p_objSysItemParams.Contact, p_objSysItemParams.FirstTable);
        }
      
        /// <summary>
        /// Sets text fields to null, numbers to 0, booleans to false and dates to
        /// DateTime.MinValue, apart from the few fields commented below. Some fields set here have
        /// no case in SetContactProperties, such as EntryID, ExpiryTime, Modified, VotingOptions
        /// and VotingResponse, so they always leave the mapper with these values. IsDeleted and
        /// Contacts are not set here, so they keep whatever a new ContactItem starts with unless
        /// their columns supply a value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetContactDefaults(SysMessagingItems.ContactItem contactItem)
        {
            // No column case writes either reserved field, so both stay 0 on every mapped contact.
            contactItem._Reserved4 = 0;
            contactItem._Reserved5 = 0;
            contactItem.AlternateRecipientAllowed = false;
            // DateTime.MinValue marks a date that no column supplied. A caller can compare a date
            // field against it to tell a missing date from a parsed one.
            contactItem.Anniversary = DateTime.MinValue;
            contactItem.AssistantName = null;
            contactItem.AssistantTelephoneNumber = null;
            contactItem.AutoForwarded = false;
            contactItem.BCC = null;
            contactItem.BillingInformation = null;
            contactItem.Birthday = DateTime.MinValue;
            contactItem.Body = null;
            contactItem.BodyFormat = 0;
            contactItem.Business2TelephoneNumber = null;
            contactItem.BusinessAddress = null;
            contactItem.BusinessAddressCity = null;
            contactItem.BusinessAddressCountry = null;
            contactItem.BusinessAddressPostalCode = null;
            contactItem.BusinessAddressPostOfficeBox = null;
            contactItem.BusinessAddressState = null;
            contactItem.BusinessAddressStreet = null;
            contactItem.BusinessFaxNumber = null;
            contactItem.BusinessHomePage = null;
            contactItem.BusinessTelephoneNumber = null;
            contactItem.CallbackTelephoneNumber = null;
            contactItem.CarTelephoneNumber = null;
            contactItem.Categories = null;
            contactItem.CC = null;
            contactItem.Children = null;
            contactItem.Companies = null;
            // CompanyAndFullName, LastFirstNoSpaceAndSuffix, LastFirstSpaceOnlyCompany and
            // LastNameAndFirstName have no column case, so they stay null after mapping.
            contactItem.CompanyAndFullName = null;
            contactItem.CompanyLastFirstNoSpace = null;
            contactItem.CompanyLastFirstSpaceOnly = null;
            contactItem.CompanyMainTelephoneNumber = null;
            contactItem.CompanyName = null;
            contactItem.ComputerNetworkName = null;
            contactItem.ContactAccount = null;
            contactItem.ConversationIndex = null;
            contactItem.ConversationTopic = null;
            contactItem.CreationTime = DateTime.MinValue;
            contactItem.CustomerID = null;
            // CONTACT_ENTRY_DATA builds its text by appending to this field. In C#, appending to a
            // null string treats the null as empty, so the first number kept becomes the whole
            // text, for example "10".
            contactItem.ContactItemData = null;
            contactItem.DeferredDeliveryTime = DateTime.MinValue;
            contactItem.DeleteAfterSubmit = false;
            contactItem.Department = null;
            contactItem.DownloadPictures = false;
            // For each of the three e-mail slots, the address, type and display name can come from
            // columns. Email1EntryID, Email2EntryID and Email3EntryID have no column case, so they
            // stay null.
            contactItem.Email1Address = null;
            contactItem.Email1AddressType = null;
            contactItem.Email1DisplayName = null;
            contactItem.Email1EntryID = null;
            contactItem.Email2Address = null;
            contactItem.Email2AddressType = null;
            contactItem.Email2DisplayName = null;
            contactItem.Email2EntryID = null;
            contactItem.Email3Address = null;
            contactItem.Email3AddressType = null;
            contactItem.Email3DisplayName = null;
            contactItem.Email3EntryID = null;
            contactItem.EntryID = null;
            contactItem.ExpiryTime = DateTime.MinValue;
            contactItem.FileAs = null;
            contactItem.FileUnderId = 0;
            contactItem.FirstName = null;
            // Flags starts at 1 and Sent starts at true. A row with a PidTagMessageFlags column
            // replaces all three of Flags, UnRead and Sent together.
            contactItem.Flags = 1;
            contactItem.FlagDueBy = DateTime.MinValue;
            contactItem.FlagIcon = 0;
            contactItem.FlagRequest = null;
            // No column sets FlagStatus, so it stays 0. FlagIcon, FlagDueBy and FlagRequest each
            // have their own column case.
            contactItem.FlagStatus = 0;
            contactItem.FTPSite = null;
            contactItem.FullName = null;
            contactItem.FullNameAndCompany = null;
            // Gender 0 is also what any parsed number other than 1 or 2 maps to. After mapping, 0
            // cannot tell a missing column from an unrecognised value.
            contactItem.Gender = 0;
            contactItem.GovernmentIDNumber = null;
            contactItem.HasPicture = false;
            contactItem.HidePaperClip = false;
            contactItem.Hobby = null;
            contactItem.Home2TelephoneNumber = null;
            contactItem.HomeAddress = null;
            contactItem.HomeAddressCity = null;
            contactItem.HomeAddressCountry = null;
            contactItem.HomeAddressPostalCode = null;
            contactItem.HomeAddressPostOfficeBox = null;
            contactItem.HomeAddressState = null;
            contactItem.HomeAddressStreet = null;
            contactItem.HomeFaxNumber = null;
            contactItem.HomeTelephoneNumber = null;
            contactItem.HTMLBody = null;
            contactItem.IMAddress = null;
            // The class string and the class type are set as a pair here. A MessageClass column
            // can later replace the string, but the type is always set to IPM_CONTACT.
            contactItem.IPMClass = "IPM.Contact";
            contactItem.m_objIPMClassType = SysMessagingItems.IPMClassType.IPM_CONTACT;
            // Importance stays at 1 unless the row holds 0, 1 or 2.
            contactItem.Importance = 1;
            contactItem.Initials = null;
            contactItem.InternetCodepage = 0;
            contactItem.InternetFreeBusyAddress = null;
            contactItem.ISDNNumber = null;
            contactItem.JobTitle = null;
            contactItem.Journal = false;
            contactItem.Language = null;
            contactItem.LastFirstAndSuffix = null;
            contactItem.LastFirstNoSpace = null;
            contactItem.LastFirstNoSpaceAndSuffix = null;
            contactItem.LastFirstNoSpaceCompany = null;
            contactItem.LastFirstSpaceOnly = null;
            contactItem.LastFirstSpaceOnlyCompany = null;
            contactItem.LastModificationTime = DateTime.MinValue;
            contactItem.LastName = null;
            contactItem.LastNameAndFirstName = null;
            // MailingAddress has no column case of its own. It is filled only when a
            // BusinessAddress column is present, so a row that holds only MailingAddress* parts
            // leaves it null.
            contactItem.MailingAddress = null;
            contactItem.MailingAddressCity = null;
            contactItem.MailingAddressCountry = null;
            contactItem.MailingAddressPostalCode = null;
            contactItem.MailingAddressPostOfficeBox = null;
            contactItem.MailingAddressState = null;
            contactItem.MailingAddressStreet = null;
            contactItem.ManagerName = null;
            contactItem.MiddleName = null;
            contactItem.Mileage = null;
            contactItem.MobileTelephoneNumber = null;
            contactItem.Modified = false;
            contactItem.NetMeetingAlias = null;
            contactItem.NetMeetingServer = null;
            contactItem.NickName = null;
            contactItem.NoAging = false;
            contactItem.OfficeLocation = null;
            contactItem.OrganizationalIDNumber = null;
            contactItem.OriginatorDeliveryReportRequested = false;
            contactItem.OtherAddress = null;
            contactItem.OtherAddressCity = null;
            contactItem.OtherAddressCountry = null;
            contactItem.OtherAddressPostalCode = null;
            contactItem.OtherAddressPostOfficeBox = null;
            contactItem.OtherAddressState = null;
            contactItem.OtherAddressStreet = null;
            contactItem.OtherFaxNumber = null;
            contactItem.OtherTelephoneNumber = null;
            contactItem.OutlookInternalVersion = 0;
            contactItem.OutlookVersion = null;
            contactItem.PagerNumber = null;
            contactItem.PersonalHomePage = null;
            contactItem.PrimaryTelephoneNumber = null;
            contactItem.Profession = null;
            contactItem.RadioTelephoneNumber = null;
            contactItem.ReadReceiptRequested = false;
            contactItem.ReceivedByEntryID = null;
            contactItem.ReceivedByName = null;
            contactItem.ReceivedOnBehalfOfEntryID = null;
            contactItem.ReceivedOnBehalfOfName = null;
            contactItem.ReceivedTime = DateTime.MinValue;
            contactItem.RecipientReassignmentProhibited = false;
            contactItem.ReferredBy = null;
            // ReminderOverrideDefault, ReminderPlaySound and ReminderSoundFile have no column
            // case. Only ReminderSet and ReminderTime can be recovered from the row.
            contactItem.ReminderOverrideDefault = false;
            contactItem.ReminderPlaySound = false;
            contactItem.ReminderSet = false;
            contactItem.ReminderSoundFile = null;
            contactItem.ReminderTime = DateTime.MinValue;
            contactItem.ReplyRecipientNames = null;
            contactItem.RTFBody = null;
            // 0 is also the fallback when the SelectedMailingAddress column holds a value outside
            // 0 to 3.
            contactItem.SelectedMailingAddress = 0;
            contactItem.SenderEmailAddress = null;
            contactItem.SenderEmailType = null;
            contactItem.SenderEntryID = null;
            contactItem.SenderName = null;
            contactItem.Sensitivity = 0;
            contactItem.Sent = true;
            contactItem.SentOn = DateTime.MinValue;
            contactItem.SentOnBehalfOfEmailAddress = null;
            contactItem.SentOnBehalfOfEmailType = null;
            contactItem.SentOnBehalfOfEntryID = null;
            contactItem.SentOnBehalfOfName = null;
            // Size is filled from the MessageSize column; no column is named Size.
            contactItem.Size = 0;
            contactItem.Spouse = null;
            contactItem.Subject = null;
            contactItem.Submitted = false;
            contactItem.Suffix = null;
            contactItem.TelexNumber = null;
            contactItem.Title = null;
            contactItem.To = null;
            contactItem.TTYTDDTelephoneNumber = null;
            // UnRead is written only by the PidTagMessageFlags case. With no flags column, the
            // three fields stay Flags 1, UnRead false and Sent true. By the rule that case uses,
            // bit 1 of Flags 1 also means read, so these defaults agree with each other.
            contactItem.UnRead = false;
            contactItem.User1 = null;
            contactItem.User2 = null;
            contactItem.User3 = null;
            contactItem.User4 = null;
            contactItem.UserCertificate = null;
            // Stays null unless a UserProperties column is present. That case replaces it with a
            // new list before decoding, so the field ends up as a list, possibly empty, even when
            // decoding fails.
            contactItem.UserProperties = null;
            contactItem.VotingOptions = null;
            contactItem.VotingResponse = null;
            contactItem.WebPage = null;
            contactItem.YomiCompanyName = null;
            contactItem.YomiFirstName = null;
            contactItem.YomiLastName = null;
            contactItem.ReplyRequested = false;
            contactItem.ResponseRequested = false;
            contactItem.ReminderMinutesBeforeStart = 0;
            contactItem.TaskMode = 0;
            contactItem.Fax2EmailAddress = null;
            contactItem.Fax3EmailAddress = null;
            contactItem.Fax1EmailAddress = null;
            contactItem.Fax2AddrType = null;
            contactItem.Fax3AddrType = null;
            contactItem.Fax1AddrType = null;
            contactItem.Fax2OriginalDisplayName = null;
            contactItem.Fax3OriginalDisplayName = null;
            contactItem.Fax1OriginalDisplayName = null;
            contactItem.ReferredBy2 = null;
            contactItem.WorkAddressCountryCode = null;
            contactItem.HomeAddressCountryCode = null;
            contactItem.OtherAddressCountryCode = null;
            contactItem.AddressCountryCode = null;
            contactItem.Location = null;
            contactItem.ContactCharSet = 0;
            contactItem.ConfDefServerIndex = 0;
            // ConfServerNames is written only by the NetMeetingAlias case, and only when the value
            // starts with "callto:".
            contactItem.ConfServerNames = null;
        }
        
        /// <summary>
        /// Turns a string of hex digit pairs into bytes in string order, so "0A1B" gives { 0x0A,
        /// 0x1B }. Null or odd-length input returns null, and "" returns an empty array. If a pair
        /// fails to parse, the exception is swallowed and the array comes back with the pairs
        /// parsed so far and zeros after them: "0AZZ" gives { 0x0A, 0x00 }. Only CONTACT_ENTRY_DATA
        /// calls it, always with 8 characters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] GetOneByteHex(string hexInfo)
        {
            if (hexInfo == null)
                return null;
            int strLen = hexInfo.Length;
            // An odd length cannot split into whole byte pairs, so it is rejected here rather than
            // reading past the end.
            if (strLen % 2 == 1)
                return null;
            // Each byte takes two characters, so an 8-character input gives a 4-byte array, which
            // is exactly what BitConverter.ToUInt32 needs.
            int hexLen = strLen / 2;
            byte[] ba = new byte[hexLen];
            try
            {
                for (int i = 0; i != hexLen; i++)
                {
                    // NumberStyles.HexNumber accepts upper- and lower-case digits and allows
                    // surrounding white space, so " A" parses as 0x0A. A sign or an "0x" prefix
                    // makes int.Parse throw. Two hex digits are at most 255, so the cast to byte
                    // never loses bits.
                    ba[i] = (byte)int.Parse(hexInfo.Substring(i * 2, 2),
                                            NumberStyles.HexNumber);
                }
            }
            catch (Exception)
            {
            }           
            // A partly zeroed array comes back the same way as a fully parsed one, so the caller
            // cannot tell the two apart.
            return ba;
        }

        /// <summary>
        /// Returns false only when s is null and true otherwise. Columns are visited in the table's
        /// column order and matched by exact, case-sensitive name. A column whose name has no case
        /// is ignored. No two cases write the same field, so column order does not change the
        /// result. Most text columns are copied with ToString. Dates go through DateTime.Parse,
        /// numbers through ConvertToInt or long.Parse, and a few binary columns are decoded in
        /// their own cases.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetContactProperties(SysMessagingItems.ContactItem o, DataRow s)
        {
            // A null row leaves o exactly as the defaults left it.
            if (s == null)
                return false;
            // The class type is set again here because this method does not depend on
            // SetContactDefaults having run first.
            o.m_objIPMClassType = SysMessagingItems.IPMClassType.IPM_CONTACT;
            foreach (DataColumn col in s.Table.Columns)
            {
                // Each column has its own try block. A bad cast or parse only loses that one field
                // and gets logged, and the loop moves on to the next column.
                try
                {

                    // A null or empty column is skipped, so the field keeps the default set in
                    // SetContactDefaults; an empty string never overwrites a default.
                    if (s[col] == System.DBNull.Value || string.IsNullOrEmpty(s[col].ToString()))
                    {
                        continue;
                    }

                    // A byte[] cell passes the empty test above, because its ToString gives the
                    // type name. Even a zero-length array therefore reaches its case. Matching is
                    // ordinal, so a column named "firstname" matches no case and is ignored.
                    switch (col.ColumnName)
                    {
                        case "IS_DELETED":
                            // A direct cast, so the column must hold a boxed bool. Any other type
                            // throws and is logged.
                            o.IsDeleted = (bool)s[col];
                            break;
                        case "AlternateRecipientAllowed":

                            // Boolean columns are compared with the exact text "True", which is
                            // what bool.ToString gives. Any other text, including "true" or "1",
                            // gives false.
                            o.AlternateRecipientAllowed = (s[col].ToString() == "True") ? true : false;

                            break;
                        case "Anniversary":

                            // DateTime.Parse uses the current culture. A date stored as text in
                            // another culture's format may be read differently or may throw.
                            if (s[col] != System.DBNull.Value && s[col].ToString() != "") o.Anniversary = DateTime.Parse((s[col].ToString()));

                            break;
                        case "AssistantName":

                            o.AssistantName = (s[col].ToString());

                            break;
                        case "AssistantTelephoneNumber":

                            o.AssistantTelephoneNumber = (s[col].ToString());

                            break;
                        case "BCC":

                            o.BCC = (s[col].ToString());

                            break;
                        case "BillingInformation":

                            o.BillingInformation = (s[col].ToString());

                            break;
                        case "Birthday":

                            // The empty check made before the switch has already ruled out DBNull
                            // and empty text. The inner test therefore always passes, and the
                            // parse always runs. The same holds for every date case in this
                            // switch.
                            if (s[col] != System.DBNull.Value && s[col].ToString() != "") o.Birthday = DateTime.Parse((s[col].ToString()));

                            break;
                        case "Body":

                            o.Body = (s[col].ToString());

                            break;
                        case "BodyFormat":

                            // ConvertToInt is defined in the base mapper; its result is stored
                            // without a range check.
                            o.BodyFormat = ConvertToInt(s, col);

                            break;
                        case "Business2TelephoneNumber":

                            o.Business2TelephoneNumber = (s[col].ToString());

                            break;
                        case "BusinessAddress":

                            o.BusinessAddress = (s[col].ToString());
                            // A business address also fills the mailing address. A later
                            // MailingAddress* column sets only its own part and does not clear
                            // this value.
                            o.MailingAddress = (s[col].ToString());
                            break;
                        case "BusinessAddressCity":

                            // Unlike BusinessAddress, the business address parts are not copied
                            // into the matching MailingAddress* fields.
                            o.BusinessAddressCity = (s[col].ToString());

                            break;
                        case "BusinessAddressCountry":

                            o.BusinessAddressCountry = (s[col].ToString());

                            break;
                        case "BusinessAddressPostalCode":

                            o.BusinessAddressPostalCode = (s[col].ToString());

                            break;
                        case "BusinessAddressPostOfficeBox":

                            o.BusinessAddressPostOfficeBox = (s[col].ToString());

                            break;
                        case "BusinessAddressState":

                            o.BusinessAddressState = (s[col].ToString());

                            break;
                        case "BusinessAddressStreet":

                            o.BusinessAddressStreet = (s[col].ToString());

                            break;
                        case "BusinessFaxNumber":

                            o.BusinessFaxNumber = (s[col].ToString());

                            break;
                        case "BusinessHomePage":

                            o.BusinessHomePage = (s[col].ToString());

                            break;
                        case "BusinessTelephoneNumber":

                            o.BusinessTelephoneNumber = (s[col].ToString());

                            break;
                        case "CallbackTelephoneNumber":

                            o.CallbackTelephoneNumber = (s[col].ToString());

                            break;
                        case "CarTelephoneNumber":

                            o.CarTelephoneNumber = (s[col].ToString());

                            break;
                        case "Categories":

                            o.Categories = (s[col].ToString());

                            break;
                        case "CC":

                            o.CC = (s[col].ToString());

                            break;
                        case "Children":

                            o.Children = (s[col].ToString());

                            break;
                        case "Companies":

                            o.Companies = (s[col].ToString());

                            break;
                        case "CompanyLastFirstNoSpace":

                            o.CompanyLastFirstNoSpace = (s[col].ToString());

                            break;
                        case "CompanyLastFirstSpaceOnly":

                            o.CompanyLastFirstSpaceOnly = (s[col].ToString());

                            break;
                        case "CompanyMainTelephoneNumber":

                            o.CompanyMainTelephoneNumber = (s[col].ToString());

                            break;
                        case "CompanyName":

                            o.CompanyName = (s[col].ToString());

                            break;

                        case "ComputerNetworkName":

                            o.ComputerNetworkName = (s[col].ToString());

                            break;
                        // SetContactDefaults does not reset Contacts. Without this column the
                        // field keeps the value a new ContactItem starts with.
                        case "Contacts":
                            o.Contacts = (s[col].ToString());

                            break;
                        case "ContactAccount":

                            o.ContactAccount = (s[col].ToString());

                            break;
                        case "ConversationIndex":
                            // This case has its own catch, which swallows any failure without
                            // logging. It is the only case in the switch that does not report a
                            // failure through the logger below.
                            try
                            {
                                // This only applies when the cell holds a byte array. Bytes become
                                // upper-case hex with no dashes; for example, { 0x01, 0xAB }
                                // becomes "01AB". Any other cell type leaves the field null.
                                if (s[col].GetType().ToString().Equals("System.Byte[]",
                                    StringComparison.OrdinalIgnoreCase))
                                    o.ConversationIndex = BitConverter.ToString((byte[])s[col]).Replace("-", "");
                            }
                            catch { }
                            break;
                        case "ConversationTopic":

                            o.ConversationTopic = (s[col].ToString());

                            break;
                        case "CreationTime":

                            if (s[col] != System.DBNull.Value && s[col].ToString() != "") o.CreationTime = DateTime.Parse((s[col].ToString()));

                            break;
                        case "CustomerID":

                            o.CustomerID = (s[col].ToString());

                            break;

                        // The text is read as a run of 8-hex-digit words, and each word becomes a
                        // 32-bit number. Only numbers from 1 to 65534 are kept, joined with "; ".
                        case "CONTACT_ENTRY_DATA":
                            {
                                // Worked example on a little-endian machine:
                                // "0A000000FFFF000014000000" splits into three words. The first is
                                // 10 and is kept, and "; " follows because more text remains. The
                                // second is 65535, which is dropped with no separator. The third
                                // is 20 and is kept, giving "10; 20". An empty cell never reaches
                                // this case, so the loop runs at least once.
                                int index = 0;
                                string tempstringval = s[col].ToString();
                                string strToConvert = null;
                                byte[] bytesToConvert = new byte[4];

                                while (index < tempstringval.Length)
                                {
                                    // The length must be a multiple of 8. A shorter final piece
                                    // makes Substring throw, and that exception is logged by the
                                    // per-column handler. Numbers added to ContactItemData before
                                    // that point stay in place.
                                    strToConvert = tempstringval.Substring(index, 8);
                                    // A word with an unparsable pair still yields 4 bytes, with
                                    // zeros from the bad pair onward. For example, "0AZZ0000"
                                    // becomes { 0x0A, 0, 0, 0 }, which is 10 on a little-endian
                                    // machine. A word that becomes 0 is dropped by the range
                                    // check.
                                    bytesToConvert = GetOneByteHex(strToConvert);

                                    // BitConverter reads in machine byte order. On a little-endian
                                    // machine "0A000000" is 10 and "0000000A" is 167772160; the
                                    // second value is outside the kept range and is dropped.
                                    UInt32 value = BitConverter.ToUInt32(bytesToConvert, 0);
                                    if (value < 65535 && value != 0)
                                        o.ContactItemData += value.ToString();


                                    index = index + 8;

                                    // The separator is added only when this word was kept and more
                                    // text follows. This can leave a trailing "; " if every later
                                    // word is dropped.
                                    if (index < tempstringval.Length)
                                        if (value < 65535 && value != 0)
                                            o.ContactItemData += "; ";
                                }
                                break;
                            }
                        case "Department":

                            o.Department = (s[col].ToString());

                            break;
                        case "Email1Address":

                            o.Email1Address = (s[col].ToString());

                            break;
                        case "Email1AddressType":
                            o.Email1AddressType = (s[col].ToString());

                            break;
                        case "Email1DisplayName":

                            o.Email1DisplayName = (s[col].ToString());

                            break;
                        case "Email2Address":

                            o.Email2Address = (s[col].ToString());

                            break;
                        case "Email2AddressType":

                            o.Email2AddressType = (s[col].ToString());

                            break;
                        case "Email2DisplayName":

                            o.Email2DisplayName = (s[col].ToString());

                            break;
                        case "Email3Address":

                            o.Email3Address = (s[col].ToString());

                            break;
                        case "Email3AddressType":

                            o.Email3AddressType = (s[col].ToString());

                            break;
                        case "Email3DisplayName":

                            o.Email3DisplayName = (s[col].ToString());

                            break;
                        case "FileUnderId":

                            // A direct string cast: a numeric column type throws here and is
                            // logged, and the field keeps 0.
                            o.FileUnderId = long.Parse((string)s[col]);

                            break;
                        case "FirstName":

                            o.FirstName = (s[col].ToString());

                            break;
                        case "FlagDueBy":

                            if (s[col] != System.DBNull.Value && s[col].ToString() != "") o.FlagDueBy = DateTime.Parse((s[col].ToString()));

                            break;
                        case "FlagIcon":

                            o.FlagIcon = ConvertToInt(s, col);

                            break;
                        case "FlagRequest":

                            o.FlagRequest = (s[col].ToString());

                            break;
                        case "PidTagMessageFlags":
                            // Flag bit 1 means the item has been read, and bit 8 means it is still
                            // unsent. For example, flags 9 give UnRead false and Sent false, and
                            // flags 0 give UnRead true and Sent true.
                            int objectFlag = ConvertToInt(s, col);
                            o.UnRead = ((objectFlag & 1) == 1) ? false : true;

                            o.Sent = ((objectFlag & 8) == 8) ? false : true;

                            // Flags keeps the whole number, including any bits other than 1 and 8.
                            // Flags 13 (8 + 4 + 1) is stored as 13, with UnRead false and Sent
                            // false.
                            o.Flags = objectFlag;
                            break;
                        case "FTPSite":

                            o.FTPSite = (s[col].ToString());

                            break;
                        case "FileAs":

                            o.FileAs = (s[col].ToString());

                            break;
                        case "FullName":

                            o.FullName = (s[col].ToString());

                            break;
                        case "FullNameAndCompany":

                            o.FullNameAndCompany = (s[col].ToString());

                            break;
                        // int.Parse is called once for the test against 1 and again for the test
                        // against 2. It allows surrounding white space, so " 1 " gives 1, "2"
                        // gives 2 and "7" gives 0.
                        case "Gender":

                            // Only 1 and 2 are kept, and every other number becomes 0. Text that
                            // is not a number throws and is logged, and Gender stays 0.
                            o.Gender = int.Parse(s[col].ToString()) == 1 ? 1 : int.Parse(s[col].ToString()) == 2 ? 2 : 0;

                            break;
                        case "GovernmentIDNumber":

                            o.GovernmentIDNumber = (s[col].ToString());

                            break;
                        case "HasPicture":

                            o.HasPicture = (s[col].ToString() == "True") ? true : false;

                            break;
                        case "HidePaperClip":

                            o.HidePaperClip = (s[col].ToString() == "True") ? true : false;

                            break;
                        case "Hobby":

                            o.Hobby = (s[col].ToString());

                            break;
                        case "Home2TelephoneNumber":

                            o.Home2TelephoneNumber = (s[col].ToString());

                            break;
                        case "HomeAddress":

                            // Unlike BusinessAddress, a home address does not fill MailingAddress.
                            o.HomeAddress = (s[col].ToString());

                            break;
                        case "HomeAddressCity":

                            o.HomeAddressCity = (s[col].ToString());

                            break;
                        case "HomeAddressCountry":

                            o.HomeAddressCountry = (s[col].ToString());

                            break;
                        case "HomeAddressPostalCode":

                            o.HomeAddressPostalCode = (s[col].ToString());

                            break;
                        case "HomeAddressPostOfficeBox":

                            o.HomeAddressPostOfficeBox = (s[col].ToString());

                            break;
                        case "HomeAddressState":

                            o.HomeAddressState = (s[col].ToString());

                            break;
                        case "HomeAddressStreet":

                            o.HomeAddressStreet = (s[col].ToString());

                            break;
                        case "HomeFaxNumber":

                            o.HomeFaxNumber = (s[col].ToString());


                            break;
                        case "HomeTelephoneNumber":

                            o.HomeTelephoneNumber = (s[col].ToString());


                            break;
                        // Worked example: the bytes 48 00 69 00 read as UTF-16 little-endian give
                        // "Hi". After the round trip through UTF-8, HTMLBody holds "Hi".
                        case "HTMLBody":

                            // The cell must be a byte array in UTF-16 little-endian. It is
                            // converted to UTF-8 bytes and then decoded, so the text is the same
                            // as decoding the UTF-16 bytes directly. A cell of any other type
                            // throws and is logged.
                            o.HTMLBody = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.Convert(System.Text.Encoding.GetEncoding("Unicode"), System.Text.Encoding.UTF8, (byte[])s[col]));

                            break;
                        case "IMAddress":

                            o.IMAddress = (s[col].ToString());

                            break;
                        case "Importance":
                            {
                                // For example, a column holding 2 sets Importance to 2, while 5 or
                                // -1 leaves the default 1.
                                int importance = ConvertToInt(s, col);
                                // Only 0, 1 and 2 are accepted. Any other value keeps the default
                                // 1.
                                if (importance == 2 || importance == 1 || importance == 0)
                                    o.Importance = importance;
                                break;
                            }
                        case "Initials":

                            o.Initials = (s[col].ToString());

                            break;
                        case "InternetCodepage":

                            // The code page number is stored as ConvertToInt returns it, with no
                            // check against any list of valid pages.
                            o.InternetCodepage = ConvertToInt(s, col);

                            break;
                        case "InternetFreeBusyAddress":

                            o.InternetFreeBusyAddress = (s[col].ToString());

                            break;
                        case "ISDNNumber":

                            o.ISDNNumber = (s[col].ToString());

                            break;
                        case "JobTitle":

                            o.JobTitle = (s[col].ToString());

                            break;
                        case "Journal":

                            o.Journal = (s[col].ToString() == "True") ? true : false;

                            break;
                        case "Language":

                            o.Language = (s[col].ToString());

                            break;
                        case "LastFirstAndSuffix":

                            o.LastFirstAndSuffix = (s[col].ToString());

                            break;
                        case "LastFirstNoSpace":

                            o.LastFirstNoSpace = (s[col].ToString());

                            break;
                        case "LastFirstNoSpaceCompany":

                            o.LastFirstNoSpaceCompany = (s[col].ToString());

                            break;
                        case "LastFirstSpaceOnly":

                            o.LastFirstSpaceOnly = (s[col].ToString());

                            break;
                        case "LastModificationTime":

                            if (s[col] != System.DBNull.Value && s[col].ToString() != "") o.LastModificationTime = DateTime.Parse((s[col].ToString()));

                            break;
                        case "LastName":

                            o.LastName = (s[col].ToString());

                            break;
                        case "MailingAddressCity":

                            o.MailingAddressCity = (s[col].ToString());

                            break;
                        case "MailingAddressCountry":

                            o.MailingAddressCountry = (s[col].ToString());

                            break;
                        case "MailingAddressPostalCode":

                            o.MailingAddressPostalCode = (s[col].ToString());

                            break;
                        case "MailingAddressPostOfficeBox":

                            o.MailingAddressPostOfficeBox = (s[col].ToString());

                            break;
                        case "MailingAddressState":

                            o.MailingAddressState = (s[col].ToString());

                            break;
                        case "MailingAddressStreet":

                            o.MailingAddressStreet = (s[col].ToString());

                            break;
                        case "ManagerName":

                            o.ManagerName = (s[col].ToString());

                            break;
                        case "MessageClass":
                            // This sets only the class string; m_objIPMClassType stays
                            // IPM_CONTACT.
                            o.IPMClass = s[col].ToString();
                            break;
                        case "MiddleName":

                            o.MiddleName = (s[col].ToString());

                            break;
                        case "Mileage":

                            o.Mileage = (s[col].ToString());

                            break;
                        case "MobileTelephoneNumber":

                            o.MobileTelephoneNumber = (s[col].ToString());

                            break;
                        // Expects a value like "callto:server/alias". The full string goes to
                        // ConfServerNames, then the text after the prefix is split on '/'. For
                        // example, "callto:srv/bob" gives server "srv" and alias "bob". Without
                        // the prefix nothing is set. With the prefix but not exactly one '/', only
                        // ConfServerNames is set.
                        case "NetMeetingAlias":
                            {
                                string ci = s[col].ToString();
                                // StartsWith with a string argument compares by culture and is
                                // case-sensitive. "CALLTO:srv/bob" does not match, so none of the
                                // three fields change.
                                if (ci.StartsWith("callto:"))
                                {
                                    o.ConfServerNames = ci;
                                    ci = ci.Substring("callto:".Length);
                                    string[] ca = ci.Split('/');
                                    if (ca.Length == 2)
                                    {
                                        o.NetMeetingServer = ca[0];
                                        // The NetMeetingAlias field ends up holding only the part
                                        // after the '/', not the raw column text. A column value
                                        // with no prefix leaves it at the default null.
                                        o.NetMeetingAlias = ca[1];
                                    }
                                }
                                break;
                            }
                        case "NickName":
                            o.NickName = (s[col].ToString());
                            break;
                        case "NoAging":
                            o.NoAging = (s[col].ToString() == "True") ? true : false;
                            break;
                        case "OfficeLocation":

                            o.OfficeLocation = (s[col].ToString());

                            break;
                        case "OrganizationalIDNumber":

                            o.OrganizationalIDNumber = (s[col].ToString());

                            break;
                        case "OriginatorDeliveryReportRequested":

                            o.OriginatorDeliveryReportRequested = (s[col].ToString() == "True") ? true : false;

                            break;
                        case "OtherAddress":

                            o.OtherAddress = (s[col].ToString());

                            break;
                        case "OtherAddressCity":

                            o.OtherAddressCity = (s[col].ToString());

                            break;
                        case "OtherAddressCountry":

                            o.OtherAddressCountry = (s[col].ToString());

                            break;
                        case "OtherAddressPostalCode":

                            o.OtherAddressPostalCode = (s[col].ToString());

                            break;
                        case "OtherAddressPostOfficeBox":

                            o.OtherAddressPostOfficeBox = (s[col].ToString());

                            break;
                        case "OtherAddressState":

                            o.OtherAddressState = (s[col].ToString());

                            break;
                        case "OtherAddressStreet":

                            o.OtherAddressStreet = (s[col].ToString());

                            break;
                        case "OtherFaxNumber":

                            o.OtherFaxNumber = (s[col].ToString());

                            break;
                        case "OtherTelephoneNumber":

                            o.OtherTelephoneNumber = (s[col].ToString());

                            break;
                        case "OutlookInternalVersion":

                            o.OutlookInternalVersion = ConvertToInt(s, col);
                            break;
                        case "OutlookVersion":
                            o.OutlookVersion = (s[col].ToString());
                            break;
                        case "PagerNumber":

                            o.PagerNumber = (s[col].ToString());

                            break;
                        case "PersonalHomePage":

                            o.PersonalHomePage = (s[col].ToString());

                            break;
                        case "PrimaryTelephoneNumber":
                            o.PrimaryTelephoneNumber = (s[col].ToString());
                            break;

                        case "Profession":

                            o.Profession = (s[col].ToString());

                            break;
                        case "RadioTelephoneNumber":

                            o.RadioTelephoneNumber = (s[col].ToString());

                            break;
                        case "ReadReceiptRequested":

                            o.ReadReceiptRequested = (s[col].ToString() == "True") ? true : false;

                            break;
                        case "ReceivedTime":

                            if (s[col] != System.DBNull.Value && s[col].ToString() != "") o.ReceivedTime = DateTime.Parse((s[col].ToString()));

                            break;
                        case "RecipientReassignmentProhibited":

                            o.RecipientReassignmentProhibited = (s[col].ToString() == "True") ? true : false;

                            break;
                        case "ReferredBy":

                            o.ReferredBy = (s[col].ToString());

                            break;
                        case "ReminderSet":

                            // Only the reminder on/off flag comes from this column. The reminder
                            // time has its own case, and the other reminder fields stay at their
                            // defaults.
                            o.ReminderSet = (s[col].ToString() == "True") ? true : false;

                            break;
                        case "ReminderTime":

                            if (s[col] != System.DBNull.Value && s[col].ToString() != "") o.ReminderTime = DateTime.Parse((s[col].ToString()));

                            break;
                        case "RTFBody":
                            {
                                string outValue;
                                // The return value of TryDecodeBody is not checked, so RTFBody
                                // takes whatever it leaves in outValue. The cell must be a byte
                                // array, or the cast throws and is logged.
                                TryDecodeBody((byte[])s[col], out outValue);
                                o.RTFBody = outValue;
                                break;
                            }
                        case "SelectedMailingAddress":
                            {
                                int selectedMailingAddress = ConvertToInt(s, col);
                                // Only 0 to 3 are accepted. Any other value keeps the default 0.
                                if (selectedMailingAddress >= 0 && selectedMailingAddress <= 3)
                                    o.SelectedMailingAddress = selectedMailingAddress;
                                break;
                            }
                        case "SenderEmailAddress":

                            o.SenderEmailAddress = (s[col].ToString());

                            break;
                        case "SenderEmailType":

                            o.SenderEmailType = (s[col].ToString());

                            break;
                        case "SenderEntryID":

                            // The cell must be a byte array. It is stored as upper-case hex with
                            // no dashes, the same as ConversationIndex.
                            o.SenderEntryID = (((byte[])s[col]) != null) ? BitConverter.ToString((byte[])s[col]).Replace("-", "") : "";

                            break;
                        case "SenderName":

                            o.SenderName = (s[col].ToString());

                            break;
                        case "Sensitivity":
                            {
                                int sensitivity = ConvertToInt(s, col);
                                // Only 0 to 3 are accepted. Any other value keeps the default 0.
                                if (sensitivity == 3 || sensitivity == 0 || sensitivity == 1 || sensitivity == 2)
                                    o.Sensitivity = sensitivity;
                                break;
                            }
                        case "SentOn":

                            if (s[col] != System.DBNull.Value && s[col].ToString() != "") o.SentOn = DateTime.Parse((s[col].ToString()));

                            break;
                        case "SentOnBehalfOfEmailAddress":

                            o.SentOnBehalfOfEmailAddress = (s[col].ToString());

                            break;
                        case "SentOnBehalfOfEmailType":

                            o.SentOnBehalfOfEmailType = (s[col].ToString());

                            break;
                        case "SentOnBehalfOfEntryID":

                            // The same hex form as SenderEntryID: { 0x00, 0x1F } is stored as
                            // "001F". A non-binary cell throws at the cast and is logged, so the
                            // field stays null.
                            o.SentOnBehalfOfEntryID = (((byte[])s[col]) != null) ? BitConverter.ToString((byte[])s[col]).Replace("-", "") : "";

                            break;
                        case "SentOnBehalfOfName":

                            o.SentOnBehalfOfName = (s[col].ToString());

                            break;
                        case "MessageSize":
                            {
                                // ConvertToInt's result is stored with no range check, so a zero
                                // or negative number is kept as it is.
                                int size = ConvertToInt(s, col);
                                o.Size = size;
                                break;
                            }
                        case "Spouse":
                            o.Spouse = (s[col].ToString());
                            break;
                        case "Subject":
                            // Subject goes through StripLeadingControls, unlike the other text
                            // fields, which are copied as they are.
                            o.Subject = StripLeadingControls(s[col].ToString());
                            break;
                        case "Suffix":

                            o.Suffix = (s[col].ToString());

                            break;
                        case "TelexNumber":

                            o.TelexNumber = (s[col].ToString());

                            break;
                        case "Title":

                            o.Title = (s[col].ToString());

                            break;
                        case "To":

                            o.To = (s[col].ToString());

                            break;
                        case "TTYTDDTelephoneNumber":

                            o.TTYTDDTelephoneNumber = (s[col].ToString());

                            break;
                        case "User1":

                            o.User1 = (s[col].ToString());

                            break;
                        case "User2":

                            o.User2 = (s[col].ToString());

                            break;
                        case "User3":

                            o.User3 = (s[col].ToString());

                            break;
                        case "User4":

                            o.User4 = (s[col].ToString());

                            break;
                        case "UserCertificate":

                            o.UserCertificate = (s[col].ToString());

                            break;
                        // Reads the list of user property names from a binary block, then copies
                        // the value of each property from the row column with the same name. Names
                        // that have no column, or whose column is DBNull, are skipped.
                        case "UserProperties":
                            // The list is created before any bytes are read. If the block is
                            // malformed, the field still holds a list with the entries added
                            // before the failure, or none.
                            o.UserProperties = new ArrayList();
                            // The cell must hold a byte[]. Any other type throws here, before
                            // anything is read, and leaves the empty list on the item.
                            byte[] props = (byte[])s[col];
                            // One UDefProp is created for the whole block. Each entry writes its
                            // name onto it, and its value when the row holds a matching column,
                            // before it is added to the list.
                            UDefProp uProp = new UDefProp();
                            ArrayList userProperties = o.UserProperties;
                            // BinaryReader reads integers little-endian whatever the machine
                            // order, so the count and name lengths are decoded the same on every
                            // platform.
                            MemoryStream ms = new MemoryStream((byte[])props);
                            BinaryReader uPropBytes = new BinaryReader(ms);
                            int upCount = 0;
                            int len = 0;

                            // Layout: 2 bytes are skipped, then a 32-bit count follows.
                            ms.Position += 2;
                            // A count of zero or below skips the loop and leaves an empty list.
                            upCount = uPropBytes.ReadInt32();
                            // Each entry with a name of n characters spans 10 skipped bytes, a
                            // 2-byte length, 2n name bytes and 18 + 3n trailing bytes, which is 30
                            // + 5n in all. For example, a 4-character name makes a 50-byte entry.
                            for (int n = 0; n < upCount; n++)
                            {

                                // Each entry starts with 10 bytes that are skipped (2 + 4 + 4),
                                // and then a 16-bit name length.
                                ms.Position += 2 + 4 + 4;
                                // Only the low byte of the length is used, so the name is at most
                                // 255 UTF-16 characters. That means 2 bytes per character are
                                // read.
                                len = uPropBytes.ReadInt16() & 0xFF;
                                // At the end of the stream, ReadBytes returns fewer bytes instead
                                // of throwing, so a truncated name is decoded from what remains.
                                // Masking with 0xFF means a stored length of 0x0104 is read as 4,
                                // so 8 bytes are taken.
                                uProp.name = Encoding.Unicode.GetString(uPropBytes.ReadBytes(len * 2));
                                // A property is recovered only when the same row also has a column
                                // named after it. An empty-string value is still added, because
                                // only DBNull is tested here.
                                if (s.Table.Columns.Contains(uProp.name) && s[uProp.name] != System.DBNull.Value)
                                {
                                    uProp.value = s[uProp.name].ToString();
                                    userProperties.Add(uProp);
                                }

                                // Skips what follows the name in the entry: 18 fixed bytes plus 3
                                // bytes per name character. For example, a 4-character name is
                                // followed by 18 + 12 = 30 skipped bytes. The next entry must
                                // start right after that. Running past the end throws, and the
                                // exception is logged for this column.
                                ms.Position += 8 + 9 + 1 + len * 3;
                            }
                            break;
                        case "WebPage":

                            o.WebPage = (s[col].ToString());

                            break;
                        case "YomiCompanyName":

                            o.YomiCompanyName = (s[col].ToString());

                            break;
                        case "YomiFirstName":

                            o.YomiFirstName = (s[col].ToString());

                            break;
                        case "YomiLastName":

                            o.YomiLastName = (s[col].ToString());

                            break;

                        case "ReplyRequested":

                            o.ReplyRequested = (s[col].ToString() == "True") ? true : false;

                            break;
                        case "ResponseRequested":

                            o.ResponseRequested = (s[col].ToString() == "True") ? true : false;

                            break;
                        case "ReminderMinutesBeforeStart":
                            // A direct string cast followed by long.Parse. A non-string cell or
                            // text that is not an integer throws and is logged, and the default 0
                            // stays.
                            o.ReminderMinutesBeforeStart = long.Parse((string)s[col]);
                            break;
                        case "TaskMode":
                            // long.Parse uses the default integer style in the current culture. "
                            // 30 " gives 30 and "-1" gives -1, while "3.0" or a numeric cell
                            // throws and is logged. The same rules apply to ContactCharSet and
                            // ConfDefServerIndex below.
                            o.TaskMode = long.Parse((string)s[col]);
                            break;
                        case "Fax2EmailAddress":
                            // From here on most fax, country and location fields use a direct
                            // string cast, so only string columns are copied. Other column types
                            // throw and are logged.
                            o.Fax2EmailAddress = (string)s[col];
                            break;
                        case "Fax3EmailAddress":
                            o.Fax3EmailAddress = (string)s[col];
                            break;
                        case "Fax1EmailAddress":
                            o.Fax1EmailAddress = (string)s[col];
                            break;
                        // Convert.ToString gives the text form of a non-string cell. For example,
                        // the number 5 becomes "5", so this field is filled where the other fax
                        // fields would throw.
                        case "Fax2AddrType":
                            // Fax2AddrType also accepts columns that are not strings, through
                            // Convert.ToString.
                            if (s[col] is string)
                                o.Fax2AddrType = (string)s[col];
                            else
                                o.Fax2AddrType = Convert.ToString(s[col]);
                            break;
                        case "Fax3AddrType":
                            o.Fax3AddrType = (string)s[col];
                            break;
                        case "Fax1AddrType":
                            o.Fax1AddrType = (string)s[col];
                            break;
                        case "Fax2OriginalDisplayName":
                            o.Fax2OriginalDisplayName = (string)s[col];
                            break;
                        case "Fax3OriginalDisplayName":
                            o.Fax3OriginalDisplayName = (string)s[col];
                            break;
                        case "Fax1OriginalDisplayName":
                            o.Fax1OriginalDisplayName = (string)s[col];
                            break;
                        case "ReferredBy2":
                            o.ReferredBy2 = (string)s[col];
                            break;
                        case "WorkAddressCountryCode":
                            o.WorkAddressCountryCode = (string)s[col];
                            break;
                        case "HomeAddressCountryCode":
                            o.HomeAddressCountryCode = (string)s[col];
                            break;
                        case "OtherAddressCountryCode":
                            o.OtherAddressCountryCode = (string)s[col];
                            break;
                        case "AddressCountryCode":
                            o.AddressCountryCode = (string)s[col];
                            break;
                        case "Location":
                            o.Location = (string)s[col];
                            break;
                        case "ContactCharSet":
                            // The stored number is whatever long.Parse returns; no range check
                            // follows, so a negative character set number is kept.
                            o.ContactCharSet = long.Parse((string)s[col]);
                            break;
                        case "ConfDefServerIndex":
                            o.ConfDefServerIndex = long.Parse((string)s[col]);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The column name is logged first so that the message and stack trace below
                    // can be traced back to the column that failed.
                    PSTReaderManager.Logger.Fatal("ERROR ARISING FROM THE COLUMN:" + col.ColumnName);
                    // Nothing is rethrown, so after these three log lines the loop goes on with
                    // the next column, and fields set before the failure stay set.
                    PSTReaderManager.Logger.Fatal(ex.Message);
                    PSTReaderManager.Logger.Fatal(ex.StackTrace);
                }
            }
            // The result is true even when columns failed; failures show up only in the log.
            return true;
        }
    }

    #endregion // SysMessagingContactMapper class implementation
}

/*
 * Builds a contact record from one DataRow of message properties plus that message's attachment
 * table, and exposes each value through a plain get/set property. The constructor first gives the
 * fields their defaults through InitVariables, stores the message id and the attachment table,
 * then calls RetVal and finally the inherited readAttachments, so attachment handling runs after
 * the contact fields are filled. RetVal walks the row's columns in table order and, by exact
 * column name, copies text, parses numbers and dates, turns hex text or byte arrays into ids and
 * strings, or unpacks a keyword list into UserProperties. DBNull, empty cells and unmatched names
 * leave the defaults in place. Column names decoded when the type is first used are held in static
 * fields and compared in RetVal's default branch.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using Cryptography.Loader;
using log4net;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// This class will hold the details of a Contact Item in P1 PST
    /// </summary>
    [Serializable]
    public class ContactItem : GenericMessageItem
    {

        #region Column Names

        /// <summary>
        /// Column names are decoded once, when the type is first used, and are matched in the
        /// default branch of RetVal.
        /// </summary>
        private static readonly string BodyFormatColumn = CryptoLoader.DecodeResourceString(1462);
        /// <summary>
        /// Matched in RetVal's default branch to fill _contacts with the cell's text.
        /// </summary>
        private static readonly string ContactsColumn = CryptoLoader.DecodeResourceString(1568);
        /// <summary>
        /// Matched in RetVal's default branch to fill _email1Address.
        /// </summary>
        private static readonly string Email1AddressColumn = CryptoLoader.DecodeResourceString(4694);
        /// <summary>
        /// Matched in RetVal's default branch to fill _email1AddressType.
        /// </summary>
        private static readonly string Email1AddressTypeColumn = CryptoLoader.DecodeResourceString(4744);
        /// <summary>
        /// Matched in RetVal's default branch to fill _email1DisplayName.
        /// </summary>
        private static readonly string Email1DisplayNameColumn = CryptoLoader.DecodeResourceString(4798);
        /// <summary>
        /// Matched in RetVal's default branch to fill _email2DisplayName.
        /// </summary>
        private static readonly string Email2DisplayNameColumn = CryptoLoader.DecodeResourceString(4946);
        /// <summary>
        /// Matched in RetVal's default branch to fill _email3AddressType.
        /// </summary>
        private static readonly string Email3AddressTypeColumn = CryptoLoader.DecodeResourceString(5040);
        /// <summary>
        /// Matched in RetVal's default branch to fill _email3DisplayName.
        /// </summary>
        private static readonly string Email3DisplayNameColumn = CryptoLoader.DecodeResourceString(5094);
        /// <summary>
        /// Matched in RetVal's default branch to fill _otherAddress.
        /// </summary>
        private static readonly string OtherAddressColumn = CryptoLoader.DecodeResourceString(6594);
        /// <summary>
        /// Matched in RetVal's default branch to fill _otherAddressCity.
        /// </summary>
        private static readonly string OtherAddressCityColumn = CryptoLoader.DecodeResourceString(6624);
        /// <summary>
        /// Matched in RetVal's default branch to fill _otherAddressCountry.
        /// </summary>
        private static readonly string OtherAddressCountryColumn = CryptoLoader.DecodeResourceString(6648);
        /// <summary>
        /// Matched in RetVal's default branch to fill _otherAddressPostalCode.
        /// </summary>
        private static readonly string OtherAddressPostalCodeColumn = CryptoLoader.DecodeResourceString(6678);
        /// <summary>
        /// Matched in RetVal's default branch to fill _otherAddressPostOfficeBox.
        /// </summary>
        private static readonly string OtherAddressPostOfficeBoxColumn = CryptoLoader.DecodeResourceString(6716);
        /// <summary>
        /// Matched in RetVal's default branch to fill _otherAddressStreet.
        /// </summary>
        private static readonly string OtherAddressStreetColumn = CryptoLoader.DecodeResourceString(6788);
        /// <summary>
        /// Matched in RetVal's default branch to fill _otherFaxNumber.
        /// </summary>
        private static readonly string OtherFaxNumberColumn = CryptoLoader.DecodeResourceString(6816);
        /// <summary>
        /// Fills _user3. These static initializers run in textual order when the type is first
        /// used, and if any decode call throws, the type initializer fails and every later use of
        /// ContactItem throws TypeInitializationException.
        /// </summary>
        private static readonly string User3Column = CryptoLoader.DecodeResourceString(7282);
        /// <summary>
        /// This text goes between the ids that are kept in ContactItemData.
        /// </summary>
        private static readonly string ContactItemDataSeparator = CryptoLoader.DecodeResourceString(8490);
        /// <summary>
        /// A NetMeeting value must start with this text, and the server and alias are read from
        /// what follows it.
        /// </summary>
        private static readonly string NetMeetingPrefix = CryptoLoader.DecodeResourceString(8498);

        #endregion

        #region Contact Fields

        /// <summary>
        /// RetVal has no case for this, so a new item keeps the InitVariables value of 0 until the
        /// _Reserved4 setter changes it.
        /// </summary>
        private int _reserved4;
        /// <summary>
        /// RetVal has no case for this, so a new item keeps 0 until the _Reserved5 setter changes
        /// it.
        /// </summary>
        private int _reserved5;
        /// <summary>
        /// True only when the PidTagAlternateRecipientAllowed cell's text is exactly "1".
        /// </summary>
        private bool _alternateRecipientAllowed;
        /// <summary>
        /// Parsed from the createDate column with the current culture; it stays 1/1/4501 when that
        /// column is absent, empty or unparsable.
        /// </summary>
        private DateTime _anniversary;
        /// <summary>
        /// Takes the text of the PidLidContactLinkName column.
        /// </summary>
        private string _assistantName;
        /// <summary>
        /// Takes the text of the PidLidContactLinkRid column.
        /// </summary>
        private string _assistantTelephoneNumber;
        /// <summary>
        /// RetVal has no case for this, so it keeps the InitVariables value of false.
        /// </summary>
        private bool _autoForwarded;
        /// <summary>
        /// Takes the text of the PidLidContactLinkEntry column.
        /// </summary>
        private string _bcc;

        /// <summary>
        /// Takes the text of the FormatName column.
        /// </summary>
        private string _billingInformation;
        /// <summary>
        /// Parsed from the Birthday column with the current culture; it stays 1/1/4501 when that
        /// column is absent, empty or unparsable.
        /// </summary>
        private DateTime _birthday;
        /// <summary>
        /// Takes the text of the Body column as is.
        /// </summary>
        private string _body;
        /// <summary>
        /// Parsed as an int from the column named by BodyFormatColumn; it stays 0 when that column
        /// is absent or not a number.
        /// </summary>
        private int _bodyFormat;
        /// <summary>
        /// Takes the text of the PidTagAssistantTelephoneNumber column.
        /// </summary>
        private string _business2TelephoneNumber;
        /// <summary>
        /// Set from PidLidWorkAddress, the same cell that also fills _mailingAddress.
        /// </summary>
        private string _businessAddress;

        /// <summary>
        /// Takes the text of the PidTagLocalityW column.
        /// </summary>
        private string _businessAddressCity;
        /// <summary>
        /// Takes the text of the PidTagCountryW column.
        /// </summary>
        private string _businessAddressCountry;
        /// <summary>
        /// Takes the text of the PidTagPostalCodeW column.
        /// </summary>
        private string _businessAddressPostalCode;
        /// <summary>
        /// Takes the text of the PidTagPostalAddressId column.
        /// </summary>
        private string _businessAddressPostOfficeBox;
        /// <summary>
        /// Takes the text of the PidTagStateOrProvinceW column.
        /// </summary>
        private string _businessAddressState;
        /// <summary>
        /// Takes the text of the PidTagStreetAddressW column.
        /// </summary>
        private string _businessAddressStreet;

        /// <summary>
        /// Takes the text of the PidTagBusinessFaxNumber column.
        /// </summary>
        private string _businessFaxNumber;
        /// <summary>
        /// Takes the text of the PidTagBusinessHomePage column.
        /// </summary>
        private string _businessHomePage;
        /// <summary>
        /// Takes the text of the PidTagBusinessTelephoneNumber column.
        /// </summary>
        private string _businessTelephoneNumber;
        /// <summary>
        /// Takes the text of the PidTagCallbackTelephoneNumber column.
        /// </summary>
        private string _callbackTelephoneNumber;
        /// <summary>
        /// Takes the text of the PidTagCarTelephoneNumber column.
        /// </summary>
        private string _carTelephoneNumber;
        /// <summary>
        /// Takes the text of the Categories column as one string; it is not split into a list.
        /// </summary>
        private string _categories;

        /// <summary>
        /// Takes the text of the PidTagDisplayCc column.
        /// </summary>
        private string _cc;
        /// <summary>
        /// Takes the text of the PidTagChildrensNames column.
        /// </summary>
        private string _children;
        /// <summary>
        /// Takes the text of the PidTagCompanyName column.
        /// </summary>
        private string _companies;
        /// <summary>
        /// RetVal has no case for this, so it keeps null from InitVariables until the property is
        /// set.
        /// </summary>
        private string _companyAndFullName;
        /// <summary>
        /// Takes the text of the LastFirstNoSpaceCompany column.
        /// </summary>
        private string _companyLastFirstNoSpace;
        /// <summary>
        /// Takes the text of the LastFirstSpaceOnlyCompany column.
        /// </summary>
        private string _companyLastFirstSpaceOnly;

        /// <summary>
        /// Takes the text of the PidTagCompanyMainPhoneNumber column.
        /// </summary>
        private string _companyMainTelephoneNumber;
        /// <summary>
        /// Takes the text of the PidTagDisplayName column.
        /// </summary>
        private string _companyName;
        /// <summary>
        /// Takes the text of the PidTagRtfSyncBodyTag column.
        /// </summary>
        private string _computerNetworkName;
        /// <summary>
        /// Filled only through ContactsColumn in RetVal's default branch; InitVariables does not
        /// reset it, so a new item starts with the string default of null.
        /// </summary>
        private string _contacts;
        /// <summary>
        /// Takes the text of the PidTagCompanies column.
        /// </summary>
        private string _contactAccount;
        /// <summary>
        /// Takes the text of the PidTagAccount column.
        /// </summary>
        private string _conversationIndex;

        /// <summary>
        /// Takes the text of the PidTagConversationIndex column.
        /// </summary>
        private string _conversationTopic;
        /// <summary>
        /// Parsed as a date from the PidTagConversationTopic column; DateTime.MinValue, not
        /// 1/1/4501, means no date.
        /// </summary>
        private DateTime _creationTime;
        /// <summary>
        /// Takes the text of the PidTagContactItemData column as is, unlike _contactItemData, which
        /// is built from the PidNameContactItemData hex.
        /// </summary>
        private string _customerID;
        /// <summary>
        /// This holds the decimal ids built from PidNameContactItemData, joined by
        /// ContactItemDataSeparator. It is null when that column is absent.
        /// </summary>
        private string _contactItemData;
        /// <summary>
        /// RetVal has no case for this, so it keeps the 1/1/4501 sentinel from InitVariables.
        /// </summary>
        private DateTime _deferredDeliveryTime;
        /// <summary>
        /// RetVal has no case for this, so it keeps false from InitVariables.
        /// </summary>
        private bool _deleteAfterSubmit;

        /// <summary>
        /// Takes the text of the Department column.
        /// </summary>
        private string _department;

        /// <summary>
        /// RetVal has no case for this, so it keeps false from InitVariables.
        /// </summary>
        private bool _downloadPictures;

        /// <summary>
        /// Filled from the column named by Email1AddressColumn.
        /// </summary>
        private string _email1Address;
        /// <summary>
        /// Filled from the column named by Email1AddressTypeColumn.
        /// </summary>
        private string _email1AddressType;
        /// <summary>
        /// Filled from the column named by Email1DisplayNameColumn.
        /// </summary>
        private string _email1DisplayName;
        /// <summary>
        /// RetVal has no case for this, so it keeps null until the property is set.
        /// </summary>
        private string _email1EntryID;
        /// <summary>
        /// Takes the text of the PidNameContactUserField1 column.
        /// </summary>
        private string _email2Address;
        /// <summary>
        /// Takes the text of the PidTagOriginalSubmitTime column as a plain string; it is not
        /// parsed as a date.
        /// </summary>
        private string _email2AddressType;

        /// <summary>
        /// Filled from the column named by Email2DisplayNameColumn.
        /// </summary>
        private string _email2DisplayName;
        /// <summary>
        /// RetVal has no case for this, so it keeps null until the property is set.
        /// </summary>
        private string _email2EntryID;
        /// <summary>
        /// Takes the text of the PidNameContactUserField2 column.
        /// </summary>
        private string _email3Address;
        /// <summary>
        /// Filled from the column named by Email3AddressTypeColumn.
        /// </summary>
        private string _email3AddressType;
        /// <summary>
        /// Filled from the column named by Email3DisplayNameColumn.
        /// </summary>
        private string _email3DisplayName;
        /// <summary>
        /// RetVal has no case for this, so it keeps null until the property is set.
        /// </summary>
        private string _email3EntryID;


        /// <summary>
        /// RetVal has no case for this, so it keeps null until the property is set.
        /// </summary>
        private string _entryID;
        /// <summary>
        /// RetVal has no case for this, so it keeps the 1/1/4501 sentinel from InitVariables.
        /// </summary>
        private DateTime _expiryTime;
        /// <summary>
        /// Written in the same statement as _fullName, from the IMAPUidHigh column.
        /// </summary>
        private string _fileAs;
        /// <summary>
        /// Parsed as a long from PidLidCommonStart, which must hold a string cell; any failure
        /// leaves 0.
        /// </summary>
        private long _fileUnderId;
        /// <summary>
        /// Takes the text of the PidTagGivenName column.
        /// </summary>
        private string _firstName;
        /// <summary>
        /// Only bits 1 and 8 are ever set from the row.
        /// </summary>
        private int _flags;

        /// <summary>
        /// Parsed as a date from PidTagOriginalDeliveryTime; it stays 1/1/4501 when absent or
        /// unparsable.
        /// </summary>
        private DateTime _flagDueBy;
        /// <summary>
        /// Parsed as an int from PidLidAddressBookProviderArrayType; a failure leaves 0.
        /// </summary>
        private int _flagIcon;
        /// <summary>
        /// Takes the text of the FlagsW column.
        /// </summary>
        private string _flagRequest;
        /// <summary>
        /// RetVal has no case for this, so it keeps 0 from InitVariables.
        /// </summary>
        private int _flagStatus;
        /// <summary>
        /// Takes the text of the IMAPUidLow column.
        /// </summary>
        private string _ftpSite;
        /// <summary>
        /// Takes the text of the IMAPUidHigh column, the same value given to _fileAs.
        /// </summary>
        private string _fullName;

        /// <summary>
        /// Takes the text of the PidTagOriginalDisplayTo column.
        /// </summary>
        private string _fullNameAndCompany;
        /// <summary>
        /// Set from PidTagGender, where only 1 and 2 survive and any other number gives 0.
        /// </summary>
        private int _gender;
        /// <summary>
        /// Takes the text of the PidTagGeneration column.
        /// </summary>
        private string _governmentIDNumber;
        /// <summary>
        /// True only when the PidTagHasPicture cell's text is exactly "1".
        /// </summary>
        private bool _hasPicture;
        /// <summary>
        /// True only when the PidTagSelectable cell's text is exactly "1".
        /// </summary>
        private bool _hidePaperClip;
        /// <summary>
        /// Takes the text of the PidTagHobbies column.
        /// </summary>
        private string _hobby;

        /// <summary>
        /// Takes the text of the PidTagBusiness2TelephoneNumber column.
        /// </summary>
        private string _home2TelephoneNumber;
        /// <summary>
        /// Takes the text of the PidTagHomeAddress column.
        /// </summary>
        private string _homeAddress;
        /// <summary>
        /// Takes the text of the PidTagHomeAddressCity column.
        /// </summary>
        private string _homeAddressCity;
        /// <summary>
        /// Takes the text of the PidTagHomeAddressCountry column.
        /// </summary>
        private string _homeAddressCountry;
        /// <summary>
        /// Takes the text of the PidTagHomeAddressZipCode column.
        /// </summary>
        private string _homeAddressPostalCode;
        /// <summary>
        /// Takes the text of the PidTagHomeAddressPostOfficeBox column.
        /// </summary>
        private string _homeAddressPostOfficeBox;

        /// <summary>
        /// Takes the text of the PidTagHomeAddressState column.
        /// </summary>
        private string _homeAddressState;
        /// <summary>
        /// Takes the text of the PidTagHomeAddressStreet column.
        /// </summary>
        private string _homeAddressStreet;
        /// <summary>
        /// Takes the text of the PidTagHome2TelephoneNumber column.
        /// </summary>
        private string _homeFaxNumber;
        /// <summary>
        /// Takes the text of the PidNameHomeTelephoneOrder column.
        /// </summary>
        private string _homeTelephoneNumber;
        /// <summary>
        /// Decoded from the PidTagHtml byte array as Latin-1; it stays null when that cell is not a
        /// byte array.
        /// </summary>
        private string _htmlBody;
        /// <summary>
        /// Takes the text of the PidLidInstantMessagingAddress column.
        /// </summary>
        private string _imAddress;


        /// <summary>
        /// Set from PidTagImportance only when the number is 0, 1 or 2.
        /// </summary>
        private int _importance;
        /// <summary>
        /// Takes the text of the PidLidInternetFreeBusyAddress column.
        /// </summary>
        private string _initials;
        /// <summary>
        /// Parsed as an int from PidLidHasPicture; a failure leaves 0.
        /// </summary>
        private int _internetCodepage;
        /// <summary>
        /// Takes the text of the PidLidCarPhone column.
        /// </summary>
        private string _internetFreeBusyAddress;
        /// <summary>
        /// Takes the text of the PidLidIsdnNumber column.
        /// </summary>
        private string _isdnNumber;

        /// <summary>
        /// Takes the text of the PidTagLanguage column.
        /// </summary>
        private string _jobTitle;
        /// <summary>
        /// True only when the PidTagJournal cell's text is exactly "1".
        /// </summary>
        private bool _journal;
        /// <summary>
        /// Takes the text of the PidTagSpokenGeneration column.
        /// </summary>
        private string _language;
        /// <summary>
        /// Takes the text of the PidTagLastFirstNameAndSuffix column.
        /// </summary>
        private string _lastFirstAndSuffix;
        /// <summary>
        /// Takes the text of the LastFirstNoSpaceW column.
        /// </summary>
        private string _lastFirstNoSpace;
        /// <summary>
        /// RetVal has no case for this, so it keeps null until the property is set.
        /// </summary>
        private string _lastFirstNoSpaceAndSuffix;

        /// <summary>
        /// Takes the text of the PidTagLastFirstWithCompanyNoSpace column.
        /// </summary>
        private string _lastFirstNoSpaceCompany;
        /// <summary>
        /// Takes the text of the LastFirstSpaceOnlyW column.
        /// </summary>
        private string _lastFirstSpaceOnly;
        /// <summary>
        /// RetVal has no case for this, so it keeps null until the property is set.
        /// </summary>
        private string _lastFirstSpaceOnlyCompany;
        /// <summary>
        /// Parsed as a date from PidTagLastModificationTime; DateTime.MinValue means no date was
        /// read.
        /// </summary>
        private DateTime _lastModificationTime;
        /// <summary>
        /// Takes the text of the PidTagLastNameAndFirstNameW column.
        /// </summary>
        private string _lastName;
        /// <summary>
        /// RetVal has no case for this, so it keeps null until the property is set.
        /// </summary>
        private string _lastNameAndFirstName;

        /// <summary>
        /// Shares the PidLidWorkAddress text with _businessAddress; the separate mailing parts
        /// below come from other columns.
        /// </summary>
        private string _mailingAddress;
        /// <summary>
        /// Takes the text of the PidLidHomeAddressCity column.
        /// </summary>
        private string _mailingAddressCity;
        /// <summary>
        /// Takes the text of the PidLidHomeAddressCountry column.
        /// </summary>
        private string _mailingAddressCountry;
        /// <summary>
        /// Takes the text of the PidLidHomeAddressPostalCode column.
        /// </summary>
        private string _mailingAddressPostalCode;
        /// <summary>
        /// Takes the text of the PidLidHomeAddressPost column.
        /// </summary>
        private string _mailingAddressPostOfficeBox;
        /// <summary>
        /// Takes the text of the PidLidHomeAddressState column.
        /// </summary>
        private string _mailingAddressState;

        /// <summary>
        /// Takes the text of the PidLidHomeAddressStreet column.
        /// </summary>
        private string _mailingAddressStreet;
        /// <summary>
        /// Takes the text of the PidTagManagerName column.
        /// </summary>
        private string _managerName;
        /// <summary>
        /// Takes the text of the PidTagMiddleName column.
        /// </summary>
        private string _middleName;
        /// <summary>
        /// Takes the text of the PidNameMileage column.
        /// </summary>
        private string _mileage;
        /// <summary>
        /// Takes the text of the PidTagMobileTelephoneNumber column.
        /// </summary>
        private string _mobileTelephoneNumber;
        /// <summary>
        /// RetVal has no case for this, so it keeps false from InitVariables.
        /// </summary>
        private bool _modified;

        /// <summary>
        /// The part after the single '/' in a prefixed PidTagFolderAssociatedContents value; null
        /// when that value does not split into exactly two parts.
        /// </summary>
        private string _netMeetingAlias;
        /// <summary>
        /// The part before the single '/' in a prefixed PidTagFolderAssociatedContents value; set
        /// together with _netMeetingAlias or not at all.
        /// </summary>
        private string _netMeetingServer;
        /// <summary>
        /// Takes the text of the PidTagNickname column.
        /// </summary>
        private string _nickName;
        /// <summary>
        /// True only when the PidNameSenderWithAuthority cell's text is exactly "1".
        /// </summary>
        private bool _noAging;
        /// <summary>
        /// Takes the text of the PidTagOfficeLocation column.
        /// </summary>
        private string _officeLocation;
        /// <summary>
        /// Takes the text of the PidTagOrganizationalIdNumber column.
        /// </summary>
        private string _organizationalIDNumber;

        /// <summary>
        /// True only when the PidTagOriginatorDeliveryReportRequested cell's text is exactly "1".
        /// </summary>
        private bool _originatorDeliveryReportRequested;
        /// <summary>
        /// Filled from the column named by OtherAddressColumn.
        /// </summary>
        private string _otherAddress;
        /// <summary>
        /// Filled from the column named by OtherAddressCityColumn.
        /// </summary>
        private string _otherAddressCity;
        /// <summary>
        /// Filled from the column named by OtherAddressCountryColumn.
        /// </summary>
        private string _otherAddressCountry;
        /// <summary>
        /// Filled from the column named by OtherAddressPostalCodeColumn.
        /// </summary>
        private string _otherAddressPostalCode;
        /// <summary>
        /// Filled from the column named by OtherAddressPostOfficeBoxColumn.
        /// </summary>
        private string _otherAddressPostOfficeBox;

        /// <summary>
        /// Takes the text of the AddressState column.
        /// </summary>
        private string _otherAddressState;
        /// <summary>
        /// Filled from the column named by OtherAddressStreetColumn.
        /// </summary>
        private string _otherAddressStreet;
        /// <summary>
        /// Filled from the column named by OtherFaxNumberColumn.
        /// </summary>
        private string _otherFaxNumber;
        /// <summary>
        /// Takes the text of the PidLidAddressBookMaximumResult column.
        /// </summary>
        private string _otherTelephoneNumber;
        /// <summary>
        /// Parsed as an int from PidLidAddressBookLdapPort; a failure leaves 0.
        /// </summary>
        private int _outlookInternalVersion;
        /// <summary>
        /// Takes the text of the PidLidAddressBookLdapSimpleSearchFilter column.
        /// </summary>
        private string _outlookVersion;

        /// <summary>
        /// Takes the text of the PidLidAddressBookLdapComplexSearchFilter column.
        /// </summary>
        private string _pagerNumber;
        /// <summary>
        /// Takes the text of the PidTagPersonalHomePage column.
        /// </summary>
        private string _personalHomePage;
        /// <summary>
        /// Takes the text of the PidTagPrimaryTelephoneNumber column.
        /// </summary>
        private string _primaryTelephoneNumber;
        /// <summary>
        /// Takes the text of the PidNameProfession column.
        /// </summary>
        private string _profession;
        /// <summary>
        /// Takes the text of the PidLidAddressBookLdapUserName column.
        /// </summary>
        private string _radioTelephoneNumber;
        /// <summary>
        /// Follows bit 1 of the ExplicitFlag number, and defaults to true when that column is
        /// absent.
        /// </summary>
        private bool _read;

        /// <summary>
        /// True only when the PidTagReadReceiptRequested cell's text is exactly "1".
        /// </summary>
        private bool _readReceiptRequested;
        /// <summary>
        /// RetVal has no case for this, so it keeps null until the property is set.
        /// </summary>
        private string _receivedByEntryID;
        /// <summary>
        /// RetVal has no case for this, so it keeps null until the property is set.
        /// </summary>
        private string _receivedByName;
        /// <summary>
        /// RetVal has no case for this, so it keeps null until the property is set.
        /// </summary>
        private string _receivedOnBehalfOfEntryID;
        /// <summary>
        /// RetVal has no case for this, so it keeps null until the property is set.
        /// </summary>
        private string _receivedOnBehalfOfName;
        /// <summary>
        /// Parsed as a date from PidTagReadReceiptTime; DateTime.MinValue means no date was read.
        /// </summary>
        private DateTime _receivedTime;

        /// <summary>
        /// True only when the PidTagRecipientReassignmentProhibited cell's text is exactly "1".
        /// </summary>
        private bool _recipientReassignmentProhibited;
        /// <summary>
        /// Takes the text of the PidTagSupplementaryInfo column.
        /// </summary>
        private string _referredBy;
        /// <summary>
        /// RetVal has no case for this, so it keeps false from InitVariables.
        /// </summary>
        private bool _reminderOverrideDefault;
        /// <summary>
        /// RetVal has no case for this, so it keeps false from InitVariables.
        /// </summary>
        private bool _reminderPlaySound;
        /// <summary>
        /// True only when the PidLidReminderSet cell's text is exactly "1".
        /// </summary>
        private bool _reminderSet;


        /// <summary>
        /// RetVal has no case for this, so it keeps null until the property is set.
        /// </summary>
        private string _reminderSoundFile;
        /// <summary>
        /// Parsed as a date from PidLidReminderTime; it stays 1/1/4501 when absent or unparsable.
        /// </summary>
        private DateTime _reminderTime;
        /// <summary>
        /// RetVal has no case for this, so it keeps null until the property is set.
        /// </summary>
        private string _replyRecipientNames;
        /// <summary>
        /// Filled by GenericMessageItem.TryDecompress from the RTFBody byte array.
        /// </summary>
        private string _rtfBody;
        /// <summary>
        /// Set from the SelectedMailingAddress column only when the number is 0 to 3.
        /// </summary>
        private int _selectedMailingAddress;


        /// <summary>
        /// Takes the text of the PidTagSentRepresentingEmailAddress column.
        /// </summary>
        private string _senderEmailAddress;
        /// <summary>
        /// Takes the text of the PidTagSenderAddrtype column.
        /// </summary>
        private string _senderEmailType;
        /// <summary>
        /// Uppercase hex of the PidTagSenderEntryId byte array, with no separators.
        /// </summary>
        private string _senderEntryID;
        /// <summary>
        /// Takes the text of the PidTagSenderEmailAddress column.
        /// </summary>
        private string _senderName;
        /// <summary>
        /// Set from the SensitivityW column only when the number is 0 to 3.
        /// </summary>
        private int _sensitivity;
        /// <summary>
        /// The inverse of bit 8 of the ExplicitFlag number, and true when that column is absent.
        /// </summary>
        private bool _sent;

        /// <summary>
        /// Parsed as a date from PidTagOriginalSentRepresentingName; DateTime.MinValue means no
        /// date was read.
        /// </summary>
        private DateTime _sentOn;
        /// <summary>
        /// Takes the text of the PidTagOriginalRecipientEntryId column.
        /// </summary>
        private string _sentOnBehalfOfEmailAddress;
        /// <summary>
        /// Takes the text of the PidLidLogType column.
        /// </summary>
        private string _sentOnBehalfOfEmailType;
        /// <summary>
        /// Uppercase hex of the PidTagOriginalReceivedEmailAddress byte array, with no separators.
        /// </summary>
        private string _sentOnBehalfOfEntryID;
        /// <summary>
        /// Takes the text of the PidLidLogDurationSeconds column.
        /// </summary>
        private string _sentOnBehalfOfName;
        /// <summary>
        /// Parsed as an int from PidTagCaption; a failure leaves 0.
        /// </summary>
        private int _size;

        /// <summary>
        /// Takes the text of the PidLidLogStart column.
        /// </summary>
        private string _spouse;
        /// <summary>
        /// Takes the text of the PidLidAddressBookLdapServer column.
        /// </summary>
        private string _subject;
        /// <summary>
        /// RetVal has no case for this, so it keeps false from InitVariables.
        /// </summary>
        private bool _submitted;
        /// <summary>
        /// Takes the text of the PidTagContactCompanyName column.
        /// </summary>
        private string _suffix;
        /// <summary>
        /// Takes the text of the ContactTelephoneNumber column.
        /// </summary>
        private string _telexNumber;
        /// <summary>
        /// Takes the text of the PidTagDisplayTypeEx column.
        /// </summary>
        private string _title;

        /// <summary>
        /// Takes the text of the PidTagTodoItemFlags column.
        /// </summary>
        private string _to;
        /// <summary>
        /// Takes the text of the PidTagJunkAddContacts column.
        /// </summary>
        private string _ttyTddTelephoneNumber;
        /// <summary>
        /// RetVal has no case for this, so it keeps false from InitVariables.
        /// </summary>
        private bool _unRead;
        /// <summary>
        /// Takes the text of the ContactRecord column.
        /// </summary>
        private string _user1;
        /// <summary>
        /// Takes the text of the ContactSfiContacts column.
        /// </summary>
        private string _user2;
        /// <summary>
        /// Filled from the column named by User3Column.
        /// </summary>
        private string _user3;

        /// <summary>
        /// Takes the text of the PidTagContactSeedWAB column.
        /// </summary>
        private string _user4;
        /// <summary>
        /// Takes the ToString text of the PidTagUserCertificate cell.
        /// </summary>
        private string _userCertificate;
        /// <summary>
        /// Neither InitVariables nor RetVal writes this, so a new item holds the string default of
        /// null until the property is set.
        /// </summary>
        private string _userDefined;
        /// <summary>
        /// This holds UDefProp entries built from the keywords column, each with a name and a
        /// value. It is null when that column is absent.
        /// </summary>
        private System.Collections.ArrayList _userProperties;

        /// <summary>
        /// RetVal has no case for this, so it keeps null until the property is set.
        /// </summary>
        private string _votingOptions;
        /// <summary>
        /// RetVal has no case for this, so it keeps null until the property is set.
        /// </summary>
        private string _votingResponse;
        /// <summary>
        /// Takes the ToString text of the PidTagUserX509Certificate cell.
        /// </summary>
        private string _webPage;
        /// <summary>
        /// Takes the text of the PidTagUserCertificateEmailAddress column.
        /// </summary>
        private string _yomiCompanyName;
        /// <summary>
        /// Takes the text of the PidTagUserCertificateAddrtype column.
        /// </summary>
        private string _yomiFirstName;
        /// <summary>
        /// Takes the text of the PidTagUserCertificateName column.
        /// </summary>
        private string _yomiLastName;

        /// <summary>
        /// True only when the PidLidAddressBookLdapSearchDereferenceAliases cell's text is exactly
        /// "1".
        /// </summary>
        private bool _replyRequested;
        /// <summary>
        /// True only when the PidLidAddressBookLdapScopeIsSub cell's text is exactly "1".
        /// </summary>
        private bool _responseRequested;
        /// <summary>
        /// Parsed as a long from a string cell in PidLidAddressBookLdapPageSize; any failure leaves
        /// 0.
        /// </summary>
        private long _reminderMinutesBeforeStart;
        /// <summary>
        /// Parsed as a long from a string cell in PidLidAddressBookLdapPageDelay; any failure
        /// leaves 0.
        /// </summary>
        private long _taskMode;
        /// <summary>
        /// This and the other fax fields below take a string cell from the PidLidFax columns of the
        /// same name; a cell of another type leaves null.
        /// </summary>
        private string _fax2EmailAddress;
        private string _fax3EmailAddress;
        private string _fax1EmailAddress;
        private string _fax2AddrType;
        private string _fax3AddrType;
        private string _fax1AddrType;
        private string _fax2OriginalDisplayName;
        private string _fax3OriginalDisplayName;
        private string _fax1OriginalDisplayName;
        /// <summary>
        /// Taken by direct cast from the PidLidReferredByName string cell.
        /// </summary>
        private string _referredBy2;
        /// <summary>
        /// Taken by direct cast from the PidLidWorkAddressCountryCode string cell.
        /// </summary>
        private string _workAddressCountryCode;
        /// <summary>
        /// Taken by direct cast from the PidLidHomeAddressCountryCode string cell.
        /// </summary>
        private string _homeAddressCountryCode;
        /// <summary>
        /// Taken by direct cast from the PidLidOtherAddressCountryCode string cell.
        /// </summary>
        private string _otherAddressCountryCode;
        /// <summary>
        /// Taken by direct cast from the PidLidPostalAddressCountryCode string cell.
        /// </summary>
        private string _addressCountryCode;
        /// <summary>
        /// Taken by direct cast from the PidLidLocation string cell.
        /// </summary>
        private string _location;
        /// <summary>
        /// Parsed as a long from a string cell in PidTagContactCharacterSet.
        /// </summary>
        private long _contactCharSet;
        /// <summary>
        /// Parsed as a long from a string cell in PidTagContactDefaultAddress; a failure leaves 0.
        /// </summary>
        private long _confDefServerIndex;
        /// <summary>
        /// This keeps the whole raw NetMeeting value, prefix included, once the value starts with
        /// NetMeetingPrefix.
        /// </summary>
        private string _confServerNames;
        #endregion      

        #region Contact Properties
        public int _Reserved4
        {
            get { return _reserved4; }
            set { _reserved4 = value; }
        }
        public int _Reserved5
        {
            get { return _reserved5; }
            set { _reserved5 = value; }
        }
        public bool AlternateRecipientAllowed
        {
            get { return _alternateRecipientAllowed; }
            set { _alternateRecipientAllowed = value; }
        }
        /// <summary>
        /// Returns 1/1/4501 when no createDate value was parsed.
        /// </summary>
        public DateTime Anniversary
        {
            get { return _anniversary; }
            set { _anniversary = value; }
        }
        public string AssistantName
        {
            get { return _assistantName; }
            set { _assistantName = value; }
        }
        public string AssistantTelephoneNumber
        {
            get { return _assistantTelephoneNumber; }
            set { _assistantTelephoneNumber = value; }
        }
        public bool AutoForwarded
        {
            get { return _autoForwarded; }
            set { _autoForwarded = value; }
        }
        public string BCC
        {
            get { return _bcc; }
            set { _bcc = value; }
        }


        public string BillingInformation
        {
            get { return _billingInformation; }
            set { _billingInformation = value; }
        }
        /// <summary>
        /// Returns 1/1/4501 when no Birthday value was parsed.
        /// </summary>
        public DateTime Birthday
        {
            get { return _birthday; }
            set { _birthday = value; }
        }
        public string Body
        {
            get { return _body; }
            set { _body = value; }
        }
        public int BodyFormat
        {
            get { return _bodyFormat; }
            set { _bodyFormat = value; }
        }
        public string Business2TelephoneNumber
        {
            get { return _business2TelephoneNumber; }
            set { _business2TelephoneNumber = value; }
        }
        public string BusinessAddress
        {
            get { return _businessAddress; }
            set { _businessAddress = value; }
        }


        public string BusinessAddressCity
        {
            get { return _businessAddressCity; }
            set { _businessAddressCity = value; }
        }
        public string BusinessAddressCountry
        {
            get { return _businessAddressCountry; }
            set { _businessAddressCountry = value; }
        }
        public string BusinessAddressPostalCode
        {
            get { return _businessAddressPostalCode; }
            set { _businessAddressPostalCode = value; }
        }
        public string BusinessAddressPostOfficeBox
        {
            get { return _businessAddressPostOfficeBox; }
            set { _businessAddressPostOfficeBox = value; }
        }
        public string BusinessAddressState
        {
            get { return _businessAddressState; }
            set { _businessAddressState = value; }
        }
        public string BusinessAddressStreet
        {
            get { return _businessAddressStreet; }
            set { _businessAddressStreet = value; }
        }

        public string BusinessFaxNumber
        {
            get { return _businessFaxNumber; }
            set { _businessFaxNumber = value; }
        }
        public string BusinessHomePage
        {
            get { return _businessHomePage; }
            set { _businessHomePage = value; }
        }
        public string BusinessTelephoneNumber
        {
            get { return _businessTelephoneNumber; }
            set { _businessTelephoneNumber = value; }
        }
        public string CallbackTelephoneNumber
        {
            get { return _callbackTelephoneNumber; }
            set { _callbackTelephoneNumber = value; }
        }
        public string CarTelephoneNumber
        {
            get { return _carTelephoneNumber; }
            set { _carTelephoneNumber = value; }
        }
        public string Categories
        {
            get { return _categories; }
            set { _categories = value; }
        }


        public string CC
        {
            get { return _cc; }
            set { _cc = value; }
        }
        public string Children
        {
            get { return _children; }
            set { _children = value; }
        }
        public string Companies
        {
            get { return _companies; }
            set { _companies = value; }
        }
        public string CompanyAndFullName
        {
            get { return _companyAndFullName; }
            set { _companyAndFullName = value; }
        }
        public string CompanyLastFirstNoSpace
        {
            get { return _companyLastFirstNoSpace; }
            set { _companyLastFirstNoSpace = value; }
        }
        public string CompanyLastFirstSpaceOnly
        {
            get { return _companyLastFirstSpaceOnly; }
            set { _companyLastFirstSpaceOnly = value; }
        }


        public string CompanyMainTelephoneNumber
        {
            get { return _companyMainTelephoneNumber; }
            set { _companyMainTelephoneNumber = value; }
        }
        public string CompanyName
        {
            get { return _companyName; }
            set { _companyName = value; }
        }
        public string ComputerNetworkName
        {
            get { return _computerNetworkName; }
            set { _computerNetworkName = value; }
        }
        public string Contacts
        {
            get { return _contacts; }
            set { _contacts = value; }
        }
        public string ContactAccount
        {
            get { return _contactAccount; }
            set { _contactAccount = value; }
        }
        public string ConversationIndex
        {
            get { return _conversationIndex; }
            set { _conversationIndex = value; }
        }

        public string ConversationTopic
        {
            get { return _conversationTopic; }
            set { _conversationTopic = value; }
        }
        /// <summary>
        /// Returns DateTime.MinValue when no PidTagConversationTopic date was parsed.
        /// </summary>
        public DateTime CreationTime
        {
            get { return _creationTime; }
            set { _creationTime = value; }
        }
        public string CustomerID
        {
            get { return _customerID; }
            set { _customerID = value; }
        }
        public string ContactItemData
        {
            get { return _contactItemData; }
            set { _contactItemData = value; }
        }
        public DateTime DeferredDeliveryTime
        {
            get { return _deferredDeliveryTime; }
            set { _deferredDeliveryTime = value; }
        }
        public bool DeleteAfterSubmit
        {
            get { return _deleteAfterSubmit; }
            set { _deleteAfterSubmit = value; }
        }

        public string Department
        {
            get { return _department; }
            set { _department = value; }
        }

        public bool DownloadPictures
        {
            get { return _downloadPictures; }
            set { _downloadPictures = value; }
        }

        public string Email1Address
        {
            get { return _email1Address; }
            set { _email1Address = value; }
        }
        public string Email1AddressType
        {
            get { return _email1AddressType; }
            set { _email1AddressType = value; }
        }
        public string Email1DisplayName
        {
            get { return _email1DisplayName; }
            set { _email1DisplayName = value; }
        }
        public string Email1EntryID
        {
            get { return _email1EntryID; }
            set { _email1EntryID = value; }
        }
        public string Email2Address
        {
            get { return _email2Address; }
            set { _email2Address = value; }
        }
        public string Email2AddressType
        {
            get { return _email2AddressType; }
            set { _email2AddressType = value; }
        }


        public string Email2DisplayName
        {
            get { return _email2DisplayName; }
            set { _email2DisplayName = value; }
        }
        public string Email2EntryID
        {
            get { return _email2EntryID; }
            set { _email2EntryID = value; }
        }
        public string Email3Address
        {
            get { return _email3Address; }
            set { _email3Address = value; }
        }
        public string Email3AddressType
        {
            get { return _email3AddressType; }
            set { _email3AddressType = value; }
        }
        public string Email3DisplayName
        {
            get { return _email3DisplayName; }
            set { _email3DisplayName = value; }
        }
        public string Email3EntryID
        {
            get { return _email3EntryID; }
            set { _email3EntryID = value; }
        }
        public string EntryID
        {
            get { return _entryID; }
            set { _entryID = value; }
        }
        public DateTime ExpiryTime
        {
            get { return _expiryTime; }
            set { _expiryTime = value; }
        }
        /// <summary>
        /// This is set together with FullName from the same column.
        /// </summary>
        public string FileAs
        {
            get { return _fileAs; }
            set { _fileAs = value; }
        }
        public long FileUnderId
        {
            get { return _fileUnderId; }
            set { _fileUnderId = value; }
        }
        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        /// <summary>
        /// Setting this does not update Read or Sent; only RetVal's ExplicitFlag case changes the
        /// three together.
        /// </summary>
        public int Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        public DateTime FlagDueBy
        {
            get { return _flagDueBy; }
            set { _flagDueBy = value; }
        }
        public int FlagIcon
        {
            get { return _flagIcon; }
            set { _flagIcon = value; }
        }
        public string FlagRequest
        {
            get { return _flagRequest; }
            set { _flagRequest = value; }
        }
        public int FlagStatus
        {
            get { return _flagStatus; }
            set { _flagStatus = value; }
        }


        public string FTPSite
        {
            get { return _ftpSite; }
            set { _ftpSite = value; }
        }
        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }
        public string FullNameAndCompany
        {
            get { return _fullNameAndCompany; }
            set { _fullNameAndCompany = value; }
        }
        /// <summary>
        /// This is 0, 1 or 2 when set from a row.
        /// </summary>
        public int Gender
        {
            get { return _gender; }
            set { _gender = value; }
        }

        public string GovernmentIDNumber
        {
            get { return _governmentIDNumber; }
            set { _governmentIDNumber = value; }
        }
        public bool HasPicture
        {
            get { return _hasPicture; }
            set { _hasPicture = value; }
        }
        public bool HidePaperClip
        {
            get { return _hidePaperClip; }
            set { _hidePaperClip = value; }
        }
        public string Hobby
        {
            get { return _hobby; }
            set { _hobby = value; }
        }


        public string Home2TelephoneNumber
        {
            get { return _home2TelephoneNumber; }
            set { _home2TelephoneNumber = value; }
        }
        public string HomeAddress
        {
            get { return _homeAddress; }
            set { _homeAddress = value; }
        }
        public string HomeAddressCity
        {
            get { return _homeAddressCity; }
            set { _homeAddressCity = value; }
        }
        public string HomeAddressCountry
        {
            get { return _homeAddressCountry; }
            set { _homeAddressCountry = value; }
        }
        public string HomeAddressPostalCode
        {
            get { return _homeAddressPostalCode; }
            set { _homeAddressPostalCode = value; }
        }
        public string HomeAddressPostOfficeBox
        {
            get { return _homeAddressPostOfficeBox; }
            set { _homeAddressPostOfficeBox = value; }
        }


        public string HomeAddressState
        {
            get { return _homeAddressState; }
            set { _homeAddressState = value; }
        }
        public string HomeAddressStreet
        {
            get { return _homeAddressStreet; }
            set { _homeAddressStreet = value; }
        }
        public string HomeFaxNumber
        {
            get { return _homeFaxNumber; }
            set { _homeFaxNumber = value; }
        }
        public string HomeTelephoneNumber
        {
            get { return _homeTelephoneNumber; }
            set { _homeTelephoneNumber = value; }
        }
        /// <summary>
        /// Null when the PidTagHtml cell was absent or was not a byte array.
        /// </summary>
        public string HTMLBody
        {
            get { return _htmlBody; }
            set { _htmlBody = value; }
        }
        public string IMAddress
        {
            get { return _imAddress; }
            set { _imAddress = value; }
        }


        /// <summary>
        /// The value is 0 to 2 when set from a row, and the default is 1.
        /// </summary>
        public int Importance
        {
            get { return _importance; }
            set { _importance = value; }
        }
        public string Initials
        {
            get { return _initials; }
            set { _initials = value; }
        }
        public int InternetCodepage
        {
            get { return _internetCodepage; }
            set { _internetCodepage = value; }
        }
        public string InternetFreeBusyAddress
        {
            get { return _internetFreeBusyAddress; }
            set { _internetFreeBusyAddress = value; }
        }
        public string ISDNNumber
        {
            get { return _isdnNumber; }
            set { _isdnNumber = value; }
        }
        public string JobTitle
        {
            get { return _jobTitle; }
            set { _jobTitle = value; }
        }


        public bool Journal
        {
            get { return _journal; }
            set { _journal = value; }
        }
        public string Language
        {
            get { return _language; }
            set { _language = value; }
        }
        public string LastFirstAndSuffix
        {
            get { return _lastFirstAndSuffix; }
            set { _lastFirstAndSuffix = value; }
        }
        public string LastFirstNoSpace
        {
            get { return _lastFirstNoSpace; }
            set { _lastFirstNoSpace = value; }
        }
        public string LastFirstNoSpaceAndSuffix
        {
            get { return _lastFirstNoSpaceAndSuffix; }
            set { _lastFirstNoSpaceAndSuffix = value; }
        }
        public string LastFirstNoSpaceCompany
        {
            get { return _lastFirstNoSpaceCompany; }
            set { _lastFirstNoSpaceCompany = value; }
        }


        public string LastFirstSpaceOnly
        {
            get { return _lastFirstSpaceOnly; }
            set { _lastFirstSpaceOnly = value; }
        }
        public string LastFirstSpaceOnlyCompany
        {
            get { return _lastFirstSpaceOnlyCompany; }
            set { _lastFirstSpaceOnlyCompany = value; }
        }
        public DateTime LastModificationTime
        {
            get { return _lastModificationTime; }
            set { _lastModificationTime = value; }
        }
        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }


        public string LastNameAndFirstName
        {
            get { return _lastNameAndFirstName; }
            set { _lastNameAndFirstName = value; }
        }
        /// <summary>
        /// After a row is read this holds the same text as BusinessAddress; setting one of them
        /// afterwards leaves the other unchanged.
        /// </summary>
        public string MailingAddress
        {
            get { return _mailingAddress; }
            set { _mailingAddress = value; }
        }
        public string MailingAddressCity
        {
            get { return _mailingAddressCity; }
            set { _mailingAddressCity = value; }
        }
        public string MailingAddressCountry
        {
            get { return _mailingAddressCountry; }
            set { _mailingAddressCountry = value; }
        }
        public string MailingAddressPostalCode
        {
            get { return _mailingAddressPostalCode; }
            set { _mailingAddressPostalCode = value; }
        }
        public string MailingAddressPostOfficeBox
        {
            get { return _mailingAddressPostOfficeBox; }
            set { _mailingAddressPostOfficeBox = value; }
        }


        public string MailingAddressState
        {
            get { return _mailingAddressState; }
            set { _mailingAddressState = value; }
        }
        public string MailingAddressStreet
        {
            get { return _mailingAddressStreet; }
            set { _mailingAddressStreet = value; }
        }
        public string ManagerName
        {
            get { return _managerName; }
            set { _managerName = value; }
        }
        /// <summary>
        /// This hides the base member with new and reads and writes the same m_IPMClass field. Code
        /// holding a GenericMessageItem reference reaches the base member, not this one.
        /// </summary>
        new public string MessageClass
        {
            get { return m_IPMClass; }
            set { m_IPMClass = value; }
        }
        public string MiddleName
        {
            get { return _middleName; }
            set { _middleName = value; }
        }
        public string Mileage
        {
            get { return _mileage; }
            set { _mileage = value; }
        }
        public string MobileTelephoneNumber
        {
            get { return _mobileTelephoneNumber; }
            set { _mobileTelephoneNumber = value; }
        }
        public bool Modified
        {
            get { return _modified; }
            set { _modified = value; }
        }


        public string NetMeetingAlias
        {
            get { return _netMeetingAlias; }
            set { _netMeetingAlias = value; }
        }
        public string NetMeetingServer
        {
            get { return _netMeetingServer; }
            set { _netMeetingServer = value; }
        }
        public string NickName
        {
            get { return _nickName; }
            set { _nickName = value; }
        }
        public bool NoAging
        {
            get { return _noAging; }
            set { _noAging = value; }
        }
        public string OfficeLocation
        {
            get { return _officeLocation; }
            set { _officeLocation = value; }
        }
        public string OrganizationalIDNumber
        {
            get { return _organizationalIDNumber; }
            set { _organizationalIDNumber = value; }
        }
        public bool OriginatorDeliveryReportRequested
        {
            get { return _originatorDeliveryReportRequested; }
            set { _originatorDeliveryReportRequested = value; }
        }


        public string OtherAddress
        {
            get { return _otherAddress; }
            set { _otherAddress = value; }
        }
        public string OtherAddressCity
        {
            get { return _otherAddressCity; }
            set { _otherAddressCity = value; }
        }
        public string OtherAddressCountry
        {
            get { return _otherAddressCountry; }
            set { _otherAddressCountry = value; }
        }
        public string OtherAddressPostalCode
        {
            get { return _otherAddressPostalCode; }
            set { _otherAddressPostalCode = value; }
        }
        public string OtherAddressPostOfficeBox
        {
            get { return _otherAddressPostOfficeBox; }
            set { _otherAddressPostOfficeBox = value; }
        }
        public string OtherAddressState
        {
            get { return _otherAddressState; }
            set { _otherAddressState = value; }
        }


        public string OtherAddressStreet
        {
            get { return _otherAddressStreet; }
            set { _otherAddressStreet = value; }
        }
        public string OtherFaxNumber
        {
            get { return _otherFaxNumber; }
            set { _otherFaxNumber = value; }
        }
        public string OtherTelephoneNumber
        {
            get { return _otherTelephoneNumber; }
            set { _otherTelephoneNumber = value; }
        }
        public int OutlookInternalVersion
        {
            get { return _outlookInternalVersion; }
            set { _outlookInternalVersion = value; }
        }
        public string OutlookVersion
        {
            get { return _outlookVersion; }
            set { _outlookVersion = value; }
        }
        public string PagerNumber
        {
            get { return _pagerNumber; }
            set { _pagerNumber = value; }
        }


        public string PersonalHomePage
        {
            get { return _personalHomePage; }
            set { _personalHomePage = value; }
        }
        public string PrimaryTelephoneNumber
        {
            get { return _primaryTelephoneNumber; }
            set { _primaryTelephoneNumber = value; }
        }
        public string Profession
        {
            get { return _profession; }
            set { _profession = value; }
        }
        public string RadioTelephoneNumber
        {
            get { return _radioTelephoneNumber; }
            set { _radioTelephoneNumber = value; }
        }
        /// <summary>
        /// When read from a row, this follows bit 1 of Flags.
        /// </summary>
        public bool Read
        {
            get { return _read; }
            set { _read = value; }
        }
        public bool ReadReceiptRequested
        {
            get { return _readReceiptRequested; }
            set { _readReceiptRequested = value; }
        }


        public string ReceivedByEntryID
        {
            get { return _receivedByEntryID; }
            set { _receivedByEntryID = value; }
        }
        public string ReceivedByName
        {
            get { return _receivedByName; }
            set { _receivedByName = value; }
        }
        public string ReceivedOnBehalfOfEntryID
        {
            get { return _receivedOnBehalfOfEntryID; }
            set { _receivedOnBehalfOfEntryID = value; }
        }
        public string ReceivedOnBehalfOfName
        {
            get { return _receivedOnBehalfOfName; }
            set { _receivedOnBehalfOfName = value; }
        }
        public DateTime ReceivedTime
        {
            get { return _receivedTime; }
            set { _receivedTime = value; }
        }
        public bool RecipientReassignmentProhibited
        {
            get { return _recipientReassignmentProhibited; }
            set { _recipientReassignmentProhibited = value; }
        }


        public string ReferredBy
        {
            get { return _referredBy; }
            set { _referredBy = value; }
        }
        public bool ReminderOverrideDefault
        {
            get { return _reminderOverrideDefault; }
            set { _reminderOverrideDefault = value; }
        }
        public bool ReminderPlaySound
        {
            get { return _reminderPlaySound; }
            set { _reminderPlaySound = value; }
        }
        public bool ReminderSet
        {
            get { return _reminderSet; }
            set { _reminderSet = value; }
        }


        public string ReminderSoundFile
        {
            get { return _reminderSoundFile; }
            set { _reminderSoundFile = value; }
        }
        public DateTime ReminderTime
        {
            get { return _reminderTime; }
            set { _reminderTime = value; }
        }
        public string ReplyRecipientNames
        {
            get { return _replyRecipientNames; }
            set { _replyRecipientNames = value; }
        }
        public string RTFBody
        {
            get { return _rtfBody; }
            set { _rtfBody = value; }
        }
        /// <summary>
        /// The value is 0 to 3 when set from a row. Other values are ignored.
        /// </summary>
        public int SelectedMailingAddress
        {
            get { return _selectedMailingAddress; }
            set { _selectedMailingAddress = value; }
        }
        

        public string SenderEmailAddress
        {
            get { return _senderEmailAddress; }
            set { _senderEmailAddress = value; }
        }
        public string SenderEmailType
        {
            get { return _senderEmailType; }
            set { _senderEmailType = value; }
        }
        /// <summary>
        /// Uppercase hex with no separators when read from a byte-array cell. Example: bytes 0A FF
        /// give "0AFF".
        /// </summary>
        public string SenderEntryID
        {
            get { return _senderEntryID; }
            set { _senderEntryID = value; }
        }
        public string SenderName
        {
            get { return _senderName; }
            set { _senderName = value; }
        }
        /// <summary>
        /// The value is 0 to 3 when set from a row.
        /// </summary>
        public int Sensitivity
        {
            get { return _sensitivity; }
            set { _sensitivity = value; }
        }
        /// <summary>
        /// When read from a row, this is the inverse of bit 8 of Flags.
        /// </summary>
        public bool Sent
        {
            get { return _sent; }
            set { _sent = value; }
        }


        public DateTime SentOn
        {
            get { return _sentOn; }
            set { _sentOn = value; }
        }
        public string SentOnBehalfOfEmailAddress
        {
            get { return _sentOnBehalfOfEmailAddress; }
            set { _sentOnBehalfOfEmailAddress = value; }
        }
        public string SentOnBehalfOfEmailType
        {
            get { return _sentOnBehalfOfEmailType; }
            set { _sentOnBehalfOfEmailType = value; }
        }
        public string SentOnBehalfOfEntryID
        {
            get { return _sentOnBehalfOfEntryID; }
            set { _sentOnBehalfOfEntryID = value; }
        }
        public string SentOnBehalfOfName
        {
            get { return _sentOnBehalfOfName; }
            set { _sentOnBehalfOfName = value; }
        }
        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }


        public string Spouse
        {
            get { return _spouse; }
            set { _spouse = value; }
        }
        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }
        public bool Submitted
        {
            get { return _submitted; }
            set { _submitted = value; }
        }
        public string Suffix
        {
            get { return _suffix; }
            set { _suffix = value; }
        }


        public string TelexNumber
        {
            get { return _telexNumber; }
            set { _telexNumber = value; }
        }
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        public string To
        {
            get { return _to; }
            set { _to = value; }
        }
        public string TTYTDDTelephoneNumber
        {
            get { return _ttyTddTelephoneNumber; }
            set { _ttyTddTelephoneNumber = value; }
        }
        public bool UnRead
        {
            get { return _unRead; }
            set { _unRead = value; }
        }
        public string User1
        {
            get { return _user1; }
            set { _user1 = value; }
        }


        public string User2
        {
            get { return _user2; }
            set { _user2 = value; }
        }
        public string User3
        {
            get { return _user3; }
            set { _user3 = value; }
        }
        public string User4
        {
            get { return _user4; }
            set { _user4 = value; }
        }
        public string UserCertificate
        {
            get { return _userCertificate; }
            set { _userCertificate = value; }
        }
        public string UserDefined
        {
            get { return _userDefined; }
            set { _userDefined = value; }
        }

        /// <summary>
        /// This is null unless the keywords column is read. Entries come only from names that have
        /// a non-null column in the same row.
        /// </summary>
        public System.Collections.ArrayList UserProperties
        {
            get { return _userProperties; }
            set { _userProperties = value; }
        }

        #region 2007 props
        public string VotingOptions
        {
            get { return _votingOptions; }
            set { _votingOptions = value; }
        }
        public string VotingResponse
        {
            get { return _votingResponse; }
            set { _votingResponse = value; }
        }
        public string WebPage
        {
            get { return _webPage; }
            set { _webPage = value; }
        }
        public string YomiCompanyName
        {
            get { return _yomiCompanyName; }
            set { _yomiCompanyName = value; }
        }
        public string YomiFirstName
        {
            get { return _yomiFirstName; }
            set { _yomiFirstName = value; }
        }
        public string YomiLastName
        {
            get { return _yomiLastName; }
            set { _yomiLastName = value; }
        }
        public bool ReplyRequested
        {
            get { return _replyRequested; }
            set { _replyRequested = value; }
        }
        public bool ResponseRequested
        {
            get { return _responseRequested; }
            set { _responseRequested = value; }
        }
        public long ReminderMinutesBeforeStart
        {
            get { return _reminderMinutesBeforeStart; }
            set { _reminderMinutesBeforeStart = value; }
        }
        #endregion
        public long TaskMode
        {
            get { return _taskMode; }
            set { _taskMode = value; }
        }
        public string Fax2EmailAddress
        {
            get { return _fax2EmailAddress; }
            set { _fax2EmailAddress = value; }
        }
        public string Fax3EmailAddress
        {
            get { return _fax3EmailAddress; }
            set { _fax3EmailAddress = value; }
        }
        public string Fax1EmailAddress
        {
            get { return _fax1EmailAddress; }
            set { _fax1EmailAddress = value; }
        }
        public string Fax2AddrType
        {
            get { return _fax2AddrType; }
            set { _fax2AddrType = value; }
        }
        public string Fax3AddrType
        {
            get { return _fax3AddrType; }
            set { _fax3AddrType = value; }
        }
        public string Fax1AddrType
        {
            get { return _fax1AddrType; }
            set { _fax1AddrType = value; }
        }
        public string Fax2OriginalDisplayName
        {
            get { return _fax2OriginalDisplayName; }
            set { _fax2OriginalDisplayName = value; }
        }
        public string Fax3OriginalDisplayName
        {
            get { return _fax3OriginalDisplayName; }
            set { _fax3OriginalDisplayName = value; }
        }
        public string Fax1OriginalDisplayName
        {
            get { return _fax1OriginalDisplayName; }
            set { _fax1OriginalDisplayName = value; }
        }
        public string ReferredBy2
        {
            get { return _referredBy2; }
            set { _referredBy2 = value; }
        }
        public string WorkAddressCountryCode
        {
            get { return _workAddressCountryCode; }
            set { _workAddressCountryCode = value; }
        }
        public string HomeAddressCountryCode
        {
            get { return _homeAddressCountryCode; }
            set { _homeAddressCountryCode = value; }
        }
        public string OtherAddressCountryCode
        {
            get { return _otherAddressCountryCode; }
            set { _otherAddressCountryCode = value; }
        }
        public string AddressCountryCode
        {
            get { return _addressCountryCode; }
            set { _addressCountryCode = value; }
        }
        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }
        public long ContactCharSet
        {
            get { return _contactCharSet; }
            set { _contactCharSet = value; }
        }
        public long ConfDefServerIndex
        {
            get { return _confDefServerIndex; }
            set { _confDefServerIndex = value; }
        }
        public string ConfServerNames
        {
            get { return _confServerNames; }
            set { _confServerNames = value; }
        }
        #endregion

        #region Contact Constructors

        /// <summary>
        /// Constructor for Contact Item
        /// </summary>
        /// <param name="p_msgID">Content Item Message ID</param>
        /// <param name="p_objDataRow">Data Row containing the details of this message</param>
        /// <param name="p_Attachments">Attachment Table for this message</param>
        internal ContactItem(long p_msgID, DataRow p_objDataRow, DataTable p_Attachments)
        {
            // This is debug logging only. The text does not affect what the constructor does.
            PSTReaderManager.Logger.Debug("Inside Contact Item Constructor : Going to RetVal");

            // Defaults have to be set before RetVal, because RetVal only overwrites fields whose
            // columns are present.
            InitVariables();
            // m_IsDeleted is an inherited field; it is cleared again below before RetVal runs.
            this.m_IsDeleted = true;

            // The id is stored before RetVal, so it is kept even when the row is null and no
            // column is read.
            m_msgID = p_msgID;
            // The same table is stored here and handed to readAttachments at the end of the
            // constructor.
            m_msgAttachments = p_Attachments;
            // Once construction finishes, the item is marked as not deleted.
            this.m_IsDeleted = false;
            // The result is ignored. A null row leaves the item with its defaults and still reads
            // the attachments.
            RetVal(p_objDataRow);
            // Attachments are read after the row, so code in readAttachments can already see the
            // contact fields.
            readAttachments(p_Attachments);
        }
        #endregion

        #region "Private Functions"
        /// <summary>
        /// These are the values a contact has before any column is read. RetVal overwrites only the
        /// fields whose columns are present and non-empty.
        /// </summary>
        private void InitVariables()
        {
            _reserved4 = 0;
            _reserved5 = 0;
            _alternateRecipientAllowed = false;
            // 1/1/4501 is used as the "no date" value for anniversary, birthday and the other
            // dates set the same way. Because day and month are both 1, the parse gives the same
            // date whatever order the current culture uses. Creation, modification, received and
            // sent times use DateTime.MinValue instead.
            _anniversary = System.DateTime.Parse("1/1/4501");
            _assistantName = null;
            _assistantTelephoneNumber = null;
            _autoForwarded = false;
            _bcc = null;
            _billingInformation = null;
            _birthday = System.DateTime.Parse("1/1/4501");
            _body = null;
            _bodyFormat = 0;
            _business2TelephoneNumber = null;
            _businessAddress = null;
            _businessAddressCity = null;
            _businessAddressCountry = null;
            _businessAddressPostalCode = null;
            _businessAddressPostOfficeBox = null;
            _businessAddressState = null;
            _businessAddressStreet = null;
            _businessFaxNumber = null;
            _businessHomePage = null;
            _businessTelephoneNumber = null;
            _callbackTelephoneNumber = null;
            _carTelephoneNumber = null;
            _categories = null;
            _cc = null;
            _children = null;
            _companies = null;
            _companyAndFullName = null;
            _companyLastFirstNoSpace = null;
            _companyLastFirstSpaceOnly = null;
            _companyMainTelephoneNumber = null;
            _companyName = null;
            _computerNetworkName = null;
            // _contacts, listed between these fields, is not reset here; on a new object it starts
            // as the string default of null.
            _contactAccount = null;
            _conversationIndex = null;
            _conversationTopic = null;
            // MinValue, not 1/1/4501, is the no-date value for this field, and RetVal's
            // PidTagConversationTopic case falls back to MinValue too.
            _creationTime = System.DateTime.MinValue;
            _customerID = null;
            _contactItemData = null;
            _deferredDeliveryTime = System.DateTime.Parse("1/1/4501");
            _deleteAfterSubmit = false;
            _department = null;
            _downloadPictures = false;
            _email1Address = null;
            _email1AddressType = null;
            _email1DisplayName = null;
            _email1EntryID = null;
            _email2Address = null;
            _email2AddressType = null;
            _email2DisplayName = null;
            _email2EntryID = null;
            _email3Address = null;
            _email3AddressType = null;
            _email3DisplayName = null;
            _email3EntryID = null;
            _entryID = null;
            _expiryTime = System.DateTime.Parse("1/1/4501");
            _fileAs = null;
            // 0 is also what remains when PidLidCommonStart is absent or fails to parse.
            _fileUnderId = 0;
            _firstName = null;
            // The default 1 matches bit 1 in the ExplicitFlag case, and _read below defaults to
            // true to agree with it.
            _flags = 1;
            _flagDueBy = System.DateTime.Parse("1/1/4501");
            _flagIcon = 0;
            _flagRequest = null;
            _flagStatus = 0;
            _ftpSite = null;
            _fullName = null;
            _fullNameAndCompany = null;
            // 0 is also the value PidTagGender maps every number other than 1 and 2 to.
            _gender = 0;
            _governmentIDNumber = null;
            _hasPicture = false;
            _hidePaperClip = false;
            _hobby = null;
            _home2TelephoneNumber = null;
            _homeAddress = null;
            _homeAddressCity = null;
            _homeAddressCountry = null;
            _homeAddressPostalCode = null;
            _homeAddressPostOfficeBox = null;
            _homeAddressState = null;
            _homeAddressStreet = null;
            _homeFaxNumber = null;
            _homeTelephoneNumber = null;
            _htmlBody = null;
            _imAddress = null;
            // This is the message class when the row has no PidTagMessageClass column.
            m_IPMClass = "IPM.Contact";
            // 1 sits in the middle of the 0 to 2 range that RetVal accepts.
            _importance = 1;
            _initials = null;
            _internetCodepage = 0;
            _internetFreeBusyAddress = null;
            _isdnNumber = null;
            _jobTitle = null;
            _journal = false;
            _language = null;
            _lastFirstAndSuffix = null;
            _lastFirstNoSpace = null;
            _lastFirstNoSpaceAndSuffix = null;
            _lastFirstNoSpaceCompany = null;
            _lastFirstSpaceOnly = null;
            _lastFirstSpaceOnlyCompany = null;
            _lastModificationTime = System.DateTime.MinValue;
            _lastName = null;
            _lastNameAndFirstName = null;
            _mailingAddress = null;
            _mailingAddressCity = null;
            _mailingAddressCountry = null;
            _mailingAddressPostalCode = null;
            _mailingAddressPostOfficeBox = null;
            _mailingAddressState = null;
            _mailingAddressStreet = null;
            _managerName = null;
            _middleName = null;
            _mileage = null;
            _mobileTelephoneNumber = null;
            _modified = false;
            _netMeetingAlias = null;
            _netMeetingServer = null;
            _nickName = null;
            _noAging = false;
            _officeLocation = null;
            _organizationalIDNumber = null;
            _originatorDeliveryReportRequested = false;
            _otherAddress = null;
            _otherAddressCity = null;
            _otherAddressCountry = null;
            _otherAddressPostalCode = null;
            _otherAddressPostOfficeBox = null;
            _otherAddressState = null;
            _otherAddressStreet = null;
            _otherFaxNumber = null;
            _otherTelephoneNumber = null;
            _outlookInternalVersion = 0;
            _outlookVersion = null;
            _pagerNumber = null;
            _personalHomePage = null;
            _primaryTelephoneNumber = null;
            _profession = null;
            _radioTelephoneNumber = null;
            _read = true;
            _readReceiptRequested = false;
            _receivedByEntryID = null;
            _receivedByName = null;
            _receivedOnBehalfOfEntryID = null;
            _receivedOnBehalfOfName = null;
            _receivedTime = System.DateTime.MinValue;
            _recipientReassignmentProhibited = false;
            _referredBy = null;
            _reminderOverrideDefault = false;
            _reminderPlaySound = false;
            _reminderSet = false;
            _reminderSoundFile = null;
            _reminderTime = System.DateTime.Parse("1/1/4501");
            _replyRecipientNames = null;
            _rtfBody = null;
            // 0 lies inside the 0 to 3 range that RetVal accepts, so it is both the default and a
            // valid choice.
            _selectedMailingAddress = 0;
            _senderEmailAddress = null;
            _senderEmailType = null;
            _senderEntryID = null;
            _senderName = null;
            _sensitivity = 0;
            // This defaults to true, which matches a clear bit 8 in the ExplicitFlag case.
            _sent = true;
            _sentOn = System.DateTime.MinValue;
            _sentOnBehalfOfEmailAddress = null;
            _sentOnBehalfOfEmailType = null;
            _sentOnBehalfOfEntryID = null;
            _sentOnBehalfOfName = null;
            _size = 0;
            _spouse = null;
            _subject = null;
            _submitted = false;
            _suffix = null;
            _telexNumber = null;
            _title = null;
            _to = null;
            _ttyTddTelephoneNumber = null;
            // false agrees with the default _read of true.
            _unRead = false;
            _user1 = null;
            _user2 = null;
            _user3 = null;
            _user4 = null;
            // _userDefined, which sits beside these fields, is not reset here either, so it starts
            // as null.
            _userCertificate = null;
            // UserProperties stays null, not empty, unless the keywords column is read.
            _userProperties = null;
            _votingOptions = null;
            _votingResponse = null;
            _webPage = null;
            _yomiCompanyName = null;
            _yomiFirstName = null;
            _yomiLastName = null;
            _replyRequested = false;
            _responseRequested = false;
            _reminderMinutesBeforeStart = 0;
            _taskMode = 0;
            _fax2EmailAddress = null;
            _fax3EmailAddress = null;
            _fax1EmailAddress = null;
            _fax2AddrType = null;
            _fax3AddrType = null;
            _fax1AddrType = null;
            _fax2OriginalDisplayName = null;
            _fax3OriginalDisplayName = null;
            _fax1OriginalDisplayName = null;
            _referredBy2 = null;
            _workAddressCountryCode = null;
            _homeAddressCountryCode = null;
            _otherAddressCountryCode = null;
            _addressCountryCode = null;
            _location = null;
            _contactCharSet = 0;
            _confDefServerIndex = 0;
            _confServerNames = null;
        }

        /// <summary>
        /// This turns a hex string into bytes, two characters per byte. It returns null for null
        /// input or an odd length. Example: "0AFF" gives {0x0A, 0xFF}.
        /// </summary>
        private byte[] BinaryConvert(string strForConvert)
        {
            if (strForConvert == null)
            { return null; }

            int lenInHex = strForConvert.Length;
            // Example: "ABC" has length 3, so null comes back before any array is allocated.
            if ((lenInHex % 2) == 1)
            { return null; }

            // Example: "0AFF" has 4 characters and gives 2 bytes. An empty string passes the
            // odd-length check and gives an empty array.
            int lenInByte = lenInHex/2;
            byte[] returnByte = new byte[lenInByte];

            // A bad hex pair stops the loop and is swallowed, so that byte and all later bytes
            // stay 0 in an array of full length.
            try
            {
                // != is enough as the loop test, because lenInByte is never negative.
                for (int i = 0; i != lenInByte; i++)
                {
                    // Substring(i * 2, 2) takes the i-th pair. HexNumber accepts either letter
                    // case and surrounding white space but no sign. Example: i = 1 in "0AFF" takes
                    // "FF", which is 255 and fits a byte.
                    returnByte[i] = (byte)int.Parse(strForConvert.Substring( i* 2, 2), System.Globalization.NumberStyles.HexNumber);
                }
            }
            catch (Exception)
            {
            }

            // A caller cannot tell bytes left at 0 after a failed pair from real zero bytes.
            // Example: "01ZZ" gives {0x01, 0x00}.
            return returnByte;

        }

        /// <summary>
        /// This fills the fields from the columns the row has. It returns false only for a null
        /// row, and true otherwise, even when some columns failed to parse.
        /// </summary>
        private bool RetVal(DataRow p_objDataRow)
        {
            PSTReaderManager.Logger.Debug("Inside Contact Item getAllProperties()");

            if (p_objDataRow == null)
            {
                return false;
            }

            // Columns are handled in table order. When two columns write the same field, the later
            // column wins.
            foreach (DataColumn l_col in p_objDataRow.Table.Columns)
            {

                // A failure in one column is logged and skipped, and the loop goes on with the
                // next column. Fields set before the failure keep their values, including partial
                // values such as a half-built ContactItemData.
                try
                {
                    // DBNull and values whose text is empty are skipped, so every field keeps its
                    // InitVariables default. This makes the inner DBNull and empty checks in the
                    // date cases always true.
                    if (p_objDataRow[l_col] != DBNull.Value && !String.IsNullOrEmpty(p_objDataRow[l_col].ToString()))
                    {
                        // Case labels are compared exactly and with letter case, so a column named
                        // "body" instead of "Body" misses every label and falls to the default
                        // branch.
                        switch (l_col.ColumnName)
                        {
                            case "PidTagAlternateRecipientAllowed":
                                // Only the exact text "1" gives true.
                                _alternateRecipientAllowed = (p_objDataRow[l_col].ToString() == "1" ? true : false);
                                break;
                            // The text is parsed with DateTime.Parse under the current culture; a
                            // bad value throws, the catch below logs it, and Anniversary keeps
                            // 1/1/4501.
                            case "createDate":
                                if (p_objDataRow[l_col] != DBNull.Value && p_objDataRow[l_col].ToString() != "")
                                    _anniversary = DateTime.Parse(p_objDataRow[l_col].ToString());
                                break;

                            case "PidLidContactLinkName":
                                // ToString is called on whatever type the cell holds. A number
                                // cell gives its usual text form, while a byte-array cell would
                                // give the type name "System.Byte[]" rather than its content.
                                _assistantName = p_objDataRow[l_col].ToString();
                                break;

                            case "PidLidContactLinkRid":
                                _assistantTelephoneNumber = p_objDataRow[l_col].ToString();
                                break;

                            case "PidLidContactLinkEntry":
                                _bcc = p_objDataRow[l_col].ToString();
                                break;

                            case "FormatName":
                                _billingInformation = p_objDataRow[l_col].ToString();
                                break;
                            case "Birthday":
                                if (p_objDataRow[l_col] != DBNull.Value && p_objDataRow[l_col].ToString() != "")
                                    _birthday = DateTime.Parse(p_objDataRow[l_col].ToString());
                                break;

                            case "Body":
                                _body = p_objDataRow[l_col].ToString();
                                break;

                            case "PidTagAssistantTelephoneNumber":
                                _business2TelephoneNumber = p_objDataRow[l_col].ToString();
                                break;

                            // One value fills both the business address and the mailing address. A
                            // later column that writes the mailing parts does not change this
                            // whole-address string.
                            case "PidLidWorkAddress":
                                _businessAddress = p_objDataRow[l_col].ToString();
                                _mailingAddress = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagLocalityW":
                                _businessAddressCity = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagCountryW":
                                _businessAddressCountry = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagPostalCodeW":
                                _businessAddressPostalCode = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagPostalAddressId":
                                _businessAddressPostOfficeBox = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagStateOrProvinceW":
                                _businessAddressState = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagStreetAddressW":
                                _businessAddressStreet = p_objDataRow[l_col].ToString();
                                break;

                            case "PidTagBusinessFaxNumber":
                                _businessFaxNumber = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagBusinessHomePage":
                                _businessHomePage = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagBusinessTelephoneNumber":
                                _businessTelephoneNumber = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagCallbackTelephoneNumber":
                                _callbackTelephoneNumber = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagCarTelephoneNumber":
                                _carTelephoneNumber = p_objDataRow[l_col].ToString();
                                break;
                            case "Categories":
                                _categories = p_objDataRow[l_col].ToString();
                                break;

                            case "PidTagDisplayCc":
                                _cc = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagChildrensNames":
                                _children = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagCompanyName":
                                _companies = p_objDataRow[l_col].ToString();
                                break;
                            case "LastFirstNoSpaceCompany":
                                _companyLastFirstNoSpace = p_objDataRow[l_col].ToString();
                                break;
                            case "LastFirstSpaceOnlyCompany":
                                _companyLastFirstSpaceOnly = p_objDataRow[l_col].ToString();
                                break;

                            case "PidTagCompanyMainPhoneNumber":
                                _companyMainTelephoneNumber = p_objDataRow[l_col].ToString();
                                break;
                            // PidTagDisplayName fills CompanyName, while the PidTagCompanyName
                            // column fills Companies.
                            case "PidTagDisplayName":
                                _companyName = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagRtfSyncBodyTag":
                                _computerNetworkName = p_objDataRow[l_col].ToString();
                                break;

                            case "PidTagCompanies":
                                _contactAccount = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagAccount":
                                _conversationIndex = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagConversationIndex":
                                _conversationTopic = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagConversationTopic":
                                // Parse uses the current culture, so the same text can give
                                // different dates, or fail, under another regional setting. On
                                // failure the field keeps its earlier value.
                                _creationTime = p_objDataRow[l_col] != DBNull.Value && p_objDataRow[l_col].ToString() != "" ? DateTime.Parse(p_objDataRow[l_col].ToString()) : DateTime.MinValue;
                                break;
                            case "PidTagContactItemData":
                                _customerID = p_objDataRow[l_col].ToString();
                                break;
                            case "PidNameContactItemData":
                                // The value is a hex string read in 8-character groups, so each
                                // group is four bytes turned into one unsigned 32-bit id. Only ids
                                // from 1 to 65534 are kept, as decimal text joined by
                                // ContactItemDataSeparator. Example on a little-endian machine:
                                // "0100000002000000" gives the ids 1 and 2, and the result is "1",
                                // then the separator, then "2".
                                int l_pos = 0;
                                // _contactItemData starts null, and C# string concatenation treats
                                // null as empty, so the first kept id gives plain "1". When every
                                // id is dropped the field stays null.
                                string l_hex = p_objDataRow[l_col].ToString();
                                // Each pass uses exactly 8 hex characters. Example: 24 characters
                                // give three ids, while 20 characters keep the first two and throw
                                // on the third pass. A non-hex pair inside a group leaves that
                                // byte and later bytes 0, so "01ZZ0000" still gives id 1.
                                while (l_pos < l_hex.Length)
                                {
                                    // Substring throws when fewer than 8 characters are left. The
                                    // per-column catch then ends the loop, and any ids already
                                    // added to _contactItemData stay. BinaryConvert never sees an
                                    // odd length here, because the piece is always 8 characters.
                                    byte[] l_bytes = BinaryConvert(l_hex.Substring(l_pos, 8));
                                    // BitConverter uses the machine's byte order, so the bytes 01
                                    // 00 00 00 read as 1 on a little-endian host.
                                    ulong l_id = BitConverter.ToUInt32(l_bytes, 0);
                                    // The id 0 and anything at or above 65535 are dropped and add
                                    // no text.
                                    if (l_id < 65535 && l_id != 0)
                                        _contactItemData += l_id.ToString();
                                    // Moving on before the separator test lets that test ask
                                    // whether another group follows the current one.
                                    l_pos += 8;
                                    // The separator is added only after a kept id and only when
                                    // more hex follows. A dropped id therefore adds no separator.
                                    // A kept id followed only by dropped ids still leaves a
                                    // trailing separator.
                                    if (l_pos < l_hex.Length && l_id < 65535 && l_id != 0)
                                        _contactItemData += ContactItemDataSeparator;
                                }
                                break;

                            case "Department":
                                _department = p_objDataRow[l_col].ToString();
                                break;

                            case "PidNameContactUserField1":
                                _email2Address = p_objDataRow[l_col].ToString();
                                break;
                            // The text is stored as is; it is not parsed as a date.
                            case "PidTagOriginalSubmitTime":
                                _email2AddressType = p_objDataRow[l_col].ToString();
                                break;
                            case "PidNameContactUserField2":
                                _email3Address = p_objDataRow[l_col].ToString();
                                break;
                            case "PidLidCommonStart":
                                // The direct (string) cast throws when the cell holds any other
                                // type, for example a boxed number. The catch then leaves the
                                // default 0. The same applies to every other (string) cast and
                                // long.Parse below.
                                _fileUnderId = long.Parse((string)p_objDataRow[l_col]);
                                break;
                            case "PidTagGivenName":
                                _firstName = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagOriginalDeliveryTime":
                                if (p_objDataRow[l_col] != DBNull.Value && p_objDataRow[l_col].ToString() != "")
                                    _flagDueBy = DateTime.Parse(p_objDataRow[l_col].ToString());
                                break;
                            // int.Parse allows surrounding spaces and a leading sign, so " -3 "
                            // gives -3. A decimal point or a thousands separator throws, and
                            // FlagIcon stays 0.
                            case "PidLidAddressBookProviderArrayType":
                                _flagIcon = int.Parse(p_objDataRow[l_col].ToString());
                                break;
                            case "FlagsW":
                                _flagRequest = p_objDataRow[l_col].ToString();
                                break;
                            // Only bits 1 and 8 of the stored flags are copied to _flags. All
                            // other bits are dropped.
                            case "ExplicitFlag":
                                // Text that is not a number throws before any flag changes, so all
                                // three defaults stay.
                                int l_messageFlags = int.Parse(p_objDataRow[l_col].ToString());
                                // Starting from 0 means every bit except 1 and 8 is lost. Example:
                                // 15 gives _flags 9, _read true and _sent false, and -1, with
                                // every bit set, gives the same result.
                                int l_flags = 0;
                                if ((l_messageFlags & 1) == 1) l_flags |= 1;
                                // _read follows bit 1, and _sent is the inverse of bit 8. Example:
                                // 9 gives _flags 9, _read true and _sent false. 0 gives _flags 0,
                                // _read false and _sent true. Without this column, the defaults of
                                // _flags 1, _read true and _sent true stay.
                                _read = (l_messageFlags & 1) == 1;
                                if ((l_messageFlags & 8) == 8) l_flags |= 8;
                                _sent = (l_messageFlags & 8) != 8;
                                // _flags is written only after the parse has succeeded, so a bad
                                // value never leaves _flags out of step with _read and _sent.
                                _flags = l_flags;
                                break;
                            case "IMAPUidLow":
                                _ftpSite = p_objDataRow[l_col].ToString();
                                break;
                            // One value sets both FullName and FileAs. No other column in this
                            // switch writes FileAs.
                            case "IMAPUidHigh":
                                _fullName = _fileAs = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagOriginalDisplayTo":
                                _fullNameAndCompany = p_objDataRow[l_col].ToString();
                                break;

                            // Only 1 and 2 are kept, and any other number becomes 0. A value that
                            // is not a number throws, and the field stays 0.
                            case "PidTagGender":
                                // The text is parsed a second time only when the first result is
                                // not 1. Example: "2" gives 2, "7" gives 0, and "+1" gives 1
                                // because a leading sign is allowed.
                                _gender = (int.Parse(p_objDataRow[l_col].ToString()) == 1 ? 1 : (int.Parse(p_objDataRow[l_col].ToString()) == 2 ? 2 : 0));
                                break;
                            case "PidTagGeneration":
                                _governmentIDNumber = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagHasPicture":
                                _hasPicture = (p_objDataRow[l_col].ToString() == "1" ? true : false);
                                break;
                            case "PidTagSelectable":
                                _hidePaperClip = (p_objDataRow[l_col].ToString() == "1" ? true : false);
                                break;
                            case "PidTagHobbies":
                                _hobby = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagBusiness2TelephoneNumber":
                                _home2TelephoneNumber = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagHomeAddress":
                                _homeAddress = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagHomeAddressCity":
                                _homeAddressCity = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagHomeAddressCountry":
                                _homeAddressCountry = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagHomeAddressZipCode":
                                _homeAddressPostalCode = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagHomeAddressPostOfficeBox":
                                _homeAddressPostOfficeBox = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagHomeAddressState":
                                _homeAddressState = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagHomeAddressStreet":
                                _homeAddressStreet = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagHome2TelephoneNumber":
                                _homeFaxNumber = p_objDataRow[l_col].ToString();
                                break;
                            case "PidNameHomeTelephoneOrder":
                                _homeTelephoneNumber = p_objDataRow[l_col].ToString();
                                break;
                            // The cell must be a byte array, or the cast throws and the body stays
                            // null. Each byte is read as Latin-1, so every byte value becomes the
                            // character with the same code. Example: 0xE9 becomes 'é'.
                            case "PidTagHtml":
                                // Converting the Latin-1 bytes to UTF-8 and then decoding that
                                // UTF-8 gives the same string as decoding the bytes as Latin-1
                                // directly, with one character per input byte.
                                _htmlBody = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding("iso-8859-1"), Encoding.UTF8, (byte[])p_objDataRow[l_col]));
                                break;

                            case "PidLidInstantMessagingAddress":
                                _imAddress = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagImportance":
                                // Values outside 0 to 2 are ignored, and the default of 1 stays.
                                // Example: 5 leaves Importance at 1.
                                int l_importance = int.Parse(p_objDataRow[l_col].ToString());
                                if (l_importance >= 0 && l_importance <= 2) _importance = l_importance;
                                break;
                            case "PidLidInternetFreeBusyAddress":
                                _initials = p_objDataRow[l_col].ToString();
                                break;
                            case "PidLidHasPicture":
                                // This must be a number. A failure leaves 0.
                                _internetCodepage = int.Parse(p_objDataRow[l_col].ToString());
                                break;
                            case "PidLidCarPhone":
                                _internetFreeBusyAddress = p_objDataRow[l_col].ToString();
                                break;
                            case "PidLidIsdnNumber":
                                _isdnNumber = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagLanguage":
                                _jobTitle = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagJournal":
                                // Like the other flag columns, only the exact text "1" means true.
                                // Text such as "True" or "-1" reads as false.
                                _journal = (p_objDataRow[l_col].ToString() == "1" ? true : false);
                                break;
                            case "PidTagSpokenGeneration":
                                _language = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagLastFirstNameAndSuffix":
                                _lastFirstAndSuffix = p_objDataRow[l_col].ToString();
                                break;
                            case "LastFirstNoSpaceW":
                                _lastFirstNoSpace = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagLastFirstWithCompanyNoSpace":
                                _lastFirstNoSpaceCompany = p_objDataRow[l_col].ToString();
                                break;
                            case "LastFirstSpaceOnlyW":
                                _lastFirstSpaceOnly = p_objDataRow[l_col].ToString();
                                break;

                            case "PidTagLastModificationTime":
                                if (p_objDataRow[l_col] != DBNull.Value && p_objDataRow[l_col].ToString() != "")
                                    _lastModificationTime = DateTime.Parse(p_objDataRow[l_col].ToString());
                                break;

                            case "PidTagLastNameAndFirstNameW":
                                _lastName = p_objDataRow[l_col].ToString();
                                break;
                            case "PidLidHomeAddressCity":
                                _mailingAddressCity = p_objDataRow[l_col].ToString();
                                break;
                            case "PidLidHomeAddressCountry":
                                _mailingAddressCountry = p_objDataRow[l_col].ToString();
                                break;

                            case "PidLidHomeAddressPostalCode":
                                _mailingAddressPostalCode = p_objDataRow[l_col].ToString();
                                break;
                            case "PidLidHomeAddressPost":
                                _mailingAddressPostOfficeBox = p_objDataRow[l_col].ToString();
                                break;
                            case "PidLidHomeAddressState":
                                _mailingAddressState = p_objDataRow[l_col].ToString();
                                break;

                            case "PidLidHomeAddressStreet":
                                _mailingAddressStreet = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagManagerName":
                                _managerName = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagMessageClass":
                                // Convert.ToString gives an empty string for a null cell, but a
                                // null cell never reaches here.
                                m_IPMClass = Convert.ToString(p_objDataRow[l_col]);
                                break;
                            case "PidTagMiddleName":
                                _middleName = p_objDataRow[l_col].ToString();
                                break;
                            case "PidNameMileage":
                                _mileage = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagMobileTelephoneNumber":
                                _mobileTelephoneNumber = p_objDataRow[l_col].ToString();
                                break;
                            // Only values that start with NetMeetingPrefix are used, and the whole
                            // raw value is kept in _confServerNames. After the prefix,
                            // "server/alias" fills both NetMeeting fields.
                            case "PidTagFolderAssociatedContents":
                                string l_netMeeting = p_objDataRow[l_col].ToString();
                                // StartsWith with a string argument compares under the current
                                // culture and with letter case, so a prefix typed in another case
                                // does not match and the whole value is ignored.
                                if (l_netMeeting.StartsWith(NetMeetingPrefix))
                                {
                                    _confServerNames = l_netMeeting;
                                    l_netMeeting = l_netMeeting.Substring(NetMeetingPrefix.Length);
                                    // Exactly one '/' is needed. With no '/' or with more than
                                    // one, the server and alias stay null while _confServerNames
                                    // is still set. Example: prefix + "srv/me" gives the server
                                    // "srv" and the alias "me".
                                    string[] l_parts = l_netMeeting.Split('/');
                                    // Empty parts still count. Example: prefix + "/me" gives
                                    // server "" and alias "me", while prefix + "a/b/c" sets
                                    // neither field.
                                    if (l_parts.Length == 2)
                                    {
                                        _netMeetingServer = l_parts[0];
                                        _netMeetingAlias = l_parts[1];
                                    }
                                }
                                break;

                            case "PidTagNickname":
                                _nickName = p_objDataRow[l_col].ToString();
                                break;
                            case "PidNameSenderWithAuthority":
                                _noAging = (p_objDataRow[l_col].ToString() == "1" ? true : false);
                                break;

                            case "PidTagOfficeLocation":
                                _officeLocation = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagOrganizationalIdNumber":
                                _organizationalIDNumber = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagOriginatorDeliveryReportRequested":
                                _originatorDeliveryReportRequested = (p_objDataRow[l_col].ToString() == "1" ? true : false);
                                break;
                            case "AddressState":
                                _otherAddressState = p_objDataRow[l_col].ToString();
                                break;
                            case "PidLidAddressBookMaximumResult":
                                _otherTelephoneNumber = p_objDataRow[l_col].ToString();
                                break;
                            case "PidLidAddressBookLdapPort":
                                _outlookInternalVersion = int.Parse(p_objDataRow[l_col].ToString());
                                break;
                            case "PidLidAddressBookLdapSimpleSearchFilter":
                                _outlookVersion = p_objDataRow[l_col].ToString();
                                break;
                            case "PidLidAddressBookLdapComplexSearchFilter":
                                _pagerNumber = p_objDataRow[l_col].ToString();
                                break;

                            case "PidTagPersonalHomePage":
                                _personalHomePage = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagPrimaryTelephoneNumber":
                                _primaryTelephoneNumber = p_objDataRow[l_col].ToString();
                                break;
                            case "PidNameProfession":
                                _profession = p_objDataRow[l_col].ToString();
                                break;
                            case "PidLidAddressBookLdapUserName":
                                _radioTelephoneNumber = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagReadReceiptRequested":
                                _readReceiptRequested = (p_objDataRow[l_col].ToString() == "1" ? true : false);
                                break;
                            case "PidTagReadReceiptTime":
                                // An empty value cannot reach here, so the MinValue branch does
                                // not apply. A parse failure leaves the earlier value.
                                _receivedTime = p_objDataRow[l_col] != DBNull.Value && p_objDataRow[l_col].ToString() != "" ? DateTime.Parse(p_objDataRow[l_col].ToString()) : DateTime.MinValue;
                                break;
                            case "PidTagRecipientReassignmentProhibited":
                                _recipientReassignmentProhibited = (p_objDataRow[l_col].ToString() == "1" ? true : false);
                                break;
                            case "PidTagSupplementaryInfo":
                                _referredBy = p_objDataRow[l_col].ToString();
                                break;
                            case "PidLidReminderSet":
                                _reminderSet = (p_objDataRow[l_col].ToString() == "1" ? true : false);
                                break;
                            case "PidLidReminderTime":
                                if (p_objDataRow[l_col] != DBNull.Value && p_objDataRow[l_col].ToString() != "")
                                    _reminderTime = DateTime.Parse(p_objDataRow[l_col].ToString());
                                break;
                            case "RTFBody":
                                // The cell must be a byte array. What _rtfBody holds when
                                // TryDecompress fails depends on that method.
                                GenericMessageItem.TryDecompress((byte[])p_objDataRow[l_col], out _rtfBody);
                                break;
                            case "SelectedMailingAddress":
                                // Values outside 0 to 3 are ignored, so SelectedMailingAddress
                                // stays 0.
                                int add = int.Parse(p_objDataRow[l_col].ToString());
                                if (add >= 0 && add <= 3) _selectedMailingAddress = add;
                                break;

                            case "PidTagSentRepresentingEmailAddress":
                                _senderEmailAddress = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagSenderAddrtype":
                                _senderEmailType = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagSenderEntryId":
                                // The bytes become uppercase hex with no dashes. Example: {0x0A,
                                // 0xFF} becomes "0AFF". The cast throws on a cell that is not a
                                // byte array, and the field stays null.
                                _senderEntryID = ((byte[])p_objDataRow[l_col]) != null ? BitConverter.ToString((byte[])p_objDataRow[l_col]).Replace("-", "") : "";
                                break;
                            case "PidTagSenderEmailAddress":
                                _senderName = p_objDataRow[l_col].ToString();
                                break;
                            case "SensitivityW":
                                // Values outside 0 to 3 are ignored, so Sensitivity stays 0.
                                int l_sensitivity = int.Parse(p_objDataRow[l_col].ToString());
                                if (l_sensitivity >= 0 && l_sensitivity <= 3) _sensitivity = l_sensitivity;
                                break;
                            // The value is parsed as a date into _sentOn; an unparsable value
                            // throws, the catch logs it, and SentOn stays DateTime.MinValue.
                            case "PidTagOriginalSentRepresentingName":
                                if (p_objDataRow[l_col] != DBNull.Value && p_objDataRow[l_col].ToString() != "")
                                    _sentOn = DateTime.Parse(p_objDataRow[l_col].ToString());
                                break;
                            case "PidTagOriginalRecipientEntryId":
                                _sentOnBehalfOfEmailAddress = p_objDataRow[l_col].ToString();
                                break;
                            case "PidLidLogType":
                                _sentOnBehalfOfEmailType = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagOriginalReceivedEmailAddress":
                                // This follows the same hex rule as the sender entry id. Example:
                                // {0x01, 0x2B} becomes "012B".
                                _sentOnBehalfOfEntryID = (((byte[])p_objDataRow[l_col]) != null) ? BitConverter.ToString((byte[])p_objDataRow[l_col]).Replace("-", "") : "";
                                break;
                            case "PidLidLogDurationSeconds":
                                _sentOnBehalfOfName = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagCaption":
                                // This must be text that parses as a 32-bit number. Larger values
                                // throw, and the size stays 0.
                                _size = int.Parse(p_objDataRow[l_col].ToString());
                                break;
                            case "PidLidLogStart":
                                _spouse = p_objDataRow[l_col].ToString();
                                break;
                            case "PidLidAddressBookLdapServer":
                                _subject = p_objDataRow[l_col].ToString();
                                break;

                            case "PidTagContactCompanyName":
                                _suffix = p_objDataRow[l_col].ToString();
                                break;
                            case "ContactTelephoneNumber":
                                _telexNumber = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagDisplayTypeEx":
                                _title = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagTodoItemFlags":
                                _to = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagJunkAddContacts":
                                _ttyTddTelephoneNumber = p_objDataRow[l_col].ToString();
                                break;

                            case "ContactRecord":
                                _user1 = p_objDataRow[l_col].ToString();
                                break;
                            case "ContactSfiContacts":
                                _user2 = p_objDataRow[l_col].ToString();
                                break;

                            case "PidTagContactSeedWAB":
                                _user4 = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagUserCertificate":
                                _userCertificate = p_objDataRow[l_col].ToString();
                                break;
                            // This column holds a binary list of user-defined property names. Each
                            // name is looked up as another column of the same row, and only names
                            // that exist there with a non-null value become entries in
                            // _userProperties.
                            case "PidNameKeywords":
                                // The list is replaced, not appended to, so UserProperties stays
                                // null unless this column is present and non-empty.
                                _userProperties = new ArrayList();
                                // The cell must be a byte array or this cast throws. Because
                                // _userProperties has already been replaced by an empty list,
                                // UserProperties then ends up empty rather than null.
                                MemoryStream l_stream = new MemoryStream((byte[])p_objDataRow[l_col]);
                                // BinaryReader reads little-endian whatever the host, unlike the
                                // BitConverter call used for PidNameContactItemData.
                                BinaryReader l_reader = new BinaryReader(l_stream);
                                // UDefProp is reused for every entry. Add stores a copy only if
                                // UDefProp is a value type. default(UDefProp) is used here because
                                // it fits either kind of type.
                                UDefProp l_prop = default(UDefProp);
                                // Layout as read here: a 2-byte header is skipped, then a 32-bit
                                // entry count follows.
                                l_stream.Position += 2;
                                // A zero or negative count skips the loop and leaves an empty
                                // list.
                                int l_count = l_reader.ReadInt32();
                                // Setting Position past the end of a MemoryStream does not throw
                                // by itself; the next read detects the short buffer.
                                for (int i = 0; i < l_count; i++)
                                {
                                    // Each entry starts with 10 bytes that are not used, then a
                                    // 16-bit length. Only the low 8 bits of the length are kept,
                                    // so the name length is 0 to 255 characters.
                                    l_stream.Position += 10;
                                    // Example: the bytes 05 01 read as 0x0105, and the mask keeps
                                    // 5. ReadInt16 throws at the end of the buffer, but the name
                                    // read below returns whatever bytes remain, so a cut-off name
                                    // comes back shorter instead of failing.
                                    int l_nameLength = l_reader.ReadInt16() & 255;
                                    // The name is UTF-16, two bytes per character. Example: a
                                    // length of 5 reads 10 bytes.
                                    l_prop.name = Encoding.Unicode.GetString(l_reader.ReadBytes(l_nameLength * 2));
                                    // A name with no matching column, or whose column is null, is
                                    // skipped. The reader still moves past its bytes.
                                    if (p_objDataRow.Table.Columns.Contains(l_prop.name) && p_objDataRow[l_prop.name] != DBNull.Value)
                                    {
                                        // The value is the matching cell's ToString text, so a
                                        // number cell gives its usual string form.
                                        l_prop.value = p_objDataRow[l_prop.name].ToString();
                                        _userProperties.Add(l_prop);
                                    }
                                    // This skips the rest of the entry: 18 bytes plus three bytes
                                    // per name character. Example: a 5-character name skips 18 +
                                    // 15 = 33 bytes. A short buffer makes the reader throw, and
                                    // the catch keeps the entries added so far.
                                    l_stream.Position += 18 + l_nameLength * 3;
                                }
                                break;
                            case "PidTagUserX509Certificate":
                                _webPage = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagUserCertificateEmailAddress":
                                _yomiCompanyName = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagUserCertificateAddrtype":
                                _yomiFirstName = p_objDataRow[l_col].ToString();
                                break;
                            case "PidTagUserCertificateName":
                                _yomiLastName = p_objDataRow[l_col].ToString();
                                break;
                            case "PidLidAddressBookLdapSearchDereferenceAliases":
                                _replyRequested = p_objDataRow[l_col].ToString() == "1" ? true : false;
                                break;
                            case "PidLidAddressBookLdapScopeIsSub":
                                _responseRequested = p_objDataRow[l_col].ToString() == "1" ? true : false;
                                break;
                            case "PidLidAddressBookLdapPageSize":
                                // The direct (string) cast throws on numeric cell types. The catch
                                // then leaves 0.
                                _reminderMinutesBeforeStart = long.Parse((string)p_objDataRow[l_col]);
                                break;
                            case "PidLidAddressBookLdapPageDelay":
                                _taskMode = long.Parse((string)p_objDataRow[l_col]);
                                break;
                            // The fax and country-code fields keep a string cell exactly. Any
                            // other cell type throws, the catch logs it, and the field stays null.
                            case "PidLidFax2EmailAddress":
                                _fax2EmailAddress = (string)p_objDataRow[l_col];
                                break;
                            case "PidLidFax3EmailAddress":
                                _fax3EmailAddress = (string)p_objDataRow[l_col];
                                break;
                            case "PidLidFax1EmailAddress":
                                _fax1EmailAddress = (string)p_objDataRow[l_col];
                                break;
                            case "PidLidFax2AddressType":
                                _fax2AddrType = (string)p_objDataRow[l_col];
                                break;
                            case "PidLidFax3AddressType":
                                _fax3AddrType = (string)p_objDataRow[l_col];
                                break;
                            case "PidLidFax1AddressType":
                                _fax1AddrType = (string)p_objDataRow[l_col];
                                break;
                            case "PidLidFax2OriginalDisplayName":
                                _fax2OriginalDisplayName = (string)p_objDataRow[l_col];
                                break;
                            case "PidLidFax3OriginalDisplayName":
                                _fax3OriginalDisplayName = (string)p_objDataRow[l_col];
                                break;
                            case "PidLidFax1OriginalDisplayName":
                                _fax1OriginalDisplayName = (string)p_objDataRow[l_col];
                                break;
                            case "PidLidReferredByName":
                                _referredBy2 = (string)p_objDataRow[l_col];
                                break;
                            case "PidLidWorkAddressCountryCode":
                                _workAddressCountryCode = (string)p_objDataRow[l_col];
                                break;
                            case "PidLidHomeAddressCountryCode":
                                _homeAddressCountryCode = (string)p_objDataRow[l_col];
                                break;
                            case "PidLidOtherAddressCountryCode":
                                _otherAddressCountryCode = (string)p_objDataRow[l_col];
                                break;
                            case "PidLidPostalAddressCountryCode":
                                _addressCountryCode = (string)p_objDataRow[l_col];
                                break;
                            case "PidLidLocation":
                                _location = (string)p_objDataRow[l_col];
                                break;
                            case "PidTagContactCharacterSet":
                                // This parses as long, and a failure leaves 0.
                                _contactCharSet = long.Parse((string)p_objDataRow[l_col]);
                                break;
                            case "PidTagContactDefaultAddress":
                                _confDefServerIndex = long.Parse((string)p_objDataRow[l_col]);
                                break;

                            // These column names are decoded at run time, so they cannot be
                            // constant case labels. They are compared one by one instead, and the
                            // first match wins. A name that matches none of them is ignored.
                            default:
                                // Switch labels are tried first, so a column whose name equals one
                                // of the constant labels never reaches these comparisons, even if
                                // a decoded name has the same text.
                                string l_name = l_col.ColumnName;
                                // A body format that is not a number throws, and the catch leaves
                                // 0.
                                if (l_name == BodyFormatColumn)
                                    _bodyFormat = int.Parse(p_objDataRow[l_col].ToString());
                                else if (l_name == ContactsColumn)
                                    _contacts = p_objDataRow[l_col].ToString();
                                else if (l_name == Email1AddressColumn)
                                    _email1Address = p_objDataRow[l_col].ToString();
                                else if (l_name == Email1AddressTypeColumn)
                                    _email1AddressType = p_objDataRow[l_col].ToString();
                                else if (l_name == Email1DisplayNameColumn)
                                    _email1DisplayName = p_objDataRow[l_col].ToString();
                                else if (l_name == Email2DisplayNameColumn)
                                    _email2DisplayName = p_objDataRow[l_col].ToString();
                                else if (l_name == Email3AddressTypeColumn)
                                    _email3AddressType = p_objDataRow[l_col].ToString();
                                else if (l_name == Email3DisplayNameColumn)
                                    _email3DisplayName = p_objDataRow[l_col].ToString();
                                else if (l_name == OtherAddressColumn)
                                    _otherAddress = p_objDataRow[l_col].ToString();
                                else if (l_name == OtherAddressCityColumn)
                                    _otherAddressCity = p_objDataRow[l_col].ToString();
                                else if (l_name == OtherAddressCountryColumn)
                                    _otherAddressCountry = p_objDataRow[l_col].ToString();
                                else if (l_name == OtherAddressPostalCodeColumn)
                                    _otherAddressPostalCode = p_objDataRow[l_col].ToString();
                                else if (l_name == OtherAddressPostOfficeBoxColumn)
                                    _otherAddressPostOfficeBox = p_objDataRow[l_col].ToString();
                                else if (l_name == OtherAddressStreetColumn)
                                    _otherAddressStreet = p_objDataRow[l_col].ToString();
                                else if (l_name == OtherFaxNumberColumn)
                                    _otherFaxNumber = p_objDataRow[l_col].ToString();
                                else if (l_name == User3Column)
                                    _user3 = p_objDataRow[l_col].ToString();
                                break;

                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the stack trace is written, without the exception message or the column
                    // name, and at Debug level, so whether anything appears depends on how the
                    // logger is configured.
                    PSTReaderManager.Logger.Debug("ERR - " + ex.StackTrace);
                }

            }

            // true means only that the row was present, not that every column was read.
            return true;
        }

        #endregion

    }
}

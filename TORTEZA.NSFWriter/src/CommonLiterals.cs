namespace TORTEZA.NSFWriter
{
    /// <summary>
    /// Notes environment variables that name the templates, and the titles of the databases written.
    /// </summary>
    internal static class CommonMessageLiterals
    {
        /// <summary>Maximum size, in GB, of a database made by CreateCopy.</summary>
        public const int Size = 4;
        /// <summary>
        /// These hold the names of environment variables; the template to open is the variable's
        /// value, not this string.
        /// </summary>
        public const string MailTemplate = "MailTemplate";
        public const string JournalTemplate = "JournalTemplate";
        /// <summary>
        /// Only the string values reach the databases, so changing one retitles every database
        /// written afterwards.
        /// </summary>
        public const string NSFTittle = "Mail";
        public const string NSFNamesTittle = "Contacts";
        public const string NSFJournalTittle = "Journal";
    }

    /// <summary>
    /// Notes item names that every kind of document uses.
    /// </summary>
    internal static class CommonItemLiterals
    {
        /// <summary>
        /// These item names are shared by every kind of document, so changing one changes that item
        /// on every document written.
        /// </summary>
        public const string Form = "Form";
        public const string Subject = "Subject";
        public const string Body = "Body";
        public const string Attachment = "Attachment";
        public const string Type = "Type";
        public const string From = "From";
        public const string Categories = "Categories";
        public const string CalendarDateTime = "CalendarDateTime";
        public const string EndDate = "EndDate";
        public const string EndDateTime = "EndDateTime";
        public const string EndTime = "EndTime";
        public const string StartTime = "StartTime";
        /// <summary>
        /// The constant names are upper case, but the items written are "StartDate" and
        /// "StartDateTime".
        /// </summary>
        public const string STARTDATE = "StartDate";
        public const string STARTDATETIME = "StartDateTime";
    }

    /// <summary>
    /// Notes item names and values of a mail (Memo) document.
    /// </summary>
    internal static class CommonMailLiterals
    {
        public const string SendTo = "SendTo";
        public const string CopyTo = "CopyTo";
        public const string BlindCopyTo = "BlindCopyTo";
        public const string DeliveredDate = "DeliveredDate";
        public const string PostedDate = "PostedDate";
        public const string DeliveryPriority = "DeliveryPriority";
        public const string Importance = "Importance";
        /// <summary>
        /// This is a value, not an item name: the form of a mail document. Importance_H and
        /// Importance_L below are values of the Importance item.
        /// </summary>
        public const string Memo = "Memo";
        public const string Importance_H = "H";
        public const string Importance_L = "L";
        /// <summary>
        /// The "$" belongs to the item name, as in "$Created" below; leaving it out names a
        /// different item.
        /// </summary>
        public const string KeepPrivate = "$KeepPrivate";
        public const string OrgConfidential = "OrgConfidential";
        /// <summary>
        /// The constant is named DocCreatedDate, but the item written is "$Created".
        /// </summary>
        public const string DocCreatedDate = "$Created";
        public const string DisplayDate = "DisplayDate";
    }

    /// <summary>
    /// Notes item names and values of a calendar (Appointment) document.
    /// </summary>
    internal static class CommonCalLiterals
    {
        public const string Alarm = "Alarm";
        public const string AlarmOffset = "AlarmOffset";
        public const string AlarmUnit = "AlarmUnit";
        public const string AltChair = "AltChair";
        public const string AltFYINames = "AltFYINames";
        public const string AltOptionalNames = "AltOptionalNames";
        public const string AltRequiredNames = "AltRequiredNames";
        public const string AppointmentType = "AppointmentType";
        /// <summary>
        /// These are the same strings as CommonMailLiterals.BlindCopyTo and CopyTo but separate
        /// constants, so changing one leaves the other unchanged.
        /// </summary>
        public const string BlindCopyTo = "BlindCopyTo";
        public const string Chair = "Chair";
        public const string CopyTo = "CopyTo";
        public const string FYIAttendees = "FYIAttendees";
        public const string INetFYINames = "INetFYINames";
        public const string INetOptionalNames = "INetOptionalNames";
        public const string INetRequiredNames = "INetRequiredNames";
        public const string Location = "Location";
        public const string OrgRepeats = "OrgRepeats";
        public const string RepeatAdjust = "RepeatAdjust";
        public const string RepeatEndDates = "RepeatEndDates";
        public const string RepeatFor = "RepeatFor";
        public const string RepeatForUnit = "RepeatForUnit";
        public const string RepeatHow = "RepeatHow";
        public const string RepeatInterval = "RepeatInterval";
        public const string RepeatStartDate = "RepeatStartDate";
        public const string RepeatUnit = "RepeatUnit";
        public const string RepeatUntil = "RepeatUntil";
        public const string RepeatWeekends = "RepeatWeekends";
        public const string Repeats = "Repeats";
        public const string RequiredAttendees = "RequiredAttendees";
        public const string tmpFYIAttendees = "tmpFYIAttendees";
        public const string tmpOptionalAttendees = "tmpOptionalAttendees";
        public const string tmpRequiredAttendees = "tmpRequiredAttendees";
        /// <summary>
        /// These are values of the RepeatHow item, not item names.
        /// </summary>
        public const string RepeatHow_F = "F";
        public const string RepeatHow_U = "U";
    }

    /// <summary>
    /// Notes item names of a Person or Group document in the names database.
    /// </summary>
    internal static class CommonContactsLiterals
    {
        public const string AltFullName = "AltFullName";
        public const string AssistantName = "AssistantName";
        public const string CellPhoneNumber = "CellPhoneNumber";
        public const string City = "City";
        public const string Comment = "Comment";
        public const string CompanyName = "CompanyName";
        public const string Country = "Country";
        public const string Department = "Department";
        public const string DisplayName = "DisplayName";
        public const string FirstName = "FirstName";
        public const string Group = "Group";
        public const string HomeFaxPhoneNumber = "HomeFaxPhoneNumber";
        public const string HomePhoneNumber2 = "HomePhoneNumber2";
        public const string JobTitle = "JobTitle";
        public const string LastName = "LastName";
        public const string ListName = "ListName";
        public const string MailAddress = "MailAddress";
        public const string ManagerName = "ManagerName";
        public const string MiddleInitial = "MiddleInitial";
        public const string MiscPhone1 = "MiscPhone1";
        public const string MiscPhone2 = "MiscPhone2";
        public const string OfficeCity = "OfficeCity";
        public const string OfficeCountry = "OfficeCountry";
        public const string OfficeFaxPhoneNumber = "OfficeFaxPhoneNumber";
        public const string OfficePhoneNumber = "OfficePhoneNumber";
        public const string OfficeState = "OfficeState";
        public const string OfficeStreetAddress = "OfficeStreetAddress";
        public const string OfficeZip = "OfficeZip";
        public const string OtherCity = "OtherCity";
        public const string OtherCountry = "OtherCountry";
        public const string OtherState = "OtherState";
        public const string OtherStreetAddress = "OtherStreetAddress";
        public const string OtherZip = "OtherZip";
        public const string PhoneNumber = "PhoneNumber";
        /// <summary>
        /// The "_6" is part of the item name.
        /// </summary>
        public const string PhoneNumber_6 = "PhoneNumber_6";
        public const string Spouse = "Spouse";
        public const string State = "State";
        public const string StreetAddress = "StreetAddress";
        public const string Zip = "Zip";
        /// <summary>
        /// The constant names differ from the items written, which are "Anniversary" and
        /// "Birthday".
        /// </summary>
        public const string AniversryDate = "Anniversary";
        public const string BirthdayDate = "Birthday";
        public const string dspEmail1 = "dspEmail1";
        public const string dspEmail2 = "dspEmail2";
    }

    /// <summary>
    /// Notes item names of a Task document.
    /// </summary>
    internal static class CommonTaskLiterals
    {
        public const string DueDate = "DueDate";
        /// <summary>
        /// This is the same item name as CommonMailLiterals.Importance, kept as a separate
        /// constant.
        /// </summary>
        public const string Importance = "Importance";
    }

    /// <summary>
    /// Notes form and item names of a journal (notebook) document.
    /// </summary>
    internal static class CommonJournalLiterals
    {
        /// <summary>
        /// The journal form is called "Document", not "JournalEntry". The next constant is spelled
        /// DairyDate but writes "DiaryDate".
        /// </summary>
        public const string JournalEntry = "Document";
        public const string DairyDate = "DiaryDate";
        public const string TimeCreated = "TimeCreated";
    }
}

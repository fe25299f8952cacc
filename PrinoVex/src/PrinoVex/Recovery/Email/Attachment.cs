/*
 * Builds an email attachment record from one DataRow whose column names pair a property name with
 * a type code, such as "FileSize,0003". The constructor first resets every field through
 * InitializeFields. It then walks the columns in table order, parsing each non-null value into the
 * matching field, and it skips any column that throws or matches no branch. A second pass applies
 * the two hidden-flag columns and, for an embedded item, takes the file name from that item's
 * subject through TrimLeadingControlChars. The display name falls back to the file name last, and
 * the fields are then read and changed through plain get and set properties.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using System.Text;
using Cryptography.Loader;
using TORTEZA.SysMessagingItems;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Holds the parsed fields of one attachment. Values arrive either through the DataRow
    /// constructor or later through the property setters, and no setter checks or converts its
    /// input except the AsText setter.
    /// </summary>
    [Serializable]
    public class Attachment
    {
        /// <summary>
        /// Item-type codes compared against embeddedMessageType in the constructor's switch. Codes
        /// 7 to 12 have no constant, so such values, like the default 0, leave the file name and
        /// extension as the column loop set them.
        /// </summary>
        private const int ContactItemType = 1;
        private const int AppointmentItemType = 2;
        private const int DistListItemType = 3;
        private const int EmailItemType = 4;
        private const int NoteItemType = 5;
        private const int TaskItemType = 6;
        private const int JournalItemType = 13;

        /// <summary>
        /// Holds the raw value of the "Exceptions" column when one is present, kept as object with
        /// no conversion.
        /// </summary>
        private object embeddedMessage;
        /// <summary>
        /// Read from the column whose name equals CryptoLoader.DecodeResourceString(928) and
        /// unboxed directly as int. A value stored in any other form fails the cast, and the field
        /// stays 0.
        /// </summary>
        private int embeddedMessageType;
        private int fileSize;
        private int position;
        private int type;
        private int attachmentNo;
        private int mimeSeq;
        private int attachmentLinkId;
        private bool hidden;
        private bool attachmentContactPhoto;
        private bool isEmbedded;
        private bool isOleObject;
        /// <summary>
        /// Attachment body bytes shared by AsArray and AsText. They stay null until a body column
        /// or a setter supplies them.
        /// </summary>
        private byte[] content;
        private string displayName;
        private string fileName;
        private string fileNameLong;
        private string mimeEncoding;
        private string pathName;
        private string pathNameLong;
        private string contentId;
        private string contentBase;
        private string contentLocation;
        private string extension;
        private byte[] additionalInfo;
        private DateTime creationTime;
        private DateTime lastModificationTime;
        private DateTime exceptionEndTime;
        private DateTime exceptionStartTime;
        private long flags;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string TrimLeadingControlChars(string o)
        {
            string result;
            try
            {
                // A null input is passed back as null rather than turned into an empty string.
                if (o != null)
                {
                    char[] chars = o.ToCharArray();
                    int index = 0;
                    while (index < chars.Length && char.IsControl(chars[index]))
                    {
                        index++;
                    }
                    // Moving the kept tail to the front lets the new string read from offset 0.
                    // When every character is a control character, index equals the length, the
                    // copy is skipped, and the next line builds an empty string.
                    if (index < chars.Length)
                    {
                        Array.Copy(chars, index, chars, 0, chars.Length - index);
                    }
                    result = new string(chars, 0, chars.Length - index);
                }
                else
                {
                    result = o;
                }
            }
            catch (Exception)
            {
                // Any failure hands back the input unchanged, so callers always receive a string
                // or the original null.
                result = o;
            }
            return result;
        }

        /// <summary>
        /// User friendly constructor.
        /// </summary>
        /// <param name="p_attach">Data source of the Attachments</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Attachment(DataRow p_attach)
        {
            // Resets every field first, so columns that are absent, DBNull or fail to parse leave
            // known defaults. This call sits outside the try blocks, so an exception from it
            // leaves the constructor.
            this.InitializeFields();
            int columnIndex = 0;
            // Columns are read in table order. When two columns feed the same field, the later one
            // wins; for example, both "FileName" and the column matching DecodeResourceString(620)
            // write fileName.
            while (columnIndex < p_attach.Table.Columns.Count)
            {
                DataColumn column = p_attach.Table.Columns[columnIndex];
                string columnName = column.ColumnName;
                // DBNull values are skipped entirely, so the field keeps its default instead of
                // being cleared.
                if (p_attach[columnName] != DBNull.Value)
                {
                    try
                    {
                        // The column name is split on commas: "FileSize,0003" gives propertyName
                        // "FileSize" and propertyType "0003". A name without a comma makes
                        // nameParts[1] throw, and the catch skips the whole column, even for
                        // properties that never look at the type.
                        string[] nameParts = columnName.Split(new char[] { ',' });
                        string propertyName = nameParts[0];
                        string propertyType = nameParts[1];
                        // Numeric values must be stored as strings. A non-string value fails the
                        // cast, and non-numeric text fails int.Parse; in both cases the catch
                        // leaves the field at 0.
                        if (propertyName == "FileSize" || propertyName == "Size")
                        {
                            this.fileSize = int.Parse((string)p_attach[column]);
                        }
                        else if (propertyName == "AttachmentNo" || propertyName == CryptoLoader.DecodeResourceString(536))
                        {
                            this.attachmentNo = int.Parse((string)p_attach[column]);
                        }
                        else if (propertyName == CryptoLoader.DecodeResourceString(0))
                        {
                            this.displayName = (string)p_attach[column];
                        }
                        else if (propertyName == "CreationTime")
                        {
                            this.creationTime = DateTime.Parse((string)p_attach[column]);
                        }
                        else if (propertyName == "LastModificationTime")
                        {
                            this.lastModificationTime = DateTime.Parse((string)p_attach[column]);
                        }
                        else if (propertyName == "UnknownEmbeddedMsg")
                        {
                            // The type code decides how the body is read. "1010" and "1022" hold
                            // raw byte arrays, and "1022" also marks the attachment as an OLE
                            // object. "001f", "001e", "0005" and "0012" hold strings that become
                            // ASCII bytes. Any other code leaves content and IsOLEObject
                            // untouched.
                            if (propertyType == "1010")
                            {
                                this.IsOLEObject = false;
                            }
                            else if (propertyType == "1022")
                            {
                                this.IsOLEObject = true;
                            }
                            if (propertyType == "1010" || propertyType == "1022")
                            {
                                this.content = (byte[])p_attach[column];
                            }
                            else if (propertyType == "001f" || propertyType == "001e" || propertyType == "0005" || propertyType == "0012")
                            {
                                // The ASCII encoder turns each character above 127 into '?', so
                                // non-ASCII text in these columns is not kept byte for byte.
                                this.content = Encoding.ASCII.GetBytes((string)p_attach[column]);
                            }
                        }
                        else if (propertyName == CryptoLoader.DecodeResourceString(584))
                        {
                            this.extension = (string)p_attach[column];
                        }
                        else if (propertyName == "FileName")
                        {
                            this.fileName = (string)p_attach[column];
                        }
                        else if (propertyName == "Type")
                        {
                            this.type = int.Parse((string)p_attach[column]);
                        }
                        else if (propertyName == CryptoLoader.DecodeResourceString(620))
                        {
                            // This branch fills both fileName and fileNameLong from the same
                            // value, while the "FileName" branch above fills only fileName.
                            this.fileName = (string)p_attach[column];
                            this.fileNameLong = (string)p_attach[column];
                        }
                        else if (propertyName == CryptoLoader.DecodeResourceString(632) || propertyName == CryptoLoader.DecodeResourceString(644))
                        {
                            this.position = int.Parse((string)p_attach[column]);
                        }
                        else if (propertyName == "PathNameLong" || propertyName == CryptoLoader.DecodeResourceString(668))
                        {
                            this.pathNameLong = (string)p_attach[column];
                        }
                        else if (propertyName == "MIMEEncoding" || propertyName == CryptoLoader.DecodeResourceString(692))
                        {
                            this.mimeEncoding = (string)p_attach[column];
                        }
                        else if (propertyName == "AdditionalInfo" || propertyName == CryptoLoader.DecodeResourceString(716))
                        {
                            this.additionalInfo = (byte[])p_attach[column];
                        }
                        else if (propertyName == "MIMESeq")
                        {
                            this.mimeSeq = int.Parse((string)p_attach[column]);
                        }
                        else if (propertyName == "UnknownContentBase")
                        {
                            this.contentBase = (string)p_attach[column];
                        }
                        else if (propertyName == "ContentID")
                        {
                            this.contentId = (string)p_attach[column];
                        }
                        else if (propertyName == CryptoLoader.DecodeResourceString(764))
                        {
                            this.contentLocation = (string)p_attach[column];
                        }
                        else if (propertyName == CryptoLoader.DecodeResourceString(776))
                        {
                            // Any nonzero number counts as hidden; "0" counts as not hidden. The
                            // hidden-flag step after the loop can still override this.
                            this.hidden = int.Parse((string)p_attach[column]) != 0;
                        }
                        else if (propertyName == CryptoLoader.DecodeResourceString(788) || propertyName == CryptoLoader.DecodeResourceString(800))
                        {
                            this.attachmentLinkId = int.Parse((string)p_attach[column]);
                        }
                        else if (propertyName == "ExceptionStartTime" || propertyName == CryptoLoader.DecodeResourceString(824))
                        {
                            this.exceptionStartTime = DateTime.Parse((string)p_attach[column]);
                        }
                        else if (propertyName == CryptoLoader.DecodeResourceString(836) || propertyName == CryptoLoader.DecodeResourceString(848))
                        {
                            this.exceptionEndTime = DateTime.Parse((string)p_attach[column]);
                        }
                        else if (propertyName == "Flags" || propertyName == CryptoLoader.DecodeResourceString(872))
                        {
                            // Flags is parsed as a long, so values beyond the int range are kept.
                            this.flags = long.Parse((string)p_attach[column]);
                        }
                        else if (propertyName == "PidTagContactPhoto" || propertyName == CryptoLoader.DecodeResourceString(896))
                        {
                            this.attachmentContactPhoto = int.Parse((string)p_attach[column]) != 0;
                        }
                        else if (propertyName == "IsOLEObject")
                        {
                            // The value is unboxed directly as bool. A string such as "true" fails
                            // the cast, and the field stays false.
                            this.isEmbedded = (bool)p_attach[column];
                        }
                        else if (propertyName == CryptoLoader.DecodeResourceString(928))
                        {
                            this.embeddedMessageType = (int)p_attach[column];
                        }
                        else if (propertyName == "Exceptions")
                        {
                            // The column value is stored as is, whatever its runtime type.
                            this.embeddedMessage = p_attach[column];
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                columnIndex++;
            }
            // One try covers both the hidden-flag lookup and the naming switch. A parse failure in
            // a hidden column therefore also skips the subject-based naming.
            try
            {
                // "PidTagAttachmentHidden" is checked first, and "PR_ATTACHMENT_HIDDEN" only when
                // the first is absent or DBNull. Whichever applies overrides any hidden value set
                // during the loop.
                string hiddenColumn = "PidTagAttachmentHidden";
                if (p_attach.Table.Columns.Contains(hiddenColumn) && !(p_attach[hiddenColumn] == DBNull.Value))
                {
                    this.hidden = int.Parse((string)p_attach[hiddenColumn]) != 0;
                }
                else
                {
                    hiddenColumn = "PR_ATTACHMENT_HIDDEN";
                    if (p_attach.Table.Columns.Contains(hiddenColumn) && !(p_attach[hiddenColumn] == DBNull.Value))
                    {
                        this.hidden = int.Parse((string)p_attach[hiddenColumn]) != 0;
                    }
                }
                string itemColumn = "ItemObject";
                // Chooses the name source by the embeddedMessageType read in the loop. Each case
                // casts the "ItemObject" value to its item class and uses that item's Subject as
                // the file name.
                switch (this.embeddedMessageType)
                {
                    case EmailItemType:
                    {
                        // The value is read before the column check below, so a missing
                        // "ItemObject" column throws here. A null item throws on the Subject read.
                        // Either way the catch leaves the file name and extension as the loop set
                        // them.
                        EmailItem emailItem = (EmailItem)p_attach[itemColumn];
                        if (p_attach.Table.Columns.Contains(itemColumn))
                        {
                            if (!string.IsNullOrEmpty(emailItem.Subject))
                            {
                                this.fileName = this.TrimLeadingControlChars(emailItem.Subject);
                            }
                            else
                            {
                                this.fileName = "No Subject";
                            }
                        }
                        this.extension = CryptoLoader.DecodeResourceString(1200);
                        break;
                    }
                    // Contacts follow the same subject-to-name rule as email items but keep
                    // whatever extension the columns supplied.
                    case ContactItemType:
                    {
                        ContactItem contactItem = (ContactItem)p_attach[itemColumn];
                        if (p_attach.Table.Columns.Contains(itemColumn))
                        {
                            if (!string.IsNullOrEmpty(contactItem.Subject))
                            {
                                this.fileName = this.TrimLeadingControlChars(contactItem.Subject);
                            }
                            else
                            {
                                this.fileName = "No Subject";
                            }
                        }
                        break;
                    }
                    case AppointmentItemType:
                    {
                        AppointmentItem appointmentItem = (AppointmentItem)p_attach[itemColumn];
                        if (p_attach.Table.Columns.Contains(itemColumn))
                        {
                            if (!string.IsNullOrEmpty(appointmentItem.Subject))
                            {
                                this.fileName = this.TrimLeadingControlChars(appointmentItem.Subject);
                            }
                            else
                            {
                                this.fileName = "No Subject";
                            }
                        }
                        break;
                    }
                    case NoteItemType:
                    {
                        NoteItem noteItem = (NoteItem)p_attach[itemColumn];
                        if (p_attach.Table.Columns.Contains(itemColumn))
                        {
                            if (!string.IsNullOrEmpty(noteItem.Subject))
                            {
                                this.fileName = this.TrimLeadingControlChars(noteItem.Subject);
                            }
                            else
                            {
                                this.fileName = "No Subject";
                            }
                        }
                        break;
                    }
                    case TaskItemType:
                    {
                        TaskItem taskItem = (TaskItem)p_attach[itemColumn];
                        if (p_attach.Table.Columns.Contains(itemColumn))
                        {
                            if (!string.IsNullOrEmpty(taskItem.Subject))
                            {
                                this.fileName = this.TrimLeadingControlChars(taskItem.Subject);
                            }
                            else
                            {
                                this.fileName = "No Subject";
                            }
                        }
                        break;
                    }
                    // Journal items use code 13 and are named from their subject in the same way.
                    case JournalItemType:
                    {
                        JournalItem journalItem = (JournalItem)p_attach[itemColumn];
                        if (p_attach.Table.Columns.Contains(itemColumn))
                        {
                            if (!string.IsNullOrEmpty(journalItem.Subject))
                            {
                                this.fileName = this.TrimLeadingControlChars(journalItem.Subject);
                            }
                            else
                            {
                                this.fileName = "No Subject";
                            }
                        }
                        break;
                    }
                    // Distribution lists (code 3) are handled like the other item types, and no
                    // extension is assigned.
                    case DistListItemType:
                    {
                        DistListItem distListItem = (DistListItem)p_attach[itemColumn];
                        if (p_attach.Table.Columns.Contains(itemColumn))
                        {
                            if (!string.IsNullOrEmpty(distListItem.Subject))
                            {
                                this.fileName = this.TrimLeadingControlChars(distListItem.Subject);
                            }
                            else
                            {
                                this.fileName = "No Subject";
                            }
                        }
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            // The display name is copied from the file name only when no display-name column gave
            // a non-empty value. An email item with subject "Report" and no display-name column
            // ends with both set to "Report".
            if (string.IsNullOrEmpty(this.displayName) && !string.IsNullOrEmpty(this.fileName))
            {
                this.displayName = this.fileName;
            }
        }

        /// <summary>
        /// Sets the defaults the constructor relies on: zero numbers, false flags, null strings and
        /// arrays, and DateTime.MinValue for creation and modification times. The two exception
        /// times instead come from parsing the string returned by DecodeResourceString(1212).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeFields()
        {
            this.isEmbedded = false;
            this.embeddedMessage = null;
            this.fileSize = 0;
            this.position = 0;
            this.type = 0;
            this.attachmentNo = 0;
            this.mimeSeq = 0;
            this.attachmentLinkId = 0;
            this.flags = 0L;
            this.hidden = false;
            this.attachmentContactPhoto = false;
            this.isOleObject = false;
            this.content = null;
            this.additionalInfo = null;
            this.displayName = null;
            this.fileName = null;
            this.fileNameLong = null;
            this.mimeEncoding = null;
            this.pathName = null;
            this.pathNameLong = null;
            this.contentId = null;
            this.contentBase = null;
            this.contentLocation = null;
            this.extension = null;
            this.creationTime = DateTime.MinValue;
            this.lastModificationTime = DateTime.MinValue;
            // Both exception times are parsed from the same decoded string, so they start out
            // equal. A parse failure here is not caught and escapes the constructor.
            this.exceptionEndTime = DateTime.Parse(CryptoLoader.DecodeResourceString(1212));
            this.exceptionStartTime = DateTime.Parse(CryptoLoader.DecodeResourceString(1212));
        }

		/// <summary>
		/// Embedded Message in the attachment
		/// </summary>
		public object EmbeddedMessage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.embeddedMessage;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.embeddedMessage = value;
			}
		}

        /// <summary>
        /// Type of the embedded message
        /// </summary>
        public int EmbeddedMessageType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.embeddedMessageType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.embeddedMessageType = value;
            }
        }

		/// <summary>
		/// Stores the Attchment position
		/// </summary>
		public int AttachmentNo
		{
			// Has no setter, so its value comes only from the "AttachmentNo" column or the column
			// matching DecodeResourceString(536), and it is 0 otherwise.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.attachmentNo;
			}
		}

		/// <summary>
		/// Internal property
		/// </summary>
		public int MIMESeq
		{
			// Read-only. It is filled only from the "MIMESeq" column and defaults to 0.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.mimeSeq;
			}
		}

		/// <summary>
		/// Return the Attachment content type as text
		/// </summary>
		public string MIMEEncoding
		{
			// Read-only. It is filled from "MIMEEncoding" or the column matching
			// DecodeResourceString(692), and it is null when neither is present.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.mimeEncoding;
			}
		}

        /// <summary>
        /// Return the Attachment Content as a text
        /// </summary>
        public string AsText
        {
            // Treats content as text in the encoding named by DecodeResourceString(476), converts
            // it to UTF-8 bytes and decodes those. Null content makes Encoding.Convert throw, and
            // an encoding name the platform does not know makes GetEncoding throw.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding(CryptoLoader.DecodeResourceString(476)), System.Text.Encoding.UTF8, this.content));
            }
            // Stores ASCII bytes, replacing every character above 127 with '?'. Reading back
            // through the getter cannot restore such characters.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.content = Encoding.ASCII.GetBytes(value);
            }
        }

		/// <summary>
		/// Attachment Content as a Byte Array
		/// </summary>
		public byte[] AsArray
		{
			// Returns the stored array itself, so changes a caller makes to it are also seen
			// through AsText.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.content;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.content = value;
			}
		}

		/// <summary>
		/// Info about Timing
		/// </summary>
		public DateTime CreationTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.creationTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.creationTime = value;
			}
		}

		/// <summary>
		/// Info about attachment Display Name
		/// </summary>
		public string DisplayName
		{
			// May already hold the file name copied in by the constructor. Setting it later does
			// not change FileName.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.displayName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.displayName = value;
			}
		}

		/// <summary>
		/// Full File name of the attachment
		/// </summary>
		public string FileName
		{
			// For embedded items of a known code, the constructor replaces any column value here
			// with the trimmed subject or "No Subject".
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.fileName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
                this.fileName = value;
			}
		}

		/// <summary>
		/// Filled from the "ContentID" column; null when the row has none.
		/// </summary>
		public string ContentID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.contentId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.contentId = value;
			}
		}

		/// <summary>
		/// Size information about the attachment
		/// </summary>
		public int FileSize
		{
			// Filled from "FileSize" or "Size" and parsed as int. It is 0 when both are absent or
			// fail to parse.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.fileSize;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.fileSize = value;
			}
		}

		/// <summary>
		/// Filled from the columns matching DecodeResourceString(788) or (800); 0 otherwise.
		/// </summary>
		public int AttachmentLinkID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.attachmentLinkId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.attachmentLinkId = value;
			}
		}

		/// <summary>
		/// Holds the final result of the column loop and the two hidden-flag columns checked after
		/// it.
		/// </summary>
		public bool Hidden
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.hidden;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.hidden = value;
			}
		}

		/// <summary>
		/// True when the contact-photo column holds a nonzero number; false when it is absent or
		/// unparseable.
		/// </summary>
		public bool AttachmentContactPhoto
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.attachmentContactPhoto;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.attachmentContactPhoto = value;
			}
		}

		/// <summary>
		/// Returns true is there is an embedded message
		/// </summary>
		public bool IsEmbedded
		{
			// Set by the constructor only from a column value that is already a boxed bool.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isEmbedded;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isEmbedded = value;
			}
		}

		/// <summary>
		/// Returns true is attachment is an OLE Object
		/// </summary>
		public bool IsOLEObject
		{
			// The constructor sets this only from the body column's type code: true for "1022" and
			// false for "1010".
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isOleObject;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isOleObject = value;
			}
		}

		/// <summary>
		/// Information about the Attachment
		/// </summary>
		public DateTime LastModificationTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.lastModificationTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.lastModificationTime = value;
			}
		}

		/// <summary>
		/// Path of the Attachment in the data source
		/// </summary>
		public string PathName
		{
			// Starts as null. The constructor reads no column into it, so it changes only through
			// this setter.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.pathName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.pathName = value;
			}
		}

		/// <summary>
		/// Filled from the columns matching DecodeResourceString(632) or (644); 0 otherwise.
		/// </summary>
		public int Position
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.position;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.position = value;
			}
		}

		/// <summary>
		/// Parsed as int from the "Type" column. This is separate from EmbeddedMessageType, which
		/// drives the naming switch.
		/// </summary>
		public int Type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.type;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.type = value;
			}
		}

		/// <summary>
		/// Long File Name of the Attachment
		/// </summary>
		public string FileNameLong
		{
			// Filled only by the column matching DecodeResourceString(620), which also overwrites
			// FileName.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.fileNameLong;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.fileNameLong = value;
			}
		}

		/// <summary>
		/// Path Name of the Attachment
		/// </summary>
		public string PathNameLong
		{
			// Filled from "PathNameLong" or the column matching DecodeResourceString(668).
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.pathNameLong;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.pathNameLong = value;
			}
		}

		/// <summary>
		/// Base Content for the attachment
		/// </summary>
		public string ContentBase
		{
			// Filled from the "UnknownContentBase" column.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.contentBase;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.contentBase = value;
			}
		}

		/// <summary>
		/// Filled from the column matching DecodeResourceString(764).
		/// </summary>
		public string ContentLocation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.contentLocation;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.contentLocation = value;
			}
		}

		/// <summary>
		/// File Extension of the Attached File
		/// </summary>
		public string Extension
		{
			// For email items (code 4), the constructor overwrites any column value with the
			// decoded default extension.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.extension;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.extension = value;
			}
		}

		/// <summary>
		/// Unboxed directly as byte[], so a value of another type leaves it null.
		/// </summary>
		public byte[] AdditionalInfo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.additionalInfo;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.additionalInfo = value;
			}
		}

		/// <summary>
		/// Defaults to the time parsed in InitializeFields, not DateTime.MinValue. It is replaced
		/// only when a matching column parses.
		/// </summary>
		public DateTime ExceptionEndTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.exceptionEndTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.exceptionEndTime = value;
			}
		}

		/// <summary>
		/// Shares the same parsed default as ExceptionEndTime. It is replaced only by
		/// "ExceptionStartTime" or the column matching DecodeResourceString(824).
		/// </summary>
		public DateTime ExceptionStartTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.exceptionStartTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.exceptionStartTime = value;
			}
		}

		/// <summary>
		/// Exposes the value exactly as parsed, as a long, with no masking of individual bits.
		/// </summary>
		public long Flags
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.flags;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.flags = value;
			}
		}
	}
}

using System;
using System.Text;

// <summary>
// Contains classes related to Managing and reading Skype Files
// </summary>
namespace FileItems
{
    /// <summary>
    /// Represents the type of the database stored in database_type system file
    /// </summary>
    public enum DatabaseRecordTypes
    {
        /// <summary>
        /// Data stored in a SQLite File
        /// </summary>
        SQLITE = 0,

        /// <summary>
        /// Data stored in SQLite journal files
        /// </summary>
        SQLITE_JOURNAL = 1,
    }

    /// <summary>
    /// Represents a unique SMS ID with in the SMS Record storage.
    /// This class contains the basic information required to identify a SMS record.
    /// This ID is at the same time contained within a SMSRecord object to identify the same.
    /// Complete SMSRecord object can be constructed/retrieved using  GetSMS() method of IFileSystem object
    /// </summary>
    [Serializable]
    public class SMSID
    {
        /// <summary>
        /// Initializes a new instance of the FileItems.SMSID class.
        /// </summary>
        /// <param name="p_strSMSID">The Sms record id</param>
        /// <param name="p_objConvID">The Conversation Id to which this sms belongs</param>
        public SMSID(string p_strSMSID, ConversationID p_objConvID)
        {
            // This form always records the type as SMS. Use the four-string constructor to carry
            // another ConversationType.
            m_strSMSID = p_strSMSID;
            m_objConvID = p_objConvID;
            m_MessengerType = ConversationType.SMS;
        }


        /// <summary>
        /// Initializes a new instance of the FileItems.SMSID class.
        /// </summary>
        public SMSID(string ReaderId, string ConversationId, string pType, string ItemId)
        {
            // The parameters follow the segment order of GetUniqueId (reader, conversation, type,
            // item), which is the order GetIdObject passes them in.
            m_strSMSID = ItemId;
            m_objConvID = new ConversationID(ConversationId, ReaderId);
            // pType must be numeric text. Convert.ToInt32 throws FormatException otherwise and
            // returns 0 (CALL) for null. The cast also accepts numbers that name no
            // ConversationType.
            m_MessengerType = (ConversationType)Convert.ToInt32(pType);
        }


        /// <summary>
        /// Initializes a new instance of the FileItems.SMSID class.
        /// </summary>
        /// <param name="p_objSMSID">The object from which to copy the values.</param>
        public SMSID(SMSID p_objSMSID)
        {
            // This builds a new ConversationID from the source's one, so the copy does not share
            // the source's instance. A null source throws NullReferenceException.
            m_objConvID = new ConversationID(p_objSMSID.m_objConvID);
            m_strSMSID = p_objSMSID.m_strSMSID;
            m_MessengerType = p_objSMSID.m_MessengerType;
        }


        /// <summary>
        /// Represents the sms id. It unique within the conversation id.
        /// </summary>
        public string m_strSMSID;

        /// <summary>
        /// Represents the conversation id to which this SMS belongs.
        /// </summary>
        public ConversationID m_objConvID;

        /// <summary>
        /// This is for Client usage only.
        /// </summary>
        public ConversationType m_MessengerType;

        /// <summary>
        /// Returns a unique id object. This function has been added for inner
        /// library purposes only and should not be used for any other purpose.
        /// </summary>
        public string GetUniqueId()
        {
            // This builds "app_conversation_type_sms". For example, app "A1", conversation "42",
            // SMS and id "7" give "A1_42_2_7". A null part adds nothing and leaves an empty
            // segment.
            StringBuilder sb = new StringBuilder(m_objConvID.m_strAppID);
            sb.Append("_");
            sb.Append(m_objConvID.m_strConvID);
            sb.Append("_");
            // The type is written as its number, not its name, so GetIdObject can parse it back
            // with Convert.ToInt32.
            sb.Append((int)m_MessengerType);
            sb.Append("_");
            sb.Append(m_strSMSID);
            return sb.ToString();
        }

        /// <summary>
        /// Returns a sms id class object from an Action ID. This function has been added for inner
        /// library purposes only and should not be used for any other purpose.
        /// </summary>
        public static SMSID GetIdObject(string CompleteId)
        {
            SMSID oSMSID = null;
            char[] chSeparator = new char[] { '_' };
            string[] splitValues;
            // A null CompleteId throws NullReferenceException here. Text without '_' returns null.
            if (CompleteId.Contains(chSeparator[0].ToString()))
            {
                splitValues = CompleteId.Split(chSeparator);
                // Exactly four parts are needed, so an id whose parts themselves contain '_' comes
                // back as null. Empty parts are kept, so "A1__2_7" passes with an empty
                // conversation id.
                if (splitValues.Length == 4)
                {
                    // The parts are read in the order GetUniqueId writes them. A non-numeric third
                    // part throws FormatException from the four-string constructor.
                    oSMSID = new SMSID(splitValues[0], splitValues[1], splitValues[2], splitValues[3]);
                }
            }
            return oSMSID;
        }

    }


    /// <summary>
    /// Represents a Stored Procedure object in skype device.
    /// This is just a class to hold basis information about a stored procedure/function in database.
    /// </summary>
    public class StoredProcedure
    {
        /// <summary>
        /// Initializes a new instance of the FileItems.StoredProcedure class.
        /// </summary>
        public StoredProcedure()
        {
            m_objProcedureID = null;
            m_ProcedureName = null;
            m_ProcedureSchema = null;
        }

        /// <summary>
        /// Initializes a new instance of the FileItems.StoredProcedure class.
        /// </summary>
        /// <param name="p_ProcedureName">The stored procedure name</param>
        /// <param name="p_objProcedureID">The unique id of the stored procedure</param>
        /// <param name="p_strProcedureSchema">The stored procedure definition</param>
        public StoredProcedure(string p_ProcedureName, StoredProcedureID p_objProcedureID, string p_strProcedureSchema)
        {
            m_ProcedureName = p_ProcedureName;
            // The given StoredProcedureID object itself is stored, so this procedure and the
            // caller share one instance.
            m_objProcedureID = p_objProcedureID;
            m_ProcedureSchema = p_strProcedureSchema;
        }

        /// <summary>
        /// Represents the stored procedure id. This id will be equal to the index of the result (row)  returned using GetStoredProcedure method
        /// </summary>
        public StoredProcedureID m_objProcedureID;

        /// <summary>
        /// Represents the stored procedure name. This will be the parameter used to query the database.
        /// </summary>
        public String m_ProcedureName;

        /// <summary>
        /// Represents the stored procedure definition, if available
        /// </summary>
        public String m_ProcedureSchema;
    }

    /// <summary>
    /// Represents the ID of a StoredProcedure object in skype device.
    /// </summary>
    public class StoredProcedureID
    {
        /// <summary>
        /// Initializes a new instance of the FileItems.StoredProcedureID class.
        /// </summary>
        public StoredProcedureID()
        {
            m_strProcedureID = null;
            m_objFileID = null;
        }

        /// <summary>
        /// Initializes a new instance of the FileItems.StoredProcedureID class.
        /// </summary>
        /// <param name="p_strProcedureID">Stored procedure id</param>
        /// <param name="p_objFileID">A reference to the file where the stored procedure is located</param>
        public StoredProcedureID(string p_strProcedureID, FileID p_objFileID)
        {
            m_strProcedureID = p_strProcedureID;
            m_objFileID = p_objFileID;
        }

        /// <summary>
        /// Initializes a new instance of the FileItems.StoredProcedureID class.
        /// </summary>
        /// <param name="p_objProcedureID">The objet from which to copy the id value.</param>
        public StoredProcedureID(StoredProcedureID p_objProcedureID)
        {
            // This builds a new FileID from the source's rather than sharing the instance. The id
            // string is shared, which needs no copy because .NET strings are immutable. A null
            // source throws NullReferenceException.
            m_objFileID = new FileID(p_objProcedureID.m_objFileID);
            m_strProcedureID = p_objProcedureID.m_strProcedureID;
        }

        /// <summary>
        /// The unique stored procedure id within the skype device.
        /// </summary>
        public string m_strProcedureID;

        /// <summary>
        /// A reference to the source file to which this stored procedure object belongs.
        /// </summary>
        public FileID m_objFileID;
    }


    /// <summary>
    /// Represents a Table object in bb. This is just a class to hold basic information about a table in Skype database.
    /// The complete view can be retrieved using the GetTable function of IFileSystem
    /// </summary>
    [Serializable]
    public class TableID
    {
        /// <summary>
        /// Initializes a new instance of the FileItems.TableID class.
        /// </summary>
        public TableID()
        {
            m_strTableID = null;
            m_objFileID = null;
        }

        /// <summary>
        /// Initializes a new instance of the FileItems.TableID class.
        /// </summary>
        /// <param name="p_strTableID">The string table id used within the file.</param>
        /// <param name="p_FileID">The unique id of the source file containing this table.</param>
        public TableID(string p_strTableID, FileID p_FileID)
        {
            m_strTableID = p_strTableID;
            m_objFileID = p_FileID;
        }

        /// <summary>
        /// Initializes a new instance of the FileItems.TableID class.
        /// </summary>
        /// <param name="p_ObjTableID">The object from which to be copied.</param>
        public TableID(TableID p_ObjTableID)
        {
            // The same copy rule as StoredProcedureID applies: a new FileID and a shared immutable
            // id string.
            m_objFileID = new FileID(p_ObjTableID.m_objFileID);
            m_strTableID = p_ObjTableID.m_strTableID;
        }


        /// <summary>
        /// The unique table id within the skype device.
        /// </summary>
        public string m_strTableID;

        /// <summary>
        /// A reference to the source file to which this table belongs.
        /// </summary>
        public FileID m_objFileID;
    }


    /// <summary>
    /// Represents a Trigger object in skype device. This is just a class to hold basic information about a trigger in bb database.
    /// The complete view can be retrieved using the GetTrigger function of IFileSystem
    /// </summary>
    public class Trigger
    {
        /// <summary>
        /// Initializes a new instance of the FileItems.Trigger class.
        /// </summary>
        public Trigger()
        {
            m_strTriggerSchema = null;
            m_strTriggerName = null;
            m_ObjTriggerID = null;
        }

        /// <summary>
        /// Initializes a new instance of the FileItems.Trigger class.
        /// </summary>
        /// <param name="p_strTriggerName">The trigger name</param>
        /// <param name="p_ObjTriggerID">The unique id of the trigger</param>
        /// <param name="p_strTriggerSchema">The trigger definition</param>
        public Trigger(string p_strTriggerName, TriggerID p_ObjTriggerID, string p_strTriggerSchema)
        {
            m_strTriggerName = p_strTriggerName;
            // The given TriggerID object itself is stored, so this trigger and the caller share
            // one instance.
            m_ObjTriggerID = p_ObjTriggerID;
            m_strTriggerSchema = p_strTriggerSchema;
        }

        /// <summary>
        /// Represents the trigger name. This will be the parameter used to query the database.
        /// </summary>
        public string m_strTriggerName;

        /// <summary>
        /// Represents the trigger id. This id will be equal to the index of the result (row)  returned using GetTrigger method
        /// </summary>
        public TriggerID m_ObjTriggerID;

        /// <summary>
        /// Represents the trigger definition, if available
        /// </summary>
        public String m_strTriggerSchema;

        /// <summary>
        /// Represents the table name with which this trigger is associated
        /// </summary>
        public String m_strTableName;
    }

    /// <summary>
    /// Represents the ID of a Trigger object in skype device.
    /// </summary>
    public class TriggerID
    {
        /// <summary>
        /// Initializes a new instance of the FileItems.TriggerID class.
        /// </summary>
        public TriggerID()
        {
            m_strTriggerID = null;
            m_objFileID = null;
        }

        /// <summary>
        /// Initializes a new instance of the FileItems.TriggerID class.
        /// </summary>
        /// <param name="p_strTriggerID">Trigger id</param>
        /// <param name="p_FileID">A reference to the file where the trigger is located</param>
        public TriggerID(string p_strTriggerID, FileID p_FileID)
        {
            m_strTriggerID = p_strTriggerID;
            m_objFileID = p_FileID;
        }

        /// <summary>
        /// Initializes a new instance of the FileItems.TriggerID class.
        /// </summary>
        /// <param name="p_ObjTriggerID">The object from which to be copied.</param>
        public TriggerID(TriggerID p_ObjTriggerID)
        {
            // The same copy rule as StoredProcedureID applies: a new FileID and a shared immutable
            // id string.
            m_objFileID = new FileID(p_ObjTriggerID.m_objFileID);
            m_strTriggerID = p_ObjTriggerID.m_strTriggerID;
        }



        /// <summary>
        /// A reference to the unique id within the skype device.
        /// </summary>
        public string m_strTriggerID;

        /// <summary>
        /// A reference to the source file to which this trigger belongs.
        /// </summary>
        public FileID m_objFileID;
    }
}

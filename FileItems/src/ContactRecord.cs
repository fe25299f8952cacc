/*
 * Holds one contact's fields as public values, most of them plain text. The constructor fills each
 * text profile field with a fixed lowercase word or phrase instead of empty, and sets Birthdate to
 * DateTime.MinValue. The conversation number, contact identifier, contact type and contact name
 * keep their defaults.
 */
using System;

namespace FileItems
{
    public class ContactRecord : MessangerRecord
    {
        #region 

        public int m_iConvID;

        public ContactID m_objContactID ;

        public ContactType  m_eContactTYpe ;

        public string m_strContactName ;

        public string SkypeName;
        public string fullName;
        public DateTime Birthdate;
        public string gender;
        public string languge;
        public string country;
        public string city;
        public string phone_home;
        public string phone_office;
        public string phone_mobile;

        public   string emails;
        public   string Hashed_emails;

        public   string about;
        public   string avtar;
        public   string mood_text;
        public   string rich_mood_text;
        public   string last_online_timestamp;
        public   string display_name;
        public   string is_Permanent;
       

        #endregion
        public ContactRecord()
            : base()
        {
            #region 
            // A new record reads these fixed strings as its values until a caller overwrites them.
            // Several differ from their field's name; for example, languge gets languages and
            // avtar gets avatar_image.
            SkypeName = "skypename";
            fullName = "fullname";
            Birthdate =DateTime.MinValue;
            gender = "gender";
            languge = "languages" ;
            country = "country";
            city = "city";
            phone_home = "phone_home";
            phone_office = "phone_office";
            phone_mobile = "phone_mobile";

            emails = "emails";
            Hashed_emails = "hashed_emails";

            about = "about";
            avtar = "avatar_image";
            mood_text = "mood_text";
            rich_mood_text = "rich_mood_text";
            last_online_timestamp = "lastonline_timestamp";
            display_name = "displayname";
            is_Permanent = "is_permanent";
           #endregion 
        }
    }
}

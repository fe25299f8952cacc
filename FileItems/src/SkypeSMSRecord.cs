// <summary>
// Contains classes related to Managing and reading Skype Files
// </summary>
namespace FileItems
{
    /// <summary>
    /// Represents a SMS Record in ChatSync XML files for Skype
    /// </summary>
    public class SkypeSMSRecord : SMSRecord
	{
        /// <summary>
        /// Initializes a new instance of the FileItems.SkypeSMSRecord class.
        /// </summary>
        public SkypeSMSRecord ()
		{
		}
	}
}

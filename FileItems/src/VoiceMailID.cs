// <summary>
// Contains classes related to Managing and reading Skype Files
// </summary>
namespace FileItems
{
    /// <summary>
    /// Represents the id of a voice mail record in skype device.
    /// </summary>
    internal class VoiceMailID
    {
        /// <summary>
        /// Initializes a new instance of the FileItems.VoiceMailID class.
        /// </summary>
        public VoiceMailID()
        {
        }
    }
}

// <summary>
// Contains classes related to Managing and reading Skype Files
// </summary>
namespace FileItems
{
    /// <summary>
    /// Represents a voice mail record in skype device.
    /// </summary>
    internal class VoiceMailRecord
    {
        /// <summary>
        /// Initializes a new instance of the FileItems.VoiceMailRecord class.
        /// </summary>
        public VoiceMailRecord()
        {
        }
    }
}

// <summary>
// Contains classes related to Managing and reading Skype Files
// </summary>
namespace FileItems
{
    /// <summary>
    /// Represents a video call record in skype device.
    /// </summary>
    internal class VideoCallRecord
    {
        /// <summary>
        /// Initializes a new instance of the FileItems.VideoCallRecord class.
        /// </summary>
        public VideoCallRecord()
        {
        }
    }
}

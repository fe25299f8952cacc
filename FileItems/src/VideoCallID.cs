// <summary>
// Contains classes related to Managing and reading Skype Files
// </summary>
namespace FileItems
{
    /// <summary>
    /// Represents the id of a video call record in skype device.
    /// </summary>
    internal class VideoCallID
    {
        /// <summary>
        /// Initializes a new instance of the FileItems.VideoCallID class.
        /// </summary>
        public VideoCallID()
        {
        }
    }
}

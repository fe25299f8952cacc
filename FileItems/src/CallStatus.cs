// <summary>
// Contains classes related to Managing and reading Skype Files
// </summary>
namespace FileItems
{
    /// <summary>
    /// Represents the status of the call record
    /// </summary>
    public enum CallStatus
    {
        /// <summary>
        /// The call was accepted
        /// </summary>
        Accepted = 0,

        /// <summary>
        /// The call rejected
        /// </summary>
        Rejected = 1,

        /// <summary>
        /// The call failed
        /// </summary>
        Failed = 2,

        /// <summary>
        /// The call cancelled from the origin
        /// </summary>
        Cancelled_At_Origin = 3,

        /// <summary>
        /// The call cancelled because rejected by the destination
        /// </summary>
        Rejected_At_Destination = 4,
    }
}

/*
 * Declares two enums with fixed integer values: error codes numbered one to six, and
 * non-contiguous format codes.
 */
namespace TORTEZA.PSTWriter
{
    enum PSTErrorCode { SessionNull = 1, DatabaseNull = 2, DocumentNull = 3,
            VersionNull = 4, PathNull = 5, ObjectNull = 6 };
}

namespace PSTWriter
{
    public enum PSTFormatsType { olMSG = 3, olTNEF = 1025, olRFC822 = 1024,
        olRFC822_Redemption = 1031, olRFC822_Outlook = 1030 };
}

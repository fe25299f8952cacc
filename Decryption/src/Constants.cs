/*
 * Holds the name passed to the logger by the PGP and dispatch catch blocks.
 */
namespace Decryption
{
    internal static class Constants
    {
        internal static string DecryptFileLogMsg="DecryptFile";
    }
}

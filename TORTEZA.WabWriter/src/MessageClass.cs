/*
 * Holds one shared log4net logger that the writer classes use for errors.
 */
using log4net;

namespace TORTEZA.WabWriter
{
    class MessageClass
    {
        internal static ILog ObjLogger;

        static MessageClass()
        {
            ObjLogger = LogManager.GetLogger("");
        }
    }
}

using log4net;

namespace TORTEZA.VcardWriter
{
    class MessageClass
    {
        internal static ILog m_ObjLogger;
        /// <summary>
        /// Runs once before first use, so m_ObjLogger is always set.
        /// </summary>
        static MessageClass()
        {
            m_ObjLogger = LogManager.GetLogger("");
        }
    }
}

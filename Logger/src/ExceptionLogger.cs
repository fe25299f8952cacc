using System;
using log4net;

namespace Logger
{
    /// <summary>
    /// The program's logger: one named log4net logger per user. The start configures log4net.
    /// </summary>
    public class ExceptionLogger
    {
        private readonly ILog m_objLog;

        public ExceptionLogger(string p_strName)
        {
            // log4net returns the same logger for the same name, so every instance built with one
            // name writes through one logger. A null name is fetched as the empty name.
            m_objLog = LogManager.GetLogger(p_strName ?? string.Empty);
        }

        public void LogError(string p_strClass, string p_strMethod, Exception p_objException)
        {
            // The message is "Class.Method", e.g. "PDFItemWriter.AddItem", with the exception
            // attached.
            m_objLog.Error(p_strClass + "." + p_strMethod, p_objException);
        }

        public void LogError(string p_strClass, string p_strMethod, string p_strMessage)
        {
            m_objLog.Error(p_strClass + "." + p_strMethod + ": " + p_strMessage);
        }

        public void LogError(string p_strClass, string p_strMethod, string p_strMessage, Exception p_objException)
        {
            m_objLog.Error(p_strClass + "." + p_strMethod + ": " + p_strMessage, p_objException);
        }

        public void LogInformation(string p_strMessage)
        {
            m_objLog.Info(p_strMessage);
        }

        public void LogDebug(string p_strMessage)
        {
            m_objLog.Debug(p_strMessage);
        }
    }
}

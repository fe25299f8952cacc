/*
 * Routes the views' logging to one static ExceptionLogger named for this assembly; errors are
 * passed on whole, and info is joined into one line.
 */
using System;
using System.Windows.Forms;

namespace GalneVan.Widgets.BriroNex
{
    /// <summary>
    /// The program's main control. The views log through its static LogError and LogInfo.
    /// </summary>
    public partial class MainUserControl : UserControl
    {
        private static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("GalneVan.Widgets.BriroNex");

        public static void LogError(string p_strClassName, string p_strFunctionName, Exception p_objException)
        {
            m_objLogFile.LogError(p_strClassName, p_strFunctionName, p_objException);
        }

        public static void LogInfo(string p_strClassName, string p_strFunctionName, string p_strMessage)
        {
            // Joins the three parts with single spaces, so "Grid", "Load", "done" logs as "Grid
            // Load done".
            m_objLogFile.LogInformation(p_strClassName + " " + p_strFunctionName + " " + p_strMessage);
        }
    }
}

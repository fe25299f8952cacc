using System;

using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using log4net;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Runtime.Versioning;



namespace TORTEZA.YahooCSVWriter
{
    /// <summary>
    /// Implements Yahoo CSV Writer Factory
    /// </summary>
    class YahooCSVWriterFactory : IWriterFactory
    {
        #region Member Declaration

        /// <summary>
        /// Create Logger instance
        /// </summary>
        internal static ILog m_ObjLogger = LogManager.GetLogger("");

        #endregion
        /// <summary>
        /// This method is used to create Writer interface instance
        /// </summary>
        /// <param name="p_objCreateParam">Parameter to create Writer instance</param>
        /// <returns>Writer interface</returns>
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            const string METHOD = "CreateInstance";
            YahooCSVWriter objYahooCSVWriter = null;
            try
            {
                // A failure here is only logged; the caller then receives null and must check for
                // it.
                objYahooCSVWriter = new YahooCSVWriter(p_objCreateParam.p_strPath);

            }
            catch (Exception ex)
            {
                m_ObjLogger.Error("YahooCSVWriterFactory->" + METHOD + " :: " + ex.Message);
                m_ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                // Clearing the parameter only drops this method's local reference; the caller's
                // object is untouched.
                p_objCreateParam = null;
            }
            // Null whenever the constructor threw, non-null otherwise.
            return objYahooCSVWriter;
        }

    }
}

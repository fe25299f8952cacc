using System;

using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using log4net;

namespace TORTEZA.GoogleCSV
{
    /// <summary>
    /// Implements Google CSV Writer Factory
    /// </summary>
    class GoogleCSVWriterFactory : IWriterFactory
    {
        internal static ILog m_ObjLogger = LogManager.GetLogger("");

        /// <summary>
        /// Creates a writer for the folder p_strPath names; null when the constructor throws.
        /// </summary>
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            const string METHOD = "CreateInstance";
            GoogleCSVWriter objGoogleCSVWriter = null;
            try
            {
                objGoogleCSVWriter = new GoogleCSVWriter(p_objCreateParam.p_strPath);
            }
            catch (Exception ex)
            {
                m_ObjLogger.Error("GoogleCSVWriterFactory->" + METHOD + " :: " + ex.Message);
                m_ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return objGoogleCSVWriter;
        }
    }
}

using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.GoogleCSV
{
    /// <summary>
    /// Implements Google CSV Writer Factory
    /// </summary>
    class GoogleCSVWriterFactory : IWriterFactory
    {
        /// <summary>
        /// Creates a writer for the folder p_strPath names.
        /// </summary>
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            return new GoogleCSVWriter(p_objCreateParam.p_strPath);
        }
    }
}

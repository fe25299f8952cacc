namespace TORTEZA.Writer.SysWriterCommon
{
    public enum Mode
    {
        Mail
    }

    /// <summary>
    /// What a factory needs to build its writer.
    /// </summary>
    public class CreateWriterParams
    {
        /// <summary>
        /// The destination: a folder for most writers, the target file for the NSF writer.
        /// </summary>
        public string p_strPath;
        public Mode objMode;
        /// <summary>
        /// Size in bytes at which a writer starts a new file; 0 for no limit.
        /// </summary>
        public long SizeLimit;
        public bool IsHtml;
    }
}

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Unset fields keep their defaults: the strings stay null, the format is CSV and the type is
    /// MigrationReport.
    /// </summary>
    public class ReportDetails
    {
        /// <summary>
        /// Report Path
        /// </summary>
        public string m_reportPath;
        public string m_Source;
        public string m_Destination;
        /// <summary>
        /// Format of the report
        /// </summary>
        public m_ReportFormat m_format;
        /// <summary>
        /// Type of the report
        /// </summary>
        public ReportType m_ReportType;
    }

    public enum ReportType
    {
        MigrationReport,
        FailureReport,
        NameChangeReport
    }

    public enum m_ReportFormat
    {
        CSV,
        PDF
    }
}

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// Gender type enum
    /// </summary>
    internal enum GenderType
    {
        /// <summary>
        /// These values match how the data is stored, so reordering them would change how stored
        /// values are read.
        /// </summary>
        Unspecified = 0,
        Female = 1,
        Male = 2
    }

    /// <summary>
    /// Importace type enum
    /// </summary>
    internal enum ImportanceType
    {
        /// <summary>
        /// The members are numbered implicitly from zero, so inserting a member in the middle would
        /// shift every value after it.
        /// </summary>
        Low = 0,
        Normal,
        High
    }
}

namespace ZalteNo
{
    /// <summary>
    /// Values follow this order from zero: PathNull 0, ObjectNull 1, FileNotSaved 2.
    /// </summary>
    enum LANTAVIAErrorCode { PathNull, ObjectNull, FileNotSaved }
}

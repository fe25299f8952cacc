namespace TORTEZA.MailExaminerCommon
{
    public class SkipItemParams
    {
        /// <summary>
        /// Item id to be skipped
        /// </summary>
        public string ItemID;

        public SkipItemParams()
        {
            // Starts empty rather than null, so reading it needs no null check unless a caller
            // assigns null.
            ItemID = string.Empty;
        }
    }
}

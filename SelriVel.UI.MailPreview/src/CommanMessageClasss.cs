/*
 * Shares one mutable, process-wide folder ID; it stays null until some code assigns it.
 */
namespace SelriVel.UI.MailPreview
{
    public static class CommanMessageClasss
    {
        public static string SelectedFolderID = null;
    }
}

/*
 * Adds a container name to the view attributes and hands the parent name to the base class.
 */
namespace GalneVan.Tools.AlvaVan
{
    public class UserControlViewAttributes : ViewAttributes
    {
        private string _viewContainer;

        public string ViewContainer
        {
            get { return _viewContainer; }
            set { _viewContainer = value; }
        }
        

        /// <summary>
        /// The container name is stored as given, with no null check.
        /// </summary>
        public UserControlViewAttributes(string ViewContainer, string ViewParent)
            : base(ViewParent)
        {
            this.ViewContainer = ViewContainer;
        }
    }
}

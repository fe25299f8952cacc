/*
 * Views expose their parent's name and whether they are displayed.
 */
namespace GalneVan.Tools.AlvaVan
{
    public interface IView
    {
        string ViewParent { get; set; }
        bool IsDisplayed {get; set;}
        
    }
}

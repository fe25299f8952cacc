// <summary>
// Contains classes related to Managing and reading Skype Files
// </summary>
namespace FileItems
{
}

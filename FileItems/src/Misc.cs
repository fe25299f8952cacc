// Contains classes related to Managing and reading Skype Files
namespace FileItems
{
}

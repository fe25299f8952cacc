/*
 * Groups file types under a name and a header name, with a flag for whether the group shows in the
 * explorer and a GroupTypes value that the actions test to tell files from folders. The
 * parameterless constructor leaves the strings null, the flag false and GroupType at the enum's
 * default value.
 */
using PreviewHandlers.Enums;
using System.Windows.Forms;

namespace PreviewHandlers
{
    public class FileTypeGroup
    {
        private string _GroupName;

        private string _HeaderName;

        private bool _ShowInExplorer;

        private GroupTypes _GroupType;

        public string GroupName
        {
            get { return _GroupName; }
            set { _GroupName = value; }
        }

        public string HeaderName
        {
            get { return _HeaderName; }
            set { _HeaderName = value; }
        }

        public bool ShowInExplorer
        {
            get { return _ShowInExplorer; }
            set { _ShowInExplorer = value; }
        }

        public GroupTypes GroupType
        {
            get { return _GroupType; }
            set { _GroupType = value; }
        }




        public FileTypeGroup(string GroupName, string parHeaderName, bool parShowInExplorer, GroupTypes parGroupType)
        {
            _HeaderName = parHeaderName;
            _ShowInExplorer = parShowInExplorer;
            _GroupType = parGroupType;
            _GroupName = GroupName;
        }

        public FileTypeGroup()
        {

        }
    }




}

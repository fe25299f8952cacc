/*
 * A ListViewItem that also keeps the full path and FileType of its entry, which match the path and
 * FileType arguments that an action's DoAction takes.
 */
using System.Windows.Forms;

namespace PreviewHandlers.Controls
{
    public class DocExpListViewItem : ListViewItem
    {
        private string _Path;
        private FileType _FileType;

        public DocExpListViewItem(string text, ListViewGroup group)
            : base(text, group)
        {
        }

        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        public FileType FileType
        {
            get { return _FileType; }
            set { _FileType = value; }
        }

    }
}

/*
 * Describes one kind of file: a description, a search criteria string, the control type that
 * Preview creates to show it, and the FileTypeGroup whose GroupType decides how Delete and Open
 * treat the item. A null PreviewType makes Preview fall back to its default control, and the
 * parameterless constructor leaves every field null.
 */
using System.Windows.Forms;
using System;

namespace PreviewHandlers
{
    public class FileType
    {
        private string _Description;

        private FileTypeGroup _Group;

        private string _SearchCriteria;

        private Type _PreviewType;

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public FileTypeGroup Group
        {
            get { return _Group; }
            set { _Group = value; }
        }

        public string SearchCriteria
        {
            get { return _SearchCriteria; }
            set { _SearchCriteria = value; }
        }

        public Type PreviewType
        {
            get { return _PreviewType; }
            set { _PreviewType = value; }
        }




        public FileType(string parDescription, string parSearchCriteria, Type parPreviewType, FileTypeGroup parGroup)
        {
            _Description = parDescription;
            _SearchCriteria = parSearchCriteria;
            _PreviewType = parPreviewType;
            _Group = parGroup;
        }

        public FileType()
        {

        }
    }
}

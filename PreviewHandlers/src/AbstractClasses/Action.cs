using System.IO;
using System.Windows.Forms;
using PreviewHandlers.Interfaces;

namespace PreviewHandlers.AbstractClasses
{
    /// <summary>
    /// Base of the explorer actions. MainPreviewControl finds its direct subclasses by reflection
    /// and reads their ActionAttributes.
    /// </summary>
    public abstract class Action
    {
        public abstract void DoAction(string path, FileType parFileType, Control Preview_Container);

        /// <summary>
        /// Runs the action on an item that is not a file; only actions that preview items override it.
        /// </summary>
        public virtual void DoActionParam(ActionParam pActinonParams)
        {
        }

        protected bool FileExists(string path)
        {
            return File.Exists(path);
        }

        protected bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        protected void ShowError(string message)
        {
            MessageBox.Show(message);
        }
    }
}

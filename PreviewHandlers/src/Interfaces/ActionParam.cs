/*
 * Carries the arguments of DoActionParam: the preview data, the item's FileType, and the container
 * that holds pnlPreview.
 */
using System;
using System.Windows.Forms;

namespace PreviewHandlers.Interfaces
{
    public class ActionParam
    {
        public Object _PreviewParams;
        public FileType _parFileType;
        public Control _Preview_Container;

        public ActionParam()
        {
            _PreviewParams = null;
        }
    }
}

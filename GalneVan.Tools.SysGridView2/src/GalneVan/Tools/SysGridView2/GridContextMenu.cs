/*
 * Builds a WinForms context menu from a caller-supplied list of options and forwards clicks on its
 * items to subscribers. The caller fills contextMenuEntries.list_contextmenu, passes it to
 * method_getContextMenuToolstrip and subscribes to event_coulmnvisibility on the same
 * GridContextMenu instance. Each Column Visibility item's Click goes through
 * mItem_coulmnvisibility_Click to that event. MessageClass holds a static logger that ColumnList
 * also uses.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GalneVan.Tools.SysGridView2
{
    internal class contextMenuEntries
    {
        /// <summary>
        /// List order sets item order; a repeated option adds another item wired to the same
        /// handler, and an option with no case in the switch adds nothing.
        /// </summary>
        internal List<enum_contextmenuOption> list_contextmenu = new List<enum_contextmenuOption>();
    }

    internal class GridContextMenu
    {
        internal delegate void MenuItem_coulmnvisibility(object sender, EventArgs e);
        internal event MenuItem_coulmnvisibility event_coulmnvisibility;
        internal const string CLASSNAME = "---> ContextMenu ";

        internal ContextMenuStrip method_getContextMenuToolstrip(contextMenuEntries pObject_contextMenu)
        {
            ContextMenuStrip grid_contextMenu = new ContextMenuStrip();
            ToolStripMenuItem gridMenu_columnvisibility = null;
            try
            {
                foreach (enum_contextmenuOption options in pObject_contextMenu.list_contextmenu)
                {
                    // A failure on one option is swallowed, so the remaining options are still
                    // added.
                    try
                    {
                        switch (options)
                        {
                            case enum_contextmenuOption.columnVisibility:
                                {
                                    gridMenu_columnvisibility = new ToolStripMenuItem("Column Visibility");
                                    gridMenu_columnvisibility.Click += mItem_coulmnvisibility_Click;
                                    grid_contextMenu.Items.Add(gridMenu_columnvisibility);
                                    break;
                                }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return grid_contextMenu;
        }

        private void mItem_coulmnvisibility_Click(object sender, EventArgs e)
        {
            // With no subscriber, a click does nothing.
            if (event_coulmnvisibility != null)
                event_coulmnvisibility(sender, e);
        }
    }
    internal class MessageClass
    {
        public static Logger.ExceptionLogger _object_LogFile = new Logger.ExceptionLogger("");
        internal const string _string_ColmnRightClickOption = "Column Visibility";
    }
}

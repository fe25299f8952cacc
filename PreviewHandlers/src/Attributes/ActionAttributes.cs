/*
 * Attribute placed on action classes to give each one its display name, whether it is the default
 * action, and the group types, such as File and Folder, it applies to; every property is set
 * through named arguments.
 */
using System;
using PreviewHandlers.Enums;

namespace PreviewHandlers.Attributes
{
    public class ActionAttributes : Attribute
    {
        private string _ActionName;

        private bool _IsDefaultAction;

        private GroupTypes[] _ActionsGroupTypes;

        public string ActionName
        {
            get { return _ActionName; }
            set { _ActionName = value; }
        }

        public bool IsDefaultAction
        {
            get { return _IsDefaultAction; }
            set { _IsDefaultAction = value; }
        }

        public GroupTypes[] ActionsGroupTypes
        {
            get { return _ActionsGroupTypes; }
            set { _ActionsGroupTypes = value; }
        }
        
    }



}

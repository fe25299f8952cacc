/*
 * Holds one action's display name, its class type, whether it is the default action, and the group
 * types it applies to. These are the same values an ActionAttributes carries, except that the
 * group types are kept in a list rather than an array.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PreviewHandlers.Enums;

namespace PreviewHandlers
{
    public class ActionType
    {
        private string _ActionName;

        private Type _Action;

        private bool _IsDefaultAction;

        private List<GroupTypes> _ActionsGroupTypes;

        public string ActionName
        {
            get { return _ActionName; }
            set { _ActionName = value; }
        }

        public Type Action
        {
            get { return _Action; }
            set { _Action = value; }
        }

        public bool IsDefaultAction
        {
            get { return _IsDefaultAction; }
            set { _IsDefaultAction = value; }
        }

        public List<GroupTypes> ActionsGroupTypes
        {
            get { return _ActionsGroupTypes; }
            set { _ActionsGroupTypes = value; }
        }

        public ActionType(string parActionName, Type parAction, bool parIsDefaultAction)
        {
            // The list is created here so that ActionsGroupTypes is not null after construction
            // and group types can be added directly; the setter can still replace it.
            _ActionsGroupTypes = new List<GroupTypes>();

            _ActionName = parActionName;
            _Action = parAction;
            _IsDefaultAction = parIsDefaultAction;
        }

    }
}

// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class UndoEventArgs : EventArgs
    {
        public UndoEventArgs(IUndoableAction action)
        {
            Action = action;
        }

        public IUndoableAction Action { get; private set; }
    }
}

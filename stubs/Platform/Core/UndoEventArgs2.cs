// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>An undo or redo that failed, with its exception.</summary>
    public class UndoEventArgs2 : UndoEventArgs
    {
        public UndoEventArgs2(IUndoableAction action, Exception exception)
            : base(action)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}

// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IUndoManager3 : IUndoManager2
    {
        string NextUndoAction { get; }

        object[] UndoActions { get; }

        event EventHandler<UndoEventArgs> ActionPerformed;

        void RemoveLastAction();
    }
}

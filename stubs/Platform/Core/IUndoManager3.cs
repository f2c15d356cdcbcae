// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IUndoManager3 : IUndoManager2
    {
        string NextUndoAction { get; }

        bool CanUndo { get; }

        object[] UndoActions { get; }

        event EventHandler<UndoEventArgs> ActionPerformed;

        void RemoveLastAction();

        void EndCompoundAction();

        void BeginCompoundAction(string actionDescription);
    }
}

// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IUndoManager3 : IUndoManager2
    {
        event EventHandler<UndoEventArgs> ActionPerformed;

        /// <summary>The description of the action that Undo would undo, or null.</summary>
        string NextUndoAction { get; }

        /// <summary>The actions that can be undone, the next one first.</summary>
        IUndoableAction[] UndoActions { get; }

        /// <summary>Drops the last action from the stack without undoing it.</summary>
        void RemoveLastAction();
    }
}

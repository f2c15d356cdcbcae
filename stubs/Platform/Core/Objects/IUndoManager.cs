// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The undo stack of a project.</summary>
    public interface IUndoManager
    {
        bool CanUndo { get; }

        bool CanRedo { get; }

        bool InCompoundAction { get; }

        bool InUndo { get; }

        bool InRedo { get; }

        /// <summary>Performs the action (its redo) and puts it on the stack.</summary>
        void AddAction(IUndoableAction action);

        object Undo();

        object Redo();

        void BeginCompoundAction(string stDescription);

        void EndCompoundAction();

        void Clear();
    }
}

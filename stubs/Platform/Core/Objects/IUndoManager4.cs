// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IUndoManager4 : IUndoManager3
    {
        bool InRedo { get; }

        bool InUndo { get; }

        bool InCompoundAction { get; }

        bool CanRedo { get; }

        bool CanUndo { get; }

        void AddAction(IUndoableAction action);

        void Redo();

        void Undo();

        void Clear();

        void EndCompoundAction();

        void BeginCompoundAction(string stDesc);
    }
}

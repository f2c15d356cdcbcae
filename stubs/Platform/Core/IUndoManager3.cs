// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IUndoManager3 : PELTELOR.ElreVia.Core.IUndoManager2
    {
        string NextUndoAction { get; }

        bool CanUndo { get; }

        object[] UndoActions { get; }

        event System.EventHandler<PELTELOR.ElreVia.Core.UndoEventArgs> ActionPerformed;

        void RemoveLastAction();

        void EndCompoundAction();

        void BeginCompoundAction(string actionDescription);
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IUndoManager2 : PELTELOR.ElreVia.Core.Objects.IUndoManager
    {
        event PELTELOR.ElreVia.Core.UndoEventHandler ActionRedone;

        event PELTELOR.ElreVia.Core.UndoEventHandler ActionUndone;

        event System.EventHandler AfterEndCompoundAction;

        bool InRedo { get; }

        bool InUndo { get; }

        bool InCompoundAction { get; }

        event System.EventHandler BeforeBeginCompoundAction;

        void EndCompoundAction();

        void BeginCompoundAction(string arg0);
    }
}

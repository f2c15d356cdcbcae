// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IUndoManager5 : PELTELOR.ElreVia.Core.Objects.IUndoManager4
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.UndoEventArgs> BeforeActionRedo;

        event System.EventHandler<PELTELOR.ElreVia.Core.UndoEventArgs> BeforeActionUndo;
    }
}

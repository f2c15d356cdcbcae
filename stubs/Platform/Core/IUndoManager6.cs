// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IUndoManager6 : PELTELOR.ElreVia.Core.IUndoManager5
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.UndoEventArgs> ActionRedoFailed;

        event System.EventHandler<PELTELOR.ElreVia.Core.UndoEventArgs> ActionUndoFailed;
    }
}

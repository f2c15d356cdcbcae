// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IUndoableAction
    {
        object Redo();

        bool Merge(IUndoableAction action);

        object Undo();
    }
}

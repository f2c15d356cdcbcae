// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>An undoable action that may refuse to be undone or redone now.</summary>
    public interface IUndoableAction2 : IUndoableAction
    {
        bool CheckUndo();

        bool CheckRedo();
    }
}

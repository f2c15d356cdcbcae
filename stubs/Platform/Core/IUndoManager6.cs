// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IUndoManager6 : IUndoManager5
    {
        event EventHandler<UndoEventArgs2> ActionUndoFailed;

        event EventHandler<UndoEventArgs2> ActionRedoFailed;
    }
}

// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IUndoManager5 : IUndoManager4
    {
        event EventHandler<UndoEventArgs> BeforeActionUndo;

        event EventHandler<UndoEventArgs> BeforeActionRedo;
    }
}

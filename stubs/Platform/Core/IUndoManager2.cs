// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IUndoManager2 : IUndoManager
    {
        event UndoEventHandler ActionUndone;

        event UndoEventHandler ActionRedone;

        event EventHandler BeforeBeginCompoundAction;

        event EventHandler AfterEndCompoundAction;
    }
}

// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IUndoManager4 : IUndoManager3
    {

        void AddAction(IUndoableAction action);
    }
}

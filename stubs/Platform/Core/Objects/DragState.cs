// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public enum DragState
    {
        ModifyRect,
        __DiffEndMarker,
        Start,
        Calc,
        Stop,
        NONE,
        DRAGGING,
        DONE,
        Down,
        Move,
        Up
    }
}

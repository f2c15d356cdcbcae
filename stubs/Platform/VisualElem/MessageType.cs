// Stand-in for the platform (declared from what its callers use): the mouse message kind that the
// visual editor (113) hands to a visual element's HandleMouse (IVisualElem8). Its members are the
// names the callers read; the pieces of 114 read it under several names (to be sorted with them).
namespace PELTELOR.ElreVia.VisualElem
{
    public enum MessageType
    {
        NONE,
        MT_DOWN,
        MT_MOVE,
        MT_UP,
        MT_DOUBLEPOINT,
        MT_ABORTPOINT,
        Down = MT_DOWN,
        Move = MT_MOVE,
        Up = MT_UP,
        DoubleClick = MT_DOUBLEPOINT,
        Finish = MT_ABORTPOINT,
        DOWN = MT_DOWN,
        MOVE = MT_MOVE,
        UP = MT_UP,
        MouseDown = MT_DOWN,
        MouseMove = MT_MOVE,
        MouseUp = MT_UP,
        MouseDoubleClick = MT_DOUBLEPOINT,
        DownEvent = MT_DOWN,
        MoveEvent = MT_MOVE,
        UpEvent = MT_UP,
        CancelEvent = MT_ABORTPOINT,
        ContextMenu,
        EndContextMenu,
        MsgTypeMouseLeave
    }
}

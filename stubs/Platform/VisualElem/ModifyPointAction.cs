// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public enum ModifyPointAction
    {
        None,
        ModifyPoint,
        FormerMovePoint,
        MovePoint,
        FormerAdd,
        FormerRemove,
        ControlKeyForced,
        Move,
        Insert,
        Remove,
        NoAction,
        OneSide,
        BothSides
    }
}

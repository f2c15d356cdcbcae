// Stand-in for the platform (declared from what its callers use). The values follow what the
// callers pass: 113's editor passes 0, None and ModifyPoint for the move of a point, which
// ModifyPointVisualElemAction replays as FormerMovePoint through MovePoint (114's polygon: Move);
// an added point is FormerAdd (Insert), a removed one FormerRemove (Remove).
namespace PELTELOR.ElreVia.VisualElem
{
    public enum ModifyPointAction
    {
        FormerMovePoint,
        FormerAdd,
        FormerRemove,
        ControlKeyForced,
        OneSide,
        BothSides,
        None = FormerMovePoint,
        ModifyPoint = FormerMovePoint,
        MovePoint = FormerMovePoint,
        Move = FormerMovePoint,
        NoAction = FormerMovePoint,
        Insert = FormerAdd,
        Remove = FormerRemove
    }
}

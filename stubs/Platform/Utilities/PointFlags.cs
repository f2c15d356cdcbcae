// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public enum PointFlags
    {
        PathInvalid,
        IsJoint,
        ConnectionPoint,
        ControlPoint,
        Left,
        Right,
        Up,
        Down,
        Obstacle,
        TempObstacle,
        None
    }
}

// Stand-in for the platform's CFC object (declared from what its callers use): what a point of
// the routing grid is (flags, combined).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    [Flags]
    public enum PointFlags
    {
        None = 0,
        PathInvalid = 1,
        IsJoint = 2,
        ConnectionPoint = 4,
        ControlPoint = 8,
        Left = 16,
        Right = 32,
        Up = 64,
        Down = 128,
        Obstacle = 256,
        TempObstacle = 512
    }
}

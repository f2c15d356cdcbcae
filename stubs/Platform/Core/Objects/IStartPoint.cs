// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IStartPoint
    {
        int Y { get; }

        int X { get; }

        PointFlags Flags { get; set; }

        bool IsJoint { get; }

        Point ToPoint();
    }
}

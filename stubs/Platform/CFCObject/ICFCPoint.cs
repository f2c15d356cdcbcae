// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCPoint
    {
        int Y { get; set; }

        int X { get; set; }

        bool IsControlpoint { get; }

        PointFlags Flags { get; set; }

        bool IsJoint { get; set; }

        Point ToPoint();
    }
}

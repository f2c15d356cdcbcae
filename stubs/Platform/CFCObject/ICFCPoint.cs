// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCPoint
    {
        int Y { get; set; }

        int X { get; set; }

        bool IsControlpoint { get; }

        PELTELOR.ElreVia.Utilities.PointFlags Flags { get; set; }

        bool IsJoint { get; }

        System.Drawing.Point ToPoint();
    }
}

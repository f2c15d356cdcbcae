// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IStartPoint
    {
        int Y { get; }

        int X { get; }

        PELTELOR.ElreVia.Utilities.PointFlags Flags { get; set; }

        bool IsJoint { get; }

        System.Drawing.Point ToPoint();
    }
}

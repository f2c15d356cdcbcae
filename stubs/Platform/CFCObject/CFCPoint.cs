// Stand-in for the platform's CFC object: a point of a connection's path on the routing grid.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{b3e42b54-b8f2-45d3-825d-747f82f244a0}")]
    public class CFCPoint : ICFCPoint
    {
        public int X { get; set; }

        public int Y { get; set; }

        public PointFlags Flags { get; set; }

        public bool IsJoint { get; set; }

        public bool IsControlpoint
        {
            get { return (Flags & PointFlags.ControlPoint) != 0; }
        }

        public Point ToPoint()
        {
            return new Point(X, Y);
        }
    }
}

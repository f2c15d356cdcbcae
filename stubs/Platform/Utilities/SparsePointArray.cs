// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Utilities
{
    public class SparsePointArray
    {
        public static PointFlags FlagsOffset { get; set; }

        public SparsePointArray()
        {
        }
        public int Height { get; set; }

        public int Width { get; set; }

        public Rectangle GetBoundingRectangle()
        {
            throw new NotImplementedException();
        }

        public PointFlags GetPointFlags(Point currentPoint)
        {
            throw new NotImplementedException();
        }

        public bool HasPointConnectionIndex(Point newPoint, int connectionIndex)
        {
            throw new NotImplementedException();
        }

        public void AddPointFlags(Point p, PointFlags flagsOffset, int connectionIndex)
        {
            throw new NotImplementedException();
        }

        public void ClearPointFlags(Point point, PointFlags controlPoint)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.IEnumerable<int> GetPointConnectionIndices(Point point)
        {
            throw new NotImplementedException();
        }

        public PointFlags GetPointFlags(int nNeighborPointX, int nNeighborPointY)
        {
            throw new NotImplementedException();
        }

        public short GetDistance(int nNeighborPointX, int nNeighborPointY)
        {
            throw new NotImplementedException();
        }

        public short GetDistance(Point currentPoint)
        {
            throw new NotImplementedException();
        }

        public object GetPoint(object ind)
        {
            throw new NotImplementedException();
        }

        public void SetDistance(Point nextPoint, int connectionDistance)
        {
            throw new NotImplementedException();
        }

        public void ClearDistances()
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.IEnumerable<int> GetCollisionConnections(LList<Point> pointsToCheck, LList<Point> originalEndPoints)
        {
            throw new NotImplementedException();
        }

        public bool HasPointConnectionIndex(int arg0, int arg1, int connectionIndex)
        {
            throw new NotImplementedException();
        }

        public System.Collections.IEnumerable GetPointConnectionIndices(int x, int y)
        {
            throw new NotImplementedException();
        }

        public void SetPointFlags(int x, int y, PointFlags flags)
        {
            throw new NotImplementedException();
        }

        public void ClearConnectionIndices(int index)
        {
            throw new NotImplementedException();
        }

        public void ClearPointFlags(object x, object y, PointFlags flagsOffset)
        {
            throw new NotImplementedException();
        }

        public void ClearPointFlags(PointFlags tempObstacle)
        {
            throw new NotImplementedException();
        }

        public void AddPointFlags(int x, int y, PointFlags tempObstacle, int arg3)
        {
            throw new NotImplementedException();
        }

        public void ClearPointFlags()
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.IEnumerable<Point> GetCeckpoints()
        {
            throw new NotImplementedException();
        }
    }
}

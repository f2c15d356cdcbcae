// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class SparsePointArray
    {
        public static PELTELOR.ElreVia.Utilities.PointFlags FlagsOffset { get; set; }

        public SparsePointArray()
        {
        }
        public int Height { get; set; }

        public int Width { get; set; }

        public System.Drawing.Rectangle GetBoundingRectangle()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Utilities.PointFlags GetPointFlags(System.Drawing.Point currentPoint)
        {
            throw new System.NotImplementedException();
        }

        public bool HasPointConnectionIndex(System.Drawing.Point newPoint, int connectionIndex)
        {
            throw new System.NotImplementedException();
        }

        public void AddPointFlags(System.Drawing.Point p, PELTELOR.ElreVia.Utilities.PointFlags flagsOffset, int connectionIndex)
        {
            throw new System.NotImplementedException();
        }

        public void ClearPointFlags(System.Drawing.Point point, PELTELOR.ElreVia.Utilities.PointFlags controlPoint)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.IEnumerable<int> GetPointConnectionIndices(System.Drawing.Point point)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Utilities.PointFlags GetPointFlags(int nNeighborPointX, int nNeighborPointY)
        {
            throw new System.NotImplementedException();
        }

        public short GetDistance(int nNeighborPointX, int nNeighborPointY)
        {
            throw new System.NotImplementedException();
        }

        public short GetDistance(System.Drawing.Point currentPoint)
        {
            throw new System.NotImplementedException();
        }

        public object GetPoint(object ind)
        {
            throw new System.NotImplementedException();
        }

        public void SetDistance(System.Drawing.Point nextPoint, int connectionDistance)
        {
            throw new System.NotImplementedException();
        }

        public void ClearDistances()
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.IEnumerable<int> GetCollisionConnections(PELTELOR.ElreVia.Utilities.LList<System.Drawing.Point> pointsToCheck, PELTELOR.ElreVia.Utilities.LList<System.Drawing.Point> originalEndPoints)
        {
            throw new System.NotImplementedException();
        }

        public bool HasPointConnectionIndex(int arg0, int arg1, int connectionIndex)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.IEnumerable GetPointConnectionIndices(int x, int y)
        {
            throw new System.NotImplementedException();
        }

        public void SetPointFlags(int x, int y, PELTELOR.ElreVia.Utilities.PointFlags flags)
        {
            throw new System.NotImplementedException();
        }

        public void ClearConnectionIndices(int index)
        {
            throw new System.NotImplementedException();
        }

        public void ClearPointFlags(object x, object y, PELTELOR.ElreVia.Utilities.PointFlags flagsOffset)
        {
            throw new System.NotImplementedException();
        }

        public void ClearPointFlags(PELTELOR.ElreVia.Utilities.PointFlags tempObstacle)
        {
            throw new System.NotImplementedException();
        }

        public void AddPointFlags(int x, int y, PELTELOR.ElreVia.Utilities.PointFlags tempObstacle, int arg3)
        {
            throw new System.NotImplementedException();
        }

        public void ClearPointFlags()
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.IEnumerable<System.Drawing.Point> GetCeckpoints()
        {
            throw new System.NotImplementedException();
        }
    }
}

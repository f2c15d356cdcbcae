// Stand-in for the platform's CAM library: a segment of a cam between two points.
namespace PELTELOR.ElreVia.Core
{
    public interface ICAMSegment
    {
        ICAMPoint StartPoint { get; }
        ICAMPoint EndPoint { get; }
        CAMSegmentType Type { get; }
        double GetJ(double x);
        double GetA(double x);
        double GetV(double x);
        double GetY(double x);
        /// <summary>Joins the segment to its points; false when they leave it no width.</summary>
        bool SetPoints(ICAMPoint startPoint, ICAMPoint endPoint);
        bool IsInside(double x);
    }
}

// Stand-in for the platform's CAM library: a segment with its extremes and the point values it determines itself.
namespace PELTELOR.ElreVia.Core
{
    public interface ICAMSegment2 : ICAMSegment
    {
        double MaxJ { get; }
        double MinJ { get; }
        double MaxA { get; }
        double MinA { get; }
        double MaxV { get; }
        double MinV { get; }
        bool DeterminesJ { get; }
        bool DeterminesA { get; }
        bool DeterminesV { get; }
        bool DeterminesY { get; }
    }
}

// Stand-in for the platform's CAM library: a point of a cam: master position, slave position, velocity, acceleration and jerk.
namespace PELTELOR.ElreVia.Core
{
    public interface ICAMPoint
    {
        double Y { get; set; }
        double X { get; set; }
        double J { get; set; }
        double A { get; set; }
        double V { get; set; }
    }
}

// Stand-in for the platform's plot library: how an axis writes a value (with the distance of its ticks).
namespace PELTELOR.ElreVia.Utilities
{
    public delegate string TValueToStr(double dValue, double dTickDist);
}

// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ICAMSegment
    {
        ICAMPoint StartPoint { get; }

        ICAMPoint EndPoint { get; }

        object Type { get; }

        double GetJ(double x);

        double GetA(double x);

        double GetV(double x);

        double GetY(double x);

        bool SetPoints(object startPoint, object pOld);

        bool IsInside(double x);
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICAMSegment2 : PELTELOR.ElreVia.Core.ICAMSegment
    {
        object MaxJ { get; }

        object MinJ { get; }

        object MaxA { get; }

        object MinA { get; }

        object MaxV { get; }

        object MinV { get; }

        object EndPoint { get; }

        bool DeterminesJ { get; }

        bool DeterminesA { get; }

        bool DeterminesV { get; }

        bool DeterminesY { get; }

        object StartPoint { get; }

        void SetPoints(PELTELOR.ElreVia.Core.ICAMPoint startPoint, PELTELOR.ElreVia.Core.ICAMPoint endPoint);
    }
}

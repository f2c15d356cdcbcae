// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ICAMSegment2 : ICAMSegment
    {
        object MaxJ { get; }

        object MinJ { get; }

        object MaxA { get; }

        object MinA { get; }

        object MaxV { get; }

        object MinV { get; }

        bool DeterminesJ { get; }

        bool DeterminesA { get; }

        bool DeterminesV { get; }

        bool DeterminesY { get; }

        void SetPoints(ICAMPoint startPoint, ICAMPoint endPoint);
    }
}

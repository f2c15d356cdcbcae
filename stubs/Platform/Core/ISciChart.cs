// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ISciChart
    {
        object Data { get; }
    }
}

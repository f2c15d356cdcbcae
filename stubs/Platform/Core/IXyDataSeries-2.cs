// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IXyDataSeries<T1, T2>
    {
        IXValues XValues { get; }

        bool HasValues { get; }
    }
}

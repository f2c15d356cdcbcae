// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IXyDataSeries<T1, T2>
    {
        PELTELOR.ElreVia.Core.IXValues XValues { get; }

        bool HasValues { get; }
    }
}

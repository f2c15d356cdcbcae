// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Trace
{
    public interface IDeviceTraceManager3 : IDeviceTraceManager2
    {
    }
}

// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Trace;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceTraceManager5 : IDeviceTraceManager4
    {
    }
}

// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ITraceMgrInfo2 : ITraceMgrInfo
    {
        byte[] MonitoringService { get; set; }
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ITraceMgrInfo2 : PELTELOR.ElreVia.Core.Online.ITraceMgrInfo
    {
        byte[] MonitoringService { get; set; }
    }
}

// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject7 : IDeviceObject6
    {
        bool IsInUpdate { get; }
    }
}

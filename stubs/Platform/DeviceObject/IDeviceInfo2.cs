// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceInfo2 : IDeviceInfo
    {

        string DefaultInstanceName { get; }
    }
}

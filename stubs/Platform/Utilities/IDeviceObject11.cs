// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IDeviceObject11 : IDeviceObject10
    {
        bool CreateBitChannels { get; set; }
    }
}

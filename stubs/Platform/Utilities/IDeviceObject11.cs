// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IDeviceObject11 : PELTELOR.ElreVia.DeviceObject.IDeviceObject10
    {
        bool CreateBitChannels { get; set; }
    }
}

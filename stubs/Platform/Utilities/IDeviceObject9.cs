// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IDeviceObject9 : PELTELOR.ElreVia.DeviceObject.IDeviceObject8
    {
    }
}

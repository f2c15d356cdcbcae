// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject13 : PELTELOR.ElreVia.DeviceObject.IDeviceObject12
    {
        PELTELOR.ElreVia.Core.InteractiveLoginMode LoginMode { get; }
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceInfo3 : PELTELOR.ElreVia.DeviceObject.IDeviceInfo2
    {
        void DestroyIcon();
    }
}

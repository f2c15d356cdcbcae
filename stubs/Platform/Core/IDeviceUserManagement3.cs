// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceUserManagement3 : PELTELOR.ElreVia.Core.Device.IDeviceUserManagement2
    {
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceUserManagement2 : PELTELOR.ElreVia.Core.IDeviceUserManagement
    {
        void ChangePasswordOnlineUser(string userName, string userPassword);
    }
}

// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceUserManagement2 : IDeviceUserManagement
    {
        void ChangePasswordOnlineUser(string userName, string userPassword);
    }
}

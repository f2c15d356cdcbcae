// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceUserList
    {
        int Count { get; }

        PELTELOR.ElreVia.Core.Online.DeviceUserManagementFlags Flags { get; }

        object this[int arg0] { get; }
    }
}

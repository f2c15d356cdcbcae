// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceUserList
    {
        int Count { get; }

        DeviceUserManagementFlags Flags { get; }

        object this[int arg0] { get; }
    }
}

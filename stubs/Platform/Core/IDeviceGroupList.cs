// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceGroupList : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.IDeviceGroup>
    {
        int Count { get; }

        PELTELOR.ElreVia.Core.Online.DeviceUserManagementFlags Flags { get; }

        PELTELOR.ElreVia.Core.IDeviceGroup this[object i] { get; }
    }
}

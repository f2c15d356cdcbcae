// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject6 : IDeviceObject5
    {
        string UserManagement { get; set; }

        string RightsManagement { get; set; }

        IStringTable2 StringTable { get; }
    }
}

// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDeviceObject15 : IDeviceObject14
    {
        bool UseDeviceApplicationStructure { get; set; }

        bool AllowSymbolicVarAccessInSyncWithIecCycle { get; }
    }
}

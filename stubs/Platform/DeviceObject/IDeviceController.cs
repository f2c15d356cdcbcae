// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceController
    {
        event PELTELOR.ElreVia.Core.ModuleStatusEventHandler ModuleStatusChanged;

        bool GetModuleStatus(int projectHandle, System.Guid objectGuid, int connectorID, out PELTELOR.ElreVia.DeviceObject.ModuleStatus flags);
    }
}

// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceController
    {
        event ModuleStatusEventHandler ModuleStatusChanged;

        bool GetModuleStatus(int projectHandle, Guid objectGuid, int connectorID, out ModuleStatus flags);
    }
}

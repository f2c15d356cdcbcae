// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceManager5 : IDeviceManager4
    {
        bool IsPLCOpenXMLImport { get; }

        IDeviceManagerInfo CreateInfo(object projectHandle, object objectGuid);

        IDeviceManagerBuffer CreateDeviceBuffer(Predicate<IDeviceManagerInfo> filter);
    }
}

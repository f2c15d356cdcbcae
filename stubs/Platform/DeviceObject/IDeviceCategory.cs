// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceCategory
    {
        int Category { get; }

        string Name { get; }

        Icon SmallIcon { get; }

        Guid ParentDeviceCategory { get; }
    }
}

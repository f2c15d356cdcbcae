// Stand-in for the platform (declared from what its callers use): creates a device catalogue
// filter by its type guid, or null.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IAnyDeviceCatalogueFilterProvider
    {
        IDeviceCatalogueFilter TryCreate(Guid typeGuid);
    }
}

// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceRightsObject2 : IDeviceRightsObject
    {
        DevicePermissions AvailablePermissions { get; set; }

        uint ID { get; set; }
    }
}

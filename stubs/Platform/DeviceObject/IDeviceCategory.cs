// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceCategory
    {
        int Category { get; }

        string Name { get; }

        System.Drawing.Icon SmallIcon { get; }

        System.Guid ParentDeviceCategory { get; }
    }
}

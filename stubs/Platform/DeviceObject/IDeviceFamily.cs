// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceFamily
    {
        string Name { get; }

        ISmallIcon SmallIcon { get; }

        string ParentFamily { get; }
    }
}

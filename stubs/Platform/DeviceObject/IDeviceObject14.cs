// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject14 : IDeviceObject13
    {
        ITypeList TypeDefinitions { get; }
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject14 : PELTELOR.ElreVia.DeviceObject.IDeviceObject13
    {
        PELTELOR.ElreVia.DeviceObject.ITypeList TypeDefinitions { get; }
    }
}

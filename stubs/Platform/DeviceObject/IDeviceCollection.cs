// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceCollection : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.IDeviceDescription>
    {
        int Count { get; }
    }
}

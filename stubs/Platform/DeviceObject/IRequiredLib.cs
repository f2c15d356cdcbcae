// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IRequiredLib
    {
        string Vendor { get; }

        string Version { get; }

        string LibName { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.IFbInstance> FbInstances { get; }
    }
}

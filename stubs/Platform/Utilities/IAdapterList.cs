// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IAdapterList : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.IAdapter>
    {
        PELTELOR.ElreVia.DeviceObject.IAdapter this[int arg0] { get; }
    }
}

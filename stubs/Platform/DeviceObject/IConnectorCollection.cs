// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IConnectorCollection : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.IConnector>
    {
        int Count { get; }

        PELTELOR.ElreVia.DeviceObject.IConnector this[int nIndex] { get; }
    }
}

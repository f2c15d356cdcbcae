// Stand-in for the platform (declared from what its callers and its implementers use): the
// connectors of a device.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IConnectorCollection : ICollection
    {
        IConnector this[int nIndex] { get; }
    }
}

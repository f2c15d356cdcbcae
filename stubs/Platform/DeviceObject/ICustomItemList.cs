// Stand-in for the platform (declared from what its callers and its implementers use): the custom
// items of a connector.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ICustomItemList : IList
    {
        new ICustomItem this[int nIndex] { get; }
    }
}

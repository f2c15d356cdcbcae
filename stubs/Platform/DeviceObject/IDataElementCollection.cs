// Stand-in for the platform (declared from what its callers use): the sub-elements of a data
// element, by position or by identifier.
using System.Collections.Generic;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDataElementCollection  : IEnumerable<IDataElement>, IEnumerable
    {
        int Count { get; }

        IDataElement this[int nIndex] { get; }

        IDataElement this[string stIdentifier] { get; }

        bool Contains(string stIdentifier);
    }
}

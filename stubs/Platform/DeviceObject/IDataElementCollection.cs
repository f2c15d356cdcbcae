// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The sub-elements of a data element, by position or by identifier.
    /// </summary>
    public interface IDataElementCollection : IEnumerable
    {
        int Count { get; }

        IDataElement this[int index] { get; }

        IDataElement this[string stIdentifier] { get; }

        bool Contains(string stIdentifier);
    }
}

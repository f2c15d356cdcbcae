// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDataElementCollection : System.Collections.IEnumerable
    {
        int Count { get; }

        object this[int i] { get; }

        System.Collections.IEnumerator GetEnumerator();
        bool Contains(string arg0);
    }
}

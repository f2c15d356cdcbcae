// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCItemList : System.Collections.Generic.IEnumerable<object>
    {
        int Count { get; }

        void RemoveAt(int indexOfCfcPage);

        object this[int arg0] { get; }
    }
}

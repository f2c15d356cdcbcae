// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCItemList : IEnumerable<object>, IOwningList
    {
        int Count { get; }

        void RemoveAt(int indexOfCfcPage);

        object this[int arg0] { get; }
    }
}

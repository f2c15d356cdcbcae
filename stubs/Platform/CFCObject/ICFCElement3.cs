// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCElement3 : ICFCElement2
    {

        IEnumerable<object> Items { get; }
    }
}

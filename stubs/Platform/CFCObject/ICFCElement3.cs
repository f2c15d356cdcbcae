// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCElement3 : ICFCElement2
    {
        KindOfCall KindOfCall { get; }

        IEnumerable<object> Items { get; }

        IList<object> Texts { get; }

        IList<object> Outputs { get; }

        IList<object> Inputs { get; }
    }
}

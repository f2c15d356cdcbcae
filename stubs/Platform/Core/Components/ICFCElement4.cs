// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICFCElement4 : ICFCElement3
    {
        IList<ICFCParameter> PreparedParameters { get; }

        IEnumerable<ICFCParameter> Parameters { get; }

        object Texts { get; }

        IList<object> Outputs { get; }

        IList<object> Inputs { get; }

        long Id { get; }
    }
}

// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICFCElement4 : ICFCElement3
    {
        IList<ICFCParameter> PreparedParameters { get; }

    }
}

// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Application
{
    public interface IParameterManager
    {
        IEnumerable<ICFCParameter2> GetAllParameters(ParameterOrigin origin, ICFCElement4 element);

        IEnumerable<ICFCParameter2> GetAllParameters(ParameterOrigin project);
    }
}

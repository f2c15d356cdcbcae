// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITraceTypeHelper
    {
        IIECExprInfo GetIECExprInfo(string stExpr, Guid guidApp);
    }
}

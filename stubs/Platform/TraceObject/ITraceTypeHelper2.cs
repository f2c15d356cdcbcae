// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceTypeHelper2 : ITraceTypeHelper
    {
        bool IsPointerDeref(string stExp, out string sVariable);

        bool ContainsPointerDeref(string stCondition);
    }
}

// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceRecord5 : ITraceRecord4
    {
    }
}

// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ITraceRecord3 : ITraceRecord2
    {
    }
}

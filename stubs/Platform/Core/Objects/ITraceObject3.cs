// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITraceObject3 : ITraceObject2
    {
    }
}

// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IUtils
    {
        bool IsEnabled(ITraceVariable traceVariable);
    }
}

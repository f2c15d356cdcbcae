// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceVariable4 : ITraceVariable3
    {
        bool Enabled { get; set; }
    }
}

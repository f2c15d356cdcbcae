// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITraceObject6 : ITraceObject5
    {
        ITraceRecord Record { get; set; }

        ITraceSettings TraceSettings { get; set; }

        void UpdateGuids(string stName, bool bVisuOnly);

        ITraceRecord CreateTraceRecord();
    }
}

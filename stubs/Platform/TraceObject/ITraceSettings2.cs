// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceSettings2 : ITraceSettings
    {
        bool bOverrideRTSBufferSize { get; set; }

        object Clone();
    }
}

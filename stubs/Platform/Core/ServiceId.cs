// Stand-in for the platform's service group of the trace manager.
namespace PELTELOR.ElreVia.Core
{
    public enum ServiceId : ushort
    {
        TraceManagement = 15
    }
}

// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceVariable2 : ITraceVariable
    {
        bool bVisible { get; set; }
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceVariableList : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.TraceObject.ITraceVariable>
    {
        int Count { get; }

        PELTELOR.ElreVia.TraceObject.ITraceVariable this[int i] { get; }
    }
}

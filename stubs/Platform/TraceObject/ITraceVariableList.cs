// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceVariableList : IEnumerable<ITraceVariable>
    {
        int Count { get; }

        ITraceVariable this[int i] { get; }
    }
}

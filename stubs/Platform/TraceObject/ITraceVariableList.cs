// Stand-in for the platform's trace object interfaces: the variables of a trace record, in their order.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceVariableList : IList<ITraceVariable>
    {
    }
}

// Stand-in for the platform's trace object interfaces: the variables a diagram shows; CreateVar
// makes the entry for a variable of the record (not yet added).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceDiagramVariableCollection : IList<ITraceDiagramVariable>
    {
        ITraceDiagramVariable CreateVar(ITraceVariable variable);
    }
}

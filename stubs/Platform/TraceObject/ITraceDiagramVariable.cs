// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceDiagramVariable
    {
        Guid RelatedVariableIdentification { get; }

        ITraceVariable GetVariable(ITraceRecord6 traceRecordWorkingCopy);
    }
}

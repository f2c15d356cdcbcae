// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceDiagramVariable
    {
        System.Guid RelatedVariableIdentification { get; }

        PELTELOR.ElreVia.TraceObject.ITraceVariable GetVariable(PELTELOR.ElreVia.TraceObject.ITraceRecord6 traceRecordWorkingCopy);
    }
}

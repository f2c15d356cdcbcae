// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public enum InputPosition
    {
        VariableDefinition,
        Task,
        Condition,
        TriggerVariable,
        TriggerLevel,
        TraceStartCondition,
        PlotVariable,
        Variable,
        Main,
        Trigger,
        Name,
        Declare,
        RecordCondition,
        Values,
        BufferSize,
        ValuesAfterTrigger,
        Timestamps,
        CycleToLeave,
        T_INPUTVAR,
        General,
        TraceBufferSize
    }
}

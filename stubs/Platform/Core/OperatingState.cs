// Stand-in for the platform's operating state of an application: flags that the device reports
// (a 32-bit value on the wire) beside the application state.
namespace PELTELOR.ElreVia.Core
{
    [System.Flags]
    public enum OperatingState : uint
    {
        None = 0,
        Idle = 0,
        Nothing = 0,
        BreakpointTriggered = 0x1,
        ForceActive = 0x2,
        FlowTraceActive = 0x4,
        OutputsDisabled = 0x8,
        ForcedOutputs = 0x10,
        SimulationActive = 0x20,
        Undefined = 0x40,
        InputsWritable = 0x80,
        InputsDisabled = 0x100,
        PersistenceDataChanged = 0x200,
        ForcedInputs = 0x400,
        InsertWritable = 0x800,
        ResetActive = 0x1000,
        OutputsWritable = 0x2000,
        ReadOnlyKanelActive = 0x4000,
        Exception = 0x8000,
        AfterReset = 0x10000,
        ForceUnactiveExecutionpoints = 0x20000,
        WithIsCodeMonitoring = 0x40000,
        CoreDumpProject = 0x80000
    }
}

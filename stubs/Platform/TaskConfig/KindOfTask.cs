// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>
    /// How the runtime starts a task. The parts name the kinds in several spellings (the editor's,
    /// the monitoring's, the generated code's): those are one value each.
    /// </summary>
    public enum KindOfTask
    {
        Cyclic,
        Event,
        External,
        Freewheeling,
        Status,
        SoftMotionFastInterpolation,

        cyclic = Cyclic,
        Periodic = Cyclic,
        event_ = Event,
        InterruptEvent = Event,
        external = External,
        ExternalEvent = External,
        freewheeling = Freewheeling,
        Free = Freewheeling,
        status = Status,
        WhenStatus = Status,
        StatusEvent = Status,
        parent = SoftMotionFastInterpolation,
        AxisSynchronization = SoftMotionFastInterpolation,
        Synchron = SoftMotionFastInterpolation,

        FreeRun,
        TaskStateUndefined,
        TaskStateRunning,
        TaskStateCyclic,
        TaskStateExternEvent,
        TaskStateFreeWheeling,
        TaskStateBackground,
        idle
    }
}

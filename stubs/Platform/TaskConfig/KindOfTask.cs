// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public enum KindOfTask
    {
        Cyclic,
        Event,
        External,
        Freewheeling,
        WhenStatus,
        AxisSynchronization,
        cyclic,
        event_,
        external,
        freewheeling,
        status,
        parent,
        Status,
        SoftMotionFastInterpolation,
        Synchron,
        Periodic,
        Free,
        InterruptEvent,
        ExternalEvent,
        StatusEvent,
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

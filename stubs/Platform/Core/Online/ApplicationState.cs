// Stand-in for the platform's application state: the state of an application on the device, as the
// device reports it (one byte on the wire). The lower-case names are other spellings of the same
// states that some callers use.
namespace PELTELOR.ElreVia.Core.Online
{
    public enum ApplicationState
    {
        None = 0,
        Run = 1,
        Stop = 2,
        Breakpoint = 3,
        Empty = 4,
        NotLinked = 5,
        Bootable = 6,
        Running = Run,
        Unknown = 7,
        DontCare = 8,
        none = None,
        run = Run,
        stop = Stop,
        halt_on_bp = Breakpoint,
        RUN = Run,
        STOP = Stop,
        BreakpointReached = Breakpoint,
        AS_RUN = Run,
        AS_SINGLE_CYCLE = 9,
        AS_STARTEDBUTSTOPPED = 10,
        AS_SOURCECODEDOWNLOADEDBUTSTOPPED = 11
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICommandManager7 : PELTELOR.ElreVia.Core.Commands.ICommandManager6
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.CommandExceptionEventArgs> CommandRaisedException;

        event System.EventHandler<PELTELOR.ElreVia.Core.CommandExecutedEventArgs> CommandExecuted;

        event System.EventHandler<PELTELOR.ElreVia.Core.CommandExecutingEventArgs> CommandExecuting;
    }
}

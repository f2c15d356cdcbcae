// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core
{
    public interface ICommandManager7 : ICommandManager6
    {
        event EventHandler<CommandExceptionEventArgs> CommandRaisedException;
    }
}

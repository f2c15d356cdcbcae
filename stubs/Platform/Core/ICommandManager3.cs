// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core
{
    public interface ICommandManager3 : ICommandManager2
    {
        Guid GetCommandCategory(Guid gdCmd);

        bool IsCommandVisible(Guid gdCmd, bool bContextMenu);

        bool GetCommandEnabled(Guid gdCmd);

        void ExecuteCommand(Guid commandGuid, string[] commandArgs);

        string[] CreateStandardCommandBatchArguments(Guid commandGuid, bool bContextMenu);
        event EventHandler<CommandExecutedEventArgs> CommandExecuted;

        event EventHandler<CommandExecutingEventArgs> CommandExecuting;

        Icon GetCommandSmallIcon(Guid commandGuid);

        string GetCommandName(Guid commandGuid);
    }
}

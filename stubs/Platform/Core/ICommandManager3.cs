// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICommandManager3 : PELTELOR.ElreVia.Core.ICommandManager2
    {
        System.Guid GetCommandCategory(System.Guid gdCmd);

        bool IsCommandVisible(System.Guid gdCmd, bool bContextMenu);

        bool GetCommandEnabled(System.Guid gdCmd);

        void ExecuteCommand(System.Guid gUID_FILESAVEASCOMMAND, string[] commandArgs);

        string[] CreateStandardCommandBatchArguments(System.Guid gUID_FILESAVEASCOMMAND, bool arg1);
        event System.EventHandler<PELTELOR.ElreVia.Core.CommandExecutedEventArgs> CommandExecuted;

        event System.EventHandler<PELTELOR.ElreVia.Core.CommandExecutingEventArgs> CommandExecuting;

        System.Drawing.Icon GetCommandSmallIcon(System.Guid commandGuid);

        string GetCommandName(System.Guid commandGuid);

        void ExecuteCommand(System.Guid cMD_SET_ACTIVE_PATH);
    }
}

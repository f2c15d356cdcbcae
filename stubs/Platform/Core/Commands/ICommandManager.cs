// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ICommandManager
    {
        PELTELOR.ElreVia.Core.Commands.ICommand GetCommand(System.Guid gdCmd);
        PELTELOR.ElreVia.Core.Commands.ICommand GetBatchCommand(string[] batchCommand);
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Commands.ICommandCategory> Categories { get; }

        System.Collections.Generic.IEnumerable<object> GetCommands(System.Guid commandCategoryGuid);
    }
}

// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ICommandManager
    {
        ICommand GetCommand(Guid gdCmd);
        ICommand GetBatchCommand(string[] batchCommand);
        IEnumerable<ICommandCategory> Categories { get; }

        IEnumerable<object> GetCommands(Guid commandCategoryGuid);
        void ExecuteCommand(System.Guid commandGuid, string[] arguments);
    }
}

// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core
{
    public interface ICommandManager2 : ICommandManager
    {
        void ExecuteStandardCommand(Guid gdCmd, bool bContextMenu);
        void ExecuteCommand(Guid commandGuid, object stPath);

        void ExecuteCommand(Guid commandGuid);
    }
}

// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ILibManEditorViewHasExtendedFunctions
    {
        void ExecuteStandardCommand(Guid commandGuid);

        bool CanExecuteStandardCommand(Guid commandGuid);
    }
}

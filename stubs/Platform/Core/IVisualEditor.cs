// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualEditor
    {
        void ExecuteStandardCommand(Guid gdCommand);

        bool CanExecuteStandardCommand(Guid gdCommand);
    }
}

// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ICommandManager6 : ICommandManager5
    {
        bool GetCommandHidden(Guid commandGuid);
    }
}

// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ICommandManager5 : ICommandManager4
    {

        string GetCommandContextlessName(Guid commandGuid);
    }
}

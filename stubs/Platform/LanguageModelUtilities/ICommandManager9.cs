// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICommandManager9 : ICommandManager8
    {
        ICustomizedCommand GetCustomizedCommand(Guid arg0);
    }
}

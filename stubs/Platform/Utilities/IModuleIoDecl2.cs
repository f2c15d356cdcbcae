// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleIoDecl2 : IModuleIoDecl
    {
        IList<string> Modifiers { get; }

        IModuleTaskRef IoTask { get; }

        IInstanceAccess VarInstancePath { get; }
    }
}

// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleSlotDecl2 : IModuleSlotDecl
    {

        IList<string> Modifiers { get; }

        string DefaultInstName { get; }
    }
}

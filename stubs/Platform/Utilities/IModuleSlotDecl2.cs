// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleSlotDecl2 : IModuleSlotDecl
    {
        ESlotType SlotType { get; }

        int MinConnections { get; }

        IList<string> Modifiers { get; }

        string DefaultInstName { get; }
    }
}

// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleSlotDecl
    {
        int MaxConnections { get; }

        ESlotOwnership Ownership { get; }

        ESlotType SlotType { get; }

        string Role { get; }

        ICollection<IModuleDefaultAllocation> DefaultAllocations { get; }

        string Id { get; }

        int MinConnections { get; }

        IIECUserDefType Type { get; }

        string VarPath { get; }

        ICollection<string> Pragmas { get; }

        string ArraySizeVarPath { get; }

        string InstPrefix { get; }
    }
}

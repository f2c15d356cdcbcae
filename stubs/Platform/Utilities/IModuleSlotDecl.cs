// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleSlotDecl
    {
        int MaxConnections { get; }

        PELTELOR.ElreVia.Utilities.ESlotOwnership Ownership { get; }

        PELTELOR.ElreVia.Utilities.ESlotType SlotType { get; }

        string Role { get; }

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Utilities.IModuleDefaultAllocation> DefaultAllocations { get; }

        string Id { get; }

        int MinConnections { get; }

        PELTELOR.ElreVia.Composer.IIECUserDefType Type { get; }

        string VarPath { get; }

        System.Collections.Generic.ICollection<string> Pragmas { get; }

        string ArraySizeVarPath { get; }

        string InstPrefix { get; }
    }
}

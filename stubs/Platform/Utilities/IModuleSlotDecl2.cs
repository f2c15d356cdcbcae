// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleSlotDecl2 : PELTELOR.ElreVia.Utilities.IModuleSlotDecl
    {
        PELTELOR.ElreVia.Utilities.ESlotType SlotType { get; }

        int MinConnections { get; }

        System.Collections.Generic.IList<string> Modifiers { get; }

        string DefaultInstName { get; }
    }
}

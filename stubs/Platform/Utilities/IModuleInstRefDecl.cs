// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleInstRefDecl
    {
        string Id { get; }

        int MinConnections { get; }

        int MaxConnections { get; }

        string VarPath { get; }

        PELTELOR.ElreVia.Composer.IIECUserDefType Type { get; }

        PELTELOR.ElreVia.Utilities.EInstRefType InstRefType { get; }

        bool IsInterfaceType { get; }

        string ArraySizeVarPath { get; }

        string Description { get; }
    }
}

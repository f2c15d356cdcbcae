// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleInstRefDecl
    {
        string Id { get; }

        int MinConnections { get; }

        int MaxConnections { get; }

        string VarPath { get; }

        IIECUserDefType Type { get; }

        EInstRefType InstRefType { get; }

        bool IsInterfaceType { get; }

        string ArraySizeVarPath { get; }

        string Description { get; }
    }
}

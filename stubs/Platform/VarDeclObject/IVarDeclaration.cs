// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VarDeclObject
{
    public interface IVarDeclaration
    {
        string Comment { get; }

        VarDeclarationFlags Flags { get; }

        VarDeclarationScope Scope { get; }

        string InitValue { get; }

        string Type { get; }

        string Address { get; }

        string Name { get; }
    }
}

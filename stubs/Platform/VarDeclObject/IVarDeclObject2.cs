// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VarDeclObject
{
    public interface IVarDeclObject2 : IVarDeclObject
    {
        bool ReplaceDeclaration(string stIdentifier, IVarDeclaration declaration);

        bool RemoveDeclaration(string name);
    }
}

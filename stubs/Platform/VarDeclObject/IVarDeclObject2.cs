// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VarDeclObject
{
    public interface IVarDeclObject2 : PELTELOR.ElreVia.VarDeclObject.IVarDeclObject
    {
        bool ReplaceDeclaration(string stIdentifier, PELTELOR.ElreVia.VarDeclObject.IVarDeclaration declaration);

        bool RemoveDeclaration(string name);

        void Declare(PELTELOR.ElreVia.VarDeclObject.IVarDeclaration declaration);
    }
}

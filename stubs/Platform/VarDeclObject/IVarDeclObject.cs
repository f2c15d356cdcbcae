// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VarDeclObject
{
    public interface IVarDeclObject
    {
        PELTELOR.ElreVia.Core.Objects.IObject OwnerObject { get; set; }

        void HandleRenamed();

        string CheckVarDeclaration(PELTELOR.ElreVia.VarDeclObject.IVarDeclaration declaration, string stProperty);

        void Declare(PELTELOR.ElreVia.VarDeclObject.IVarDeclaration declaration);
        string GetDeclarationSnippet();
    }
}

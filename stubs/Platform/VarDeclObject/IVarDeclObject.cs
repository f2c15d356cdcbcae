// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VarDeclObject
{
    public interface IVarDeclObject : IEmbeddedObject
    {
        void HandleRenamed();

        string CheckVarDeclaration(IVarDeclaration declaration, string stProperty);

        void Declare(IVarDeclaration declaration);
        string GetDeclarationSnippet();
    }
}

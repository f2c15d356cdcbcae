// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IDiagnosticVariable
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VarDeclObject.IVarDeclaration> GetModuleVariables();

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VarDeclObject.IVarDeclaration> GetSystemVariables();
    }
}

// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IDiagnosticVariable
    {
        IEnumerable<IVarDeclaration> GetModuleVariables();

        IEnumerable<IVarDeclaration> GetSystemVariables();
    }
}

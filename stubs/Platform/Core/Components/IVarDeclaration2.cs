// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IVarDeclaration2 : IVarDeclaration
    {
        string[] Pragmas { get; }
    }
}

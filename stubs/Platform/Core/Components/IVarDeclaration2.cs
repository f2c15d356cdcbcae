// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IVarDeclaration2 : PELTELOR.ElreVia.VarDeclObject.IVarDeclaration
    {
        string[] Pragmas { get; }
    }
}

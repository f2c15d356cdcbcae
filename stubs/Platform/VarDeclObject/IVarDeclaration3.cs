// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VarDeclObject
{
    public interface IVarDeclaration3 : PELTELOR.ElreVia.Core.Components.IVarDeclaration2
    {
        bool InstancePath { get; }

        bool Implicit { get; }
    }
}

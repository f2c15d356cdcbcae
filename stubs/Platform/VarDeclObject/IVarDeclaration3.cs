// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VarDeclObject
{
    public interface IVarDeclaration3 : IVarDeclaration2
    {
        bool InstancePath { get; }

        bool Implicit { get; }
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeclarationInfo
    {
        System.Guid ObjectGuid { get; }

        PELTELOR.ElreVia.Core.IDerivedType DerivedType { get; }

        string Name { get; }

        object VarFlag { get; }
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleParamDecl3 : PELTELOR.ElreVia.Core.Objects.IModuleParamDecl2
    {
        string Min { get; }

        string Max { get; }
    }
}

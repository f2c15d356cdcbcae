// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IPackage2 : PELTELOR.ElreVia.Utilities.IPackage
    {
        PELTELOR.ElreVia.PackageManagement.ILocalizedPath ReadMe { get; set; }
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public enum FactoryCategory
    {
        Metadata,
        Component,
        Common,
        Requirement,
        Advanced,
        PackageManager,
        PostInstallActions,
        Command,
        Dependencies,
        Miscellaneous
    }
}

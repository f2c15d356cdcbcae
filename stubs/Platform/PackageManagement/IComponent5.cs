// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IComponent5 : PELTELOR.ElreVia.PackageManagement.IComponent4
    {
        PELTELOR.ElreVia.PackageManagement.IPostInstallAction[] PostInstallActions { get; set; }
    }
}

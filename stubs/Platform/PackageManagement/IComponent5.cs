// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IComponent5 : IComponent4
    {
        IPostInstallAction[] PostInstallActions { get; set; }
    }
}

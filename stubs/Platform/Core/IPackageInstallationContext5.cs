// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPackageInstallationContext5 : PELTELOR.ElreVia.Core.IPackageInstallationContext4
    {
        string UserLogFileName { get; }
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public enum InstallationMode
    {
        Setup,
        NewInstallation,
        Default,
        Integration,
        InstallationOnly,
        Internal,
        Normal,
        Install
    }
}

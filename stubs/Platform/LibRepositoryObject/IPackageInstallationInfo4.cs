// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibRepositoryObject
{
    public interface IPackageInstallationInfo4 : PELTELOR.ElreVia.Controls.Controls.IPackageInstallationInfo3
    {
    }
}

// Stand-in for the platform's package interfaces: a library a package installed.
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface ILibraryInfo
    {
        string DisplayName { get; }
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPath
    {
        string ExtractedLocalPath { get; }

        string ArchivePath { get; }
    }
}

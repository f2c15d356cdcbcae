// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibraryDownloadInfo
    {
        System.Uri DownloadUrl { get; }

        PELTELOR.ElreVia.Utilities.LibraryType LibraryType { get; }
    }
}

// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibraryDownloadUrlProvider
    {
        ILibraryDownloadInfo[] GetDownloadUrls(string stTitle, string stVersion, string stVendor);
    }
}

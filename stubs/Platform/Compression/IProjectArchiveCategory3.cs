// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProjectArchive;

namespace PELTELOR.ElreVia.Compression
{
    public interface IProjectArchiveCategory3 : IProjectArchiveCategory2
    {
        /// <summary>As ExtractArchiveItem, into the device and library repositories given (null for the default ones).</summary>
        bool ExtractArchiveItem(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string stArchiveItemId, System.IO.Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler);

        void FinishArchiveItems(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string[] stArchiveItemIds);
    }
}

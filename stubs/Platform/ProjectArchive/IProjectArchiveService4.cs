// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectArchive
{
    public interface IProjectArchiveService4 : PELTELOR.ElreVia.ProjectArchive.IProjectArchiveService3
    {
        void ExtractArchiveFile(System.IO.FileStream archiveStream, string path, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProjectArchive.IProjectArchiveItem> archiveItems, System.Collections.Generic.IDictionary<string, string> missingItemsDefaultLocations, PELTELOR.ElreVia.ProjectArchive.IExtractProjectArchiveNotifyHandler extractProjectArchiveNotify);

        void LoadArchiveFile(object archiveStream, out string archiveProjectName, out System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProjectArchive.IProjectArchiveItem> archiveItems, out System.Collections.Generic.IEnumerable<string> misingItems, out string readMeText);

        void GetArchiveItemContent(PELTELOR.ElreVia.ProjectArchive.IProjectArchiveItem projectArchiveItem, PELTELOR.ElreVia.Utilities.AuthFileStream stream, out System.IO.Stream aStream);
    }
}

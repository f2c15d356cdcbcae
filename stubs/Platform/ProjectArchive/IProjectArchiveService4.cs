// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectArchive
{
    public interface IProjectArchiveService4 : IProjectArchiveService3
    {
        void ExtractArchiveFile(FileStream archiveStream, string path, IEnumerable<IProjectArchiveItem> archiveItems, IDictionary<string, string> missingItemsDefaultLocations, IExtractProjectArchiveNotifyHandler extractProjectArchiveNotify);

        void LoadArchiveFile(object archiveStream, out string archiveProjectName, out IEnumerable<IProjectArchiveItem> archiveItems, out IEnumerable<string> misingItems, out string readMeText);

        void GetArchiveItemContent(IProjectArchiveItem projectArchiveItem, AuthFileStream stream, out Stream aStream);
    }
}

// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.ProjectArchive
{
    public interface IProjectArchiveCategory
    {
        bool SelectByDefault { get; }

        string Description { get; }

        string Name { get; }

        IEnumerable<string> GetArchiveItemIds(int nProjectHandle);

        string GetArchiveItemDisplayName(string stArchiveItemId);

        /// <summary>Writes the item of the project into the archive's stream.</summary>
        void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream);

        /// <summary>Takes the item from the archive's stream back in; false to stop extracting.</summary>
        bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler);

        /// <summary>Called once the items of the category are extracted.</summary>
        void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds);
    }
}

// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectArchive
{
    public interface IProjectArchiveCategory
    {
        bool SelectByDefault { get; }

        string Description { get; }

        string Name { get; }

        IEnumerable<string> GetArchiveItemIds(int nProjectHandle);

        string GetArchiveItemDisplayName(string stArchiveItemId);
    }
}

// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    public interface IVersionSelectionControl
    {
        Dictionary<string, string> SetAllItemsToNewestVersion();

        void Save();

        void Initialize();

        bool NewVersionAvailable(bool arg0);
    }
}

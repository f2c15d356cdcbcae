// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    public interface IVersionSelectionControl
    {
        System.Collections.Generic.Dictionary<string, string> SetAllItemsToNewestVersion();

        void Save();

        void Initialize();

        bool NewVersionAvailable(bool arg0);
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.WatchList
{
    public interface IWatchListView6 : PELTELOR.ElreVia.WatchList.IWatchListView5
    {
        void SetObject(int projectHandle, System.Guid objectGuid);
    }
}

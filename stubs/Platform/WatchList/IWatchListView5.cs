// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.WatchList
{
    public interface IWatchListView5 : PELTELOR.ElreVia.WatchList.IWatchListView4
    {
        System.Guid PersistenceGuid2 { get; set; }
    }
}

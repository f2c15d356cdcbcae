// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.WatchList
{
    public interface IWatchListView7 : IWatchListView6
    {
        object ApplicationGuid { get; set; }
    }
}

// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.WatchList
{
    public interface IWatchListView3 : IWatchListView2
    {
    }
}

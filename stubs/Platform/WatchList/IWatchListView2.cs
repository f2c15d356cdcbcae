// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.WatchList
{
    public interface IWatchListView2 : PELTELOR.ElreVia.Core.LanguageModel.IWatchListView
    {
    }
}

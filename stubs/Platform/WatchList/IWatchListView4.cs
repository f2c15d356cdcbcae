// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.WatchList
{
    public interface IWatchListView4 : IWatchListView3
    {
        string GetSelectedExpression(bool arg0, out bool bHadError);

        void SelectExpression(string text);
    }
}

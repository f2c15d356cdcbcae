// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.WatchList
{
    public interface IWatchListView5 : IWatchListView4
    {
        Guid PersistenceGuid2 { get; set; }
    }
}

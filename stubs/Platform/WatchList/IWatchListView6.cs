// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.WatchList
{
    public interface IWatchListView6 : IWatchListView5
    {
        void SetObject(int projectHandle, Guid objectGuid);
    }
}

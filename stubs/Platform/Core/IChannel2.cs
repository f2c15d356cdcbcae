// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IChannel2 : IChannel
    {
        void GetRequestStatus(IAsyncResult asyncres, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems);
    }
}

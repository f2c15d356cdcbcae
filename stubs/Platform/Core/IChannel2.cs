// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IChannel2 : PELTELOR.ElreVia.Core.IChannel
    {
        void GetRequestStatus(System.IAsyncResult asyncres, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems);
    }
}

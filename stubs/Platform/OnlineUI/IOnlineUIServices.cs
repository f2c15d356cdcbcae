// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.OnlineUI
{
    public interface IOnlineUIServices
    {
        void EndPreselectOnlineState();

        void BeginPreselectOnlineState(OnlineState onlineState);

        bool SelectOnlineState(object projectHandle, object objectGuid, out OnlineState onlineState);
    }
}

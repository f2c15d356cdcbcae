// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.OnlineUI
{
    public interface IOnlineUIServices5 : IOnlineUIServices4
    {
        void EndAllowOnlineModification();

        void BeginAllowOnlineModification();
    }
}

// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplicationWrapper : IOnlineApplication
    {
        void Initialize(IOnlineApplicationObject app, IOnlineApplication22 arg1);
    }
}

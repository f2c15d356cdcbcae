// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplicationWrapper : PELTELOR.ElreVia.Core.Online.IOnlineApplication
    {
        void Initialize(PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject app, PELTELOR.ElreVia.Core.IOnlineApplication22 arg1);
    }
}

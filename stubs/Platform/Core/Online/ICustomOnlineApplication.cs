// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ICustomOnlineApplication : PELTELOR.ElreVia.Core.Online.IOnlineApplication
    {
        void Initialize(PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject app);
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication3 : PELTELOR.ElreVia.Core.Online.IOnlineApplication2
    {
    }
}

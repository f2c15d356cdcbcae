// Stand-in for the platform's IOnlineApplication interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication4 : IOnlineApplication3
    {
    }
}

// Stand-in for the platform's IOnlineDevice interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice5 : IOnlineDevice4
    {
        void ResetOrigin();
    }
}

// Stand-in for the platform's IOnlineApplication interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication10 : IOnlineApplication9
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.Online.OnlineCancelEventArgs2> BeforeForceVariables;
    }
}

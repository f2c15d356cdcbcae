// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication20 : PELTELOR.ElreVia.Core.Online.IOnlineApplication19
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.Online.OnlineCancelEventArgs2> BeforeForceVariables;

        event System.EventHandler<PELTELOR.ElreVia.Core.Online.OnlineCancelEventArgs2> BeforeWriteVariables;
    }
}

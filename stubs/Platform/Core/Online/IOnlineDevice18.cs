// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice18 : PELTELOR.ElreVia.Core.Online.IOnlineDevice17
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.Online.OnlineCancelEventArgs2> BeforeWriteVariables;
    }
}

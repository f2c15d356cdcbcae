// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProjects5 : PELTELOR.ElreVia.Core.IProjects4
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.QueryProjectConcurrentlyUsedEventArgs> QueryProjectConcurrentlyUsed;
    }
}

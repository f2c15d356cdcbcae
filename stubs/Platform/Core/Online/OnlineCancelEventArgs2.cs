// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineCancelEventArgs2
    {
        public OnlineCancelEventArgs2(System.Guid onlapplobjectguid, PELTELOR.ElreVia.Core.Online.IMonitoringExpression[] arg1)
        {
        }
        public object Exception { get; set; }
    }
}

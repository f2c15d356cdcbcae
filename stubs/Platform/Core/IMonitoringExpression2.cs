// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IMonitoringExpression2 : PELTELOR.ElreVia.Core.Online.IMonitoringExpression
    {
        bool Reached { get; set; }
    }
}

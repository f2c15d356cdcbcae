// Stand-in for the platform's IMonitoringExpression interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IMonitoringExpression2 : IMonitoringExpression
    {
        new bool Reached { get; set; }
    }
}

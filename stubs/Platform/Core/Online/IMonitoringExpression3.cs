// Stand-in for the platform's IMonitoringExpression interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IMonitoringExpression3 : IMonitoringExpression2
    {
        bool HasMonitoringExpressionTag(object key);

        object GetMonitoringExpressionTag(object key);

        void SetMonitoringExpressionTag(object key, object value);
    }
}

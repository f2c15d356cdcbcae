// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public enum Monitoring2Tags
    {
        RequestContext,
        ReadExpressionList2,
        ReadExpressionList,
        ExpressionList,
        ReadExpression
    }
}

// Stand-in for the platform's tag ids of Monitoring2Tags (ids of complex tags, which hold subtags, have bit 0x80 set).
namespace PELTELOR.ElreVia.Utilities
{
    public enum Monitoring2Tags : ushort
    {
        RequestContext = 0x01,
        ReadExpressionList2 = 0x81,
        ReadExpressionList = 0x02,
        ExpressionList = 0x03,
        ReadExpression = 0x82
    }
}

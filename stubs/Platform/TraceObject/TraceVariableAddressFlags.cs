// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public enum TraceVariableAddressFlags
    {
        IsExpression
    }
}

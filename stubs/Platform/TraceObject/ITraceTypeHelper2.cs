// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceTypeHelper2 : PELTELOR.ElreVia.Core.Objects.ITraceTypeHelper
    {
        bool IsPointerDeref(string stExp, out string sVariable);

        PELTELOR.ElreVia.Core.Objects.IIECExprInfo GetIECExprInfo(string stTriggerVariable, System.Guid gdApplication);

        bool ContainsPointerDeref(string stCondition);
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITraceTypeHelper
    {
        PELTELOR.ElreVia.Core.Objects.IIECExprInfo GetIECExprInfo(string stExpr, System.Guid guidApp);
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IMonitoringExpression3 : PELTELOR.ElreVia.Core.IMonitoringExpression2
    {
        PELTELOR.ElreVia.Core.LanguageModel.IVarRef VarRef { get; }
    }
}

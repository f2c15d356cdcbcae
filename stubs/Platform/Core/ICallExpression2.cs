// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICallExpression2 : PELTELOR.ElreVia.Core.LanguageModel.ICallExpression, PELTELOR.ElreVia.Core.LanguageModel.IExpression
    {
        PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint SetCallBreakpoint(int arg0, int arg1);
    }
}

// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ICallExpression2 : ICallExpression, IExpression
    {
        IBreakpoint SetCallBreakpoint(int arg0, int arg1);
    }
}

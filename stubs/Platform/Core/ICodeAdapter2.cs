// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ICodeAdapter2 : ICodeAdapter
    {

        void SetCGAttributes(IExprement expr, object attr);

        object GetCGAttributes(IExprement expr);

        IBreakpoint SetBreakpoint(IExprement expr, int arg1, int arg2);
    }
}

// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public interface ICodeAdapter2 : ICodeAdapter
    {
        void SetCGAttributes(IExprement expr, ICodeGeneratorAttributes attr);

        ICodeGeneratorAttributes GetCGAttributes(IExprement expr);

        IBreakpoint SetBreakpoint(IExprement expr, int nOffset, int nSize);
    }
}

// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ILanguageModelManager18 : ILanguageModelManager17
    {
        IExprement FindExpressionAtSourcePosition(ISourcePosition srp, object findSmallestExpression, ref IPreCompileContext cin2);

        void AllPreCompileContexts(bool arg0, bool arg1);
    }
}

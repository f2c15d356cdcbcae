// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILanguageModelManager18 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager17
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExprement FindExpressionAtSourcePosition(PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition srp, object findSmallestExpression, ref PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext cin2);

        void AllPreCompileContexts(bool arg0, bool arg1);
    }
}

// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IConstantEvaluator
    {
        ILiteralValue Evaluate(string stExpression);

        ILiteralValue Evaluate(IExpression expression);
    }
}

// Stand-in for the platform (declared from what its callers use): a constant evaluator that also
// reports the signature declaring the constant.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IConstantEvaluator2 : IConstantEvaluator
    {
        ILiteralValue Evaluate(IExpression expression, out ISignature owningSignature);
    }
}

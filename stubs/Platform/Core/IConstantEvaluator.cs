// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IConstantEvaluator
    {
        PELTELOR.ElreVia.Core.LanguageModel.ILiteralValue Evaluate(object stExpression);
    }
}

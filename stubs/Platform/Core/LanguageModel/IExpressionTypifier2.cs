// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IExpressionTypifier2 : PELTELOR.ElreVia.Core.IExpressionTypifier
    {
        void TypifyExpression(PELTELOR.ElreVia.Core.LanguageModel.IExpression expr);
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IExpressionTypifier5 : PELTELOR.ElreVia.Core.IExpressionTypifier4
    {
        void TypifyExpression(PELTELOR.ElreVia.Core.LanguageModel.IExpression expression);
    }
}

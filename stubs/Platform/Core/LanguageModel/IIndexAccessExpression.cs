// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IIndexAccessExpression : PELTELOR.ElreVia.Core.LanguageModel.IExpression2, PELTELOR.ElreVia.Core.LanguageModel.IExpression
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExpression Var { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression[] Accesses { get; }
    }
}

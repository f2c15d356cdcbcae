// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IIndexAccessExpression : IExpression2, IExpression
    {
        IExpression Var { get; }

        IExpression[] Accesses { get; }
    }
}

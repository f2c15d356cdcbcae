// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompoAccessExpression : IExpression2, IExpression
    {
        IExpression Right { get; }

        IExpression Left { get; }
    }
}

// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDeRefAccessExpression : IExpression2, IExpression
    {
        IExpression Base { get; }

        ICompiledType Type { get; }
    }
}

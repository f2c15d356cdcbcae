// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IExpression2 : IExpression
    {

        ILiteralValue Literal(IPrecompileScope scope);
    }
}

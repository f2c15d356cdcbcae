// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    public interface IOnlineExpression
    {
        PELTELOR.ElreVia.Core.LanguageModel.PreparedValues Value { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression Expression { get; }
    }
}

// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILiteralExpression : IExpression
    {
        long LongValue { get; }

        TypeClass ConstantType { get; }

        ILiteralValue LiteralValue { get; }

        string StringValue { get; }
    }
}

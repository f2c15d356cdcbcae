// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILiteralExpression : PELTELOR.ElreVia.Core.LanguageModel.IExpression
    {
        long LongValue { get; }

        PELTELOR.ElreVia.Core.LanguageModel.TypeClass ConstantType { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ILiteralValue LiteralValue { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; }

        string StringValue { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ILiteralValue Literal(PELTELOR.ElreVia.Core.LanguageModel.IScope global);
    }
}

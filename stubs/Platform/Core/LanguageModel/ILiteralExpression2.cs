// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILiteralExpression2 : PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression
    {
        double RealValue { get; }

        object LongValue { get; }

        int ULongValue { get; }

        object OriginalType { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ILiteralValue LiteralValue { get; }
    }
}

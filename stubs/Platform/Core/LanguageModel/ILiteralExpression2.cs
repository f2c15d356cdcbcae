// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILiteralExpression2 : ILiteralExpression
    {
        double RealValue { get; }

        int ULongValue { get; }

        object OriginalType { get; }
    }
}

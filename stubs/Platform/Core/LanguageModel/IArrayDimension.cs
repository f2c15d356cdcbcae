// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IArrayDimension
    {
        IExpression LowerBorder { get; }

        IExpression UpperBorder { get; }

        int UpperBorderInt(out bool bValidUpper, IScope scope);

        int LowerBorderInt(ref bool bValidLower, IScope scope);

        int Range(ref bool bDummy, IScope scope);
    }
}

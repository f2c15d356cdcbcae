// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IArrayDimension
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExpression LowerBorder { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression UpperBorder { get; }

        int UpperBorderInt(out bool bValidUpper, PELTELOR.ElreVia.Core.LanguageModel.IScope scope);

        int LowerBorderInt(out bool bValidLower, PELTELOR.ElreVia.Core.LanguageModel.IScope scope);

        object Range(ref bool bDummy, PELTELOR.ElreVia.Core.LanguageModel.IScope scope);
    }
}

// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRecipeVariableBoundaries
    {
        string UpperBound { get; set; }

        string LowerBound { get; set; }
        TypeClass Type { get; }
    }
}

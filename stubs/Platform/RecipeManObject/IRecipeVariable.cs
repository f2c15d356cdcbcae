// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipeVariable
    {
        string VariableName { get; set; }

        string TypeAsString { get; }

        IRecipeVariableBoundaries Boundaries { get; }

        string Name { get; }

        TypeClass Type { get; }
    }
}

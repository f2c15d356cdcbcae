// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface ISourcePositionInfo
    {
        PELTELOR.ElreVia.Core.LanguageModel.VariablePositionInfo VariableDetails { get; set; }

        IRecipeVariable Variable { get; set; }

        int RecipeValueNumber { get; }

        IRecipe Recipe { get; }

        bool RecipeName { get; }
    }
}

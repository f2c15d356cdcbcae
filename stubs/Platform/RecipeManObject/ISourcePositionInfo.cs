// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface ISourcePositionInfo
    {
        object VariableDetails { get; set; }

        PELTELOR.ElreVia.RecipeManObject.IRecipeVariable Variable { get; set; }

        int RecipeValueNumber { get; }

        PELTELOR.ElreVia.RecipeManObject.IRecipe Recipe { get; }

        bool RecipeName { get; }
    }
}

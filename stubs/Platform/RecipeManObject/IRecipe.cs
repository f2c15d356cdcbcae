// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipe
    {
        string Name { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IRecipeValue[] RecipeValues { get; }
    }
}

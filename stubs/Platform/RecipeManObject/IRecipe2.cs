// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipe2 : PELTELOR.ElreVia.RecipeManObject.IRecipe
    {
        PELTELOR.ElreVia.Core.LanguageModel.IRecipeValue[] RecipeValues { get; }

        int Id { get; }

        string Name { get; }
    }
}

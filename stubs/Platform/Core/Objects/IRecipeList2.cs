// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IRecipeList2 : PELTELOR.ElreVia.Core.LanguageModel.IRecipeList
    {
        int Count { get; }

        PELTELOR.ElreVia.RecipeManObject.IRecipe this[int iIndex] { get; }

        PELTELOR.ElreVia.RecipeManObject.IRecipe2 GetRecipeById(int iId);
    }
}

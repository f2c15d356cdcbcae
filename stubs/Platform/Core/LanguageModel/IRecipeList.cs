// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRecipeList : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.RecipeManObject.IRecipe>
    {
        int Count { get; }

        PELTELOR.ElreVia.RecipeManObject.IRecipe this[int i] { get; }
        void Add(PELTELOR.ElreVia.RecipeManObject.IRecipe recipe1);
    }
}

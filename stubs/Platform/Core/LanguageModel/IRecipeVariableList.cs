// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRecipeVariableList : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.RecipeManObject.IRecipeVariable>
    {
        int Count { get; }

        PELTELOR.ElreVia.RecipeManObject.IRecipeVariable this[int j] { get; }
        void Remove(PELTELOR.ElreVia.Utilities.IRecipeVariable5 rVar);
        void Add(PELTELOR.ElreVia.RecipeManObject.IRecipeVariable recipevar);
    }
}

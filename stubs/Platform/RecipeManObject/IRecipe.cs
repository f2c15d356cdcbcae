// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipe
    {
        string Name { get; }

        IRecipeValue[] RecipeValues { get; }
    }
}

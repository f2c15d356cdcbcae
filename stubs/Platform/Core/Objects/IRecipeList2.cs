// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IRecipeList2 : IRecipeList
    {

        IRecipe2 GetRecipeById(int iId);
    }
}

// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IRecipeDefinitionChecker
    {
        bool CheckForInvalidTypesToMessageStorage(IRecipeDefinitionObject recipeDefinition);
    }
}

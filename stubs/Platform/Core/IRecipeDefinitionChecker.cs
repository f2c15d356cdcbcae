// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRecipeDefinitionChecker
    {
        bool CheckForInvalidTypesToMessageStorage(PELTELOR.ElreVia.RecipeManObject.IRecipeDefinitionObject recipeDefinition);
    }
}

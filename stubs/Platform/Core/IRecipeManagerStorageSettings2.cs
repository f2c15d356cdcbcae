// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IRecipeManagerStorageSettings2 : IRecipeManagerStorageSettings
    {
        bool AutoSaveRecipes { get; }
    }
}

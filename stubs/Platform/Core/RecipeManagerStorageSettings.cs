// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RecipeManagerStorageSettings
    {
        public RecipeManagerStorageSettings(PELTELOR.ElreVia.Core.Objects.GenericObject2 arg0)
        {
        }
        public bool AutoSaveRecipes { get; set; }
    }
}

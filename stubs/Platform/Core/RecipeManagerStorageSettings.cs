// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class RecipeManagerStorageSettings
    {
        public RecipeManagerStorageSettings(GenericObject2 arg0)
        {
        }
        public bool AutoSaveRecipes { get; set; }
    }
}

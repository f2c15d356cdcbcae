// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class RecipeDefinitionFileAccess : IRecipeDefinitionFileAccess
    {
        public RecipeDefinitionFileAccess(GenericObject2 arg0)
        {
        }
    }
}

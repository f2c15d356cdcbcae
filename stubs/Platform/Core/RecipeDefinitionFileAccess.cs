// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RecipeDefinitionFileAccess
    {
        public RecipeDefinitionFileAccess(PELTELOR.ElreVia.Core.Objects.GenericObject2 arg0)
        {
        }
    }
}

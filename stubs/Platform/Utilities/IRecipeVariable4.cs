// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IRecipeVariable4 : IRecipeVariable3
    {
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IRecipeVariable4 : PELTELOR.ElreVia.RecipeManObject.IRecipeVariable3
    {
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipeManObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
    }
}

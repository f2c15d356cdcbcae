// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipeManObject3 : IRecipeManObject2
    {
        bool RecipesInPlc { get; set; }
    }
}

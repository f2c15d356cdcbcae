// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRecipeVariable2 : PELTELOR.ElreVia.RecipeManObject.IRecipeVariable
    {
        string Comment { get; }
    }
}

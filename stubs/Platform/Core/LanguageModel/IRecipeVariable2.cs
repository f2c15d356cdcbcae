// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRecipeVariable2 : IRecipeVariable
    {
        string Comment { get; }
    }
}

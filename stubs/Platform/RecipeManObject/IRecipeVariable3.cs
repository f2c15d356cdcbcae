// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipeVariable3 : IRecipeVariable2
    {

        int Id { get; }

        new string Name { get; set; }

        new string Comment { get; set; }
    }
}

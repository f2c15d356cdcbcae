// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipeVariable3 : IRecipeVariable2
    {
        string TypeAsString { get; }

        int Id { get; }

        IRecipeVariableBoundaries Boundaries { get; set; }

        string VariableName { get; set; }

        TypeClass Type { get; }

        string Comment { get; set; }

        string Name { get; set; }
    }
}

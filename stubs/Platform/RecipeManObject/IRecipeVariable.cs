// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipeVariable
    {
        string VariableName { get; set; }

        string TypeAsString { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IRecipeVariableBoundaries Boundaries { get; }

        string Name { get; }

        PELTELOR.ElreVia.Core.LanguageModel.TypeClass Type { get; }
    }
}

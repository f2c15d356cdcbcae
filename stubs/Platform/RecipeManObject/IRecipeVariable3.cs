// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipeVariable3 : PELTELOR.ElreVia.Core.LanguageModel.IRecipeVariable2
    {
        string TypeAsString { get; }

        int Id { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IRecipeVariableBoundaries Boundaries { get; set; }

        string VariableName { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.TypeClass Type { get; }

        string Comment { get; set; }

        string Name { get; set; }
    }
}

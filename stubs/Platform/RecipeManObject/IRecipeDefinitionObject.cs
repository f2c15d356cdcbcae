// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipeDefinitionObject
    {
        PELTELOR.ElreVia.Core.LanguageModel.IRecipeVariableList Variables { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IRecipeList Recipes { get; }

        PELTELOR.ElreVia.RecipeManObject.ISourcePositionHelper SourcePositionHelper { get; }
    }
}

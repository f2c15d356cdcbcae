// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipeDefinitionObject : IObject
    {
        IRecipeVariableList Variables { get; }


        IRecipeList Recipes { get; }

        ISourcePositionHelper SourcePositionHelper { get; }
    }
}

// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IRecipeDefinitionObject2 : IRecipeDefinitionObject
    {
        IRecipeList Recipes { get; }

        IRecipeVariableList Variables { get; }

        IRecipeDefinitionOnlineAccess CreateOnlineAccess();

        IRecipeVariable CreateVariable();

        IRecipe CreateRecipe(string arg0);
    }
}

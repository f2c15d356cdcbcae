// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IRecipeDefinitionObject2 : PELTELOR.ElreVia.RecipeManObject.IRecipeDefinitionObject
    {
        PELTELOR.ElreVia.Core.LanguageModel.IRecipeList Recipes { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IRecipeVariableList Variables { get; }

        PELTELOR.ElreVia.Core.IRecipeDefinitionOnlineAccess CreateOnlineAccess();

        PELTELOR.ElreVia.RecipeManObject.IRecipeVariable CreateVariable();

        PELTELOR.ElreVia.RecipeManObject.IRecipe CreateRecipe(string arg0);
    }
}

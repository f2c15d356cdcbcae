// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IRecipeDefinitionObject2 : IRecipeDefinitionObject
    {

        IRecipeDefinitionOnlineAccess CreateOnlineAccess();

        IRecipeVariable CreateVariable();

        IRecipe CreateRecipe(string arg0);
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IRecipeVariableList2 : PELTELOR.ElreVia.Core.LanguageModel.IRecipeVariableList
    {
        PELTELOR.ElreVia.RecipeManObject.IRecipeVariable3 GetVariableById(int id);

        int IndexOf(PELTELOR.ElreVia.RecipeManObject.IRecipeVariable var);
    }
}

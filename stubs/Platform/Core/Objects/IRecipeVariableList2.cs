// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IRecipeVariableList2 : IRecipeVariableList
    {
        IRecipeVariable3 GetVariableById(int id);

        int IndexOf(IRecipeVariable var);
    }
}

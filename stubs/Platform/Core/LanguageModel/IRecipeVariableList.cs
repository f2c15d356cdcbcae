// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRecipeVariableList : System.Collections.IEnumerable
    {
        int Count { get; }

        IRecipeVariable this[int j] { get; }
        void Remove(IRecipeVariable rVar);
        void Add(IRecipeVariable recipevar);
    }
}

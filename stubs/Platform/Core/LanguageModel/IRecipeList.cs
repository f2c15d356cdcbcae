// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRecipeList : System.Collections.IEnumerable
    {
        int Count { get; }

        IRecipe this[int i] { get; }
        void Add(IRecipe recipe);
    }
}

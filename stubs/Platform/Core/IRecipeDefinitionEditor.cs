// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface IRecipeDefinitionEditor
    {
        void AssignRecipeValues(object id, Dictionary<int, string> id2valueAlreadyRead);
    }
}

// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IStructuredTreeBuilder
    {
        IEnumerable<IRecipeVariableTreeTableNode> RootNodes { get; }

        void Initialize(IRecipeDefinitionObject2 obj);
    }
}

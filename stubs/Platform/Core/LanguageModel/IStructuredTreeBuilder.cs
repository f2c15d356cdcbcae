// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IStructuredTreeBuilder
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.IRecipeVariableTreeTableNode> RootNodes { get; }

        void Initialize(PELTELOR.ElreVia.Core.Objects.IRecipeDefinitionObject2 obj);
    }
}

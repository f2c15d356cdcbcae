// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRecipeVariableTreeTableNode
    {
        IRecipeVariableTreeTableNode RecipeVariableParent { get; }

        int IndexInParent { get; set; }

        int VariableId { get; }

        int ChildCount { get; }

        StructuredNodeType NodeType { get; }

        string VariablePathToNode { get; }

        string VariableName { get; }

        IRecipeVariableTreeTableNode GetRecipeVariableChild(int i);
    }
}

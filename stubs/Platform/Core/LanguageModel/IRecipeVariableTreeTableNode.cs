// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRecipeVariableTreeTableNode
    {
        PELTELOR.ElreVia.Core.LanguageModel.IRecipeVariableTreeTableNode RecipeVariableParent { get; }

        int IndexInParent { get; set; }

        int VariableId { get; }

        int ChildCount { get; }

        PELTELOR.ElreVia.Core.LanguageModel.StructuredNodeType NodeType { get; }

        object[] VariablePathToNode { get; }

        string VariableName { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IRecipeVariableTreeTableNode GetRecipeVariableChild(int i);
    }
}

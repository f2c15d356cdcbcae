// Stand-in for the recipe management plug-in's tree of recipe variables (that plug-in is not in the
// repo): the variables of a definition as root nodes, where the elements of one array ("A[0]",
// "A[1]", ...) stand below a node of their array ("A").
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.RecipeMan
{
    [TypeGuid("{07C30034-88A9-44CA-B6B9-EC308A4C6D8E}")]
    public class StructuredTreeBuilder : IStructuredTreeBuilder
    {
        private readonly List<IRecipeVariableTreeTableNode> _rootNodes = new List<IRecipeVariableTreeTableNode>();

        public IEnumerable<IRecipeVariableTreeTableNode> RootNodes
        {
            get { return _rootNodes; }
        }

        public void Initialize(IRecipeDefinitionObject2 obj)
        {
            _rootNodes.Clear();
            Dictionary<string, Node> arrays = new Dictionary<string, Node>();
            for (int i = 0; i < obj.Variables.Count; i++)
            {
                IRecipeVariable3 variable = obj.Variables[i] as IRecipeVariable3;
                if (variable == null)
                    continue;
                string stName = variable.VariableName ?? string.Empty;
                int nBracket = stName.LastIndexOf('[');
                if (nBracket > 0 && stName.EndsWith("]"))
                {
                    string stArray = stName.Substring(0, nBracket);
                    Node array;
                    if (!arrays.TryGetValue(stArray, out array))
                    {
                        array = new Node(null, -1, stArray, stArray, StructuredNodeType.NonStructuredVariableArray);
                        arrays.Add(stArray, array);
                        _rootNodes.Add(array);
                    }
                    array.Children.Add(new Node(array, variable.Id, stName, stName, StructuredNodeType.NonStructuredVariableElement) { IndexInParent = array.Children.Count });
                }
                else
                {
                    _rootNodes.Add(new Node(null, variable.Id, stName, stName, StructuredNodeType.NonStructuredVariableElement));
                }
            }
        }

        private class Node : IRecipeVariableTreeTableNode
        {
            internal readonly List<Node> Children = new List<Node>();

            internal Node(Node parent, int nVariableId, string stVariableName, string stPath, StructuredNodeType type)
            {
                RecipeVariableParent = parent;
                VariableId = nVariableId;
                VariableName = stVariableName;
                VariablePathToNode = stPath;
                NodeType = type;
            }

            public IRecipeVariableTreeTableNode RecipeVariableParent { get; private set; }

            public int IndexInParent { get; set; }

            public int VariableId { get; private set; }

            public int ChildCount
            {
                get { return Children.Count; }
            }

            public StructuredNodeType NodeType { get; private set; }

            public string VariablePathToNode { get; private set; }

            public string VariableName { get; private set; }

            public IRecipeVariableTreeTableNode GetRecipeVariableChild(int i)
            {
                return Children[i];
            }
        }
    }
}

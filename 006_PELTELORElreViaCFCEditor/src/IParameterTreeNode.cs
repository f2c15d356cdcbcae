/*
 * A parameter tree-table node that compares against another node by a chosen sort column and
 * exposes its child nodes.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal interface IParameterTreeNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode
    {
        int CompareTo(IParameterTreeNode otherNode, int sortColumn);
        System.Collections.Generic.IList<IParameterTreeNode> ChildNodes { get; }
    }
}

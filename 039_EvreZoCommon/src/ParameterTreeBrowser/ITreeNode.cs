/*
 * A tree node with children, a parent link, name, id and node type, plus settable expanded and
 * shown flags; Add takes another node.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ParameterTreeBrowser
{
    [ReleasedInterface]
    public interface ITreeNode
    {
        List<ITreeNode> Children { get; }

        bool IsExpanded { get; set; }

        string Name { get; }

        int Id { get; }

        string NodeType { get; }

        ITreeNode ParentNode { get; }

        bool ShowTreeItem { get; set; }

        void Add(ITreeNode treeNode);
    }
}

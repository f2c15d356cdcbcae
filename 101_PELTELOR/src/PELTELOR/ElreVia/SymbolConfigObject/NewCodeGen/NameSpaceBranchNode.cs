/*
 * Branch node of the namespace tree: it sends visitors to their branch overload and takes its
 * index among its parent's branch children when the parent sorts them.
 */
namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen {
    internal sealed class NameSpaceBranchNode : AbstractNameSpaceContainerNode {
        internal int BranchNodeIndex { get; set; }

        internal NameSpaceBranchNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode, string name,
            SuffixType suffix, AbstractExportedVariable positionVariable)
            : base(model, parentNode, name, suffix, positionVariable, NamespaceNodeFlags.NodeTypeBranchNode) {
            // -2 marks an index not yet assigned by the parent's SortedChildren.
            BranchNodeIndex = -2;
        }

        internal override void Visit(INameSpaceTreeVisitor visitor) {
            visitor.Visit(this);
        }

        public override void IncreaseYourCounter(AbstractNameSpaceContainerNode node) {
            BranchNodeIndex = node.BranchChildCount;
            node.BranchChildCount++;
        }
    }
}

/*
 * Leaf nodes of the namespace tree, one per exported variable. The base constructor names the node
 * after the variable unless a name is given. It then pushes namespace flags up the parent chain
 * according to how the variable's namespace was set, and tags the leaf and its direct parent with
 * the kind of the declaring signature. The generic layer keeps the variable with its exact type
 * and registers the node with it. The sealed classes pick the visitor overload, and the call
 * property node also takes a property index.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen {
    internal abstract class NameSpaceLeafNode : NameSpaceTreeNode {
        internal NameSpaceLeafNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode,
            AbstractExportedVariable variable, SuffixType suffixType, string nameOverride = null)
            : base(model, parentNode, nameOverride ?? variable.Variable.OrgName, suffixType, variable, variable.NamespaceNodeFlags) {
            this.LeafNodeIndex = -2;
            // Precedence: a namespace set on the variable itself wins, then one modified on its
            // declaring signature, and otherwise the standard signature namespace applies.
            if (variable.ModifiedNameSpace != null) {
                parentNode.SetFlagDownToRootNode(NamespaceNodeFlags.BranchNodeExplicitNamespace);
            } else if (variable.Parent.HasModifiedNamespace) {
                parentNode.SetModifiedSignatureNamespace(variable.Parent);
            } else {
                parentNode.SetStandardSignatureNamespace(variable.Parent);
            }
            this.SetSignatureType(variable.Parent);
        }

        internal void SetSignatureType(AbstractTopLevelSignature sig) {
            NamespaceNodeFlags sigType;
            // Only these six kinds set a flag, and any other kind returns without touching either
            // node. The flag goes to this leaf and its direct parent only, not further up.
            switch (sig.Signature.POUType) {
                case Operator.Gvl:
                    sigType = NamespaceNodeFlags.SigTypeGvl;
                    break;
                case Operator.Program:
                    sigType = NamespaceNodeFlags.SigTypeProgram;
                    break;
                case Operator.FBlock:
                    sigType = NamespaceNodeFlags.SigTypeFB;
                    break;
                case Operator.Function:
                    sigType = NamespaceNodeFlags.SigTypeFunction;
                    break;
                case Operator.Method:
                    sigType = NamespaceNodeFlags.SigTypeMethod;
                    break;
                case Operator.Action:
                    sigType = NamespaceNodeFlags.SigTypeAction;
                    break;
                default:
                    return;
            }
            this.NamespaceNodeFlagsValue |= sigType;
            this.ParentNode.NamespaceNodeFlagsValue |= sigType;
        }

        internal abstract AbstractExportedVariable Variable { get; }

        internal int LeafNodeIndex { get; set; }

        public override void IncreaseYourCounter(AbstractNameSpaceContainerNode node) {
            // Indexes count per parent: a leaf takes the parent's current LeafChildCount, so the
            // third leaf in sorted order gets 2.
            this.LeafNodeIndex = node.LeafChildCount;
            node.LeafChildCount++;
        }
    }

    internal abstract class NameSpaceLeafNode<TExportedVariable> : NameSpaceLeafNode
        where TExportedVariable : AbstractExportedVariable {
        /// <summary>
        /// The same object as Variable, kept with its exact type.
        /// </summary>
        internal readonly TExportedVariable VariableTyped;

        internal NameSpaceLeafNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode,
            TExportedVariable variable, SuffixType suffixType, string nameOverride = null)
            : base(model, parentNode, variable, suffixType, nameOverride) {
            this.VariableTyped = variable;
            // Links the variable back to this node after the base constructor has already done the
            // flag work.
            variable.RegisterVariableNode(this);
        }

        internal override AbstractExportedVariable Variable { get { return this.VariableTyped; } }
    }

    internal sealed class NameSpaceVariableNode : NameSpaceLeafNode<AbstractExportedVariable> {

        public NameSpaceVariableNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode,
            AbstractExportedVariable variable, string nameOverride = null)
            : base(model, parentNode, variable, SuffixType.Vars, nameOverride) {
        }

        internal override void Visit(INameSpaceTreeVisitor visitor) {
            visitor.Visit(this);
        }
    }

    internal sealed class NameSpaceDirectAddressVariableNode : NameSpaceLeafNode<AbstractExportedVariable> {
        internal readonly string DirectAddress;

        public NameSpaceDirectAddressVariableNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode,
            AbstractExportedVariable variable, string nameOverride = null)
            : base(model, parentNode, variable, SuffixType.Vars, nameOverride) {
            // Read once at construction from the variable.
            this.DirectAddress = variable.DirectAddress;
        }

        internal override void Visit(INameSpaceTreeVisitor visitor) {
            visitor.Visit(this);
        }
    }

    internal sealed class NameSpaceVariablePropertyNode : NameSpaceLeafNode<ExportedVariablePropertyVariable> {

        public NameSpaceVariablePropertyNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode,
            ExportedVariablePropertyVariable variable, string nameOverride = null)
            : base(model, parentNode, variable, SuffixType.Vars, nameOverride) {
        }

        internal override void Visit(INameSpaceTreeVisitor visitor) {
            visitor.Visit(this);
        }
    }

    internal sealed class NameSpaceCallPropertyNode : NameSpaceLeafNode<ExportedCallPropertyVariable> {
        internal int PropertyNodeIndex { get; set; }

        public NameSpaceCallPropertyNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode, ExportedCallPropertyVariable variable)
            : base(model, parentNode, variable, SuffixType.Vars, null) {
            // -2 until the parent's SortedChildren assigns it.
            this.PropertyNodeIndex = -2;
        }

        internal override void Visit(INameSpaceTreeVisitor visitor) {
            visitor.Visit(this);
        }

        public override void IncreaseYourCounter(AbstractNameSpaceContainerNode node) {
            // A call property node is counted twice, once among the parent's leaves and once among
            // its properties. Example: sorted children [variable x, call property p] give p
            // LeafNodeIndex 1 and PropertyNodeIndex 0.
            base.IncreaseYourCounter(node);
            this.PropertyNodeIndex = node.PropChildCount;
            node.PropChildCount++;
        }
    }
}

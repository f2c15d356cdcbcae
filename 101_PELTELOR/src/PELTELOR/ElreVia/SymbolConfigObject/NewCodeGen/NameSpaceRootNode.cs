/*
 * Root of the namespace tree, which turns exported variables into branch and leaf nodes. Add walks
 * a variable's effective namespace from the root and creates missing branches. A visitor then
 * builds the matching leaf under the last branch, and the signature's comments are folded into
 * that branch. The root overrides the upward flag walks as no-ops so they end here.
 * VirtualOrRealRootNode decides whether its single child can stand in as the root.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen {
    using Trace = System.Diagnostics.Trace; // PELTELOR.ElreVia.Trace is a namespace here
    internal sealed class NameSpaceRootNode : AbstractNameSpaceContainerNode {
        internal const string ROOT_NODE_NAME = "ROOT__NODE";

        internal NameSpaceRootNode(SymbolConfigDataModel model)
            : base(model, null, ROOT_NODE_NAME, SuffixType.Root, null, NamespaceNodeFlags.NodeTypeBranchNode | NamespaceNodeFlags.BranchNodeImplicitRootNode) {
        }

        internal bool ChildrenHaveModifiedNameSpaces { get; private set; }

        internal void Add(AbstractExportedVariable variable) {
            AbstractNameSpaceContainerNode currentNode = this;
            // Example: for segments [A, B] with A present and B missing, the walk descends into A
            // and then creates B under it, with this variable as its position variable; any deeper
            // segment is also created new.
            foreach (string currentNameSpace in variable.EffectiveNameSpace) {
                NameSpaceTreeNode child;
                if (!currentNode.ChildrenByName.TryGetValue(currentNameSpace, out child)) {
                    currentNode = new NameSpaceBranchNode(Model, currentNode, currentNameSpace,SuffixType.Branches, variable);
                    continue;
                }
                // If a leaf already holds the segment name, a conflict is reported and currentNode
                // stays where it is, so later segments and the leaf go under the last good branch.
                if (child is NameSpaceBranchNode) {
                    currentNode = child as NameSpaceBranchNode;
                } else {
                    // ERROR: conflict!
                    Model.AddMessage(string.Format("Path conflict at {0}", child.GetFullPath()), variable.Parent.Signature, variable.Variable, Core.Messages.Severity.High);
                }
            }
            System.Diagnostics.Trace.Assert(currentNode != null);
            // The visitor picks the leaf class by the variable's kind, and the leaf constructors
            // do the flag work.
            CreateVisitor visitor = new CreateVisitor(Model, currentNode);
            variable.Visit(visitor);
            // The declaring signature's comments go to the branch only when the variable's
            // namespace is not modified.
            if (!variable.HasModifiedNameSpace) {
                currentNode.AbsorbComment(variable.Parent);
            }
            ChildrenHaveModifiedNameSpaces |= variable.HasModifiedNameSpace;
        }

        internal override NameSpaceRootNode RootNode { get { return this; } }

        internal AbstractNameSpaceContainerNode VirtualOrRealRootNode {
            get {
                // The single child replaces the root unless one of these holds: there is not
                // exactly one child, the child is a leaf, it is the empty-name node, it carries
                // the explicit-namespace or program flag, or it has runtime comments or attributes
                // to write. Example: a lone plain branch App is returned instead of the root.
                if (ChildrenByName.Count != 1) {
                    return this;
                }
                var child = ChildrenByName.Values.First() as AbstractNameSpaceContainerNode;
                if (child == null) {
                    return this;
                }
                if (child.Name == AbstractTopLevelSignature.EMPTY_NODE_NAME) {
                    return this;
                }
                if (child.NamespaceNodeFlagsValue.HasFlag(NamespaceNodeFlags.BranchNodeExplicitNamespace)) {
                    return this;
                }
                if (child.NamespaceNodeFlagsValue.HasFlag(NamespaceNodeFlags.SigTypeProgram)) {
                    // We can't remove programs from the structure because there may be more than one program of the same name!
                    return this;
                }
                if (Model.WriteAttributesForBranchNodes && child.CommentsOrAttributesForRuntimeCount > 0) {
                    return this;
                }
                return child;
            }
        }

        #region NodeNameCreator

        internal string GetUniqueVariableName(string baseName) {
            return Model.GetUniqueVariableName(baseName);
        }

        #endregion

        internal override void Visit(INameSpaceTreeVisitor visitor) {
            visitor.Visit(this);
        }

        public override void IncreaseYourCounter(AbstractNameSpaceContainerNode node) {
            // Reaching this means the root was found among some node's children.
            throw new InvalidOperationException("root node cannot be child of other node!");
        }

        /// <summary>
        /// The upward flag walks end here, so the root, which has no parent, takes none of these
        /// flags.
        /// </summary>
        internal override void SetStandardSignatureNamespace(AbstractTopLevelSignature sig) {
            // no need to set.
        }

        internal override void SetModifiedSignatureNamespace(AbstractTopLevelSignature sig) {
            // no need to set.
        }

        internal override void SetFlagDownToRootNode(NamespaceNodeFlags flag) {
            // no need to set.
        }

        internal override void SetFlagDownToRootNode(NamespaceNodeFlags limitedFlags, int levels, NamespaceNodeFlags remainingFlags) {
            // no need to set.
        }

        private sealed class CreateVisitor : IExportedTopLevelVariableVisitor {
            private readonly SymbolConfigDataModel _model;
            private readonly AbstractNameSpaceContainerNode _parentNode;
            /// <summary>
            /// Set by whichever Visit overload the variable calls back; Add does not read it.
            /// </summary>
            private NameSpaceLeafNode _instance;

            public CreateVisitor(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode) {
                this._model = model;
                this._parentNode = parentNode;
                this._instance = null;
            }

            public NameSpaceLeafNode Instance { get { return this._instance; } }

            #region IExportedTopLevelVariableVisitor

            public void Visit(ExportedCallPropertyVariable exportedCallPropertyVariable) {
                this._instance = new NameSpaceCallPropertyNode(_model, _parentNode, exportedCallPropertyVariable);
            }

            public void Visit(ExportedVariable exportedVariable) {
                // Plain and static variables with a direct address get the direct-address node,
                // and the rest get the plain variable node.
                if (exportedVariable.HasDirectAddress) {
                    this._instance = new NameSpaceDirectAddressVariableNode(_model, _parentNode, exportedVariable);
                } else {
                    this._instance = new NameSpaceVariableNode(_model, _parentNode, exportedVariable);
                }
            }

            public void Visit(ExportedStaticVariable exportedStaticVariable) {
                if (exportedStaticVariable.HasDirectAddress) {
                    this._instance = new NameSpaceDirectAddressVariableNode(_model, _parentNode, exportedStaticVariable);
                } else {
                    this._instance = new NameSpaceVariableNode(_model, _parentNode, exportedStaticVariable);
                }
            }

            public void Visit(ExportedExecutableVariable exportedExecutableVariable) {
                // Executable variables are named after their executable signature rather than the
                // variable's own name.
                this._instance = new NameSpaceVariableNode(_model, _parentNode, exportedExecutableVariable, exportedExecutableVariable.ExecutableSignature.Name);
            }

            public void Visit(ExportedVariablePropertyVariable exportedVariablePropertyVariable) {
                this._instance = new NameSpaceVariablePropertyNode(_model, _parentNode, exportedVariablePropertyVariable);
            }

            #endregion
        }
    }
}

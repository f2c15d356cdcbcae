/*
 * Keeps a namespace tree node's children by name and turns them into a sorted, indexed list on
 * first request. It also carries flags and comments up the tree. Children enter through Add, which
 * reports name clashes as model messages instead of failing. The first read of SortedChildren
 * fixes the order and gives each child its overall index and its per-kind index. The flag setters
 * walk from a node toward the root, and AbsorbComment gathers a signature's comments and
 * attributes into sorted sets, counting those that will be written at runtime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen {
    using Trace = System.Diagnostics.Trace; // PELTELOR.ElreVia.Trace is a namespace here
    internal abstract class AbstractNameSpaceContainerNode : NameSpaceTreeNode {
        /// <summary>
        /// Built with an ordinal case-ignoring comparer, so names that differ only in letter case
        /// count as the same child.
        /// </summary>
        internal readonly LDictionary<string, NameSpaceTreeNode>/*!*/ ChildrenByName =
            new LDictionary<string, NameSpaceTreeNode>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Filled on the first read of SortedChildren and never rebuilt, so a child added later is
        /// missing from it and the count check there fails.
        /// </summary>
        private LList<NameSpaceTreeNode> _sortedChildren;
        private string _instanceBaseName;

        /// <summary>
        /// These counters are filled only by the children's IncreaseYourCounter while
        /// SortedChildren is built. Each child takes the current value as its index and then
        /// increments it, so afterwards they hold the number of children of each kind.
        /// </summary>
        internal int BranchChildCount { get; set; }
        internal int LeafChildCount { get; set; }
        internal int PropChildCount { get; set; }
        internal bool HasHiddenChildren { get; private set; }

        /// <summary>
        /// Counts only entries that are new to the sets, and only while the model writes attributes
        /// for branch nodes and includes that kind at runtime.
        /// </summary>
        internal int CommentsOrAttributesForRuntimeCount { get; private set; }
        /// <summary>
        /// Set by a child in AbsorbComment when that child's own count first leaves zero; nothing
        /// here clears it.
        /// </summary>
        internal bool HasChildrenWithCommentsOrAttributesForRuntime { get; private set; }

        /// <summary>
        /// Null until AbsorbComment first adds an entry of that kind; the sets drop duplicates.
        /// </summary>
        internal SortedSet<Attribute> NormalComments;
        internal SortedSet<Attribute> DocuComments;
        internal SortedSet<Attribute> Attributes;

        protected internal string InstanceBaseName {
            get {
                // Built once and cached, so every call returns the same name. Example: a node
                // named Motor asks the model for a unique name based on "__Motor", and the
                // empty-name placeholder node uses "__EMPTY__NODE".
                if (_instanceBaseName == null) {
                    if (Name == AbstractTopLevelSignature.EMPTY_NODE_NAME) {
                        _instanceBaseName = RootNode.GetUniqueVariableName("__EMPTY__NODE");
                    } else {
                        _instanceBaseName = RootNode.GetUniqueVariableName("__" + Name);
                    }
                }
                return _instanceBaseName;
            }
        }

        internal AbstractNameSpaceContainerNode(SymbolConfigDataModel model,
            AbstractNameSpaceContainerNode parentNode, string name, SuffixType suffix,
            AbstractExportedVariable positionVariable, NamespaceNodeFlags baseNodeFlags)
            : base(model, parentNode, name, suffix, positionVariable, baseNodeFlags) {
        }

        internal IEnumerable<NameSpaceTreeNode/*!*/> VisibleChildren {
            get {
                // SortedChildren throws if a visible child follows a hidden one, so this yields
                // the leading visible part in sorted order.
                foreach (NameSpaceTreeNode child in SortedChildren) {
                    if (!child.Hidden) {
                        yield return child;
                    }
                }
                yield break;
            }
        }

        internal LList<NameSpaceTreeNode/*!*/> SortedChildren {
            get {
                // Runs once: children are sorted by lowercase name, and each gets its position as
                // InterfaceIndex and its per-kind index through IncreaseYourCounter, so indexes
                // and counters are assigned exactly once.
                if (_sortedChildren == null) {
                    _sortedChildren = new LList<NameSpaceTreeNode>(ChildrenByName.Values);
                    _sortedChildren.Sort(CompareEntriesByLowerCaseName);
                    bool seenHiddenChild = false;
                    for (int i = 0; i < _sortedChildren.Count; i++) {
                        NameSpaceTreeNode child = _sortedChildren[i];
                        child.InterfaceIndex = i;
                        child.IncreaseYourCounter(this);
                        // Once a hidden child is seen, any visible child after it throws. Example:
                        // the order [a, b (hidden), c] throws at c.
                        if (seenHiddenChild && !child.Hidden) {
                            throw new InvalidOperationException("Internal error: visible nodes after hidden nodes!");
                        } else {
                            seenHiddenChild = child.Hidden;
                            HasHiddenChildren |= child.Hidden;
                        }
                    }
                }
                System.Diagnostics.Trace.Assert(_sortedChildren.Count == ChildrenByName.Count);
                return _sortedChildren;
            }
        }

        public void Add(NameSpaceTreeNode newNode) {
            try {
                ChildrenByName.Add(newNode.Name, newNode);
                HasHiddenChildren |= newNode.Hidden;
            } catch (ArgumentException) {
                Model.AddMessage(string.Format("Path conflict at {0}", newNode.GetFullPath()), Severity.High);
                if (newNode.PositionVariable != null) {
                    Model.AddMessage(string.Format("Conflicting variable: {0}", newNode.PositionVariable.Name),
                        newNode.PositionVariable.Parent.Signature, newNode.PositionVariable.Variable, Severity.High);
                }
                NameSpaceTreeNode h = ChildrenByName[newNode.Name];
                if (h.PositionVariable != null) {
                    Model.AddMessage(string.Format("Conflicting variable: {0}", h.PositionVariable.Name),
                        h.PositionVariable.Parent.Signature, h.PositionVariable.Variable, Severity.High);
                }
            }
        }

        internal virtual void SetStandardSignatureNamespace(AbstractTopLevelSignature sig) {
            if (sig.LibrarySignature) {
                // Starting at the parent, DefaultNamespace.Length minus AppNameSplit.Length levels
                // get the library flag and the ancestors above them get the application-name flag.
                // Example: lengths 3 and 1 mark the parent and grandparent as library.
                ParentNode.SetFlagDownToRootNode(
                    NamespaceNodeFlags.BranchNodeLibraryNamespace,
                    sig.DefaultNamespace.Length - Model.AppNameSplit.Length,
                    NamespaceNodeFlags.BranchNodeApplicationName);
            } else {
                ParentNode.SetFlagDownToRootNode(NamespaceNodeFlags.BranchNodeApplicationName);
            }
        }

        internal virtual void SetModifiedSignatureNamespace(AbstractTopLevelSignature sig) {
            // For a GVL the flag starts at this node itself; for other signature kinds it starts
            // at its parent.
            if (sig.Signature.POUType == Operator.Gvl) {
                SetFlagDownToRootNode(NamespaceNodeFlags.BranchNodeExplicitNamespace);
            } else {
                ParentNode.SetFlagDownToRootNode(NamespaceNodeFlags.BranchNodeExplicitNamespace);
            }
        }

        internal virtual void SetFlagDownToRootNode(NamespaceNodeFlags limitedFlags, int levels, NamespaceNodeFlags remainingFlags) {
            // Each level consumed puts limitedFlags on one node. At zero, or at once if levels is
            // zero or negative, the walk switches to the single-flag form; the root's override
            // ends it.
            if (levels > 0) {
                this.NamespaceNodeFlagsValue |= limitedFlags;
                ParentNode.SetFlagDownToRootNode(limitedFlags, levels - 1, remainingFlags);
            } else {
                SetFlagDownToRootNode(remainingFlags);
            }
        }

        internal virtual void SetFlagDownToRootNode(NamespaceNodeFlags flag) {
            // Stops at the first node already flagged, because an earlier walk of this form went
            // on to the root from there.
            if (this.NamespaceNodeFlagsValue.HasFlag(flag)) {
                return;
            }
            this.NamespaceNodeFlagsValue |= flag;
            ParentNode.SetFlagDownToRootNode(flag);
        }

        private static Comparison<NameSpaceTreeNode> CompareEntriesByLowerCaseName {
            get {
                // CompilerVersions.GE_V35_7_51 selects the ordinal comparison; otherwise
                // string.CompareTo is used, which compares by the current culture.
                if (CompilerVersions.GE_V35_7_51) {
                    return CompareEntriesByLowerCaseNameFixed;
                } else {
                    return CompareEntriesByLowerCaseNameBroken;
                }
            }
        }

        /// <summary>
        /// Compare node entries for alphabethical order
        /// Always ordinal! (overwrites current threadculture)
        /// </summary>
        private static int CompareEntriesByLowerCaseNameFixed(NameSpaceTreeNode x, NameSpaceTreeNode y) {
            return StringComparer.Ordinal.Compare(x.LowerCaseName, y.LowerCaseName);
        }

        /// <summary>
        /// Compare node entries for alphabethical order
        /// Local culture comparison will lead to malformed framework
        /// </summary>
        private static int CompareEntriesByLowerCaseNameBroken(NameSpaceTreeNode x, NameSpaceTreeNode y) {
            return x.LowerCaseName.CompareTo(y.LowerCaseName);
        }


        internal IEnumerable<Attribute> CommentsAndAttributesForRuntime {
            get {
                // Yields attributes, then normal comments, then documentation comments, each only
                // when the model includes that kind at runtime.
                if (CommentsOrAttributesForRuntimeCount == 0) {
                    yield break;
                }
                if (Model.IncludeAttributesInRuntime && Attributes != null) {
                    foreach (var attr in this.Attributes) {
                        yield return attr;
                    }
                }
                if (Model.IncludeCommentsInRuntime) {
                    if (this.NormalComments != null) {
                        foreach (var attr in this.NormalComments) {
                            yield return attr;
                        }
                    }
                    if (this.DocuComments != null) {
                        foreach (var attr in this.DocuComments) {
                            yield return attr;
                        }
                    }
                }
                yield break;
            }
        }

        internal void AbsorbComment(AbstractTopLevelSignature abstractTopLevelSignature) {
            var cai = abstractTopLevelSignature.CommentsAndAttributes;
            if (cai == null) {
                return;
            }
            if (cai.DocuComment != null) {
                if (this.DocuComments == null) {
                    this.DocuComments = new SortedSet<Attribute>();
                }
                // SortedSet.Add returns false for a duplicate, so a comment absorbed again is
                // counted only once.
                if (this.DocuComments.Add(cai.DocuComment.Value) &&
                    Model.WriteAttributesForBranchNodes && Model.IncludeCommentsInRuntime) {
                    this.CommentsOrAttributesForRuntimeCount++;
                    // The parent is told only on the step from zero to one.
                    if (this.CommentsOrAttributesForRuntimeCount == 1 && this.ParentNode != null) {
                        this.ParentNode.HasChildrenWithCommentsOrAttributesForRuntime = true;
                    }
                }
            }
            if (cai.NormalComment != null) {
                if (this.NormalComments == null) {
                    this.NormalComments = new SortedSet<Attribute>();
                }
                if (this.NormalComments.Add(cai.NormalComment.Value) &&
                    Model.WriteAttributesForBranchNodes && Model.IncludeCommentsInRuntime) {
                    this.CommentsOrAttributesForRuntimeCount++;
                    if (this.CommentsOrAttributesForRuntimeCount == 1 && this.ParentNode != null) {
                        this.ParentNode.HasChildrenWithCommentsOrAttributesForRuntime = true;
                    }
                }
            }
            if (cai.AttributeList.Count > 0) {
                int added = 0;
                if (this.Attributes == null) {
                    this.Attributes = new SortedSet<Attribute>();
                }
                foreach (var attr in cai.AttributeList) {
                    if (this.Attributes.Add(attr)) {
                        added++;
                    }
                }
                // The count equals added only if it was zero before this batch. Example: a count
                // of 0 plus 3 new attributes gives 3 == 3 and flags the parent, while a count of 1
                // plus 3 gives 4 and the parent was flagged earlier.
                if (added > 0 && Model.WriteAttributesForBranchNodes && Model.IncludeAttributesInRuntime) {
                    this.CommentsOrAttributesForRuntimeCount += added;
                    if (this.CommentsOrAttributesForRuntimeCount == added && this.ParentNode != null) {
                        this.ParentNode.HasChildrenWithCommentsOrAttributesForRuntime = true;
                    }
                }
            }
        }
    }
}

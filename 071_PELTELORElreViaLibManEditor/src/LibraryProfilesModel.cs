/*
 * Builds the two read-only tree models the profile dialog switches between. Each constructor adds
 * a label column and a resolution column, then calls Refresh. Refresh clears the tree, asks the
 * managed library manager's profile manager for its entries, and builds two levels: group roots
 * with one leaf per entry. One model groups by placeholder name and the other by compiler version
 * range. Every Refresh also refills the entry-to-leaf map in BaseTreeTableModel, which the dialog
 * uses to find an entry's row again after rebuilding.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Common;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal abstract class BaseTreeTableModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Returns null when the entry is not in the map, since TryGetValue leaves the out value at
        /// its default.
        /// </summary>
        internal ITreeTableNode FindNode(ILibraryProfileEntry entry)
        {
            ITreeTableNode node;
            _nodes.TryGetValue(entry, out node);
            return node;
        }

        /// <summary>
        /// Keyed by entry, so lookups depend on how entries compare as dictionary keys; only the
        /// subclasses' Refresh methods fill it.
        /// </summary>
        protected LDictionary<ILibraryProfileEntry, ITreeTableNode> _nodes
            = new LDictionary<ILibraryProfileEntry, ITreeTableNode>();
    }

    internal class SortedByPlaceholderTreeTableModel : BaseTreeTableModel
    {
        internal SortedByPlaceholderTreeTableModel()
        {
            this.UnderlyingModel.AddColumn(Strings.PlaceholderCompilerVersion, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Strings.Resolution, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            Refresh();
        }

        /// <summary>
        /// Clears the roots and the map before rebuilding so repeated calls don't duplicate rows.
        /// With no profile manager, the tree stays empty.
        /// </summary>
        internal void Refresh()
        {
            this.UnderlyingModel.ClearRootNodes();
            _nodes.Clear();
            ILibraryProfileManager mgr = ((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr;
            if (mgr != null)
            {
                // Holds the placeholder names seen so far. A root is created only when a name
                // first appears, so roots follow the order in which names first occur in
                // GetEntries.
                LHashSet<string> placeholders = new LHashSet<string>();
                foreach (ILibraryProfileEntry entry in mgr.GetEntries())
                {
                    if (!placeholders.Contains(entry.PlaceholderName))
                    {
                        placeholders.Add(entry.PlaceholderName);

                        PlaceholderRootNode rootNode = new PlaceholderRootNode(entry.PlaceholderName);
                        LList<CompilerVersionLeafNode> leafNodes = new LList<CompilerVersionLeafNode>();
                        // Children come from the per-placeholder query, not the outer loop, so all
                        // entries for a name are collected at once. Later outer entries with the
                        // same name are skipped by the set check.
                        foreach (ILibraryProfileEntry entry2 in mgr.GetEntries(entry.PlaceholderName))
                        {
                            CompilerVersionLeafNode node = new CompilerVersionLeafNode(rootNode, entry2);
                            leafNodes.Add(node);
                            _nodes[entry2] = node;
                        }
                        // The children are set as a finished array before the root is added to the
                        // model.
                        rootNode.SetChildNodes(leafNodes.ToArray());

                        this.UnderlyingModel.AddRootNode(rootNode);
                    }
                }
            }
        }
    }

    internal class SortedByCompilerVersionTreeTableModel : BaseTreeTableModel
    {
        internal SortedByCompilerVersionTreeTableModel()
        {
            this.UnderlyingModel.AddColumn(Strings.CompilerVersionPlaceholder, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Strings.Resolution, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            Refresh();
        }

        /// <summary>
        /// Uses the same clear-then-rebuild pattern but groups in a single pass: each entry is
        /// appended to the root for its compiler version range, and that root is created and added
        /// the first time the range is seen.
        /// </summary>
        internal void Refresh()
        {
            this.UnderlyingModel.ClearRootNodes();
            _nodes.Clear();
            ILibraryProfileManager mgr = ((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr;
            if (mgr != null)
            {
                LDictionary<ICompilerVersionRange, CompilerVersionRootNode> dictNodes
                    = new LDictionary<ICompilerVersionRange, CompilerVersionRootNode>();
                foreach (ILibraryProfileEntry entry in mgr.GetEntries())
                {
                    // Uses the same fallback as CompilerVersionLeafNode.GetValue: the
                    // ILibraryProfileEntry2 range, else a single version wrapping CompilerVersion,
                    // else one wrapping Common.NULL_VERSION, so every entry gets a non-null range.
                    ICompilerVersionRange compilerVersionRange;
                    if (entry is ILibraryProfileEntry2)
                    {
                        compilerVersionRange = ((ILibraryProfileEntry2)entry).CompilerVersionRange;
                    }
                    else if (entry.CompilerVersion != null)
                    {
                        compilerVersionRange = new SingleCompilerVersion(entry.CompilerVersion);
                    }
                    else
                    {
                        compilerVersionRange = new SingleCompilerVersion(Common.NULL_VERSION);
                    }

                    CompilerVersionRootNode rootNode;
                    // Ranges are dictionary keys here, so two entries share a root only if their
                    // range objects compare equal. A fresh SingleCompilerVersion per entry merges
                    // with another only if equality is based on value.
                    dictNodes.TryGetValue(compilerVersionRange, out rootNode);
                    if (rootNode == null)
                    {
                        rootNode = new CompilerVersionRootNode(compilerVersionRange);
                        dictNodes[compilerVersionRange] = rootNode;
                        this.UnderlyingModel.AddRootNode(rootNode);
                    }

                    PlaceholderLeafNode leafNode = new PlaceholderLeafNode(rootNode, entry);
                    rootNode.AddChildNode(leafNode);

                    _nodes[entry] = leafNode;
                }
            }
        }
    }

    /// <summary>
    /// Root of the placeholder view; it holds an array of leaves that Refresh sets once.
    /// </summary>
    internal class PlaceholderRootNode : ITreeTableNode
    {
        internal PlaceholderRootNode(string stPlaceholderName)
        {
            _stPlaceholderName = stPlaceholderName;
        }

        private string _stPlaceholderName;
        /// <summary>
        /// Starts empty so ChildCount and HasChildren are valid before SetChildNodes is called.
        /// </summary>
        private CompilerVersionLeafNode[] _childNodes = new CompilerVersionLeafNode[0];

        internal void SetChildNodes(CompilerVersionLeafNode[] childNodes)
        {
            _childNodes = childNodes;
        }

        public int ChildCount
        {
            get
            {
                return _childNodes.Length;
            }
        }

        /// <summary>
        /// A bad index throws from the array access.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            return _childNodes[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Returns -1 when the node is not one of this root's children.
            return Array.IndexOf<ITreeTableNode>(_childNodes, node);
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                // Column 0 shows the formatted placeholder name; column 1 is blank for group rows.
                case 0: return string.Format(Strings.PlaceholderColon, _stPlaceholderName);
                case 1: return string.Empty;
                default: throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get { return _childNodes.Length > 0; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            // This tree view is read-only.
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // This tree view is read-only.
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// Swaps in place. Equal indices leave the array unchanged, and an out-of-range index
        /// throws.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            CompilerVersionLeafNode node = _childNodes[nIndex1];
            _childNodes[nIndex1] = _childNodes[nIndex2];
            _childNodes[nIndex2] = node;
        }
    }

    /// <summary>
    /// Leaf of the placeholder view: one profile entry under its placeholder root, exposing the
    /// entry so the dialog can collect the selection.
    /// </summary>
    internal class CompilerVersionLeafNode : IProfileEntryNode
    {
        internal CompilerVersionLeafNode(PlaceholderRootNode parent, ILibraryProfileEntry entry)
        {
            _parent = parent;
            _entry = entry;
        }

        private PlaceholderRootNode _parent;
        private ILibraryProfileEntry _entry;

        public int ChildCount
        {
            get
            {
                // This node can't have any children.
                return 0;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            // This node doesn't have children, so index will always be -1.
            return -1;
        }

        /// <summary>
        /// Column 0 derives the entry's compiler version range with the same fallback used when
        /// grouping by version. A range whose text is null or empty shows the
        /// independent-of-compiler-version label; otherwise the range text is formatted into the
        /// label. Column 1 is the entry's resolution.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    ICompilerVersionRange compilerVersionRange;
                    if (_entry is ILibraryProfileEntry2)
                    {
                        compilerVersionRange = ((ILibraryProfileEntry2)_entry).CompilerVersionRange;
                    }
                    else if (_entry.CompilerVersion != null)
                    {
                        compilerVersionRange = new SingleCompilerVersion(_entry.CompilerVersion);
                    }
                    else
                    {
                        compilerVersionRange = new SingleCompilerVersion(Common.NULL_VERSION);
                    }
                    string stCompilerVersionRange = compilerVersionRange.ToString();
                    if (string.IsNullOrEmpty(stCompilerVersionRange))
                    {
                        return Strings.IndependentOfCompilerVersion;
                    }
                    else
                    {
                        return string.Format(Strings.CompilerVersionColon, stCompilerVersionRange);
                    }
                case 1:
                    return _entry.Resolution;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            // Since this node can't have any children it always returns false.
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            // This treetable is read-only.
            return false;
        }

        public ITreeTableNode Parent
        {
            // Returns the placeholder root passed to the constructor.
            get { return _parent; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // This treetable is read-only.
            throw new InvalidOperationException("This node is read-only.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // We can't have any children, there is nothing we can do here.
            throw new ArgumentOutOfRangeException("nIndex1");
        }

        public ILibraryProfileEntry Entry
        {
            get { return _entry; }
        }
    }

    /// <summary>
    /// Root of the version view; Refresh appends its children one at a time, in entry order.
    /// </summary>
    internal class CompilerVersionRootNode : ITreeTableNode
    {
        /// <summary>
        /// A null range is rejected because GetValue calls ToString on it.
        /// </summary>
        internal CompilerVersionRootNode(ICompilerVersionRange compilerVersionRange)
        {
            if (compilerVersionRange == null)
            {
                throw new ArgumentNullException("compilerVersionRange");
            }
            _compilerVersionRange = compilerVersionRange;
        }

        private ICompilerVersionRange _compilerVersionRange;
        private LList<PlaceholderLeafNode> _childNodes = new LList<PlaceholderLeafNode>();

        internal void AddChildNode(PlaceholderLeafNode childNode)
        {
            _childNodes.Add(childNode);
        }

        public int ChildCount
        {
            get
            {
                return _childNodes.Count;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _childNodes[nIndex];
        }

        /// <summary>
        /// Any node that is not a PlaceholderLeafNode gives -1 without a search.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            PlaceholderLeafNode childNode = node as PlaceholderLeafNode;
            if (childNode == null)
            {
                return -1;
            }
            return _childNodes.IndexOf(childNode);
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    // Empty range text is shown with the independent-of-compiler-version label
                    // instead of a formatted version.
                    string stCompilerVersionRange = _compilerVersionRange.ToString();
                    if (string.IsNullOrEmpty(stCompilerVersionRange))
                    {
                        return Strings.IndependentOfCompilerVersion;
                    }
                    else
                    {
                        return string.Format(Strings.CompilerVersionColon, stCompilerVersionRange);
                    }
                case 1: return string.Empty;
                default: throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get
            {
                return _childNodes.Count > 0;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            // This treetable is read-only.
            return false;
        }

        public ITreeTableNode Parent
        {
            // The root node cannot have a parent.
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // This treetable is read-only.
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// Swaps in place; an out-of-range index throws from the list indexer.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            PlaceholderLeafNode node = _childNodes[nIndex1];
            _childNodes[nIndex1] = _childNodes[nIndex2];
            _childNodes[nIndex2] = node;
        }
    }
}

/*
 * Holds a read-only, single-column tree of text lines for a TreeTableView. DiagnosisModel creates
 * nodes inside BeginUpdate/EndUpdate pairs. Root nodes are added to the underlying model, while
 * each child node registers itself in its parent's list during construction; the model then raises
 * an insert event with that index and expands the whole view. Nodes answer the tree-table queries
 * from their own child list and reject edits.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Ethercat {
    internal class DiagnosisModel : AbstractTreeTableModel {
        public DiagnosisModel(TreeTableView view) {
            _view = view;
            UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        public DiagnosisNode AdRootNode(string stText) {
            DiagnosisNode par = null;
            // Any exception during creation is swallowed, so the caller may receive null or a node
            // not registered as a root; EndUpdate still runs.
            try {
                _view.BeginUpdate();
                par = new DiagnosisNode(stText, this, null);
                UnderlyingModel.AddRootNode(par);
            } catch {
            } finally {
                _view.EndUpdate();
            }
            return par;
        }

        public DiagnosisNode AddChildNode(string stText, DiagnosisNode parent) {
            DiagnosisNode node = null;
            try {
                _view.BeginUpdate();
                node = new DiagnosisNode(stText, this, parent);
                // The node is already in the parent's child list from its constructor, so GetIndex
                // finds it; a null parent throws here and is swallowed, returning a node that no
                // model knows of.
                RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(node), node));
                _view.ExpandAll();
            } catch {
            } finally {
                _view.EndUpdate();
            }
            return node;
        }

        /// <summary>
        /// Goes straight to the underlying model without a BeginUpdate/EndUpdate pair.
        /// </summary>
        public void Clear() {
            UnderlyingModel.ClearRootNodes();
        }

        public TreeTableView View {
            get { return _view; }
        }

        private TreeTableView _view;
    }

    internal class DiagnosisNode : ITreeTableNode {
        public DiagnosisNode(string stText, DiagnosisModel model, DiagnosisNode parent) {
            if (parent == null) {
                _root = this;
            } else {
                parent._children.Add(this);
            }
            _stText = stText;
            _model = model;
            _parent = parent;
        }

        /// <summary>
        /// Only column 0 exists; it returns the text, and any other index throws.
        /// </summary>
        public object GetValue(int nColumnIndex) {
            ILanguageModelManager mgr = APEnvironment.LanguageModelMgr;
            IConverterToIEC converter = mgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            if (nColumnIndex == 0) {
                return _stText;
            } else {
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren {
            get { return ChildCount > 0; }
        }

        public int ChildCount {
            get { return _children.Count; }
        }

        public void SetValue(int nColumnIndex, object value) {
            throw new InvalidOperationException("This cell is read-only.");
        }

        public int GetIndex(ITreeTableNode node) {
            return _children.IndexOf(node);
        }

        public void SwapChildren(int nIndex1, int nIndex2) {
        }

        /// <summary>
        /// Indexes at or past the child count give null instead of throwing; a negative index
        /// reaches the ArrayList and throws.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex) {
            if (nIndex < _children.Count) {
                return (ITreeTableNode) _children[nIndex];
            } else {
                return null;
            }
        }

        public bool IsEditable(int nColumnIndex) {
            return false;
        }

        public ITreeTableNode Parent {
            get { return _parent; }
        }

        public string Text {
            get { return _stText; }
        }

        private DiagnosisModel _model;
        private DiagnosisNode _root;
        private string _stText = string.Empty;
        private ArrayList _children = new ArrayList();
        private DiagnosisNode _parent;
    }
}

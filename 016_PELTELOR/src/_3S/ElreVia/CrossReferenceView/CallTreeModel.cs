/*
 * Backs the call tree table: it builds the columns, passes each search to a
 * CallTreeConstructionAgent, and installs the root nodes the agent produces once it raises Done,
 * marshalling that work onto the view's UI thread. A search arrives either as text through
 * UpdateCallTree or as signature/variable pairs through UpdateCallTreeForSymbols, which
 * SetAsNewRoot also uses. Both paths set the print caption and record the search in the
 * "CallTree_POUs" recent list. The selection helpers walk the TreeTableView to step through rows
 * with wrap-around and to open an editor at a node's source position. For printing, the model
 * yields either all rows or only the selected nodes to a CallTreePainter.
 */
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CrossReferenceView;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    internal class CallTreeModel : DefaultTreeTableModel, IPrintableObject
    {
        /// <summary>
        /// Subscriptions go straight to the agent, so outside handlers run next to the model's own
        /// OnCancel handler and are not routed through the model.
        /// </summary>
        public event Cancelled Cancelled
        {
            add
            {
                _constructionAgent.Cancelled += value;
            }
            remove
            {
                _constructionAgent.Cancelled -= value;
            }
        }

        public event ConstructionDone ConstructionDone
        {
            add
            {
                _constructionAgent.Done += value;
            }
            remove
            {
                _constructionAgent.Done -= value;
            }
        }

        TreeTableView _treeTableView;
        CallTreeView _callTreeView;
        /// <summary>
        /// Set by UpdateCallTree or SetCaption and read by Caption when printing; it stays null
        /// until the first search.
        /// </summary>
        string _caption;
        CallTreeConstructionAgent _constructionAgent;

        public CallTreeModel(TreeTableView treeTableView, CallTreeView callTreeView)
        {
            if (treeTableView == null)
                throw new ArgumentNullException("treeTableView");
            if (callTreeView == null)
                throw new ArgumentNullException("callTreeView");

            _treeTableView = treeTableView;
            _callTreeView = callTreeView;

            // Adds one left-aligned text column, with a text box editor, for each entry in
            // Common.CallTree_Columns.
            for (int i = 0; i < Common.CallTree_Columns.Length; i++)
                AddColumn(Common.CallTree_Columns[i], HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            // Switching the primary project drops all root nodes.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += delegate(IProject old, IProject _new) { Clear(); };
            _constructionAgent = new CallTreeConstructionAgent();
            // Both handlers are attached before any search can start, so every finished or
            // cancelled construction reaches the model.
            _constructionAgent.Cancelled += new Cancelled(OnCancel);
            _constructionAgent.Done += new ConstructionDone(OnConstructionDone);
        }

        #region Events

        private void OnCancel()
        {
            Clear();
        }

        /// <summary>Handles the Done event of the <see cref="_constructionAgent"/></summary>
        private void OnConstructionDone()
        {
            // UpdateRootNodes ignores an empty array, so a search with no results leaves the
            // previous tree in place.
            UpdateRootNodes(_constructionAgent.RootNodes.ToArray());
        }

        #endregion

        #region Logic

        internal bool ItemsFound()
        {
            // Counts only visible rows, so children of collapsed nodes are not included.
            return (_treeTableView.VisibleRowCount > 0);
        }

        /// <summary>
        /// Adds the passed pou name to the LRU
        /// </summary>
        private static void AddPOUToLRU(string pou)
        {
            LRUCache<string, string> lruCache = OptionsHelper.GetLRUCache("CallTree_POUs");
            string throwAway;
            // A POU that is already a key is not added again; the whole cache is then written
            // back.
            if (!lruCache.TryGetValue(pou, out throwAway))
                lruCache.Add(pou, pou);
            OptionsHelper.UpdateLRUCache("CallTree_POUs", lruCache);
        }

        /// <summary>
        /// Gets the recent pou strings.
        /// </summary>
        /// <returns></returns>
        internal static List<string> GetRecentPOUs()
        {
            ICollection<string> recentPOUs = OptionsHelper.GetLRUCache("CallTree_POUs").Keys;
            // Callers get an empty list rather than null when nothing has been recorded yet.
            if (recentPOUs == null || recentPOUs.Count < 1)
                return new List<string>(0);
            else
                return recentPOUs.ToList<string>();
        }

        private TreeTableViewNode GetSelectedTreeTableViewNode()
        {
            // Returns null when the view has no selection collection or no rows.
            if (_treeTableView.SelectedNodes == null || _treeTableView.VisibleRowCount < 1)
                return null;

            TreeTableViewNode selectedNode;
            // When rows exist but none is selected, row 0 is selected as a side effect, so later
            // calls see that row as the current one.
            if (_treeTableView.SelectedNodes.Count == 0)
            {
                selectedNode = _treeTableView.GetNodeAtRow(0);
                SelectNode(selectedNode);
            }
            else
                selectedNode = _treeTableView.SelectedNodes[0];

            return selectedNode;
        }

        private CallTreeNode GetSelectedModelNode()
        {
            TreeTableViewNode selectedNode = GetSelectedTreeTableViewNode();

            if (selectedNode == null)
                return null;
            // Yields null when the model node behind the view node is not a CallTreeNode.
            return _treeTableView.GetModelNode(selectedNode) as CallTreeNode;
        }

        private ICrossReferenceNode GetSelectedNode()
        {
            CallTreeNode selectedNode = GetSelectedModelNode();

            if (selectedNode == null)
                return null;

            return selectedNode.Node;
        }

        private void SelectNode(TreeTableViewNode node)
        {
            // Clears every existing selection first, so afterwards exactly one node is selected;
            // node must not be null.
            foreach (TreeTableViewNode selectedNode in _treeTableView.SelectedNodes)
                selectedNode.Selected = false;

            node.Selected = true;
        }

        internal void ShowNext(bool reverse)
        {
            if (_treeTableView.VisibleRowCount < 1)
                return;

            TreeTableViewNode selected = GetSelectedTreeTableViewNode();            

            // This fallback starts at the end opposite the direction of travel, so the first step
            // wraps round: reverse starts at row 0 and lands on the last row, forward starts at
            // the last row and lands on row 0.
            if (selected == null)
                selected = reverse ? _treeTableView.GetNodeAtRow(0) : _treeTableView.GetNodeAtRow(_treeTableView.VisibleRowCount - 1);

            TreeTableViewNode toSelect = null;

            if (reverse)
            {
                // Wraps around: with 5 visible rows, stepping back from row 0 selects row 4, and
                // stepping forward from row 4 selects row 0.
                toSelect = selected.PrevVisibleNode;
                if (toSelect == null)
                {
                    toSelect = _treeTableView.GetNodeAtRow(_treeTableView.VisibleRowCount - 1);
                    Debug.Assert(toSelect != null);
                }
            }
            else
            {
                toSelect = selected.NextVisibleNode;
                if (toSelect == null)
                {
                    toSelect = _treeTableView.GetNodeAtRow(0);
                    Debug.Assert(toSelect != null);
                }
            }

            // Selects the target, scrolls it into view and then opens the editor at its source
            // position.
            SelectNode(toSelect);
            toSelect.EnsureVisible(0);
            ShowSourceCodePosition();
        }

        internal void ShowSourceCodePosition()
        {
            // Each step below returns silently when it lacks a node, access info, position,
            // existing object, stub or editor.
            ICrossReferenceNode selectedNode = GetSelectedNode();

            if (selectedNode == null)
                return;

            if (selectedNode.AccessInfo == null)
                return;

            ISourcePosition position = selectedNode.AccessInfo.Position;
            if (position == null)
                return;

            int projectHandle = position.ProjectHandle;
            // Precompile nodes supply MessageGuid; any other node must also implement IMessage,
            // because the direct cast throws InvalidCastException otherwise.
            Guid messageGuid = (selectedNode is IPrecompileCrossReferenceNode ? (selectedNode as IPrecompileCrossReferenceNode).MessageGuid : ((IMessage)selectedNode).ObjectGuid);

            if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, messageGuid))
                return;

            // The object is confirmed to exist in the position's project before its stub is
            // fetched.
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, messageGuid);
            if (metaObjectStub == null)
                return;

            // Opens the object with the default editor factory for its object type and embedded
            // object types.
            Guid viewFactoryGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(metaObjectStub.ObjectType, metaObjectStub.EmbeddedObjectTypes);
            IEditorView edView = APEnvironment.Engine.Frame.OpenEditorView(metaObjectStub, viewFactoryGuid, null);

            if (edView == null)
                return;

            // Selects Length characters starting at PositionCombination, then records that
            // selection for auto-update.
            edView.Select(position.PositionCombination, (int)position.Length);
            Common.RecordCurrentSelectionForAutoUpdate();
        }

        internal void SetAsNewRoot()
        {
            CallTreeNode selectedNode = GetSelectedModelNode();

            if (selectedNode == null)
                return;

            // A root node is already the tree's start, so rebuilding from it is skipped.
            if (selectedNode.IsRootNode)
                return;

            Tuple<ISignature6, IVariable4>[] symbols = null;

            // A caller contributes only its own signature; a callee contributes the signature and
            // variable taken from its IdentifierInfo.
            if (selectedNode.IsCaller)
                symbols = new Tuple<ISignature6, IVariable4>[] 
                { 
                    new Tuple<ISignature6, IVariable4>(selectedNode.Node.Signature as ISignature6, null) ,//The caller's signature is the next 'root' and has no symbol to evaluate.
                };
            else
                symbols = new Tuple<ISignature6, IVariable4>[]
                { 
                    new Tuple<ISignature6, IVariable4>(selectedNode.Node.IdentifierInfo.Signature as ISignature6,selectedNode.Node.IdentifierInfo.Variable as IVariable4),
                };

            if (symbols != null)
                UpdateCallTreeForSymbols(symbols);
        }

        private void Clear()
        {
            ClearRootNodes();
        }

        private void SetRootNodes(ITreeTableNode[] nodes)
        {
            // Replaces the roots: the old ones are removed before the new ones are added in array
            // order.
            ClearRootNodes();
            foreach (ITreeTableNode node in nodes)
                AddRootNode(node);
        }

        private void UpdateRootNodes(ITreeTableNode[] rootNodes)
        {
            // Calling Invoke before the control's handle exists throws, so results that arrive
            // earlier are dropped.
            if (!_callTreeView.Control.IsHandleCreated)
                return;
            if (rootNodes == null || rootNodes.Count() < 1)
                return;

            // Invoke runs the delegate on the thread that owns the control and blocks until it
            // finishes; DoEvents then processes pending UI messages after the roots change.
            _callTreeView.Control.Invoke(new Action(delegate()
            {
                SetRootNodes(rootNodes);
                Application.DoEvents();
            }));
        }

        internal void UpdateCallTree(string searchString)
        {
            // searchString must not be null, because Trim is called on it directly.
            searchString = searchString.Trim();
            // The caption is set before the empty check, so an empty search still leaves a caption
            // with an empty name.
            _caption = string.Format(Strings.PrintPOUCaptionString, searchString);

            if (string.IsNullOrEmpty(searchString))
            {
                Clear();
                return;
            }

            if (!string.IsNullOrEmpty(searchString))//This will be true always.
                AddPOUToLRU(searchString);

            // The result comes back through the agent's Done event, which OnConstructionDone
            // handles.
            _constructionAgent.SetRootsForCallTree(searchString);
        }

        internal void UpdateCallTreeForSymbols(IEnumerable<Tuple<ISignature6, IVariable4>> symbols)
        {
            // The caption and the recent-list entry are set before construction starts.
            SetCaption(symbols);
            _constructionAgent.SetRootsForCallTree(symbols);            
        }

        private void SetCaption(IEnumerable<Tuple<ISignature6, IVariable4>> symbols)
        {
            string signature = string.Empty;
            string variable = string.Empty;

            // symbols must be non-null and non-empty, because First throws on an empty sequence
            // and is also called unguarded further down.
            if (symbols != null && symbols.First<Tuple<ISignature6, IVariable4>>() != null)
            {
                Tuple<ISignature6, IVariable4> first = symbols.First<Tuple<ISignature6, IVariable4>>();
                signature = first.Item1 != null ? first.Item1.OrgName : string.Empty;
                variable = first.Item2 != null ? first.Item2.OrgName : string.Empty;   

                //dirty fix!
                if (signature.Equals("__get" + variable, StringComparison.OrdinalIgnoreCase) ||
                    signature.Equals("__set" + variable, StringComparison.OrdinalIgnoreCase))
                {
                    // Handles property accessors: a signature of "__getSpeed" with variable
                    // "Speed" (case-insensitive) is treated as the POU "Speed" with no variable.
                    signature = variable;
                    variable = string.Empty;
                
                }
            }

            // With no variable, or a variable equal to the signature, the caption names a POU;
            // otherwise it names a variable inside a POU.
            if (string.IsNullOrEmpty(variable) || variable == signature)
            {
                ISignature6 sig = symbols.First<Tuple<ISignature6, IVariable4>>().Item1;
                // Interaction signatures are prefixed with their parent POU, found through
                // PrecompileParentId, e.g. "MyPou.Sig". If no parent is found, neither the caption
                // nor the recent list changes.
                if (sig != null && sig.POUType == Operator.Interaction)
                {
                    ISignature pouSig = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(sig.PrecompileParentId);
                    if (pouSig != null)
                    {
                        _caption = string.Format(Strings.PrintCaptionInteractivePOU, pouSig.OrgName + "." + signature);
                        AddPOUToLRU(string.Format("{0}.{1}", pouSig.OrgName, signature));
                    }
                }
                else if (sig != null && sig.POUType == Operator.Action)
                {
                    // Action signatures find their parent POU through ParentObjectGuid instead.
                    IPreCompileContext ctx = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(sig);
                    ISignature pouSig = APEnvironment.LanguageModelMgr.FindSignature(sig.ParentObjectGuid, out ctx);
                    if (pouSig != null)
                    {
                        _caption = string.Format(Strings.PrintCaptionInteractivePOU, pouSig.OrgName + "." + signature);
                        AddPOUToLRU(string.Format("{0}.{1}", pouSig.OrgName, signature));
                    }
                }
                else
                {
                    //pou is of the fasshion libName.func
                    if (sig != null && sig.LibraryPath != string.Empty)
                    {
                        // The library name is the part of LibraryPath before the first comma,
                        // uppercased: "mylib, 1.0" with signature "Func" gives "MYLIB.Func". The
                        // path must contain a comma, or Substring throws.
                        string lib1 = sig.LibraryPath;
                        lib1 = lib1.Substring(0, lib1.IndexOf(','));
                        signature = string.Format("{0}.{1}", lib1.ToUpperInvariant(), signature);
                        _caption = string.Format(Strings.PrintCaptionInteractivePOU, signature);
                        AddPOUToLRU(signature);
                    }
                    else
                    {
                        _caption = string.Format(Strings.PrintCaptionInteractivePOU, signature);
                        AddPOUToLRU(signature);
                    }
                }
            }
            else
            {
                // Variable "x" in signature "Prog" is stored in the recent list as "Prog.x".
                _caption = string.Format(Strings.PrintCaptionInteractiveVarInPOU, variable, signature);
                AddPOUToLRU(string.Format("{0}.{1}", signature, variable));
            }
        }

        internal void AdjustColumnWidths()
        {
            if (_treeTableView.VisibleRowCount < 1)
                return;
            // Resizes each column to fit its content, once there are rows to measure.
            for (int i = 0; i < Common.CallTree_Columns.Count<string>(); i++)
                _treeTableView.AdjustColumnWidth(i, true);
        }

        internal void ExpandNextChildLevel(TreeTableViewNode ttvNode)
        {
            if (ttvNode != null)
            {
                // Shows a wait cursor around the agent's evaluation of the next child level; a
                // view node whose model node is not a CallTreeNode is passed on as null.
                _treeTableView.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                _constructionAgent.EvaluateNextChildLevel(_treeTableView.GetModelNode(ttvNode) as CallTreeNode);
                _treeTableView.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        internal void UpdateTableView()
        {
            AdjustColumnWidths();
        }

        #endregion

        #region IPrintableObject

        #region NonPublic Methods

        private IEnumerable<CallTreeNode> GetSelectedSubNodes(CallTreeNode parent)
        {
            CallTreeNode node;
            // Walks every descendant depth-first in child order, collapsed ones included, and
            // yields those whose view node is selected.
            for (int i = 0; i < parent.ChildCount; i++)
            {
                node = parent.GetChild(i) as CallTreeNode;
                if (_treeTableView.GetViewNode(node).Selected)
                    yield return node;

                if (node.HasChildren)
                    foreach (CallTreeNode subNode in GetSelectedSubNodes(node))
                        yield return subNode;
            }
        }

        #endregion

        /// <summary>
        /// For a given node get all visible and othere selected child nodes
        /// </summary>
        /// <param name="selectedOnly"></param>
        /// <returns></returns>
        public IEnumerable<CallTreeNode> GetNodes(Boolean selectedOnly)
        {
            CallTreeNode node;

            if (!selectedOnly)
            {
                // Without selection filtering, yields the model node behind each row from 0 up to
                // GetNodeCount(true) - 1.
                for (int i = 0; i < _treeTableView.GetNodeCount(true); i++)
                {
                    TreeTableViewNode ttvnode = _treeTableView.GetNodeAtRow(i);
                    node = _treeTableView.GetModelNode(ttvnode) as CallTreeNode;
                    yield return node;
                }
            }
            else
            {
                TreeTableViewNode ttvNode;
                // Prevents duplicates, because a selected node can be reached both as its own
                // visible row and through the subtree walk of a visible ancestor.
                HashSet<CallTreeNode> yielded = new HashSet<CallTreeNode>();
                //Start with visible nodes
                for (int i = 0; i < _treeTableView.GetNodeCount(false); i++)
                {
                    ttvNode = _treeTableView.GetNodeAtRow(i);
                    if (ttvNode.Selected)
                    {
                        node = _treeTableView.GetModelNode(ttvNode) as CallTreeNode;
                        //Visible, selected node. Return it.
                        if (yielded.Add(node))
                            yield return node;
                    }

                    foreach (CallTreeNode subNode in GetSelectedSubNodes(_treeTableView.GetModelNode(ttvNode) as CallTreeNode))
                        if (yielded.Add(subNode))
                            yield return subNode;
                }
            }
        }

        /// <summary>Creates the print painter.</summary>
        /// <returns>The print painter.</returns>
        public IPrintPainter CreatePrintPainter(bool bSelectionOnly)
        {
            // The painter uses the view's font and a new black brush.
            CallTreePainter painter = new CallTreePainter(this, bSelectionOnly, _treeTableView.Font, new SolidBrush(Color.Black));
            return painter;
        }

        /// <summary>Gets the caption which is used in the printed document.</summary>
        public string Caption
        {
            get { return this._caption; }
        }

        /// <summary>Checks if any area can be selected, which has to be true for printing.</summary>
        public bool AllowSelection()
        {
            // Always true, so selection-only printing is always offered.
            return true;
        }
        #endregion
    }
}

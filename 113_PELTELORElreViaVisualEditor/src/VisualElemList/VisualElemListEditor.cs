/*
 * Shows the nodes supplied by a visual element list provider in a tree-table view backed by one
 * VisualElemListModel, and keeps the view, the provider and the visual editor in step. Initialize
 * connects the editor and the provider; provider update events and Reload lead to UpdateModel,
 * which is put off until the control is visible. UpdateModel rebuilds the model between
 * BeginUpdate and EndUpdate, keeps the expanded nodes (by item Id) and the selection across the
 * rebuild, and applies column widths saved in the user options. Selection changes go to the
 * provider only when the selected nodes differ from the last set sent, cell edits reach the visual
 * editor through the model's ElementValueChanged event, and column width changes are written back
 * to the options.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualEditor.VisualElemList;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
    /// <summary>
    /// Editor for the graphic elements in the CFC data. [S] {5FA24DD3-5B52-4b42-A99C-CDCF113A57CB} [D] {6E2E86CE-12CC-4cf8-8A7E-75555161AA7A}
    /// </summary>
    [TypeGuid("{7119385E-61FE-4456-873B-8746B55A0048}")]
    public partial class VisualElemListEditor : UserControl, IVisualElemListEditor
    {
        /// <summary>
        /// Created once in the constructor and reused; each reload refills it through Load instead
        /// of replacing it.
        /// </summary>
        private VisualElemListModel _model;
        private IVisualElemListProvider _visualElemListProvider;
        private IVisualEditor _editor;
        /// <summary>
        /// Set while UpdateModel runs. It blocks re-entry and makes the selection handler ignore
        /// the selection changes that the rebuild itself causes.
        /// </summary>
        private bool _bInUpdateModel;
        /// <summary>
        /// Set while RestoreExpandedNodes expands nodes, so StoreExpandedNodes does nothing during
        /// that time.
        /// </summary>
        private bool _bInRestoreExpandedNodes;
        /// <summary>
        /// Item Ids of the nodes that were expanded before the last rebuild. It is not cleared
        /// after restoring, so a store skipped because the view is empty leaves the earlier Ids in
        /// place.
        /// </summary>
        private int[] _tempExpandedNodes;
        /// <summary>
        /// Set by Reload when the control is hidden; OnVisibleChanged uses it and then clears it.
        /// </summary>
        bool _bReloadOnShown;
        /// <summary>
        /// The array last passed to ChangeSelection, compared position by position with each new
        /// selection.
        /// </summary>
        IVisualElemListNode[] selNodesPrev;
        /// <summary>
        /// Column of the focused cell found by the last GetSelectedNodes call (0 until a focused
        /// node is seen); it is passed to both UpdateSelection calls in UpdateModel.
        /// </summary>
        int selColumnPrev;
        private int[] _nColumnWidths;
    
        /// <summary>
        /// Default constructor
        /// </summary>
        public VisualElemListEditor()
        {
            // Must run first, because it creates the _treeTableView that the following lines use.
            InitializeComponent();

            _model = new VisualElemListModel();
            _treeTableView.Model = _model;
            _treeTableView.ColumnWidthChanged += OnColumnWidthsChanged;

            // Node SetValue edits raise this event through the model; OnElementValueChanged passes
            // them on to the visual editor.
            _model.ElementValueChanged += new EventHandler(OnElementValueChanged);
        }
        /// <summary>
        /// Both arguments are required. UpdateModel reads _visualElemListProvider, so this must run
        /// before any reload has to rebuild the view.
        /// </summary>
        public void Initialize(IVisualEditor editor, IVisualElemListProvider provider)
        {
            if( editor == null ) {
                throw new ArgumentNullException("editor");
            }
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }
            _editor = editor;
            _visualElemListProvider = provider;

            // Every update reported by the provider causes a Reload.
            provider.VisualElemListUpdate += new EventHandler(provider_VisualElemListUpdate);
            Reload();
        }

        void provider_VisualElemListUpdate(object sender, EventArgs e)
        {
            Reload();
        }
        void OnElementValueChanged(object sender, EventArgs e)
        {
            // Only events from this control's own model are forwarded, and only when the editor is
            // the concrete VisualEditor type; any other IVisualEditor gets nothing.
            if (sender.Equals(_model))
            {

                if (_editor == null)
                {
                    return;
                }
                VisualEditor ed = _editor as VisualEditor;
                if (ed != null)
                {
                    ed.OnElementListValueChanged(e);
                }
            }
        }
        /// <summary>
        /// While the control is hidden no rebuild runs; several hidden Reload calls set the same
        /// flag, so they lead to one rebuild when the control is shown.
        /// </summary>
        public void Reload()
        {
            if( Visible ) {
                UpdateModel();
            } else {
                _bReloadOnShown = true;
            }
        }


        #region IView Members
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Returns false until Initialize has set an editor; otherwise it gives the editor's
        /// answer.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid gdCommand)
        {
            bool bRet = false;
            if( _editor != null ) {
                bRet = _editor.CanExecuteStandardCommand(gdCommand);
            }
            return bRet;
        }
        public void ExecuteStandardCommand(Guid gdCommand)
        {
            if( _editor != null ) {
                _editor.ExecuteStandardCommand(gdCommand);
            }
        }
        #endregion

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Runs after the base handler, and only when a reload was put off and the control is
            // now visible; the flag is cleared after the rebuild.
            if( _bReloadOnShown && Visible ) {
                UpdateModel();
                _bReloadOnShown = false;
            }
        }


        
        /// <summary>
        /// With saved widths, only the first min(columns, saved) columns change: with 8 columns and
        /// 6 saved widths, columns 0–5 get the saved values and 6–7 keep theirs. With nothing
        /// saved, the first and last columns get 200 and the rest 50 (8 columns: 0 and 7 get 200,
        /// 1–6 get 50). These defaults are then saved, so later loads take the first branch.
        /// </summary>
        private void UpdateColumnWidths()
        {
            if (VisualElemListOptionsHelper.ColumnWidths != null)
            {
                _nColumnWidths = VisualElemListOptionsHelper.ColumnWidths;
                int[] nSavedWidths = _nColumnWidths;
                try
                {
                    // EndUpdate in the finally block ends the update state even if setting a width
                    // throws.
                    _treeTableView.BeginUpdate();
                    ListView.ColumnHeaderCollection colls = _treeTableView.Columns;
                    for (int i = 0; i < Math.Min(colls.Count, nSavedWidths.Length); i++)
                    {
                        colls[i].Width = nSavedWidths[i];
                    }
                }
                finally
                {
                    _treeTableView.EndUpdate();
                }
            }
            else
            {
                ListView.ColumnHeaderCollection colls = _treeTableView.Columns;
                for (int i = 0; i < colls.Count; i++)
                {
                    if( i == 0 || i == colls.Count - 1 ) {
                        colls[i].Width = 200;
                    }
                    else
                    {
                        colls[i].Width = 50;
                    }
                }
                SetColumnWidths();
            }
        }
        /// <summary>
        /// Copies each column's current width into a new array and saves the whole array to the
        /// user options, replacing the earlier value.
        /// </summary>
        private void SetColumnWidths()
        {
            ListView.ColumnHeaderCollection colls = _treeTableView.Columns;
            _nColumnWidths = new int[colls.Count];
            for (int i = 0; i < _nColumnWidths.Length; i++)
            {
                _nColumnWidths[i] = colls[i].Width;
            }
            VisualElemListOptionsHelper.ColumnWidths = _nColumnWidths;
        }

        /// <summary>
        /// Any single width change saves the full set of widths.
        /// </summary>
        private void OnColumnWidthsChanged(object sender, EventArgs e)
        {
            SetColumnWidths();
        }
        /// <summary>
        /// SelectionChanged indicating the selected nodes
        /// </summary>
        /// <param name="sender">TreeTableView which initiates the event </param>
        /// <param name="e">The event data</param>
        private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
        {
            // Selection changes caused by UpdateModel are not sent back to the provider.
            if (_bInUpdateModel)
            {
                return;
            }
            IVisualElemListNode[] selNodes = GetSelectedNodes();
            bool bAreSelNodesEqual = true;
            // Example: previous [A,B] and new [A,B] means no call; [B,A] counts as different
            // because order matters. On the first call the previous array is null, so even an
            // empty selection is sent.
            if (selNodesPrev == null
                || selNodesPrev.Length != selNodes.Length)
            {
                bAreSelNodesEqual = false;
            }
            if (bAreSelNodesEqual)
            {
                for (int nInd = 0; nInd < selNodes.Length; nInd++)
                {
                    if (!object.Equals(selNodes[nInd], selNodesPrev[nInd]))
                    {
                        bAreSelNodesEqual = false;
                    }
                }
            }
            // GetSelectedNodes always returns an array, so in practice only the equality result
            // decides whether the provider is told.
            if (selNodes != null && !bAreSelNodesEqual)
            {
                _visualElemListProvider.ChangeSelection(selNodes);
                selNodesPrev = selNodes;
            }
            return;
        }

        /// <summary>
        /// Get the IVisualElemListItem[] corresponding to the focused nodes
        /// </summary>
        /// <returns>Array of IVisualElemListNode</returns>
        public IVisualElemListNode[] GetSelectedNodes()
        {
            // The array has one slot per selected view node. A slot holds null when the model node
            // is not an IVisualElemListNode. As a side effect, selColumnPrev takes the focused
            // column of a focused node; if there are several, the last one wins.
            IVisualElemListNode[] nodes = new IVisualElemListNode[_treeTableView.SelectedNodes.Count];

            for (int i = 0; i < _treeTableView.SelectedNodes.Count; i++)
            {
                TreeTableViewNode node = _treeTableView.SelectedNodes[i];
                int iColumn = 0;
                if (node.IsFocused(out iColumn))
                {
                    selColumnPrev = iColumn;
                }
                ITreeTableNode ntabliNode = _treeTableView.GetModelNode(node);

                IVisualElemListNode visualElemNode = ntabliNode as IVisualElemListNode;
                nodes[i] = visualElemNode;
            }
            return nodes;
        }
        void StoreExpandedNodes()
        {
            // An empty view leaves the earlier Ids unchanged, so a reload after an empty list can
            // still restore the earlier expansions.
            if( _bInRestoreExpandedNodes || _treeTableView.Nodes.Count == 0 ) {
                return;
            }
            ArrayList array = new ArrayList();
            CollectExpandedNodes(_treeTableView.Nodes, array);
            int[] expandedNodes = new int[array.Count];
            // CopyTo unboxes the ArrayList's boxed Ids into the int array.
            array.CopyTo(expandedNodes);
            _tempExpandedNodes = expandedNodes;
        }
        /// <summary>
        /// Each saved Id is looked up in the new model and mapped to its view node. Ids that are no
        /// longer present, or that have no view node, are skipped.
        /// </summary>
        void RestoreExpandedNodes()
        {
            try
            {
                // The flag is cleared in finally, so an exception while expanding cannot leave
                // storing blocked.
                _bInRestoreExpandedNodes = true;
                int[] expandedNodes = _tempExpandedNodes;
                if (expandedNodes != null)
                {
                    foreach (int nId in expandedNodes)
                    {
                        VisualElemListNode modelNode = (VisualElemListNode) _model.GetNodeFromId(nId);
                        if (modelNode != null)
                        {
                            TreeTableViewNode node = _treeTableView.GetViewNode(modelNode);
                            if (node != null)
                            {
                                node.Expand();
                            }
                        }
                    }
                }
            }
            finally
            {
                _bInRestoreExpandedNodes = false;
            }
        }
        /// <summary>
        /// Walks the tree depth-first and adds Ids in pre-order; it also walks the children of
        /// collapsed nodes, so expanded nodes under a collapsed parent are recorded as well.
        /// </summary>
        void CollectExpandedNodes(TreeTableViewNodeCollection nodes, ArrayList listToFill)
        {
            Debug.Assert(nodes != null);
            Debug.Assert(listToFill != null);

            foreach (TreeTableViewNode node in nodes)
            {
                if (node.Expanded)
                {
                    VisualElemListNode modelNode = _treeTableView.GetModelNode(node) as VisualElemListNode;
                    if (modelNode != null)
                    {
                        if (modelNode != null)
                        {
                            listToFill.Add(((IVisualElemListNode)modelNode).Item.Id);
                        }
                    }
                }
                CollectExpandedNodes(node.Nodes, listToFill);
            }
        }
        /// <summary>
        /// Order matters: save the expansions before Load replaces the nodes, load, set the widths,
        /// collapse everything, then in finally restore the expansions and the selection and end
        /// the update.
        /// </summary>
        public void UpdateModel()
        {
            // Guards against nested calls, for example when a provider update arrives while a
            // reload is running.
            if( _bInUpdateModel ) {
                return;
            }
            _bInUpdateModel = true;
            IVisualElemListNode[] nodes = null;
            try
            {
                _treeTableView.BeginUpdate();
                nodes = _visualElemListProvider.VisualElemListNodes;
                StoreExpandedNodes();
                // Called with false before Load and with true after it, around the rebuild, both
                // times with the last focused column.
                _model.UpdateSelection(_treeTableView, false, selColumnPrev);
                _model.Load(nodes, _treeTableView);
                UpdateColumnWidths();
                // Collapsing everything first means that after the restore only the saved nodes
                // are expanded.
                _treeTableView.CollapseAll();

            }
            finally
            {
                // This is in finally, so expansions and selection are restored even if loading
                // throws.
                RestoreExpandedNodes();
                _model.UpdateSelection(_treeTableView, true, selColumnPrev);
                
                _treeTableView.EndUpdate();
                // Cleared last, so selection events raised by the restore steps are still ignored.
                _bInUpdateModel = false;
            }
        }
    }
}

/*
 * Edits the ordered parameter list of one CIP assembly in a tree table, with toolbar buttons and
 * matching context-menu items to add, delete, move up and move down. Reload stores the assembly
 * and Refill builds a new ParamNModel whose node order follows AssemblyParameters. Add, delete and
 * move then change the list and the model nodes at the same positions, and add and delete also
 * adjust the assembly's uiSize by each parameter's byDataSize. Each change is reported through
 * ParameterAdded, ParameterRemoved, ParameterSwapped or ParameterChanged with the affected
 * positions. UpdateButtons sets command availability after Refill and on every selection change.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    public partial class AssemblyControl : UserControl
    {
        /// <summary>
        /// Model bound to the view; it is replaced on each Refill and cast to ParamNModel wherever
        /// nodes are added, removed or swapped.
        /// </summary>
        private AbstractTreeTableModel _assemblyModel = null;
        /// <summary>
        /// Assembly being edited; while it is null, UpdateButtons disables every command.
        /// </summary>
        private CIPAssembly _assembly = null;
        /// <summary>
        /// Editor passed to the parameter selection dialog by both add commands.
        /// </summary>
        private CIPTargetEditorBase _editor = null;

        /// <summary>
        /// Raised once per inserted parameter, with its list index after insertion.
        /// </summary>
        public event CIPParameterChangedEventHandler ParameterAdded;
        /// <summary>
        /// Raised once per removed parameter, with the index the node had just before it was
        /// removed.
        /// </summary>
        public event CIPParameterChangedEventHandler ParameterRemoved;
        public event CIPParameterChangedEventHandler ParameterChanged;
        /// <summary>
        /// Carries both positions of an exchange between adjacent rows.
        /// </summary>
        public event CIPParameterSwappedEventHandler ParameterSwapped;

        public AssemblyControl()
        {
            InitializeComponent();
            // Apply Professional Renderer to toolstrip
            this._toolStrip.Renderer = new ProfessionalToolStripRenderer();
        }


        /// <summary>
        /// The assembly is not checked; passing null clears the view, and Refill then leaves every
        /// command disabled.
        /// </summary>
        public void Reload(CIPAssembly assembly)
        {
            this._assembly = assembly;
            // refresh data
            Refill();
        }

        /// <summary>
        /// Marks each node in the view's Nodes collection as selected inside one update batch;
        /// EndUpdate sits in finally so the view is resumed even if setting a selection throws.
        /// </summary>
        public void SelectAll()
        {
            try
            {
                _ttVParamNEntries.BeginUpdate();

                foreach (TreeTableViewNode node in _ttVParamNEntries.Nodes)
                {
                    node.Selected = true;
                }
            }
            finally
            {
                _ttVParamNEntries.EndUpdate();
            }
        }


        /// <summary>
        /// Collects the parameters behind the selected rows before removing anything, so the
        /// selection being enumerated is not changed during the loop; rows whose model node is not
        /// a ParamNNode are skipped.
        /// </summary>
        public void RemoveSelectedItems()
        {
            List<CIPParameter> paramsToRemove = new List<CIPParameter>();
            try
            {
                _ttVParamNEntries.BeginUpdate();

                foreach (TreeTableViewNode selectedNode in _ttVParamNEntries.SelectedNodes)
                {
                    ParamNNode pnNode = _ttVParamNEntries.GetModelNode(selectedNode) as ParamNNode;
                    if (pnNode != null)
                    {
                        paramsToRemove.Add(pnNode.ItemData);
                    }
                }

                RemoveParameter(paramsToRemove);
            }

            finally
            {
                _ttVParamNEntries.EndUpdate();
            }
        }

        /// <summary>
        /// Rebuilds the view from _assembly by clearing it, binding a new ParamNModel and adding
        /// one node per parameter in list order, so node i stands for AssemblyParameters[i].
        /// </summary>
        private void Refill()
        {
            _ttVParamNEntries.Clear();

            if (_assembly != null)
            {
                this._assemblyModel = new ParamNModel(this._ttVParamNEntries);
                this._ttVParamNEntries.Model = this._assemblyModel;
                try
                {
                    _ttVParamNEntries.BeginUpdate();

                    // Parameters are shown only when the size is marked valid and above zero; an
                    // assembly with uiSize 0 shows an empty list even if AssemblyParameters holds
                    // entries.
                    if (_assembly.bSizeValid == true && _assembly.uiSize > 0)
                    {
                        for (int i = 0; i < _assembly.AssemblyParameters.Count; i++)
                        {
                            ((ParamNModel)this._assemblyModel).AddParameterNode(_assembly.AssemblyParameters[i]);
                        }
                    }
                }
                finally
                {
                    _ttVParamNEntries.EndUpdate();
                }
            }

            // Runs even when the assembly is null, so all commands end up disabled in that case.
            UpdateButtons();
        }

        /// <summary>
        /// Computes four flags and applies each to both the toolbar button and its context-menu
        /// item. Example with three rows and only row 0 selected: add and delete on, move up off
        /// because the first row is selected, move down on because the last row is not.
        /// </summary>
        private void UpdateButtons()
        {
            bool btnAddEnabled = false, btnDelEnabled = false, btnMoveDownEnabled = false, btnMoveUpEnabled = false;

            if (_assembly != null)
            {
                btnAddEnabled = true;
                if (_ttVParamNEntries.SelectedNodes.Count > 0)
                {
                    btnDelEnabled = true;
                    if (_ttVParamNEntries.SelectedNodes.Contains(_ttVParamNEntries.Nodes[0]) == true)  //marked
                        btnMoveUpEnabled = false;
                    else
                        btnMoveUpEnabled = true;

                    if (_ttVParamNEntries.SelectedNodes.Contains(_ttVParamNEntries.Nodes[(_ttVParamNEntries.Nodes.Count - 1)]) == true)     //marked
                        btnMoveDownEnabled = false;
                    else
                        btnMoveDownEnabled = true;
                }
            }

            this._btnAdd.Enabled = btnAddEnabled;
            this._btnDelete.Enabled = btnDelEnabled;
            this._btnMoveDown.Enabled = btnMoveDownEnabled;
            this._btnMoveUp.Enabled = btnMoveUpEnabled;

            this._addToolStripMenuItem.Enabled = btnAddEnabled;
            this._deleteToolStripMenuItem.Enabled = btnDelEnabled;
            this._moveDownToolStripMenuItem.Enabled = btnMoveDownEnabled;
            this._moveUpToolStripMenuItem.Enabled = btnMoveUpEnabled;
        }

        /// <summary>
        /// Inserts the whole batch into AssemblyParameters first, then one model node per parameter
        /// at increasing positions. Example: adding A and B at index 2 places them at 2 and 3,
        /// grows uiSize by both byDataSize values and raises ParameterAdded with 2, then 3.
        /// </summary>
        private void AddParameter(List<CIPParameter> newParams, int index)
        {
            _assembly.AssemblyParameters.InsertRange(index, newParams);

            foreach (var lNewParam in newParams)
            {
                ((ParamNModel)this._assemblyModel).InsertParameterNode(index, lNewParam);
                _assembly.uiSize += lNewParam.byDataSize;
                if (ParameterAdded != null)
                {
                    ParameterAdded.Invoke(this, new CIPParameterChangedEventArgs(index));
                }

                // Moves the target position past the node just inserted, so the batch keeps its
                // order.
                index += 1;
            }
        }

        /// <summary>
        /// Scans the model's top-level children for nodes whose parameter is in deleteParams, then
        /// for each node removes it, subtracts its byDataSize from uiSize, drops the parameter from
        /// AssemblyParameters and raises ParameterRemoved. Indices are read after earlier removals,
        /// so removing rows 1 and 2 of four reports 1 twice.
        /// </summary>
        private void RemoveParameter(List<CIPParameter> deleteParams)
        {
            if (deleteParams.Count > 0)
            {
                List<ParamNNode> _nodesToRemove = new List<ParamNNode>();
                // Matching nodes are gathered before any removal, so the index range of this loop
                // stays stable.
                for (int i = 0; i < _assemblyModel.Sentinel.ChildCount; i++)
                {
                    if (deleteParams.Contains(((ParamNNode)((ParamNModel)this._assemblyModel).GetNode(i)).ItemData) == true)
                        _nodesToRemove.Add(((ParamNNode)((ParamNModel)this._assemblyModel).GetNode(i)));
                }
                foreach (ParamNNode lNode in _nodesToRemove)
                {
                    // Nodes are removed only while uiSize is above zero; once it reaches zero, the
                    // rest of the batch is left in place.
                    if (this._assembly.uiSize > 0)
                    {
                        int index = this._assemblyModel.Sentinel.GetIndex(lNode);
                        ((ParamNModel)this._assemblyModel).RemoveNode(lNode);
                        _assembly.uiSize -= lNode.ItemData.byDataSize;
                        _assembly.AssemblyParameters.Remove(lNode.ItemData);
                        if (ParameterRemoved != null)
                        {
                            ParameterRemoved.Invoke(this, new CIPParameterChangedEventArgs(index));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves each selected row one step up unless it is already first or the row above is also
        /// selected, so a selected block stops at the top. With rows 2 and 3 selected and handled
        /// top to bottom, 2 swaps with 1, then 3 swaps with the unselected row now at 2, and the
        /// block ends at rows 1 and 2.
        /// </summary>
        private void MoveUp()
        {
            if (_ttVParamNEntries.SelectedNodes.Count > 0)
            {
                List<ITreeTableNode> selectedNodes = new List<ITreeTableNode>();

                foreach (TreeTableViewNode selectedNode in _ttVParamNEntries.SelectedNodes)
                {
                    selectedNodes.Add(_ttVParamNEntries.GetModelNode(selectedNode));
                }
                try
                {
                    _ttVParamNEntries.BeginUpdate();

                    foreach (ITreeTableNode selNode in selectedNodes)
                    {
                        int index = this._ttVParamNEntries.Model.Sentinel.GetIndex(selNode);
                        if (index > 0 && !selectedNodes.Contains(this._ttVParamNEntries.Model.Sentinel.GetChild(index - 1)))
                        {
                            SwapParameter(index, index - 1);
                        }
                    }
                }
                finally
                {
                    _ttVParamNEntries.EndUpdate();
                }
            }
        }

        private void MoveDown()
        {
            if (_ttVParamNEntries.SelectedNodes.Count > 0)
            {
                List<ITreeTableNode> selectedNodes = new List<ITreeTableNode>();
                foreach (TreeTableViewNode selectedNode in _ttVParamNEntries.SelectedNodes)
                {
                    // Inserting at the front reverses the order in which SelectedNodes yields the
                    // rows, so rows are moved from the bottom up and a lower row clears its place
                    // before the row above it moves.
                    selectedNodes.Insert(0, _ttVParamNEntries.GetModelNode(selectedNode));
                }

                try
                {
                    _ttVParamNEntries.BeginUpdate();

                    foreach (ITreeTableNode selNode in selectedNodes)
                    {
                        int index = this._ttVParamNEntries.Model.Sentinel.GetIndex(selNode);
                        // The last position is taken from the view's node count, and a row is not
                        // moved into a selected neighbour.
                        if (index < (_ttVParamNEntries.Nodes.Count - 1) && !selectedNodes.Contains(this._ttVParamNEntries.Model.Sentinel.GetChild(index + 1)))
                        {
                            SwapParameter(index, index + 1);
                        }
                    }
                }
                finally
                {
                    _ttVParamNEntries.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Exchanges the two list entries and the model nodes at the same positions, then raises
        /// ParameterSwapped; an index outside the list makes the call do nothing, without an
        /// exception.
        /// </summary>
        private void SwapParameter(int index1, int index2)
        {
            if (index1 >= 0 && index1 < this._assembly.AssemblyParameters.Count
                && index2 >= 0 && index2 < this._assembly.AssemblyParameters.Count)
            {
                CIPParameter swapParameter = this._assembly.AssemblyParameters[index1];
                this._assembly.AssemblyParameters[index1] = this._assembly.AssemblyParameters[index2];
                this._assembly.AssemblyParameters[index2] = swapParameter;
                ((ParamNModel)this._assemblyModel).SwapNodes(index1, index2);
                if (ParameterSwapped != null)
                {
                    ParameterSwapped.Invoke(this, new CIPParameterSwappedEventArgs(index1, index2));
                }
            }
        }

        /// <summary>
        /// Only raises ParameterChanged for an index inside the list; neither the list nor uiSize
        /// is touched.
        /// </summary>
        private void ChangeParameter(int index)
        {
            if (index >= 0 && index < this._assembly.AssemblyParameters.Count
                && ParameterChanged != null)
            {
                ParameterChanged.Invoke(this, new CIPParameterChangedEventArgs(index));
            }
        }

        /// <summary>
        /// Caption of the group box around the list.
        /// </summary>
        public string Header
        {
            get { return _gBAssembly.Text; }
            set { _gBAssembly.Text = value; }
        }

        public CIPTargetEditorBase Editor
        {
            get { return _editor; }
            set { this._editor = value; }
        }

        public int SelectedItemCount
        {
            get { return this._ttVParamNEntries.SelectedNodes.Count; }
        }

        /// <summary>
        /// Opens the selection dialog with value input disabled and EPATH enabled. On OK it takes
        /// the multi-selection when GetNumberSelected is above zero, otherwise the single result.
        /// It inserts before the first selected row, or at the end when nothing is selected.
        /// </summary>
        private void _btnAdd_Click(object sender, EventArgs e)
        {
            ParamSelect dialog = new ParamSelect();
            dialog.SetFormData(null, this._editor);
            dialog.ValueEnabled = false;
            dialog.EnableEPATH = true;
            dialog.ShowDialog();
            if (dialog.DialogResult == DialogResult.OK)
            {
                List<CIPParameter> newParams = new List<CIPParameter>();
                if (dialog.GetNumberSelected() > 0)
                {
                    newParams = dialog.GetFormDataArray.ToList();
                }
                else
                {
                    newParams.Add(dialog.GetFormData);
                }

                int index = this._ttVParamNEntries.Nodes.Count;
                if (this._ttVParamNEntries.SelectedNodes.Count > 0)
                {
                    index = this._ttVParamNEntries.SelectedNodes[0].Index;
                }

                AddParameter(newParams, index);
            }
        }

        /// <summary>
        /// Same removal as RemoveSelectedItems, but without the BeginUpdate and EndUpdate batch
        /// around it.
        /// </summary>
        private void _btnDelete_Click(object sender, EventArgs e)
        {
            List<CIPParameter> deleteParams = new List<CIPParameter>();
            foreach (TreeTableViewNode lNode in _ttVParamNEntries.SelectedNodes)
            {
                ParamNNode pnNode = _ttVParamNEntries.GetModelNode(lNode) as ParamNNode;
                if (pnNode != null)
                {
                    deleteParams.Add(pnNode.ItemData);
                }
            }

            RemoveParameter(deleteParams);
        }

        private void _btnMoveUp_Click(object sender, EventArgs e)
        {
            MoveUp();
        }

        private void _btnMoveDown_Click(object sender, EventArgs e)
        {
            MoveDown();
        }

        /// <summary>
        /// Same flow as the toolbar add; only the dialog options differ: EPATH is read-only and
        /// disabled here.
        /// </summary>
        private void addToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ParamSelect dialog = new ParamSelect();
            dialog.SetFormData(null, this._editor);
            dialog.EPATHReadOnly = true;
            dialog.EnableEPATH = false;
            dialog.ShowDialog();
            if (dialog.DialogResult == DialogResult.OK)
            {
                List<CIPParameter> newParams = new List<CIPParameter>();
                if (dialog.GetNumberSelected() > 0)
                {
                    newParams = dialog.GetFormDataArray.ToList();
                }
                else
                {
                    newParams.Add(dialog.GetFormData);
                }

                int index = this._ttVParamNEntries.Nodes.Count;
                if (this._ttVParamNEntries.SelectedNodes.Count > 0)
                {
                    index = this._ttVParamNEntries.SelectedNodes[0].Index;
                }

                AddParameter(newParams, index);
            }
        }

        /// <summary>
        /// Mirrors the toolbar delete, also without an update batch.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<CIPParameter> deleteParams = new List<CIPParameter>();
            foreach (TreeTableViewNode lNode in _ttVParamNEntries.SelectedNodes)
            {
                ParamNNode pnNode = _ttVParamNEntries.GetModelNode(lNode) as ParamNNode;
                if (pnNode != null)
                {
                    deleteParams.Add(pnNode.ItemData);
                }
            }

            RemoveParameter(deleteParams);
        }

        private void moveUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MoveUp();
        }

        private void moveDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MoveDown();
        }

        /// <summary>
        /// Keeps both command sets in step with the new selection.
        /// </summary>
        private void _ttVParamNEntries_SelectionChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// Uses the position of the single selected row as the index of the changed parameter.
        /// </summary>
        private void _ttVParamNEntries_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            // one param has only been changed, all others can only be the same or none
            if (_ttVParamNEntries.SelectedNodes.Count == 1)
            {
                int index = _ttVParamNEntries.SelectedNodes[0].Index;
                ChangeParameter(index);
            }
        }
    }
}

/*
 * Edits an ordered list of commands for the execute-command input action. The ExecuteCommandList
 * and the tree-table model are kept as two parallel sequences. Each add, remove, move or cell edit
 * changes the list and then either reloads the model from it or applies the same change to the
 * model at the same index, so row index and list index stay aligned. The list is null until the
 * ExecuteCommandList setter runs, so the setter comes before any button or edit touches it, and
 * InitializeIntellisense supplies the ids the getter uses. Position offsets pack a row/column code
 * above a 48-bit edit cursor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Collections;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Control for the execute command input action
    /// </summary>
    public partial class ExecuteCommandInputActionControl : UserControl, IInputActionControl
    {
        public ExecuteCommandInputActionControl()
        {
            InitializeComponent();

            // The scaling helper is created right after the designer setup, so it exists before
            // ScaleControl forwards factors to it.
            _scalingInfo = new ControlScalingUtils(this, PANEL_MARGIN);

            // The model is bound and subscribed before the first Load. The list field is still
            // null here; the setter supplies the real list later and reloads.
            _treeTableView.Model = this._model;
            this._model.CommandValueChanged += new EventHandler(OnCommandValueChanged);

            this._model.Load(this._executeCommandList);

            UpdateColumnWidths(true);

            ExecuteCommandMappingItem[] items = ExecuteCommandMapping.AllItems;
            foreach (ExecuteCommandMappingItem item in items)
                this.comboBoxCommands.Items.Add(item.CommandName);

            // Selecting the first entry raises SelectedIndexChanged, which fills the description
            // label.
            if (comboBoxCommands.Items.Count > 0)
                comboBoxCommands.SelectedIndex = 0;

            // If any known dialog name ends with FileOpenSave, the ExecuteCommandList getter later
            // skips adding the dialogs library.
            String[] dialogs = Utilities.GetAllDialogs(DialogSearchType.AllWithoutNumpadsKeypads, true);
            foreach (String item in dialogs)
                if (item.EndsWith(FILE_OPEN_SAVE_DIALOG))
                    _bFileDialogExist = true;
        }

        /// <summary>
        /// Maps each selected view row to its model node, in selection order. An entry is null for
        /// a row whose model node is not an ExecuteCommandNode.
        /// </summary>
        private ExecuteCommandNode[] GetSelectedNodes()
        {
            ExecuteCommandNode[] result = new ExecuteCommandNode[_treeTableView.SelectedNodes.Count];
            for (int i = 0; i < _treeTableView.SelectedNodes.Count; i++)
            {
                TreeTableViewNode node = _treeTableView.SelectedNodes[i];
                ExecuteCommandNode execNode = _treeTableView.GetModelNode(node) as ExecuteCommandNode;
                result[i] = execNode;
            }

            return result;
        }

        /// <summary>
        /// Returns the list index of the single selected row, or -1 when zero or several rows are
        /// selected, so the move buttons ignore multi-selection.
        /// </summary>
        private int GetSelectionIndex()
        {
            if (_treeTableView.SelectedNodes.Count == 1)
            {
                TreeTableViewNode viewNode = _treeTableView.SelectedNodes[0];
                ExecuteCommandNode execNode = _treeTableView.GetModelNode(viewNode) as ExecuteCommandNode;
                return _model.Sentinel.GetIndex(execNode);
            }

            return -1;
        }
        
        /// <summary>
        /// Both update brackets are closed in the finally block, so an exception during removal
        /// does not leave the view or the model in update mode.
        /// </summary>
        private void Delete()
        {
            try
            {
                _treeTableView.BeginUpdate();
                _model.BeginUpdate();

                ExecuteCommandNode[] nodes = GetSelectedNodes();
                foreach (ExecuteCommandNode node in nodes)
                {
                    // The index is looked up again for each node after the earlier removals, so it
                    // matches the node's current position in the list.
                    int nIndex = _model.Sentinel.GetIndex(node);

                    _executeCommandList.RemoveItem(nIndex);
                    _model.Remove(node);
                }

                nodes = GetSelectedNodes();
                // When the removal left nothing selected but rows remain, the last row is selected
                // and focused.
                if( nodes.Length == 0 && _treeTableView.Nodes.Count > 0 )
                {
                    int newSel = _treeTableView.Nodes.Count - 1;
                    _treeTableView.Nodes[newSel].Selected = true;
                    _treeTableView.Nodes[newSel].Focus(0);
                }

            }
            finally
            {
                _model.EndUpdate();
                _treeTableView.EndUpdate();
            }
        }

        /// <summary>
        /// Created by the field initializer, so it already exists when the constructor body binds
        /// it to the view.
        /// </summary>
        private ExecuteCommandModel _model = new ExecuteCommandModel();
        /// <summary>
        /// The ExecuteCommandList setter replaces null with an empty list.
        /// </summary>
        private ExecuteCommandList _executeCommandList = null;
        /// <summary>
        /// Set in the constructor when a file open/save dialog exists in the project.
        /// </summary>
        private Boolean _bFileDialogExist = false;

        /// <summary>
        /// Stores the identifiers that the ExecuteCommandList getter passes on when it adds the
        /// dialogs library.
        /// </summary>
        public void InitializeIntellisense(int nProjectHandle, Guid gdObject)
        {
            _nProjectHandle = nProjectHandle;
            _gdObject = gdObject;
        }
        private int _nProjectHandle;
        private Guid _gdObject;

        #region IInputActionControl Members

        ControlScalingUtils _scalingInfo;
        /// <summary>
        /// Forwards the scale factor, so InitializeBounds later uses scaled sizes.
        /// </summary>
        protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            _scalingInfo.NotifyScaling(factor);
        }

        /// <summary>
        /// After a cell edit in the model, the edited node's parameters are copied into the list
        /// item with the same child index. The model is then rebuilt from the list so both stay in
        /// step.
        /// </summary>
        void OnCommandValueChanged(object sender, EventArgs e)
        {
            if (sender.Equals(_model))
            {
                TreeTableModelEventArgs ttmArgs = e as TreeTableModelEventArgs;
                int index = ttmArgs.ChildIndex;

                ExecuteCommandNode execCommandNode = ttmArgs.Child as ExecuteCommandNode;
                ExecuteCommandItem execCommandItem = _executeCommandList[index];

                execCommandItem.Parameter1 = execCommandNode.Param1;
                execCommandItem.Parameter2 = execCommandNode.Param2;

                this._model.Load(_executeCommandList);
                UpdateColumnWidths(false);
            }
        }

        /// <summary>
        /// Appends a new item holding the identifier of the command chosen in the combo box, then
        /// reloads the model.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            ExecuteCommandItem execCommandItem = new ExecuteCommandItem();
            String sItem = comboBoxCommands.Items[comboBoxCommands.SelectedIndex].ToString();
            execCommandItem.Command = ExecuteCommandMapping.FindByName(sItem).Identifier;
            _executeCommandList.Add(execCommandItem);

            this._model.Load(_executeCommandList);
            UpdateColumnWidths(false);
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            Delete();

            this._model.Load(_executeCommandList);
            UpdateColumnWidths(false);
        }

        /// <summary>
        /// Moves the single selected item one row down. The index must be below Count - 1: with 3
        /// items, index 1 moves to 2, while index 2 is last and stays put. The list and the model
        /// get the same remove-and-insert at the same index, and then the moved row is focused and
        /// selected.
        /// </summary>
        private void buttonDown_Click(object sender, EventArgs e)
        {
            int nSelectionIndex = GetSelectionIndex();
            if (nSelectionIndex >= 0 && nSelectionIndex < _executeCommandList.Count - 1)
            {
                TreeTableViewNode viewNodeSrc = _treeTableView.GetNodeAtRow(nSelectionIndex);
                viewNodeSrc.Selected = false;
                ITreeTableNode modelNodeSrc = _treeTableView.GetModelNode(viewNodeSrc);

                ExecuteCommandItem execCommandItemSrc = _executeCommandList[nSelectionIndex];
                _executeCommandList.RemoveItem(nSelectionIndex);
                _executeCommandList.Insert(nSelectionIndex + 1, execCommandItemSrc);

                _model.Remove(modelNodeSrc as ExecuteCommandNode);
                _model.Insert(nSelectionIndex + 1, execCommandItemSrc.Command
                    , execCommandItemSrc.Parameter1, execCommandItemSrc.Parameter2);

                TreeTableViewNode viewNodeDst = _treeTableView.GetNodeAtRow(nSelectionIndex + 1);
                viewNodeDst.Focus(0);
                viewNodeDst.Selected = true;
            }
        }

        /// <summary>
        /// Mirror of buttonDown_Click. The test index &gt; 0 also rejects the -1 that
        /// GetSelectionIndex returns for no single selection.
        /// </summary>
        private void buttonUp_Click(object sender, EventArgs e)
        {
            int nSelectionIndex = GetSelectionIndex();
            if (nSelectionIndex > 0)
            {
                TreeTableViewNode viewNodeSrc = _treeTableView.GetNodeAtRow(nSelectionIndex);
                viewNodeSrc.Selected = false;
                ITreeTableNode modelNodeSrc = _treeTableView.GetModelNode(viewNodeSrc);

                ExecuteCommandItem execCommandItemSrc = _executeCommandList[nSelectionIndex];
                _executeCommandList.RemoveItem(nSelectionIndex);
                _executeCommandList.Insert(nSelectionIndex - 1, execCommandItemSrc);

                _model.Remove(modelNodeSrc as ExecuteCommandNode);
                _model.Insert(nSelectionIndex - 1, execCommandItemSrc.Command
                    , execCommandItemSrc.Parameter1, execCommandItemSrc.Parameter2);

                TreeTableViewNode viewNodeDst = _treeTableView.GetNodeAtRow(nSelectionIndex - 1);
                viewNodeDst.Focus(0);
                viewNodeDst.Selected = true;
            }
        }

        public ExecuteCommandList ExecuteCommandList
        {
            get
            {
                // Each item whose command is SaveRecipeAs or LoadRecipeFrom triggers adding the
                // visualization dialogs library, but only when no file open/save dialog was found
                // at construction. With two such items the call is made twice.
                for (int i = 0; i < _executeCommandList.Count; i++)
                {
                    ExecuteCommandItem command = _executeCommandList[i];
                    if (command.Command.Equals("SaveRecipeAs") || command.Command.Equals("LoadRecipeFrom"))
                        if(!_bFileDialogExist)
                            InputUtilities.AddVisuDialogsLibrary (_nProjectHandle, _gdObject);
                }
                return _executeCommandList;
            }
            set
            {
                _executeCommandList = value;
                if (_executeCommandList == null)
                    _executeCommandList = new ExecuteCommandList();

                // Reloading here shows the new list in the view and recomputes column widths.
                this._model.Load(_executeCommandList);
                UpdateColumnWidths(false);
            }
        }

        /// <summary>
        /// Does nothing until the window handle exists. Column 0 is set to 120 pixels only on the
        /// initial call, and columns 1 and 2 share the remaining width equally. Example: a view
        /// width of 500, scroll bar 17, 3D border 2 and column 0 at 120 gives (500 - 17 - 4 - 120)
        /// / 2 = 179 for each, with integer division dropping the remainder.
        /// </summary>
        private void UpdateColumnWidths(Boolean bInitial)
        {
            if (this.IsHandleCreated && _model != null)
            {
                if (bInitial)
                {
                    _treeTableView.Columns[0].Width = 120;
                }

                ColumnHeader ch = _treeTableView.Columns[1];
                ch.Width = _treeTableView.Columns[2].Width = (_treeTableView.Width
                    - SystemInformation.VerticalScrollBarWidth
                    - 2 * SystemInformation.Border3DSize.Width
                    - _treeTableView.Columns[0].Width) / 2;
            }

        }

        private void comboBoxCommands_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1 means nothing is selected, and the label is cleared. It is also
            // cleared when the name has no mapping.
            if (comboBoxCommands.SelectedIndex != -1)
            {
                String sItem = (string)comboBoxCommands.Items[comboBoxCommands.SelectedIndex];
                ExecuteCommandMappingItem execCommandItem = ExecuteCommandMapping.FindByName(sItem);
                if (execCommandItem != null )
                    _lblDescription.Text = execCommandItem.CommandDescription;
                else
                    _lblDescription.Text = String.Empty;
            }
            else
                _lblDescription.Text = String.Empty;
        }
        private const int PANEL_MARGIN = 6;

        private const String FILE_OPEN_SAVE_DIALOG = "FileOpenSave";

        /// <summary>
        /// Both arguments are ignored. The control is placed at a fixed point and sized by the
        /// scaling helper, with the inner panel inset by the margin.
        /// </summary>
        public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
        {
            this.Location = new Point(20, 30);
            this.Size = _scalingInfo.ResultingSize;
            _pnConfiguration.Size = _scalingInfo.ResultingSizeWithoutMargin;
            _pnConfiguration.Location = _scalingInfo.MarginAsLocation;
            this.BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Decodes the format built by GetPositionOffset. The upper 16 bits of ulow hold row *
        /// (ValueColumn + 1) + column, so division and remainder recover the two parts. Example
        /// with a divisor of 3: code 7 gives row 2, column 1.
        /// </summary>
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            int ulow = 0, uhigh = 0;
            PELTELOR.ElreVia.Controls.Controls.ControlPositionHelper.SplitPosition(lPositionOffset, out ulow, out uhigh);

            int upperPart = (int)(ulow & 0xFFFF0000) >> 16;

            int nRow = upperPart / (int)(PELTELOR.ElreVia.Controls.Controls.ControlPositionHelper.TreePosition.ValueColumn + 1);
            int nColumn = upperPart % (int)(PELTELOR.ElreVia.Controls.Controls.ControlPositionHelper.TreePosition.ValueColumn + 1);

            TreeTableViewNode nodeToFocus = _treeTableView.GetNodeAtRow(nRow);
            TreeTableViewNode[] nodesSelected = new TreeTableViewNode[_treeTableView.SelectedNodes.Count];
            _treeTableView.SelectedNodes.CopyTo(nodesSelected, 0);

            // The low 48 bits are the cursor offset inside the cell. The current selection is
            // cleared before the edit position is set.
            long lCursorStart = 0x0000FFFFFFFFFFFF & lPositionOffset;
            foreach (TreeTableViewNode node in nodesSelected)
                node.Selected = false;

            // set edit cursor position starting from this row and column down to all following nodes
            _treeTableView.SetEditPositionOffset(nodeToFocus, nColumn, lCursorStart, false);
        }

        /// <summary>
        /// Only a single selection produces a position; any other selection count returns 0.
        /// </summary>
        public long GetPositionOffset(Control control)
        {
            if (_treeTableView.SelectedNodes.Count == 1)
            {
                int nFocusedColumn = 0;
                TreeTableViewNode focusedNode = _treeTableView.GetFocusedNode(out nFocusedColumn);

                // Row and column are packed into one code: row 2, column 1 with a divisor of 3
                // gives 7. That code is shifted to bit 48, above the 48-bit edit offset.
                long lRow = (focusedNode.Index) * ((long)ControlPositionHelper.TreePosition.ValueColumn + 1) + nFocusedColumn;

                long lLow = _treeTableView.GetEditPositionOffset(focusedNode, nFocusedColumn);

                long lLow64 = lLow;
                long lResult = lLow64 | (lRow << 48);
                return lResult;
            }
            else
                return 0;
        }
        #endregion
    }
}

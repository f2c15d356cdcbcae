/*
 * Shows one connector's user parameters as an ordered list in a tree-table and lets the user add,
 * edit, delete and reorder them. Reload reads the parameters from the device configuration into a
 * fresh model, and every user action goes through SetProjectChange before it touches the model.
 * Save writes the rows back in their display order, and only when the save is committed and
 * something changed. Each parameter's uiLine is kept equal to its 1-based row position:
 * ChangeLineNumbers renumbers after inserts and deletes, while moves swap numbers and re-sort. The
 * two renderer classes grey out read-only rows and draw centered check images.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	[AssociatedOnlineHelpTopic("core_EthernetIP_Configuration_Editor.chm::/_enic_edt_target_user_parameter.htm")]
	[AssociatedOnlineHelpTopic("core_EthernetIP_Configuration_Editor.chm::/ethernetip_target_userparameter.htm")]
	public class ParameterEditorPage : UserControl, IEditorPage, IVisibleEditor, IEditorPageAppearance3
	{
		#region EditorPage implementation

		/// <summary>
		/// Frame that supplies connectors; its ParameterChanged event only sets _bReload, so the
		/// reload waits until the page is shown again.
		/// </summary>
		private IConnectorEditorFrame _ParentFrame = null;
		private int _ConnectorId;
		private CIPTargetEditorBase _editor;
		/// <summary>
		/// Filled by Reload and rebuilt from the current row order in Save.
		/// </summary>
		private List<CIPParameter> _parameterconfiglist = new List<CIPParameter>();
		/// <summary>
		/// Set by _ehParameterChanged and consumed by the IsHidden setter, which then calls Reload.
		/// </summary>
		private bool _bReload = false; // flags, if reload necessary
		/// <summary>
		/// True while Reload runs, so SetProjectChange neither marks the page changed nor lets a
		/// handler proceed.
		/// </summary>
		private bool _bReloadActive = false;
		/// <summary>
		/// Save writes to the configuration only while this is true; SetProjectChange sets it.
		/// </summary>
		private bool _bChanged = false; // flags, if line changed
		/// <summary>
		/// Set after an in-place cell edit is accepted, so the next KeyUp is ignored; a selection
		/// change clears it.
		/// </summary>
		private bool _bEditAccepted = false;
		/// <summary>
		/// Replaced by a new instance on every Reload.
		/// </summary>
		private EthernetIPParameterModel _model = null;
        private bool _isOnline;

		private System.ComponentModel.IContainer components;
		private Button _btEdit;
		private Button _btDelete;
		private Button _btNew;
		private Button _btMoveDown;
		private Button _btMoveUp;
		private TreeTableView _parametersTree;
		private Panel panel1;

		public ParameterEditorPage()
		{
			InitializeComponent();
		}

		// properties
		[System.ComponentModel.Browsable(false)]
		public Control Control { get { return this; } }
		[System.ComponentModel.Browsable(false)]
		public System.Drawing.Icon Icon { get { return null; } }
		[System.ComponentModel.Browsable(false)]
		public string PageName { get { return Strings.ParameterPageName; } }

		public CIPTargetEditorBase Editor
		{
			get { return _editor; }
			set { _editor = value; }
		}

		public IConnectorEditorFrame ConnectorEditorFrame
		{
			// A null value removes the handler from the current frame but keeps the field
			// referring to that frame. A non-null value is stored and subscribed without detaching
			// any earlier frame.
			set
			{
				if ((value == null) && (_ParentFrame != null))
				{
					_ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
					return;
				}
				if (value == null)
					return;
				_ParentFrame = value;
				_ParentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
			}
			get { return _ParentFrame; }
		}
		public int ConnectorId
		{
			get { return _ConnectorId; }
			set { _ConnectorId = value; }
		}

		/// Reloads the content of the frame. 
		public void Reload()
		{
			_bReloadActive = true;

			// A new model replaces the old one, so rows from a previous load are dropped rather
			// than merged.
			_model = new EthernetIPParameterModel(_parametersTree);
			_parametersTree.Model = _model;

			// Reads all user parameters of this page's connector from the device configuration, in
			// the order the model will show them.
			_parameterconfiglist = _editor.device.ReadAllUserParameterFromConfig(ConnectorEditorFrame.GetConnector(ConnectorId, false), true);
			foreach (CIPParameter parameter in _parameterconfiglist)
			{
				_model.AddParameterNode(parameter);
			}
			// Sets uiLine to row position plus one, overriding any line numbers stored in the
			// configuration.
			ChangeLineNumbers();
			if (_parametersTree.TopNode != null)
			{
				try
				{
					// Any exception raised while selecting the first row is ignored.
					_parametersTree.TopNode.Selected = true;
				}
				catch { }
			}
			else // list empty
			{
				// With no rows there is nothing to move, delete or edit.
				SwitchOnOffButtons(false);
			}
			AdjustColumnWidths();
			_bReloadActive = false;
		}

		public void Save(bool bCommit)
		{
			// Without a commit, or with no change since the last save, nothing is written.
			if (((bCommit == true) && (_bChanged == true)))
			{
				_bChanged = false;
				// The list is rebuilt from the tree, so the saved order is the displayed order;
				// rows that are not ParamNode give null and are skipped.
				_parameterconfiglist.Clear();
				int length = GetNodeCount();
				for (int i = 0; i < length; i++)
				{
					ParamNode node = GetNode(i);
					if (node != null)
					{
						_parameterconfiglist.Add(node.ItemData);
					}
				}
				_editor.device.SaveAllUserParameterToConfig(ConnectorEditorFrame.GetConnector(ConnectorId, true), _parameterconfiglist);
			}
		}
		#endregion
		#region private methods
		/// Set, if change.
		private bool SetProjectChange(object sender, EventArgs e)
		{
			// Returns false during Reload. Otherwise it marks the page changed, even if the
			// connector lookup fails, and returns whether the connector exists, which every caller
			// uses to decide whether to go on.
			if (_bReloadActive == false)
			{
				_bChanged = true;
				return (ConnectorEditorFrame.GetConnector(ConnectorId, true) != null);
			}
			return false;
		}

		private void AdjustColumnWidths()
		{
			for (int i = 0; i < _parametersTree.Columns.Count; ++i)
			{
				_parametersTree.AdjustColumnWidth(i, true);
			}
		}

		private void SwitchOnOffButtons(bool bOn)
		{
			// b becomes true if any selected parameter is read-only.
			bool b = false;

			ParamNode[] nodes = GetSelectedNodes();

			if (nodes != null)
			{
				for (int i = 0; i < nodes.Length; i++)
				{
					if (nodes[i].ItemData.bReadOnly)
						b = true;
				}
			}

			// The move buttons are enabled regardless of read-only rows. Delete is disabled if any
			// selected row is read-only, and Edit needs exactly one selected row that is not
			// read-only. The New button is never changed here.
			if (bOn == true)
			{
				_btMoveUp.Enabled = true;
				_btMoveDown.Enabled = true;

				_btDelete.Enabled = !b;
				if (_parametersTree.SelectedNodes.Count == 1)
					_btEdit.Enabled = !b;
				else
					_btEdit.Enabled = false;
			}
			else
			{
				_btMoveUp.Enabled = false;
				_btMoveDown.Enabled = false;
				_btDelete.Enabled = false;
				_btEdit.Enabled = false;
			}
		}
		#endregion
		#region Parameter Management
        // react on changing variables
		private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			_bReload = true;
		}
        // add a new parameter
		private void _btNew_Click(object sender, System.EventArgs e)
		{
			ParamSelect selDlg = new ParamSelect();
			// Passing null opens the dialog for choosing new parameters rather than editing one.
			selDlg.SetFormData(null, _editor);
			if (selDlg.ShowDialog(this) == DialogResult.OK)
			{
				if (SetProjectChange(sender, e))
				{
					int count = selDlg.GetNumberSelected();

					// multiple items were selected, add them all with ascending line numbers
					if (count > 1)
					{
						CIPParameter[] dataArray = selDlg.GetFormDataArray;
						// GetSelectedNode returns null when nothing is selected or the first
						// selected node is ReadOnly; in that case every item is appended.
						ParamNode node = GetSelectedNode();
						for (int i = 0; i < dataArray.Length; i++)
						{
							if (node == null) // new item to add to end of list
							{
								// Appended items get the line after the last row, for example 6
								// when five rows exist.
								dataArray[i].uiLine = (uint)(GetNodeCount() + 1);
								_model.AddParameterNode(dataArray[i]);
							}
							else
							{
								// Starting at the selected row, walks forward past read-only rows.
								// GetNode(uiLine) is the next row because uiLine is the 1-based
								// position. Example: with five rows, selected row 2 and row 3
								// read-only and row 4 not, line goes 2, 3, 4. The item is inserted
								// at index 3 and becomes row 4.
								uint line = node.ItemData.uiLine;
								while ((node != null) && (node.ItemData.bReadOnly == true)) //skip read-only items
								{
									if (node.ItemData.uiLine < _parametersTree.Nodes.Count)
									{
										node = GetNode((int)node.ItemData.uiLine);
									}
									else
									{
										// Running past the last row leaves line at count plus one,
										// so the insert lands at the end.
										node = null;
									}
									line++;
								}
								dataArray[i].uiLine = line;
								// Converts the 1-based line to the 0-based insert index.
								_model.InsertParameterNode((int)dataArray[i].uiLine - 1, dataArray[i]);
								// The next item goes directly after this one.
								ChangeLineNumbers();
								// The row after the new item becomes the next anchor, so the
								// selected items keep their dialog order. If the new item is last,
								// later items are appended.
								node = (dataArray[i].uiLine < GetNodeCount()) ? GetNode((int)dataArray[i].uiLine) : null;
							}
						}
						ChangeLineNumbers();
						// select last element added, (skip read-only parameters)
						SelectNode((int)dataArray[count - 1].uiLine - 1);
					}
					else // select parameter or single eip parameter
					{
						// Same placement rules as the multi-item path, for a single item.
						CIPParameter item = selDlg.GetFormData;
						ParamNode node = GetSelectedNode();
						if (node == null) // new item to add to end of list
						{
							item.uiLine = (uint)(GetNodeCount() + 1);
							_model.AddParameterNode(item);
						}
						else
						{
							uint line = node.ItemData.uiLine;
							while ((node != null) && (node.ItemData.bReadOnly == true)) // skip read-only items
							{
								if (node.ItemData.uiLine < _parametersTree.Nodes.Count)
								{
									node = GetNode((int)node.ItemData.uiLine);
								}
								else
								{
									node = null;
								}
								line++;
							}
							item.uiLine = line;
							_model.InsertParameterNode((int)item.uiLine - 1, item);
						}
						ChangeLineNumbers();
						// select new element, (skip read-only parameters)
						SelectNode((int)item.uiLine - 1);
					}
				}
			}
			// Runs even when the dialog was cancelled.
			AdjustColumnWidths();
		}
        // moves parameters up
		private void _btMoveUp_Click(object sender, System.EventArgs e)
		{
			ParamNode[] nodes = GetSelectedNodes();
			if (nodes != null)
			{
				CIPParameter item = null;
				if (SetProjectChange(sender, e))
				{
					for (int i = 0; i < nodes.Length; i++)
					{
						item = nodes[i].ItemData;
						if (item.uiLine > 1)
						{
							ParamNode node = GetNode((int)item.uiLine - 2);
							if (node == null)
							{
								// Returns without re-selecting if the row above cannot be read as
								// a ParamNode.
								return;
							}
							node.ItemData.uiLine++;
							item.uiLine--;
						}
						// The sort runs on every iteration, so the next swap sees the updated
						// positions.
						_model.Sort(null, true, new ComparerNode());
					}
					// select last set line number,
					// s.a. _btNew_Click
					for (int i = 0; i < nodes.Length; i++)
					{
						item = nodes[i].ItemData;
						if(item != null)
						{
							SelectNode((int)item.uiLine - 1);
						}
					}
				}
			}
		}
        // moves parameters down
		private void _btMoveDown_Click(object sender, System.EventArgs e)
		{
			ParamNode[] nodes = GetSelectedNodes();
			if (nodes != null)
			{
				if (SetProjectChange(sender, e))
				{
					// must be iterated backwards, because the node
					// behind the selection changes!
					CIPParameter item = null;
					for (int i = (nodes.Length - 1); i >= 0; --i)
					{
						item = nodes[i].ItemData;
						// The last row cannot move down; GetNode(uiLine) is the row below because
						// uiLine is 1-based.
						if (item.uiLine < GetNodeCount())
						{
							ParamNode node = GetNode((int)item.uiLine);
							if (node == null)
							{
								return;
							}
							node.ItemData.uiLine--;
							item.uiLine++;
							// Re-sorting after each swap keeps row positions equal to the swapped
							// line numbers.
							_model.Sort(null, true, new ComparerNode());
						}
					}
					// select last set line number,
					// s.a. _btNew_Click
					for (int i = 0; i < nodes.Length; i++)
					{
						item = nodes[i].ItemData;
						if(item != null)
						{
							SelectNode((int)item.uiLine - 1);
						}
					}
				}
			}
		}
        // delete selected parameters
		private void _btDelete_Click(object sender, System.EventArgs e)
		{
			ParamNode[] nodes = GetSelectedNodes();
			if (nodes != null)
			{
				// check if read-only (protected)
				bool b = false;
				// A single read-only row in the selection cancels the whole delete, without
				// asking.
				for (int i = 0; i < nodes.Length; i++)
				{
					if (nodes[i].ItemData.bReadOnly)
						b = true;
				}

				if(b == true)
				{
					return;
				}

				// ask if delete
				PromptResult res = APEnvironment.Engine.MessageService.Prompt(Strings.DeleteLine, PromptChoice.YesNo, PromptResult.Yes);
				if (res == PromptResult.Yes)
				{
					if (SetProjectChange(sender, e))
					{
						for (int i = 0; i < nodes.Length; i++)
						{
							if (nodes[i].ItemData.bReadOnly == false) // delete only non-protected
							{
								_model.RemoveNode(nodes[i]);
							}
						}

						// Closes the gaps left by the removed rows.
						ChangeLineNumbers();
						// select element before deleted line
						SelectNode((int)nodes[0].ItemData.uiLine - 1);
					}
				}
			}
		}
        // edit a parameter
		private void _btEdit_Click(object sender, System.EventArgs e)
		{
			ParamNode node = GetSelectedNode();
			if (node != null)
			{
				// The page is marked changed before the dialog opens, so cancelling still leaves
				// it changed.
				if (SetProjectChange(sender, e))
				{
					CIPParameter item = node.ItemData;
					if (item.bReadOnly == true)
					{
						// can't do this - protected
						return;
					}
					ParamSelect selDlg = new ParamSelect();
					selDlg.SetFormData(item, _editor);
					if (selDlg.ShowDialog(this) == DialogResult.OK)
					{
						// The dialog's result object replaces the row's data, and renumbering
						// gives it the row's line number.
						node.ItemData = selDlg.GetFormData;
						ChangeLineNumbers();
						try
						{
							// RaiseChanged redraws the edited row; finally ensures EndUpdate runs
							// even if RaiseChanged throws.
							_parametersTree.BeginUpdate();
							_model.RaiseChanged(node);
						}
						finally
						{
							_parametersTree.EndUpdate();
						}
					}
				}
			}
		}
        // react on double click; start edit method
		private void _parametersTree_DoubleClick(object sender, System.EventArgs e)
		{
			if (GetSelectedNode() != null)
				_btEdit_Click(sender, e);
		}
        // react on edit of device
		private void _parametersTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
		{ // change data, but no _btEdit_Click !
			// An in-place cell edit has already changed the data, so it only needs to be recorded
			// as a change.
			SetProjectChange(sender, e);
			_bEditAccepted = true;
		}
        // Key-Events
		private void _parametersTree_KeyUp(object sender, KeyEventArgs e)
		{
			// Ignores the first key release after an accepted edit, so the key that ended the edit
			// is not taken as Delete.
			if (_bEditAccepted == true)
			{
				_bEditAccepted = false;
				return;
			}
			if (e.KeyCode == Keys.Delete)
			{
				_btDelete_Click(sender, new EventArgs());
			}
		}
        // keypresses
		private void _parametersTree_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter opens the edit dialog, and Handled stops further handling of the key.
			if (e.KeyChar == '\r')
			{
				_btEdit_Click(sender, new EventArgs());
				e.Handled = true;
			}
		}
		
		private void _parametersTree_SelectionChanged(object sender, EventArgs e)
		{
			// Also null when the first selected node is ReadOnly, which disables all four buttons.
			if (GetSelectedNode() != null)
			{
				SwitchOnOffButtons(true);
			}
			else
			{
				SwitchOnOffButtons(false);
			}
			// A selection change ends the wait for the key release that follows an in-place edit.
			_bEditAccepted = false;
		}

		private ParamNode GetSelectedNode()
		{
			ParamNode node = null;

			if (_parametersTree.SelectedNodes.Count == 0)
				return null;

			try
			{
				// Only the first selected row is used. A ReadOnly node, or any exception while
				// reading it, gives null.
				TreeTableViewNode item = _parametersTree.SelectedNodes[0];
				node = (ParamNode)(_parametersTree.GetModelNode(item));
				if (node.ReadOnly == true) // no modification
					return null;
			}
			catch
			{
				return null;
			}
			return node;
		}

		private ParamNode[] GetSelectedNodes()
		{
			int i;

			// Returns null rather than an empty array when nothing is selected; every caller
			// checks for null.
			if (_parametersTree.SelectedNodes.Count == 0)
				return null;

			ParamNode[] nodes = new ParamNode[_parametersTree.SelectedNodes.Count];

			for (i = 0; i < _parametersTree.SelectedNodes.Count; i++)
			{
				nodes[i] = (ParamNode)(_parametersTree.GetModelNode(_parametersTree.SelectedNodes[i]));
			}
			return nodes;
		}

		private ParamNode GetNode(int iIndex)
		{
			TreeTableViewNode item = _parametersTree.Nodes[iIndex];
			// iIndex is 0-based; a model node that is not a ParamNode gives null.
			return (_parametersTree.GetModelNode(item) as ParamNode);
		}

		private int GetNodeCount()
		{
			return _parametersTree.Nodes.Count;
		}

		private void SelectNode(int iIndex)
		{
			try
			{
				// An index past the last row, or an exception while selecting, disables the
				// buttons instead of selecting.
				if (_parametersTree.Nodes.Count > iIndex)
				{
					_parametersTree.Nodes[iIndex].Selected = true;
					_parametersTree.Nodes[iIndex].EnsureVisible(0);
				}
				else
					SwitchOnOffButtons(false);
			}
			catch
			{
				SwitchOnOffButtons(false);
			}
		}

		private void ChangeLineNumbers()
		{
			for (int i = 0; i < GetNodeCount(); i++)
			{
				// Example: after inserting at index 1 into three rows, the rows get 1, 2, 3, 4.
				// Invalidate then redraws the line column.
				GetNode(i).ItemData.uiLine = (uint)(i + 1);
			}
			_model.Invalidate();
		}

		private void _parametersTree_Leave(object sender, System.EventArgs e)
		{
			if (_parametersTree.SelectedNodes != null)
			{
				if (_parametersTree.SelectedNodes.Count > 0)
				{
					_parametersTree.Nodes[0].Focus(0); // für alten Delediting Mechanismus
				}
			}
		}

        #region IVisibleEditor Members

        private bool _bIsHidden = true;
		/// <summary>
		/// Starts hidden. Showing the page while a reload is pending clears the flag and reloads
		/// once.
		/// </summary>
		public bool IsHidden { get { return _bIsHidden; } set { _bIsHidden = value; if (_bIsHidden == false && _bReload == true) { _bReload = false; Reload(); } } }

		#endregion
        #endregion
        #region IEditorPageAppearance3 Members

        public IList<System.Windows.Forms.Control> OnlineModeExcludeList
        {
            // The page has no online mode, so there is nothing to exclude.
            get { return null; }
        }

        public bool IsOnline
        {
            // The value is only stored.
            set { _isOnline = value; }
        }

        public bool HasOnlineMode
        {
            get { return false; }
        }
        #endregion

        #region IEditorPageAppearance Members
        public string PageIdentifier
        {
            // Fixed identifier of this page.
            get { return "ParameterEditorPage"; }
        }
        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tree allows multiple selection and immediate in-place editing; all button and tree
        /// event handlers are connected here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterEditorPage));
            this._btEdit = new System.Windows.Forms.Button();
            this._btDelete = new System.Windows.Forms.Button();
            this._btNew = new System.Windows.Forms.Button();
            this._btMoveDown = new System.Windows.Forms.Button();
            this._btMoveUp = new System.Windows.Forms.Button();
            this._parametersTree = new TreeTableView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btEdit
            // 
            resources.ApplyResources(this._btEdit, "_btEdit");
            this._btEdit.Name = "_btEdit";
            this._btEdit.Click += new System.EventHandler(this._btEdit_Click);
            // 
            // _btDelete
            // 
            resources.ApplyResources(this._btDelete, "_btDelete");
            this._btDelete.Name = "_btDelete";
            this._btDelete.Click += new System.EventHandler(this._btDelete_Click);
            // 
            // _btNew
            // 
            resources.ApplyResources(this._btNew, "_btNew");
            this._btNew.Name = "_btNew";
            this._btNew.UseVisualStyleBackColor = true;
            this._btNew.Click += new System.EventHandler(this._btNew_Click);
            // 
            // _btMoveDown
            // 
            resources.ApplyResources(this._btMoveDown, "_btMoveDown");
            this._btMoveDown.Name = "_btMoveDown";
            this._btMoveDown.Click += new System.EventHandler(this._btMoveDown_Click);
            // 
            // _btMoveUp
            // 
            resources.ApplyResources(this._btMoveUp, "_btMoveUp");
            this._btMoveUp.Name = "_btMoveUp";
            this._btMoveUp.Click += new System.EventHandler(this._btMoveUp_Click);
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
            this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = true;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = false;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = true;
            this._parametersTree.Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OnlyWhenFocused = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = true;
            this._parametersTree.ToggleOnDblClk = false;
            this._parametersTree.AfterEditAccepted += new TreeTableViewEditEventHandler(this._parametersTree_AfterEditAccepted);
            this._parametersTree.SelectionChanged += new System.EventHandler(this._parametersTree_SelectionChanged);
            this._parametersTree.DoubleClick += new System.EventHandler(this._parametersTree_DoubleClick);
            this._parametersTree.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._parametersTree_KeyPress);
            this._parametersTree.KeyUp += new System.Windows.Forms.KeyEventHandler(this._parametersTree_KeyUp);
            this._parametersTree.Leave += new System.EventHandler(this._parametersTree_Leave);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._btNew);
            this.panel1.Controls.Add(this._btMoveDown);
            this.panel1.Controls.Add(this._btMoveUp);
            this.panel1.Controls.Add(this._btDelete);
            this.panel1.Controls.Add(this._parametersTree);
            this.panel1.Controls.Add(this._btEdit);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // ParameterEditorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel1);
            this.Name = "ParameterEditorPage";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #region Sort Class for Parameterlist
        /// <summary>
        /// Sorting class for the node list.
        /// </summary>
        private class ComparerNode : System.Collections.IComparer
        {
            /// <summary>
            /// Compares two nodes
            /// </summary>
            /// <param name="x">node 1</param>
            /// <param name="y">node 2</param>
            public int Compare(object x, object y)
            {
                try
                {
                    // Orders rows ascending by uiLine. A failed cast or any other exception makes
                    // the two nodes compare as equal.
                    ParamNode nodeX = (ParamNode)x;
                    ParamNode nodeY = (ParamNode)y;

                    if (nodeX.ItemData.uiLine == nodeY.ItemData.uiLine)
                        return 0;
                    else if (nodeX.ItemData.uiLine < nodeY.ItemData.uiLine)
                        return -1;
                    else
                        return 1;
                }
                catch
                {
                    return 0;
                }
            }
        }
        #endregion
    }

    #region Custom Rendering Classes
    /// <summary>
    /// Renderer with foreground color for read-only parameters.
    /// </summary>
    internal class MyLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Shared default instance, returned by NormalString, which hides the base property of the
        /// same name.
        /// </summary>
        static ITreeTableViewRenderer s_normalString = new MyLabelTreeTableViewRenderer(false);
        /// <summary>
        /// Constructor.
        /// </summary>
        public MyLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }
        /// <summary>
        /// Foreground color for read-only parameters.
        /// </summary>
        protected override System.Drawing.Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // Text is drawn in a much lighter shade of the view's fore color when the node is
            // ReadOnly or its parameter is read-only; a new brush is created on each call.
            ParamNode p = node.View.GetModelNode(node) as ParamNode;
            if (p != null)
            {
                if (p.ReadOnly == true || p.ItemData.bReadOnly == true)
                    return new System.Drawing.SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
            }
            return base.GetForeColorBrush(node, nColumnIndex);
        }

        /// <summary>
        /// Returns the default instance.
        /// </summary>
        public new static ITreeTableViewRenderer NormalString
        {
            get { return s_normalString; }
        }
    }

    /// <summary>
    /// Renderer to display check boxes to enable or disable parameter reading
    /// </summary>
    internal class MyCheckBoxTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
    {
        /// <summary>
        /// Both check images are loaded once from the resources next to TreeTableView.
        /// </summary>
        private static Image s_checkedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Checked.bmp", Point.Empty);
        private static Image s_uncheckedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Unchecked.bmp", Point.Empty);

        /// <summary>
        /// Draws a CheckBox indicator
        /// </summary>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // Only bool cell values are drawn; any other value leaves the cell empty.
            object o = node.CellValues[nColumnIndex];
            Rectangle r = node.GetBounds(nColumnIndex, CellBoundsPortion.TextOnly);
            // draw the check image
            if (o is bool)
            {
                Image img = ((bool)o) ? s_checkedImage : s_uncheckedImage;
                // Centers the image in the text bounds. Example: a 40-pixel-wide cell and a
                // 13-pixel image give a left edge 13 pixels in.
                g.DrawImageUnscaled(img, r.Left + (r.Width - img.Width) / 2, r.Top + (r.Height - img.Height) / 2, img.Width, img.Height);
                ParamNode param = node.View.GetModelNode(node) as ParamNode;
                if (param != null && param.ReadOnly == true)
                {
                    // An overlay of the background color at alpha 160 greys out the check image
                    // for ReadOnly nodes.
                    using (Brush brush = new System.Drawing.SolidBrush(Color.FromArgb(160, node.View.BackColor)))
                    {
                        g.FillRectangle(brush, r.Left + (r.Width - img.Width) / 2, r.Top + (r.Height - img.Height) / 2, img.Width, img.Height);
                    }
                }
            }
        }
        /// <summary>
        /// Shared default instance, returned by CheckBox, which hides the base property of the same
        /// name.
        /// </summary>
        private static ITreeTableViewRenderer s_checkBox = new MyCheckBoxTreeTableViewRenderer();
        /// <summary>
        /// Returns the default instance.
        /// </summary>
        public new static ITreeTableViewRenderer CheckBox
        {
            get { return s_checkBox; }
        }
    }
    #endregion
}

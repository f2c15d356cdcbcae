/*
 * Implements the navigator view as a user control that wires a TreeTableView to a TreeTableModel.
 * The model holds the project's objects and does copy, paste, delete and drag and drop, while the
 * control maps view nodes to model nodes and turns mouse, key and toolbar input into model calls
 * and its own events. The model's lengthy operations are counted so the view stops repainting
 * until the outermost one ends, and queued node updates are processed whenever the application is
 * idle. Dispose must run to detach the idle handler and the model's events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// The navigator view: a tree table view over a TreeTableModel that shows the objects of one
	/// structured view of a project, with the selection, default action, context menu, rename,
	/// clipboard and drag and drop of the objects.
	/// </summary>
	[TypeGuid("{37311807-6228-42fd-8258-23B4C2669F54}")]
	public class NavigatorControl : UserControl, INavigatorControl7
	{
		/// <summary>
		/// Guids of the standard edit commands that this view answers in CanExecuteStandardCommand
		/// and ExecuteStandardCommand.
		/// </summary>
		private static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		private static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		private static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
		private static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		private static readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");

		private TreeTableView _view;
		private TreeTableModel _model;
		private ObjectNodeRenderer _renderer;
		private ToolStrip _tools;
		private ToolStripButton _sortByTypeButton;
		private ToolStripButton _sortAscendingButton;
		private Icon _smallIcon;
		private Icon _largeIcon;
		private string _stCaption = string.Empty;
		private DockingPosition _defaultDockingPosition;
		private DockingPosition _possibleDockingPositions;
		private Guid _persistenceGuid;
		private bool _bEnablePerformAction;
		private bool _bShowMenuSortType = true;
		/// <summary>
		/// Nesting depth of the model's lengthy operations; the view is in update mode while it is
		/// above zero.
		/// </summary>
		private int _nLengthyOperations;

		public event EventHandler PerformAction;
		public event EventHandler SelectionChanged;
		public event EventHandler PopupContextMenu;
		public event EventHandler FocusEnter;

		public NavigatorControl()
		{
			_model = new TreeTableModel(this);
			// The explicit cast requires the renderer of column 0 to be an ObjectNodeRenderer; it
			// is kept to find action buttons on mouse down.
			_renderer = (ObjectNodeRenderer)_model.GetColumnRenderer(0);

			_view = new TreeTableView();
			_view.Dock = DockStyle.Fill;
			_view.HeaderStyle = ColumnHeaderStyle.None;
			_view.ShowLines = true;
			_view.ShowPlusMinus = true;
			_view.ShowRootLines = true;
			_view.AllowDrop = true;
			_view.KeepColumnWidthsAdjusted = true;
			_view.Model = _model;
			_view.SelectionChanged += OnViewSelectionChanged;
			_view.DoubleClick += OnViewDoubleClick;
			_view.KeyDown += OnViewKeyDown;
			_view.MouseDown += OnViewMouseDown;
			_view.MouseUp += OnViewMouseUp;
			_view.MouseMove += OnViewMouseMove;
			_view.GotFocus += OnViewGotFocus;
			_view.NodeDrag += OnViewNodeDrag;
			_view.DragOver += OnViewDragOver;
			_view.DragDrop += OnViewDragDrop;

			_sortByTypeButton = new ToolStripButton(Strings.SortByType) { CheckOnClick = true };
			// Each toolbar button and its sort property feed each other: the property setter sets
			// Checked back to the same value, so no second change event follows and the exchange
			// stops there.
			_sortByTypeButton.CheckedChanged += delegate { SortByType = _sortByTypeButton.Checked; };
			_sortAscendingButton = new ToolStripButton(Strings.SortAscending) { CheckOnClick = true };
			_sortAscendingButton.CheckedChanged += delegate { SortAscending = _sortAscendingButton.Checked; };
			// Items added to the strip, not handed to its constructor: Mono's constructor shows none.
			_tools = new ToolStrip();
			_tools.Items.AddRange(new ToolStripItem[] { _sortByTypeButton, _sortAscendingButton });
			_tools.Dock = DockStyle.Top;
			_tools.GripStyle = ToolStripGripStyle.Hidden;
			_tools.Visible = false;

			Controls.Add(_view);
			Controls.Add(_tools);

			_model.BeginLengthyOperation += OnModelBeginLengthyOperation;
			_model.EndLengthyOperation += OnModelEndLengthyOperation;
			_model.AfterRefill += OnModelAfterRefill;
			// The model starts listening to events only after the view and the handlers above are
			// in place.
			_model.AttachToEvents();
			// Application.Idle is a static event, so this handler keeps the control alive until
			// Dispose removes it.
			Application.Idle += OnApplicationIdle;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Application.Idle -= OnApplicationIdle;
				_model.DetachFromEvents();
				// A closed navigator shows no project any more (-2: no content).
				_model.SetContent(-2, Guid.Empty, null, null);
			}
			base.Dispose(disposing);
		}

		internal TreeTableModel Model
		{
			get { return _model; }
		}

		#region IView

		public Control Control
		{
			get { return this; }
		}

		public Control[] Panes
		{
			get { return new Control[] { _view }; }
		}

		public string Caption
		{
			get { return _stCaption; }
		}

		public string Description
		{
			get { return _stCaption; }
		}

		public Icon SmallIcon
		{
			get { return _smallIcon; }
		}

		public Icon LargeIcon
		{
			get { return _largeIcon; }
		}

		public DockingPosition DefaultDockingPosition
		{
			get { return _defaultDockingPosition; }
		}

		public DockingPosition PossibleDockingPositions
		{
			get { return _possibleDockingPositions; }
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// Copy, cut and delete need a writable navigator and at least one selected object
			// node; paste is decided by the model.
			if (commandGuid == GUID_EDITCOPY)
				return !ReadOnly && SelectedObjectNodes.Length > 0;
			if (commandGuid == GUID_EDITCUT || commandGuid == GUID_EDITDELETE)
				return !ReadOnly && SelectedObjectNodes.Length > 0;
			if (commandGuid == GUID_EDITPASTE)
				return _model.CanPaste;
			if (commandGuid == GUID_EDITSELECTALL)
				return MultiSelect;
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == GUID_EDITCOPY)
			{
				_model.Copy(SelectedObjectNodes);
			}
			else if (commandGuid == GUID_EDITCUT)
			{
				// Cut reads the selection once, copies those nodes and then deletes the same
				// nodes.
				ObjectNode[] nodes = SelectedObjectNodes;
				_model.Copy(nodes);
				_model.Delete(nodes);
			}
			else if (commandGuid == GUID_EDITPASTE)
			{
				ObjectNode[] nodes = SelectedObjectNodes;
				bool bHasBeenEffective;
				// Paste goes to the first selected node, or to null when nothing is selected;
				// whether it had an effect is not used here.
				_model.Paste(nodes.Length > 0 ? nodes[0] : null, out bHasBeenEffective);
			}
			else if (commandGuid == GUID_EDITDELETE)
			{
				_model.Delete(SelectedObjectNodes);
			}
			else if (commandGuid == GUID_EDITSELECTALL && MultiSelect)
			{
				// Select all marks every view node, at any depth.
				foreach (TreeTableViewNode viewNode in AllViewNodes(_view.Nodes))
					viewNode.Selected = true;
			}
		}

		#endregion

		#region INavigatorControl

		public ISVNode[] SelectedSVNodes
		{
			get
			{
				// Maps each selected object node to its project model node and keeps only those
				// that have a structured view node, so the result can be shorter than the
				// selection.
				return SelectedObjectNodes.Select(node => _model.GetPMNode(node.ObjectGuid))
					.Where(pmNode => pmNode != null && pmNode.SVNode != null)
					.Select(pmNode => pmNode.SVNode).ToArray();
			}
			set
			{
				// A null value clears the selection. The guids go into a set so an object listed
				// twice is selected once, and objects without a view node are skipped.
				HashSet<Guid> objectGuids = new HashSet<Guid>((value ?? new ISVNode[0]).Select(svNode => svNode.ObjectGuid));
				_view.DeselectAll();
				foreach (Guid objectGuid in objectGuids)
				{
					ObjectNode node = _model.GetObjectNode(objectGuid);
					TreeTableViewNode viewNode = node != null ? _view.GetViewNode(node) : null;
					if (viewNode != null)
					{
						viewNode.Selected = true;
						viewNode.EnsureVisible(0);
					}
				}
			}
		}

		public ISVNode[] AllSVNodes
		{
			get
			{
				LList<ISVNode> svNodes = new LList<ISVNode>();
				// An empty navigator, with no top-level node, gives an empty array.
				if (_model.TopLevelNode != null)
					CollectSVNodes(_model.TopLevelNode, svNodes);
				return svNodes.ToArray();
			}
		}

		public int ProjectHandle
		{
			get { return _model.GetEffectiveProjectHandle(); }
		}

		public Guid StructuredViewGuid
		{
			get { return _model.StructuredViewGuid; }
		}

		public object CallbackData
		{
			get { return _model.CallbackData; }
		}

		public bool ReadOnly
		{
			get { return _model.ReadOnly; }
			set
			{
				_model.ReadOnly = value;
				_view.ReadOnly = value;
			}
		}

		public bool MultiSelect
		{
			get { return _view.MultiSelect; }
			set { _view.MultiSelect = value; }
		}

		public bool SortByType
		{
			get { return _model.SortByType; }
			set
			{
				// The model sorts again only when the order really changes, but the button is
				// always updated to match.
				if (value != _model.SortByType)
				{
					_model.SortByType = value;
					_model.Sort();
				}
				_sortByTypeButton.Checked = value;
			}
		}

		public bool SortAscending
		{
			get { return _model.SortAscending; }
			set
			{
				if (value != _model.SortAscending)
				{
					_model.SortAscending = value;
					_model.Sort();
				}
				_sortAscendingButton.Checked = value;
			}
		}

		public bool ShowTools
		{
			get { return _tools.Visible; }
			set { _tools.Visible = value; }
		}

		public bool ShowMenuSortType
		{
			get { return _bShowMenuSortType; }
			set
			{
				_bShowMenuSortType = value;
				_sortByTypeButton.Visible = value;
			}
		}

		public bool EnablePerformAction
		{
			get { return _bEnablePerformAction; }
			set { _bEnablePerformAction = value; }
		}

		public Guid PersistenceGuid
		{
			get { return _persistenceGuid; }
			set { _persistenceGuid = value; }
		}

		void INavigatorControl.Focus()
		{
			_view.Focus();
		}

		public void UpdateNodes(Guid[] objectGuids)
		{
			_model.UpdateNodes(objectGuids);
		}

		public void Refill()
		{
			_model.Refill();
		}

		public void SetContent(int nProjectHandle, Guid structuredViewGuid, NavigatorControlFilterCallback callback, object callbackData)
		{
			_model.SetContent(nProjectHandle, structuredViewGuid, callback, callbackData);
		}

		public void SetAppearance(Icon smallIcon, Icon largeIcon, string stCaption, DockingPosition defaultDockingPosition, DockingPosition possibleDockingPositions, NavigatorRenderingCallback renderingCallback, object renderingCallbackData)
		{
			_smallIcon = smallIcon;
			_largeIcon = largeIcon;
			// A null caption becomes empty; the caption also serves as the control's Text and its
			// Description.
			_stCaption = stCaption ?? string.Empty;
			Text = _stCaption;
			_defaultDockingPosition = defaultDockingPosition;
			_possibleDockingPositions = possibleDockingPositions;
			_model.SetRenderingCallback(renderingCallback, renderingCallbackData);
		}

		#endregion

		#region INavigatorControl5..7

		public IProjectModelProvider ProjectModelProvider
		{
			get { return _model.ProjectModelProvider; }
			set { _model.ProjectModelProvider = value; }
		}

		public bool UpdateGlobalSelection
		{
			get { return true; }
		}

		public NavigatorControlAddObjectFilterCallback AddObjectFilterCallback
		{
			get { return _model.AddObjectFilterCallback; }
			set { _model.AddObjectFilterCallback = value; }
		}

		#endregion

		#region Helpers

		private ObjectNode[] SelectedObjectNodes
		{
			get
			{
				// View nodes whose model node is not an ObjectNode are dropped.
				return _view.SelectedNodes.Select(viewNode => _view.GetModelNode(viewNode)).OfType<ObjectNode>().ToArray();
			}
		}

		/// <summary>
		/// Depth-first, parents before children, over object nodes only; a child that is not an
		/// ObjectNode is skipped together with its whole subtree.
		/// </summary>
		private void CollectSVNodes(ITreeTableNode node, LList<ISVNode> svNodes)
		{
			for (int i = 0; i < node.ChildCount; i++)
			{
				ObjectNode child = node.GetChild(i) as ObjectNode;
				if (child == null)
					continue;
				IProjectModelNode pmNode = _model.GetPMNode(child.ObjectGuid);
				if (pmNode != null && pmNode.SVNode != null)
					svNodes.Add(pmNode.SVNode);
				CollectSVNodes(child, svNodes);
			}
		}

		/// <summary>
		/// Yields each node before its descendants, depth-first, with one recursive enumerator per
		/// child.
		/// </summary>
		private static IEnumerable<TreeTableViewNode> AllViewNodes(IEnumerable<TreeTableViewNode> viewNodes)
		{
			foreach (TreeTableViewNode viewNode in viewNodes)
			{
				yield return viewNode;
				for (int i = 0; i < viewNode.Nodes.Count; i++)
				{
					foreach (TreeTableViewNode child in AllViewNodes(new TreeTableViewNode[] { viewNode.Nodes[i] }))
						yield return child;
				}
			}
		}

		private ITreeTableNode GetModelNodeAt(Point clientPoint)
		{
			TreeTableViewNode viewNode = _view.GetNodeAt(clientPoint.X, clientPoint.Y);
			return viewNode != null ? _view.GetModelNode(viewNode) : null;
		}

		private void RaisePerformAction()
		{
			// Double click and Enter raise PerformAction only when it is enabled, has a subscriber
			// and at least one object node is selected.
			if (_bEnablePerformAction && PerformAction != null && SelectedObjectNodes.Length > 0)
				PerformAction(this, EventArgs.Empty);
		}

		private void RaisePopupContextMenu()
		{
			if (PopupContextMenu != null)
				PopupContextMenu(this, EventArgs.Empty);
		}

		#endregion

		#region Event handlers

		private void OnApplicationIdle(object sender, EventArgs e)
		{
			_model.ProcessQueuedNodesToUpdate();
		}

		private void OnModelBeginLengthyOperation(object sender, EventArgs e)
		{
			// Only the first of nested begins starts the view's update mode.
			if (_nLengthyOperations++ == 0)
				_view.BeginUpdate();
		}

		private void OnModelEndLengthyOperation(object sender, EventArgs e)
		{
			// The outermost end leaves update mode; an unmatched end at zero is ignored, so the
			// count never goes negative.
			if (_nLengthyOperations > 0 && --_nLengthyOperations == 0)
				_view.EndUpdate();
		}

		private void OnModelAfterRefill(object sender, EventArgs e)
		{
			// The project row starts expanded, so the top-level objects are shown.
			if (_model.TopLevelNode != null)
			{
				TreeTableViewNode viewNode = _view.GetViewNode(_model.TopLevelNode);
				if (viewNode != null)
					viewNode.Expand();
			}
		}

		private void OnViewSelectionChanged(object sender, EventArgs e)
		{
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		private void OnViewGotFocus(object sender, EventArgs e)
		{
			if (FocusEnter != null)
				FocusEnter(this, EventArgs.Empty);
		}

		private void OnViewDoubleClick(object sender, EventArgs e)
		{
			RaisePerformAction();
		}

		private void OnViewKeyDown(object sender, KeyEventArgs e)
		{
			// Enter starts the default action, and F2 renames the focused object node in column 0
			// unless the navigator is read-only. The Applications key or Shift+F10 opens the
			// context menu. Handled keys are marked so they go no further.
			if (e.KeyCode == Keys.Enter)
			{
				RaisePerformAction();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.F2 && !ReadOnly)
			{
				int nColumn;
				TreeTableViewNode viewNode = _view.GetFocusedNode(out nColumn);
				if (viewNode != null && _view.GetModelNode(viewNode) is ObjectNode)
					viewNode.BeginEdit(0);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Apps || (e.KeyCode == Keys.F10 && e.Shift))
			{
				RaisePopupContextMenu();
				e.Handled = true;
			}
		}

		private void OnViewMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;
			int nColumn;
			TreeTableViewNode viewNode = _view.GetNodeAt(e.X, e.Y, out nColumn);
			if (viewNode == null || nColumn != 0)
				return;
			// A left press on column 0 runs the action button under the pointer; a negative index
			// means no button was hit.
			int nButton = _renderer.GetActionButtonAt(viewNode, 0, e.Location);
			if (nButton >= 0)
			{
				ObjectNodeData data = (ObjectNodeData)viewNode.CellValues[0];
				// A node without an object guid passes a null stub to the button's callback.
				IMetaObjectStub mos = data.ObjectGuid != Guid.Empty ? APEnvironment.ObjectMgr.GetMetaObjectStub(data.ProjectHandle, data.ObjectGuid) : null;
				data.ActionButtonExecuteCallbacks[nButton](this, mos);
			}
		}

		private void OnViewMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
				return;
			TreeTableViewNode viewNode = _view.GetNodeAt(e.X, e.Y);
			// A right click on an unselected node makes it the only selection before the menu
			// opens; on a selected node the whole selection is kept.
			if (viewNode != null && !viewNode.Selected)
			{
				_view.DeselectAll();
				viewNode.Selected = true;
			}
			RaisePopupContextMenu();
		}

		private void OnViewMouseMove(object sender, MouseEventArgs e)
		{
			// Repaints only when the model reports that the hovered node changed.
			if (_model.SetHoveredNode(GetModelNodeAt(e.Location)))
				_view.Invalidate();
		}

		private void OnViewNodeDrag(object sender, TreeTableViewDragEventArgs e)
		{
			ObjectNode[] nodes = SelectedObjectNodes;
			if (nodes.Length == 0)
				return;
			// The model builds the drag data; a null result starts no drag.
			IDataObject data = _model.NodesDrag(nodes);
			if (data != null)
				_view.DoDragDrop(data, DragDropEffects.Move | DragDropEffects.Copy);
		}

		private void OnViewDragOver(object sender, DragEventArgs e)
		{
			// Drag coordinates come in screen space and are converted to the view's client space
			// before hit testing.
			ITreeTableNode target = GetModelNodeAt(_view.PointToClient(new Point(e.X, e.Y)));
			bool bAllowMove, bAllowCopy, bForeignData;
			_model.DragOver(target, e.Data, out bAllowMove, out bAllowCopy, out bForeignData);
			// Without key-state bit 8, a drop moves when moving is allowed. With the bit, or when
			// moving is not allowed, it copies if copying is allowed, and otherwise nothing is
			// accepted; for example, move allowed, copy not allowed and the bit set gives None.
			bool bCopy = (e.KeyState & 8) != 0;
			if (bAllowMove && !bCopy)
				e.Effect = DragDropEffects.Move;
			else if (bAllowCopy)
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.None;
		}

		private void OnViewDragDrop(object sender, DragEventArgs e)
		{
			ITreeTableNode target = GetModelNodeAt(_view.PointToClient(new Point(e.X, e.Y)));
			bool bHasBeenEffective;
			// The drop counts as a move only if the effect chosen during drag over was Move.
			Guid[] objectGuids = _model.DragDrop(target, e.Data, e.Effect == DragDropEffects.Move, out bHasBeenEffective);
			// After an effective drop, the selection switches to the objects the model returns,
			// skipping those without a view node.
			if (bHasBeenEffective && objectGuids != null)
			{
				_view.DeselectAll();
				foreach (Guid objectGuid in objectGuids)
				{
					ObjectNode node = _model.GetObjectNode(objectGuid);
					TreeTableViewNode viewNode = node != null ? _view.GetViewNode(node) : null;
					if (viewNode != null)
						viewNode.Selected = true;
				}
			}
		}

		#endregion
	}
}

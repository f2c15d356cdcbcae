using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// The CFC editor control: the host of the chart's adapter (its canvas) and of the page list.
	/// It edits one implementation object, performs the actions of the editor commands on it and
	/// keeps them for undo; the commands ask the adapter's executors whether they can run. In a POU
	/// editor it edits a copy of the POU's body and stores each change through the object manager.
	/// </summary>
	internal class CFCEditor : UserControl, IHost, IEditor
	{
		private IEditorView _hostView;
		private readonly MessageIndicationController _messageIndicationController = new MessageIndicationController();
		private readonly Stack<List<IUndoableAction>> _undoStack = new Stack<List<IUndoableAction>>();
		private List<IUndoableAction> _compound;
		private int _nCompoundDepth;
		private GfxEdAdapter _adapter;
		private PageSelectionAdapter _pageSelectionAdapter;
		private ICFCImplementationObject _implementationObject;
		private long[] _selectedPageIds;
		private OnlineState _onlineState;

		public CFCEditor()
		{
			RoutingWithTimeout = true;
			LastAutoName = string.Empty;
			AdviseRoutingMode = AdviseToRoutingMode.None;
		}

		/// <summary>
		/// Shows an implementation object of an object of a project: a canvas for the chart and a
		/// list of its pages.
		/// </summary>
		internal void Open(int nProjectHandle, Guid objectGuid, ICFCImplementationObject implementationObject, bool bReadOnly)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
			_implementationObject = implementationObject;
			ReadOnly = bReadOnly;
			CFCGfxEdControl control = new CFCGfxEdControl();
			control.Dock = DockStyle.Fill;
			ListView pages = new ListView();
			pages.Dock = DockStyle.Left;
			// One column of page names, as wide as the list (the page adapter sizes it).
			pages.View = View.Details;
			pages.HeaderStyle = ColumnHeaderStyle.None;
			pages.Columns.Add(string.Empty);
			Controls.Add(control);
			Controls.Add(pages);
			_pageSelectionAdapter = new PageSelectionAdapter(this, pages);
			_adapter = new GfxEdAdapter(this, control, false, true, bReadOnly);
			_adapter.Reload();
		}

		/// <summary>
		/// Joins the editor to the POU editor that shows it; that editor holds the object.
		/// </summary>
		internal void Initialize(IEditorView hostView)
		{
			_hostView = hostView;
		}

		internal GfxEdAdapter Adapter
		{
			get { return _adapter; }
		}

		internal bool ReadOnly { get; private set; }

		/// <summary>
		/// True while the edited object is excluded from the build.
		/// </summary>
		internal bool IsExcludedFromBuild { get; set; }

		internal MessageIndicationController MessageIndicationController
		{
			get { return _messageIndicationController; }
		}

		/// <summary>
		/// The instance name that the auto declaration proposed last.
		/// </summary>
		internal string LastAutoName { get; set; }

		/// <summary>
		/// False for one routing that may take as long as it needs.
		/// </summary>
		internal bool RoutingWithTimeout { get; set; }

		internal event EventHandler<EventArgs> OnlineStateChanged;

		internal event EventHandler<CFCSelectionChangedEventArgs> SelectionChanged;

		internal int[] SelectedPageIndices
		{
			get { return _pageSelectionAdapter != null ? _pageSelectionAdapter.SelectedPageIndices : new int[0]; }
			set
			{
				if (_pageSelectionAdapter != null)
					_pageSelectionAdapter.SelectedPageIndices = value;
			}
		}

		internal void ReloadListView()
		{
			if (_pageSelectionAdapter != null)
				_pageSelectionAdapter.Reload();
		}

		internal void RefreshListView()
		{
			if (_pageSelectionAdapter != null)
				_pageSelectionAdapter.ListView.Refresh();
		}

		/// <summary>
		/// The number of actions that Undo can take back.
		/// </summary>
		internal int UndoCount
		{
			get { return _undoStack.Count; }
		}

		/// <summary>
		/// Takes back the last recorded action (a compound action as a whole).
		/// </summary>
		internal void Undo()
		{
			if (_undoStack.Count == 0)
				return;
			List<IUndoableAction> actions = _undoStack.Pop();
			for (int i = actions.Count - 1; i >= 0; i--)
				actions[i].Undo();
			RefreshChart();
			Store();
		}

		internal void SetOnlineState(OnlineState onlineState)
		{
			_onlineState = onlineState;
			if (OnlineStateChanged != null)
				OnlineStateChanged(this, EventArgs.Empty);
		}

		private void RefreshChart()
		{
			if (_adapter != null)
				_adapter.Reload();
		}

		/// <summary>
		/// Stores a copy of the chart as the body of the hosting editor's object (the editor goes on
		/// working on its own, so that its actions can be undone).
		/// </summary>
		private void Store()
		{
			if (_hostView == null || !AttemptToModify())
				return;
			IMetaObject mo = _hostView.Editor.GetObjectToModify();
			((IPOUObject)mo.Object).Implementation = (IImplementationObject)_implementationObject.Clone();
			APEnvironment.ObjectMgr.SetObject(mo, true, this);
		}

		#region IEditor

		/// <summary>
		/// Shows the body of the hosting editor's object: opens the editor on a copy of it the first
		/// time or for another object, else draws the chart again.
		/// </summary>
		public void Reload()
		{
			IMetaObject mo = _hostView != null && _hostView.Editor.ProjectHandle >= 0 ? _hostView.Editor.GetObjectToRead() : null;
			IPOUObject pou = mo != null ? mo.Object as IPOUObject : null;
			ICFCImplementationObject impl = pou != null ? pou.Implementation as ICFCImplementationObject : null;
			if (impl != null && (_adapter == null || mo.ProjectHandle != ProjectHandle || mo.ObjectGuid != ObjectGuid))
			{
				impl = (ICFCImplementationObject)impl.Clone();
				impl.OwnerObject = pou;
				if (_adapter == null)
				{
					Open(mo.ProjectHandle, mo.ObjectGuid, impl, false);
					return;
				}
				ProjectHandle = mo.ProjectHandle;
				ObjectGuid = mo.ObjectGuid;
				_implementationObject = impl;
				_undoStack.Clear();
			}
			RefreshChart();
		}

		public void Save(bool bCommit)
		{
		}

		public IMetaObject GetObjectToRead()
		{
			return _hostView != null ? _hostView.Editor.GetObjectToRead() : null;
		}

		public IMetaObject GetObjectToModify()
		{
			return _hostView != null ? _hostView.Editor.GetObjectToModify() : null;
		}

		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			if (_hostView != null)
				_hostView.Editor.SetObject(nProjectHandle, objectGuid);
		}

		#endregion

		#region Commands

		private bool Can(ICommandExecutor executor)
		{
			return _adapter != null && executor != null && executor.Can()
				&& !(executor.OfflineOnly && _onlineState.OnlineApplication != Guid.Empty);
		}

		private void Do(ICommandExecutor executor)
		{
			if (Can(executor) && AttemptToModify())
				PerformActions(executor, true, false);
		}

		internal bool CanMoveUp { get { return Can(_adapter?.MoveUpExecutor); } }
		internal void MoveUp() { Do(_adapter?.MoveUpExecutor); }

		internal bool CanMoveDown { get { return Can(_adapter?.MoveDownExecutor); } }
		internal void MoveDown() { Do(_adapter?.MoveDownExecutor); }

		internal bool CanSendToFront { get { return Can(_adapter?.SendToFrontExecutor); } }
		internal void SendToFront() { Do(_adapter?.SendToFrontExecutor); }

		internal bool CanSendToBack { get { return Can(_adapter?.SendToBackExecutor); } }
		internal void SendToBack() { Do(_adapter?.SendToBackExecutor); }

		internal bool CanOrderByDataFlow { get { return Can(_adapter?.OrderByDataFlowExecutor); } }
		internal void OrderByDataFlow() { Do(_adapter?.OrderByDataFlowExecutor); }

		internal bool CanOrderByTopology { get { return Can(_adapter?.OrderByTopologyExecutor); } }
		internal void OrderByTopology() { Do(_adapter?.OrderByTopologyExecutor); }

		internal bool CanResetPins { get { return Can(_adapter?.ResetPinsExecutor); } }

		/// <summary>
		/// Resets the pins of the selected boxes (the executor works on the selection, so the
		/// item ids are not looked at).
		/// </summary>
		internal void ResetPins(long[] itemIds) { Do(_adapter?.ResetPinsExecutor); }

		internal bool CanRemoveUnusedPins { get { return Can(_adapter?.RemoveUnusedPinsExecutor); } }
		internal void RemoveUnusedPins() { Do(_adapter?.RemoveUnusedPinsExecutor); }

		internal bool CanEditParameters { get { return Can(_adapter?.EditParametersExecutor); } }
		internal void EditParameters() { Do(_adapter?.EditParametersExecutor); }

		internal bool CanIncurPreparedParameters { get { return Can(_adapter?.IncurPreparedParametersExecutor); } }
		internal void IncurPreparedParameters() { Do(_adapter?.IncurPreparedParametersExecutor); }

		internal void ExplicitRouting()
		{
			if (_adapter != null)
				_adapter.ExplicitRouting();
		}

		internal void UnlockConnections()
		{
			if (_adapter != null)
				_adapter.UnlockConnections(_adapter.GetSelectedConnections());
		}

		internal bool CanSetResetRef(SetResetRef setResetRef)
		{
			return _adapter != null && _adapter.SetResetRefExecutor.Can(setResetRef);
		}

		internal bool IsSetResetRef(SetResetRef setResetRef)
		{
			return _adapter != null && _adapter.SetResetRefExecutor.Is(setResetRef);
		}

		internal void SetResetRef(SetResetRef setResetRef)
		{
			if (!CanSetResetRef(setResetRef) || !AttemptToModify())
				return;
			BeginCompoundAction();
			try
			{
				_adapter.SetResetRefExecutor.Do(setResetRef, action => PerformAction(action, true, false));
			}
			finally
			{
				EndCompoundAction();
			}
		}

		#endregion

		#region IHost

		public int ProjectHandle { get; private set; }

		public Guid ObjectGuid { get; private set; }

		public bool AttemptToModify()
		{
			return !ReadOnly && _implementationObject != null;
		}

		public ICFCImplementationObject ImplementationObject
		{
			get { return _implementationObject; }
		}

		/// <summary>
		/// The implementation object as the visitors walk it (this editor keeps all pages in one).
		/// </summary>
		public ICFCImplementationObject GetReducedImplementationObject(bool includePage)
		{
			return _implementationObject;
		}

		public ICFCImplementationObject GetImplementationObjectFromEditor(IEditor editor)
		{
			CFCEditor other = editor as CFCEditor;
			return other != null ? other.ImplementationObject : null;
		}

		public ICFCRoutingImplementationObject RoutingImplementationObject
		{
			get { return _implementationObject as ICFCRoutingImplementationObject; }
		}

		public ICFCParameterImplementationObject ParameterImplementationObject
		{
			get { return _implementationObject as ICFCParameterImplementationObject; }
		}

		public long[] SelectedPageIds
		{
			get { return _selectedPageIds; }
			set { _selectedPageIds = value; }
		}

		public OnlineState OnlineState
		{
			get { return _onlineState; }
		}

		public void BeginCompoundAction()
		{
			if (_nCompoundDepth++ == 0)
				_compound = new List<IUndoableAction>();
		}

		public void EndCompoundAction()
		{
			if (_nCompoundDepth == 0 || --_nCompoundDepth > 0)
				return;
			bool bChanged = _compound.Count > 0;
			if (bChanged)
				_undoStack.Push(_compound);
			_compound = null;
			RefreshChart();
			if (bChanged)
				Store();
		}

		/// <summary>
		/// Runs an action; a recorded one can be undone (within a compound action, with the others).
		/// </summary>
		public void PerformAction(IUndoableAction action, bool recordForUndo, bool restoreOldSelection = false, bool bStructuralChanges = true)
		{
			action.Redo();
			if (recordForUndo)
			{
				if (_compound != null)
					_compound.Add(action);
				else
					_undoStack.Push(new List<IUndoableAction> { action });
			}
			if (_compound == null)
			{
				RefreshChart();
				if (recordForUndo)
					Store();
			}
		}

		public void PerformActions(ICommandExecutor executor, bool bRecordForUndo, bool restoreOldSelection = false)
		{
			BeginCompoundAction();
			try
			{
				executor.Do(action => PerformAction(action, bRecordForUndo, restoreOldSelection));
			}
			finally
			{
				EndCompoundAction();
			}
		}

		public IDataObject CreateDataObject(ICFCItem[] items, string format)
		{
			return new DataObject(format, items);
		}

		public ICFCItem[] ExtractFromDataObject(IDataObject dataObject, string format)
		{
			return dataObject != null ? dataObject.GetData(format) as ICFCItem[] : null;
		}

		public ItemType ToolBoxItemFromDataObject(IDataObject dataObject)
		{
			object data = dataObject != null ? dataObject.GetData(typeof(ItemType)) : null;
			return data is ItemType ? (ItemType)data : SelectedToolBoxItem;
		}

		public ItemType SelectedToolBoxItem { get; set; }

		public ICFCCustomToolBoxItem SelectedCustomToolBoxItem { get; set; }

		public void SelectPointerTool()
		{
			SelectedCustomToolBoxItem = null;
		}

		public AdviseToRoutingMode AdviseRoutingMode { get; set; }

		public Guid? SelectedGroup { get; set; }

		public void RaiseSelectionChanged(CFCSelectionChangedEventArgs e)
		{
			if (SelectionChanged != null)
				SelectionChanged(this, e);
		}

		public ICFCImplementationObject GetNeutralImplementationObject()
		{
			return _implementationObject;
		}

		#endregion
	}
}

/*
 * Shows a project's structured view as a tree in a navigator control. Each project-model node
 * becomes an ObjectNode row, and every root object sits under one TopLevelNode. SetContent chooses
 * the project handle, view and filter. Refill then builds a project model, subscribes to that
 * model's node events and to the undo manager's events, and adds each displayable node before one
 * full sort. Later model events change the rows one at a time. Repaints are collected in
 * _pendingUpdates and flushed by ProcessQueuedNodesToUpdate, while sorts requested during undo,
 * redo or compound actions wait in _pendingSorts until the action ends.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.NavigatorControl
{
	public class TreeTableModel : AbstractTreeTableModel, IHoveredNodeTracker
	{
		/// <summary>
		/// Identifier of the metaobject property that is read as IBuildProperty to learn whether an
		/// object is excluded from the build.
		/// </summary>
		private static readonly Guid GUID_BUILDPROPERTY = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");

		/// <summary>
		/// Passed as the first argument to every filter, rendering, icon and action-button
		/// callback.
		/// </summary>
		private INavigatorControl _control;

		private IProjectModel _projectModel;

		private IUndoManager2 _undoMgr;

		/// <summary>
		/// Set by the undo manager's "before" handlers and cleared by their matching end handlers;
		/// while it is set, Sort(node, bRecursive) queues the request into _pendingSorts instead of
		/// sorting.
		/// </summary>
		private bool _bDuringCompoundOperation;

		private Guid _structuredViewGuid;

		private NavigatorControlFilterCallback _callback;

		private NavigatorControlAddObjectFilterCallback _addObjectFilterCallback;

		private object _callbackData;

		private NavigatorRenderingCallback _renderingCallback;

		private object _renderingCallbackData;

		private bool _bReadOnly;

		/// <summary>
		/// Used when the project model does not supply its own comparer through IProjectModel3, and
		/// also when no project model exists yet.
		/// </summary>
		private DefaultProjectModelNodeComparer _defaultNodeComparer = new DefaultProjectModelNodeComparer();

		private TopLevelNode _topLevelNode;

		private bool _bCheckableNodes;

		/// <summary>
		/// -2 means SetContent has not run yet, and Sort() then does nothing. -1 means follow the
		/// primary project. Zero or more is a fixed project handle. GetEffectiveProjectHandle
		/// resolves these values.
		/// </summary>
		private int _nProjectHandle = -2;

		private ITreeTableNode _hoveredNode;

		/// <summary>
		/// Maps object GUIDs to their rows; only objects accepted by CheckDisplayObject get an
		/// entry.
		/// </summary>
		private LDictionary<Guid, ObjectNode> _objectNodes = new LDictionary<Guid, ObjectNode>();

		/// <summary>
		/// GUIDs whose rows need repainting, filled by model and message events and flushed by
		/// ProcessQueuedNodesToUpdate. Guid.Empty stands for the top-level row.
		/// </summary>
		private LHashSet<Guid> _pendingUpdates = new LHashSet<Guid>();

		/// <summary>
		/// Deferred sorts keyed by node GUID, with Guid.Empty for the top-level node and the
		/// recursive flag as the value. A later request for the same key overwrites the earlier
		/// flag.
		/// </summary>
		private LDictionary<Guid, bool> _pendingSorts = new LDictionary<Guid, bool>();

		/// <summary>
		/// Static, so every instance shares one service; each instance subscribes in AttachToEvents
		/// and ignores events for other projects.
		/// </summary>
		private static MessageIndicatorService s_messageIndicatorService = new MessageIndicatorService();

		/// <summary>
		/// This and the following callback arrays are filled only in the constructor, from the
		/// extensions registered at that time.
		/// </summary>
		private NavigatorRenderingCallback[] _extendedRenderingCallbacks;

		private NavigatorControlFilterCallback[] _extendedFilterCallbacks;

		private NavigatorIconCallback[] _extendedIconCallbacks;

		private NavigatorProjectRenderingCallback[] _projectRenderingCallbacks;

		private NavigatorActionButtonCallback[] _actionButtonCallbacks;

		/// <summary>
		/// GUIDs of objects whose build property marks them excluded.
		/// UpdateExcludeFromBuildInformation keeps it current, and its return value tells callers
		/// when the flag changed so that child rows can be queued for repaint.
		/// </summary>
		private LHashSet<Guid> _explicitlyExcludedFromBuild = new LHashSet<Guid>();

		/// <summary>
		/// When set, Refill asks it for the project model before falling back to a
		/// DefaultProjectModel.
		/// </summary>
		internal IProjectModelProvider ProjectModelProvider
		{
			get;
			set;
		}

		internal IProjectModel ProjectModel => _projectModel;

		internal IProjectModelNodeComparer NodeComparer
		{
			get
			{
				// Uses the model's comparer only when the model implements IProjectModel3 and
				// returns a non-null comparer; otherwise the shared default is used.
				IProjectModelNodeComparer projectModelNodeComparer = (_projectModel as IProjectModel3)?.NodeComparer;
				if (projectModelNodeComparer == null)
				{
					projectModelNodeComparer = _defaultNodeComparer;
				}
				return projectModelNodeComparer;
			}
		}

		public ITreeTableNode HoveredNode
		{
			get
			{
				return _hoveredNode;
			}
		}

		/// <summary>
		/// Returns true only when the hovered node actually changed, so repeated hovers over the
		/// same node report no change.
		/// </summary>
		public bool SetHoveredNode(ITreeTableNode hoveredNode)
		{
			if (hoveredNode != _hoveredNode)
			{
				_hoveredNode = hoveredNode;
				return true;
			}
			return false;
		}

		public event EventHandler BeginLengthyOperation;
		public event EventHandler EndLengthyOperation;
		public event EventHandler BeforeRefill;
		public event EventHandler AfterRefill;
		public event ObjectNodeEventHandler ObjectNodeAdded;
		public event EventHandler BeforeSort;
		public event EventHandler AfterSort;

		/// <summary>
		/// Gathers the callbacks of every navigator extension. Rendering and filter callbacks come
		/// from all extensions. Icon, project-rendering and action-button callbacks come only from
		/// extensions that implement versions 2, 3 and 4 of the interface. The object-node renderer
		/// is the first non-null one returned by an INavigatorControlExtension5, so an extension
		/// that returns null lets later ones supply it.
		/// </summary>
		public TreeTableModel(INavigatorControl control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			_control = control;
			LList<NavigatorRenderingCallback> lList = new LList<NavigatorRenderingCallback>();
			LList<NavigatorControlFilterCallback> filterCallbacks = new LList<NavigatorControlFilterCallback>();
			LList<NavigatorIconCallback> iconCallbacks = new LList<NavigatorIconCallback>();
			LList<NavigatorProjectRenderingCallback> projectRenderingCallbacks = new LList<NavigatorProjectRenderingCallback>();
			LList<NavigatorActionButtonCallback> actionButtonCallbacks = new LList<NavigatorActionButtonCallback>();
			INavigatorControlObjectNodeRenderer iNavigatorControlObjectNodeRenderer = null;
			foreach (INavigatorControlExtension navigatorControlExtension in APEnvironment.NavigatorControlExtensions)
			{
				NavigatorRenderingCallback additionalRenderingCallback = navigatorControlExtension.GetAdditionalRenderingCallback(_control);
				if (additionalRenderingCallback != null)
				{
					lList.Add(additionalRenderingCallback);
				}
				NavigatorControlFilterCallback additionalFilterCallback = navigatorControlExtension.GetAdditionalFilterCallback(_control);
				if (additionalFilterCallback != null)
				{
					filterCallbacks.Add(additionalFilterCallback);
				}
				if (navigatorControlExtension is INavigatorControlExtension2 navigatorControlExtension2)
				{
					NavigatorIconCallback additionalIconCallback = navigatorControlExtension2.GetAdditionalIconCallback(_control);
					if (additionalIconCallback != null)
					{
						iconCallbacks.Add(additionalIconCallback);
					}
				}
				if (navigatorControlExtension is INavigatorControlExtension3 navigatorControlExtension3)
				{
					NavigatorProjectRenderingCallback projectRenderingCallback = navigatorControlExtension3.GetProjectRenderingCallback(_control);
					if (projectRenderingCallback != null)
					{
						projectRenderingCallbacks.Add(projectRenderingCallback);
					}
				}
				if (navigatorControlExtension is INavigatorControlExtension4 navigatorControlExtension4)
				{
					NavigatorActionButtonCallback additionalActionButtonCallback = navigatorControlExtension4.GetAdditionalActionButtonCallback(_control);
					if (additionalActionButtonCallback != null)
					{
						actionButtonCallbacks.Add(additionalActionButtonCallback);
					}
				}
				if (navigatorControlExtension is INavigatorControlExtension5 navigatorControlExtension5 && iNavigatorControlObjectNodeRenderer == null)
				{
					iNavigatorControlObjectNodeRenderer = navigatorControlExtension5.GetObjectNodeRenderer(_control);
				}
			}
			_extendedRenderingCallbacks = lList.ToArray();
			_extendedFilterCallbacks = filterCallbacks.ToArray();
			_extendedIconCallbacks = iconCallbacks.ToArray();
			_projectRenderingCallbacks = projectRenderingCallbacks.ToArray();
			_actionButtonCallbacks = actionButtonCallbacks.ToArray();
			// Registers the single tree column. _renderingCallbackData is still null at this
			// point, because SetRenderingCallback cannot have run yet, so the renderer is
			// constructed with null for it.
			base.UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, new ObjectNodeRenderer(iNavigatorControlObjectNodeRenderer, _renderingCallbackData, this), ObjectNodeEditor.Singleton, true);
		}

		/// <summary>
		/// Must be paired with DetachFromEvents, because the environment and the static message
		/// service keep this instance subscribed until then.
		/// </summary>
		public void AttachToEvents()
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
			APEnvironment.ObjectMgr.ProjectSaved += OnProjectSaved;
			s_messageIndicatorService.ObjectChanged += OnMessageIndicatorServiceObjectChanged;
		}

		public void DetachFromEvents()
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
			APEnvironment.ObjectMgr.ProjectSaved -= OnProjectSaved;
			s_messageIndicatorService.ObjectChanged -= OnMessageIndicatorServiceObjectChanged;
		}

		public Guid StructuredViewGuid
		{
			get
			{
				return _structuredViewGuid;
			}
		}

		public bool SortByType
		{
			get
			{
				return NodeComparer.SortByType;
			}
			set
			{
				NodeComparer.SortByType = value;
			}
		}

		public bool SortAscending
		{
			get
			{
				return NodeComparer.SortAscending;
			}
			set
			{
				NodeComparer.SortAscending = value;
			}
		}

		public bool ReadOnly
		{
			get
			{
				return _bReadOnly;
			}
			set
			{
				_bReadOnly = value;
			}
		}

		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		/// <summary>
		/// Worked cases: a handle of 3 returns 3. A handle of -1 returns the primary project's
		/// handle, or -1 when no project is open. A handle of -2 returns -1. Callers treat any
		/// negative result as "no project".
		/// </summary>
		public int GetEffectiveProjectHandle()
		{
			if (_nProjectHandle >= 0)
			{
				return _nProjectHandle;
			}
			if (_nProjectHandle == -1)
			{
				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
				if (primaryProject == null)
				{
					return -1;
				}
				return primaryProject.Handle;
			}
			return -1;
		}

		/// <summary>
		/// Returns null for objects without a row, including those rejected by the filters.
		/// </summary>
		public ObjectNode GetObjectNode(Guid objectGuid)
		{
			_objectNodes.TryGetValue(objectGuid, out var value);
			return value;
		}

		/// <summary>
		/// Returns null before the first Refill and after Clear.
		/// </summary>
		public IProjectModelNode GetPMNode(Guid objectGuid)
		{
			if (_projectModel == null)
			{
				return null;
			}
			return _projectModel.GetNode(objectGuid);
		}

		/// <summary>
		/// Clears the tree and disposes the old model first; nothing is shown again until Refill
		/// runs and reads these values.
		/// </summary>
		public void SetContent(int nProjectHandle, Guid structuredViewGuid, NavigatorControlFilterCallback callback, object callbackData)
		{
			Clear();
			_nProjectHandle = nProjectHandle;
			_structuredViewGuid = structuredViewGuid;
			_callback = callback;
			_callbackData = callbackData;
		}

		public void SetRenderingCallback(NavigatorRenderingCallback renderingCallback, object renderingCallbackData)
		{
			_renderingCallback = renderingCallback;
			_renderingCallbackData = renderingCallbackData;
		}

		public NavigatorControlFilterCallback Callback
		{
			get
			{
				return _callback;
			}
		}

		public NavigatorControlAddObjectFilterCallback AddObjectFilterCallback
		{
			get
			{
				return _addObjectFilterCallback;
			}
			set
			{
				_addObjectFilterCallback = value;
			}
		}

		public object CallbackData
		{
			get
			{
				return _callbackData;
			}
		}

		public NavigatorRenderingCallback RenderingCallback
		{
			get
			{
				return _renderingCallback;
			}
		}

		public object RenderingCallbackData
		{
			get
			{
				return _renderingCallbackData;
			}
		}

		/// <summary>
		/// Runs the instance's own callback first, then each extension rendering callback in
		/// registration order. Every callback sees the ref values left by the one before it, so a
		/// later callback can override an earlier one. The icon callbacks run last and are the only
		/// ones that can change the icon.
		/// </summary>
		public void CallRenderingCallback(IMetaObjectStub metaObject, ref Image icon, ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons)
		{
			if (_renderingCallback != null)
			{
				_renderingCallback(_control, metaObject, _renderingCallbackData, ref stText, ref foreColor, ref backColor, ref fontStyle, ref decoratingIcons);
			}
			NavigatorRenderingCallback[] extendedRenderingCallbacks = _extendedRenderingCallbacks;
			foreach (NavigatorRenderingCallback navigatorRenderingCallback in extendedRenderingCallbacks)
			{
				navigatorRenderingCallback(_control, metaObject, _renderingCallbackData, ref stText, ref foreColor, ref backColor, ref fontStyle, ref decoratingIcons);
			}
			NavigatorIconCallback[] extendedIconCallbacks = _extendedIconCallbacks;
			foreach (NavigatorIconCallback navigatorIconCallback in extendedIconCallbacks)
			{
				navigatorIconCallback(_control, metaObject, null, ref icon);
			}
		}

		/// <summary>
		/// The project-row version: only extension project-rendering callbacks run, chained through
		/// the ref values in the same way.
		/// </summary>
		public void CallRenderingCallback(int nProjectHandle, ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons)
		{
			NavigatorProjectRenderingCallback[] projectRenderingCallbacks = _projectRenderingCallbacks;
			foreach (NavigatorProjectRenderingCallback navigatorProjectRenderingCallback in projectRenderingCallbacks)
			{
				navigatorProjectRenderingCallback(_control, nProjectHandle, ref stText, ref foreColor, ref backColor, ref fontStyle, ref decoratingIcons);
			}
		}

		/// <summary>
		/// Each callback may replace or extend both ref arrays, chaining in registration order.
		/// </summary>
		public void CallActionButtonCallback(IMetaObjectStub metaObject, ref Icon[] actionButtonIcons, ref NavigatorActionButtonExecuteCallback[] actionButtonExecuteCallbacks)
		{
			NavigatorActionButtonCallback[] actionButtonCallbacks = _actionButtonCallbacks;
			foreach (NavigatorActionButtonCallback navigatorActionButtonCallback in actionButtonCallbacks)
			{
				navigatorActionButtonCallback(_control, metaObject, null, ref actionButtonIcons, ref actionButtonExecuteCallbacks);
			}
		}

		public void CallActionButtonCallback(int projectHandle, ref Icon[] actionButtonIcons, ref NavigatorActionButtonExecuteCallback[] actionButtonExecuteCallbacks)
		{
			NavigatorActionButtonCallback[] actionButtonCallbacks = _actionButtonCallbacks;
			foreach (NavigatorActionButtonCallback navigatorActionButtonCallback in actionButtonCallbacks)
			{
				navigatorActionButtonCallback(_control, null, null, ref actionButtonIcons, ref actionButtonExecuteCallbacks);
			}
		}

		/// <summary>
		/// Returns true only when the excluded flag flipped. For example, an object now marked
		/// excluded that is not yet in the set is added, and the method returns true; a second call
		/// returns false. IBuildProperty3's local flag is preferred, and a missing property counts
		/// as not excluded. A deleted object is dropped from the set and returns false even if it
		/// had been excluded.
		/// </summary>
		private bool UpdateExcludeFromBuildInformation(int projectHandle, Guid objectGuid)
		{
			bool result = false;
			if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
			{
				_explicitlyExcludedFromBuild.Remove(objectGuid);
				return result;
			}
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
			Debug.Assert(metaObjectStub != null);
			IBuildProperty buildPropertyBase = metaObjectStub.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
			bool bExcluded;
			if (buildPropertyBase is IBuildProperty3 buildProperty)
			{
				bExcluded = buildProperty.ExcludeFromBuildLocal;
			}
			else if (buildPropertyBase is IBuildProperty iBuildProperty)
			{
				bExcluded = iBuildProperty.ExcludeFromBuild;
			}
			else
			{
				bExcluded = false;
			}
			bool bWasExcluded = _explicitlyExcludedFromBuild.Contains(objectGuid);
			if (bExcluded)
			{
				_explicitlyExcludedFromBuild.Add(objectGuid);
			}
			else
			{
				_explicitlyExcludedFromBuild.Remove(objectGuid);
			}
			return bExcluded != bWasExcluded;
		}

		/// <summary>
		/// Rebuilds everything from scratch. Clear runs before the handle is resolved. The
		/// top-level node becomes a root before any object row, so AddPMNode can hang root objects
		/// under it. Build flags are computed for all objects before any rows exist. Nodes are then
		/// added without per-node sorting and without ObjectNodeAdded, and one recursive Sort
		/// follows. The finally block raises AfterRefill and EndLengthyOperation even on an
		/// exception, or when no project resolves and the tree stays empty.
		/// </summary>
		public void Refill()
		{
			try
			{
				RaiseBeginLengthyOperation();
				RaiseBeforeRefill();
				Clear();
				int effectiveProjectHandle = GetEffectiveProjectHandle();
				if (effectiveProjectHandle >= 0)
				{
					_topLevelNode = new TopLevelNode(this);
					base.UnderlyingModel.AddRootNode(_topLevelNode);
					_projectModel = null;
					if (ProjectModelProvider != null)
					{
						_projectModel = ProjectModelProvider.CreateProjectModel(_control, effectiveProjectHandle, _structuredViewGuid);
					}
					if (_projectModel == null)
					{
						// Fallback used when there is no provider or the provider returns null.
						IStructuredView structuredView = APEnvironment.ObjectMgr.GetStructuredView(effectiveProjectHandle, _structuredViewGuid);
						Debug.Assert(structuredView != null);
						_projectModel = new DefaultProjectModel(structuredView);
					}
					_projectModel.NodeAdded += OnProjectModelNodeAdded;
					_projectModel.NodeRemoved += OnProjectModelNodeRemoved;
					_projectModel.NodeLoaded += OnProjectModelNodeLoaded;
					_projectModel.NodeModified += OnProjectModelNodeModified;
					_projectModel.NodeMoved += OnProjectModelNodeMoved;
					_projectModel.NodeRenamed += OnProjectModelNodeRenamed;
					// These events bracket undo, redo and compound actions so that sorts can be
					// deferred. The IUndoManager5 and IUndoManager6 events are only subscribed
					// when implemented, and Clear must unsubscribe exactly the same set.
					_undoMgr = APEnvironment.ObjectMgr.GetUndoManager(effectiveProjectHandle) as IUndoManager2;
					if (_undoMgr != null)
					{
						_undoMgr.BeforeBeginCompoundAction += _undoMgr_BeforeBeginCompoundAction;
						_undoMgr.AfterEndCompoundAction += _undoMgr_AfterEndCompoundAction;
						if (_undoMgr is IUndoManager5)
						{
							_undoMgr.ActionUndone += _undoMgr_ActionUndone;
							_undoMgr.ActionRedone += _undoMgr_ActionRedone;
							((IUndoManager5)_undoMgr).BeforeActionUndo += _undoMgr_BeforeActionUndo;
							((IUndoManager5)_undoMgr).BeforeActionRedo += _undoMgr_BeforeActionRedo;
						}
						if (_undoMgr is IUndoManager6)
						{
							((IUndoManager6)_undoMgr).ActionUndoFailed += _undoMgr_ActionUndoFailed;
							((IUndoManager6)_undoMgr).ActionRedoFailed += _undoMgr_ActionRedoFailed;
						}
					}
					Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(effectiveProjectHandle);
					foreach (Guid guid in allObjects)
					{
						UpdateExcludeFromBuildInformation(effectiveProjectHandle, guid);
					}
					// Each node goes through AddPMNode, which also adds any of its children that
					// do not have a row yet.
					foreach (IProjectModelNode node in _projectModel.GetNodes())
					{
						AddPMNode(node, sort: false, raiseObjectNodeAdded: false);
					}
					Sort();
				}
			}
			finally
			{
				RaiseAfterRefill();
				RaiseEndLengthyOperation();
			}
		}

		/// <summary>
		/// Uses the effective handle, so in follow mode the messages track the current primary
		/// project.
		/// </summary>
		public IEnumerable<IAssociatedMessage> GetAssociatedMessages(Guid objectGuid)
		{
			return s_messageIndicatorService.GetAssociatedMessages(GetEffectiveProjectHandle(), objectGuid);
		}

		public IAssociatedMessage SubMessagesAvailable(Guid objectGuid)
		{
			return s_messageIndicatorService.GetReferenceSubMessage(GetEffectiveProjectHandle(), objectGuid);
		}

		/// <summary>
		/// Every end handler, including the failed undo and redo cases, clears the flag, runs the
		/// queued sorts and then raises the EndLengthyOperation matching the BeginLengthyOperation
		/// raised by its "before" handler.
		/// </summary>
		private void _undoMgr_AfterEndCompoundAction(object sender, EventArgs e)
		{
			_bDuringCompoundOperation = false;
			ProcessQueuedNodesToSort();
			RaiseEndLengthyOperation();
		}

		private void _undoMgr_ActionRedone(object sender, UndoEventArgs e)
		{
			_bDuringCompoundOperation = false;
			ProcessQueuedNodesToSort();
			RaiseEndLengthyOperation();
		}

		private void _undoMgr_ActionUndone(object sender, UndoEventArgs e)
		{
			_bDuringCompoundOperation = false;
			ProcessQueuedNodesToSort();
			RaiseEndLengthyOperation();
		}

		private void _undoMgr_ActionRedoFailed(object sender, UndoEventArgs e)
		{
			_bDuringCompoundOperation = false;
			ProcessQueuedNodesToSort();
			RaiseEndLengthyOperation();
		}

		private void _undoMgr_ActionUndoFailed(object sender, UndoEventArgs e)
		{
			_bDuringCompoundOperation = false;
			ProcessQueuedNodesToSort();
			RaiseEndLengthyOperation();
		}

		/// <summary>
		/// Opens a lengthy operation before setting the flag; from here until the end handler,
		/// sorts are queued rather than run.
		/// </summary>
		private void _undoMgr_BeforeBeginCompoundAction(object sender, EventArgs e)
		{
			RaiseBeginLengthyOperation();
			_bDuringCompoundOperation = true;
		}

		private void _undoMgr_BeforeActionRedo(object sender, UndoEventArgs e)
		{
			RaiseBeginLengthyOperation();
			_bDuringCompoundOperation = true;
		}

		private void _undoMgr_BeforeActionUndo(object sender, UndoEventArgs e)
		{
			RaiseBeginLengthyOperation();
			_bDuringCompoundOperation = true;
		}

		public ITreeTableNode TopLevelNode
		{
			get
			{
				return _topLevelNode;
			}
		}

		public bool CheckableNodes
		{
			get
			{
				return _bCheckableNodes;
			}
			// A change raises a structure change for the whole tree, with a null parent and index
			// -1, so the view rebuilds all rows.
			set
			{
				if (value != _bCheckableNodes)
				{
					_bCheckableNodes = value;
					RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
				}
			}
		}

		/// <summary>
		/// Serializes DragData through the environment's binary archive using Unicode text;
		/// LoadDragData reverses it.
		/// </summary>
		private static byte[] SaveDragData(DragData dd)
		{
			using ChunkedMemoryStream chunkedMemoryStream = new ChunkedMemoryStream();
			IArchiveWriter iArchiveWriter = APEnvironment.CreateBinaryArchiveWriter();
			Debug.Assert(iArchiveWriter != null);
			iArchiveWriter.Initialize(chunkedMemoryStream, Encoding.Unicode);
			iArchiveWriter.Save(dd);
			return chunkedMemoryStream.ToArray();
		}

		private static DragData LoadDragData(byte[] data)
		{
			using ChunkedMemoryStream input = new ChunkedMemoryStream(data);
			IArchiveReader iArchiveReader = APEnvironment.CreateBinaryArchiveReader();
			Debug.Assert(iArchiveReader != null);
			iArchiveReader.Initialize(input);
			return (DragData)(object)iArchiveReader.Load();
		}

		/// <summary>
		/// Returns null when read-only. Packs the process id, effective project handle, view GUID
		/// and dragged GUIDs, plus the nodes' textual stream written with bCut true, under the
		/// "NavigatorDragData" format. DragOver and DragDrop compare the process id and project
		/// handle to choose between move and copy. An IProjectModel2 may add its own formats to the
		/// data object.
		/// </summary>
		public IDataObject NodesDrag(ObjectNode[] nodes)
		{
			if (_bReadOnly)
			{
				return null;
			}
			if (nodes == null)
			{
				throw new ArgumentNullException("nodes");
			}
			DragData dragData = new DragData();
			dragData.SourceProcessHandle = Process.GetCurrentProcess().Id;
			dragData.SourceProjectHandle = GetEffectiveProjectHandle();
			dragData.SourceStructuredViewGuid = _structuredViewGuid;
			dragData.ObjectGuids = Array.ConvertAll(nodes, (ObjectNode node) => node.ObjectGuid);
			using ChunkedMemoryStream chunkedMemoryStream = new ChunkedMemoryStream();
			_projectModel.CopyToStream(ObjectNodesToPMNodes(nodes), chunkedMemoryStream, bCut: true, bForceTextual: true);
			dragData.ObjectData = chunkedMemoryStream.ToArray();
			byte[] data = SaveDragData(dragData);
			DataObject dataObject = new DataObject("NavigatorDragData", data);
			if (_projectModel is IProjectModel2)
			{
				((IProjectModel2)_projectModel).CustomizeDataObject(dataObject);
			}
			return dataObject;
		}

		/// <summary>
		/// bForeignData is true whenever the navigator format is missing. Copy is allowed for any
		/// navigator data dropped on a node. Move is allowed only for data from the same process
		/// and the same effective project, so a drag from another process gives copy only.
		/// </summary>
		public void DragOver(ITreeTableNode destinationNode, IDataObject dataObject, out bool bAllowMove, out bool bAllowCopy, out bool bForeignData)
		{
			bAllowMove = false;
			bAllowCopy = false;
			bForeignData = !dataObject.GetDataPresent("NavigatorDragData");
			if (_bReadOnly || destinationNode == null || bForeignData)
			{
				return;
			}
			bAllowCopy = true;
			DragData dragData = LoadDragData((byte[])dataObject.GetData("NavigatorDragData"));
			bAllowMove = dragData.SourceProjectHandle == GetEffectiveProjectHandle() && dragData.SourceProcessHandle == Process.GetCurrentProcess().Id;
		}

		/// <summary>
		/// Read-only drops do nothing. An IProjectModel2 can claim the data first, and a non-null
		/// result counts as effective. Otherwise a drop onto a dragged node or any of its
		/// descendants is refused. A move across processes or projects is downgraded to a copy, and
		/// a move removes the sources before pasting. Success means the project's last-change time
		/// moved and the paste did not delete the main object.
		/// </summary>
		public Guid[] DragDrop(ITreeTableNode destinationNode, IDataObject dataObject, bool bMove, out bool bHasBeenEffective)
		{
			if (_bReadOnly)
			{
				bHasBeenEffective = false;
				return null;
			}
			if (_projectModel is IProjectModel2)
			{
				Guid[] array = ((IProjectModel2)_projectModel).EvaluateDataObject(dataObject);
				if (array != null)
				{
					bHasBeenEffective = true;
					return array;
				}
			}
			DateTime lastChange = APEnvironment.ObjectMgr.GetLastChange(GetEffectiveProjectHandle());
			DragData dragData = null;
			bool bMainObjectDeleted = false;
			if (dataObject.GetDataPresent("NavigatorDragData") && destinationNode != null)
			{
				dragData = LoadDragData((byte[])dataObject.GetData("NavigatorDragData"));
				Guid[] objectGuids = dragData.ObjectGuids;
				foreach (Guid objectGuid in objectGuids)
				{
					// Walks up from the target. Dropping A onto A's grandchild finds A among the
					// ancestors, and allowing it would make a node its own ancestor, so the drop
					// is refused.
					ObjectNode objectNode = destinationNode as ObjectNode;
					while (objectNode != null)
					{
						if (objectGuid == objectNode.ObjectGuid)
						{
							bHasBeenEffective = false;
							return null;
						}
						objectNode = objectNode.ObjectNodeParent;
					}
				}
				if (dragData.SourceProjectHandle != GetEffectiveProjectHandle() || dragData.SourceProcessHandle != Process.GetCurrentProcess().Id)
				{
					bMove = false;
				}
				if (bMove)
				{
					LList<IProjectModelNode> lList = new LList<IProjectModelNode>(dragData.ObjectGuids.Length);
					objectGuids = dragData.ObjectGuids;
					foreach (Guid objectGuid2 in objectGuids)
					{
						IProjectModelNode pMNode = GetPMNode(objectGuid2);
						if (pMNode != null)
						{
							lList.Add(pMNode);
						}
					}
					_projectModel.Remove(lList.ToArray());
				}
				// Re-read after the removal, so a move whose paste changes nothing is not reported
				// as effective just because the sources were removed.
				lastChange = APEnvironment.ObjectMgr.GetLastChange(GetEffectiveProjectHandle());
				// Targets that are not object rows, such as the top-level row, paste onto the
				// model node looked up by Guid.Empty.
				IProjectModelNode destPMNode = ((!(destinationNode is ObjectNode objectNode2)) ? GetPMNode(Guid.Empty) : GetPMNode(objectNode2.ObjectGuid));
				using ChunkedMemoryStream input = new ChunkedMemoryStream(dragData.ObjectData);
				_projectModel.PasteFromStream(destPMNode, input, bCut: true, out bMainObjectDeleted);
			}
			DateTime lastChange2 = APEnvironment.ObjectMgr.GetLastChange(GetEffectiveProjectHandle());
			bHasBeenEffective = lastChange != lastChange2 && !bMainObjectDeleted;
			return dragData?.ObjectGuids;
		}

		/// <summary>
		/// Adds rows only for objects that pass CheckDisplayObject. Root model nodes hang under the
		/// top-level node; other nodes hang under their parent's row. The row is registered in
		/// _objectNodes before recursing, so children find their parent row. Only children without
		/// a row are added. The row is inserted into its parent after its children, raising
		/// Inserted with the returned index and sorting only that parent when requested.
		/// </summary>
		private void AddPMNode(IProjectModelNode pmNode, bool sort, bool raiseObjectNodeAdded)
		{
			Debug.Assert(pmNode != null);
			if (CheckDisplayObject(pmNode.ObjectGuid))
			{
				ITreeTableNode treeTableNode = null;
				if (pmNode.ParentNode != null)
				{
					treeTableNode = GetObjectNode(pmNode.ParentNode.ObjectGuid);
				}
				else
				{
					treeTableNode = _topLevelNode;
				}
				ObjectNode objectNode = new ObjectNode(this, pmNode.ObjectGuid, treeTableNode);
				_objectNodes[pmNode.ObjectGuid] = objectNode;
				foreach (IProjectModelNode childNode in pmNode.GetChildNodes())
				{
					if (GetObjectNode(childNode.ObjectGuid) == null)
					{
						AddPMNode(childNode, sort, raiseObjectNodeAdded: false);
					}
				}
				if (pmNode.ParentNode == null)
				{
					int nIndex = _topLevelNode.AddChild(pmNode.ObjectGuid);
					base.UnderlyingModel.RaiseInserted(new TreeTableModelEventArgs(_topLevelNode, nIndex, objectNode));
					if (sort)
					{
						Sort(_topLevelNode, bRecursive: false);
					}
				}
				else
				{
					ObjectNode parentObjectNode = GetObjectNode(pmNode.ParentNode.ObjectGuid);
					if (parentObjectNode != null)
					{
						int nIndex = parentObjectNode.AddChild(pmNode.ObjectGuid);
						base.UnderlyingModel.RaiseInserted(new TreeTableModelEventArgs(parentObjectNode, nIndex, objectNode));
						if (sort)
						{
							Sort(parentObjectNode, bRecursive: false);
						}
					}
				}
				if (raiseObjectNodeAdded && objectNode != null)
				{
					RaiseObjectNodeAdded(new ObjectNodeEventArgs(objectNode));
				}
			}
		}

		/// <summary>
		/// Does nothing when the GUID has no row. Otherwise it drops the row and all descendant
		/// rows from _objectNodes. Only the outermost call detaches the row from its parent and
		/// raises Removed, because the descendants leave the view with it.
		/// </summary>
		private void RemovePMNode(IProjectModelNode pmNode, bool removeFromModel)
		{
			Debug.Assert(pmNode != null);
			_objectNodes.TryGetValue(pmNode.ObjectGuid, out var value);
			if (value != null)
			{
				_objectNodes.Remove(pmNode.ObjectGuid);
				foreach (IProjectModelNode childNode in pmNode.GetChildNodes())
				{
					RemovePMNode(childNode, removeFromModel: false);
				}
				if (!removeFromModel)
				{
					return;
				}
				if (value.Parent is ObjectNode parent)
				{
					Debug.Assert(parent != null);
					int index = parent.GetIndex(value);
					if (index >= 0)
					{
						parent.RemoveChildAt(index);
						base.UnderlyingModel.RaiseRemoved(new TreeTableModelEventArgs(parent, index, value));
					}
				}
				else if (value.Parent is TopLevelNode parent2)
				{
					Debug.Assert(parent2 != null);
					int index = parent2.GetIndex(value);
					if (index >= 0)
					{
						parent2.RemoveChildAt(index);
						base.UnderlyingModel.RaiseRemoved(new TreeTableModelEventArgs(parent2, index, value));
					}
				}
				else
				{
					// Handles rows attached directly as roots of the underlying model, which are
					// removed through RemoveRootNode.
					int index = base.UnderlyingModel.Sentinel.GetIndex(value);
					if (index >= 0)
					{
						base.UnderlyingModel.RemoveRootNode(index);
					}
				}
			}
		}

		/// <summary>
		/// Empties the view and the row map, unsubscribes from the project model and disposes it,
		/// and unsubscribes the undo manager using the same interface checks as Refill. The pending
		/// update and sort queues and the excluded set are left as they are.
		/// </summary>
		internal void Clear()
		{
			try
			{
				RaiseBeginLengthyOperation();
				base.UnderlyingModel.ClearRootNodes();
				_objectNodes.Clear();
				if (_projectModel != null)
				{
					_projectModel.NodeAdded -= OnProjectModelNodeAdded;
					_projectModel.NodeRemoved -= OnProjectModelNodeRemoved;
					_projectModel.NodeLoaded -= OnProjectModelNodeLoaded;
					_projectModel.NodeModified -= OnProjectModelNodeModified;
					_projectModel.NodeMoved -= OnProjectModelNodeMoved;
					_projectModel.NodeRenamed -= OnProjectModelNodeRenamed;
					_projectModel.Dispose();
					_projectModel = null;
				}
				if (_undoMgr != null)
				{
					_undoMgr.BeforeBeginCompoundAction -= _undoMgr_BeforeBeginCompoundAction;
					_undoMgr.AfterEndCompoundAction -= _undoMgr_AfterEndCompoundAction;
					if (_undoMgr is IUndoManager5)
					{
						_undoMgr.ActionUndone -= _undoMgr_ActionUndone;
						_undoMgr.ActionRedone -= _undoMgr_ActionRedone;
						((IUndoManager5)_undoMgr).BeforeActionUndo -= _undoMgr_BeforeActionUndo;
						((IUndoManager5)_undoMgr).BeforeActionRedo -= _undoMgr_BeforeActionRedo;
					}
					if (_undoMgr is IUndoManager6)
					{
						((IUndoManager6)_undoMgr).ActionUndoFailed -= _undoMgr_ActionUndoFailed;
						((IUndoManager6)_undoMgr).ActionRedoFailed -= _undoMgr_ActionRedoFailed;
					}
					_undoMgr = null;
				}
			}
			finally
			{
				RaiseEndLengthyOperation();
			}
		}

		/// <summary>
		/// Does nothing until SetContent has supplied a handle; otherwise sorts the whole tree
		/// recursively from the top-level node.
		/// </summary>
		public void Sort()
		{
			if (_nProjectHandle == -2)
			{
				return;
			}
			Sort(_topLevelNode, bRecursive: true);
		}

		/// <summary>
		/// During undo, redo or compound actions, requests for object rows and the top-level node
		/// are queued and any other node type is ignored. Outside them, the base class sorts with
		/// an ObjectNodeComparer, wrapped in the lengthy-operation and sort events.
		/// </summary>
		private void Sort(ITreeTableNode node, bool bRecursive)
		{
			if (_bDuringCompoundOperation)
			{
				if (node is ObjectNode)
				{
					_pendingSorts[((ObjectNode)node).ObjectGuid] = bRecursive;
					return;
				}
				if (node is TopLevelNode)
				{
					_pendingSorts[Guid.Empty] = bRecursive;
					return;
				}
				return;
			}
			try
			{
				RaiseBeginLengthyOperation();
				RaiseBeforeSort();
				Sort(node, bRecursive, new ObjectNodeComparer(this));
			}
			finally
			{
				RaiseAfterSort();
				RaiseEndLengthyOperation();
			}
		}

		/// <summary>
		/// Iterates a copy of the queue, sorting each surviving node with its stored recursive
		/// flag. GUIDs whose rows no longer exist are skipped, and a failing entry does not stop
		/// the others. The queue is cleared only after all entries have run.
		/// </summary>
		private void ProcessQueuedNodesToSort()
		{
			LDictionary<Guid, bool> lDictionary = new LDictionary<Guid, bool>(_pendingSorts);
			try
			{
				RaiseBeginLengthyOperation();
				RaiseBeforeSort();
				foreach (KeyValuePair<Guid, bool> item in lDictionary)
				{
					try
					{
						ITreeTableNode treeTableNode;
						if (!(item.Key != Guid.Empty))
						{
							treeTableNode = _topLevelNode;
						}
						else
						{
							treeTableNode = GetObjectNode(item.Key);
						}
						ITreeTableNode nodeToSort = treeTableNode;
						if (nodeToSort != null)
						{
							Sort(nodeToSort, item.Value, new ObjectNodeComparer(this));
						}
					}
					catch
					{
					}
				}
			}
			finally
			{
				RaiseAfterSort();
				RaiseEndLengthyOperation();
			}
			_pendingSorts.Clear();
		}

		/// <summary>
		/// True only when the effective project exists, the object exists in it, and the instance
		/// filter and every extension filter accept it. Filters stop at the first rejection, and
		/// all of them receive _callbackData.
		/// </summary>
		public bool CheckDisplayObject(Guid objectGuid)
		{
			int effectiveProjectHandle = GetEffectiveProjectHandle();
			if (effectiveProjectHandle >= 0 && APEnvironment.ObjectMgr.ExistsObject(effectiveProjectHandle, objectGuid))
			{
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(effectiveProjectHandle, objectGuid);
				Debug.Assert(metaObjectStub != null);
				if (_callback != null && !_callback(_control, metaObjectStub, _callbackData))
				{
					return false;
				}
				NavigatorControlFilterCallback[] extendedFilterCallbacks = _extendedFilterCallbacks;
				foreach (NavigatorControlFilterCallback navigatorControlFilterCallback in extendedFilterCallbacks)
				{
					if (!navigatorControlFilterCallback(_control, metaObjectStub, _callbackData))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		public void UpdateNodes(Guid[] objectGuids)
		{
			UpdateNodes(objectGuids, bForce: false);
		}

		/// <summary>
		/// For each GUID: a row that is now filtered out is removed, and an object without a row
		/// that now passes is added. An existing row is repainted at once when forced and queued
		/// otherwise, and Guid.Empty refreshes the top-level row the same way. Removals and
		/// additions happen immediately even when not forced.
		/// </summary>
		private void UpdateNodes(IEnumerable<Guid> objectGuids, bool bForce)
		{
			if (objectGuids == null)
			{
				throw new ArgumentNullException("objectGuids");
			}
			try
			{
				foreach (Guid objectGuid in objectGuids)
				{
					bool flag = CheckDisplayObject(objectGuid);
					ObjectNode objectNode = GetObjectNode(objectGuid);
					IProjectModelNode pMNode = ((_projectModel != null) ? _projectModel.GetNode(objectGuid) : null);
					if (objectNode != null && !flag && pMNode != null)
					{
						RemovePMNode(pMNode, removeFromModel: true);
					}
					else if (objectNode == null && flag && pMNode != null)
					{
						IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(pMNode.ProjectHandle, pMNode.ObjectGuid);
						// Adds only non-transparent objects whose model parent matches the stored
						// parent. For example, a model node under P is added only if the
						// metaobject's ParentObjectGuid is P, and a root model node only if it is
						// Guid.Empty.
						if (!Common.IsTransparentObject(pMNode.ProjectHandle, pMNode.ObjectGuid) && ((pMNode.ParentNode != null && pMNode.ParentNode.ObjectGuid == metaObjectStub.ParentObjectGuid) || (pMNode.ParentNode == null && Guid.Empty == metaObjectStub.ParentObjectGuid)))
						{
							AddPMNode(pMNode, sort: true, raiseObjectNodeAdded: true);
						}
					}
					else if (objectNode != null)
					{
						if (bForce)
						{
							RaiseChanged(new TreeTableModelEventArgs(objectNode.Parent, objectNode.Index, objectNode));
						}
						else
						{
							_pendingUpdates.Add(objectGuid);
						}
					}
					else if (Guid.Empty.Equals(objectGuid))
					{
						if (bForce)
						{
							RaiseChanged(new TreeTableModelEventArgs(null, 0, _topLevelNode));
						}
						else
						{
							_pendingUpdates.Add(objectGuid);
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Flushes with bForce true so rows repaint now, and clears the queue in the finally block
		/// even if the flush fails.
		/// </summary>
		public void ProcessQueuedNodesToUpdate()
		{
			if (_pendingUpdates.Count <= 0)
			{
				return;
			}
			try
			{
				RaiseBeginLengthyOperation();
				UpdateNodes(_pendingUpdates, bForce: true);
			}
			finally
			{
				_pendingUpdates.Clear();
				RaiseEndLengthyOperation();
			}
		}
		/// <summary>
		/// Writes the copied stream both to the clipboard as a byte array and to a temporary file.
		/// Paste falls back to the file when the clipboard returns null bytes.
		/// </summary>
		public void Copy(ObjectNode[] nodes)
		{
			if (_bReadOnly)
			{
				return;
			}
			if (nodes == null)
			{
				throw new ArgumentNullException("nodes");
			}
			using ChunkedMemoryStream chunkedMemoryStream = new ChunkedMemoryStream();
			_projectModel.CopyToStream(ObjectNodesToPMNodes(nodes), chunkedMemoryStream, bCut: false, bForceTextual: true);
			byte[] array = chunkedMemoryStream.ToArray();
			// Wrapped as .NET wraps it: Mono's SetDataObject keeps no data that is not an IDataObject.
			Clipboard.SetDataObject(new DataObject(array));
			AuthFile.WriteAllBytes(GetClipboardFileName(), array);
		}

		/// <summary>
		/// Any exception while reading the clipboard makes this report false.
		/// </summary>
		public bool CanPaste
		{
			get
			{
				try
				{
					IDataObject dataObject = Clipboard.GetDataObject();
					return !_bReadOnly && dataObject != null && dataObject.GetDataPresent(typeof(byte[]));
				}
				catch
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Effectiveness compares the project's last-change time before and after the paste, and it
		/// is also set on an exception before rethrowing. A null newRootNode pastes with a null
		/// root. When read-only or no byte data is present, nothing is pasted.
		/// </summary>
		public void Paste(ObjectNode newRootNode, out bool bHasBeenEffective)
		{
			DateTime lastChange = APEnvironment.ObjectMgr.GetLastChange(GetEffectiveProjectHandle());
			try
			{
				IDataObject dataObject = Clipboard.GetDataObject();
				if (!_bReadOnly && dataObject != null && dataObject.GetDataPresent(typeof(byte[])))
				{
					IProjectModelNode rootNode = ((newRootNode != null) ? GetPMNode(newRootNode.ObjectGuid) : null);
					byte[] array = (byte[])dataObject.GetData(typeof(byte[]));
					if (array != null)
					{
						using (ChunkedMemoryStream input = new ChunkedMemoryStream(array))
						{
							_projectModel.PasteFromStream(rootNode, input, bCut: false, out var _);
						}
					}
					else if (AuthFile.Exists(GetClipboardFileName()))
					{
						using AuthFileStream input2 = AuthFile.OpenRead(GetClipboardFileName());
						_projectModel.PasteFromStream(rootNode, input2, bCut: false, out var _);
					}
				}
				DateTime lastChange2 = APEnvironment.ObjectMgr.GetLastChange(GetEffectiveProjectHandle());
				bHasBeenEffective = lastChange != lastChange2;
			}
			catch
			{
				DateTime lastChange3 = APEnvironment.ObjectMgr.GetLastChange(GetEffectiveProjectHandle());
				bHasBeenEffective = lastChange != lastChange3;
				throw;
			}
		}

		/// <summary>
		/// Ignored when read-only. No rows are changed here; OnProjectModelNodeRemoved updates them
		/// when the model reports the removal.
		/// </summary>
		public void Delete(ObjectNode[] nodes)
		{
			if (!_bReadOnly)
			{
				if (nodes == null)
				{
					throw new ArgumentNullException("nodes");
				}
				_projectModel.Remove(ObjectNodesToPMNodes(nodes));
			}
		}

		/// <summary>
		/// Public so the control can bracket its own work. Calls may nest: Refill raises Begin,
		/// then Clear raises Begin and End, and Refill's finally raises the outer End.
		/// </summary>
		public void RaiseBeginLengthyOperation()
		{
			if (this.BeginLengthyOperation != null)
			{
				this.BeginLengthyOperation(this, EventArgs.Empty);
			}
		}

		public void RaiseEndLengthyOperation()
		{
			if (this.EndLengthyOperation != null)
			{
				this.EndLengthyOperation(this, EventArgs.Empty);
			}
		}

		private void RaiseBeforeRefill()
		{
			if (this.BeforeRefill != null)
			{
				this.BeforeRefill(this, EventArgs.Empty);
			}
		}

		private void RaiseAfterRefill()
		{
			if (this.AfterRefill != null)
			{
				this.AfterRefill(this, EventArgs.Empty);
			}
		}

		private void RaiseObjectNodeAdded(ObjectNodeEventArgs e)
		{
			if (this.ObjectNodeAdded != null)
			{
				this.ObjectNodeAdded(this, e);
			}
		}

		private void RaiseBeforeSort()
		{
			if (this.BeforeSort != null)
			{
				this.BeforeSort(this, EventArgs.Empty);
			}
		}

		private void RaiseAfterSort()
		{
			if (this.AfterSort != null)
			{
				this.AfterSort(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Only instances not tied to a fixed project rebuild. With -2, Refill clears the tree and
		/// then resolves -1, so the tree stays empty.
		/// </summary>
		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (_nProjectHandle < 0)
			{
				Refill();
			}
		}

		private void OnProjectModelNodeAdded(object sender, ProjectModelNodeEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			if (e.Node == null)
			{
				throw new ArgumentException("e.Node is null.");
			}
			// Ignored when the object already has a row. The build flag is recorded for the new
			// object, and transparent objects get no row.
			if (GetObjectNode(e.Node.ObjectGuid) == null)
			{
				UpdateExcludeFromBuildInformation(e.Node.ProjectHandle, e.Node.ObjectGuid);
				if (!Common.IsTransparentObject(e.Node.ProjectHandle, e.Node.ObjectGuid))
				{
					AddPMNode(e.Node, sort: true, raiseObjectNodeAdded: true);
				}
			}
		}

		private void OnProjectModelNodeRemoved(object sender, ProjectModelNodeEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			if (e.Node == null)
			{
				throw new ArgumentException("e.Node is null.");
			}
			// Runs before the rows are removed; for a deleted object, ExistsObject fails and the
			// object is dropped from the excluded set.
			UpdateExcludeFromBuildInformation(e.Node.ProjectHandle, e.Node.ObjectGuid);
			RemovePMNode(e.Node, removeFromModel: true);
		}
	

		private void OnProjectModelNodeLoaded(object sender, ProjectModelNodeEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			if (e.Node == null)
			{
				throw new ArgumentException("e.Node is null.");
			}
			// A loaded node only needs repainting, so it is queued for ProcessQueuedNodesToUpdate.
			_pendingUpdates.Add(e.Node.ObjectGuid);
		}

		/// <summary>
		/// Queues every descendant depth-first; called when an object's excluded flag flips.
		/// </summary>
		private void RecursivelyUpdateChildNodes(IProjectModelNode node)
		{
			foreach (IProjectModelNode childNode in node.GetChildNodes())
			{
				_pendingUpdates.Add(childNode.ObjectGuid);
				RecursivelyUpdateChildNodes(childNode);
			}
		}

		private void OnProjectModelNodeModified(object sender, ProjectModelNodeEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			if (e.Node == null)
			{
				throw new ArgumentException("e.Node is null.");
			}
			// Queues a repaint of the node. When its excluded flag flipped, every descendant is
			// queued as well. When the view node orders its sub-objects, its children are
			// re-sorted, or the sort is queued during an undo action.
			_pendingUpdates.Add(e.Node.ObjectGuid);
			if (UpdateExcludeFromBuildInformation(e.Node.ProjectHandle, e.Node.ObjectGuid))
			{
				RecursivelyUpdateChildNodes(e.Node);
			}
			if (e.Node.SVNode.OrderedSubObjects)
			{
				ObjectNode objectNode = GetObjectNode(e.Node.ObjectGuid);
				if (objectNode != null)
				{
					Sort(objectNode, bRecursive: false);
				}
			}
		}

		private void OnProjectModelNodeMoved(object sender, ProjectModelNodeEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			if (e.Node == null)
			{
				throw new ArgumentException("e.Node is null.");
			}
			// A move is handled as a removal followed by a re-add under the new parent with
			// sorting, without raising ObjectNodeAdded.
			RemovePMNode(e.Node, removeFromModel: true);
			AddPMNode(e.Node, sort: true, raiseObjectNodeAdded: false);
		}

		private void OnProjectModelNodeRenamed(object sender, ProjectModelNodeEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			if (e.Node == null)
			{
				throw new ArgumentException("e.Node is null.");
			}
			// Queues the repaint and a non-recursive sort of the parent, or of the top-level node
			// for roots. This sort is queued even outside undo actions, and it runs on the next
			// ProcessQueuedNodesToSort, which in this class only the undo-manager end handlers
			// call.
			_pendingUpdates.Add(e.Node.ObjectGuid);
			if (e.Node.ParentNode != null)
			{
				_pendingSorts[e.Node.ParentNode.ObjectGuid] = false;
			}
			else
			{
				_pendingSorts[Guid.Empty] = false;
			}
		}

		private void OnProjectSaved(object sender, ProjectSavedEventArgs e)
		{
			// Refreshes only the top-level row when the project is saved.
			if (_topLevelNode != null)
			{
				RaiseChanged(new TreeTableModelEventArgs(_topLevelNode.Parent, _topLevelNode.Index, _topLevelNode));
			}
		}

		private void OnMessageIndicatorServiceObjectChanged(object sender, MessageIndicatorServiceObjectChangedEventArgs e)
		{
			// Events for other projects are ignored; matching ones wait for
			// ProcessQueuedNodesToUpdate.
			if (e.ProjectHandle == GetEffectiveProjectHandle())
			{
				_pendingUpdates.Add(e.ObjectGuid);
			}
		}

		private string GetClipboardFileName()
		{
			// A fixed name in the temp directory, so every instance using that directory shares
			// one fallback clipboard file.
			return Path.Combine(Path.GetTempPath(), "ProjectModelClipboard");
		}

		private IProjectModelNode[] ObjectNodesToPMNodes(ObjectNode[] nodes)
		{
			// Objects without a model node map to null entries, and a null array gives null.
			if (nodes != null)
			{
				return Array.ConvertAll(nodes, (ObjectNode node) => GetPMNode(node.ObjectGuid));
			}
			return null;
		}
	}
}

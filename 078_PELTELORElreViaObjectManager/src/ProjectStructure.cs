/*
 * Presents a project's objects as a tree of nodes and turns the project's object events into
 * change notifications. Each object is placed in the structured view of its top-level ancestor;
 * lookups, removal and paste first find that view and then hand the work to it. Removal and paste
 * run inside one compound undo action. The Handle methods raise each change at once through
 * Changed and also queue it in a shared list. That list is sent as one TransactionCompleted batch
 * when no compound action, undo or redo is running, or when one of them ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// The tree of all objects of a project: each object as it shows in its own structured view.
	/// Reports the changes of the tree; the changes of one undo step (a compound action, an undo or
	/// a redo) are reported together once the step is done.
	/// </summary>
	class ProjectStructure : IProjectStructure8
	{
		/// <summary>The structured views of the standard kinds of top-level objects.</summary>
		internal static readonly Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
		/// <summary>
		/// A type implementing the device object interface gets this view; a type matching neither
		/// this nor the module interfaces falls back to the program-unit view.
		/// </summary>
		internal static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
		internal static readonly Guid GUID_SVMODULES = new Guid("{1B602951-1910-457d-B59E-5453FF202F68}");

		/// <summary>
		/// Supplies objects, views, undo state and the transaction context; never null after
		/// construction.
		/// </summary>
		private readonly Project _project;
		/// <summary>
		/// Changes gathered since the last flush; every RaiseChanged call adds to it, and only
		/// CompleteTransaction empties it.
		/// </summary>
		private readonly LList<IPSChange> _transaction = new LList<IPSChange>();

		/// <summary>A change of one node.</summary>
		private class PSChange : IPSChange, IPSAdd, IPSMove, IPSRename
		{
			/// <summary>
			/// One class serves every change kind; only the property that matches Action is set,
			/// and the others stay null.
			/// </summary>
			public PSChange(PSChangeAction action, IPSNode affectedNode)
			{
				Action = action;
				AffectedNode = affectedNode;
			}

			public PSChangeAction Action { get; private set; }

			public IPSNode AffectedNode { get; private set; }

			/// <summary>For an add, the original that was pasted; null for a plain add.</summary>
			public object PastedObject { get; set; }

			/// <summary>For a move, the node of the parent before it.</summary>
			public IPSNode OldParentNode { get; set; }

			/// <summary>For a rename, the name before it.</summary>
			public string OldName { get; set; }
		}

		public ProjectStructure(Project project)
		{
			if (null == project)
				throw new ArgumentNullException("project");
			_project = project;
		}

		public int ProjectHandle
		{
			get { return _project.Handle; }
		}

		#region Views of the objects

		/// <summary>The view of a top-level object of that type: devices, modules, else program units.</summary>
		public Guid GetSVGuidForRootObject(Type objectType)
		{
			if (null != objectType)
			{
				// Interfaces are matched by their full-name strings; a type that matches both the
				// device and module names gets the device view, because that test runs first.
				string[] interfaces = objectType.GetInterfaces().Select(i => i.FullName).ToArray();
				if (interfaces.Contains("PELTELOR.ElreVia.DeviceObject.IDeviceObject"))
					return GUID_SVDEVICES;
				if (interfaces.Contains("PELTELOR.ElreVia.Composer.IModuleSlotObject") ||
					interfaces.Contains("PELTELOR.ElreVia.Composer.IModuleInstanceObject") ||
					interfaces.Contains("PELTELOR.ElreVia.Composer.IModuleReferenceObject"))
					return GUID_SVMODULES;
			}
			return GUID_SVPOUS;
		}

		/// <summary>The view the object belongs to: that of its top-level ancestor.</summary>
		internal Guid GetStructuredViewGuid(Guid objectGuid)
		{
			// Climbs the parents until an object has no parent or its parent no longer exists. For
			// example, C under B under top-level A reads B, then A, and stops because A's parent
			// is Guid.Empty.
			IMetaObject root = _project.GetObjectToRead(objectGuid);
			while (Guid.Empty != root.ParentObjectGuid && _project.ExistsObject(root.ParentObjectGuid))
				root = _project.GetObjectToRead(root.ParentObjectGuid);
			return GetStructuredViewGuid(root);
		}

		/// <summary>The view of a top-level object: a folder's own view, else the view of its kind.</summary>
		internal Guid GetStructuredViewGuid(IMetaObject root)
		{
			// For a stub, its ObjectType is used instead of the runtime type of root.Object.
			IMetaObjectStub stub = root as IMetaObjectStub;
			Type objectType = null != stub ? stub.ObjectType : root.Object.GetType();
			if (Typeof.IFolderObject.IsAssignableFrom(objectType))
			{
				// The type test can pass while root.Object is not a folder instance; the as-cast
				// then gives null and the kind-based view is used.
				IFolderObject folder = root.Object as IFolderObject;
				if (null != folder)
					return folder.StructuredViewGuid;
			}
			return GetSVGuidForRootObject(objectType);
		}

		internal StructuredView GetOwnStructuredView(Guid objectGuid)
		{
			// The cast to StructuredView exposes the Node, Remove, GetParentGuid and
			// PasteObjectStream calls used throughout this class.
			return (StructuredView)_project.GetStructuredView(GetStructuredViewGuid(objectGuid));
		}

		#endregion

		#region Nodes

		public IPSNode FindNode(Guid objectGuid, bool bThrow)
		{
			// Existence is checked before any view lookup; the Handle methods pass false, so an
			// object that is gone yields null instead of an exception.
			if (!_project.ExistsObject(objectGuid))
			{
				if (bThrow)
					throw new InvalidObjectGuidException(ProjectHandle, objectGuid);
				return null;
			}
			return GetOwnStructuredView(objectGuid).Node(objectGuid);
		}

		public IPSNode[] GetNodes()
		{
			LList<IPSNode> nodes = new LList<IPSNode>();
			// Every object is visited, but only those whose own view reports no parent are kept,
			// giving one node per root in GetAllObjects order.
			foreach (Guid objectGuid in _project.GetAllObjects())
			{
				StructuredView view = GetOwnStructuredView(objectGuid);
				if (Guid.Empty == view.GetParentGuid(objectGuid))
					nodes.Add(view.Node(objectGuid));
			}
			return nodes.ToArray();
		}

		/// <summary>Removes the nodes with everything below them, as one undo step.</summary>
		public void RemoveNodes(IPSNode[] nodes)
		{
			if (null == nodes)
				throw new ArgumentNullException("nodes");
			IUndoManager undoMgr = _project.UndoManager;
			// Every removal below becomes one undo step, and their change events wait in
			// _transaction until the step ends.
			undoMgr.BeginCompoundAction(null);
			try
			{
				foreach (IPSNode node in nodes)
				{
					// Skips objects that are already gone, such as a child listed after its parent
					// was removed along with it.
					if (_project.ExistsObject(node.ObjectGuid))
						GetOwnStructuredView(node.ObjectGuid).Remove(new ISVNode[] { new SVNode(GetOwnStructuredView(node.ObjectGuid), node.ObjectGuid) });
				}
			}
			finally
			{
				// Closing the step in finally means a throwing removal still ends the compound
				// action; otherwise InTransaction would stay true and the queued changes would
				// never be sent.
				undoMgr.EndCompoundAction();
			}
		}

		#endregion

		#region Copy and paste

		public void CopyToStream(IPSNode[] nodes, Stream stream, bool bRecursive)
		{
			if (null == nodes)
				throw new ArgumentNullException("nodes");
			ObjectStream objectStream = new ObjectStream();
			foreach (IPSNode node in nodes)
				objectStream.AddNode(FindNode(node.ObjectGuid, true) as ISVNode, true, bRecursive, null, null);
			IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
			// Written as a binary archive in UTF-8; PasteFromStream reads it back through
			// ObjectStream.Read with the given reader GUID.
			writer.Initialize(stream, System.Text.Encoding.UTF8);
			writer.Save(objectStream);
		}

		public void PasteFromStream(Stream stream, Guid archiveReaderGuid, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler)
		{
			// Folders are never skipped by default.
			PasteFromStream(stream, archiveReaderGuid, progressHandler, conflictHandler, skipHandler, PasteFolderHandling.NeverSkip);
		}

		/// <summary>
		/// Pastes copies of what CopyToStream wrote below the parents they were copied from (the top
		/// level where a parent is gone), in the view of the first object, as one undo step.
		/// </summary>
		public void PasteFromStream(Stream stream, Guid archiveReaderGuid, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler, PasteFolderHandling folderHandling)
		{
			if (null == stream)
				throw new ArgumentNullException("stream");
			Paste(ObjectStream.Read(stream, archiveReaderGuid), progressHandler, conflictHandler, skipHandler, folderHandling);
		}

		public IPSObjectStream CreateObjectStream()
		{
			return new ObjectStream();
		}

		/// <summary>Pastes copies of the stream's objects at the top level.</summary>
		public void PasteFromStream(IPSObjectStream objectStream, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler)
		{
			((ObjectStream)objectStream).SetRootParent(Guid.Empty);
			// The cast requires a stream made by CreateObjectStream.
			Paste((ObjectStream)objectStream, progressHandler, conflictHandler, skipHandler, PasteFolderHandling.NeverSkip);
		}

		internal void Paste(ObjectStream objectStream, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler, PasteFolderHandling folderHandling)
		{
			// Root parents that fail the existence test are dropped, so those roots are pasted at
			// the top level.
			objectStream.KeepRootParents(guid => _project.ExistsObject(guid));
			SVObjectStreamEntry first = objectStream.Entries.FirstOrDefault();
			// An empty stream pastes nothing and opens no undo step.
			if (null == first)
				return;
			// Only the first entry picks the view. If it has a parent, the parent's view is used;
			// otherwise a folder's own view or the view of its kind. For example, a first entry
			// under a device puts the whole paste in the devices view.
			Guid structuredViewGuid = Guid.Empty != first.ParentSVNodeGuid
				? GetStructuredViewGuid(first.ParentSVNodeGuid)
				: (first.Object is IFolderObject ? ((IFolderObject)first.Object).StructuredViewGuid : GetSVGuidForRootObject(first.Object.GetType()));
			StructuredView view = (StructuredView)_project.GetStructuredView(structuredViewGuid);

			StructuredViewPasteNodeEventHandler svProgressHandler = null;
			// The adapters map view events to structure events and resolve GUIDs with
			// FindNode(false), so a missing parent gives a null node rather than an exception.
			if (null != progressHandler)
				svProgressHandler = (sender, e) => progressHandler(this, new PSPasteEventArgs(e.Name, FindNode(e.ParentObjectGuid, false), e.ObjectGuid, e.Object, e.Properties, e.Exception));
			StructuredViewPasteConflictEventHandler svConflictHandler = null;
			if (null != conflictHandler)
			{
				svConflictHandler = (sender, e) =>
				{
					PSPasteConflictEventArgs psArgs = new PSPasteConflictEventArgs(e.Conflicts.Select(c => new PSPasteConflict(c.Name,
						FindNode(c.ExistingObjectGuid, false), FindNode(c.NewParentObjectGuid, false), c.NewObjectGuid, c.NewObject, c.NewProperties, c.Context)).ToArray());
					conflictHandler(this, psArgs);
					// The results are copied back by index; psArgs lists the conflicts in the same
					// order as e.Conflicts, so index i names the same conflict in both.
					e.Cancel = psArgs.Cancel;
					for (int i = 0; i < e.Conflicts.Length; i++)
						e.SetOverwriteFlag(i, psArgs.GetOverwriteFlag(i));
				};
			}
			StructuredViewPasteSkipEventHandler svSkipHandler = null;
			if (null != skipHandler)
				svSkipHandler = (sender, e) => skipHandler(this, new PSPasteSkipEventArgs(e.ObjectNames));

			IUndoManager undoMgr = _project.UndoManager;
			// The paste is one undo step, and its Add changes are sent together when it ends.
			undoMgr.BeginCompoundAction(null);
			try
			{
				view.PasteObjectStream(objectStream, svProgressHandler, svConflictHandler, svSkipHandler, folderHandling);
			}
			finally
			{
				undoMgr.EndCompoundAction();
			}
		}

		#endregion

		#region Changes

		/// <summary>
		/// Raised for every single change at the moment it happens; TransactionCompleted follows
		/// once per batch.
		/// </summary>
		public event EventHandler<PSChangedEventArgs> Changed;
		public event EventHandler<PSChangedEventArgs> TransactionCompleted;
		/// <summary>Not raised: an undo step that fails is reported by the undo manager.</summary>
		public event EventHandler<PSAbortEventArgs> TransactionAborted { add { } remove { } }

		private bool InTransaction
		{
			get
			{
				IUndoManager undoMgr = _project.UndoManager;
				// Any one of these three states holds back the flush.
				return undoMgr.InCompoundAction || undoMgr.InUndo || undoMgr.InRedo;
			}
		}

		private void RaiseChanged(PSChangeAction action, IPSNode node)
		{
			RaiseChanged(action, node, null);
		}

		private void RaiseChanged(PSChangeAction action, IPSNode node, object pastedObject)
		{
			// A node that was not found raises nothing.
			if (null == node)
				return;
			RaiseChanged(new PSChange(action, node) { PastedObject = pastedObject });
		}

		private void RaiseChanged(PSChange change)
		{
			IPSChange[] changes = new IPSChange[] { change };
			if (null != Changed)
				Changed(this, new PSChangedEventArgs(changes));
			_transaction.AddRange(changes);
			// Outside an undo step, each change goes out at once as a one-element batch.
			if (!InTransaction)
				CompleteTransaction();
		}

		private void CompleteTransaction()
		{
			// No event is raised for an empty queue, so an undo step with no structure changes
			// reports nothing.
			if (0 == _transaction.Count)
				return;
			IPSChange[] changes = _transaction.ToArray();
			// The queue is cleared before raising, so changes caused by handlers start a new batch
			// instead of being reported again.
			_transaction.Clear();
			if (null != TransactionCompleted)
				TransactionCompleted(this, new PSChangedEventArgs3(changes, _project.TransactionContext));
		}

		internal void HandleObjectAdded(ObjectEventArgs e)
		{
			ObjectAddedEventArgs added = e as ObjectAddedEventArgs;
			// PastedObject is filled only when the arguments are ObjectAddedEventArgs; otherwise
			// it is null.
			RaiseChanged(PSChangeAction.Add, FindNode(e.ObjectGuid, false), added == null ? null : added.PastedObject);
		}

		internal void HandleObjectRemoved(ObjectRemovedEventArgs e)
		{
			// The node is built from the event's MetaObject, because FindNode checks existence
			// first and so cannot return a node for a removed object.
			if (null != e.MetaObject)
				RaiseChanged(PSChangeAction.Remove, new SVNode(e.MetaObject));
		}

		internal void HandleObjectModified(ObjectModifiedEventArgs e)
		{
			RaiseChanged(PSChangeAction.Modify, FindNode(e.ObjectGuid, false));
		}

		internal void HandleObjectMoved(ObjectMovedEventArgs e)
		{
			IPSNode node = FindNode(e.ObjectGuid, false);
			if (null != node)
				RaiseChanged(new PSChange(PSChangeAction.Move, node) { OldParentNode = Guid.Empty == e.OldParentObjectGuid ? null : FindNode(e.OldParentObjectGuid, false) });
		}

		internal void HandleObjectRenamed(ObjectRenamedEventArgs e)
		{
			IPSNode node = FindNode(e.ObjectGuid, false);
			if (null != node)
				RaiseChanged(new PSChange(PSChangeAction.Rename, node) { OldName = e.OldName });
		}

		internal void HandleUndoMgrActionUndone(UndoEventArgs e)
		{
			// Sends the changes gathered while the undo ran.
			CompleteTransaction();
		}

		internal void HandleUndoMgrActionRedone(UndoEventArgs e)
		{
			CompleteTransaction();
		}

		internal void HandleUndoMgrAfterEndCompoundAction(EventArgs e)
		{
		}

		internal void HandleUndoMgrAfterEndCompoundAction2(EventArgs e)
		{
			// Sends the changes gathered while the compound action was open.
			CompleteTransaction();
		}

		#endregion
	}
}

/*
 * Execute works in phases: it plans every stream entry, asks the conflict handler, removes the
 * existing objects chosen for overwriting, adds the copies, runs the merges, raises the pasting
 * event and finally reports the skipped names. The planning phase decides each copy's new guid,
 * parent and name, and whether it is merged or skipped. Subclasses supply the parent of each copy
 * and the pasting event, which can read _pastedObjects once the copies are in the project. Each
 * add and each merge is its own undoable action, run at once and then recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Pastes the objects of a stream into a structured view, as copies with new guids. The copied
	/// objects go below the parent the operation chooses, the objects below them keep their places
	/// among the copies. A copied object whose name is taken is renamed, unless a conflict handler
	/// is given: it then decides which existing objects the copies overwrite. An object its target
	/// does not accept is merged into a sibling that takes it, else left out.
	/// </summary>
	abstract class AbstractPasteOrMergeOperation
	{
		protected readonly StructuredView _structuredView;
		protected readonly ObjectStream _objectStream;
		/// <summary>The objects pasted, by their new guid, in the order they were added.</summary>
		protected readonly LDictionary<Guid, PastedObject> _pastedObjects = new LDictionary<Guid, PastedObject>();

		/// <summary>
		/// The progress and skip handlers may be null; each use checks before calling.
		/// </summary>
		private readonly StructuredViewPasteNodeEventHandler _progressHandler;
		private readonly StructuredViewPasteSkipEventHandler _skipHandler;
		private readonly PasteFolderHandling _folderHandling;
		private readonly IConflictTracker _conflictTracker;

		protected AbstractPasteOrMergeOperation(
			StructuredView structuredView,
			ObjectStream objectStream,
			StructuredViewPasteNodeEventHandler progressHandler,
			StructuredViewPasteConflictEventHandler conflictHandler,
			StructuredViewPasteSkipEventHandler skipHandler,
			PasteFolderHandling folderHandling)
		{
			if (null == structuredView)
				throw new ArgumentNullException("structuredView");
			if (null == objectStream)
				throw new ArgumentNullException("objectStream");
			_structuredView = structuredView;
			_objectStream = objectStream;
			_progressHandler = progressHandler;
			_skipHandler = skipHandler;
			_folderHandling = folderHandling;
			// A taken name turns into a conflict only when the tracker's HandleConflicts is true;
			// otherwise the copy is simply renamed.
			_conflictTracker = null != conflictHandler ? new ConflictTracker(structuredView, conflictHandler) : new NoConflictTracker();
		}

		/// <summary>The parent a copied object is pasted below.</summary>
		protected abstract Guid GetNewParentObjectGuid(ISVObjectStreamEntry entry);

		/// <summary>Lets listeners adjust the pasted objects, once they are in the project.</summary>
		protected abstract void EditPastedObjectsByPastingEvent();

		private int ProjectHandle
		{
			get { return _structuredView.ProjectHandle; }
		}

		private SVNode GetNode(Guid objectGuid)
		{
			// Guid.Empty gives null, which the callers read as the top level of the view and fall
			// back to its Children.
			return Guid.Empty != objectGuid ? _structuredView.GetNode(objectGuid) as SVNode : null;
		}

		public void Execute()
		{
			ObjectManager objectMgr = APEnvironment.ObjectMgr;
			LList<PastedObject> planned = new LList<PastedObject>();
			LDictionary<Guid, Guid> newGuids = new LDictionary<Guid, Guid>();
			// Existing folders that stand in for pasted folders; a copy below one of them is
			// checked like a root.
			LDictionary<Guid, object> reusedFolders = new LDictionary<Guid, object>();
			LList<KeyValuePair<PastedObject, Guid>> merges = new LList<KeyValuePair<PastedObject, Guid>>();
			// New guids of copies whose name is taken and whose fate waits for the conflict
			// handler.
			LDictionary<Guid, object> rootConflicts = new LDictionary<Guid, object>();

			// plan: new guids, parents and names; conflicts and objects left out
			foreach (SVObjectStreamEntry entry in _objectStream.Entries)
			{
				// A child is kept only when its parent already got a guid, so the stream must list
				// parents before children; children of a left-out parent are dropped here.
				if (!entry.IsRoot)
				{
					Guid newParentGuid;
					if (!newGuids.TryGetValue(entry.ParentSVNodeGuid, out newParentGuid))
						continue;
					entry.ParentSVNodeGuid = newParentGuid;
				}
				Guid parentGuid = GetNewParentObjectGuid(entry);
				PastedObject pastedObject = new PastedObject(entry, Guid.NewGuid(), parentGuid);
				// Only roots and objects in a reused folder land among existing objects; a child
				// of a fresh copy needs no folder, acceptance or name check, so for a folder F
				// with child A only F is checked.
				bool bBelowExisting = entry.IsRoot || reusedFolders.ContainsKey(parentGuid);
				if (!bBelowExisting)
				{
					// A child of a conflicted copy is tracked, so it can be left out together with
					// its parent.
					if (_conflictTracker.IsConflicted(parentGuid))
						_conflictTracker.AddChildConflict(pastedObject.ObjectGuid);
					newGuids[entry.ObjectGuid] = pastedObject.ObjectGuid;
					planned.Add(pastedObject);
					continue;
				}

				SVNode targetNode = GetNode(parentGuid);
				// Example: pasting folder "Utils" where "UTILS" exists maps the folder's guid to
				// the existing one, so its children go into that folder and no new folder is
				// added.
				if (pastedObject.IsFolder() && (PasteFolderHandling.PasteFolderHandling_Default == _folderHandling || PasteFolderHandling.AlwaysAsk == _folderHandling))
				{
					ISVNode existingFolder = (null != targetNode ? targetNode.Children : _structuredView.Children)
						.FirstOrDefault(n => n.IsFolder && string.Equals(n.Name, pastedObject.Name, StringComparison.OrdinalIgnoreCase));
					if (null != existingFolder)
					{
						newGuids[entry.ObjectGuid] = existingFolder.ObjectGuid;
						reusedFolders[existingFolder.ObjectGuid] = null;
						continue;
					}
				}

				// Acceptance is judged against everything planned so far plus this object.
				List<PastedObject> allPastedObjects = new List<PastedObject>(planned) { pastedObject };
				if (!pastedObject.Acceptable(ProjectHandle, targetNode, allPastedObjects))
				{
					// The object is merged only when it has a merger at the target and a sibling
					// accepts it; otherwise it is skipped and reported with a constraint
					// exception.
					Guid mergeTarget = null != pastedObject.FindMerger(_structuredView, targetNode) ? FindMergeTarget(pastedObject, targetNode) : Guid.Empty;
					if (Guid.Empty != mergeTarget)
						merges.Add(new KeyValuePair<PastedObject, Guid>(pastedObject, mergeTarget));
					else
					{
						_conflictTracker.AddSkipped(pastedObject);
						ReportProgress(pastedObject, new AddObjectConstraintException(ProjectHandle, pastedObject.Name, parentGuid));
					}
					continue;
				}

				Guid existingObjectGuid;
				// existingObjectGuid is the object that holds the name, Guid.Empty when the name
				// is free.
				string stUniqueName = pastedObject.GetUniqueName(ProjectHandle, targetNode, out existingObjectGuid);
				if (Guid.Empty != existingObjectGuid && _conflictTracker.HandleConflicts)
				{
					_conflictTracker.AddRootConflict(pastedObject.CreatePasteConflict(ProjectHandle, existingObjectGuid));
					rootConflicts[pastedObject.ObjectGuid] = null;
				}
				else
					pastedObject.Name = stUniqueName;
				newGuids[entry.ObjectGuid] = pastedObject.ObjectGuid;
				planned.Add(pastedObject);
			}

			// conflicts: the handler chooses which existing objects are overwritten, the other copies are left out
			LList<Guid> toOverwrite = new LList<Guid>();
			if (_conflictTracker.HandleConflicts)
			{
				bool bCancel;
				// Cancelling returns before anything is removed or added.
				LList<PasteConflict> conflicts = new LList<PasteConflict>(_conflictTracker.GetConflictsToOverwrite(out bCancel));
				if (bCancel)
					return;
				foreach (PastedObject pastedObject in planned)
				{
					if (!rootConflicts.ContainsKey(pastedObject.ObjectGuid))
						continue;
					// A conflict the handler did not return leaves that copy out; its children
					// follow through the parent check when the copies are added.
					PasteConflict conflict = conflicts.FirstOrDefault(c => c.NewObjectGuid == pastedObject.ObjectGuid);
					if (null != conflict)
						toOverwrite.Add(conflict.ExistingObjectGuid);
					else
						_conflictTracker.AddSkipped(pastedObject);
				}
			}
			foreach (Guid existingObjectGuid in toOverwrite)
			{
				// An object that is no longer in the project is passed over.
				if (objectMgr.ExistsObject(ProjectHandle, existingObjectGuid))
					_structuredView.RemoveObject(existingObjectGuid);
			}

			// add the copies, parents before the objects below them
			foreach (PastedObject pastedObject in planned)
			{
				// Marking a skipped child as skipped itself passes the skip down to its own
				// children, since parents come first in planned.
				if (_conflictTracker.IsSkipped(pastedObject.ObjectGuid) || _conflictTracker.IsSkipped(pastedObject.ParentSVNodeGuid))
				{
					_conflictTracker.AddSkipped(pastedObject);
					continue;
				}
				try
				{
					ParentInfo parentInfo = _structuredView.CreateParentInfo(GetNode(pastedObject.ParentSVNodeGuid));
					AddObjectAction action = new AddObjectAction(objectMgr, ProjectHandle, parentInfo, pastedObject.ObjectGuid,
						pastedObject.Object, pastedObject.Name, -1, false, pastedObject);
					action.Redo();
					_structuredView.GetUndoManager().AddAction(action);
					_pastedObjects[pastedObject.ObjectGuid] = pastedObject;
					ReportProgress(pastedObject, null);
				}
				catch (Exception ex)
				{
					_conflictTracker.AddSkipped(pastedObject);
					ReportProgress(pastedObject, ex);
				}
			}
			// Merges run after all adds; the merger is looked up again at the object's parent.
			foreach (KeyValuePair<PastedObject, Guid> merge in merges)
			{
				IObjectMerger merger = merge.Key.FindMerger(_structuredView, GetNode(merge.Key.ParentSVNodeGuid));
				MergeObjectAction action = new MergeObjectAction(objectMgr, merger, merge.Key.Object, ProjectHandle, merge.Value);
				action.Redo();
				_structuredView.GetUndoManager().AddAction(action);
				ReportProgress(merge.Key, null);
			}

			// listeners may rename or refuse what was pasted
			EditPastedObjectsByPastingEvent();
			// Objects removed by the listeners are passed over; one whose project name differs
			// from PastedObject.Name is renamed to it.
			foreach (PastedObject pastedObject in _pastedObjects.Values)
			{
				if (_structuredView.ExistsObject(pastedObject.ObjectGuid) &&
					objectMgr.GetMetaObjectStub(ProjectHandle, pastedObject.ObjectGuid).Name != pastedObject.Name)
					objectMgr.RenameObject(ProjectHandle, pastedObject.ObjectGuid, pastedObject.Name);
			}

			// The skip handler is called once with every skipped name, only when there is at least
			// one.
			string[] skippedNames = _conflictTracker.GetSkippedObjectNames().ToArray();
			if (skippedNames.Length > 0 && null != _skipHandler)
				_skipHandler(_structuredView, new StructuredViewPasteSkipEventArgs(skippedNames));
		}

		/// <summary>The sibling below the target (or at the top level) that merges the object, or Guid.Empty.</summary>
		private Guid FindMergeTarget(PastedObject pastedObject, SVNode targetNode)
		{
			// A folder target is replaced by its nearest non-folder parent, so candidates are the
			// objects beside that parent's other children.
			if (null != targetNode && targetNode.IsFolder)
				targetNode = targetNode.GetNonFolderParent();
			ISVNode[] siblings = null != targetNode ? targetNode.Children : _structuredView.Children;
			foreach (ISVNode sibling in siblings)
			{
				// The first sibling whose object creates a merger wins.
				IMergeableObject mergeable = sibling.GetObjectToRead().Object as IMergeableObject;
				if (null != mergeable && null != mergeable.CreateMerger(pastedObject.Object))
					return sibling.ObjectGuid;
			}
			return Guid.Empty;
		}

		private void ReportProgress(PastedObject pastedObject, Exception exception)
		{
			// A null exception reports success.
			if (null != _progressHandler)
				_progressHandler(_structuredView, new StructuredViewPasteNodeEventArgs(pastedObject.Name, pastedObject.ParentSVNodeGuid,
					pastedObject.ObjectGuid, pastedObject.Object, pastedObject.Properties, exception));
		}
	}
}

/*
 * Undoable actions that move, add (one object or a batch) and rename objects in a project tree,
 * each handing the real work to ObjectManager's Do* methods. Constructors capture what undo will
 * need, such as the old parent, index or name, so each action must be built before the change is
 * performed, and Redo then applies it. When an add or move reports a non-empty merge target guid,
 * the target's previous content is kept in a SwappedObject and Undo restores it with ReplaceObject
 * instead of removing or moving the object back. Held SwappedObjects are exposed through
 * GetSwappedObjects and released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	#region Move objects
	/// <summary>
	/// Undo has two paths chosen by the merge target guid that the last redo received: restore that
	/// target's old content, or move the object back to the parent and index read in the
	/// constructor.
	/// </summary>
	internal class MoveObjectAction : AbstractMemoryOptimizableUndoableAction
	{
		private readonly ObjectManager _objectMgr;
		private readonly int _nProjectHandle;
		private readonly Guid _objectGuid;
		private readonly Guid _oldParentObjectGuid;
		private readonly Guid _newParentObjectGuid;
		private readonly int _nOldIndex;
		private readonly int _nNewIndex;
		/// <summary>
		/// Filled by DoRedo through the out argument of DoMoveObject; Guid.Empty means no merge
		/// target, and DoUndo uses exactly that test to pick its path.
		/// </summary>
		private Guid _mergeTarget;
		/// <summary>
		/// Object handed back by DoMoveObject together with the merge target; it is what DoUndo
		/// writes back into the target.
		/// </summary>
		private SwappedObject _mergeTargetOriginal;

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="objectGuid">The guid of the object to be moved.</param>
		/// <param name="newParentObjectGuid">The guid of the new parent object.</param>
		/// <param name="nNewIndex">The new index of the object position in parent. -1 specifies last child object.</param>
		public MoveObjectAction(ObjectManager objectMgr, int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid, int nNewIndex)
		{
			if ( objectMgr == null )
				throw new ArgumentNullException("objectMgr");

			_objectMgr = objectMgr;

			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_newParentObjectGuid = newParentObjectGuid;
			_nNewIndex = nNewIndex;

			// To be able to undo
			IMetaObjectStub objectStub = _objectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
			Debug.Assert(objectStub != null);

			// Parent and index are read from the stub now, before any redo has moved the object,
			// so undo can return it to this exact position.
			_oldParentObjectGuid = objectStub.ParentObjectGuid;
			_nOldIndex = objectStub.Index;
		}

		protected override IEnumerable<SwappedObject> GetSwappedObjects()
		{
			// Yields nothing until a redo has stored a merge target original, and again after an
			// undo has cleared it.
			if ( _mergeTargetOriginal != null )
				yield return _mergeTargetOriginal;
		}

		#region IUndoableAction Members

		protected override object DoUndo()
		{
			if ( _mergeTarget != Guid.Empty ) {
				Debug.Assert(_mergeTargetOriginal != null);

				// The object is fetched for modification inside try so the finally block can
				// commit it through DoSetObject even if ReplaceObject throws; if fetching itself
				// fails, nothing is committed.
				IMetaObject virtualObject = null;
				try {
					APEnvironment.Engine.EditorManager.SaveAllEditors(true);
					virtualObject = _objectMgr.GetObjectToModify(_nProjectHandle, _mergeTarget);
					Debug.Assert(virtualObject != null);

					// Set the content of the object back to the original
					((MetaObject)virtualObject).ReplaceObject(_mergeTargetOriginal.GetObject());
					// The reference is dropped once its content has been handed to ReplaceObject,
					// so GetSwappedObjects stops reporting it.
					_mergeTargetOriginal = null;
				} finally {
					if ( virtualObject != null )
						_objectMgr.DoSetObject(virtualObject, true, -1L, null);
				}
			} else {
				// Plain move case: the logical parent and object outputs of DoMoveObject are not
				// needed when moving back, so they go to throwaway locals.
				Guid logicalParent; IObject obj;
				_objectMgr.DoMoveObject(_nProjectHandle, _objectGuid, _oldParentObjectGuid, _nOldIndex,
					false, false, out logicalParent, out obj);
			}

			return _objectGuid;
		}

		protected override object DoRedo()
		{
			IObject obj;
			_objectMgr.DoMoveObject(_nProjectHandle, _objectGuid, _newParentObjectGuid, _nNewIndex, 
				false, false, out _mergeTarget, out obj);
			SwappedObject.Set(ref _mergeTargetOriginal, obj);

			return _objectGuid;
		}

		public override String Description
		{
			get
			{
				// The name is read from the current stub on every call, so the text shows the
				// object's name at the time Description is asked, not when the action was created.
				IMetaObjectStub objectStub = _objectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
				Debug.Assert(objectStub != null);
				return String.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "MoveObjectAction"),
					objectStub.Name);
			}
		}

		/// <summary>
		/// Always false, so separate moves stay separate undo steps.
		/// </summary>
		protected override Boolean DoMerge(IUndoableAction action)
		{
			return false;
		}

		public override void Dispose()
		{
			if ( _mergeTargetOriginal != null ) {
				_mergeTargetOriginal.Dispose();
				_mergeTargetOriginal = null;
			}
		}
		#endregion
	}
	#endregion Move objects

	#region Add objects
	/// <summary>
	/// Redo adds the object under the parent info; undo either restores a merge target's old
	/// content or removes the added object together with its whole subtree, keeping its content and
	/// properties so a later redo can add it again.
	/// </summary>
	internal class AddObjectAction : AbstractMemoryOptimizableUndoableAction
	{
		private readonly ObjectManager _objectMgr;
		private readonly int _nProjectHandle;
		private readonly ParentInfo _parentInfo;
		private readonly Guid _objectGuid;
		/// <summary>
		/// Starts as the object passed in; each non-merge undo replaces it with the object as
		/// currently stored, so a later redo re-adds the latest content.
		/// </summary>
		private SwappedObject _obj;
		/// <summary>
		/// Property clones that redo passes to DoAddObject; ISVFoldersProperty entries are always
		/// filtered out. Stays null on the first redo when no pasted object was given.
		/// </summary>
		private IObjectProperty[] _properties;
		private readonly String _stName;
		private readonly int _nIndex;
		private readonly Boolean _bNoChecks;
		private Guid _mergeTarget;
		private SwappedObject _mergeTargetOriginal;
		/// <summary>
		/// Passed to DoAddObject only on the first redo, then set to null, so later redos pass
		/// null.
		/// </summary>
		private IPastedObject _pastedObject;

		/// <param name="nProjectHandle">Project mgr handle of associated project. -1 for organizer only objects.</param>
		/// <param name="parentInfo">Parent info.</param>
		/// <param name="obj">The object to be added.</param>
		/// <param name="nIndex">The index of the new object. -1 to add at the end.</param>
		public AddObjectAction(ObjectManager objectMgr, int nProjectHandle,
			ParentInfo parentInfo, Guid objectGuid, IObject obj, String stName, int nIndex, Boolean bNoChecks,
			IPastedObject pastedObject)
		{
			if ( objectMgr == null )
				throw new ArgumentNullException("objectMgr");
			if ( parentInfo == null )
				throw new ArgumentNullException("parentInfo");

			_objectMgr = objectMgr;
			_nProjectHandle = nProjectHandle;
			_parentInfo = parentInfo;
			_objectGuid = objectGuid;
			SwappedObject.Set(ref _obj, obj);
			_stName = stName;
			_nIndex = nIndex;
			_bNoChecks = bNoChecks;
			_pastedObject = pastedObject;

			// To be able to undo
			if ( pastedObject != null )
				_properties = (IObjectProperty[])pastedObject.Properties.Where(p => !(p is ISVFoldersProperty)).ToArray().Clone();
		}

		#region IUndoableAction Members

		protected override object DoUndo()
		{
			if ( _mergeTarget != Guid.Empty ) {
				Debug.Assert(_mergeTargetOriginal != null);

				IMetaObject virtualObject = null;
				try {
					APEnvironment.Engine.EditorManager.SaveAllEditors(true);
					virtualObject = _objectMgr.GetObjectToModify(_nProjectHandle, _mergeTarget);
					Debug.Assert(virtualObject != null);
									
					((MetaObject)virtualObject).ReplaceObject(_mergeTargetOriginal.GetObject());
					_mergeTargetOriginal = null;

					// Returning from inside try still runs the finally block, so the restored
					// target is committed before its guid is returned.
					return _mergeTarget;
				} finally {
					if ( virtualObject!= null )
						_objectMgr.DoSetObject(virtualObject, true, -1L, null);
				}
			}

			APEnvironment.Engine.EditorManager.SaveAllEditors(true);

			// Content is read before removal because the object no longer exists once
			// DoRemoveObjectRecurs has run.
			IObject oObj = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid).Object;
			SwappedObject.Set(ref _obj, oObj);

			IMetaObjectStub objectStub = _objectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
			Debug.Assert(objectStub != null);
			LList<IObjectProperty> llProperties = new LList<IObjectProperty>(objectStub.Properties.Length);
			foreach ( IObjectProperty prop in objectStub.Properties )
				if ( !(prop is ISVFoldersProperty) )
					llProperties.Add((IObjectProperty)prop.Clone());
			_properties = llProperties.ToArray();

			// Parent guid is read before removal and returned as the undo result.
			Guid parentObjectGuid = objectStub.ParentObjectGuid;
			DoRemoveObjectRecurs(_nProjectHandle, _objectGuid);

			return parentObjectGuid;
		}

		/// <summary>
		/// Removes depth first, children before their parent: for A with child B, which has child
		/// C, the removal order is C, B, A. Every call names the action's own object guid as the
		/// root.
		/// </summary>
		private void DoRemoveObjectRecurs(int nProjectHandle, Guid objectGuid)
		{
			IMetaObjectStub objStub = _objectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			Debug.Assert(objStub != null);
			Guid[] guidSubObjects = objStub.SubObjectGuids;
			Debug.Assert(guidSubObjects != null);
			foreach ( Guid guidSubObject in guidSubObjects )
				DoRemoveObjectRecurs(nProjectHandle, guidSubObject);

			_objectMgr.DoRemoveObject(_nProjectHandle, _objectGuid, nProjectHandle, objectGuid, false, false);
		}

		protected override object DoRedo()
		{
			IObject obj;
			// On a redo after an undo, _properties and _obj hold what DoUndo captured, so the
			// object returns with its latest content and properties.
			_objectMgr.DoAddObject(_nProjectHandle, _parentInfo, _objectGuid, _obj.GetObject(), _stName, _nIndex, _bNoChecks,
				_properties, _pastedObject, out _mergeTarget, out obj);
			SwappedObject.Set(ref _mergeTargetOriginal, obj);

			// Release memory
			_pastedObject = null;

			return _objectGuid;
		}

		public override String Description
		{
			get
			{
				return String.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "AddObjectAction"), _stName);
			}
		}

		protected override Boolean DoMerge(IUndoableAction action)
		{
			return false;
		}

		/// <summary>
		/// Merge target from the most recent redo, Guid.Empty when that redo reported none.
		/// </summary>
		public Guid MergeTarget
		{
			get { return _mergeTarget; }
		}
		#endregion

		protected override IEnumerable<SwappedObject> GetSwappedObjects()
		{
			if ( _obj != null )
				yield return _obj;
			if ( _mergeTargetOriginal != null )
				yield return _mergeTargetOriginal;
		}

		public override void Dispose()
		{
			if ( _obj != null ) {
				_obj.Dispose();
				_obj = null;
			}
			if ( _mergeTargetOriginal != null ) {
				_mergeTargetOriginal.Dispose();
				_mergeTargetOriginal = null;
			}
		}
	}

	/// <summary>
	/// Per-record input for a batch addition, plus callbacks: Loaded when the action is built,
	/// WasAdded or WasMerged after each addition, ExceptionDuringAddition or ExceptionDuringEvent
	/// on failures, and EventsCalled after the object-added event step.
	/// </summary>
	internal interface IMultipleAdditionData
	{
		IObject GetObject();
		IPastedObject PastedObject { get; set; }
		int Index { get; }
		Guid ExpectedGuid { get; }
		ParentInfo GetParentInfo();
		String Name { get; }
		IObjectProperty[] GetProperties();
		#region Callback actions
		void Loaded();
		void WasAdded(Guid newGuid);
		void WasMerged(Guid mergeGuid);
		void ExceptionDuringAddition(Exception x);
		void ExceptionDuringEvent(Exception x);
		void EventsCalled();
		#endregion Callback actions
	}

	internal class AddMultipleObjectsAction<TMultipleAdditionData> : AbstractMemoryOptimizableUndoableAction where TMultipleAdditionData : IMultipleAdditionData
	{
		#region Internal helper class
		/// <summary>
		/// Working state for one record: the swapped object to add, the guids that redo produced,
		/// and the event arguments passed from the second redo pass to the third.
		/// </summary>
		internal class MultiAddUndoData : IDisposable
		{
			internal readonly TMultipleAdditionData Info;
			internal SwappedObject Obj;
			/// <summary>
			/// Stays Guid.Empty while a record has not been added, for example when its addition
			/// threw; undo and the later redo passes skip such records.
			/// </summary>
			internal Guid NewGuid = Guid.Empty;
			internal Guid MergeTarget = Guid.Empty;
			internal SwappedObject MergeTargetOriginal;
			internal IPastedObject PastedObject;
			internal int Index;
			internal ObjectAddedEventArgs EventArgs;
			internal int EventIndex;

			internal MultiAddUndoData(TMultipleAdditionData data)
			{
				Info = data;
				// The record's object, pasted object and index are taken once here; later changes
				// on the record are not seen.
				SwappedObject.Set(ref Obj, data.GetObject());
				PastedObject = data.PastedObject;
				Index = data.Index;
			}

			internal IEnumerable<SwappedObject> GetSwappedObjects()
			{
				if ( Obj != null )
					yield return Obj;
				if ( MergeTargetOriginal != null )
					yield return MergeTargetOriginal;
			}

			public void Dispose()
			{
				if ( Obj != null ) {
					Obj.Dispose();
					Obj = null;
				}
				if ( MergeTargetOriginal != null ) {
					MergeTargetOriginal.Dispose();
					MergeTargetOriginal = null;
				}
			}
		}
		#endregion Internal helper class

		private readonly ObjectManager _objectMgr;
		private readonly int _nProjectHandle;
		private readonly LList<MultiAddUndoData> _dataList;

		public AddMultipleObjectsAction(ObjectManager objectMgr, int nProjectHandle, ICollection<TMultipleAdditionData> records)
		{
			if ( objectMgr == null )
				throw new ArgumentNullException("objectMgr");

			_objectMgr = objectMgr;
			_nProjectHandle = nProjectHandle;
			// Entries keep the collection's order, and each record gets its Loaded callback right
			// after its entry is built.
			_dataList = new LList<MultiAddUndoData>(records.Count);
			foreach ( TMultipleAdditionData data in records ) {
				_dataList.Add(new MultiAddUndoData(data));
				data.Loaded();
			}
		}

		#region IUndoableAction Members

		protected override object DoUndo()
		{
			// Just do undo on all objects.
			for ( int i = _dataList.Count - 1; i >= 0; --i ) {
				MultiAddUndoData data = _dataList[i];
				if ( data.MergeTarget != Guid.Empty ) {
					Debug.Assert(data.MergeTargetOriginal != null);

					IMetaObject virtualObject = null;
					try {
						APEnvironment.Engine.EditorManager.SaveAllEditors(true);

						virtualObject = _objectMgr.GetObjectToModify(_nProjectHandle, data.MergeTarget);
						Debug.Assert(virtualObject != null);
									
						((MetaObject)virtualObject).ReplaceObject(data.MergeTargetOriginal.GetObject());
						data.MergeTargetOriginal = null;
					} finally {
						if ( virtualObject!= null )
							_objectMgr.DoSetObject(virtualObject, true, -1L, null);
					}
				} else if ( data.NewGuid != Guid.Empty ) {
					// Only entries that were really added are removed, along with their subtree.
					DoRemoveObjectRecurs(_nProjectHandle, data.NewGuid, data.NewGuid);
				}
			}

			return null;
		}

		/// <summary>
		/// The entry's root guid is passed unchanged down the recursion, so every DoRemoveObject
		/// call names the object the batch added while removing its descendants first.
		/// </summary>
		private void DoRemoveObjectRecurs(int nProjectHandle, Guid objectGuid, Guid rootObjectGuid)
		{
			IMetaObjectStub objStub = _objectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			Debug.Assert(objStub != null);
			Guid[] guidSubObjects = objStub.SubObjectGuids;
			Debug.Assert(guidSubObjects != null);
			foreach ( Guid guidSubObject in guidSubObjects )
				DoRemoveObjectRecurs(nProjectHandle, guidSubObject, rootObjectGuid);
			
			_objectMgr.DoRemoveObject(_nProjectHandle, rootObjectGuid, nProjectHandle, objectGuid, false, false);
		}

		/// <summary>
		/// Runs three passes over all entries: add without raising OnObjectAdded, then the
		/// child-addition step that yields event arguments, then OnObjectAdded itself. Each step
		/// catches exceptions per entry and reports them to that record, so one failure does not
		/// stop the rest of the batch.
		/// </summary>
		protected override object DoRedo()
		{
			foreach ( MultiAddUndoData data in _dataList ) {
				Debug.Assert(data.NewGuid == Guid.Empty);

				try {
					TMultipleAdditionData info = data.Info;
					ParentInfo parentInfo = info.GetParentInfo();
					IObject oObj;
					data.NewGuid = _objectMgr.DoAddObjectWithoutOnObjectAdded(_nProjectHandle, parentInfo, info.ExpectedGuid,
						data.Obj.GetObject(), info.Name, data.Index, false, info.GetProperties(), data.PastedObject,
						out data.MergeTarget, out oObj);
					SwappedObject.Set(ref data.MergeTargetOriginal, oObj);

					if ( data.MergeTarget != Guid.Empty )
						info.WasMerged(data.MergeTarget);
					else
						info.WasAdded(data.NewGuid);
				} catch ( Exception x ) {
					// If the add call throws, NewGuid keeps Guid.Empty and the later passes leave
					// this entry out; an exception from WasAdded or WasMerged lands here as well,
					// after NewGuid was set.
					data.Info.ExceptionDuringAddition(x);
				}
			}

			foreach ( MultiAddUndoData data in _dataList ) {
				// set back to null to reduce memory usage
				IPastedObject pastedObject = data.PastedObject;
				// Cleared for every entry, failed ones included, so a redo after an undo passes a
				// null pasted object.
				data.PastedObject = null;

				if ( data.NewGuid == Guid.Empty )
					continue;
				try {
					// The pasted object was taken into a local before PastedObject was cleared
					// above, so this call receives it.
					data.EventArgs = _objectMgr.DoAddObjectHandleChildAttition(_nProjectHandle, data.Index,
						pastedObject, data.MergeTarget, data.NewGuid, true, out data.EventIndex);
				} catch ( Exception x ) {
					data.Info.ExceptionDuringEvent(x);
				}
			}

			foreach ( MultiAddUndoData data in _dataList ) {
				// Only entries whose second pass produced event arguments are raised; EventsCalled
				// is reported even when OnObjectAdded threw.
				if ( data.EventArgs != null ) {
					try {
						_objectMgr.DoAddObjectCallOnObjectAdded(data.EventArgs, data.EventIndex);
					} catch ( Exception x ) {
						data.Info.ExceptionDuringEvent(x);
					}
					data.Info.EventsCalled();
				}
			}

			return null;
		}

		public override String Description
		{
			get
			{
				// The count is the number of records given, including any whose addition failed.
				return String.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "AddMultipleObjectsAction"), _dataList.Count);
			}
		}

		protected override Boolean DoMerge(IUndoableAction action)
		{
			return false;
		}

		protected override IEnumerable<SwappedObject> GetSwappedObjects()
		{
			foreach ( MultiAddUndoData data in _dataList )
				foreach ( SwappedObject swappedObject in data.GetSwappedObjects() )
					yield return swappedObject;
		}

		public override void Dispose()
		{
			foreach ( MultiAddUndoData data in _dataList )
				data.Dispose();

			// After Dispose the list is empty, so Undo and Redo find no entries to work on.
			_dataList.Clear();
		}

		#endregion
	}
	#endregion Add objects

	#region Rename objects
	/// <summary>
	/// Holds only the old and new names, so unlike the other actions here it needs no memory
	/// optimization or disposal.
	/// </summary>
	internal class RenameObjectAction : IUndoableAction
	{
		private readonly ObjectManager _objectMgr;
		private readonly int _nProjectHandle;
		private readonly Guid _objectGuid;
		private readonly String _stOldName;
		private readonly String _stNewName;

		/// <param name="nProjectHandle">Project mgr handle of associated project. -1 for organizer only objects.</param>
		/// <param name="objectGuid">The guid of the object to be renamed.</param>
		/// <param name="stNewName">The new name for the object.</param>
		public RenameObjectAction(ObjectManager objectMgr, int nProjectHandle, Guid objectGuid, String stNewName)
		{
			if ( objectMgr == null )
				throw new ArgumentNullException("objectMgr");

			_objectMgr = objectMgr;
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_stNewName = stNewName;

			// To be able to undo
			IMetaObjectStub objectStub = _objectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
			Debug.Assert(objectStub != null);
			// Old name is read from the stub at construction, before any redo renames the object.
			_stOldName = objectStub.Name;
		}

		#region IUndoableAction Members

		public Object Undo()
		{
			_objectMgr.DoRenameObject(_nProjectHandle, _objectGuid, _stOldName);

			return _objectGuid;
		}

		public Object Redo()
		{
			_objectMgr.DoRenameObject(_nProjectHandle, _objectGuid, _stNewName);

			return _objectGuid;
		}

		public String Description
		{
			get
			{
				// The format string receives the old name first and the new name second.
				return String.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "RenameObjectAction"),
					_stOldName, _stNewName);
			}
		}

		public Boolean Merge(IUndoableAction action)
		{
			return false;
		}
		#endregion
	}
	#endregion Rename objects
}

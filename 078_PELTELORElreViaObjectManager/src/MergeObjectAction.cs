using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Merge an object stored with the ObjectManager
	/// </summary>
	internal class MergeObjectAction : AbstractMemoryOptimizableUndoableAction
	{
		#region Fields

		/// <summary>
		/// Fields are private, so after construction only this class writes them; _sourceObject
		/// stays until Dispose, _oldObject and _newObject hold the state the next undo or redo
		/// needs.
		/// </summary>
		private ObjectManager _objectMgr;
		private IObjectMerger _merger;
		private SwappedObject _sourceObject;
		private int _nProjectHandle;
		private Guid _objectGuid;
		private SwappedObject _oldObject;
		private SwappedObject _newObject;

		#endregion

		#region Constructor

		/// <summary>
		/// Instantiate the action
		/// </summary>
		/// <param name="objectMgr">The related object manager (must not be null)</param>
		/// <param name="merger">The object to merge (must not be null)</param>
		/// <param name="sourceObject">The object containing the source for the merge (must not be null)</param>
		/// <param name="nTargetProjectHandle">The project handle of the target object</param>
		/// <param name="targetObjectGuid">The guid of the target object</param>
		public MergeObjectAction(ObjectManager objectMgr, IObjectMerger merger, IObject sourceObject,
			int nTargetProjectHandle, Guid targetObjectGuid)
		{
			if (objectMgr == null)
				throw new ArgumentNullException("objectMgr");
			if (merger == null)
				throw new ArgumentNullException("merger");
			if (sourceObject == null)
				throw new ArgumentNullException("sourceObject");

			_objectMgr = objectMgr;
			_merger = merger;
			// The source is kept in swappable form so every redo merges the same input, not a
			// later state of the caller's object.
			SwappedObject.Set(ref _sourceObject, sourceObject);
			_nProjectHandle = nTargetProjectHandle;
			_objectGuid = targetObjectGuid;
		}

		#endregion

		#region IUndoableAction members

		/// <summary>
		/// Get a description of what the action does
		/// </summary>
		public override string Description
		{
			get
			{
				string sMergeObject = APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "MergeObjectAction");
				return String.Format(sMergeObject, _objectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name);
			}
		}

		/// <summary>
		/// Undo the Action
		/// </summary>
		/// <returns>The result of the undo operation</returns>
		protected override object DoUndo()
		{
			// Only a prior redo fills _oldObject, so undo before any redo fails this check.
			Debug.Assert(_oldObject != null);

			IMetaObject metaObj = null;
			try
			{
				// save editors to prevent trouble when replacing the object by undo
				SaveEditors();

				metaObj = _objectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				Debug.Assert(metaObj != null);

				// remember the newer object for redo
				SwappedObject.Set(ref _newObject, (IObject)((ICloneable)metaObj.Object).Clone());

				// replace the object with the object created from _snapshot
				((MetaObject)metaObj).ReplaceObject(_oldObject.GetObject());
				// The old state now lives in the store, so the copy is dropped; a second undo
				// without a redo fails the assert above.
				_oldObject = null;

				return _objectGuid;
			}
			finally
			{
				// Runs even when a step above throws, so the object taken for modification is
				// always handed back through DoSetObject with undo notification.
				if (metaObj != null)
					_objectMgr.DoSetObject(metaObj, true /*notify undo*/, -1, null);
			}
		}

		/// <summary>
		/// Redo the Action
		/// </summary>
		/// <returns>The result of the do operation</returns>
		protected override object DoRedo()
		{
			IMetaObject metaObj = null;
			// _newObject is null on the first run and non-null only after an undo, so the first
			// redo performs the real merge and later ones replay the stored result.
			if (_newObject == null)
			{
				// Read access is enough here because the merger itself writes the object.
				metaObj = _objectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
				Debug.Assert(metaObj != null);

				// store the older object
				SwappedObject.Set(ref _oldObject, (IObject)((ICloneable)metaObj.Object).Clone());

				// merge the object
				_merger.Merge(_sourceObject.GetObject(), _nProjectHandle, _objectGuid);

				// The editors are not saved on this path, and the object is not handed back
				// through DoSetObject either.
				return _objectGuid;
			}
			else
			{
				try
				{
					// save editors to prevent trouble when replacing the object by redo
					SaveEditors();

					metaObj = _objectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
					Debug.Assert(metaObj != null);

					// remember the older object for undo
					SwappedObject.Set(ref _oldObject, (IObject)((ICloneable)metaObj.Object).Clone());

					// replace the object with the object created from _snapshot
					((MetaObject)metaObj).ReplaceObject(_newObject.GetObject());
					_newObject = null;

					return _objectGuid;
				}
				finally
				{
					if (metaObj != null)
						_objectMgr.DoSetObject(metaObj, true /*notify undo*/, -1, null);
				}
			}
		}

		/// <summary>
		/// try to merge the current action with the last redone action
		/// </summary>
		protected override bool DoMerge(IUndoableAction action)
		{
			// Merges are never combined, so each one stays its own undo step.
			return false;
		}

		#endregion

		#region Other members

		/// <summary>
		/// Request all editors to save.
		/// </summary>
		private void SaveEditors()
		{
			IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(_nProjectHandle, _objectGuid);
			Debug.Assert(editors != null);
			// Saving without validation lets half-finished editor content go into the store, so
			// the replaced object is not overwritten by a later save from that editor.
			foreach (IEditor editor in editors) editor.Save(true /*save without validating*/);
		}

		#endregion

		protected override IEnumerable<SwappedObject> GetSwappedObjects()
		{
			// Only non-null states are listed, so swapping never sees an empty slot.
			if (_sourceObject != null) yield return _sourceObject;
			if (_oldObject != null) yield return _oldObject;
			if (_newObject != null) yield return _newObject;
		}

		public override void Dispose()
		{ 
			if (_sourceObject != null)
			{
				_sourceObject.Dispose();
				_sourceObject = null;
			}
			if (_oldObject != null)
			{
				_oldObject.Dispose();
				_oldObject = null;
			}
			if (_newObject != null)
			{
				_newObject.Dispose();
				_newObject = null;
			}
		}
	}
}

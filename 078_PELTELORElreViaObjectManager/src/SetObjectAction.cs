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
	/// Replaces a stored object with a new version; undo and redo swap between the old and new
	/// states.
	/// </summary>
	internal class SetObjectAction : AbstractMemoryOptimizableUndoableAction, IUndoableAction2
	{
		#region Fields
		
		private ObjectManager _objectMgr;
		private int _nProjectHandle;
		private Guid _objectGuid;
		private SwappedObject _oldObject;
		private SwappedObject _newObject;

		private UndoSetObjectNotificationHandler _undoNotificationHandler;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes the action
		/// </summary>
		/// <param name="objectMgr">The related object manager (must not be null)</param>
		/// <param name="nProjectHandle">The project handle of the object to set</param>
		/// <param name="objectGuid">The guid of the object to set</param>
		/// <param name="newObject">A copy of the new object (must not be null)</param>
		/// <param name="undoNotificationHandler">A handler invoked for each call to CheckUndo
		/// (not for CheckRedo)</param>
		public SetObjectAction(ObjectManager objectMgr, int nProjectHandle, Guid objectGuid, 
			IObject newObject, UndoSetObjectNotificationHandler undoNotificationHandler)
		{
			if (objectMgr == null)
				throw new ArgumentNullException("objectMgr");
			if (newObject == null)
				throw new ArgumentNullException("newObject");

			_objectMgr = objectMgr;
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			// The new state is given at construction, so the first call runs as a redo and fills
			// _oldObject.
			SwappedObject.Set(ref _newObject, newObject);
			_undoNotificationHandler = undoNotificationHandler;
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
				string sSetObject = APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "SetObjectAction");
				return String.Format(sSetObject, _objectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name);
			}
		}

		/// <summary>
		/// Undo the Action
		/// </summary>
		/// <returns>The result of the undo operation</returns>
		protected override object DoUndo()
		{
			// _oldObject is set only by DoRedo, so undo needs a redo first.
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

				// replace the object with a copy of the older object
				((MetaObject)metaObj).ReplaceObject((IObject)((ICloneable)_oldObject.GetObject()).Clone());
				// Cleared once used; the next redo rebuilds it from the store.
				_oldObject = null;

				return _objectGuid;
			}
			finally
			{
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
			// The constructor or the last undo always sets _newObject, so this holds unless redo
			// runs twice in a row.
			Debug.Assert(_newObject != null);

			IMetaObject metaObj = null;
			try
			{
				// save editors to prevent trouble when replacing the object by redo
				SaveEditors();

				metaObj = _objectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				Debug.Assert(metaObj != null);

				// remember the older object for undo
				SwappedObject.Set(ref _oldObject, (IObject)((ICloneable)metaObj.Object).Clone());

				// replace the object with a copy of the newer object
				((MetaObject)metaObj).ReplaceObject((IObject)((ICloneable)_newObject.GetObject()).Clone());
				_newObject = null;

				return _objectGuid;
			}
			finally
			{
				// Always hand the object back with undo notification, even if the replace throws.
				if (metaObj != null)
					_objectMgr.DoSetObject(metaObj, true /*notify undo*/, -1, null);
			}
		}

		/// <summary>
		/// try to merge the current action with the last redone action
		/// </summary>
		protected override bool DoMerge(IUndoableAction action)
		{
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
			foreach (IEditor editor in editors) editor.Save(true /*save without validating*/);
		}

		#endregion

		#region IUndoableAction2 Members

		public bool CheckUndo()
		{
			// A handler can veto undo, for example when the object is locked; with no handler,
			// undo is always allowed.
			if (_undoNotificationHandler != null)
				return _undoNotificationHandler(_nProjectHandle, _objectGuid);	// notify undo handler

			return true;
		}

		public bool CheckRedo()
		{
			// Redo is never vetoed; the handler is consulted only for undo.
			return true;
		}

		#endregion

		protected override IEnumerable<SwappedObject> GetSwappedObjects()
		{
			if (_oldObject != null) yield return _oldObject;
			if (_newObject != null) yield return _newObject;
		}

		public override void Dispose()
		{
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

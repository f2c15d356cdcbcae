using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.TrendRecordingObjects;

namespace PELTELOR.ElreVia.TrendRecordingEditors
{
	/// <summary>
	/// An instance of this class forms the MVC controller for <see cref="TrendRecordingObjectEditorView"/>.
	/// The view listens to this controller and calls methods on it.
	/// </summary>
	internal sealed class TrendRecordingObjectEditorController : IEditor, ITrendRecordingObjectEditorViewListener, ITrendStorageConfigurator
	{
		private IMetaObject				_metaObject;
		private int						_nProjectHandle;
		private Guid					_objectGuid;
		/// <summary>
		/// Set for the duration of Save so that a Reload triggered by SetObject during the save
		/// does not discard the object being written.
		/// </summary>
		private bool					_bDuringSave = false;	

		private ITrendRecordingObjectEditorModelListener	_trendRecordingObjectEditorModelListener;		// the model
		private ITraceConfigEditor							_traceConfigEditor;
		private StandaloneTrendStorageConfigurator			_trendStorageConfigurator;

		/// <summary>
		/// Constructs an ITrendRecordingObjectEditorController using the specified editor model.
		/// </summary>
		/// <param name="trendRecordingObjectEditorModelListener"></param>
		internal TrendRecordingObjectEditorController(ITrendRecordingObjectEditorModelListener trendRecordingObjectEditorModelListener)
		{
			_trendRecordingObjectEditorModelListener = trendRecordingObjectEditorModelListener;
		}

		public override int GetHashCode()
		{
			// Combines the same two fields that IsEditingSameObject compares, keeping hashing
			// consistent with that equality.
			return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
		}

		#region IEditor Members

		/// <summary>Gets the handle of the project containing the edited object.</summary>
		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		/// <summary>Gets the guid of the edited object.</summary>
		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		/// <summary>Sets the object to edit.</summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			// Dropping the cached object forces the next read or modify to fetch the newly
			// addressed object.
			_metaObject = null;
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
		}

		/// <summary>Reloads the object's data.</summary>
		public void Reload()
		{
			// Reentrant reloads during Save are ignored; the cached object is cleared at the end
			// of Save anyway.
			if (_bDuringSave) return;
			if (null != _metaObject)
			{
				// A reload must never throw away an object that is checked out for modification
				// with unsaved edits.
				Debug.Assert(!_metaObject.IsToModify);
				_metaObject = null;
			}
			else
			{
				// No cached object yet: fetch one for reading before loading it into the editor.
				GetObjectToRead();
			}
			LoadObjectForEditing();
		}

		/// <summary>Saves the object to the database.</summary>
		public void Save(bool bCommit)
		{
			try
			{
				_bDuringSave = true;

				// online change not (yet) supported for traces -> all changes are offline
				bool bOnlineChange = IsOnline();
				if (bOnlineChange)
				{
					bCommit = false;	// we cannot commit at an edobject in the branch
				}

				// Nothing was checked out for modification, so there are no edits to write and
				// Save does nothing.
				if (null != _metaObject && _metaObject.IsToModify)
				{
					ITraceMgrPacket configuredTracePacket = null;
					// Newer editors expose the edited packet directly; older ones produce it
					// through SaveChanges.
					var editor2 = _traceConfigEditor as ITraceConfigEditor2;
					if (null == editor2)
					{
						configuredTracePacket = _traceConfigEditor.SaveChanges();
					}
					else
					{
						configuredTracePacket = editor2.ModifiedPacket;
					}

					var trendRecordingObject = _metaObject.Object as ITrendRecordingObject2;
					if (null != trendRecordingObject)
					{
						trendRecordingObject.Packet = configuredTracePacket;
					}

					#region WriteConfigurationToDevice
					APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
					#endregion


					if (!bOnlineChange)
					{
						// The object is renamed after the packet name, so renaming the packet in
						// the editor renames the project object on the next offline save.
						APEnvironment.ObjectMgr.RenameObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, configuredTracePacket.PacketName);
					}

					// Releases the modified object so the next access fetches the saved state
					// again.
					_metaObject = null;
				}
			}
			finally
			{
				_bDuringSave = false;
			}
		}

		
		/// <summary>
		/// Returns the object referenced by this editor for read-only access.
		/// </summary>
		/// <returns></returns>
		public IMetaObject GetObjectToRead()
		{
			if (null == _metaObject)
			{
				_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
			}

			return _metaObject;
		}

		/// <summary>
		/// Returns the object referenced by this editor for modification.
		/// 
		/// If the edited object is in the meta object registry, the object is modified in the meta
		/// object registry's stock.
		/// 
		/// Otherwise the object returned is one branch level above the edited object. If this was
		/// called from inside <see cref="Save"/>, editing of the returned object supports full undo
		/// as the caller of <see cref="Save"/> usually has begun a transaction.
		/// </summary>
		/// <returns></returns>
		public IMetaObject GetObjectToModify()
		{
			// Any failure to check out the object is reported as null instead of an exception;
			// callers must expect null.
			try
			{
				if (null != _metaObject && _metaObject.IsToModify)
				{
					return _metaObject;
				}

				_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				return _metaObject;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the description of the edited object.
		/// </summary>
		/// <value></value>
		public string Description
		{
			get
			{
				if (null != _metaObject)
				{
					return _metaObject.Name;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets the editor's caption.
		/// </summary>
		/// <value></value>
		public string Caption
		{
			get
			{
				if (null != _metaObject)
				{
					return _metaObject.Name;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Returns whether the editor can execute the specified standard command.
		/// </summary>
		/// <param name="commandGuid">Identifies the standard command to execute. To get the
		/// guid of a standard command, use the static Guid fields of the static class
		/// <see cref="PELTELOR.ElreVia.Commands.StandardCommands"/>.</param>
		/// <returns>Whether the editor can execute the command</returns>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		/// <summary>
		/// Executes the specified standard command.
		/// </summary>
		/// <param name="commandGuid">Identifies the standard command to execute. To get the
		/// guid of a standard command, use the static Guid fields of the static class
		/// <see cref="PELTELOR.ElreVia.Commands.StandardCommands"/>.</param>
		/// <seealso cref="CanExecuteStandardCommand"/>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}
		#endregion	// IEditor Members

		#region ITrendRecordingObjectEditorViewListener Members

		public bool IsEditingSameObject(ITrendRecordingObjectEditorViewListener other)
		{
			TrendRecordingObjectEditorController trendRecordingObjectEditorController = other as TrendRecordingObjectEditorController;
			if (null == trendRecordingObjectEditorController)
			{
				return false;
			}

			return _nProjectHandle == trendRecordingObjectEditorController._nProjectHandle
				&& _objectGuid == trendRecordingObjectEditorController._objectGuid;
		}

		public void SetTraceConfigEditor(ITraceConfigEditor traceConfigEditor)
		{
			_traceConfigEditor = traceConfigEditor;
		}

		/// <summary>
		/// Stops Cross-thread operation, caused by OnlineServer
		/// </summary>
		public void BeforeClose()
		{
			var tp2 = _traceConfigEditor as ITraceConfigEditor2;
			if (tp2 != null)
			{
				tp2.BeforeClose();
			}
		}
		#endregion

		#region ITrendStorageConfigurator Members

		public void OpenTrendStorageDialog(IWin32Window owner)
		{
			// Checks out the object for modification before the dialog opens, so changes made in
			// the dialog land in the object that Save later writes.
			var metaObject = GetObjectToModify();
			if (null == metaObject)
			{
				return;
			}

			if (null == _trendStorageConfigurator)
			{
				_trendStorageConfigurator = new StandaloneTrendStorageConfigurator();
			}

			// Re-initialized on every call because the checked-out object can change between Save
			// and Reload.
			_trendStorageConfigurator.Initialize(metaObject.Object);
			_trendStorageConfigurator.OpenTrendStorageDialog(owner);

			var jetzt = metaObject.Object;
		}

		#endregion

		private ITrendRecordingObject2 TrendRecordingObjectToRead
		{
			get
			{
				var metaObject = GetObjectToRead();
				Debug.Assert(null != metaObject);
				// Direct cast: an object that is not an ITrendRecordingObject2 throws here instead
				// of yielding null.
				return (ITrendRecordingObject2)metaObject.Object;
			}
		}

		private void LoadObjectForEditing()
		{
			var trendRecordingObject = TrendRecordingObjectToRead;

			#region Find Application
			// Guid.Empty is passed on when the trend recording has no owning application.
			Guid appObjectGuid = Guid.Empty;
			var owningApp = APEnvironment.ObjectMgrUtilities.FindOwningObject(_nProjectHandle, _objectGuid, typeof(IApplicationObject));
			if (null != owningApp)
			{
				appObjectGuid = owningApp.ObjectGuid;
			}
			#endregion

			_trendRecordingObjectEditorModelListener.Initialize(_nProjectHandle, appObjectGuid, trendRecordingObject.Packet);
		}

		private bool IsOnline()
		{
			bool bIsOnline = false;

			#region Find Device
			var owningDevice = APEnvironment.ObjectMgrUtilities.FindOwningObject(_nProjectHandle, _objectGuid, typeof(IDeviceObject));
			if (null != owningDevice)
			{
				// Online only when the owning device has an online device that reports a live
				// connection; with no owning device the result is false.
				var onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(owningDevice.ObjectGuid);
				if (null != onlineDevice)
				{
					bIsOnline = onlineDevice.IsConnected;
				}
			}
			#endregion

			return bIsOnline;
		}
	}
}

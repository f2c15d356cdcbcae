namespace PELTELOR.ElreVia.DataSourceObject
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.RepositoryElementsResolver;
	using PELTELOR.ElreVia.VisualObject;

	/// <summary>
	/// Watches project, compile and object events in order to keep data source objects up to date.
	/// </summary>
	[TypeGuid("{51D01238-290B-407E-8AB6-DF32C4EF76A1}")]
	[SystemInterface("PELTELOR.ElreVia.DataSourceObject.DataSourceEventWatcher")]
	public class DataSourceEventWatcher : ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Called after all system instances are available.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			// Handlers are only attached here and never detached, so this instance stays
			// subscribed for the life of the engine.
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnEngine_PrimaryProjectSwitched;
			APEnvironment.LanguageModelMgr.BeforeCompile += OnBeforeCompile;
			APEnvironment.LanguageModelMgr.CodeChanged += OnCodeChanged;
			APEnvironment.LanguageModelMgr.AddLateLanguageModel += OnAddLateLanguageModel;
			APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
			APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
		}


		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			// All handlers in this class return at once from this compiler version on, so the
			// logic below only runs for older versions.
			if (CompilerVersions.GE_V35_10)
			{
				// as of V3.5.9, the DataServerObject revises its excluded POUs after compilation.
				return;
			}
			if (CompilerVersions.GE_V34_1)
			{
				var mosModified = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
				// Only device objects whose IsInUpdate is false are handled; while a device is in
				// update no data sources remain below it.
				if (typeof(IDeviceObject7).IsAssignableFrom(mosModified.ObjectType) &&
					!((IDeviceObject7)APEnvironment.ObjectMgr.GetObjectToRead(mosModified.ProjectHandle, mosModified.ObjectGuid).Object).IsInUpdate)
				{
					// device object switched from 'in update' (now all current subobjects have to be re-created)
					// We're interested in all data sources below, since we have to update their language model.
					List<IMetaObjectStub> lstDataSources = new List<IMetaObjectStub>();
					// Collects every data source in the whole subtree of the device, not just
					// direct children.
					CollectDatasources(mosModified, lstDataSources);
					foreach (var mos in lstDataSources)
					{
						var ds = (IDataSourceObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
						// Passing false re-puts the language model instead of removing it, so it
						// reflects the current subobjects.
						APEnvironment.LanguageModelMgr.PutLanguageModel(ds, false);
					}
				}
			}
		}

		/// <summary>
		/// Depth-first walk that adds mosParent itself first if it is a data source, then each
		/// descendant; results are appended, so the caller must pass an empty list to avoid
		/// duplicates.
		/// </summary>
		private void CollectDatasources(IMetaObjectStub mosParent, List<IMetaObjectStub> lstDataSources)
		{
			Debug.Assert(mosParent != null, "mosParent != null");
			Debug.Assert(lstDataSources != null, "lstDataSources != null");
			if (typeof(IDataSourceObject).IsAssignableFrom(mosParent.ObjectType))
			{
				lstDataSources.Add(mosParent);
			}
			foreach (Guid gdSub in mosParent.SubObjectGuids)
			{
				IMetaObjectStub mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub(mosParent.ProjectHandle, gdSub);
				CollectDatasources(mosChild, lstDataSources);
			}
		}


		private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			if (CompilerVersions.GE_V35_10)
			{
				// as of V3.5.9, the DataSourceObject removes its own language model when the POU is removed, see PROJ-15741
				return;
			}
			// An application removal affects data sources that point to it; any other removed
			// object is only handled if it is itself a data source.
			var application = e.MetaObject.Object as IApplicationObject;
			if (application != null)
			{
				// remove possible language models for data source objects connected to this application
				ICollection<IDataSourceObject> dsObjects;
				if (IsDataSourceInterestedInApplication(e.MetaObject.ObjectGuid, out dsObjects))
				{
					Debug.Assert(dsObjects != null);
					foreach (IDataSourceObject dso in dsObjects)
					{
						// Passing true removes the language model of each data source bound to the
						// removed application.
						APEnvironment.LanguageModelMgr.PutLanguageModel(dso, true);
					}
				}
			}
			else
			{
				// remove language model if a datasource object is deleted 
				var dso = e.MetaObject.Object as IDataSourceObject;
				if (dso != null)
				{
					var selection = dso.Selection as DataSourceSelection;
					if (selection != null)
					{
						// The model guid is looked up by the fixed key, so this key must match the
						// one used when the model was created.
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(
							e.MetaObject.ProjectHandle,
							selection.GetLanguageModelGuid(DataSourceSelection.Names.GvlGuidKey));
					}
				}
			}
		}

		private void OnAddLateLanguageModel(object sender, AddLanguageModelEventArgs e)
		{
			if (CompilerVersions.GE_V35_10)
			{
				return;
			}
			// Only the primary project is searched, whatever project raised the event.
			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			var allObjects = APEnvironment.ObjectMgr.GetAllObjects(projectHandle);
			foreach (Guid guid in allObjects)
			{
				var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
				if (typeof(DataServerObject).IsAssignableFrom(metaObjectStub.ObjectType))
				{// test wether it is related to this application: 
					// A data server object belongs to an application when it is a direct child of
					// it; the first match gets the late model and the scan stops.
					if (e.ApplicationGuid == metaObjectStub.ParentObjectGuid)
					{
						// it is the DataServerObject for the application => add the late LM
						var ds = (DataServerObject)APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid).Object;
						ds.AddLateLanguageModel(e);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Returns PLC data sources whose provider targets gdApplication but which sit under a
		/// different owning application; dsObjects is never null, only possibly empty.
		/// </summary>
		private bool IsDataSourceInterestedInApplication(Guid gdApplication, out ICollection<IDataSourceObject> dsObjects)
		{
			List<IDataSourceObject> ret = new List<IDataSourceObject>();
			var allObjects = APEnvironment.ObjectMgr.GetAllObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			foreach (Guid objectGuid in allObjects)
			{
				var metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid);
				// Data sources living under the application itself are skipped by the
				// owning-application check.
				if (typeof(IDataSourceObject).IsAssignableFrom(metaObject.ObjectType) &&
					Utilities.GetOwningApplication(metaObject.ProjectHandle, metaObject.ObjectGuid).ObjectGuid != gdApplication)
				{
					IDataSourceObject dso = (IDataSourceObject)APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ObjectGuid).Object;
					// version 3.4: only PLC datasource is treated extra here:
					if (dso.Provider is StandardPLCDataSourceProviderBase &&
						((StandardPLCDataSourceProviderBase)dso.Provider).ApplicationGuid == gdApplication)
					{
						ret.Add(dso);
					}
				}
			}
			dsObjects = ret;
			return ret.Count > 0;
		}

		private void OnCodeChanged(object sender, CompileEventArgs e)
		{
			if (CompilerVersions.GE_V35_10)
			{
				// as of V3.5.9, language models for data source objects shoud be up to date at any time
				// note that after compilation with implicit code generation failures, the codechanged event is fired for the
				// application before the user can interact anything, thus preventing the datasource from updating its language
				// model => we therefore ignore this event earlier ...
				return;
			}
			//all objects are hidden if application is being deleted => in this case (or other false invoke) we do anything:
			if (APEnvironment.LanguageModelMgr.GetCompileContext(e.ApplicationGuid) == null)
			{
				return;
			}
			ICollection<IDataSourceObject> dsObjects;
			if (IsDataSourceInterestedInApplication(e.ApplicationGuid, out dsObjects))
			{
				Debug.Assert(dsObjects != null);
				foreach (var dso in dsObjects)
				{
					// Exceptions per data source are swallowed so one failing data source does not
					// stop the rest or disturb the code change event.
					try
					{
						UpdateDatasourceFlags udf = UpdateDatasourceFlags.NothingSpecial;
						// On newer versions only the download ids are reset here, and the save
						// does not rebuild the language model.
						if (CompilerVersions.GE_V34_1)
						{
							udf |= UpdateDatasourceFlags.ResetGuidsOnly;
						}
						if (CompilerVersions.GE_V35)
						{
							udf |= UpdateDatasourceFlags.NoUpdateLanguageModel;
						}
						UpdateDataSourceObject(dso, udf);
					}
					catch
					{
						// avoid interference
					}
				}
			}
		}

		/// <summary>
		/// Returns true if mos or any ancestor is a hidden type or is hidden by an adorner; a null
		/// stub counts as not hidden.
		/// </summary>
		private bool IsHiddenObjectRecursively(IMetaObjectStub mos)
		{
			if (mos == null)
			{
				return false;
			}
			IMetaObjectStub mosTemp = mos;
			// test mos and all its ancestors:
			while (mosTemp != null)
			{
				if (typeof(IHiddenObject).IsAssignableFrom(mosTemp.ObjectType) ||
					APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mosTemp)))
				{
					return true;
				}
				if (mosTemp.ParentObjectGuid != Guid.Empty)
				{
					mosTemp = APEnvironment.ObjectMgr.GetMetaObjectStub(mosTemp.ProjectHandle, mosTemp.ParentObjectGuid);
				}
				else
				{
					mosTemp = null;
				}
			}
			return false;
		}

		/// <summary>
		/// Bit flags, combinable with |.
		/// </summary>
		[Flags]
		private enum UpdateDatasourceFlags
		{
			NothingSpecial = 0,
			ResetGuidsOnly = 1,
			NoUpdateLanguageModel = 2
		}

		/// <summary>
		/// Opens the data source for writing, adjusts download ids and communication settings,
		/// refreshes its items, then always saves in finally, even after an exception.
		/// </summary>
		private void UpdateDataSourceObject(IDataSourceObject dso, UpdateDatasourceFlags updateFlags)
		{
			Debug.Assert(dso != null, "dso != null");
			IHMIController2 hmi = APEnvironment.HMIControllerOrNull;
			IMetaObject mo = null;
			if (hmi != null)
			{
				// Implicit changes are allowed only for the duration of this update and switched
				// off again in finally.
				hmi.AllowImplicitChanges(true);
			}
			try
			{
				// update the variables:
				mo = APEnvironment.ObjectMgr.GetObjectToModify(dso.MetaObject);
				var datasource = (IDataSourceObject)mo.Object;
				var stdProvider = datasource.Provider as StandardPLCDataSourceProvider;
				if (stdProvider != null)
				{
					// ResetGuidsOnly skips the download id update, the communication settings and
					// the item refresh.
					if ((updateFlags & UpdateDatasourceFlags.ResetGuidsOnly) == UpdateDatasourceFlags.ResetGuidsOnly)
					{
						stdProvider.ResetDownloadIds();
					}
					else
					{
						stdProvider.UpdateDownloadIds();
						if (IsAutoConfig(stdProvider) || IsAutoConfigELREVIAAddress(stdProvider))
						{
							// If this datasource belongs to an application under device control, update communication settings
							if (APEnvironment.ObjectMgr.ExistsObject(mo.ProjectHandle, stdProvider.ApplicationGuid))
							{
								IMetaObjectStub deviceMos = Utilities.GetOwningDevice(mo.ProjectHandle, stdProvider.ApplicationGuid);
								Debug.Assert(deviceMos != null);
								if (IsAutoConfigELREVIAAddress(stdProvider))
								{
									// Target derivation copies only the device address; network
									// scan derivation copies the full scan information.
									stdProvider._Communication.Address = Utilities.GetDeviceCommAddress(deviceMos);
								}
								else
								{
									Debug.Assert(IsAutoConfig(stdProvider), "IsAutoConfig(stdProvider)");
									var scaninfo = new ScanInfoUtil(Utilities.GetDeviceCommScanInfo(deviceMos));
									scaninfo.AssignTo(stdProvider._Communication);
								}
							}
						}
					}
				}
				if ((updateFlags & UpdateDatasourceFlags.ResetGuidsOnly) == 0)
				{
					// Items are refreshed from the provider first, then updated with null as a
					// second pass.
					datasource.Selection.UpdateItems(dso.Provider.GetItems(true));
					datasource.Selection.UpdateItems(null);
				}
			}
			finally
			{
				// mo stays null if GetObjectToModify threw, and DoSetObject then saves nothing.
				DoSetObject(mo, (updateFlags & UpdateDatasourceFlags.NoUpdateLanguageModel) == UpdateDatasourceFlags.NoUpdateLanguageModel);
				if (hmi != null)
				{
					hmi.AllowImplicitChanges(false);
				}
			}
		}

		private bool IsAutoConfigELREVIAAddress(StandardPLCDataSourceProvider provider)
		{
			Debug.Assert(provider != null, "provider != null");
			return provider._Communication.AddressDerivationType == PlcCommAddressDerivation.Target;
		}

		private bool IsAutoConfig(StandardPLCDataSourceProvider provider)
		{
			Debug.Assert(provider != null, "provider != null");
			return provider._Communication.AddressDerivationType == PlcCommAddressDerivation.NetworkScan;
		}

		// helper to call SetObject only if mo is valid:
		private void DoSetObject(IMetaObject mo, bool bNoUpdateLanguageModel)
		{
			if (mo != null)
			{
				try
				{
					if (bNoUpdateLanguageModel)
					{
						// Begin and End are paired in try/finally so language model suppression is
						// always ended, even if SetObject throws.
						APEnvironment.Engine.BeginSuppressUpdateLanguageModel();
					}
					APEnvironment.ObjectMgr.SetObject(mo, true, null);
				}
				finally
				{
					if (bNoUpdateLanguageModel)
					{
						APEnvironment.Engine.EndSuppressUpdateLanguageModel();
					}
				}
			}
		}

		private void OnBeforeCompile(object sender, CompileEventArgs e)
		{
			if (CompilerVersions.GE_V35_10)
			{
				// as of V3.5.9, the language models for data source are updated automatically via IChangedObjectNotification interface
				return;
			}
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				return;
			}
			// Check if batch build (or startup compilation):
			if ((e.ApplicationGuid == Guid.Empty) ||
				(!CompilerVersions.GE_V34_1))
			{
				return;
			}
			// Batch build: Provide download ids
			var mosApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ApplicationGuid);
			var lstDataSources = new List<IMetaObjectStub>();
			CollectDatasources(mosApplication, lstDataSources);
			// The "updating data sources" header is written once, only before the first data
			// source that actually needs updating.
			bool bFirst = true;
			foreach (var mos in lstDataSources)
			{
				var dso = (IDataSourceObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
				var stdProvider = dso.Provider as StandardPLCDataSourceProvider;
				if (stdProvider != null)
				{
					var pre = new List<string>();
					if (!stdProvider.DownloadIdsUpToDate)
					{
						pre.Add(Strings.SourceAppRecompiled);
					}
					if (!AutoCommunicationUpToDate(stdProvider))
					{
						pre.Add(Strings.AutoCommSettingsChanged);
					}
					if (pre.Count > 0)
					{
						if (bFirst)
						{
							APEnvironment.MessageStorage.AddMessage(APEnvironment.CompilerMessageCategory,
								new Message(Strings.UpdatingDatasources, Severity.Text));
							bFirst = false;
						}
						// Reasons are joined with ", ", e.g. two stale reasons give "A, B" in the
						// note.
						string updNote = String.Format(Strings.DataSourceUpdateNotificationPattern, mos.Name, String.Join(", ", pre.ToArray()));
						APEnvironment.MessageStorage.AddMessage(APEnvironment.CompilerMessageCategory, new Message(updNote, Severity.Information));
						try
						{
							// A failed update becomes a compiler warning instead of stopping the
							// compile.
							UpdateDataSourceObject(dso, UpdateDatasourceFlags.NothingSpecial);
						}
						catch (Exception ex)
						{
							string sNote = String.Format(Strings.ExceptionWhileUpdating, dso.MetaObject.Name, ex.Message);
							APEnvironment.MessageStorage.AddMessage(APEnvironment.CompilerMessageCategory, new Message(sNote, Severity.Warning));
						}
					}
				}
			}
		}

		/// <summary>
		/// Only network scan data sources can be stale; any other derivation type, or a missing
		/// application, counts as up to date.
		/// </summary>
		private bool AutoCommunicationUpToDate(StandardPLCDataSourceProvider provider)
		{
			Debug.Assert(provider != null, "provider != null");
			if (provider._Communication.AddressDerivationType != PlcCommAddressDerivation.NetworkScan)
			{
				return true;//nothing to do for non-auto-configured datasource
			}
			// in case we have auto-addressing set but no application guid, this is an invalid configuration.
			// we cannot do anything about it, so we return 'up to date' without further consideration.
			if (!APEnvironment.ObjectMgr.ExistsObject(provider.MetaObject.ProjectHandle, provider.ApplicationGuid))
			{
				return true;
			}
			var networkscaninfo = new ScanInfoUtil(Utilities.GetDeviceCommScanInfo(Utilities.GetOwningDevice(provider.MetaObject.ProjectHandle, provider.ApplicationGuid)));
			return networkscaninfo.IsEquivalent(provider._Communication);
		}

		private void OnEngine_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (CompilerVersions.GE_V35_10)
			{
				// as of V3.5.9, the __DS_Init_PRG in the LM of the DataServerObject was replaced by other LMs,
				// which are now created/realized/deleted as with other DataServerObject handling.
				return;
			}
			if (newProject != null)
			{
				CheckForOldDataserverLanguageModel(newProject.Handle);
			}
		}

		/// <summary>
		/// Check wether we should remove an old '__DS_Init_PRG' language model of the dataserver object in the given project.
		/// This method will be called as soon as a new primary project becomes available.
		/// </summary>
		/// <param name="nProjectHandle">the given project handle</param>
		private void CheckForOldDataserverLanguageModel(int nProjectHandle)
		{
			IEnumerable<Guid> allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
			foreach (var objectGuid in allObjects)
			{
				var metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				if (typeof(DataServerObject).IsAssignableFrom(metaObject.ObjectType))
				{
					IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
					var dso = (DataServerObject)mo.Object;
					// Only data server objects that still reference the "__DS_Init_PRG" model are
					// migrated.
					if (dso.LanguageModelGuids.Contains("__DS_Init_PRG"))
					{
						// remember object to write (write lock to avoid conflicts when other projects are transported in parallel):
						try
						{
							// If write access cannot be obtained this object is skipped and the
							// rest are still processed.
							mo = APEnvironment.ObjectMgr.GetObjectToModify(mo);
						}
						catch
						{
							// not possible to modify => just continue ...?
							continue;
						}
						// The new model guids are made sure to exist before the old key is
						// removed, and the object is saved in finally even if this fails part way.
						try
						{
							dso = (DataServerObject)mo.Object;
							// remove old auto-init language model:
							APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjectHandle, dso.LanguageModelGuids["__DS_Init_PRG"]);
							// update dependencies in new language models:
							dso.LanguageModelGuids.AssureCreated("__DS_CallInit_Fb");
							dso.LanguageModelGuids.AssureCreated("__DS_CallInit_Gvl");
							dso.LanguageModelGuids.AssureCreated("Visu_FctActivateDataServerVar");
							dso.LanguageModelGuids.AssureCreated(DataServerObject.Names.CallInitializationFb_InitMethod_GuidName);
							// and finally remove dependency to old language model
							dso.LanguageModelGuids.Remove("__DS_Init_PRG");
						}
						finally
						{
							if (mo.IsToModify)
							{
								APEnvironment.ObjectMgr.SetObject(mo, true, null);
							}
						}
					}
				}
			}
		}

		// support re-addressing by network scan:

		private class ScanInfoUtil
		{
			int _targetType;
			string _tcpAddr;
			string _devName = string.Empty;
			string _targetId = string.Empty;
			string _targetVer = string.Empty;
			/// <summary>
			/// SecurityRetry is always set; the other flags are added depending on the scan
			/// information.
			/// </summary>
			PlcCommNetworkScanSearchTypeFlags _flags = PlcCommNetworkScanSearchTypeFlags.SecurityRetry;
			internal ScanInfoUtil(IScanInformation scanInfo)
			{
				if (scanInfo != null)
				{
					// Without an address the search uses name, target id and version; with an
					// address only the address is kept and the other fields stay empty strings.
					if (String.IsNullOrEmpty(scanInfo.IPAddressAndPort))
					{
						_flags |= PlcCommNetworkScanSearchTypeFlags.Name | PlcCommNetworkScanSearchTypeFlags.TargetId | PlcCommNetworkScanSearchTypeFlags.TargetVersion;
						_devName = scanInfo.DeviceName;
						_targetId = scanInfo.TargetID;
						_targetVer = scanInfo.TargetVersion;
						int ttype;
						// Type is only searched when TargetType parses as an integer; otherwise
						// the type stays 0 and its flag unset.
						if (Int32.TryParse(scanInfo.TargetType, out ttype))
						{
							_targetType = ttype;
							_flags |= PlcCommNetworkScanSearchTypeFlags.Type;
						}
						// else: no type info available
					}
					else
					{
						_tcpAddr = scanInfo.IPAddressAndPort;
					}
				}
			}

			internal void AssignTo(StandardPLCDataSourceCommunication communication)
			{
				Debug.Assert(communication != null, "communication != null");
				communication.NetworkScanFlags = _flags;
				communication.NetworkScanNodeName = _devName;
				communication.NetworkScanTargetId = _targetId;
				communication.NetworkScanTargetType = _targetType;
				communication.NetworkScanTargetVersion = _targetVer;
				communication.TCPConnectionIPAddressAndPort = _tcpAddr;
			}

			internal bool IsEquivalent(StandardPLCDataSourceCommunication communication)
			{
				Debug.Assert(communication != null, "communication != null");
				// Every field must match, including flags, so a changed search mode also counts as
				// a difference.
				return (communication.NetworkScanFlags == _flags) &&
					(communication.NetworkScanNodeName == _devName) &&
					(communication.NetworkScanTargetId == _targetId) &&
					(communication.NetworkScanTargetType == _targetType) &&
					(communication.NetworkScanTargetVersion == _targetVer) &&
					(communication.TCPConnectionIPAddressAndPort == _tcpAddr);
			}
		}
	}
}
